/*
 * Adds nothing of its own to the shared exchange currency converter. Construction just passes the
 * Bob and the service package to the base class.
 */
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.Exchanges.VALR;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.VALR
{
	public class VALRCurrencyConverter : ExchangeCurrencyConverter
	{
		public VALRCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
		{
		}
	}
}
