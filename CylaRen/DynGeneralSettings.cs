using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using ArtControlLibrary;
using CaldaRen;
using ArtMessageBox;
using System.Data;
using System.Drawing.Drawing2D;

namespace CylaRen
{
	public partial class DynGeneralSettings : Form
	{
		/// <summary>
		/// Imported from user32 and called only from MoveCheckTimer_Tick, right after the form
		/// snaps to a screen half.
		/// </summary>
		[DllImport("user32.dll", EntryPoint = "mouse_event", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint cButtons, IntPtr dwExtraInfo);

		/// <summary>
		/// The object captured by Show Object, which EditButton_Click later applies over the grid's
		/// selection; null means nothing is held. It is set only through SetObject.
		/// </summary>
		private object Obj;
		/// <summary>
		/// Types, Collections and Pullers are parallel: entry i describes combo item i, so they
		/// must be appended in the same order as the dictionary keys in GetObjectDictionary.
		/// </summary>
		private List<Type> Types = new List<Type>();
		/// <summary>
		/// The live collections behind each category (lists, dictionaries or the Settings object),
		/// which New, Apply and Delete modify, unlike the combo's copied lists.
		/// </summary>
		private List<object> Collections;
		/// <summary>
		/// Per-category owner object; NewObjectButtonClick casts it to DataTable when the selected
		/// grid item is a DataRow.
		/// </summary>
		private List<object> Pullers;
		/// <summary>
		/// Items of the current category, or null when the combo's value is neither a
		/// List&lt;object&gt; nor a DataRowCollection, as for the Settings entry; callers treat
		/// null as the signal to disable navigation and editing.
		/// </summary>
		private List<object> FilteredObjects
		{
			get
			{
				if (SettingsTypeCombo.SelectedValue is List<object>)
					return (List<object>)SettingsTypeCombo.SelectedValue;
				else if (SettingsTypeCombo.SelectedValue is DataRowCollection)
				{
					SettingsGrid.PropertySort = PropertySort.NoSort;
					// A DataRowCollection is copied into a new list on every read, so IndexOf on a
					// row still works, but changing the returned list does not touch the table;
					// reading it also switches the grid to unsorted.
					return ((DataRowCollection)SettingsTypeCombo.SelectedValue).Cast<object>().ToList();
				}
				return null;                
			}
			set { SettingsTypeCombo.SelectedValue = value; }
		}
		/// <summary>
		/// Zero-based position of the grid's item within FilteredObjects. It changes only through
		/// UpdateFilteredIndex, which keeps the position label in step, and combo rebuilds alone do
		/// not reset it.
		/// </summary>
		private int FilteredObjectsIndex;
		/// <summary>
		/// Each of these four properties returns a fresh List&lt;object&gt; snapshot of a
		/// controller collection; the setters replace the controller's collection with a cast copy,
		/// and an element of the wrong type makes Cast throw InvalidCastException while the list is
		/// built.
		/// </summary>
		public List<object> MotorConfigurations
		{
			get { return MachController.I.MotorConfigurations.Cast<object>().ToList(); }
			set { MachController.I.MotorConfigurations = value.Cast<MotorConfiguration>().ToList(); }
		}
		public List<object> ToolChangerPositionInstructions
		{
			get { return MachController.I.ToolChanger.PositionInstructions.Values.Cast<object>().ToList(); }
			// Re-keys the dictionary by each item's ToolNumber; two items with the same ToolNumber
			// make ToDictionary throw.
			set { MachController.I.ToolChanger.PositionInstructions = new SerializableDictionary<int, TCPositions>(value.Cast<TCPositions>().ToDictionary(a => a.ToolNumber)); }
		}
		public List<object> Toolheads
		{
			get { return MachController.I.Toolheads.Cast<object>().ToList(); }
			set { MachController.I.Toolheads = value.Cast<Toolhead>().ToList(); }
		}
		public List<object> Accessories
		{
			get { return MachController.I.AccessoryManager.Accessories.Cast<object>().ToList(); }
			set { MachController.I.AccessoryManager.Accessories = value.Cast<Accessory>().ToList(); }
		}

		public DynGeneralSettings()
		{
			InitializeComponent();
		}
		private object SettingsObj
		{
			get { return Obj; }
		}
		/// <summary>
		/// Records the held object and updates the Show/Hide caption; Apply is enabled only while
		/// an object is held.
		/// </summary>
		private void SetObject(object Obj)
		{
			if (Obj == null)
			{
				ShowObjectButton.Text = "Show Object";
				EditButton.Enabled = false;
			}
			else
			{
				ShowObjectButton.Text = "Hide Object";
				EditButton.Enabled = true;
				// The label prefix comes from INumber when the type implements it, otherwise from
				// a public Number property found by reflection; with neither, the previous label
				// text stays.
				if (Obj.GetType().GetInterface(nameof(INumber)) != null)
					ObjectInfoLabel.Text = ((INumber)Obj).Number + " : ";
				else if (Obj.GetType().GetProperty($"Number") != null)
					ObjectInfoLabel.Text = Obj.GetType().GetProperty($"Number").GetValue(Obj, null).ToString() + " : ";
			}
			this.Obj = Obj;
		}
		/// <summary>
		/// Rebuilds the category map and resets the three parallel lists from scratch, so each call
		/// also clears the combo separators and adds them again; two calls in a row give equal but
		/// separate lists.
		/// </summary>
		private Dictionary<string, object> GetObjectDictionary()
		{
			SettingsTypeCombo.ClearSeperators();
			Types = new List<Type>(); // list of property types (used for creating new objects)
			Collections = new List<object>(); // list of property object list/dictionaries
			Pullers = new List<object>(); // list of direct objects for each property (used for getting back drawn tables for db properties)
			Dictionary<string, object> ObjectDict = new Dictionary<string, object>();

			Types.Add(typeof(Settings));
			ObjectDict.Add("Settings", Settings.I);
			Collections.Add(Settings.I);
			Pullers.Add(null);
			Types.Add(typeof(UserLogin)); 
			// Combo values are Cast<object>().ToList() copies, while Collections keeps the
			// original collection, so edits must go through Collections and then a rebuild.
			ObjectDict.Add("Users", FormCylaRen.I.UAC.Users.Cast<object>().ToList());
			Collections.Add(FormCylaRen.I.UAC.Users);
			Pullers.Add(FormCylaRen.I.UAC);
			Types.Add(typeof(Permission)); 
			ObjectDict.Add("Permissions", FormCylaRen.I.UAC.Permissions.Cast<object>().ToList());
			Collections.Add(FormCylaRen.I.UAC.Permissions);
			Pullers.Add(FormCylaRen.I.UAC.Permissions);
			Types.Add(typeof(AccessoryButton)); 
			ObjectDict.Add("Button Maps", MachController.I.ButtonManager.Items.Cast<object>().ToList());
			Collections.Add(MachController.I.ButtonManager.Items);
			Pullers.Add(MachController.I.ButtonManager);
			Types.Add(typeof(Cell)); 
			ObjectDict.Add("Cells", MachController.I.Cells.Cast<object>().ToList());
			Collections.Add(MachController.I.Cells);
			Pullers.Add(MachController.I.Cells);
			// A separator is registered at index Types.Count, which is 5 here (the number of
			// entries added so far), between the first group and the motor entries.
			SettingsTypeCombo.AddSeparator(Types.Count);
			
			ObjectDict.Add("Motor Configurations", MotorConfigurations);
			Types.Add(typeof(MotorConfiguration)); 
			Collections.Add(MachController.I.MotorConfigurations); 
			Pullers.Add(MachController.I);
			// Adds one "Motors On N" entry per motor configuration; two configurations with the
			// same Number would produce a duplicate key, and Dictionary.Add would throw
			// ArgumentException.
			foreach (MotorConfiguration MC in MachController.I.MotorConfigurations)
			{
				ObjectDict.Add("Motors On " + MC.Number, MC.Motors.Cast<object>().ToList());
				Types.Add(typeof(Motor)); 
				Collections.Add(MC.Motors);
				Pullers.Add(MC);
			}
			SettingsTypeCombo.AddSeparator(Types.Count);
			

			ObjectDict.Add("Toolchanger Positions", ToolChangerPositionInstructions);
			Types.Add(typeof(TCPositions));
			Collections.Add(MachController.I.ToolChanger.PositionInstructions);
			Pullers.Add(MachController.I.ToolChanger);
			ObjectDict.Add("Toolheads", Toolheads);
			Types.Add(typeof(Toolhead)); 
			Collections.Add(MachController.I.Toolheads);
			Pullers.Add(MachController.I);
			ObjectDict.Add("Accessories", Accessories);
			Types.Add(typeof(Accessory)); 
			Collections.Add(MachController.I.AccessoryManager.Accessories);
			Pullers.Add(MachController.I.AccessoryManager);
			ObjectDict.Add("Tool Library", MachController.I.ToolLibrary.Items.Cast<object>().ToList());
			Types.Add(typeof(CylaRen.Tools.Tool)); 
			Collections.Add(MachController.I.ToolLibrary.Items);
			Pullers.Add(MachController.I.ToolLibrary);
			return ObjectDict;
		}

		/// <summary>
		/// Fills the combo before styling its separators; the separator values set here replace
		/// those set in the designer.
		/// </summary>
		private void DynGeneralSettings_Load(object sender, EventArgs e)
		{
			GetDropDownBoxOptions();
			SettingsTypeCombo.SeparatorMargin = 20;
			SettingsTypeCombo.SeparatorStyle = DashStyle.Dot;
			SettingsTypeCombo.SeparatorColor = System.Drawing.Color.Gray;
			SettingsTypeCombo.SeparatorWidth = 2;
			
			SettingsGrid.PropertySort = PropertySort.NoSort;
		}
		private void GetDropDownBoxOptions()
		{
			// Refreshing stays true while the data source is swapped, so the SelectedIndexChanged
			// events raised by rebinding are ignored; the previous category index is then
			// restored. The parallel lists match only while entries are listed in dictionary
			// insertion order.
			SettingsGrid.Assistant.Refreshing = true;
			int OldDDLIndex = SettingsTypeCombo.SelectedIndex;
			SettingsTypeCombo.DataSource = new BindingSource(GetObjectDictionary(), null);
			SettingsTypeCombo.DisplayMember = "Key";
			SettingsTypeCombo.ValueMember = "Value";
			SettingsTypeCombo.SelectedIndex = OldDDLIndex;
			SettingsGrid.Assistant.Refreshing = false;
		}

		/// <summary>
		/// Shows the first item of a list category, or the value itself for a non-list category,
		/// and resets the position to 0; the guard skips events raised while another handler is
		/// rebuilding.
		/// </summary>
		private void DropDown_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SettingsGrid.Assistant.Refreshing)
				return;
			SettingsGrid.Assistant.Refreshing = true;
			if (FilteredObjects != null)
			{
				SettingsGrid.SelectedObject = FilteredObjects.FirstOrDefault();
				NavigationPanel.Enabled = ObjectPanel.Enabled = true;
			}
			else
			{
				SettingsGrid.SelectedObject = SettingsTypeCombo.SelectedValue;
				NavigationPanel.Enabled = ObjectPanel.Enabled = false;
			}
			UpdateFilteredIndex(0);
			// This Text is the caption drawn by Horizontal_Paint, e.g. "<" with "Toolhead" on the
			// next line for the Toolheads category.
			NewObjectButton.Text = "<" + Environment.NewLine + Types[SettingsTypeCombo.SelectedIndex].Name;
			SettingsGrid.Assistant.Refreshing = false;
		}
		/// <summary>
		/// Moves the combo one category left or right with wrap-around, taking the direction from
		/// the button's first character. C# % keeps the sign of the dividend, so with 12 entries,
		/// moving left from 0 gives -1 % 12 = -1, which is corrected to 11.
		/// </summary>
		private void HorizontalButtonNavClick(object sender, EventArgs e)
		{
			int newIndex = SettingsTypeCombo.SelectedIndex;
			if (((Button)sender).Text[0] == '<')
				newIndex = (newIndex - 1) % SettingsTypeCombo.Items.Count;
			else
				newIndex = (newIndex + 1) % SettingsTypeCombo.Items.Count;
			if (newIndex < 0)
				newIndex = newIndex + SettingsTypeCombo.Items.Count;
			SettingsTypeCombo.SelectedIndex = newIndex;
		}
        /// <summary>
        /// Dispatches on the button caption. "+n" and "-n" step and clamp; "&lt; to &lt;" and "&gt;
        /// to &gt;" are rewritten as steps of twice the item count so the next loop pass clamps to
        /// an end; "&lt; to &gt;" and "&gt; to &lt;" look for the next item in that direction that
        /// differs from the current one.
        /// </summary>
        private void NextObjectButtonClick(object sender, EventArgs e)
        {
            if (FilteredObjects == null)
				return;
			if (FilteredObjects.Count == 0)
				return;
			SettingsGrid.Assistant.Refreshing = true;
			string InputText = ((Button)sender).Text.ToLower();
			bool Swapped = false;
			while (true)
			{
				if (InputText[0] == '+')
				{
					// Convert.ToInt32 parses the sign too; e.g. at index 4 of 7 items, "+10" gives
					// min(14, 6) = 6.
					UpdateFilteredIndex(Math.Min(GetFilteredIndex() + Convert.ToInt32(InputText), FilteredObjects.Count - 1));
					SettingsGrid.SelectedObject = FilteredObjects.ElementAtOrDefault(GetFilteredIndex());
					break;
				}
				else if (InputText[0] == '-')
				{
					UpdateFilteredIndex(Math.Max(GetFilteredIndex() + Convert.ToInt32(InputText), 0));
					SettingsGrid.SelectedObject = FilteredObjects.ElementAtOrDefault(GetFilteredIndex());
					break;
				}
				else if (InputText == "< to >" || InputText == "> to <")
				{
					// Found records whether a differing item was reached; Swapped allows a single
					// retry in the opposite direction before giving up.
					bool Found = false;
					if (SettingsGrid.SelectedObject != null)
					{
						if (SettingsGrid.SelectedObject.GetType().GetInterface(nameof(INumber)) != null)
						{
							// Numbered items are searched by Number instead of by position, and
							// this path ends the loop whether or not a neighbor exists.
							NearestNumber(InputText == "< to >");
							break;
						}
						else
						{
							// The comparison key is a public property named "Name" when the
							// category type has one, otherwise the first property reflection
							// returns; values are compared as strings.
							Type TypePtr = Types[SettingsTypeCombo.SelectedIndex];
							PropertyInfo[] Properties = TypePtr.GetProperties(BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance);
							if (TypePtr.GetProperty("Name", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance) != null)
								Properties = new PropertyInfo[] { TypePtr.GetProperty("Name", BindingFlags.IgnoreCase | BindingFlags.Public | BindingFlags.Instance) };
							if (Properties.Length > 0)
							{
								object SearchObject = Properties[0].GetValue(SettingsGrid.SelectedObject, null);
								int Inc = (InputText == "< to >" ? 1 : -1);
								int NewIndex = GetFilteredIndex() + Inc;
								// Walks one step at a time and stops at the first item whose key
								// string differs; e.g. with names A, A, B, searching forward from
								// index 0 lands on index 2.
								while (NewIndex >= 0 && NewIndex < FilteredObjects.Count)
								{
									var NextObject = FilteredObjects.ElementAtOrDefault(NewIndex);
									if (NextObject == null)
										break;
									if (Convert.ToString(Properties[0].GetValue(NextObject, null)) != Convert.ToString(SearchObject))
									{
										UpdateFilteredIndex(NewIndex);
										SettingsGrid.SelectedObject = FilteredObjects.ElementAtOrDefault(GetFilteredIndex());
										Found = true;
										break;
									}
									NewIndex = NewIndex + Inc;
								}
							}
						}
					}
					if (Found || Swapped)
						break;
					// No differing item was found in that direction, so the direction flips and
					// the outer loop searches once more.
					Swapped = true;
					if (InputText == "< to >")
						InputText = "> to <";
					else
						InputText = "< to >";
				}
				else if ((InputText == "< to <") || (InputText == "> to >"))
				{
					// With 7 items, "> to >" becomes "+14", which the "+" branch then clamps to
					// index 6.
					if (InputText == "> to >")
						InputText = "+" + (FilteredObjects.Count * 2);
					else
						InputText = "-" + (FilteredObjects.Count * 2);
				}
				else
					break;
			}
			SettingsGrid.Assistant.Refreshing = false;
		}
		/// <summary>
		/// Selects the numbered item whose Number is nearest above (or below) the current one,
		/// regardless of list position; e.g. with Numbers 1, 3, 7 and current 3, higher picks 7 and
		/// lower picks 1. With no such item nothing changes. Every item must implement INumber, or
		/// Cast throws.
		/// </summary>
		public void NearestNumber(bool LookHigher)
        {
			INumber NextObject;
			int Key = (int)typeof(INumber).GetProperty(nameof(INumber.Number)).GetValue(SettingsGrid.SelectedObject, null);
			NextObject = null;
			if (LookHigher)
				NextObject = FilteredObjects.Cast<INumber>().OrderBy(a => a.Number).FirstOrDefault(a => a.Number > Key);
			else
				NextObject = FilteredObjects.Cast<INumber>().OrderBy(a => a.Number).LastOrDefault(a => a.Number < Key);
			if (NextObject != null)
            {
				SettingsGrid.SelectedObject = NextObject;
				UpdateFilteredIndex(FilteredObjects.IndexOf(NextObject));
			}
		}

        /// <summary>
        /// Creates an item of the category's type, adds it to the live collection, rebuilds the
        /// combo so the copied lists include it, then selects it.
        /// </summary>
        private void NewObjectButtonClick(object sender, EventArgs e)
		{
			if (FilteredObjects == null)
				return;
			SettingsGrid.Assistant.Refreshing = true;
			object NewObj = null;
			Type TypePtr = Types[SettingsTypeCombo.SelectedIndex];
			// Row categories append a new row to the DataTable held in Pullers for this index.
			if (SettingsGrid.SelectedObject is DataRow)
			{
				DataTable DT = (DataTable)Pullers[SettingsTypeCombo.SelectedIndex];
				DataRow NewRow = DT.NewRow();
                DT.Rows.InsertAt(NewRow, DT.Rows.Count);
                NewObj = NewRow;
			}
			else
			{
				// Tools come from the library's factory; other types need a public parameterless
				// constructor for Activator.CreateInstance.
				if (TypePtr == typeof(CylaRen.Tools.Tool))
					NewObj = ToolLibrary.CreateNewTool();
				else
					NewObj = Activator.CreateInstance(TypePtr);
				if (NewObj == null)
				{
					MessageBoxEx.Show("Failed to create new object.", "Error");
					return;
				}
				int NextNumber = 0;
				if (Collections[SettingsTypeCombo.SelectedIndex].GetType().GetInterface(nameof(IList)) != null)
				{
					if (TypePtr.GetInterfaces().Contains(typeof(INumber)))
					{
						// For numbered list items, the list is first reordered by
						// Functions.ReorderINumberList and the result stored back; the new item
						// then takes the lowest unused Number.
						Collections[SettingsTypeCombo.SelectedIndex] = Functions.ReorderINumberList((IList)Collections[SettingsTypeCombo.SelectedIndex]);
						((INumber)NewObj).Number = NextNumber = GetLoopingNumber(FilteredObjects.Cast<INumber>());
					}
					((IList)Collections[SettingsTypeCombo.SelectedIndex]).Add(NewObj);
				}
				else if (Collections[SettingsTypeCombo.SelectedIndex].GetType().GetInterface(nameof(IDictionary)) != null)
				{
					if (TypePtr.GetInterfaces().Contains(typeof(INumber)))
					{
						// Dictionary keys are rebuilt from the items' Numbers, and the new item
						// gets the lowest free Number among the values.
						Collections[SettingsTypeCombo.SelectedIndex] = Functions.RebuildKeysForINumberDictionary((IDictionary)Collections[SettingsTypeCombo.SelectedIndex]);
						((INumber)NewObj).Number = NextNumber = GetLoopingNumber(((IDictionary)Collections[SettingsTypeCombo.SelectedIndex]).Values.Cast<INumber>());
					}
					// Moves the key upward until the dictionary has no entry for it.
					while (((IDictionary)Collections[SettingsTypeCombo.SelectedIndex]).Contains(NextNumber))
					{
						NextNumber++;
						NewObj = NextNumber;
					}
					((IDictionary)Collections[SettingsTypeCombo.SelectedIndex]).Add(NextNumber, NewObj);
				}
			}
			if (NewObj != null)
            {
				if (GetObjectDictionary().ContainsKey(SettingsTypeCombo.Text))
					GetObjectDictionary()[SettingsTypeCombo.Text] = Collections[SettingsTypeCombo.SelectedIndex];
				// The rebuild clears Refreshing, so it is raised again before selecting the new
				// item and finding its position in the fresh list.
				GetDropDownBoxOptions();
				SettingsGrid.Assistant.Refreshing = true;
				SettingsGrid.SelectedObject = NewObj;
				UpdateFilteredIndex(FilteredObjects.IndexOf(NewObj));
			}
			SettingsGrid.Assistant.Refreshing = false;
        }
		/// <summary>
		/// Returns the lowest non-negative number not used by any item, scanning 0 to 99999; e.g.
		/// Numbers 0, 1, 3 give 2. If all are taken it returns 0.
		/// </summary>
		private int GetLoopingNumber(IEnumerable<INumber> Items)
        {
			for (int i = 0; i < 100000; i++)
				if (Items.FirstOrDefault(a => a.Number == i) == null)
					return i;
			return 0;
		}
		private void RebuildList()
        {
			SettingsTypeCombo.SelectedValue = FilteredObjects.Cast<INumber>().OrderBy(a => a.Number);
        }
        /// <summary>
        /// Apply writes the held object from Show Object into the slot of the currently selected
        /// item, keeping that slot's Number and Name so only the other settings carry across.
        /// </summary>
        private void EditButton_Click(object sender, EventArgs e)
		{
			if (SettingsObj == null)
				return;
			if (SettingsGrid.SelectedObject == null)
				return;
			Type ObjType = SettingsObj.GetType();
			// Types must match exactly; the only cross-type case accepted is when both objects are
			// tools.
			if (SettingsGrid.SelectedObject.GetType() != ObjType)
            {
				//case for objects that don't actually derive from their base types (i.e. tools)
				if (!(SettingsGrid.SelectedObject is CylaRen.Tools.Tool && SettingsObj is CylaRen.Tools.Tool))
                {
					MessageBoxEx.Show("Switching object types is not supported.");
					return;
				}
			}
			SettingsGrid.Assistant.Refreshing = true;

			object Replacer = null;
			// For tools, the grid's selection and the held object go to Functions.RecursiveCopy
			// and the selected instance is reused. Other types get a deep copy of the held object,
			// falling back to the RecursiveCopy path when DeepCopy returns null.
			if (SettingsObj is CylaRen.Tools.Tool)
            {
				Replacer = SettingsGrid.SelectedObject;
                Functions.RecursiveCopy(Replacer, SettingsObj);
			}
			else
            {
				Replacer = Functions.DeepCopy(SettingsObj);
				if (Replacer == null)
				{
					Replacer = SettingsGrid.SelectedObject;
					Functions.RecursiveCopy(Replacer, SettingsObj);
				}
			}
			//Re-add the key number if there is one
			if (Collections[SettingsTypeCombo.SelectedIndex] is IDictionary)
			{
				// The key is looked up from the item at the current position, and that entry's
				// Number and Name are written onto the replacement before it takes the entry's
				// place.
				object KeyUsed = Functions.GetDictionaryKey((IDictionary)Collections[SettingsTypeCombo.SelectedIndex], FilteredObjects.ElementAtOrDefault(GetFilteredIndex()));
				if (KeyUsed != null)
				{
					if (Replacer.GetType().GetInterface(nameof(INumber)) != null) ((INumber)Replacer).Number = ((INumber)((IDictionary)Collections[SettingsTypeCombo.SelectedIndex])[KeyUsed]).Number;
					if (Replacer.GetType().GetProperty("Name") != null) Replacer.GetType().GetProperty("Name").SetValue(Replacer, Replacer.GetType().GetProperty("Name").GetValue(((IDictionary)Collections[SettingsTypeCombo.SelectedIndex])[KeyUsed], null), null);
					((IDictionary)Collections[SettingsTypeCombo.SelectedIndex])[KeyUsed] = Replacer;
				}
				else
				{
					SettingsGrid.Assistant.Refreshing = false;
					return;
				}
			}
			else if (Collections[SettingsTypeCombo.SelectedIndex] is IList)
			{
				// Works like the dictionary path but by list position; an item not found in the
				// live list aborts with no change.
				int IListIndex = ((IList)Collections[SettingsTypeCombo.SelectedIndex]).IndexOf(FilteredObjects.ElementAtOrDefault(GetFilteredIndex()));
				if (IListIndex >= 0)
				{
					if (Replacer.GetType().GetInterface(nameof(INumber)) != null) ((INumber)Replacer).Number = ((INumber)((IList)Collections[SettingsTypeCombo.SelectedIndex])[IListIndex]).Number;
					if (Replacer.GetType().GetProperty("Name") != null) Replacer.GetType().GetProperty("Name").SetValue(Replacer, Replacer.GetType().GetProperty("Name").GetValue(((IList)Collections[SettingsTypeCombo.SelectedIndex])[IListIndex], null), null);
					((IList)Collections[SettingsTypeCombo.SelectedIndex])[IListIndex] = Replacer;
				}
				else
				{
					SettingsGrid.Assistant.Refreshing = false;
					return;
				}
			}
			SettingsGrid.SelectedObject = Replacer;
			GetDropDownBoxOptions();
			SettingsGrid.Assistant.Refreshing = true;
			SettingsGrid.Refresh();
			SettingsGrid.Assistant.Refreshing = false;
		}

		/// <summary>
		/// Removes the grid's item from the live collection: by key for dictionaries, by reference
		/// for lists, or as a row when the collection is neither.
		/// </summary>
		private void DeleteButton_Click(object sender, EventArgs e)
		{
			if (Collections[SettingsTypeCombo.SelectedIndex] is IDictionary)
			{
				object DeletedKey = Functions.GetDictionaryKey((IDictionary)Collections[SettingsTypeCombo.SelectedIndex], SettingsGrid.SelectedObject);
				if (DeletedKey != null)
					((IDictionary)Collections[SettingsTypeCombo.SelectedIndex]).Remove(DeletedKey);
			}
			else if (Collections[SettingsTypeCombo.SelectedIndex] is IList)
                ((IList)Collections[SettingsTypeCombo.SelectedIndex]).Remove(SettingsGrid.SelectedObject);
			else if (SettingsGrid.SelectedObject is DataRow)
                ((DataRowCollection)Collections[SettingsTypeCombo.SelectedIndex]).Remove((DataRow)SettingsGrid.SelectedObject);
			// The selection is cleared and the combo rebuilt, the nearest remaining entry is
			// selected, then the navigation buttons are clicked depending on whether the index
			// was at the start, at the end or in between.
			SettingsGrid.SelectedObject = null;
			GetDropDownBoxOptions();
			// GetDropDownBoxOptions does not touch FilteredObjectsIndex, so this is still the
			// deleted item's position; e.g. deleting index 4 of 5 leaves 4 items and selects index
			// min(4, 3) = 3.
			int DeletedIndex = GetFilteredIndex();
			if (FilteredObjects != null && FilteredObjects.Count > 0)
			{
				UpdateFilteredIndex(Math.Min(DeletedIndex, FilteredObjects.Count - 1));
				SettingsGrid.SelectedObject = FilteredObjects.ElementAtOrDefault(GetFilteredIndex());
			}
			else
				UpdateFilteredIndex(0);
			if (DeletedIndex == 0)
				NextDifferentButton.PerformClick();
			else if (DeletedIndex == FilteredObjects.Count)
				PreviousDifferentButton.PerformClick();
			else
			{
				PreviousDifferentButton.PerformClick();
				NextDifferentButton.PerformClick();
			}
		}
		private void CloseButtonClick(object sender, EventArgs e)
		{
			Close();
		}
		/// <summary>
		/// Post-processing runs only for categories recorded in HintHelper, meaning those where a
		/// grid item was selected; the settings are saved on every close.
		/// </summary>
		private void Settings_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (HintHelper.Contains("Toolchanger Positions"))
            {
				//have it rebuild its dicctionarys
				MachController.I.ToolChanger.RebuildKeysFromToolNumbers();
			}
			if (HintHelper.Contains("Tool Library"))
            {
				//have it resort it's items
				MachController.I.ToolLibrary.SortTools();
			}
			if (HintHelper.Contains("Button Maps"))
			{
				//Sort the colleciton
				ButtonManager.I.SortButtons();
				ButtonManager.I.UpdateSubscribers();
			}
			MachController.I.SaveSettings(false);
		}
		
		/// <summary>
		/// Scales the font so the text fits the client size. With a range, the size is multiplied
		/// by the smaller of the height and width ratios and clamped to [minSize, maxSize]; e.g.
		/// text measuring 60 x 23 at size 15 in a 128 x 33 area gives ratios 1.43 and 2.13, so
		/// about 21.5. When minSize equals maxSize, that fixed size is used as is.
		/// </summary>
		private static Font FindBestFitFont(Graphics g, float minSize, float maxSize, Size clientSize, string str, Font font, out SizeF bounds)
		{
			if (minSize == maxSize)
				font = new Font(font.FontFamily, minSize, font.Style);
			bounds = g.MeasureString(str, font);
			if (maxSize > minSize)
			{
				float heightScaleRatio = clientSize.Height / bounds.Height;
				float widthScaleRatio = clientSize.Width / bounds.Width;
				float scale = (heightScaleRatio < widthScaleRatio) ? heightScaleRatio : widthScaleRatio;
				float scaledFontSize = font.Size * scale;
				if (scaledFontSize < minSize)
					scaledFontSize = minSize;
				else if (scaledFontSize > maxSize)
					scaledFontSize = maxSize;
				font = new Font(font.FontFamily, scaledFontSize, font.Style);
				bounds = g.MeasureString(str, font);
			}
			return font;
		}
		/// <summary>
		/// Custom caption painting for NewObjectButton. A non-empty Text is moved into Tag and Text
		/// is cleared, so the button's own painting draws no text and any later Text change, such
		/// as from DropDown_SelectedIndexChanged, is picked up on the next paint. The caption is
		/// then drawn centered at a size between 5 and 50, grayed when the button is disabled.
		/// </summary>
		private void Horizontal_Paint(object sender, PaintEventArgs e)
		{
			Rectangle rect;
			Button Btn = (Button)sender;
			if (Btn.Text != string.Empty)
				Btn.Tag = Btn.Text;
			Btn.Text = string.Empty;

			using (Font Arial15 = new Font("Arial", 15))
			{
                string text = (String)Btn.Tag;
                rect = e.ClipRectangle;
				using (var font = FindBestFitFont(e.Graphics, 5, 50, rect.Size, (String)Btn.Tag, Arial15, out var fontBounds))
				{
					var sf = new StringFormat();
					sf.Alignment = StringAlignment.Center;
					sf.LineAlignment = StringAlignment.Center;
					PointF MiddleOfButton = new PointF((float)(e.ClipRectangle.Width / 2), (float)(e.ClipRectangle.Height / 2));
					e.Graphics.DrawString(text, font, Btn.Enabled ? Brushes.Black : SystemBrushes.GrayText, MiddleOfButton, sf);
				}
			}

			base.OnPaint(e);
		}
		/// <summary>
		/// Records the current category name once, marking it as touched for Settings_FormClosing.
		/// </summary>
		private void SettingsGrid_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e)
		{
			if (!HintHelper.Contains(SettingsTypeCombo.Text))
				HintHelper.Add(SettingsTypeCombo.Text);
		}

        /// <summary>
        /// The caption size depends on the button's area, so resizing or moving the form forces the
        /// button to repaint.
        /// </summary>
        private void DynGeneralSettings_SizeChanged(object sender, EventArgs e)
        {
			NewObjectButton.Invalidate();
		}
		/// <summary>
		/// Each move restarts the settle timer; MoveCheckTimer_Tick acts only once moves have
		/// paused.
		/// </summary>
		private void DynGeneralSettings_Move(object sender, EventArgs e)
		{
			NewObjectButton.Invalidate();
			LocationSaveTime = DateTime.Now;
			MoveCheckTimer.Enabled = true;
		}

		/// <summary>
		/// Edge snapping. Ticks within 0.1 s of the last move are ignored, and the timer turns
		/// itself off after 0.3 s without moves. A snapped form that no longer touches the left or
		/// right screen edge gets its saved size back; otherwise a cursor within 40 pixels of
		/// either edge snaps the form to that half of the primary working area.
		/// </summary>
		private void MoveCheckTimer_Tick(object sender, EventArgs e)
		{
			TimeSpan time = (DateTime.Now - LocationSaveTime);
			if (time.TotalSeconds < 0.1f)
				return;
			if ((DateTime.Now - LocationSaveTime).TotalSeconds > 0.3f)
				MoveCheckTimer.Enabled = false;
			bool IsTouching = Left == 0 || Right == Screen.PrimaryScreen.WorkingArea.Width;
			if (IsMaximized)
			{
				if (!IsTouching)
				{
					IsMaximized = false;
					Size = SizeSave;
				}
				return;
			}
			Point p = Cursor.Position;
			if (p.X < 40)
			{
				//Left
				IsMaximized = true;
				SizeSave = Size;
				// Changing the bounds raises Move again, which restarts the timer; the next tick
				// then sees IsMaximized with a touching edge and leaves the form alone.
				Left = 0;
				Height = Screen.PrimaryScreen.WorkingArea.Height;
				Width = Screen.PrimaryScreen.WorkingArea.Width / 2;
				Top = 0;
				mouse_event(4, 0, 0, 0, IntPtr.Zero);
			}
			else if (Screen.PrimaryScreen.WorkingArea.Width - Cursor.Position.X < 40)
			{
				//Right
				IsMaximized = true;
				SizeSave = Size;
				Height = Screen.PrimaryScreen.WorkingArea.Height;
				Width = Screen.PrimaryScreen.WorkingArea.Width / 2;
				Left = Screen.PrimaryScreen.WorkingArea.Width - Width;
				Top = 0;
				mouse_event(4, 0, 0, 0, IntPtr.Zero);
			}
		}
		/// <summary>
		/// Names of categories in which a grid item was selected;
		/// SettingsGrid_SelectedGridItemChanged keeps duplicates out.
		/// </summary>
		private List<string> HintHelper = new List<string>();

		#region Show Object Buttons
		/// <summary>
		/// Toggles holding: the first click captures the grid's current item for Apply, and the
		/// next click releases it.
		/// </summary>
		private void ShowObjectButton_Click(object sender, EventArgs e)
		{
			if (SettingsObj != null)
				SetObject(null);
			else
				SetObject(SettingsGrid.SelectedObject);
		}
		/// <summary>
		/// IsMaximized and SizeSave hold the snapped state and the pre-snap size used by
		/// MoveCheckTimer_Tick; LocationSaveTime is the time of the last move.
		/// </summary>
		private bool IsMaximized = false;
        private Size SizeSave;
        private DateTime LocationSaveTime;
		#endregion

		#region Data Assistance
		private int GetFilteredIndex()
        {
			return FilteredObjectsIndex;
		}
		/// <summary>
		/// Stores the position and rebuilds the label as "position+1 / count", with a first line
		/// showing the item's Number or, failing that, its Name; e.g. index 2 of 5 with Number 7
		/// shows "Number: 7" above "3 / 5". Exceptions from the Name getter are swallowed and leave
		/// the plain count.
		/// </summary>
		private void UpdateFilteredIndex(int newvalue)
        {
			FilteredObjectsIndex = newvalue;
			if (FilteredObjects == null)
				FilteredIndexLabel.Text = "No Values";
			else if (FilteredObjects.Count == 0)
				FilteredIndexLabel.Text = "No Values";
			else
				FilteredIndexLabel.Text = (newvalue+1) + " / " + FilteredObjects.Count;
			if (FilteredObjects != null && FilteredObjects.ElementAtOrDefault(newvalue) != null && FilteredObjects.ElementAt(newvalue).GetType().GetInterface(nameof(INumber)) != null)
				FilteredIndexLabel.Text = "Number: " + ((INumber)FilteredObjects.ElementAt(newvalue)).Number + Environment.NewLine + FilteredIndexLabel.Text;
			else if (FilteredObjects != null && FilteredObjects.ElementAtOrDefault(newvalue) != null && FilteredObjects[newvalue].GetType().GetProperty("Name") != null)
				try
				{
					object Name = FilteredObjects[newvalue].GetType().GetProperty("Name").GetValue(FilteredObjects[newvalue], null);
					if (Name != null)
						FilteredIndexLabel.Text = Name.ToString() + Environment.NewLine + FilteredIndexLabel.Text;
				}
				catch { }
		}
		#endregion
	}
}
