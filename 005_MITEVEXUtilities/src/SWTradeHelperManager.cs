/*
 * Pools SWTradeHelper objects so a caller can borrow one for an instrument, hand it back, and have
 * it reused by a later caller with the same exchange name, site and symbol. GetHelper takes a
 * matching returned helper or builds a new one and records it as active. ReturnHelper removes it
 * from the active list and then disposes it, drops it, or timestamps it and parks it for reuse. A
 * one-shot timer, started by the first GetHelper call and re-armed after each run, disposes at
 * most one expired parked helper per run. The lists, the timer creation and the dependencies are
 * all static, and the dependencies stay null until an instance has been constructed.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using System.Text;

namespace MITEVEX.Utilities
{
    public class SWTradeHelperManager
    {
        #region Properties

        /// <summary>
        /// Null until the first GetHelper call; it has no period and is re-armed only in the
        /// callback's finally, so runs never overlap.
        /// </summary>
        static Timer _helperTimer = null;
        /// <summary>
        /// Helpers handed out by GetHelper and not yet passed to ReturnHelper or
        /// RemoveHelperFromListImmediately.
        /// </summary>
        static List<SWTradeHelper> _activeHelpers = new List<SWTradeHelper>();
        /// <summary>
        /// Helpers parked for reuse, each stamped with ReturnTimeStampUTC when ReturnHelper added
        /// it.
        /// </summary>
        static List<SWTradeHelper> _returnedHelpers = new List<SWTradeHelper>();
        /// <summary>
        /// The initial count of 1 makes this a mutual-exclusion lock over both lists; SemaphoreSlim
        /// is not reentrant, so code holding it must not wait on it again.
        /// </summary>
        internal static SemaphoreSlim SWTradeHelperManagerSemaphore = new SemaphoreSlim(1); // Only one client at a time


        /// <summary>
        /// Every instance writes the same statics, so the most recently constructed manager's
        /// dependencies are used for all later helpers and logging.
        /// </summary>
        private static IClock _clock;
        private static MITEVEX.Models.Interfaces.ILogger _logger;
        private static ITheCurrencyConverter _theCurrencyConverter;
        private static IEngineSettingsService _engineSettingsService;
        private static ISubWay _subway;
        private static OnlineMonitor _onlineMonitor;
        /// <summary>
        /// The sweep runs every ten seconds and disposes one helper per run, so a parked helper can
        /// outlive this by a good margin.
        /// </summary>
        private static int _aliveTime = 5; // How many seconds should a helper be kept before it is disposed


        #endregion Properties

        #region Constructor
        public SWTradeHelperManager(IClock dateTime, MITEVEX.Models.Interfaces.ILogger logger, ITheCurrencyConverter theCurrencyConverter, IEngineSettingsService engineSettingsService, 
            ISubWay subway, OnlineMonitor onlineMonitor)
        {
            _clock = dateTime;
            _logger = logger;
            _theCurrencyConverter = theCurrencyConverter;
            _engineSettingsService = engineSettingsService;
            _subway = subway;
            _onlineMonitor = onlineMonitor;
        }
    #endregion Constructor

    #region Public Client Methods
    /// <summary>
    /// callerName is filled by the compiler with the calling member's name and stored on the
    /// helper.
    /// </summary>
    public static async Task<SWTradeHelper> GetHelper(AccountInstrumentDTO instrument, [System.Runtime.CompilerServices.CallerMemberName] string callerName = "")
        {
            try
            {
                await SWTradeHelperManagerSemaphore.WaitAsync();
                // If we have not already started a helper timer, start it the first time this method is called.
                if (_helperTimer == null)
                {
                    _helperTimer = new Timer(_helperTimer_Callback);
                    // Fires once after 10 seconds; the callback re-arms it when it finishes.
                    _helperTimer.Change(10000, Timeout.Infinite);
                }

                // A returned helper is reused only when the exchange name, site and MITEVEX
                // symbol all match. The first match is taken.
                SWTradeHelper helper = _returnedHelpers.FirstOrDefault(x => x.Instrument.ExchangeName == instrument.ExchangeName && x.Instrument.ExchangeSite == instrument.ExchangeSite && x.Instrument.SymbolSW == instrument.SymbolSW);

                if (helper != null)
                {
                    // If there is already a returned helper for this instrument, return it for re-use instead of a new one being created. 
                    _returnedHelpers.Remove(helper);
                }
                else
                {
                    // No returned helper is available, so create a new one.
                    helper = new SWTradeHelper(_logger, _theCurrencyConverter, _engineSettingsService, _subway, _onlineMonitor, instrument);

                }
                // Resets the flag on a reused helper so it reads as in use again.
                helper.Returned = false;
                helper.CallerName = callerName;
                _activeHelpers.Add(helper);
                return helper;
            }
            finally
            {
                SWTradeHelperManagerSemaphore.Release();
            }
        }

        /// <summary>
        /// Exceptions cannot escape an async void method to a caller, so every failure is caught
        /// here and the timer is re-armed in the outer finally.
        /// </summary>
        private static async void _helperTimer_Callback(object state)
        {
            try
            {
                try
                {
                    try
                    {
                        await SWTradeHelperManagerSemaphore.WaitAsync();

                        if (_returnedHelpers.Count > 0)
                        {
                            // Check for any objects that need to be disposed because their TTL has expired
                            DateTime? oldestTimeStamp = _returnedHelpers.Min(x => x.ReturnTimeStampUTC);
                            SWTradeHelper helper = null;

                            if (oldestTimeStamp == null)
                            {
                                helper = _returnedHelpers[0]; // This catches old dead helpers that have never been returned for some reason.
                            }
                            else
                            {
                                // Returned at 12:00:00 and checked at 12:00:06 gives 6 > 5, so the
                                // helper expires; at exactly 5 seconds it does not.
                                if ((_clock.UTCNow - oldestTimeStamp.Value).TotalSeconds > _aliveTime)
                                {
                                    // Several helpers may share the oldest timestamp; only the
                                    // first is handled in this run.
                                    helper = _returnedHelpers.FirstOrDefault(x => x.ReturnTimeStampUTC == oldestTimeStamp);
                                }
                            }

                            if (helper != null)
                            {
                                // We don't want to dispose of a helper until it has returned with a complete Instrument object. It may not have returned if
                                // Traders were removed, this is because no Trader may have initialised it, so it would never return with an Instrument object.
                                if ((helper.InitialisedCalled && helper.Initialised) || (helper.InitialisedCalled && helper.InitialisationError) || !helper.InitialisedCalled)
                                {
                                    _returnedHelpers.Remove(helper);
                                    await helper.Dispose();
                                }
                            }
                        }
                    }
                    finally
                    {
                        SWTradeHelperManagerSemaphore?.Release();
                    }
                }

                catch (Exception ex)
                {
                    // A failure while logging is swallowed too, because an exception escaping an
                    // async void method is raised on the thread pool.
                    try
                    {
                        await _logger.Error(ex, "_helperTimer_Callback");
                        return;
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }
            finally
            {
                _helperTimer?.Change(10000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// A null helper is ignored; with disposeImmediately set, an initialised helper is disposed
        /// instead of parked.
        /// </summary>
        public static async Task ReturnHelper(SWTradeHelper helper, bool disposeImmediately = false)
        {
            if (helper == null)
                return;

            // A helper never initialised is only marked returned and dropped from the active list;
            // it is neither parked nor disposed, and its events are not cleared.
            if (helper.InitialisedCalled == false)
            {
                await SWTradeHelperManagerSemaphore.WaitAsync();
                try
                {
                    helper.Returned = true;
                    _activeHelpers.Remove(helper);
                }
                finally
                {
                    SWTradeHelperManagerSemaphore.Release();
                }
                return;
            }
            try
            {
                await SWTradeHelperManagerSemaphore.WaitAsync();

                // Detaches the previous borrower's handlers before the helper can be disposed or
                // handed to another caller.
                helper.ClearAllEvents();
                _activeHelpers.Remove(helper);
                if (disposeImmediately)
                {
                    await helper.Dispose();
                    return;
                }

                // If Initialise returned an error or Initialised false, then don't bother wasting resources returning the object.
                if (helper.InitialisedCalled)
                { 
                    // A helper whose initialisation failed or is still false is disposed rather
                    // than parked.
                    if (helper.InitialisationError || helper.Initialised == false)
                    {
                        await helper.Dispose();
                        return;
                    }
                }

                // Returning the same helper twice leaves its first timestamp and position
                // unchanged.
                if (!_returnedHelpers.Contains(helper))
                {
                    helper.ReturnTimeStampUTC = _clock.UTCNow;
                    helper.Returned = true;
                    _returnedHelpers.Add(helper);
                }
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, "ReturnHelper");
            }
            finally
            {
                SWTradeHelperManagerSemaphore.Release();
            }
        }

        #endregion Public Client Methods
        #region Testing Methods
        /// <summary>
        /// Returns a copy so the caller can enumerate it while the pool keeps changing.
        /// </summary>
        public static List<SWTradeHelper> GetActiveHelpers()
        {
            return _activeHelpers.ToList();
        }
        public static List<SWTradeHelper> GetReturnedHelpers()
        {
            return _returnedHelpers.ToList();
        }


        /// <summary>
        /// Runs synchronously and returns a completed task; each helper's report failure is written
        /// inline so the rest of the report still follows.
        /// </summary>
        public static Task DiagnoseTradeHelpers(StringBuilder sb)
        {
            List<SWTradeHelper> list = GetReturnedHelpers();

            sb.AppendLine($"There are {list.Count} returned TradeHelpers.");
            foreach (SWTradeHelper helper in list)
            {
                try
                {
                    sb.AppendLine(helper.ReportDiagnostics());
                }
                catch (Exception exe)
                {
                    sb.AppendLine($"helper.ReportDiagnostics() threw and exception {exe.Message}");
                }
            }
            // Taken after the returned helpers were listed, so a helper that moved in between may
            // appear in both lists or in neither.
            list = GetActiveHelpers();
            sb.AppendLine($"There are {list.Count} active TradeHelpers.");
            foreach (SWTradeHelper helper in list)
            {
                try
                {
                    sb.AppendLine(helper.ReportDiagnostics());
                }
                catch (Exception exe)
                {
                    sb.AppendLine($"helper.ReportDiagnostics() threw and exception {exe.Message}");
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Removes the helper from the active list only, without taking the semaphore, disposing it
        /// or setting Returned.
        /// </summary>
        internal static void RemoveHelperFromListImmediately(SWTradeHelper sWTradeHelper)
        {
            _activeHelpers.Remove(sWTradeHelper);
        }
        #endregion
    }
}
