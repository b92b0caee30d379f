/*
 * Releases the form's custom cursors and designer components when the form is disposed, and
 * forwards a composite-control event to the existing OnRailCutButtonClick handler.
 */
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using RalbeTec;
using ArtToolPath;
using ToolShop;
using ArtControlLibrary;
using DataTools;
using CaldaRen;
using ArtDataSet;
using Qios.DevSuite.Components;
using Microsoft.Win32;
using ArtTouch;
using ArtSelect;

namespace ArtNesting
{
	public partial class FormNesting : System.Windows.Forms.Form 
	{
        /// <summary>
        /// Passes sender and e through unchanged, so this event runs the same logic as
        /// OnRailCutButtonClick.
        /// </summary>
        private void HandleCompositeEvent(object sender, QCompositeEventArgs e)
        {
            OnRailCutButtonClick(sender, e);
        }
        protected override void Dispose(bool disposing)
        {
            // Cursors are released whether or not disposing is true; each field is set to null so
            // a repeated Dispose call skips it.
            if (rotateCursor != null)
            {
                rotateCursor.Dispose();
                rotateCursor = null;
            }

            if (copyCursor != null)
            {
                copyCursor.Dispose();
                copyCursor = null;
            }

            if (DragCursor != null)
            {
                DragCursor.Dispose();
                DragCursor = null;
            }

            if (MoveCursor != null)
            {
                MoveCursor.Dispose();
                MoveCursor = null;
            }

            if (ResizeCursor != null)
            {
                ResizeCursor.Dispose();
                ResizeCursor = null;
            }

            // The components container is disposed only on the explicit Dispose path, when
            // disposing is true.
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            // The base call comes last, after this form's own resources are released.
            base.Dispose(disposing);
        }

	}
}
