/// <summary>
/// One shared static map from string keys to integer indexes, null until assigned.
/// </summary>
internal sealed class KeyIndexCache
{
	internal static System.Collections.Generic.Dictionary<string, int> KeyIndexes;
}
