/*
 * Holds one shared string value in a static field, which any code may reassign.
 */
namespace MITEVEX.Engine.Exchanges.Binance
{
    public static class BinanceStatics
    {
        public static string DummyCurrencyConverterSymbolSW = "dummySymbolSW";
    }
}
