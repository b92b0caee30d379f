/*
 * Mutable pair of 16-bit x and y values, copied by value.
 */
namespace CaldaRen
{
    public struct CHARVER
    {
        public short x;
        public short y;
    }
}
