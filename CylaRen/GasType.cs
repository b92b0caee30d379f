/*
 * Gas choices numbered from zero, with NoGas as the default value.
 */
namespace CylaRen
{
    public enum GasType
    {
        NoGas,
        Oxygen,
        Methane,
        H35,
        H5,
        Air,
        Nitrogen,
        Argon,
        F5,
    }
}
