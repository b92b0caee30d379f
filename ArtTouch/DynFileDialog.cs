/*
 * Shows a touch-style file picker built from a drive combo box, a folder tree, a file list, a
 * filter combo box and a row of quick-jump buttons. Load turns the Filter string into text/pattern
 * pairs and picks the starting filter. It then passes InitialDirectory to the drive list, the
 * folder tree and the file list, in that order. After that, picking a drive or folder sets the
 * file list's path, and picking a file updates FileName, FileNames and the name box. Public
 * scroll, folder and select methods let outside code move through the lists, and selectFile,
 * Cancel and scrollFile do their work through Invoke. The static Instance and lastDirectory are
 * shared by every dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ArtMessageBox;

namespace ArtTouch
{
	public class DynFileDialog : Form
	{
		/// <summary>
		/// Set by the constructor and cleared when the form closes, so it refers to the most
		/// recently created dialog.
		/// </summary>
		public static DynFileDialog Instance = null;

		public static bool useTouch = false;
		/// <summary>
		/// When true, OK takes FileName from the selected list item and Load relabels the preview
		/// button "Open". When false, OK builds FileName from the current folder and the typed
		/// name.
		/// </summary>
		public bool isOpenDialog = true;

		/// <summary>
		/// Taken from the directory of FileName whenever a dialog closes with a file name set.
		/// </summary>
		public static string lastDirectory = string.Empty;

		/// <summary>
		/// Filled in Load by the same loop that adds the combo box items, so index n here matches
		/// combo box item n. The filter handler relies on this.
		/// </summary>
		private List<KeyValuePair<string, string>> vFilter = new List<KeyValuePair<string, string>>();

		public KeyValuePair<string, string> SelectedFilter;

		public string SelectedFilterKey { get { return this.SelectedFilter.Key; } }

		/// <summary>
		/// Holds text and pattern parts separated by '|'. It is read only in Load, so changing it
		/// after the form has loaded does not change the lists.
		/// </summary>
		public string Filter = "JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg";
		/// <summary>
		/// Read as 1-based and clamped in Load to the range 0 to the filter count.
		/// </summary>
		public int FilterIndex;
		public bool RestoreDirectory = true;

		public string[] FileNames;
		public FileInformation FileInfo;

		private bool autoScrollFolder = true;

		/// <summary>
		/// Set to the root of the drive that holds the system folder, such as "C:\".
		/// </summary>
		public string InitialDirectory = Path.GetPathRoot(Environment.SystemDirectory + Path.DirectorySeparatorChar);

		public string SelectedDirectory
		{
			get
			{
				if (this.FolderListView.Path != null)
				{
					// Ends with a separator so a file name can be appended directly.
					return this.FolderListView.Path + Path.DirectorySeparatorChar;
				}
				// This fallback gives the parent of the system folder without a trailing
				// separator, unlike the branch above.
				return Path.GetDirectoryName(Environment.SystemDirectory);
			}
		}

		public string SelectedDrive
		{
			get
			{
				string sDrive = (this.lstDriveListView.Path!=null) ? this.lstDriveListView.Path : Path.GetPathRoot(Environment.SystemDirectory);
				// Reduced to the root, e.g. "D:\Photos" gives "D:\".
				return Path.GetPathRoot(sDrive);
			}
		}

		private string _fileName = string.Empty;
		public string FileName
		{
			get
			{
				return _fileName;
			}
			set
			{
				_fileName = value;
			}
		}

		public event CancelEventHandler FileOk;

		public event EventHandler HelpRequest;


		//---------DynFileDialog Constructor
		public DynFileDialog()
		{
			// Set before the controls are built, so Instance refers to this dialog even while
			// InitializeComponent runs.
			DynFileDialog.Instance = this;
			InitializeComponent();
		}

		protected virtual void OnFileOk(CancelEventArgs e)
		{
			try
			{
				// A handler that sets e.Cancel to true keeps the dialog open and leaves
				// DialogResult as the caller set it.
				if (FileOk != null)
					FileOk(this, e);

				if (e.Cancel == false)
				{
					this.DialogResult = System.Windows.Forms.DialogResult.OK;
					this.Close();
				}
			}
			catch (Exception er)
			{
				// The error is shown and then rethrown, so the caller also sees the failure.
				MessageBoxEx.Show(er.Message);
				throw;
			}
		}

		protected virtual void OnHelpRequest(EventArgs e)
		{
			try
			{
				if (HelpRequest != null)
					HelpRequest(this, e);
			}
			catch (Exception er)
			{
				MessageBoxEx.Show(er.Message);
				throw;
			}
		}

		private void DynFileDialog_Load(object sender, System.EventArgs e)
		{
			if ( isOpenDialog )
				btnPreview.Text = "Open";

			string sName = FileName;

			// InitialDirectory defaults to the system drive root, so the last folder is restored
			// only when a caller has set it to empty or null.
			if ( this.RestoreDirectory )
			{
				if ( string.IsNullOrEmpty(this.InitialDirectory ) )
					this.InitialDirectory = lastDirectory;
			}

			// A string with no '|' gives one part, which rounds down to zero, so no pairs are
			// added.
			var sAllFilter = Filter.Split('|');

			// Filter parts come in text|pattern pairs, e.g. "JPEG|*.jpg;*.jpeg" gives one entry;
			// stepping by 2 over an even count keeps i + 1 in range.
			for (int i = 0; i < RoundDownToMultiple(sAllFilter.Length, 2); i += 2)
			{
				var sFilterText = sAllFilter[i];
				var sFilterValue = sAllFilter[i + 1];

				vFilter.Add(new KeyValuePair<string, string>(sFilterText, sFilterValue));
				lstFilterListView.Items.Add(sFilterText);
			}

			// This default entry goes into vFilter only, not into the combo box, so the combo box
			// stays empty in that case.
			if (vFilter.Count == 0)
				vFilter.Add(new KeyValuePair<string, string>("All", "*.*"));

			// For example, 5 with three filters becomes 3, which selects the third filter.
			if (this.FilterIndex > vFilter.Count)
				this.FilterIndex = vFilter.Count;

			if (this.FilterIndex < 0)
				this.FilterIndex = 0;

			// FilterIndex is read as 1-based: 0 and 1 both pick the first entry, 2 picks the
			// second. The combo box handler stores SelectedIndex + 1 to keep this rule.
			this.SelectedFilter = vFilter[Math.Max(0, this.FilterIndex - 1)];
			this.lstFilterListView.SelectedIndex = Math.Max(0, this.FilterIndex - 1);


			// The drive list is set up first because the folder tree's InitialPath is copied from
			// the drive list's path just below.
			this.lstDriveListView.Init();
			if (!string.IsNullOrEmpty(this.InitialDirectory))
			{
				this.lstDriveListView.Path = Path.GetPathRoot(this.InitialDirectory);
			}
			else
			{
				// Reached only when InitialDirectory is empty after the restore step, which
				// happens when lastDirectory is also empty.
				this.lstDriveListView.Path = Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
			}

			this.FolderListView.InitialPath = this.lstDriveListView.Path;
			this.FolderListView.Indent = 20;
			this.FolderListView.Init();

			if (this.InitialDirectory != null)
			{
				// Trailing separators are removed first so the split yields no empty last segment.
				string sTrimmed = this.InitialDirectory.TrimEnd(new char[] { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar });

				string[] tmp;
				tmp = sTrimmed.Split(new char[] { Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar });

				// Walks the folder tree from the root node one segment at a time. Segment 0 is the
				// drive and is skipped. The walk stops at the first segment with no matching child
				// key, leaving the deepest folder found selected.
				this.FolderListView.SelectedNode = this.FolderListView.Nodes[0];
				for (int i = 1; i < tmp.Length; i++)
				{
					if (this.FolderListView.SelectedNode.Nodes.ContainsKey(tmp[i]) == false)
						break;
					this.FolderListView.SelectedNode.Nodes[tmp[i]].Expand();
					this.FolderListView.SelectedNode = this.FolderListView.SelectedNode.Nodes[tmp[i]];
				}
			}

			// This may be an empty string when no directory was given or restored.
			this.FileListView.Path = this.InitialDirectory;
			this.FileListView.Filter = this.SelectedFilter.Value;
			this.FileListView.Init();


			// Only the bare name is shown. In open mode the name box is ignored on OK.
			this.tbxFileName.Text = Path.GetFileName(sName);
			FakeDPI.EnableTouchKeyboard(this.tbxFileName);
			External.Parse("");
		}

		/// <summary>
		/// Rounds a down to a multiple of b, so a filter string with an odd number of parts drops
		/// its unpaired last part: 5 parts give 4, that is two text/pattern pairs.
		/// </summary>
		private int RoundDownToMultiple(int a, int b)
		{
			//-------------------//Round mod//-------------------//
			int r = a % b; a = a - r;
			return a;
		}

		/// <summary>
		/// These two fields guard scrollFolderPastEmpty. The start node is recorded on the
		/// outermost call, and the depth counts calls that are still running.
		/// </summary>
		private object emptyScrollStart = null;
		private int emptyScrollDepth = 0;

		/// <summary>
		/// Moves to the previous sibling folder, stopping once the walk comes back to the folder
		/// where it started.
		/// </summary>
		private void scrollFolderPastEmpty()
		{
			// Selecting the previous sibling can raise SelectedPath_Changed. That handler
			// re-enters here when the sibling is empty too. The walk ends once it comes back to
			// the start node, so a parent whose children are all empty does not recurse forever.
			if (emptyScrollDepth == 0)
				emptyScrollStart = FolderListView.SelectedNode;
			else if (FolderListView.SelectedNode == emptyScrollStart)
				return;

			emptyScrollDepth++;
			try
			{
				scrollFolder(-1);
			}
			finally
			{
				emptyScrollDepth--;
			}
		}

		private void lstDrives_SelectedDrive_Changed(string key)
		{
			// A new drive resets both the folder tree and the file list to the drive key, so the
			// previous folder selection is lost.
			this.FolderListView.Path = key;
			this.FileListView.Path = key;

			if (FolderListView.Nodes.Count > 0)
				FolderListView.SelectedNode = FolderListView.Nodes[0];

			if (this.FileListView.Items.Count > 0)
			{
				this.FileListView.SelectedIndex = 0;
			}
			else
			{
				// With no files to select, FileName falls back to the folder path.
				this.FileName = this.FolderListView.Path;
			}
		}

		/// <summary>
		/// Runs after each filter or folder change, so the single-character jump buttons match the
		/// files now listed.
		/// </summary>
		private void CheckLtterVisible()
		{
			foreach (Control control in this.Controls)
			{
				if (!(control is Button))
					continue;

				// Only single-character buttons take part, so wide labels such as "Backspace" are
				// never disabled here. Each of these buttons is enabled only when some file starts
				// with its text.
				if (control.Text.Length == 1)
				{
					// ListBox.FindString does a case-insensitive prefix match and returns -1 when
					// nothing matches.
					int index = FileListView.FindString(control.Text);
					if (index < 0)
						control.Enabled = false;
					else
						control.Enabled = true;
				}
			}
		}


		//---------Click on Cancel Button
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Closing raises FormClosing, which records lastDirectory from the current FileName
			// and clears Instance.
			this.DialogResult = System.Windows.Forms.DialogResult.Cancel;

			this.Close();
		}

		//---------Click on OK Button
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (this.isOpenDialog)
				{
					// In open mode the typed name is ignored. FileName becomes the selected item's
					// path, or null when nothing is selected.
					FileInformation fileInfo = FileListView.SelectedFileInfo();
					if (fileInfo != null)
						FileName = fileInfo.FilePath;
					else
						FileName = null;

					this.DialogResult = System.Windows.Forms.DialogResult.OK;
					// OnFileOk closes the form unless a FileOk handler cancels.
					this.OnFileOk(new System.ComponentModel.CancelEventArgs(false));
				}
				else
				{
					// Path.Combine returns the typed text unchanged when it is already a rooted
					// path.
					string filePath = Path.Combine(FileListView.Path, tbxFileName.Text);

					// A name typed without an extension gets the first pattern of the current
					// filter: "*.jpg;*.jpeg" gives ".jpg".
					if (string.IsNullOrEmpty(Path.GetExtension(filePath)))
					{
						string filter = this.FileListView.Filter;
						if (filter == null)
							filter = string.Empty;
						string ext = filter.Split(new char[] { ';' })[0].Replace("*", string.Empty);
						filePath = Path.ChangeExtension(filePath, ext);
					}

					FileName = filePath;

					// FileNames lists the selected items in the list and does not include the
					// typed name.
					var file_list = new List<string>();
					foreach (FileInformation finfo in FileListView.SelectedItems)
						file_list.Add(finfo.FilePath);
					FileNames = file_list.ToArray();

					this.DialogResult = System.Windows.Forms.DialogResult.OK;
					this.OnFileOk(new System.ComponentModel.CancelEventArgs(false));
				}
			}
			catch (Exception er)
			{
				// Exceptions rethrown by OnFileOk stop here after being shown a second time, so
				// they never reach the button or the Invoke caller.
				MessageBoxEx.Show(er.Message);
			}
		}

		/// <summary>
		/// Jumps from the selected file to the next file, in the given direction, whose first
		/// character differs from the selected one's. With no selection the first item is selected
		/// first.
		/// </summary>
		public void scrollFileByLetter(int direction)
		{
			if (FileListView.Items.Count == 0) return;

			FileInformation fileInfo = FileListView.SelectedFileInfo();
			if (fileInfo == null)
			{
				FileListView.SelectedIndex = 0;
				fileInfo = FileListView.SelectedFileInfo();
				if (fileInfo == null) return;
			}

			// The first character of the current item is compared with the display text of the
			// other items.
			char first = fileInfo.ShortFileName[0];

			bool matchFirst = false;
			// The walk starts on the current item, which always shares the first character. If
			// every item shares it, the selection is left unchanged.
			int index = FileListView.SelectedIndex;
			for (int i = 0; i < FileListView.Items.Count; i++)
			{
				int index2 = index % FileListView.Items.Count;
				// C# % keeps the sign of the dividend, so -1 % 5 is -1 and is moved to 4.
				if (index2 < 0) index2 += FileListView.Items.Count;

				var fileName = FileListView.GetItemText(FileListView.Items[index2]);

				if (!matchFirst)
				{
					if (fileName[0] != first)
					{
						FileListView.SelectedIndex = index2;
						return;
					}
				}
				{
					// The index moves only after the item has been checked, so the first pass
					// looks at the current item.
					if (direction < 0) index--;
					else index++;
				}
			}
		}

		public void scrollFile(int direction)
		{
			if (FileListView.Items.Count > 0)
			{
				// Invoke runs the change on the UI thread, so an external controller may call this
				// from another thread. The form's handle must already exist.
				this.Invoke((MethodInvoker)delegate()
				{
					// For example, with 4 items and index 3, +1 gives 0. With no selection (-1),
					// +1 gives 0.
					int index = (FileListView.SelectedIndex + direction) % FileListView.Items.Count;
					if (index < 0) index += FileListView.Items.Count;
					FileListView.SelectedIndex = index;
				});
			}
		}

		public void scrollFolder(int direction)
		{
			if (FolderListView.SelectedNode != null)
			{
				// Siblings are the parent's children, or the top-level nodes when the selected
				// node is a root.
				var nodes = (FolderListView.SelectedNode.Parent != null) ?
						FolderListView.SelectedNode.Parent.Nodes :
						FolderListView.Nodes;

				// For example, with 3 siblings and index 0, direction -1 gives -1, which the next
				// line turns into 2.
				int index = (FolderListView.SelectedNode.Index + direction) % nodes.Count;
				if (index < 0) index += nodes.Count;

				FolderListView.SelectedNode = nodes[index];
			}
			else
			{
				if (FolderListView.Nodes.Count > 0)
				{
					FolderListView.SelectedNode = FolderListView.Nodes[0];
				}
			}
		}

		public void folderIn()
		{
			if (FolderListView.SelectedNode != null)
			{
				// A folder with no child nodes keeps the current selection.
				if (FolderListView.SelectedNode.Nodes.Count == 0)
					return;
				FolderListView.SelectedNode = FolderListView.SelectedNode.Nodes[0];
			}
			else
			{
				if (FolderListView.Nodes.Count > 0)
				{
					FolderListView.SelectedNode = FolderListView.Nodes[0];
				}
			}
		}

		public void folderOut()
		{
			if (FolderListView.SelectedNode != null)
			{
				// A root node has no parent, so the selection stays where it is.
				if (FolderListView.SelectedNode.Parent != null)
				{
					FolderListView.SelectedNode = FolderListView.SelectedNode.Parent;
				}
			}
		}

		public void scrollDrive(int direction)
		{
			if (lstDriveListView.Items.Count <= 0)
				return;

			int length = lstDriveListView.Items.Count;
			// Wraps in both directions. With 3 drives, index 0 and direction -1 give -1, which is
			// moved to 2. No selection (-1) and direction +1 give 0.
			int next = (lstDriveListView.SelectedIndex + direction) % length;

			if (next < 0) next += length;

			lstDriveListView.SelectedIndex = next;
		}

		public void scrollFilter(int direction)
		{
			if (lstFilterListView.Items.Count <= 0)
				return;

			int length = lstFilterListView.Items.Count;
			// Setting SelectedIndex raises the combo box handler. That handler updates
			// FilterIndex, SelectedFilter and the file list filter.
			int next = (lstFilterListView.SelectedIndex + direction) % length;

			if (next < 0) next += length;

			lstFilterListView.SelectedIndex = next;
		}

		public void selectFile()
		{
			// Like the other Invoke wrappers, this needs the form's handle to exist. It calls the
			// OK handler with this form as sender and null event args.
			this.Invoke((MethodInvoker)delegate()
			{
				btnOK_Click(this, null);
			});
		}

		public void Cancel()
		{
			this.Invoke((MethodInvoker)delegate()
			{
				btnCancel_Click(this, null);
			});
		}

		//---------Select another type of file filter
		private void cmdFileFilter_KeyUp(object sender, KeyEventArgs e)
		{
			// This reapplies the filter that the SelectedIndexChanged handler already stored.
			string curFilter = this.SelectedFilter.Value;

			this.FileListView.Filter = curFilter;

			CheckLtterVisible();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls and wires their events. The filter combo box updates FilterIndex and
		/// SelectedFilter. A file selection updates FileName, FileNames and the name box. A folder
		/// selection loads non-empty folders into the file list and moves past empty or missing
		/// ones. FormClosing records lastDirectory, clears Instance and hides the touch keyboard.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblDrive = new Label();
			this.lblDirPath = new Label();
			this.lblCurPath = new Label();
			this.lblFileType = new Label();
			this.lblFileName = new Label();
			this.tbxFileName = new TextBox();
			this.lstFilterListView = new ComboBox();
			this.btnOpen = new Button();
			this.btnNew = new Button();
			this.btnKeyboard = new Button();
			this.btnPreview = new Button();
			this.btnClose = new Button();
			this.button1 = new Button();
			this.button2 = new Button();
			this.button3 = new Button();
			this.button4 = new Button();
			this.button5 = new Button();
			this.button6 = new Button();
			this.button7 = new Button();
			this.button8 = new Button();
			this.button9 = new Button();
			this.button12 = new Button();
			this.button10 = new Button();
			this.button11 = new Button();
			this.button13 = new Button();
			this.button14 = new Button();
			this.button21 = new Button();
			this.button17 = new Button();
			this.button20 = new Button();
			this.button16 = new Button();
			this.button23 = new Button();
			this.button15 = new Button();
			this.button18 = new Button();
			this.button22 = new Button();
			this.button24 = new Button();
			this.button19 = new Button();
			this.button25 = new Button();
			this.button26 = new Button();
			this.FileListView = new FileList();
			this.FolderListView = new FolderList();
			this.lstDriveListView = new DriveListBox();
			this.panel1 = new Panel();
			this.SuspendLayout();
			// 
			// lblDrive
			// 
			this.lblDrive.AutoSize = true;
			this.lblDrive.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblDrive.Location = new System.Drawing.Point(11, 2);
			this.lblDrive.Name = "lblDrive";
			this.lblDrive.Size = new System.Drawing.Size(61, 23);
			this.lblDrive.TabIndex = 0;
			this.lblDrive.Text = "Drives:";
			// 
			// lblDirPath
			// 
			this.lblDirPath.AutoSize = true;
			this.lblDirPath.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblDirPath.Location = new System.Drawing.Point(11, 57);
			this.lblDirPath.Name = "lblDirPath";
			this.lblDirPath.Size = new System.Drawing.Size(72, 23);
			this.lblDirPath.TabIndex = 2;
			this.lblDirPath.Text = "Current:";
			// 
			// lblCurPath
			// 
			this.lblCurPath.AutoSize = true;
			this.lblCurPath.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblCurPath.Location = new System.Drawing.Point(11, 238);
			this.lblCurPath.Name = "lblCurPath";
			this.lblCurPath.Size = new System.Drawing.Size(47, 23);
			this.lblCurPath.TabIndex = 4;
			this.lblCurPath.Text = "Files:";
			// 
			// lblFileType
			// 
			this.lblFileType.AutoSize = true;
			this.lblFileType.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblFileType.Location = new System.Drawing.Point(394, 285);
			this.lblFileType.Name = "lblFileType";
			this.lblFileType.Size = new System.Drawing.Size(67, 23);
			this.lblFileType.TabIndex = 4;
			this.lblFileType.Text = "Filters:";
			// 
			// lblFileName
			// 
			this.lblFileName.AutoSize = true;
			this.lblFileName.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lblFileName.Location = new System.Drawing.Point(402, 327);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Size = new System.Drawing.Size(59, 23);
			this.lblFileName.TabIndex = 4;
			this.lblFileName.Text = "Name:";
			// 
			// tbxFileName
			// 
			this.tbxFileName.BackColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(250)))), ((int)(((byte)(249)))));
			this.tbxFileName.BorderStyle = BorderStyle.FixedSingle;
			this.tbxFileName.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.tbxFileName.Location = new System.Drawing.Point(467, 282);
			this.tbxFileName.Name = "tbxFileName";
			this.tbxFileName.Size = new System.Drawing.Size(315, 30);
			this.tbxFileName.TabIndex = 6;

			// 
			// cmbFileType
			// 
			this.lstFilterListView.BackColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.lstFilterListView.DropDownStyle = ComboBoxStyle.DropDownList;
			this.lstFilterListView.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lstFilterListView.FormattingEnabled = true;
			this.lstFilterListView.Location = new System.Drawing.Point(467, 324);
			this.lstFilterListView.Name = "cmbFileType";
			this.lstFilterListView.Size = new System.Drawing.Size(315, 31);
			this.lstFilterListView.TabIndex = 7;
			this.lstFilterListView.SelectedIndexChanged += (sender, e) =>
			{
				this.FilterIndex = this.lstFilterListView.SelectedIndex + 1;
				this.SelectedFilter = this.vFilter[this.lstFilterListView.SelectedIndex];

				this.FileListView.Filter = this.SelectedFilter.Value;

				CheckLtterVisible();
			};
			this.lstFilterListView.KeyPress += (object sender, KeyPressEventArgs e) =>
			{
			};
			this.lstFilterListView.KeyUp += cmdFileFilter_KeyUp;
			// 
			// btnOpen
			// 
			this.btnOpen.Enabled = false;
			this.btnOpen.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnOpen.Location = new System.Drawing.Point(400, 371);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(123, 34);
			this.btnOpen.TabIndex = 8;
			this.btnOpen.Text = "Open";
			this.btnOpen.UseVisualStyleBackColor = true;
			// 
			// btnNew
			// 
			this.btnNew.Enabled = false;
			this.btnNew.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnNew.Location = new System.Drawing.Point(530, 371);
			this.btnNew.Name = "btnNew";
			this.btnNew.Size = new System.Drawing.Size(123, 34);
			this.btnNew.TabIndex = 8;
			this.btnNew.Text = "New";
			this.btnNew.UseVisualStyleBackColor = true;
			this.btnNew.Click += new System.EventHandler(this.ShowAllChars);
			// 
			// btnKeyboard
			// 
			this.btnKeyboard.Enabled = false;
			this.btnKeyboard.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnKeyboard.Location = new System.Drawing.Point(659, 371);
			this.btnKeyboard.Name = "btnKeyboard";
			this.btnKeyboard.Size = new System.Drawing.Size(123, 34);
			this.btnKeyboard.TabIndex = 8;
			this.btnKeyboard.Text = "Keyboard";
			this.btnKeyboard.UseVisualStyleBackColor = true;
			// 
			// btnPreview
			// 
			this.btnPreview.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnPreview.Location = new System.Drawing.Point(530, 416);
			this.btnPreview.Name = "btnPreview";
			this.btnPreview.Size = new System.Drawing.Size(123, 34);
			this.btnPreview.TabIndex = 8;
			this.btnPreview.Text = "Preview";
			this.btnPreview.UseVisualStyleBackColor = true;
			this.btnPreview.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnClose
			// 
			this.btnClose.Font = new Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.btnClose.Location = new System.Drawing.Point(659, 416);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(123, 34);
			this.btnClose.TabIndex = 8;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(12, 466);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(27, 22);
			this.button1.TabIndex = 9;
			this.button1.Text = "#";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(42, 466);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(27, 22);
			this.button2.TabIndex = 9;
			this.button2.Text = "A";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button1_Click);
			// 
			// button3
			// 
			this.button3.Location = new System.Drawing.Point(72, 466);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(27, 22);
			this.button3.TabIndex = 9;
			this.button3.Text = "E";
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button1_Click);
			// 
			// button4
			// 
			this.button4.Location = new System.Drawing.Point(102, 466);
			this.button4.Name = "button4";
			this.button4.Size = new System.Drawing.Size(27, 22);
			this.button4.TabIndex = 9;
			this.button4.Text = "I";
			this.button4.UseVisualStyleBackColor = true;
			this.button4.Click += new System.EventHandler(this.button1_Click);
			// 
			// button5
			// 
			this.button5.Location = new System.Drawing.Point(131, 466);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(27, 22);
			this.button5.TabIndex = 9;
			this.button5.Text = "N";
			this.button5.UseVisualStyleBackColor = true;
			this.button5.Click += new System.EventHandler(this.button1_Click);
			// 
			// button6
			// 
			this.button6.Location = new System.Drawing.Point(161, 466);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(27, 22);
			this.button6.TabIndex = 9;
			this.button6.Text = "R";
			this.button6.UseVisualStyleBackColor = true;
			this.button6.Click += new System.EventHandler(this.button1_Click);
			// 
			// button7
			// 
			this.button7.Location = new System.Drawing.Point(191, 466);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(27, 22);
			this.button7.TabIndex = 9;
			this.button7.Text = "T";
			this.button7.UseVisualStyleBackColor = true;
			this.button7.Click += new System.EventHandler(this.button1_Click);
			// 
			// button8
			// 
			this.button8.Location = new System.Drawing.Point(221, 466);
			this.button8.Name = "button8";
			this.button8.Size = new System.Drawing.Size(27, 22);
			this.button8.TabIndex = 9;
			this.button8.Text = "W";
			this.button8.UseVisualStyleBackColor = true;
			this.button8.Click += new System.EventHandler(this.button1_Click);
			// 
			// button9
			// 
			this.button9.Location = new System.Drawing.Point(281, 466);
			this.button9.Name = "button9";
			this.button9.Size = new System.Drawing.Size(27, 22);
			this.button9.TabIndex = 9;
			this.button9.Text = "Y";
			this.button9.UseVisualStyleBackColor = true;
			this.button9.Click += new System.EventHandler(this.button1_Click);
			// 
			// button12
			// 
			this.button12.Location = new System.Drawing.Point(251, 466);
			this.button12.Name = "button12";
			this.button12.Size = new System.Drawing.Size(27, 22);
			this.button12.TabIndex = 9;
			this.button12.Text = "Tilda";
			this.button12.UseVisualStyleBackColor = true;
			this.button12.Click += new System.EventHandler(this.button1_Click);
			// 
			// button10
			// 
			this.button10.Location = new System.Drawing.Point(311, 466);
			this.button10.Name = "button10";
			this.button10.Size = new System.Drawing.Size(27, 22);
			this.button10.TabIndex = 9;
			this.button10.Text = "Comma";
			this.button10.UseVisualStyleBackColor = true;
			this.button10.Click += new System.EventHandler(this.button1_Click);
			// 
			// button11
			// 
			this.button11.Location = new System.Drawing.Point(341, 466);
			this.button11.Name = "button11";
			this.button11.Size = new System.Drawing.Size(27, 22);
			this.button11.TabIndex = 9;
			this.button11.Text = "/";
			this.button11.UseVisualStyleBackColor = true;
			this.button11.Click += new System.EventHandler(this.button1_Click);
			// 
			// button13
			// 
			this.button13.Location = new System.Drawing.Point(370, 466);
			this.button13.Name = "button13";
			this.button13.Size = new System.Drawing.Size(27, 22);
			this.button13.TabIndex = 9;
			this.button13.Text = "2";
			this.button13.UseVisualStyleBackColor = true;
			this.button13.Click += new System.EventHandler(this.button1_Click);
			// 
			// button14
			// 
			this.button14.Location = new System.Drawing.Point(400, 466);
			this.button14.Name = "button14";
			this.button14.Size = new System.Drawing.Size(27, 22);
			this.button14.TabIndex = 9;
			this.button14.Text = "6";
			this.button14.UseVisualStyleBackColor = true;
			this.button14.Click += new System.EventHandler(this.button1_Click);
			// 
			// button21
			// 
			this.button21.Location = new System.Drawing.Point(430, 466);
			this.button21.Name = "button21";
			this.button21.Size = new System.Drawing.Size(27, 22);
			this.button21.TabIndex = 9;
			this.button21.Text = "Lbracket";
			this.button21.UseVisualStyleBackColor = true;
			this.button21.Click += new System.EventHandler(this.button1_Click);
			// 
			// button17
			// 
			this.button17.Location = new System.Drawing.Point(460, 466);
			this.button17.Name = "button17";
			this.button17.Size = new System.Drawing.Size(27, 22);
			this.button17.TabIndex = 9;
			this.button17.Text = "RBracket";
			this.button17.UseVisualStyleBackColor = true;
			this.button17.Click += new System.EventHandler(this.button1_Click);
			// 
			// button20
			// 
			this.button20.Location = new System.Drawing.Point(490, 466);
			this.button20.Name = "button20";
			this.button20.Size = new System.Drawing.Size(27, 22);
			this.button20.TabIndex = 9;
			this.button20.Text = ";";
			this.button20.UseVisualStyleBackColor = true;
			this.button20.Click += new System.EventHandler(this.button1_Click);
			// 
			// button16
			// 
			this.button16.Location = new System.Drawing.Point(520, 466);
			this.button16.Name = "button16";
			this.button16.Size = new System.Drawing.Size(27, 22);
			this.button16.TabIndex = 9;
			this.button16.Text = "@";
			this.button16.UseVisualStyleBackColor = true;
			this.button16.Click += new System.EventHandler(this.button1_Click);
			// 
			// button23
			// 
			this.button23.Location = new System.Drawing.Point(550, 466);
			this.button23.Name = "button23";
			this.button23.Size = new System.Drawing.Size(27, 22);
			this.button23.TabIndex = 9;
			this.button23.Text = "$";
			this.button23.UseVisualStyleBackColor = true;
			this.button23.Click += new System.EventHandler(this.button1_Click);
			// 
			// button15
			// 
			this.button15.Location = new System.Drawing.Point(579, 466);
			this.button15.Name = "button15";
			this.button15.Size = new System.Drawing.Size(27, 22);
			this.button15.TabIndex = 9;
			this.button15.Text = "^";
			this.button15.UseVisualStyleBackColor = true;
			this.button15.Click += new System.EventHandler(this.button1_Click);
			// 
			// button18
			// 
			this.button18.Location = new System.Drawing.Point(609, 466);
			this.button18.Name = "button18";
			this.button18.Size = new System.Drawing.Size(27, 22);
			this.button18.TabIndex = 9;
			this.button18.Text = "(";
			this.button18.UseVisualStyleBackColor = true;
			this.button18.Click += new System.EventHandler(this.button1_Click);
			// 
			// button22
			// 
			this.button22.Location = new System.Drawing.Point(639, 466);
			this.button22.Name = "button22";
			this.button22.Size = new System.Drawing.Size(27, 22);
			this.button22.TabIndex = 9;
			this.button22.Text = ",";
			this.button22.UseVisualStyleBackColor = true;
			this.button22.Click += new System.EventHandler(this.button1_Click);
			// 
			// button24
			// 
			this.button24.Location = new System.Drawing.Point(669, 466);
			this.button24.Name = "button24";
			this.button24.Size = new System.Drawing.Size(27, 22);
			this.button24.TabIndex = 9;
			this.button24.Text = ")";
			this.button24.UseVisualStyleBackColor = true;
			this.button24.Click += new System.EventHandler(this.button1_Click);
			// 
			// button19
			// 
			this.button19.Location = new System.Drawing.Point(699, 466);
			this.button19.Name = "button19";
			this.button19.Size = new System.Drawing.Size(27, 22);
			this.button19.TabIndex = 9;
			this.button19.Text = "!";
			this.button19.UseVisualStyleBackColor = true;
			this.button19.Click += new System.EventHandler(this.button1_Click);
			// 
			// button25
			// 
			this.button25.Location = new System.Drawing.Point(729, 466);
			this.button25.Name = "button25";
			this.button25.Size = new System.Drawing.Size(27, 22);
			this.button25.TabIndex = 9;
			this.button25.Text = "=";
			this.button25.UseVisualStyleBackColor = true;
			this.button25.Click += new System.EventHandler(this.button1_Click);
			// 
			// button26
			// 
			this.button26.Location = new System.Drawing.Point(759, 466);
			this.button26.Name = "button26";
			this.button26.Size = new System.Drawing.Size(27, 22);
			this.button26.TabIndex = 9;
			this.button26.Text = "Backspace";
			this.button26.UseVisualStyleBackColor = true;
			this.button26.Click += new System.EventHandler(this.button1_Click);
			// 
			// lstFileListView
			// 
			this.FileListView.BackColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(250)))), ((int)(((byte)(249)))));
			this.FileListView.DrawMode = DrawMode.OwnerDrawVariable;
			this.FileListView.Filter = null;
			this.FileListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F);
			this.FileListView.FormattingEnabled = true;
			this.FileListView.IntegralHeight = false;
			this.FileListView.ItemHeight = 28;
			this.FileListView.Location = new System.Drawing.Point(10, 264);
			this.FileListView.Name = "lstFileListView";
			this.FileListView.Path = "";
			this.FileListView.Size = new System.Drawing.Size(375, 194);
			this.FileListView.TabIndex = 5;
			this.FileListView.SelectedIndexChanged += (sender, e) =>
			{
				this.FileInfo = this.FileListView.SelectedFileInfo();
				if (this.FileInfo != null)
				{
					this.FileName = this.FileInfo.FilePath;
				}
				else
				{
					this.FileName = string.Empty;
				}

				var file_list = new List<string>();
				foreach (FileInformation finfo in this.FileListView.SelectedItems)
					file_list.Add(finfo.FilePath);
				this.FileNames = file_list.ToArray();

				if (this.FileInfo != null)
					tbxFileName.Text = this.FileInfo.ShortFileName;
			};
			// 
			// lstFolderListView
			// 
			this.FolderListView.BackColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(250)))), ((int)(((byte)(249)))));
			this.FolderListView.BorderStyle = BorderStyle.FixedSingle;
			this.FolderListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 13F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.FolderListView.FullRowSelect = true;
			this.FolderListView.HideSelection = false;
			this.FolderListView.ImageIndex = 0;
			this.FolderListView.Indent = 20;
			this.FolderListView.InitialPath = "C:\\";
			this.FolderListView.ItemHeight = 24;
			this.FolderListView.Location = new System.Drawing.Point(10, 83);
			this.FolderListView.Name = "lstFolderListView";
			this.FolderListView.Path = string.Empty;
			this.FolderListView.SelectedImageIndex = 0;
			this.FolderListView.ShowRootLines = false;
			this.FolderListView.Size = new System.Drawing.Size(375, 152);
			this.FolderListView.TabIndex = 3;
			this.FolderListView.SelectedPath_Changed += strPath =>
				{
					if (!autoScrollFolder)
						return;

					try
					{
						this.FileInfo = null;

						if (Directory.Exists(strPath))
						{
							if ((Directory.GetDirectories(strPath).Length > 0) || (Directory.GetFiles(strPath).Length > 0))
							{
								this.autoScrollFolder = false;

								this.FileListView.Path = strPath;

								this.FileInfo = null;

								if (FileListView.Items.Count > 0)
									FileListView.SelectedIndex = 0;

								{
									var node = FolderListView.SelectedNode;
									FolderListView.SelectedNode = node;
									if (node != null) node.Expand();
								}
								autoScrollFolder = true;
							}
							else
								scrollFolderPastEmpty();
						}
						else
							scrollFolderPastEmpty();

						CheckLtterVisible();
					}
					catch (System.Exception)
					{
					}
					finally
					{
						autoScrollFolder = true;
					}
				};
			// 
			// lstDrives
			// 
			this.lstDriveListView.DrawMode = DrawMode.OwnerDrawVariable;
			this.lstDriveListView.DropDownStyle = ComboBoxStyle.DropDownList;
			this.lstDriveListView.DropDownWidth = 248;
			this.lstDriveListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.lstDriveListView.ItemHeight = 23;
			this.lstDriveListView.Location = new System.Drawing.Point(10, 26);
			this.lstDriveListView.Margin = new Padding(6);
			this.lstDriveListView.Name = "lstDrives";
			this.lstDriveListView.Path = "";
			this.lstDriveListView.Size = new System.Drawing.Size(375, 29);
			this.lstDriveListView.TabIndex = 1;
			this.lstDriveListView.SelectedDrive_Changed += new DriveListBox.DriveListEventHandler(this.lstDrives_SelectedDrive_Changed);
			// 
			// panel1
			// 
			this.panel1.Location = new System.Drawing.Point(406, 12);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(376, 249);
			this.panel1.TabIndex = 10;
			// 
			// DynFileDialog
			// 
			this.AutoScaleMode = AutoScaleMode.None;
			this.BackColor = Color.FromArgb(((int)(((byte)(193)))), ((int)(((byte)(198)))), ((int)(((byte)(206)))));
			this.BackgroundImageLayout = ImageLayout.None;
			this.ClientSize = new System.Drawing.Size(794, 494);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.button26);
			this.Controls.Add(this.button25);
			this.Controls.Add(this.button19);
			this.Controls.Add(this.button24);
			this.Controls.Add(this.button22);
			this.Controls.Add(this.button18);
			this.Controls.Add(this.button15);
			this.Controls.Add(this.button23);
			this.Controls.Add(this.button16);
			this.Controls.Add(this.button20);
			this.Controls.Add(this.button17);
			this.Controls.Add(this.button21);
			this.Controls.Add(this.button14);
			this.Controls.Add(this.button13);
			this.Controls.Add(this.button11);
			this.Controls.Add(this.button10);
			this.Controls.Add(this.button9);
			this.Controls.Add(this.button12);
			this.Controls.Add(this.button8);
			this.Controls.Add(this.button7);
			this.Controls.Add(this.button6);
			this.Controls.Add(this.button5);
			this.Controls.Add(this.button4);
			this.Controls.Add(this.button3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnPreview);
			this.Controls.Add(this.btnKeyboard);
			this.Controls.Add(this.btnNew);
			this.Controls.Add(this.btnOpen);
			this.Controls.Add(this.lstFilterListView);
			this.Controls.Add(this.tbxFileName);
			this.Controls.Add(this.FileListView);
			this.Controls.Add(this.FolderListView);
			this.Controls.Add(this.lblFileName);
			this.Controls.Add(this.lblFileType);
			this.Controls.Add(this.lblCurPath);
			this.Controls.Add(this.lblDirPath);
			this.Controls.Add(this.lblDrive);
			this.Controls.Add(this.lstDriveListView);
			this.DoubleBuffered = true;
			this.ForeColor = Color.Black;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Dialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Open";
			this.FormClosing += (object sender, FormClosingEventArgs e) =>
			{
				if (!string.IsNullOrEmpty(this.FileName))
					lastDirectory = Path.GetDirectoryName(this.FileName);
				DynFileDialog.Instance = null;

				External.Parse("!HideTouchKeyboard()");
			};
			this.Load += new System.EventHandler(this.DynFileDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}// InitializeComponent

		/// <summary>
		/// Labels longer than one character, such as "Comma" or "Tilda", are searched as literal
		/// text. They are also never enabled or disabled by CheckLtterVisible.
		/// </summary>
		private void button1_Click(object sender, EventArgs e)
		{
			// Shared by all quick-jump buttons. The button's text is the search prefix.
			int index = this.FileListView.FindString(((Button)sender).Text);
			if (index >= 0)
				this.FileListView.SelectedIndex = index;
		}

		/// <summary>
		/// Wired only to btnNew, which starts out disabled.
		/// </summary>
		private void ShowAllChars(object sender, System.EventArgs e)
		{
			// Each list is re-initialised and then given back its previous path.
			string path = this.FileListView.Path;
			this.FileListView.Init();
			this.FileListView.Path = path;

			path = this.FolderListView.Path;
			this.FolderListView.Init();
			this.FolderListView.Path = path;

			path = this.lstDriveListView.Path;
			this.lstDriveListView.Init();
			this.lstDriveListView.Path = path;
		}

		private System.ComponentModel.IContainer components;
		private DriveListBox lstDriveListView;
		private Label lblDrive;
		private Label lblDirPath;
		private FolderList FolderListView;
		private Label lblCurPath;
		private Label lblFileType;
		private Label lblFileName;
		private TextBox tbxFileName;
		private ComboBox lstFilterListView;
		private Button btnOpen;
		private Button btnNew;
		private Button btnKeyboard;
		private Button btnPreview;
		private Button btnClose;
		private Button button1;
		private Button button2;
		private Button button3;
		private Button button4;
		private Button button5;
		private Button button6;
		private Button button7;
		private Button button8;
		private Button button9;
		private Button button12;
		private Button button10;
		private Button button11;
		private Button button13;
		private Button button14;
		private Button button21;
		private Button button17;
		private Button button20;
		private Button button16;
		private Button button23;
		private Button button15;
		private Button button18;
		private Button button22;
		private Button button24;
		private Button button19;
		private Button button25;
		private Button button26;
		/// <summary>
		/// Declared internal rather than private, so other code in the same assembly can reach the
		/// file list directly.
		/// </summary>
		internal FileList FileListView;
		private Panel panel1;

	}
}
