/*
 * Shows completion candidates in a top-most, sizable popup whose owner-drawn ListBox can draw grey
 * shadow text after each entry. The constructor builds the list. ReloadWindow can be called again
 * to refill, reselect, resize, reposition and show the same window. Callers then move the
 * selection with MoveSelected or SetSelectedIndex and read it with GetSelected. Mouse presses and
 * double-clicks on the list are passed on through OnDoubleClickItem.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Collections;
using System.Security.Permissions;
using System.Collections.Generic;


namespace ArtControlLibrary {
	public class AutoCompleteWindow:Form {
		[DllImport("user32.dll")]
		public static extern bool ShowWindow(IntPtr handle, int flags);
		
		/// <summary>
		/// ShadowText is optional and is drawn in light grey after the DisplayAs text, which
		/// ToString returns for drawing.
		/// </summary>
		public class AutoCompleteItem {
			public object Value;
			public string DisplayAs;
			public string ShadowText;
			
			public AutoCompleteItem(object value, string displayAs, string shadowText) {
				Value = value;
				DisplayAs = displayAs;
				ShadowText = shadowText;
			}
			
			public override string ToString() {
				return DisplayAs;
			}
		}
		
		/// <summary>
		/// The list must exist before ReloadWindow fills it and shows the window; the handlers are
		/// attached afterwards and owner drawing is enabled last.
		/// </summary>
		public AutoCompleteWindow(IEnumerator items, int selectedIndex, Point startupLocation) {
			FormBorderStyle = FormBorderStyle.Sizable;
			Text = string.Empty;
			ControlBox = false;
	
			list = new ListBox();
			Controls.Add(list);
			ReloadWindow(items, selectedIndex, startupLocation);
			
			list.MouseDoubleClick += delegate (object sender, MouseEventArgs e) {
				int index = list.IndexFromPoint(e.Location);
				if (index != -1) {
					if (OnDoubleClickItem != null) {
						OnDoubleClickItem(sender, e);
					}
				}
			};
			
			// A single press selects the item under the pointer and also raises OnDoubleClickItem;
			// off any item IndexFromPoint gives -1, which clears the selection.
			list.MouseDown += delegate (object sender, MouseEventArgs e) {
				list.SelectedIndex = list.IndexFromPoint(e.Location);
				if (OnDoubleClickItem != null) {
					OnDoubleClickItem(this, e);
				}
			};
			
	        list.DrawItem += delegate (object sender, DrawItemEventArgs e) {
				AutoCompleteItem item;

	            if (e.Index < 0) {
	                return;
	            }

	            if ((e.State & DrawItemState.ComboBoxEdit) == DrawItemState.ComboBoxEdit) {
	                return;
	            }

	            e.DrawBackground();
	            e.Graphics.DrawString(list.Items[e.Index].ToString(), Font, Brushes.Black, new RectangleF(e.Bounds.X, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height));
				
	            if ((e.State & DrawItemState.Focus) == DrawItemState.Focus) {
	                e.DrawFocusRectangle();
	            }
				// The shadow text starts where the measured display text ends, so it continues the
				// entry on the same row.
				item = list.Items[e.Index] as AutoCompleteItem;
				if (item != null && item.ShadowText != null) {
					var actual = e.Graphics.MeasureString(item.ToString(), list.Font, e.Bounds.Width);
					e.Graphics.DrawString(item.ShadowText, list.Font, Brushes.LightGray, actual.Width, e.Bounds.Location.Y);
				}
	        };
	        list.DrawMode = DrawMode.OwnerDrawFixed;
		}
		public event MouseEventHandler OnDoubleClickItem;

		public void SetSelectedIndex(int selectedIndex) {
			list.SelectedIndex = selectedIndex;
		}
		
		public void ReloadWindow(IEnumerator items, int selectedIndex, Point startupLocation) {
			list.Items.Clear();
			while (items.MoveNext()) {
				object o = items.Current;
				// Plain values are wrapped with their ToString text and no shadow text, so a null
				// element would throw here.
				if (o is AutoCompleteItem) {
					list.Items.Add(o);
				} else {
					list.Items.Add(new AutoCompleteItem(o, o.ToString(), null));
				}
			}
			// An empty sequence leaves nothing selected.
			// An index past the end wraps, e.g. 7 with 5 items selects 2.
			if (list.Items.Count > 0) {
				list.SelectedIndex = selectedIndex % list.Items.Count;
			}
			list.Dock = DockStyle.Fill;
			list.IntegralHeight = false;
			
			this.Height = 250;
			this.Width = 220;
			this.Location = startupLocation;
			TopMost = true;
			if (this.Visible == false) {
				ShowWindow(this.Handle, 8);
			}
		}

		public ListBox list;
		
		/// <summary>
		/// The selection wraps around: with 5 items at index 0, direction -1 gives -1 % 5 = -1,
		/// which is corrected to 4. The list must hold at least one item, because % by zero throws.
		/// </summary>
		public void MoveSelected(int direction) {
			int value = (list.SelectedIndex + direction) % list.Items.Count;
			if (value < 0) {
				value += list.Items.Count;
			}
			list.SelectedIndex = value;
		}
		
		public AutoCompleteItem GetSelected() {
			// Null when nothing is selected.
			return list.SelectedItem as AutoCompleteItem;
			
		}
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void DefWndProc(ref Message m) {
			// Tag collects each distinct message number as a string, and this replaces any other
			// value held in Tag.
			List<string> msgs = this.Tag as List<string>;
            if (msgs == null) {
                msgs = new List<string>();
            }
			
			// This message gets a fixed result and skips both the base procedure and the record.
			if (m.Msg == 33) {
				m.Result = (IntPtr) 3;
				return;
			}
			if (msgs.Contains(m.Msg.ToString()) == false) {
				msgs.Add(m.Msg.ToString());
			}
			this.Tag = msgs;
            base.DefWndProc(ref m);
        }
        protected override CreateParams CreateParams {
            [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get {
                CreateParams cp = base.CreateParams;
                cp.ExStyle = 0x08000000; //WS_EX_NOACTIVATE
                return cp;
            }
        }
		
	}
	
}
