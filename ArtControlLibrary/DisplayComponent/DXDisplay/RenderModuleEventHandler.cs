/*
 * Delegate type for handlers of a module-render event carrying RenderModuleEventArgs.
 */
namespace ArtControlLibrary.DisplayComponent.DXDisplay
{
    public delegate void RenderModuleEventHandler(object sender, RenderModuleEventArgs e);
}
