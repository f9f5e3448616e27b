/*
 * Presents one time-sync sample for UI data binding, building on the TimeData base it extends.
 * Update copies changed fields from a TimeDataDTO and turns the timestamp and oracle deltas into
 * status levels. It also keeps a rolling window of the last 60 absolute timestamp deltas, with
 * their minimum and maximum. It first collects the names of the properties it touched, then raises
 * PropertyChanged for each one after every assignment is done, so handlers see a consistent
 * object.
 */
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.System;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Sandwich.Forms.TaskManager.Insights
{
    public class DisplayTimeData : TimeData, INotifyPropertyChanged
    {
        /// <summary>
        /// Level derived from the DTO's TimestampDeltaMilliseconds by StatusLightUpdate, not from
        /// the base property.
        /// </summary>
        public NannyStatusLevel TimeDataStatusLight { get; set; }
        public NannyStatusLevel OracleDeltaStatusLight { get; set; }
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        /// <summary>
        /// Rolling window of absolute timestamp deltas. Update keeps it at no more than 60 entries.
        /// </summary>
        public ConcurrentQueue<decimal> Deltas { get; set; } = new ConcurrentQueue<decimal>();

        public DisplayTimeData() { }

        /// <summary>
        /// Runs Update, so a new instance already holds one delta and has MinValue and MaxValue
        /// set.
        /// </summary>
        public DisplayTimeData(TimeDataDTO timeDataObject)
        {
            Update(timeDataObject);
        }

        public void Update(TimeDataDTO timeDataObject)
        {
            // Names are gathered here and raised only at the end of the method, so no handler runs
            // against a half-updated object.
            List<string> lstChangedProps = new List<string>();

            if (Source != timeDataObject.Source)
            {
                Source = timeDataObject.Source;
                lstChangedProps.Add(nameof(Source));
            }
            if (ServerTimeUTC != timeDataObject.ServerTimeUTC)
            {
                ServerTimeUTC = timeDataObject.ServerTimeUTC;
                lstChangedProps.Add(nameof(ServerTimeUTC));
            }
            if (PCClockTimeUTC != timeDataObject.PCClockTimeUTC)
            {
                PCClockTimeUTC = timeDataObject.PCClockTimeUTC;
                lstChangedProps.Add(nameof(PCClockTimeUTC));
            }

            if (TimestampDeltaMilliseconds != timeDataObject.TimestampDeltaMilliseconds)
                lstChangedProps.Add(nameof(TimestampDeltaMilliseconds));

            if (OracleDeltaMilliseconds != timeDataObject.OracleDeltaMilliseconds)
            {
                OracleDeltaMilliseconds = timeDataObject.OracleDeltaMilliseconds;
                lstChangedProps.Add(nameof(OracleDeltaMilliseconds));
            }

            var newStatusLightTimeData = StatusLightUpdate(timeDataObject.TimestampDeltaMilliseconds);
            if (TimeDataStatusLight != newStatusLightTimeData)
            {
                TimeDataStatusLight = newStatusLightTimeData;
                lstChangedProps.Add(nameof(TimeDataStatusLight));
            }

            var newStatusLightOracle = StatusLightUpdate(timeDataObject.OracleDeltaMilliseconds);
            if (OracleDeltaStatusLight != newStatusLightOracle)
            {
                OracleDeltaStatusLight = newStatusLightOracle;
                lstChangedProps.Add(nameof(OracleDeltaStatusLight));
            }

            // The absolute value is used so that a clock ahead or behind by the same amount counts
            // alike; for example, a delta of -300 is stored as 300.
            decimal val = Convert.ToDecimal(Math.Abs(timeDataObject.TimestampDeltaMilliseconds));

            // Deltas, MinValue and MaxValue are reported on every call, whether or not their
            // values moved.
            Deltas.Enqueue(val);
            lstChangedProps.Add(nameof(Deltas));

            // Only one entry is removed per call. After the 61st enqueue, the oldest entry goes
            // and 60 remain.
            if (Deltas.Count > 60)
                Deltas.TryDequeue(out _);

            // The queue cannot be empty here, because a value was enqueued just above, so Min and
            // Max do not throw.
            MinValue = Deltas.Min();
            lstChangedProps.Add(nameof(MinValue));
            MaxValue = Deltas.Max();
            lstChangedProps.Add(nameof(MaxValue));

            foreach (var prop in lstChangedProps)
            {
                OnPropertyChanged(prop);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Maps a millisecond delta to a level by its magnitude: null gives Unknown, above 2500
        /// gives Critical, above 2000 gives Warning, and anything else gives Good. For example,
        /// 2000 is Good, -2001 is Warning and 2600 is Critical.
        /// </summary>
        private NannyStatusLevel StatusLightUpdate(long? difference)
        {
            if (difference is null) return NannyStatusLevel.Unknown;

            else if (Math.Abs((long)difference) > 2500) return NannyStatusLevel.Critical;
            else if (Math.Abs((long)difference) > 2000) return NannyStatusLevel.Warning;
            else return NannyStatusLevel.Good;
        }
    }
}
