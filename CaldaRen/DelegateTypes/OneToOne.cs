/*
 * Single-argument mapping delegates: an untyped object form and a generic form with contravariant
 * input and covariant result.
 */
using System;

namespace CaldaRen.DelegateTypes
{
    public delegate Object OneToOne(Object value);
    public delegate B OneToOne<in A, out B>(A value);
  
}
