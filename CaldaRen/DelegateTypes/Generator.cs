/*
 * Delegate for a parameterless function that returns a value of T.
 */
namespace CaldaRen.DelegateTypes
{
    public delegate T Generator<T>();
}
