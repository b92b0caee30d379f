namespace CaldaRen.Dxf
{
    /// <summary>
    /// The data of a subclass marker (group code 100) inside an entity: its own values and
    /// unknown pairs, sorted by the same ProcessUnknowns as the entity.
    /// </summary>
    public class DXFSubClass : DxfEntity
    {
    }
}
