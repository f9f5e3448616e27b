/*
 * Wraps an ExchangeError so it can be thrown; Message and ToString both read from that error, so
 * ToString no longer includes the default type name and stack trace.
 */
using MITEVEX.Models.Logging;

namespace MITEVEX.Models.EngineModels
{
    public class ExchangeException : Exception
    {
        public ExchangeError ExchangeError { get; private set; }
        public ExchangeException(ExchangeError exchangeError)
        {
            ExchangeError = exchangeError;
        }
        public override string ToString()
        {
            return ExchangeError.ToString();
        }

        public override string Message => ExchangeError.ExchangeErrorMessage;
    }
}
