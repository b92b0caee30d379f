/*
 * Text settings: height, rotation, width factor, oblique, four integer layout codes, a second
 * point, a 64-bit style id and a hollow flag.
 */
using System;

namespace CaldaRen
{
  public struct TEXTPRM
  {
    public double Height;
    public double RotAngle;
    public double WidthFactor;
    public double Oblique;
    public int GenerationFlag;
    public int Justification;
    public int VertAlignment;
    public int Alignment;
    public double SecondX;
    public double SecondY;
    public Int64 idStyle;
    public bool bHollow;
  }
}
