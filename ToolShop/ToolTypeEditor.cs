/*
 * Lets the user browse, create and edit named tool types, each a list of ToolParameter objects
 * held in the inherited Table and keyed by tool-type name. The constructor loads Table from the
 * given ToolTypes. A FormClosing handler set up in InitializeComponent clears CurrentToolTypes and
 * refills it from Table, so edits reach the caller only when the form closes. Adding a type seeds
 * a parameter list from a chosen cutting process and opens a nested DynPropertyEditorList on it.
 * The result is checked with ToolTypeBuilder.GenerateWarnings, then a unique name is asked for.
 * The leaf-node context menu opens the same kind of nested editor on an existing type, and for
 * display each list value is replaced by an instance of a type built by
 * ToolTypeBuilder.GenerateToolType.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using CaldaRen;
using ArtControlLibrary;
using SettingsData.Toolpathing;
using System.Reflection;
using System.ComponentModel;

/// <summary>
/// A list editor whose rows are tool types; each row's value is expected to be an
/// IList&lt;ToolParameter&gt;, since the write-back on close casts every value to that and
/// GenerateEditableToolInformation skips values that are not.
/// </summary>
public sealed class ToolTypeEditor : DynPropertyEditorList
{
	/// <summary>
	/// The caller's ToolTypes; read in the constructor to fill Table, and cleared and rewritten
	/// from Table by the FormClosing handler registered in InitializeComponent.
	/// </summary>
	private ToolTypes _oEditedToolTypes;

	/// <summary>
	/// InitializeComponent runs first so the display, load, close and add handlers are attached
	/// before any data arrives; each key and value of CurrentToolTypes is then placed in Table
	/// under the same key.
	/// </summary>
	public ToolTypeEditor(ToolTypes editedToolTypes)
	{
		InitializeComponent();

		// Leaf-node context menus are not built up front; BuildLeafNodeContextMenu fills them when
		// they pop up.
		LeafNodeContextMenuPopup += BuildLeafNodeContextMenu;

		_oEditedToolTypes = editedToolTypes;

		foreach (var kvpToolType in _oEditedToolTypes.CurrentToolTypes)
		{
			Table.Add(kvpToolType.Key, kvpToolType.Value);
		}
	}

	/// <summary>
	/// Replaces the base add behaviour. Setting Cancel at once suppresses the default element
	/// creation. The new type is instead added to the sender's Table by hand at the end, and only
	/// after the nested editor is accepted and a unique name is given.
	/// </summary>
	void ToolTypesEditor_AddButtonPressed(object sender, CancelEventArgs e)
	{
		e.Cancel = true;

		string[] saToolTypes = new string[] {
			"Plasma Cutting",
			"Laser Cutting",
			"Waterjet Cutting",
			"Roundhouse Cutting",
			"Text Engraving",
			"Thread Milling" };
		// A default that is overwritten when the chooser returns OK; on any other result the
		// method returns before using it.
		string sSelectedToolType = saToolTypes[1];

		DynListInput toolTypeChooser = new DynListInput();
		toolTypeChooser.Text = "Choose the type of the tool that you're making.";

		foreach (string sToolType in saToolTypes)
			toolTypeChooser.ListBoxMember.Items.Add(sToolType);

		if (toolTypeChooser.ShowDialog() == DialogResult.OK)
			sSelectedToolType = (string)toolTypeChooser.ListBoxMember.SelectedItem;
		else
			return;

		// ToolName and ToolNumber always sit at indices 0 and 1, so the fixed indices below count
		// from 2. For Laser, index 11 is Overburn, after CutWidth at 2 through ContinuousSpiral at
		// 10. For Waterjet, index 7 is SpindleSpeed, 8 is NumberOfPasses and 9 is RedrawHeight.
		List<ToolParameter> newToolParameterList = new List<ToolParameter>();
		newToolParameterList.Add(new ToolParameter(ToolParameter.ToolName));
		newToolParameterList.Add(new ToolParameter(ToolParameter.ToolNumber));

		// SelectedItem can be null when OK is pressed with nothing selected, and the length check
		// keeps Substring(0, 2) in range. The first two letters choose the case; "Text Engraving"
		// gives "Te", which matches no case, so that type gets only name and number.
		if (sSelectedToolType != null && sSelectedToolType.Length > 1)
		{
			switch (sSelectedToolType.Substring(0, 2))
			{
				case "La":
					newToolParameterList.Add(new ToolParameter(ToolParameter.CutWidth));
					newToolParameterList.Add(new ToolParameter(ToolParameter.Depth));
					newToolParameterList.Add(new ToolParameter(ToolParameter.XYFeedRate));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ZFeedRate));
					newToolParameterList.Add(new ToolParameter(ToolParameter.MaxZFeedRate));
					newToolParameterList.Add(new ToolParameter(ToolParameter.Dwell));
					newToolParameterList.Add(new ToolParameter(ToolParameter.SpindleSpeed));
					newToolParameterList.Add(new ToolParameter(ToolParameter.NumberOfPasses));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ContinuousSpiral));
					newToolParameterList.Add(new ToolParameter(ToolParameter.Overburn));
					newToolParameterList[11].DisplayName = "Single-Line Overburn";
					newToolParameterList.Add(new ToolParameter(ToolParameter.RampLeadin));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ReverseDirection));
					newToolParameterList.Add(new ToolParameter(ToolParameter.HasLeadin));
					newToolParameterList.Add(new ToolParameter(ToolParameter.SharpCorners));
					newToolParameterList.Add(new ToolParameter(ToolParameter.MaxCornerLength));
					newToolParameterList.Add(new ToolParameter(ToolParameter.PrepierceOffset));
					break;
				case "Pl":
					newToolParameterList.Add(new ToolParameter(ToolParameter.CutWidth));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ArcVolts));
					newToolParameterList.Add(new ToolParameter(ToolParameter.XYFeedRate));
					newToolParameterList.Add(new ToolParameter(ToolParameter.PierceDelay));
					newToolParameterList.Add(new ToolParameter(ToolParameter.PierceHeight));
					newToolParameterList.Add(new ToolParameter(ToolParameter.Overburn));
					newToolParameterList.Add(new ToolParameter(ToolParameter.HasLeadin));
					newToolParameterList.Add(new ToolParameter(ToolParameter.SharpCorners));
					newToolParameterList.Add(new ToolParameter(ToolParameter.MaxCornerLength));
					newToolParameterList.Add(new ToolParameter(ToolParameter.PrepierceOffset));
					break;
				case "Wa":
					newToolParameterList.Add(new ToolParameter(ToolParameter.CutWidth));
					newToolParameterList[2].DisplayName = "Kerf Width";
					newToolParameterList.Add(new ToolParameter(ToolParameter.Depth));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ZFeedRate));
					newToolParameterList.Add(new ToolParameter(ToolParameter.MaxZFeedRate));
					newToolParameterList.Add(new ToolParameter(ToolParameter.Dwell));
					newToolParameterList.Add(new ToolParameter(ToolParameter.SpindleSpeed));
					newToolParameterList[7].DisplayName = "Cutting Speed";
					newToolParameterList.Add(new ToolParameter(ToolParameter.NumberOfPasses));
					newToolParameterList[8].DisplayName = "Number of Cutting Passes";
					newToolParameterList.Add(new ToolParameter(ToolParameter.RedrawHeight));
					newToolParameterList[9].DisplayName = "Initial Purge";
					newToolParameterList.Add(new ToolParameter(ToolParameter.PrepierceOffset));
					newToolParameterList.Add(new ToolParameter(ToolParameter.IsDrillingTool));
					break;
				case "Ro":
					newToolParameterList.Add(new ToolParameter(ToolParameter.CutWidth));
					newToolParameterList[2].DisplayName = "Cutter Diameter";
					newToolParameterList[2].Description = "The diameter of the rotating roundhouse cutter, where the syringe punch will be placed";
					// CutWidth is relabelled as the cutter diameter and given a default of 3,
					// enabled by CanHaveDefault.
					newToolParameterList[2].CanHaveDefault = true;
					newToolParameterList[2].DefaultD = 3;
					newToolParameterList.Add(new ToolParameter(ToolParameter.XYFeedRate));
					newToolParameterList.Add(new ToolParameter(ToolParameter.TextWidthRatio));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ExtraSpaces));
					newToolParameterList.Add(new ToolParameter(ToolParameter.PrinterText));
					break;
				case "Th":
					newToolParameterList.Add(new ToolParameter(ToolParameter.CutWidth));
					// Count - 1 renames the parameter just added, so these renames do not depend
					// on fixed positions.
					newToolParameterList[newToolParameterList.Count - 1].DisplayName = "Tool Diameter";
					newToolParameterList.Add(new ToolParameter(ToolParameter.StartDepth));
					newToolParameterList.Add(new ToolParameter(ToolParameter.FinishDepth));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ThreadPitch));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ThreadCutInDepthAtTop));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ThreadHasTaper));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ThreadCutInDepthAtBottom));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ThreadTaperAngle));
					newToolParameterList.Add(new ToolParameter(ToolParameter.XYFeedRate));
					newToolParameterList[newToolParameterList.Count - 1].DisplayName = "Cutting Speed";
					newToolParameterList.Add(new ToolParameter(ToolParameter.SpindleSpeed));
					newToolParameterList[newToolParameterList.Count - 1].DisplayName = "Cutter Speed";
					newToolParameterList.Add(new ToolParameter(ToolParameter.HasRightHandThread));
					newToolParameterList.Add(new ToolParameter(ToolParameter.CutOutsideMill));
					newToolParameterList.Add(new ToolParameter(ToolParameter.ReverseDirection));
					newToolParameterList.Add(new ToolParameter(ToolParameter.TopToBottom));
					newToolParameterList.Add(new ToolParameter(ToolParameter.NumberOfPasses));
					newToolParameterList.Add(new ToolParameter(ToolParameter.MaxDepthPerPass));
					newToolParameterList[newToolParameterList.Count - 1].DisplayName = "Minimum Depth per Pass";
					newToolParameterList.Add(new ToolParameter(ToolParameter.HasLeadin));
					newToolParameterList.Add(new ToolParameter(ToolParameter.HasLeadout));
					newToolParameterList.Add(new ToolParameter(ToolParameter.IsThreadMillingTool));
					break;
			}
		}

		// Sequence numbers start at 1 in list order. The counter i is captured by the handlers
		// below, so parameters created or added later continue the numbering and sort after the
		// seed set.
		DynPropertyEditorList editor = new DynPropertyEditorList();
		int i = 1;
		foreach (ToolParameter otp in newToolParameterList)
		{
			otp.SequenceNumber = i++;
			otp.ParameterChanged += delegate { editor.RefreshPropertyGrid(); };
		}

		editor.Text = "Advanced Tool Parameter Editor";
		editor.ElementType = typeof(ToolParameter);
		editor.ElementCreated += delegate(object oSender, ElementCreatedEventArgs oArgs)
		{
			((ToolParameter)oArgs.Element).Name = oArgs.Name;
			((ToolParameter)oArgs.Element).SequenceNumber = i++;
			((ToolParameter)oArgs.Element).ParameterChanged += delegate { editor.RefreshPropertyGrid(); };
		};
		// Rows are ordered by the SequenceNumber of the objects stored in editor.Table rather than
		// by key.
		editor.ValueSortOrder += delegate(string a, string b)
		{
			return ((ToolParameter)editor.Table[a]).SequenceNumber.CompareTo(((ToolParameter)editor.Table[b]).SequenceNumber);
		};
		// editor.Table receives new ToolParameter objects built from the seed list, keyed by Name;
		// after this the seed list is not read again.
		foreach (ToolParameter otp in newToolParameterList)
			editor.Table.Add(otp.Name, new ToolParameter(otp));
		editor.RefreshList();

		// A catalog of every public static field of type ToolParameter declared on ToolParameter,
		// keyed by its Name; Dictionary.Add throws if two fields share a Name.
		Dictionary<string, ToolParameter> oAllTemplates = new Dictionary<string,ToolParameter>();
		foreach (FieldInfo oField in typeof(ToolParameter).GetFields(BindingFlags.Static | BindingFlags.Public))
			if (oField.FieldType == typeof(ToolParameter))
			{
				ToolParameter otpField = (ToolParameter)oField.GetValue(null);
				oAllTemplates.Add(otpField.Name, otpField);
			}

		// Offers only catalog entries not already in the table, plus an "All" entry that the
		// selection loop below skips.
		editor.AddButtonPressed += delegate(object sender2, CancelEventArgs e2)
		{
			DynListInput oToolTypeDropDown = new DynListInput();
			oToolTypeDropDown.Text = "What do you want to add?";
			oToolTypeDropDown.ListBoxMember.SelectionMode = SelectionMode.MultiExtended;
			foreach (string sToolParam in oAllTemplates.Keys)
				if (!editor.Table.ContainsKey(sToolParam))
					oToolTypeDropDown.ListBoxMember.Items.Add(sToolParam);
			oToolTypeDropDown.ListBoxMember.Items.Add("All");

			if (oToolTypeDropDown.ShowDialog() == DialogResult.OK)
			{
				List<ToolParameter> oSelectedTemplates = new List<ToolParameter>();
				foreach (object selectedToolType in oToolTypeDropDown.ListBoxMember.SelectedItems)
				{
					string sToolType = (string)selectedToolType;
					if (sToolType != "All")
					{
						e2.Cancel = true;
						ToolParameter otpCurrent = oAllTemplates[sToolType];
						oSelectedTemplates.Add(otpCurrent);
					}
				}

				// Sorting by the catalog objects' SequenceNumber keeps the chosen parameters in
				// catalog order. Each one then takes a fresh number from i, so it sorts after
				// everything already in the table.
				oSelectedTemplates.Sort(delegate(ToolParameter otpFirst, ToolParameter otpSecond)
				{
					return otpFirst.SequenceNumber.CompareTo(otpSecond.SequenceNumber);
				});

				foreach (ToolParameter otpTemplate in oSelectedTemplates)
				{
					// A copy of the catalog object goes into the table.
					ToolParameter otpCurrent = new ToolParameter(otpTemplate);
					editor.Table.Add(otpCurrent.Name, otpCurrent);
					otpCurrent.SequenceNumber = i++;
					otpCurrent.ParameterChanged += delegate { editor.RefreshPropertyGrid(); };
					editor.RefreshList();
				}
			}
			else
				e2.Cancel = true;

			oToolTypeDropDown.Dispose();
		};

		// Closing by any path other than the cancel button runs the warning check. Answering
		// Cancel in the message box sets e3.Cancel and keeps the editor open for more changes.
		editor.FormClosing += delegate(object sender3, FormClosingEventArgs e3)
		{
			if (editor.CancelPressed)
				return;

			List<ToolParameter> oEditedParameters = new List<ToolParameter>();
			foreach (object oTableValue in editor.Table.Values)
				oEditedParameters.Add((ToolParameter)oTableValue);

			// Retrieve warnings.
			IList<string> warnings = ToolTypeBuilder.GenerateWarnings(oEditedParameters);

			if (warnings.Count > 0)
			{
				StringBuilder message = new StringBuilder(
					"The tool template that you've created will cause the following problems:\n\n");
				message.Append(Environment.NewLine);
				foreach (string problem in warnings)
				{
					message.Append(problem);
					message.Append(Environment.NewLine);
				}

				// Appends notes about similar tool types already in this form's Table; the
				// template being built is not in it yet.
				message.Append(this.GenerateEditableToolInformation());

				message.Append("\nContinue?");

				if (MessageBox.Show(message.ToString(),
						"Warning: Potentially Confusing Settings",
						MessageBoxButtons.OKCancel,
						MessageBoxIcon.Exclamation) == DialogResult.Cancel)
					e3.Cancel = true;
			}
		};

		// A name is requested only when the nested editor was not cancelled. sender is the outer
		// editor that raised AddButtonPressed, and it receives the new entry.
		if (editor.ShowDialog() != DialogResult.Cancel)
		{
			// Save new things.

			// Get a name
			DynStringInput oName = new DynStringInput();
			oName.ErrorMessage = "A tool type with the name that you specified already exists.";
			oName.Text = "What do you want to name this new tool type?";
			// Stops the name dialog from accepting a name that is already a key in the owner's
			// Table, so the Add below does not meet a duplicate key.
			oName.Validating += delegate(object sender4, CancelEventArgs e4)
			{
				e4.Cancel = ((DynPropertyEditorList)sender).Table.ContainsKey(oName.Value);
			};
			oName.ShowDialog();

			if (oName.DialogResult == DialogResult.OK)
			{
				string sToolName = oName.Value;

				// The new tool type's list is built from editor.Table.Values in that collection's
				// enumeration order.
				List<ToolParameter> oEditedParameters = new List<ToolParameter>();
				foreach (object oTableValue in editor.Table.Values)
					oEditedParameters.Add((ToolParameter)oTableValue);

				DynPropertyEditorList oOwner = sender as DynPropertyEditorList;
				oOwner.Table.Add(sToolName, oEditedParameters);
				oOwner.RefreshList();
			}
		}
		editor.Dispose();
	}

	/// <summary>
	/// Builds text naming pairs of tool types in Table whose templates
	/// ToolTypeBuilder.EquivalentTemplates judges equivalent. Each template is compared with every
	/// earlier one, so each pair is reported once, with the later key first. For types A, B and C
	/// where only A and C match, one line names C and then A. Returns an empty string when no pair
	/// matches.
	/// </summary>
	private string GenerateEditableToolInformation()
	{
		StringBuilder information = new StringBuilder();
		List<KeyValuePair<string, IList<ToolParameter>>> processedTemplates
			= new List<KeyValuePair<string, IList<ToolParameter>>>();

		foreach (KeyValuePair<string, object> kvpToolType in this.Table)
		{
			IList<ToolParameter> oCurrentToolTemplate = kvpToolType.Value as IList<ToolParameter>;

			// Stops NullReferenceExceptions and whatnot from happening. o.o
			if (oCurrentToolTemplate == null)
				continue;

			// A list of pairs rather than a dictionary, so templates are compared in the order
			// Table enumerated them.
			foreach (KeyValuePair<string, IList<ToolParameter>> kvpProcessedTemplate
				in processedTemplates)
			{
				if (ToolTypeBuilder.EquivalentTemplates(oCurrentToolTemplate, kvpProcessedTemplate.Value))
				{	// lol warning o.o
					information.Append(String.Format("Tool type '{0}' is very similar in function to tool type '{1}' but is not exactly the same.", kvpToolType.Key, kvpProcessedTemplate.Key));
					information.Append(Environment.NewLine);
				}
			}

			processedTemplates.Add(new KeyValuePair<string,IList<ToolParameter>>(kvpToolType.Key, oCurrentToolTemplate));
		}

		return information.ToString();
	}

	/// <summary>
	/// Table was filled in the constructor, so the list is drawn once the form loads.
	/// </summary>
	void ToolTypesEditor_Load(object sender, EventArgs e)
	{
		RefreshList();
	}

	/// <summary>
	/// Adds a "View/Edit..." item the first time a leaf node's menu is empty; later pop-ups find
	/// the item present and do nothing. The node text is the Table key, and the cast needs the
	/// value to be a List&lt;ToolParameter&gt;.
	/// </summary>
	private void BuildLeafNodeContextMenu(TreeNode node)
	{
		if (node.ContextMenu.MenuItems.Count == 0)
		{	// context menu not yet created for node, so lets do that!
			string sTP = node.Text;
			List<ToolParameter> oTemplate = (List<ToolParameter>)this.Table[sTP];
			node.ContextMenu.MenuItems.Add("View/Edit...", delegate
			{
				// The same nested editor setup as the add path, but seeded from the existing
				// template. The template's own objects are renumbered from 1 in their stored
				// order, and i carries on for anything added.
				int i = 1;
				DynPropertyEditorList editor = new DynPropertyEditorList();
				foreach (ToolParameter otp in oTemplate)
				{
					otp.SequenceNumber = i++;
					otp.ParameterChanged += delegate { editor.RefreshPropertyGrid(); };
				}

				editor.Text = "Advanced Tool Parameter Editor";
				editor.ElementType = typeof(ToolParameter);
				editor.ElementCreated += delegate(object oSender, ElementCreatedEventArgs oArgs)
				{
					((ToolParameter)oArgs.Element).Name = oArgs.Name;
					((ToolParameter)oArgs.Element).SequenceNumber = i++;
					((ToolParameter)oArgs.Element).ParameterChanged += delegate { editor.RefreshPropertyGrid(); };
				};
				editor.ValueSortOrder += delegate(string a, string b)
				{
					return ((ToolParameter)editor.Table[a]).SequenceNumber.CompareTo(((ToolParameter)editor.Table[b]).SequenceNumber);
				};
				foreach (ToolParameter otp in oTemplate)
					editor.Table.Add(otp.Name, new ToolParameter(otp));

				editor.RefreshList();

				Dictionary<string, ToolParameter> oAllTemplates = new Dictionary<string, ToolParameter>();
				foreach (FieldInfo oField in typeof(ToolParameter).GetFields(BindingFlags.Static | BindingFlags.Public))
					if (oField.FieldType == typeof(ToolParameter))
					{
						ToolParameter otpField = (ToolParameter)oField.GetValue(null);
						oAllTemplates.Add(otpField.Name, otpField);
					}
				// Unlike the add path, chosen parameters are added in list-box order without
				// sorting, each taking the next number from i.
				editor.AddButtonPressed += delegate(object sender2, CancelEventArgs e2)
				{
					DynListInput oToolTypeDropDown = new DynListInput();
					oToolTypeDropDown.Text = "What do you want to add?";
					oToolTypeDropDown.ListBoxMember.SelectionMode = SelectionMode.MultiExtended;
					foreach (string sToolParam in oAllTemplates.Keys)
						if (!editor.Table.ContainsKey(sToolParam))
							oToolTypeDropDown.ListBoxMember.Items.Add(sToolParam);
					oToolTypeDropDown.ListBoxMember.Items.Add("All");

					if (oToolTypeDropDown.ShowDialog() == DialogResult.OK)
					{
						foreach (object selectedToolType in oToolTypeDropDown.ListBoxMember.SelectedItems)
						{
							string sToolType = (string)selectedToolType;
							if (sToolType != "All")
							{
								e2.Cancel = true;
								ToolParameter otpCurrent = new ToolParameter(oAllTemplates[sToolType]);

								editor.Table.Add(otpCurrent.Name, otpCurrent);
								otpCurrent.SequenceNumber = i++;
								otpCurrent.ParameterChanged += delegate { editor.RefreshPropertyGrid(); };
								editor.RefreshList();
							}
						}
					}
					else
						e2.Cancel = true;

					oToolTypeDropDown.Dispose();
				};

				// The same warning check as the add path, including notes about similar tool types
				// from this form's Table.
				editor.FormClosing += delegate(object sender3, FormClosingEventArgs e3)
				{
					if (editor.CancelPressed)
						return;

					List<ToolParameter> oEditedParameters = new List<ToolParameter>();
					foreach (object oTableValue in editor.Table.Values)
						oEditedParameters.Add((ToolParameter)oTableValue);

					// Retrieve warnings.
					IList<string> warnings = ToolTypeBuilder.GenerateWarnings(oEditedParameters);

					if (warnings.Count > 0)
					{
						StringBuilder message = new StringBuilder(
							"The tool template that you've created will cause the following problems:\n\n");
						message.Append(Environment.NewLine);
						foreach (string problem in warnings)
						{
							message.Append(problem);
							message.Append(Environment.NewLine);
						}

						message.Append(this.GenerateEditableToolInformation());

						message.Append("\nContinue?");
						if (MessageBox.Show(message.ToString(),
								"Warning: Potentially Confusing Settings",
								MessageBoxButtons.OKCancel,
								MessageBoxIcon.Exclamation) == DialogResult.Cancel)
							e3.Cancel = true;
					}
				};

				// On acceptance the stored list is emptied and refilled in place with the objects
				// from editor.Table, so every reference to that list sees the change. The Table
				// entry is then reassigned to the same list and the tree is refreshed.
				if (editor.ShowDialog() != DialogResult.Cancel)
				{
					oTemplate.Clear();
					foreach (object oTableValue in editor.Table.Values)
						oTemplate.Add((ToolParameter)oTableValue);

					Table[sTP] = oTemplate;

					RefreshList();
				}

				editor.Dispose();
			});
		}
	}

	/// <summary>
	/// Disposes the components container when managed resources are being released and it exists,
	/// then hands off to the base form.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}


	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		base.SuspendLayout();
		// 
		// ToolTypes
		// 
		base.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
		base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		base.CategoryNamesVisible = true;
		base.ClientSize = new System.Drawing.Size(622, 379);
		base.Name = "ToolTypesEditor";
		this.Text = "Tool Information";
		this.Load += new System.EventHandler(this.ToolTypesEditor_Load);
		this.FormClosing += delegate(object oSender, System.Windows.Forms.FormClosingEventArgs oArgs)
		{
			this._oEditedToolTypes.CurrentToolTypes.Clear();
			foreach (KeyValuePair<string, object> kvPair in this.Table)
			{
				this._oEditedToolTypes.CurrentToolTypes.Add(kvPair.Key, (IList<ToolParameter>)kvPair.Value);
			}
		};
		this.ObjectDisplayTranformation += delegate(object o)
		{
			IList<ToolParameter> oTablePair = o as IList<ToolParameter>;

			if (oTablePair == null)
				return o;

			Type oToolType = ToolTypeBuilder.GenerateToolType(oTablePair, true, 1);

			return Activator.CreateInstance(oToolType);
		};
		this.AddButtonPressed += new EventHandler<CancelEventArgs>(this.ToolTypesEditor_AddButtonPressed);
		base.ResumeLayout(false);
		
	}

	#endregion

	/// <summary>
	/// The container Dispose releases when it is not null.
	/// </summary>
	private System.ComponentModel.IContainer components;
}
