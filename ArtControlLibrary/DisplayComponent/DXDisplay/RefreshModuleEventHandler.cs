/*
 * Delegate type for handlers of a module-refresh event carrying RefreshModuleEventArgs.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public delegate void RefreshModuleEventHandler(object sender, RefreshModuleEventArgs e);
}
