/*
 * Watches for sudden jumps in the oracle timestamp delta between consecutive heartbeats, and
 * subscribes only when the diagnostic tool reports running on Parallels. A forward jump of more
 * than 10 s unloads keys, the currency converter and bobs, warns the user, and shows a control
 * that waits for the clock to sync. A later backward jump of more than 10 s, while waiting,
 * re-enables reloading. The _waitingForParallelsTimeSync flag keeps the two paths paired.
 */
using System;
using System.Threading.Tasks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
namespace MITEVEX.Engine.Time
{
    public class ParallelsMonitor
    {
        readonly ILogger _logger;
        readonly Heart _heart;
        readonly TheCurrencyConverter _theCurrencyConverter;
        readonly SubWay _subWay;
        readonly EngineRequiredUserInterface _engineRequiredUserInterface;
        TimeDataDTO _oracleTime;
        TimeDataDTO _oracleTimeAtLastTimeSync;
        bool _waitingForParallelsTimeSync;

        public ParallelsMonitor(ILogger logger, Heart heart, SubWay subWay, TheCurrencyConverter theCurrencyConverter, DiagnosticTool diagnosticTool, EngineRequiredUserInterface engineRequiredUserInterface)
        {
            _logger = logger;
            _heart = heart;
            _theCurrencyConverter = theCurrencyConverter;
            _subWay = subWay;
            _engineRequiredUserInterface = engineRequiredUserInterface;

            if (diagnosticTool.RunningOnParallels())
                _heart.SubscribeToHeartbeatTick(SWSubscribeType.Subscribe, Heart_OnHeartbeatTick);
        }

        async Task Heart_OnHeartbeatTick(HeartbeatTick e)
        {
            try
            {
                var oldTime = _oracleTime;
                // The stored reading is replaced before any check, so each diff compares only
                // consecutive ticks. A slow drift never trips either branch, and the first tick
                // just seeds the value.
                _oracleTime = e.OracleTime.OracleTime;

                if (oldTime == null)
                    return;

                var diffInMs = _oracleTime.TimestampDeltaMilliseconds - oldTime.TimestampDeltaMilliseconds;

                if (diffInMs > 10000)
                {
                    if (_waitingForParallelsTimeSync)
                        return;

                    // Example: the previous delta is 500 and the new one is 15000, so the diff is
                    // 14500 (more than 10000) and |15000| is more than 10000, so the unload goes
                    // ahead. A new delta of 9000 would return here.
                    if (Math.Abs(_oracleTime.TimestampDeltaMilliseconds) <= 10000)
                        return;

                    // Suppresses a second trigger within 2 minutes of server time after the last
                    // one, and is skipped when either server time is null.
                    if (_oracleTimeAtLastTimeSync != null && _oracleTimeAtLastTimeSync.ServerTimeUTC != null && _oracleTime.ServerTimeUTC != null &&
                        _oracleTimeAtLastTimeSync.ServerTimeUTC.Value.AddMinutes(2) > _oracleTime.ServerTimeUTC.Value)
                        return;

                    _waitingForParallelsTimeSync = true;
                    _oracleTimeAtLastTimeSync = _oracleTime;

                    await _subWay.SetLastLoadedKeysToOpenAccounts();
                    await _subWay.UnloadAllKeys();
                    _theCurrencyConverter.Dispose();
                    _subWay.UnloadAllBobs();
                    await _logger.Warn($"Sandwich is running on Parallels and the clock time in Parallels is incorrect. Your accounts have unloaded from the app. This happens right after your Mac wakes up from sleep. To prevent this from happening in future, close Sandwich before you sleep your Mac. Sandwich now needs to wait for Parallels to sync the time before you can reload your accounts.");
                    await _engineRequiredUserInterface.ShowParallelsAfterSleepControl();
                }

                else if (diffInMs < -10000)
                {
                    if (!_waitingForParallelsTimeSync)
                        return;

                    // Example: while waiting, the delta falls from 15000 to 300, so the diff is
                    // -14700 and |300| ≤ 20000, so reload is allowed. A delta still above 20000
                    // keeps waiting.
                    if (Math.Abs(_oracleTime.TimestampDeltaMilliseconds) > 20000)
                        return;

                    await _logger.Warn($"Sandwich is running on Parallels and has picked up that the clock time has synced. You can now reload your accounts.");
                    await _engineRequiredUserInterface.AllowReloadOnParallelsAfterSleepControl();
                    _waitingForParallelsTimeSync = false;


                }
            }
            catch (Exception e1)
            {
                await _logger.Error(e1, "Heart_OnHeartbeatTick");
            }
        }
    }
}
