/*
 * Backtesting currency converter that adds nothing of its own; it passes the Bob and service
 * package straight to ExchangeCurrencyConverter.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.BacktestingExchange
{
	public class BacktestingCurrencyConverter : ExchangeCurrencyConverter
	{
		public BacktestingCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage)
			: base(bob, exchangeServicePackage)
		{
		}
	}
}
