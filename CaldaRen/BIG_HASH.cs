/*
 * Plain value record pairing a 16-bit code and length with a 32-bit offset.
 */
using System;

namespace CaldaRen
{
  [CLSCompliant(false)]
  public struct BIG_HASH
  {
    public ushort Code;
    public ushort Len;
    public uint Offset;
  }
}
