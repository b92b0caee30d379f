/*
 * Single-byte, double-byte and Unicode kinds numbered from one, so default zero matches none.
 */
namespace CaldaRen
{
  public enum ECharSet
  {
    SBCS = 1,
    DBCS = 2,
    Unicode = 3,
  }
}
