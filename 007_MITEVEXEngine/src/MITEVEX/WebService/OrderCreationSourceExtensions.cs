namespace MITEVEX.WebService.Models;

public static class OrderCreationSourceExtensions
{
	/// <summary>
	/// True when the source carries at least one of the flags.
	/// </summary>
	public static bool HasAny(this OrderCreationSource source, IEnumerable<OrderCreationSource> flags)
	{
		return flags.Any(flag => (source & flag) != 0);
	}
}
