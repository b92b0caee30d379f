namespace DataTools
{
	/// <summary>
	/// The numbered table of the texts StrategyMethods shows (messages and template names). The
	/// texts are hidden in this build: an entry reads as its number.
	/// </summary>
	public static class Language
	{
		public static string get_Item(int index)
		{
			return index.ToString();
		}
	}
}
