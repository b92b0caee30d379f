namespace CydeDor.ParametricShapes
{
	/// <summary>
	/// The reader of the library's hidden strings, missing from the source. The strings stay
	/// hidden: each lookup returns its id as text.
	/// </summary>
	internal static class a
	{
		internal static string aw(int id)
		{
			return id.ToString();
		}
	}
}
