using System;
using System.Windows.Forms;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using CaldaRen;

using DBTransactionEvent = SettingsData.DrawingData.TemplateDataProvider.DBTransactionEventHandler;

namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    /// <summary>
    /// Delegate used for refreshing views
    /// </summary>
    /// <param name="sender">Reference to sender object</param>
    /// <param name="e">event argument continaing args for refresh</param>
    public delegate void RefreshModuleEventHandler(object sender, RefreshModuleEventArgs e);

    /// <summary>
    /// Depth of a render pass
    /// </summary>
    public enum RenderEnum
    {
        /// <summary>
        /// Values are set explicitly, so stored or cast integers keep their meaning if members are
        /// reordered.
        /// </summary>
        Deep = 0,
        Shallow = 1
    }

    /// <summary>
    /// Delegate used for rendering views
    /// </summary>
    /// <param name="sender">Reference to sender object</param>
    /// <param name="e">event argument containing args for render</param>
    public delegate void RenderModuleEventHandler(object sender, RenderModuleEventArgs e);
}
