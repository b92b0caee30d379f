/*
 * Handles sheet-level actions on the nesting form. It selects packed items, prunes a
 * material-and-thickness index of entities, turns a sheet's contents a quarter turn, and adds or
 * removes rail cuts. It also drives a background nest worker in four directions. The isLoaded flag
 * is shared: StartNesting sets it and OnNestingCompleted clears it, and CancelWrkrBumpNest waits
 * on it. The isFirstRun field backs HasRailCutButton, where true means the button offers to add a
 * rail cut and false means it offers to remove one. The ribbon handlers forward to the menu or
 * toolbar handlers, or issue text commands through Execute.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using CaldaRen;
using ArtDataSet;
using ArtDisplay;
using CydeDor;
using RalbeTec;
using Qios.DevSuite.Components;
using Qios.DevSuite.Components.Ribbon;
using SettingsData;
using ToolShop;
using System.Collections.Generic;
using System.ComponentModel;
using ArtToolPath;
using ArtTouch;

namespace ArtNesting
{
	public partial class FormNesting : Form
	{
		/// <summary>
		/// When b is true, invokes the reflected methods held in ResetFlagMethod and
		/// ClearTextMethod on the MDI parent, passing false and an empty string. When b is false
		/// nothing happens.
		/// </summary>
		private void ResetToolbarState( bool b )
		{
			if ( b )
			{
				this.ResetFlagMethod.Invoke( MdiParent, new object[] { false } );
				this.ClearTextMethod.Invoke( MdiParent, new object[] { string.Empty } );
			}
		}
		#region Process Sets
		/// <summary>
		/// Clears the selection first, so afterwards only the packed indices that still resolve to
		/// an entity are selected. Null slots are skipped silently, and a duplicate index just
		/// selects the same item again. The reset value is formatted by its enum name into a
		/// command string, and None sends no command.
		/// </summary>
		private void SelectSheetItems( List<int> packedList, LeadinResetDirs reset )
		{
			dataBase.UnSelectAll();
			foreach ( int index in packedList )
			{
				if ( dataBase[ index ] != null )
				{
					dataBase.SelectItem( index );
				}
			}
			if ( reset != LeadinResetDirs.None )
			{
				Execute( string.Format( "Set Leadin Reset={0}", reset ) );
			}
		}
		/// <summary>
		/// entitiesByMaterial maps a material name to a thickness, and each thickness to a list of
		/// entities. For the sheet's material it visits four buckets: (name, thickness), (name,
		/// 0.0), ("", thickness) and ("", 0.0). Every entity in them is tested against the sheet's
		/// name and thickness. An entity is dropped when IsEntityRemovable returns true, and also
		/// when it throws ArgumentException for conflicting group properties. Emptied lists and
		/// emptied name entries are removed so that later ContainsKey checks stay meaningful.
		/// </summary>
		private void RemoveMaterialEntries( int sheetNum )
		{
			SettingsData.Material material = Globals.GetWorkSheetMaterial( sheetNum );
			string name = material.Name;
			double thickness = material.Thickness;
			if ( entitiesByMaterial.ContainsKey( name ) )
			{
				if ( entitiesByMaterial[ name ].ContainsKey( thickness ) )
				{
					// Iterates a copy because the body removes from the live list, and changing a
					// List<T> during its own foreach throws InvalidOperationException.
					foreach ( Entity entity in new List<Entity>( entitiesByMaterial[ name ][ thickness ] ) )
					{
						try
						{
							if ( IsEntityRemovable( entity, name, thickness ) )
							{
								entitiesByMaterial[ name ][ thickness ].Remove( entity );
								if ( entitiesByMaterial[ name ][ thickness ].Count == 0 )
								{
									entitiesByMaterial[ name ].Remove( thickness );
								}
							}
						}
						catch ( ArgumentException )
						{
							entitiesByMaterial[ name ][ thickness ].Remove( entity );
							if ( entitiesByMaterial[ name ][ thickness ].Count == 0 )
							{
								entitiesByMaterial[ name ].Remove( thickness );
							}
						}
					}
				}
				// When the sheet thickness is itself 0.0, the first block may already have removed
				// this key. The ContainsKey check then skips the second pass instead of throwing
				// KeyNotFoundException.
				if ( entitiesByMaterial[ name ].ContainsKey( 0.0 ) )
				{
					foreach ( Entity entity in new List<Entity>( entitiesByMaterial[ name ][ 0.0 ] ) )
					{
						try
						{
							if ( IsEntityRemovable( entity, name, thickness ) )
							{
								entitiesByMaterial[ name ][ 0.0 ].Remove( entity );
								if ( entitiesByMaterial[ name ][ 0.0 ].Count == 0 )
								{
									entitiesByMaterial[ name ].Remove( 0.0 );
								}
							}
						}
						catch ( ArgumentException )
						{
							entitiesByMaterial[ name ][ 0.0 ].Remove( entity );
							if ( entitiesByMaterial[ name ][ 0.0 ].Count == 0 )
							{
								entitiesByMaterial[ name ].Remove( 0.0 );
							}
						}
					}
				}
				// Removes the material name once none of its thickness buckets remain.
				if ( entitiesByMaterial[ name ].Count == 0 )
				{
					entitiesByMaterial.Remove( name );
				}
			}
			// The "" entry holds entities without a material name. They are still validated
			// against the sheet's real name and thickness. If the sheet's name is "", the entry
			// may already be gone from the first block, and ContainsKey guards against that.
			if ( entitiesByMaterial.ContainsKey( "" ) )
			{
				if ( entitiesByMaterial[ "" ].ContainsKey( thickness ) )
				{
					foreach ( Entity entity in new List<Entity>( entitiesByMaterial[ "" ][ thickness ] ) )
					{
						try
						{
							if ( IsEntityRemovable( entity, name, thickness ) )
							{
								entitiesByMaterial[ "" ][ thickness ].Remove( entity );
								if ( entitiesByMaterial[ "" ][ thickness ].Count == 0 )
								{
									entitiesByMaterial[ "" ].Remove( thickness );
								}
							}
						}
						catch ( ArgumentException )
						{
							entitiesByMaterial[ "" ][ thickness ].Remove( entity );
							if ( entitiesByMaterial[ "" ][ thickness ].Count == 0 )
							{
								entitiesByMaterial[ "" ].Remove( thickness );
							}
						}
					}
				}
				if ( entitiesByMaterial[ "" ].ContainsKey( 0.0 ) )
				{
					foreach ( Entity entity in new List<Entity>( entitiesByMaterial[ "" ][ 0.0 ] ) )
					{
						try
						{
							if ( IsEntityRemovable( entity, name, thickness ) )
							{
								entitiesByMaterial[ "" ][ 0.0 ].Remove( entity );
								if ( entitiesByMaterial[ "" ][ 0.0 ].Count == 0 )
								{
									entitiesByMaterial[ "" ].Remove( 0.0 );
								}
							}
						}
						catch ( ArgumentException )
						{
							entitiesByMaterial[ "" ][ 0.0 ].Remove( entity );
							if ( entitiesByMaterial[ "" ][ 0.0 ].Count == 0 )
							{
								entitiesByMaterial[ "" ].Remove( 0.0 );
							}
						}
					}
				}
				if ( entitiesByMaterial[ "" ].Count == 0 )
				{
					entitiesByMaterial.Remove( "" );
				}
			}
		}
		/// <summary>
		/// Returns false for anything that is neither an OpenContour nor an IComplexShape. A
		/// complex shape is removable only if every component is, checked recursively, so a shape
		/// with no components returns true. An ungrouped OpenContour returns true. In a group, any
		/// member that is not an OpenContour makes the result false. A member whose non-empty
		/// NestMaterial or NestThickness differs from the desired value throws ArgumentException,
		/// which the caller treats as removable.
		/// </summary>
		private bool IsEntityRemovable( Entity baseEntity, string desiredName, double desiredThickness )
		{
			OpenContour openContour = baseEntity as OpenContour;
			if ( openContour == null )
			{
				IComplexShape complexShape = baseEntity as IComplexShape;
				if ( complexShape == null )
				{
					return false;
				}
				foreach ( Entity current in complexShape.ComponentShapes )
				{
					if ( !IsEntityRemovable( current, desiredName, desiredThickness ) )
					{
						return false;
					}
				}
				return true;
			}
			Group containingGroup = dataBase.GetContainingGroup( baseEntity );
			if ( containingGroup == null )
			{
				return true;
			}
			foreach ( Entity item in containingGroup )
			{
				OpenContour openContour2 = item as OpenContour;
				if ( openContour2 == null )
				{
					return false;
				}
				if ( openContour2.Properties != null )
				{
					// A null or empty property value counts as no constraint. Only a non-empty
					// value that differs from the sheet's material throws.
					if ( openContour2.Properties.ContainsKey( "NestMaterial" ) && openContour2.Properties[ "NestMaterial" ].Value != null && ( string )openContour2.Properties[ "NestMaterial" ].Value != "" && ( string )openContour2.Properties[ "NestMaterial" ].Value != desiredName )
					{
						throw new ArgumentException( "There are different materials specified in this part.", "Incorrect Material" );
					}
					// The thickness is compared as text against desiredThickness.ToString() in the
					// current culture, so a stored "3.0" does not match a thickness of 3, which
					// formats as "3".
					if ( openContour2.Properties.ContainsKey( "NestThickness" ) && ( string )openContour2.Properties[ "NestThickness" ].Value != null && ( string )openContour2.Properties[ "NestThickness" ].Value != "" && ( string )openContour2.Properties[ "NestThickness" ].Value != desiredThickness.ToString() )
					{
						throw new ArgumentException( "There are different thicknesses specified in this part.", "Incorrect Material" );
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Copies the sheet's entities before moving them. Each entity is rotated by plus or minus
		/// a quarter turn (π/2 radians) about 0,0, then shifted by the current material's width
		/// along x (vertical) or its height along y (otherwise). The width and height are read
		/// again on every iteration.
		/// </summary>
		private void RotateSheetEntities( bool orientVertical )
		{
			List<Entity> list = new List<Entity>( dataBase.EntitiesOnSheetNumber( Globals.WorkSheet ) );
			if ( orientVertical )
			{
				foreach ( Entity item in list )
				{
					dataBase.Rotate( item, 0.0, 0.0, 1.5707963267948966 );
					dataBase.Move( item, Globals.WorksheetManager.GetWorkSheetMaterial().Width, 0.0, 0.0 );
				}
			}
			else
			{
				foreach ( Entity current in list )
				{
					dataBase.Rotate( current, 0.0, 0.0, -1.5707963267948966 );
					dataBase.Move( current, 0.0, Globals.WorksheetManager.GetWorkSheetMaterial().Height, 0.0 );
				}
			}
		}
		#endregion Process Sets

		#region RailCuts
		/// <summary>
		/// The getter returns isFirstRun: true shows the "Add Rail Cut" state and false the "Remove
		/// Rail Cut" state. The setter does nothing unless the value changes. It updates the
		/// toolbar button and the ribbon item together, marshalling through Invoke when called off
		/// the UI thread.
		/// </summary>
		public bool HasRailCutButton
		{
			get
			{
				return isFirstRun;
			}
			set
			{
				if ( value != isFirstRun )
				{
					if ( value )
					{
						if ( InvokeRequired )
						{
							MethodInvoker method = delegate
							{
								this.railCutToolButton.Image = ( Image )AppImageAssets.BmpAddRailCut();
								this.railCutToolButton.Text = "Add Rail Cut";
								this.railCutItem.Icon = ( Icon )AppImageAssets.icAddRailIcon();
								this.railCutItem.Title = "Add Rail Cut";
								this.railCutItem.ToolTipText = "Add Rail Cut";
							};
							Invoke( method );
						}
						else
						{
							this.railCutToolButton.Image = ( Image )AppImageAssets.BmpAddRailCut();
							this.railCutToolButton.Text = "Add Rail Cut";
							this.railCutItem.Icon = ( Icon )AppImageAssets.icAddRailIcon();
							this.railCutItem.Title = "Add Rail Cut";
							this.railCutItem.ToolTipText = "Add Rail Cut";
						}
					}
					else if ( InvokeRequired )
					{
						MethodInvoker method2 = delegate
						{
							this.railCutToolButton.Image = ( Image )AppImageAssets.BmpRemRailCut();
							this.railCutToolButton.Text = "Remove Rail Cut";
							this.railCutItem.Icon = ( Icon )AppImageAssets.icRemoveRailIcon();
							this.railCutItem.Title = "Remove Rail Cut";
							this.railCutItem.ToolTipText = "Remove Rail Cut";
						};
						Invoke( method2 );
					}
					else
					{
						this.railCutToolButton.Image = ( Image )AppImageAssets.BmpRemRailCut();
						this.railCutToolButton.Text = "Remove Rail Cut";
						this.railCutItem.Icon = ( Icon )AppImageAssets.icRemoveRailIcon();
						this.railCutItem.Title = "Remove Rail Cut";
						this.railCutItem.ToolTipText = "Remove Rail Cut";
					}

					// The field is stored only after the controls are updated, so setting the same
					// value again is a no-op.
					isFirstRun = value;
				}
			}
		}
		/// <summary>
		/// Switches to Add mode when the current worksheet has no rail-cut entity, and to Remove
		/// mode otherwise.
		/// </summary>
		public void ResetRailCutButton()
		{
			HasRailCutButton = !dataBase.HasRailCutOnSheetNumber( Globals.WorkSheet );
		}
		/// <summary>
		/// Passes the parent's undo manager to the cutter. MdiParent must implement IToolShop, or
		/// the cast throws InvalidCastException.
		/// </summary>
		private void ApplyToolAction( NestingResult nestingResult, int worksheetNum, IEnumerable<Entity> visibleEntities )
		{
			var railCutter = new RailCutter( dataBase );
			railCutter.ApplyRailCut( nestingResult, worksheetNum, visibleEntities, ( ( IToolShop )this.MdiParent ).GetUndoManager() );
		}
		/// <summary>
		/// Enables mouse editing before the modal dialog opens. Returns true only for
		/// DialogResult.OK. On every outcome it invokes the reflected ActivateSelect on the MDI
		/// parent before returning.
		/// </summary>
		private bool ShowAddRailCutDialog( int sheetNum )
		{
			EnableMouseEditing();
			using ( var dynAddRailCut = new DynAddRailCut( this, dataBase, sheetNum ) )
			{
				var answer = dynAddRailCut.ShowDialog();
				switch ( answer )
				{
					case DialogResult.OK:
						{
							dynAddRailCut.Dispose();

							Globals.ActivateSelect.Invoke( MdiParent, null );
							return true;
						}
					default:
						{
							dynAddRailCut.Dispose();

							Globals.ActivateSelect.Invoke( MdiParent, null );
							return false;
						}
				}
			}
		}
		/// <summary>
		/// Remove the rail cut.
		/// </summary>
		/// <param name="worksheetNum">The worksheet containing the rail cut.</param>
		private void RemoveRailCuts( int worksheetNum )
		{
			Entity entity;
			// Rail-cut entities are collected first and deleted in a second loop, so the sheet's
			// entity sequence is not changed while it is being enumerated.
			List<Entity> removeList = new List<Entity>();
			foreach ( Entity visibleEntity in dataBase.EntitiesOnSheetNumber( worksheetNum ) )
			{
				entity = visibleEntity;
				if ( !entity.IsRailCut )
				{
					continue;
				}

				removeList.Add( entity );
			}

			foreach ( Entity item in removeList )
			{
				dataBase.Delete( item );
			}

			// After the entities are gone, the worksheet material's own rail-cut record is cleared
			// too, which keeps HasRailCut in line with the sheet.
			Globals.GetWorkSheetMaterial( worksheetNum ).RemoveRailCut();
		}
		/// <summary>
		/// The menu item's check state is the source of truth. The toolbar button, the ribbon item
		/// and Globals.IsManualNesting all copy it after it flips.
		/// </summary>
		private void ToggleManualNesting( object sender, EventArgs e )
		{
			manualNestMenuItem.Checked = !manualNestMenuItem.Checked;
			manualNestButton.Checked = manualNestMenuItem.Checked;
			manualNestItem.Checked = manualNestMenuItem.Checked;
			Globals.IsManualNesting = manualNestItem.Checked;
		}
		/// <summary>
		/// In Add mode, a click does nothing if the sheet has no entities (the first MoveNext
		/// returns false) or if the dialog is not confirmed. Otherwise the button switches to
		/// Remove mode. In Remove mode, it turns rail-cut arrangement off, deletes the cuts, issues
		/// the color and 2D-view commands, and returns to Add mode.
		/// </summary>
		private void OnRailCutButtonClick( object sender, EventArgs e )
		{
			if ( HasRailCutButton )
			{
				if ( !dataBase.EntitiesOnSheetNumber( Globals.WorkSheet ).GetEnumerator().MoveNext() )
				{
					return;
				}
				if ( !ShowAddRailCutDialog( Globals.WorkSheet ) )
				{
					return;
				}
				HasRailCutButton = false;
				return;
			}
			Execute( "Arrange Entities with Rail Cut=Off" );
			RemoveRailCuts( Globals.WorkSheet );
			Execute( "Set Color=13420816" );
			Execute( "Set 2DView=True" );
			HasRailCutButton = true;
		}
		/// <summary>
		/// With no worksheets, both rail-cut controls are disabled. Otherwise they are enabled and
		/// their mode follows the current worksheet material's HasRailCut flag.
		/// </summary>
		private void UpdateRailCutEnabled( object sender, EventArgs e )
		{
			if ( Globals.WorksheetManager.GetWorkSheets().Count == 0 )
			{
				railCutToolButton.Enabled = false;
				railCutItem.Enabled = false;
			}
			else
			{
				railCutToolButton.Enabled = true;
				railCutItem.Enabled = true;
				_ = SettingsData.Globals.WorkSheet;
				HasRailCutButton = !Globals.GetWorkSheetMaterial().HasRailCut;
			}
		}
		#endregion RailCuts

		#region Work Thread
		/// <summary>
		/// Cancels the currently running nest WorkThread.
		/// </summary>
		public void CancelWrkrBumpNest()
		{
			// Acts only while a run is marked loaded. It requests cancellation at most once,
			// disables the display UI, then pumps messages until isLoaded clears.
			// RunWorkerCompleted reaches OnNestingCompleted through the UI message loop, so
			// waiting without DoEvents would never return.
			if ( isLoaded )
			{
				if ( nestWorker.IsBusy )
				{
					if ( !nestWorker.CancellationPending )
					{
						nestWorker.CancelAsync();
					}
				}
				displayForm.Art3D.DisableUI();
				while ( isLoaded )
				{
					Application.DoEvents();
				}
				displayForm.Art3D.EnableUI();
			}
		}
		private void OnNestLeftClick( object sender, EventArgs e )
		{
			NestLeft( true );
		}
		/// <summary>
		/// While the worker is busy, a click requests cancellation. A click while cancellation is
		/// already pending does nothing. A new run starts only when no run is loaded.
		/// </summary>
		private void NestLeft( bool showResult )
		{
			if ( nestWorker.IsBusy && !nestWorker.CancellationPending )
			{
				nestWorker.CancelAsync();
			}
			else if ( !isLoaded )
			{
				StartNesting( NestDirection.Left, showResult );
			}
		}
		/// <summary>
		/// isLoaded is set before anything else, so repeated clicks cannot start a second run.
		/// Every direction button except the one for this direction is disabled, which leaves that
		/// button available to cancel: Left keeps leftButton, Right keeps rightButton, Up keeps
		/// copyButton, and Down keeps downButton. The cursor is saved for OnNestingCompleted to
		/// restore.
		/// </summary>
		private void StartNesting( NestDirection direction, bool showResult )
		{
			isLoaded = true;
			nestMenuItem.Enabled = false;
			manualNestMenuItem.Enabled = false;
			openButton.Enabled = false;
			manualNestButton.Enabled = false;
			railCutToolButton.Enabled = false;
			if ( direction == NestDirection.Left )
			{
				rightButton.Enabled = false;
				copyButton.Enabled = false;
				downButton.Enabled = false;
			}
			else if ( direction == NestDirection.Right )
			{
				leftButton.Enabled = false;
				copyButton.Enabled = false;
				downButton.Enabled = false;
			}
			else if ( direction == NestDirection.Up )
			{
				leftButton.Enabled = false;
				rightButton.Enabled = false;
				downButton.Enabled = false;
			}
			else
			{
				leftButton.Enabled = false;
				rightButton.Enabled = false;
				copyButton.Enabled = false;
			}
			previousCursor = displayForm.Art3D.Cursor;
			displayForm.Art3D.Cursor = ResizeCursor;
			if ( !manualNestButton.Checked )
			{
				// The selection is captured before the manual-nest check states are set and is
				// reapplied afterwards, with display updates suspended in between.
				ICollection<Entity> selection = dataBase.Selection;
				displayForm.Art3D.SuspendDisplayUpdate = true;
				manualNestButton.Checked = true;
				manualNestItem.Checked = true;
				displayForm.Art3D.SuspendDisplayUpdate = false;
				dataBase.SelectItems( selection );
				NestStartedMethod.Invoke( MdiParent, new object[] { "Cutting" } );
			}
			fallbackInputBox.Enabled = false;
			// Multiple undo stays enabled for the whole run and is disabled again in
			// OnNestingCompleted.
			dataBase.EnableMutipleUndo();
			nestWorker.RunWorkerAsync( new NestJob( direction, showResult ) );
		}
		#endregion Work Thread
		#region worker Thread Events
		/// <summary>
		/// Reverses StartNesting on the UI thread. It disables multiple undo, re-enables every
		/// control StartNesting turned off, and restores the saved cursor. Clearing isLoaded
		/// releases the wait loop in CancelWrkrBumpNest. NestStartedMethod is invoked again only
		/// when the run was not cancelled.
		/// </summary>
		private void OnNestingCompleted( object sender, RunWorkerCompletedEventArgs e )
		{
			dataBase.DisableMutipleUndo();
			if ( !e.Cancelled )
			{
				NestStartedMethod.Invoke( MdiParent, new object[] { "Cutting" } );
			}
			isLoaded = false;
			nestMenuItem.Enabled = true;
			manualNestMenuItem.Enabled = true;
			openButton.Enabled = true;
			manualNestButton.Enabled = true;
			fallbackInputBox.Enabled = true;
			leftButton.Enabled = true;
			rightButton.Enabled = true;
			copyButton.Enabled = true;
			downButton.Enabled = true;
			railCutToolButton.Enabled = true;
			displayForm.Art3D.Cursor = previousCursor;
		}
		#endregion worker Thread Events
		#region menu events
		private void OnNestRightClick( object sender, EventArgs e )
		{
			NestRight( true );
		}
		/// <summary>
		/// Same cancel-or-start toggle as NestLeft, for the right direction.
		/// </summary>
		private void NestRight( bool showResult )
		{
			if ( nestWorker.IsBusy && !nestWorker.CancellationPending )
			{
				nestWorker.CancelAsync();
			}
			else if ( !isLoaded )
			{
				StartNesting( NestDirection.Right, showResult );
			}
		}
		#region Nest From Top
		private void OnNestUpClick( object sender, EventArgs e )
		{
			NestUp( true );
		}
		/// <summary>
		/// Same cancel-or-start toggle as NestLeft, for the up direction.
		/// </summary>
		private void NestUp( bool showResult )
		{
			if ( nestWorker.IsBusy && !nestWorker.CancellationPending )
			{
				nestWorker.CancelAsync();
			}
			else if ( !isLoaded )
			{
				StartNesting( NestDirection.Up, showResult );
			}
		}
		#endregion Nest From Top
		#region Nest From Bottom
		private void OnNestDownClick( object sender, EventArgs e )
		{
			NestDown( true );
		}
		/// <summary>
		/// Same cancel-or-start toggle as NestLeft, for the down direction.
		/// </summary>
		private void NestDown( bool showResult )
		{
			if ( nestWorker.IsBusy && !nestWorker.CancellationPending )
			{
				nestWorker.CancelAsync();
			}
			else if ( !isLoaded )
			{
				StartNesting( NestDirection.Down, showResult );
			}
		}
		#endregion Nest From Bottom
		#endregion menu events

		#region Ribbon Events
		private void OnRibbonItemClick( object sender, QCompositeEventArgs e )
		{
			this.OnFirstCommandClick( sender, e );
		}
		/// <summary>
		/// Matches the sender by reference against the ribbon items and sets the corresponding
		/// rail-cut arrangement value. Any other sender sets Off. Every branch is then followed by
		/// a "Nest Left" command, so each choice immediately re-nests.
		/// </summary>
		private void OnRibbonCommand( object sender, QCompositeEventArgs e )
		{
			if ( sender == firstCommandItem )
			{
				Execute( "Arrange Entities with Rail Cut=On" );
			}
			else if ( sender == leftItem )
			{
				Execute( "Arrange Entities with Rail Cut=Right" );
			}
			else if ( sender == fitItem )
			{
				Execute( "Arrange Entities with Rail Cut=Bottom" );
			}
			else if ( sender == upItem )
			{
				Execute( "Arrange Entities with Rail Cut=Up" );
			}
			else if ( sender == alignTopItem )
			{
				Execute( "Arrange Entities with Rail Cut=Top" );
			}
			else if ( sender == alignCenterItem )
			{
				Execute( "Arrange Entities with Rail Cut=Center" );
			}
			else if ( sender == alignLeftItem )
			{
				Execute( "Arrange Entities with Rail Cut=Left" );
			}
			else
			{
				Execute( "Arrange Entities with Rail Cut=Off" );
			}
			Execute( "Nest Left" );
		}
		/// <summary>
		/// The ribbon handlers reuse the menu and toolbar handlers, so both entry points share the
		/// same toggle and isLoaded logic.
		/// </summary>
		private void OnManualNestRibbonClick( object sender, QCompositeEventArgs e )
		{
			this.ToggleManualNesting( sender, e );
		}
		private void OnNestLeftRibbonClick( object sender, QCompositeEventArgs e )
		{
			this.OnNestLeftClick( sender, e );
		}
		private void OnNestRightRibbonClick( object sender, QCompositeEventArgs e )
		{
			this.OnNestRightClick( sender, e );
		}
		private void OnNestDownRibbonClick( object sender, QCompositeEventArgs e )
		{
			this.OnNestDownClick( sender, e );
		}
		private void OnNestUpRibbonClick( object sender, QCompositeEventArgs e )
		{
			this.OnNestUpClick( sender, e );
		}
		#endregion Ribbon Events
	}
}
