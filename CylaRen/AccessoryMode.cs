/*
 * Four accessory modes numbered from zero, so Off is the default.
 */
namespace CylaRen
{
    public enum AccessoryMode
    {
        Off,
        On,
        Auto,
        Manual,
    }
}
