/*
 * Provides a process-wide "now" that prefers the oracle-corrected time from TimeHelper.
 */
using System;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.Time
{
    public class SWDateTime
    {
        static TimeHelper _timeHelper;

        /// <summary>
        /// The instance constructor only sets the shared static helper, so each new instance
        /// replaces it. Until one is constructed, both properties return the system clock.
        /// </summary>
        public SWDateTime(TimeHelper timeHelper)
        {
            _timeHelper = timeHelper;
        }


        public static DateTime UTCNow
        {
            get
            {
                if (_timeHelper != null)
                    return _timeHelper.OracleTimeUtcNow;
                else
                    return DateTime.UtcNow;
            }
        }
        public static DateTime Now
        {
            get
            {
                if (_timeHelper != null)
                    return _timeHelper.OracleTimeNow;
                else
                    return DateTime.Now;
            }
        }
    }
}
