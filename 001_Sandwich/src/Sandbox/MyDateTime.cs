/*
 * Keeps an estimate of a remote server's UTC time. A one-shot timer fetches a base time from the
 * helper, and a stopwatch restarted at that moment adds the time passed since. Each poll
 * reschedules the timer 5 seconds after it finishes, whether it succeeded or failed, so polls
 * never overlap. Until a fetch succeeds, readers get default(DateTime).
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Time;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text.Json;
using System.Threading;

namespace Sandwich.Sandbox
{
    public class MyDateTime
    {
        private System.Threading.Timer _timer;
        private static MyDateTime _instance;
        private TimeData _baseOracleTime;

        public static MyDateTime Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MyDateTime();
                    
                }
                return _instance;
            }
        }

        private Stopwatch _stopwatch = new Stopwatch();

        private MyDateTime()
        {
            // Due time 0 fires the first fetch at once. The Infinite period makes the timer
            // one-shot, so repeats come only from the finally block below.
            _timer = new System.Threading.Timer(UpdateBaseOracleTime, null, 0, Timeout.Infinite);

        }

        private async void UpdateBaseOracleTime(object state)
        {
            try
            {
                var sw = await _timeHelper.GetSWOracleTime();
                if (sw.OracleTime.ServerTimeUTC != null)
                {
                    // The base and the stopwatch are replaced together, so GetOracleTime always
                    // measures from this fetch.
                    _baseOracleTime = sw.OracleTime;
                    _stopwatch.Restart();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "UpdateBaseOracleTime");
            }
            finally
            {
                _timer?.Change(5000, Timeout.Infinite);
            }
        }

        public DateTime GetOracleTime()
        {
            if(_baseOracleTime== null)
                return default(DateTime);
            // For example, a base of 10:00:00.000 with 2.5 s elapsed on the stopwatch returns
            // 10:00:02.500.
            return _baseOracleTime.ServerTimeUTC.Value
                .AddTicks(_stopwatch.Elapsed.Ticks);
        }

        public static DateTime Now
        {
            get
            {
                return Instance.GetOracleTime();
            }
        }

        private static TimeHelper _timeHelper=new TimeHelper();

        public static TimeData LastBaseUpdate()
        {
            return Instance._baseOracleTime;
        }
    }
}
