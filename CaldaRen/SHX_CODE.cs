/*
 * Code and length pair; unsigned public fields are not CLS-compliant, which the attribute
 * declares.
 */
using System;

namespace CaldaRen
{
  [CLSCompliant(false)]
  public struct SHX_CODE
  {
    public ushort Code;
    public ushort Len;
  }
}
