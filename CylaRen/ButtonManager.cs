/*
 * Keeps a saved list of accessory buttons and shows them as button-style checkboxes inside
 * registered owner controls. The list is read from an XML file, falling back to two backup copies,
 * and is written back by Save. A WinForms timer polls the machine controller and sets each
 * checkbox's checked state from the status bit of the AccessoryButton in its Tag. When the
 * controller is offline the timer runs every second, and every 200 ms once it connects.
 * Right-dragging moves a button and Ctrl/Alt with the mouse wheel resizes it, and both write the
 * new geometry back to the AccessoryButton so Save keeps it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CaldaRen;
using System.Drawing;

namespace CylaRen
{
	public class ButtonManager
	{
		Timer updateChecked;

		static ButtonManager instance;
		public List<AccessoryButton> Items;

		/// <summary>
		/// Leaves Items null, does not register as the shared instance and starts no timer.
		/// </summary>
		public ButtonManager() { }
		public ButtonManager(bool Load)
		{
			if (instance == null)
				instance = this;
			if (Load)
				this.Load();
		}


		/// <summary>
		/// Maps each container control to the owner id whose buttons it shows; the timer tick and
		/// UpdateSubscribers walk its keys.
		/// </summary>
		private Dictionary<Control, AccessoryButtonOwner> buttonOwners = new Dictionary<Control, AccessoryButtonOwner>();

		static string FILE_NAME = Settings.ExeDir + @"\" + "ControllerButtons.xml";
		static string FILE_NAME_BACKUP1 = Settings.ExeDir + @"\" + "ControllerButtons.backup1.old";
		static string FILE_NAME_BACKUP2 = Settings.ExeDir + @"\" + "ControllerButtons.backup2.old";

		/// <summary>
		/// Backup name pattern whose placeholder CreateBackup fills through string.Format with a
		/// timestamp.
		/// </summary>
		private string mask { get { return Functions.CreateBackupFileName(FILE_NAME); } }

		public static ButtonManager I { get { if (instance == null) instance = new ButtonManager(true); return instance; } }

		public void Load()
		{
			// Tries the main file and then each backup in order; a null result becomes an empty
			// list below.
			this.Items = Functions.FailSafeDeserializing<List<AccessoryButton>>(new string[] { FILE_NAME, FILE_NAME_BACKUP1, FILE_NAME_BACKUP2 }, "List<AccessoryButton>", "ButtonManager.Load", "Null Reading ToolManager Configuration File");

			if (Items == null)
				Items = new List<AccessoryButton>();
			// Lets repeated Load calls reuse one timer instead of attaching another Tick handler.
			if (updateChecked == null)
			{
				updateChecked = new Timer();
				updateChecked.Tick += new EventHandler(updateChecked_Tick);
				updateChecked.Interval = 1000;
				updateChecked.Enabled = true;
				updateChecked.Start();
			}
		}

		void updateChecked_Tick(object sender, EventArgs e)
		{
			//Slower update speed when offline for offline overhead
			if (!MachController.I.IsControllerConnect())
			{
				updateChecked.Interval = 1000;
				return;
			}
			else if (updateChecked.Interval != 200)
				updateChecked.Interval = 200;
			// Only direct CheckBox children are updated, and each must carry its AccessoryButton
			// in Tag as CreateButtonControl sets; any nonzero status counts as checked.
			foreach (Control owner in buttonOwners.Keys)
			{
				foreach (Control uiElement in owner.Controls)
				{
					if (uiElement is CheckBox)
					{
						CheckBox cb = (CheckBox)uiElement;
						AccessoryButton ab = (AccessoryButton)cb.Tag;
						int bitIsHigh = MachController.I.GetStatus(null, ab.TriggerStatusBit, null);
						cb.Checked = (bitIsHigh == 0 ? false : true);
					}
				}
			}
		}

		public void Save() { Save(false); }
		public void Save(bool Closing)
		{
			// Backups are written only when closing and only if the main write returned true, so a
			// failed main save leaves the older backups as they were.
			if (Functions.SerializeObjXml(Items, FILE_NAME, true))
			{
				if (Closing)
				{
					Functions.SerializeObjXml(Items, FILE_NAME_BACKUP1, true);
					Functions.SerializeObjXml(Items, FILE_NAME_BACKUP2, true);
				}
			}
		}

		public void CreateBackup()
		{
			// Slashes, backslashes and colons are replaced so the local timestamp can appear in a
			// file name.
			string timeDate = DateTime.Now.ToString().Replace('/', '-').Replace(':', '.').Replace('\\', '-');

			Functions.SerializeObjXml(Items, string.Format(mask, timeDate), true);
		}

		public void UpdateSubscribers()
		{
			// Disposed owners are removed first so that only live controls are refilled.
			CleanSubscribers();

			for (int index = 0; index < buttonOwners.Count; index++)
			{
				var sub = buttonOwners.ElementAt(index);
				var owner = sub.Value;
				var uiElement = buttonOwners.ElementAt(index);
				FillOwner(owner, uiElement.Key);
			}
		}

		public void CleanSubscribers()
		{
			for (int i = 0; i < buttonOwners.Count; i++)
			{
				Control uiElement = buttonOwners.ElementAt(i).Key;
				if (uiElement == null || uiElement.IsDisposed)
				{
					this.buttonOwners.Remove(uiElement);
					// Stepping i back re-checks the same position, because the remaining entries
					// shift down after a removal.
					i--;
				}
			}
		}

		public List<AccessoryButton> GetButtons(AccessoryButtonOwner OwnerID)
		{
			return Items.FindAll(delegate(AccessoryButton a) { return a.Owner == OwnerID; });
		}

		public void SortButtons()
		{
			Items = SortButtons(Items);
		}

		public List<AccessoryButton> SortButtons(List<AccessoryButton> buttons)
		{
			// Orders by owner, then Top, then Left, so that within one owner the buttons run row
			// by row.
			buttons = buttons
				.OrderBy(a => a.Owner)
				.ThenBy(a => a.Top)
				.ThenBy(a => a.Left)
				.ToList();
			return buttons;
		}

		public void FillOwner(AccessoryButtonOwner OwnerID, Control Owner)
		{
			if (!this.buttonOwners.ContainsKey(Owner))
				buttonOwners.Add(Owner, OwnerID);
			// Every existing child of Owner is removed, not only earlier accessory buttons, before
			// fresh checkboxes are added.
			Owner.Controls.Clear();

			List<AccessoryButton> buttons = GetButtons(OwnerID);
			foreach (AccessoryButton button in buttons)
			{
				Owner.Controls.Add(CreateButtonControl(button));
				try
				{
					// Puts each new button above the ones added before it; any exception here is
					// swallowed.
					Owner.Controls[Owner.Controls.Count - 1].BringToFront();
				}
				catch
				{
				}
			}
		}

		public void Unsubscribe(Control Owner)
		{
			if (this.buttonOwners.ContainsKey(Owner))
				this.buttonOwners.Remove(Owner);
		}

		public CheckBox CreateButtonControl(AccessoryButton accessoryButton)
		{
			CheckBox cb = new CheckBox();
			cb.Appearance = Appearance.Button;
			cb.AutoSize = false;
			// With AutoCheck off, clicks do not toggle the box, and the checked state comes only
			// from the timer poll.
			cb.AutoCheck = false;
			cb.TextAlign = ContentAlignment.MiddleCenter;
			cb.Text = accessoryButton.Name;
			cb.Left = accessoryButton.Left;
			cb.Top = accessoryButton.Top;
			// The 80x25 minimum is the floor for wheel resizing.
			cb.MinimumSize = new Size(80, 25);
			cb.Width = accessoryButton.Width;
			cb.Height = accessoryButton.Height;
			cb.ForeColor = Color.Yellow;
			cb.Font = new Font(cb.Font, FontStyle.Bold);
			cb.FlatStyle = FlatStyle.Flat;
			cb.FlatAppearance.BorderColor = Color.Black;
			cb.FlatAppearance.BorderSize = 1;
			cb.BackColor = Color.DarkRed;
			cb.FlatAppearance.CheckedBackColor = Color.Red;
			cb.FlatAppearance.MouseOverBackColor = cb.BackColor;
			cb.FlatAppearance.MouseDownBackColor = cb.BackColor;
			cb.MouseDown += new MouseEventHandler(CheckBox_MouseDown);
			cb.MouseUp += (a, e) => { return; };
			// The new location is Location + cursor - clickOffset, which keeps the grab point
			// under the cursor: at (40,20), grabbed at (5,5), with the cursor at (9,7) it moves to
			// (44,22).
			cb.MouseMove += (a, e) =>
			{
				CheckBox cbTmp = (CheckBox)a;
				cbTmp.Focus();
				Point newLocation = cbTmp.Location;
				newLocation.Offset(e.Location);
				newLocation.Offset(-clickOffset.X, -clickOffset.Y);
				if (e.Button == MouseButtons.Right)
				{
					// Integer division snaps down to a multiple of 4, so 45 becomes 44, and the
					// clamp keeps X between 0 and Parent.Width - 8.
					newLocation.X = newLocation.X / 4 * 4;
					newLocation.Y = newLocation.Y / 4 * 4;
					newLocation.X = Math.Max(0, Math.Min(cbTmp.Parent.Width - 8, newLocation.X));
					newLocation.Y = Math.Max(0, Math.Min(cbTmp.Parent.Height - 8, newLocation.Y));
					cbTmp.Location = newLocation;
					((AccessoryButton)cbTmp.Tag).Left = cbTmp.Left;
					((AccessoryButton)cbTmp.Tag).Top = cbTmp.Top;
				}
			};
			cb.MouseWheel += new MouseEventHandler(CheckBox_MouseWheel);
			cb.Tag = accessoryButton;
			return cb;
		}

		private Point clickOffset;
		private void CheckBox_MouseDown(object sender, MouseEventArgs e)
		{
			// Stored on every press so that a following right-drag measures from the grab point;
			// right presses skip the colour handling.
			this.clickOffset = e.Location;
			if (e.Button == MouseButtons.Right)
				return;
			CheckBox cb = (CheckBox)sender;
			// Makes the hover and press colours match the current checked state, so pressing shows
			// no separate colour.
			if (cb.Checked)
			{
				cb.FlatAppearance.MouseOverBackColor = cb.FlatAppearance.CheckedBackColor;
				cb.FlatAppearance.MouseDownBackColor = cb.FlatAppearance.CheckedBackColor;
			}
			else
			{
				cb.FlatAppearance.MouseOverBackColor = cb.BackColor;
				cb.FlatAppearance.MouseDownBackColor = cb.BackColor;
			}
		}

		private void CheckBox_MouseWheel(object sender, MouseEventArgs e)
		{
			CheckBox cb = (CheckBox)sender;
			Rectangle screenBounds = cb.Bounds;
			screenBounds.Location = cb.PointToScreen(Point.Empty);
			// Wheel events are ignored unless the cursor is inside the button's screen rectangle.
			if (!screenBounds.Contains(Control.MousePosition))
				return;
			if ((int)(Control.ModifierKeys & Keys.Control) > 0)
			{
				// Each notch changes the size by 4, and without Shift the position moves 2 the
				// other way so the button grows about its centre; reaching the minimum size
				// returns without snapping or saving.
				cb.Height += e.Delta > 0 ? 4 : -4;
				int _prevValue = cb.Height;
				if (_prevValue == cb.MinimumSize.Height)
					return;
				if (!(Control.ModifierKeys.HasFlag(Keys.Shift)))
					cb.Top += e.Delta > 0 ? -2 : 2;
			}
			// Runs independently of the Ctrl block, so Ctrl+Alt resizes both dimensions.
			if ((int)(Control.ModifierKeys & Keys.Alt) > 0)
			{
				cb.Width += e.Delta > 0 ? 4 : -4;
				int _prevValue = cb.Width;
				if (_prevValue == cb.MinimumSize.Width)
					return;
				if (!(Control.ModifierKeys.HasFlag(Keys.Shift)))
					cb.Left += e.Delta > 0 ? -2 : 2;
			}
			// Snaps the size down to a multiple of 4, so 83 becomes 80, then clamps the position
			// and copies the size into the model.
			cb.Width = cb.Width / 4 * 4;
			cb.Height = cb.Height / 4 * 4;

			cb.Left = Math.Max(0, Math.Min(cb.Left, cb.Parent.Width - 8));
			cb.Top = Math.Max(0, Math.Min(cb.Top, cb.Parent.Height - 8));
			((AccessoryButton)cb.Tag).Width = cb.Width;
			((AccessoryButton)cb.Tag).Height = cb.Height;
		}

	}
}
