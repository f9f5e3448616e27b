/*
 * Gate.io currency converter that adds no behaviour of its own: its constructor passes both
 * arguments straight to the ExchangeCurrencyConverter base.
 */
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.ServicePackages;


namespace MITEVEX.Engine.Exchanges.GateIO
{
    internal class GateIOCurrencyConverter : ExchangeCurrencyConverter
    {


        public GateIOCurrencyConverter(Bob bob, ExchangeServicePackage exchangeServicePackage) : base(bob, exchangeServicePackage)
        {
     

        }
 
    }



}
