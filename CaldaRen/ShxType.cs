/*
 * Shapes, UniFont and BigFont kinds, with zero meaning Unknown and serving as the default.
 */
namespace CaldaRen
{
  public enum ShxType
  {
    Unknown = 0,
    Shapes = 1,
    UniFont = 2,
    BigFont = 3
  }
}
