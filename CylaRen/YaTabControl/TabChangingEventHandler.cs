/*
 * Handler signature taking the sender and TabChangingEventArgs for tab-changing notifications.
 */
namespace CylaRen.YaTabControl
{
    public delegate void TabChangingEventHandler(object sender, TabChangingEventArgs tcea);
}
