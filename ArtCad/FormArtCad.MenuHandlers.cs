//**************************************************************************
// Title	: ArtCad main form
//**************************************************************************

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Qios.DevSuite;
using DataTools;
using ArtCad.Properties;
using ArtDataSet;
using SettingsData;

namespace ArtCad
{
	public partial class FormArtCad : Form
	{
		// ****************** Object snap ***********************

		// On snap cascade menu open
		protected void OnSnapDlg()
		{
			// Push the cached mask into the engine before the dialog opens, so the dialog starts
			// from the same snap modes the toolbar and menu show rather than from whatever mode
			// the engine last held.
			VeCAD.SnapPutMode(snapModeSaved);	// snap mode is match to display currently

            // The user edits the snap modes and the on/off switch inside the engine's dialog, so
            // both have to be read back from the engine afterwards before any control is updated.
            Execute(CadApi.CAD_CMD_SNAP_DLG);		// Set Object Snap mode, execute

			// snapModeSaved keeps the full bit mask even while snapping is switched off. The
			// user's choice of modes survives an off/on toggle, and snapModeActive is derived from
			// it below.
			snapModeSaved = VeCAD.SnapGetMode ();		// Read for buttons from VeCAD.Dll where they have been set

			// SnapGetOn returns an int, and Convert.ToBoolean maps 0 to false and any other value
			// to true. The stored flag drives only the Enabled state of the nine buttons and nine
			// menu items below. Switching snap off greys the controls out but leaves their Checked
			// state as the mask says.
			Settings.Default.ObjectSnapOn = Convert.ToBoolean(VeCAD.SnapGetOn());
			endPointToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
			midPointToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
			centreToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
			pointToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
			intersectionToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
			perpendicularToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
			tangentToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
			nearestToolStripButton.Enabled = Settings.Default.ObjectSnapOn;
			gripToolStripButton.Enabled = Settings.Default.ObjectSnapOn;

			// The menu items mirror the toolbar buttons one to one, so both sets must be enabled
			// or disabled together.
			toEndpointToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
			toMidpointToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
			toCentreToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
			toNodeToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
			toIntersectionToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
			toPerpendicularToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
			toTangentToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
			toNearestToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;
			toGripToolStripMenuItem.Enabled = Settings.Default.ObjectSnapOn;

            // snapModeActive is the mask actually in force: the saved mask when snapping is on,
            // zero when it is off. For example, with the endpoint and midpoint bits saved and
            // snapping off, snapModeActive becomes 0 while snapModeSaved still holds both bits.
            if (Settings.Default.ObjectSnapOn)
            {
                snapModeActive = snapModeSaved;
            }
            else
            {
                snapModeActive = 0;
            }

            // Setting Checked raises CheckedChanged, so the per-mode handlers are detached first.
            // Otherwise each of the eighteen assignments below would run a handler while the state
            // is being copied out of the engine. They are reattached at the end.
            RemoveSnapCheckedEvents();

            // Each snap mode is one bit of the mask, and a nonzero AND means that bit is set. For
            // example, a mask holding only the CAD_SNAP_ENDPOINT bit stores true here, and every
            // following test whose bit is absent stores false. Each block reads only
            // snapModeSaved, so the order of the nine blocks does not matter.
            Settings.Default.ObjectSnapEndpoint =((snapModeSaved & CadApi.CAD_SNAP_ENDPOINT)==0 ? false : true);
			// The value goes to the settings, the toolbar button and the menu item, so all three
			// agree after the dialog closes.
			endPointToolStripButton.Checked = Settings.Default.ObjectSnapEndpoint;
			toEndpointToolStripMenuItem.Checked = Settings.Default.ObjectSnapEndpoint;

			Settings.Default.ObjectSnapMidpoint = ((snapModeSaved & CadApi.CAD_SNAP_MIDPOINT) == 0 ? false : true);
			midPointToolStripButton.Checked = Settings.Default.ObjectSnapMidpoint;
			toMidpointToolStripMenuItem.Checked = Settings.Default.ObjectSnapMidpoint;

			Settings.Default.ObjectSnapCentre = ((snapModeSaved & CadApi.CAD_SNAP_CENTER) == 0 ? false : true);
			centreToolStripButton.Checked = Settings.Default.ObjectSnapCentre;
			toCentreToolStripMenuItem.Checked = Settings.Default.ObjectSnapCentre;

			Settings.Default.ObjectSnapGrip = ((snapModeSaved & CadApi.CAD_SNAP_GRIP) == 0 ? false : true);
			gripToolStripButton.Checked = Settings.Default.ObjectSnapGrip;
			toGripToolStripMenuItem.Checked = Settings.Default.ObjectSnapGrip;

            Settings.Default.ObjectSnapIntersection = ((snapModeSaved & CadApi.CAD_SNAP_INTER) == 0 ? false : true);
			intersectionToolStripButton.Checked = Settings.Default.ObjectSnapIntersection;
			toIntersectionToolStripMenuItem.Checked = Settings.Default.ObjectSnapIntersection;

            Settings.Default.ObjectSnapNearest = ((snapModeSaved & CadApi.CAD_SNAP_NEAREST) == 0 ? false : true);
            nearestToolStripButton.Checked = Settings.Default.ObjectSnapNearest;
			toNearestToolStripMenuItem.Checked = Settings.Default.ObjectSnapNearest;

			// The node mode is shown on pointToolStripButton and toNodeToolStripMenuItem; the
			// button and menu names differ here, unlike the other modes.
			Settings.Default.ObjectSnapNode = ((snapModeSaved & CadApi.CAD_SNAP_NODE) == 0 ? false : true);
			pointToolStripButton.Checked = Settings.Default.ObjectSnapNode;
			toNodeToolStripMenuItem.Checked = Settings.Default.ObjectSnapNode;

            Settings.Default.ObjectSnapPerpendicular = ((snapModeSaved & CadApi.CAD_SNAP_PERPEND) == 0 ? false : true);
            perpendicularToolStripButton.Checked = Settings.Default.ObjectSnapPerpendicular;
			toPerpendicularToolStripMenuItem.Checked = Settings.Default.ObjectSnapPerpendicular;
			
			Settings.Default.ObjectSnapTangent = ((snapModeSaved & CadApi.CAD_SNAP_TANGENT) == 0 ? false : true);
			tangentToolStripButton.Checked = Settings.Default.ObjectSnapTangent;
			toTangentToolStripMenuItem.Checked = Settings.Default.ObjectSnapTangent;
			
			// Reattach the handlers only after every control holds its final state, so from here
			// on user clicks on any of the eighteen controls reach their handlers again.
			AddSnapCheckedEvents();
		}

        /// <summary>
        /// Each toolbar button and its matching menu item subscribe the same handler, so a mode
        /// change from either control goes through the same code. Calling this twice without a
        /// remove in between subscribes every handler twice. For that reason OnSnapDlg and
        /// OnSnapClear always call RemoveSnapCheckedEvents before it.
        /// </summary>
        private void AddSnapCheckedEvents()
        {
            endPointToolStripButton.CheckedChanged += new EventHandler(endPointToolStripButton_CheckedChanged);
            midPointToolStripButton.CheckedChanged += new EventHandler(midPointToolStripButton_CheckedChanged);
            centreToolStripButton.CheckedChanged += new EventHandler(centreToolStripButton_CheckedChanged);
            pointToolStripButton.CheckedChanged += new EventHandler(pointToolStripButton_CheckedChanged);
            intersectionToolStripButton.CheckedChanged += new EventHandler(intersectionToolStripButton_CheckedChanged);
            perpendicularToolStripButton.CheckedChanged += new EventHandler(perpendicularToolStripButton_CheckedChanged);
            tangentToolStripButton.CheckedChanged += new EventHandler(tangentToolStripButton_CheckedChanged);
            nearestToolStripButton.CheckedChanged += new EventHandler(nearestToolStripButton_CheckedChanged);
            gripToolStripButton.CheckedChanged += new EventHandler(gripToolStripButton_CheckedChanged);

            // The menu items reuse the button handlers; note that toNodeToolStripMenuItem is wired
            // to pointToolStripButton_CheckedChanged.
            toEndpointToolStripMenuItem.CheckedChanged += new EventHandler(endPointToolStripButton_CheckedChanged);
            toMidpointToolStripMenuItem.CheckedChanged += new EventHandler(midPointToolStripButton_CheckedChanged);
            toCentreToolStripMenuItem.CheckedChanged += new EventHandler(centreToolStripButton_CheckedChanged);
            toNodeToolStripMenuItem.CheckedChanged += new EventHandler(pointToolStripButton_CheckedChanged);
            toIntersectionToolStripMenuItem.CheckedChanged += new EventHandler(intersectionToolStripButton_CheckedChanged);
            toPerpendicularToolStripMenuItem.CheckedChanged += new EventHandler(perpendicularToolStripButton_CheckedChanged);
            toTangentToolStripMenuItem.CheckedChanged += new EventHandler(tangentToolStripButton_CheckedChanged);
            toNearestToolStripMenuItem.CheckedChanged += new EventHandler(nearestToolStripButton_CheckedChanged);
            toGripToolStripMenuItem.CheckedChanged += new EventHandler(gripToolStripButton_CheckedChanged);            
        }

       /// <summary>
       /// Removal works with fresh delegate instances because delegates compare equal when their
       /// target and method match. Removing a handler that is not subscribed does nothing, so
       /// calling this when nothing is attached is harmless.
       /// </summary>
       private void RemoveSnapCheckedEvents()
        {
            endPointToolStripButton.CheckedChanged -= new EventHandler(endPointToolStripButton_CheckedChanged);
            midPointToolStripButton.CheckedChanged -= new EventHandler(midPointToolStripButton_CheckedChanged);
            centreToolStripButton.CheckedChanged -= new EventHandler(centreToolStripButton_CheckedChanged);
            pointToolStripButton.CheckedChanged -= new EventHandler(pointToolStripButton_CheckedChanged);
            intersectionToolStripButton.CheckedChanged -= new EventHandler(intersectionToolStripButton_CheckedChanged);
            perpendicularToolStripButton.CheckedChanged -= new EventHandler(perpendicularToolStripButton_CheckedChanged);
            tangentToolStripButton.CheckedChanged -= new EventHandler(tangentToolStripButton_CheckedChanged);
            nearestToolStripButton.CheckedChanged -= new EventHandler(nearestToolStripButton_CheckedChanged);
            gripToolStripButton.CheckedChanged -= new EventHandler(gripToolStripButton_CheckedChanged);

            toEndpointToolStripMenuItem.CheckedChanged -= new EventHandler(endPointToolStripButton_CheckedChanged);
            toMidpointToolStripMenuItem.CheckedChanged -= new EventHandler(midPointToolStripButton_CheckedChanged);
            toCentreToolStripMenuItem.CheckedChanged -= new EventHandler(centreToolStripButton_CheckedChanged);
            toNodeToolStripMenuItem.CheckedChanged -= new EventHandler(pointToolStripButton_CheckedChanged);
            toIntersectionToolStripMenuItem.CheckedChanged -= new EventHandler(intersectionToolStripButton_CheckedChanged);
            toPerpendicularToolStripMenuItem.CheckedChanged -= new EventHandler(perpendicularToolStripButton_CheckedChanged);
            toTangentToolStripMenuItem.CheckedChanged -= new EventHandler(tangentToolStripButton_CheckedChanged);
            toNearestToolStripMenuItem.CheckedChanged -= new EventHandler(nearestToolStripButton_CheckedChanged);
            toGripToolStripMenuItem.CheckedChanged -= new EventHandler(gripToolStripButton_CheckedChanged);
        }

		/// <summary>
		/// Clears every snap mode in the engine and unchecks all eighteen controls. Unlike
		/// OnSnapDlg, it does not touch the Settings flags, snapModeActive or the Enabled states.
		/// </summary>
		protected void OnSnapClear()
		{
			snapModeSaved = 0;		// None

			// The engine is updated first, so the cleared mask is in force even before the
			// controls are unchecked.
			VeCAD.SnapPutMode(snapModeSaved);

            // Same detach and reattach bracket as in OnSnapDlg, so unchecking the controls does
            // not fire the per-mode CheckedChanged handlers.
            RemoveSnapCheckedEvents();

            endPointToolStripButton.Checked = false;
			midPointToolStripButton.Checked = false;
			centreToolStripButton.Checked = false;
			pointToolStripButton.Checked = false;
			intersectionToolStripButton.Checked = false;
			perpendicularToolStripButton.Checked = false;
			tangentToolStripButton.Checked = false;
			nearestToolStripButton.Checked = false;
            gripToolStripButton.Checked = false;


            toEndpointToolStripMenuItem.Checked = false;
            toMidpointToolStripMenuItem.Checked = false;
            toCentreToolStripMenuItem.Checked = false;
            toNodeToolStripMenuItem.Checked = false;
            toIntersectionToolStripMenuItem.Checked = false;
            toPerpendicularToolStripMenuItem.Checked = false;
            toTangentToolStripMenuItem.Checked = false;
            toNearestToolStripMenuItem.Checked = false;
            toGripToolStripMenuItem.Checked = false;

            AddSnapCheckedEvents();
		}

		/// <summary>
		/// Each single-mode snap method passes a fixed command code straight to Execute. None of
		/// them change snapModeSaved or any control state in this form.
		/// </summary>
		protected void OnSnapEndpoint ()
		{
			Execute (402);
		}	// OnSnapEndpoint

		protected void OnSnapGrip ()
		{
			Execute (409);
		}	// OnSnapGrip

		protected void OnSnapInter ()
		{
			Execute (406);
		}	// OnSnapInter

		protected void OnSnapMidpoint ()
		{
			Execute (403);
		}	// OnSnapMidpoint

		protected void OnSnapNear ()
		{
			Execute (405);
		}	// OnSnapNear

		protected void OnSnapPerpend ()
		{
			Execute (407);
		}	// OnSnapPerpend

		protected void OnSnapTangent ()
		{
			Execute (408);
		}	// OnSnapTangent

		protected void OnSnapCenter ()
		{
			Execute (404);
		}	// OnSnapCenter


		protected void OnSnapPoint ()
		{
			Execute (401);
		}	// OnSnapPoint

		// **************** Tools **************************
		protected void OnToolGrid ()
		{
			// The grid and polar tracking tools are run through Execute with fixed command codes,
			// in the same way as the snap commands.
			Execute (425);
		}	// OnToolGrid

		protected void OnToolPolar ()
		{
			Execute (426);
		}	// OnToolPolar

		// ********************* Dims ************************************

		protected void OnDimLinear ()
		{
			// Each dimension method starts its drawing command by passing a fixed command code to
			// Execute; the form keeps no state of its own for them.
			Execute (290);
		}	// OnDimLinear

		protected void OnDimAligned ()
		{
			Execute (291);
		}	// OnDimAligned

		protected void OnDimOrdinate ()
		{
			Execute (292);
		}	// OnDimOrdinate

		protected void OnDimRadius ()
		{
			Execute (293);
		}	// OnDimRadius

		protected void OnDimDiam ()
		{
			Execute (294);
		}	// OnDimDiam

		protected void OnDimAngular ()
		{
			Execute (295);
		}	// OnDimAngular

            protected void OnDimLeader ()
            {
			    // Leader and centre mark are started the same way as the other dimension commands,
			    // through Execute with their own fixed codes.
			    Execute (247);
            }	// OnDimLeader

            protected void OnDimCmark()
            {
			    Execute (248);
            }	// OnDimCmark

        public void OnViewMag ()
		{
			// Toggles the magnifier: the current show state is read and inverted. For example, if
			// MagGetShow returns 1, visible becomes 0 and the magnifier is hidden; if it returns
			// 0, visible becomes 1.
			int visible = Convert.ToBoolean (VeCAD.MagGetShow ()) ? 0 : 1 ;
			VeCAD.MagPutShow (visible);
			// Redraw so the magnifier change appears at once instead of waiting for the next
			// paint.
			OnRedraw ();
		}	// OnViewMag

		protected void OnViewAview()
		{
			// The navigator window is created with this form's window handle and with the position
			// and size held in navX, navY, navWidth and navHeight. Those fields must be set before
			// this menu command is used.
			VeCAD.NavCreate(this.Handle.ToInt32(), navX, navY, navWidth, navHeight, 1536);
		}

		protected void OnToolTtf2vcf()
		{
			// The font and plug-in tools call the engine's functions directly instead of going
			// through Execute.
			VeCAD.TTF2VCF();
		}	// OnToolTtf2vcf

		protected void OnToolShx2vcf()
		{
			VeCAD.SHX2VCF();
		}	// OnToolShx2vcf

		protected void OnToolFontlist()
		{
			VeCAD.FontsList();
		}	// OnToolFontlist

		protected void OnToolPlugins()
		{
			VeCAD.PlugInsDlg();
		}	// OnToolPlugins
        
		// ******************* Help menu ******************************************

		public void OnHelp ()
		{
			// Help is started through Execute with a fixed command code, like the snap and
			// dimension commands.
			Execute (918);
		}	// OnHelp

        /// <summary>
        /// Each menu Click handler from here on only forwards to the matching On method, so a menu
        /// entry and any toolbar button that calls the same method behave the same way.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFileSave();
        }

        private void saveAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFileSaveAs();
        }

        private void closeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Close raises the form's FormClosing and FormClosed events, so any handling attached
            // to those runs when this entry is used.
            Close();
        }

        private void printerSetupToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFilePrintsetup();
        }

        private void printerPreviewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFilePrintpreview();
        }

        private void printToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFilePrint();
        }

        /// <summary>
        /// Collects change records from a DatabaseChangedEventArgs event. The list is created
        /// lazily on the first event, so changeRecords stays null until at least one change has
        /// arrived. Each event appends exactly one record in arrival order, and duplicates are
        /// kept.
        /// </summary>
        private void SaveChangeRecords(object sender, DatabaseChangedEventArgs e)
        {
            // The null check lets the list be discarded by setting it to null; the next change
            // then starts a new list instead of failing.
            if (changeRecords == null) 
            {
                changeRecords = new List<ChangeRecord>();
	        }

            changeRecords.Add(e.ChangeRecord);
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void undoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Undo and redo are forwarded without any local bookkeeping; the command methods
            // handle the whole step.
            OnEditUndo();
        }

        private void redoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditRedo();
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditCut();
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Copy entry goes to OnEditCbCopy, the clipboard copy, while
            // copyObjectToolStripMenuItem below goes to OnEditCopy. Keep the two distinct when
            // rewiring menus.
            OnEditCbCopy();
        }

        private void pasteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditPaste();
        }

        private void propertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditProp();
        }

        private void attributesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditAttrib();
        }

        private void copyObjectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditCopy();
        }

        private void eraseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditErase();
        }

        private void moveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditMove();
        }

        private void rotateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditRotate();
        }

        private void scaleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditScale();
        }

        private void mirrorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditMirror();
        }

        private void explodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditExplode();
        }

        private void joinToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditJoin();
        }

        private void trimToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditTrim();
        }

        private void extentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditExtend();
        }

        private void filletToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnEditFillet();
        }

        private void zoomRealtimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The zoom and pan entries forward to their commands; the form does not track the
            // current zoom itself.
            OnZoomRtime();
        }

        private void zoomPreviousToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnZoomPrev();
        }

        private void zoomWindowToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnZoomWindow();
        }

        private void zoomExtentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnZoomExt();
        }

        private void zoomInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnZoomIn();
        }

        private void zoomOutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnZoomOut();
        }

        private void zoomSelectedObjectsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnZoomSel();
        }

        private void panRealtimeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnPanRtime();
        }

        private void panPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnPanPoint();
        }

        private void topPToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The six orthographic and four isometric view entries each map to one On3d method.
            On3dTop();
        }

        private void bottomToolStripMenuItem_Click(object sender, EventArgs e)
        {
            On3dBottom();
        }

        private void leftToolStripMenuItem_Click(object sender, EventArgs e)
        {
            On3dLeft();
        }

        private void rightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            On3dRight();
        }

        private void frontToolStripMenuItem_Click(object sender, EventArgs e)
        {
            On3dFront();
        }

        private void backToolStripMenuItem_Click(object sender, EventArgs e)
        {
            On3dBack();
        }

        private void sWIsometricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            On3dSw();
        }

        private void sEIsometricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            On3dSe();
        }

        private void nWIsometricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            On3dNw();
        }

        private void nEIsometricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            On3dNe();
        }

        private void viewpointPresetsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The viewpoint presets entry uses On3dVpoint rather than one of the fixed view
            // methods above.
            On3dVpoint();
        }

        private void onlyCurrentLayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnViewOnlycurlayer();
        }

        private void magnifierToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Shares OnViewMag with any other caller, so each click flips the magnifier again.
            OnViewMag();
        }

        private void navigatoraerialViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each click runs OnViewAview, which calls NavCreate again with the same stored
            // position and size.
            OnViewAview();
        }

        private void selectPageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnViewPage();
        }

        private void layersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The layer, color, line type, line weight, style and page entries each open their own
            // format command.
            OnFmtLayer();
        }

        private void layersOrderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnLayersOrder();
        }

        private void colorsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFmtColor();
        }

        private void lineTypesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFmtLinetype();
        }

        private void lineWeightsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFmtLineweight();
        }

        private void textStylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFmtTextstyle();
        }

        private void dimensionStylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both dimensionStylesToolStripMenuItem and stylesToolStripMenuItem, further down,
            // open OnFmtDimstyle, so two menu entries lead to the same command.
            OnFmtDimstyle();
        }


        private void pointStylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFmtPntstyle();
        }

        private void multilineStylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFmtMlinestyle();
        }

        private void blocksToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The Blocks entry here opens OnViewBlock, while creating and inserting blocks are
            // separate commands further down.
            OnViewBlock();
        }

        private void attributeManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFmtAttman();
        }

        private void xrefManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The xref and image managers are reachable from two menus: this entry and
            // xrefManagerInsertToolStripMenuItem both call OnInsXrefManager, and the image manager
            // entries both call OnInsImageManager.
            OnInsXrefManager();
        }

        private void imageManagerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnInsImageManager();
        }

        private void pagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFmtPage();
        }

        private void lineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawLine();
        }

        private void rayToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawRay();
        }

        private void constructionLineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The construction line entry maps to OnDrawXline.
            OnDrawXline();
        }

        private void multilineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawMline();
        }

        private void polylineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawPolyline();
        }

        private void polygonToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawPolygon();
        }

        private void rectangleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawRect();
        }

        private void arc3PointsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The arc entries each select one way of defining the arc, from three points through
            // the start, center, end, angle, length, direction and radius combinations, plus
            // continuing from the last arc.
            OnDrawArc3p();
        }

        private void startCenterEndToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcSce();
        }

        private void startCenterAngleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcSca();
        }

        private void startCenterLengthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcScl();
        }

        private void startEndAngleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcSea();
        }

        private void startEndDirectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcSed();
        }

        private void startEndRadiusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcSer();
        }

        private void centerStartEndToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcCse();
        }

        private void centerStartAngleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcCsa();
        }

        private void centerStartLengthToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcCsl();
        }

        private void continueToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawArcContinue();
        }

        private void centreRadiusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawCircCr();
        }

        private void centreDiameterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawCircCd();
        }

        /// <summary>
        /// pointsToolStripMenuItem1 draws a circle through two points, and pointsToolStripMenuItem2
        /// a circle through three; the numeric suffixes decide which is which.
        /// </summary>
        private void pointsToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            OnDrawCirc2p();
        }

        private void pointsToolStripMenuItem2_Click(object sender, EventArgs e)
        {
            OnDrawCirc3p();
        }

        private void splineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawSpline();
        }

        private void ellipseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawEllipse();
        }

        private void pointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // This drawing entry pointToolStripMenuItem places a single point. It is unrelated to
            // pointToolStripButton, which is the node snap button.
            OnDrawPointSingle();
        }

        private void multilineTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawMtext();
        }

        private void singleLineTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawText();
        }

        private void windowsTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawWintext();
        }

        private void hatchToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDrawHatch();
        }

        private void createBlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Creating a block and inserting one are separate commands;
            // insertBlockToolStripMenuItem here and blockToolStripMenuItem in the insert menu both
            // call OnInsBlock.
            OnCreateBlock();
        }

        private void insertBlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnInsBlock();
        }

        private void defineAttributesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnInsAttdef();
        }

        private void linearToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dimension menu entries forward to the OnDim methods above, which pass fixed
            // codes to Execute.
            OnDimLinear();
        }

        private void alignedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDimAligned();
        }

        private void ordinateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDimOrdinate();
        }

        private void radiusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDimRadius();
        }

        private void diameterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDimDiam();
        }

        private void angularToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDimAngular();
        }

        private void leaderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDimLeader();
        }

        private void centreMarkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDimCmark();
        }

        private void stylesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnFmtDimstyle();
        }

        private void blockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnInsBlock();
        }

        private void externalReferenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnInsXref();
        }

        private void rasterImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnInsImage();
        }

        private void arcViewShapefileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The shapefile insert entry forwards to OnToolInsertAvshp.
            OnToolInsertAvshp();
        }

        private void xrefManagerInsertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnInsXrefManager();
        }

        private void imageManagerInsertToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnInsImageManager();
        }

        private void byIdentifierToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Each select entry starts one selection mode: by identifier, user data, text, point,
            // rectangle, polygon, polyline, distance or current layer.
            OnSelectByhandler();
        }

        private void byUserDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSelectBykey();
        }

        private void byTextToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSelectBytext();
        }

        private void byPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSelectBypoint();
        }

        private void byRectangleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSelectByrect();
        }

        private void byPolygonToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSelectBypolygon();
        }

        private void byPolylineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSelectBypolyline();
        }

        private void byDistanceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSelectBydist();
        }

        private void currentLayerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSelectBylayer();
        }

        private void distanceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The measuring entries call the distance, distance along polyline, area and inner
            // point area tools; calibrate is separate.
            OnToolsDistance();
        }

        private void distanceAlongPolylineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolDistalong();
        }

        private void areaToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolsArea();
        }

        private void areaByInnerPointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolAreaip();
        }

        private void calibrateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolCalibrate();
        }

        private void gridToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolGrid();
        }

        private void polarTrackingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolPolar();
        }

        private void settingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The snap Settings entry opens OnSnapDlg, the only path here that reads the snap
            // state back from the engine into the settings and controls.
            OnSnapDlg();
        }

        private void clearAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clear All resets the engine mask and unchecks the controls through OnSnapClear.
            OnSnapClear();
        }

        private void toEndpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // These Click handlers are separate from the CheckedChanged subscriptions made in
            // AddSnapCheckedEvents, and both are attached to the same menu items. The Click path
            // runs a single snap command through Execute.
            OnSnapEndpoint();
        }

        private void toMidpointToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void toCentreToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSnapCenter();
        }

        private void toNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void toIntersectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSnapInter();
        }

        private void toPerpendicularToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void toTangentToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSnapTangent();
        }

        private void toNearestToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void toGripToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnSnapGrip();
        }

        private void convertTTFToVCFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The font conversion and font list entries call engine functions directly through the
            // OnTool methods.
            OnToolTtf2vcf();
        }

        private void convertSHXToVCFToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolShx2vcf();
        }

        private void installedArtCADFontsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolFontlist();
        }

        private void draToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item is named draToolStripMenuItem, and it starts OnToolDwginfo.
            OnToolDwginfo();
        }

        private void makeRasterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolRasterize();
        }

        private void optionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnToolsOptions();
        }

        private void plugInsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The plug-ins entry opens the engine's plug-in dialog through OnToolPlugins.
            OnToolPlugins();
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Contents forwards to OnHelp, which runs the help command through Execute.
            OnHelp();
        }

        private void drawtbToolStripMenuItem_CheckedChanged(object sender, EventArgs e)
        {
            // The draw toolbar's visibility follows the menu check. The handler runs on every
            // Checked change, including ones made in code, so setting the check also shows or
            // hides the toolbar.
            drawToolStrip.Visible = drawtbToolStripMenuItem.Checked;
        }

        private void createShapesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ModifyShapes is set to false before the file is opened and the form is shown, so any
            // code that reads it during those two calls sees false.
            ModifyShapes = false;
            // The drawing file name is turned into a full path by Globals.GetFullPath before the
            // engine opens it.
            VeCAD.FileOpen(Globals.GetFullPath("ArtCAD.vec"));
            // ShowDialog shows this form modally and returns only when it closes.
            ShowDialog();
        }

    }	// FormArtCad
}	// ArtCad
