namespace CaldaRen.Barcode
{
    /// <summary>
    /// Base of the check-digit calculators of a symbology (FactoryChecksum).
    /// </summary>
    public abstract class Checksum
    {
    }
}
