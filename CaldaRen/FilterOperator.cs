/*
 * Each value equals its symbol's character code, so a char cast gives the symbol; default zero
 * matches no member.
 */
namespace CaldaRen
{
  public enum FilterOperator
  {
    EqualTo = 61, // '='
    LessThan = 60, // '<'
    GreaterThan = 62, // '>'
    None = 32, // ' '
    Not = 33, // '!'
  }
}
