namespace CaldaRen.DelegateTypes
{
	// Defines a generic delegate type, capable of taking any function without input parameters and returning the type T.
	public delegate T Generator<T>();

	// Defines a delegate type, capable of taking any function with one object input variable and returning any object.
	public delegate object OneToOne(object value);

	// Defines a generic delegate type, capable of taking any function with one input parameter the type A and returning the type B.
	public delegate B OneToOne<A, B>(A value);

	// Defines a generic delegate type, capable of taking any function with two input parameters of the types A and B and returning the type C.
	public delegate C TwoToOne<A, B, C>(A value1, B value2);
}
