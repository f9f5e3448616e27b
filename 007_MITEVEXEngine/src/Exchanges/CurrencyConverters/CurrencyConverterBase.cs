/*
 * Base for currency converters that holds the logger, the exchange service package and a lifecycle
 * state that subclasses set, so callers can gate work on initialisation. EnsureInitialised runs
 * the subclass's Init when uninitialised, waits for an initialisation already in progress, and
 * refuses when disposing or disposed. Dispose empties the two message dictionaries.
 */
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Collections.Concurrent;

namespace MITEVEX.Engine.Exchanges.CurrencyConverters;

public abstract class CurrencyConverterBase : IDisposable
{
    protected MITEVEX.Models.Interfaces.ILogger _logger;
    protected ExchangeServicePackage _exchangeServicePackage;
    public CurrencyConverterState CurrencyConverterState { get; protected set; }

    private MITEVEX.Engine.Utilities.SWConcDictionary<string, bool> _loggedWarningMessages = new MITEVEX.Engine.Utilities.SWConcDictionary<string, bool>();
    private MITEVEX.Engine.Utilities.SWConcDictionary<string, bool> _loggedDebuggingMessages = new MITEVEX.Engine.Utilities.SWConcDictionary<string, bool>();

    protected CurrencyConverterBase()
    {

    }

    public abstract Task Init();

    protected virtual string DefaultCurrency { get { return "BTC"; } }

    public virtual void Dispose()
    {
        _loggedDebuggingMessages.Clear();
        _loggedWarningMessages.Clear();
    }

    /// <summary>
    /// Returns false when the converter cannot be used, either because it is disposing or disposed,
    /// or because initialisation did not finish in time.
    /// </summary>
    protected async Task<bool> EnsureInitialised()
    {
        switch (CurrencyConverterState)
        {
            case CurrencyConverterState.Initialised:
                return true;
            case CurrencyConverterState.Uninitialised:
                // The state is not rechecked after Init, so this returns true whatever state Init
                // leaves behind.
                await Init();
                return true;
            case CurrencyConverterState.Initialising:

                // 200 polls at 100 ms each give a wait of about 20 seconds before the method gives
                // up and returns false.
                var timeOut = 200;
                for (int I = 0; I < timeOut; I++)
                {
                    await Task.Delay(100);
                    if (CurrencyConverterState == CurrencyConverterState.Initialised)
                    {
                        return true;
                    }
                }
                if (CurrencyConverterState == CurrencyConverterState.Initialised)
                {
                    return true;
                }

                return false;

            case CurrencyConverterState.Disposing:
            case CurrencyConverterState.Disposed:
                return false;
            default:
                return false;
        }
    }

}
