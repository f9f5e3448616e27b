using MITEVEX.Engine.Utilities;

namespace MITEVEX.Engine.Exchanges.Zapper;

internal static class ZapperCollectionExtensions
{
	/// <summary>
	/// A new dictionary with the entries of both; on a shared key the second one's value is kept.
	/// </summary>
	internal static SWConcDictionary<TKey, TValue> Merge<TKey, TValue>(this SWConcDictionary<TKey, TValue> first, SWConcDictionary<TKey, TValue> second)
	{
		var merged = new SWConcDictionary<TKey, TValue>();
		foreach (var kvp in first)
		{
			merged[kvp.Key] = kvp.Value;
		}
		foreach (var kvp in second)
		{
			merged[kvp.Key] = kvp.Value;
		}
		return merged;
	}
}
