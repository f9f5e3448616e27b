/*
 * Lifecycle stages of a currency converter, running from uninitialised through initialised to
 * disposed.
 */
namespace  MITEVEX.Engine.Exchanges.CurrencyConverters
{
	public enum CurrencyConverterState
	{
		Uninitialised,
		Initialising,
		Initialised,
		Disposing,
		Disposed
	}
}
