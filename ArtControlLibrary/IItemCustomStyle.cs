/*
 * Lets an item hand out its ItemCustomStyle; TemplateMapItemWithStyle implements it explicitly.
 */
namespace ArtControlLibrary
{
    public interface IItemCustomStyle
    {
        ItemCustomStyle GetItemStyle();
    }
}
