/*
 * Generic delegate combining two inputs into one result; inputs contravariant, result covariant.
 */
namespace CaldaRen.DelegateTypes
{
    public delegate C TwoToOne<in A, in B, out C>(A value1, B value2);
}
