/*
 * Holds one performance metric's readings and their summary for display, and raises
 * PropertyChanged so bound views refresh. The constructor turns nullable readings into decimals,
 * derives the last, max, min and average values rounded to two places, and formats the receive
 * time. Each property setter raises the event only when the new value differs from the stored one.
 * UsageValue is not set by the constructor and stays null until assigned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using MITEVEX.Models.DTO.System;
using System.Linq;

namespace Sandwich.Forms.TaskManager.Insights
{
    public class PerformanceMetricData : INotifyPropertyChanged
    {
        // Backing fields
        private string _performanceMetric;
        private string _usageValue;
        private decimal _maxValue;
        private decimal _minValue;
        private decimal _avgValue;
        private List<decimal> _values;
        private decimal _lastValue;
        private string _timeReceived;
        private NannyStatusLevel _performanceStatus;


        /// <summary>
        /// As in every setter below, assigning an equal value (strings compare by content) raises
        /// no event.
        /// </summary>
        public string PerformanceMetric
        {
            get => _performanceMetric;
            set
            {
                if (_performanceMetric != value)
                {
                    _performanceMetric = value;
                    OnPropertyChanged(nameof(PerformanceMetric));
                }
            }
        }

        public string UsageValue
        {
            get => _usageValue;
            set
            {
                if (_usageValue != value)
                {
                    _usageValue = value;
                    OnPropertyChanged(nameof(UsageValue));
                }
            }
        }

        public decimal MaxValue
        {
            get => _maxValue;
            set
            {
                if (_maxValue != value)
                {
                    _maxValue = value;
                    OnPropertyChanged(nameof(MaxValue));
                }
            }
        }

        public decimal MinValue
        {
            get => _minValue;
            set
            {
                if (_minValue != value)
                {
                    _minValue = value;
                    OnPropertyChanged(nameof(MinValue));
                }
            }
        }

        public decimal AvgValue
        {
            get => _avgValue;
            set
            {
                if (_avgValue != value)
                {
                    _avgValue = value;
                    OnPropertyChanged(nameof(AvgValue));
                }
            }
        }

        public decimal LastValue
        {
            get => _lastValue;
            set
            {
                if (_lastValue != value)
                {
                    _lastValue = value;
                    OnPropertyChanged(nameof(LastValue));
                }
            }
        }

        /// <summary>
        /// The check compares list references, so adding to the current list in place raises no
        /// notification; only assigning a different list does.
        /// </summary>
        public List<decimal> Values
        {
            get => _values;
            set
            {
                if (_values != value)
                {
                    _values = value;
                    OnPropertyChanged(nameof(Values));
                }
            }
        }

        public string TimeReceived
        {
            get => _timeReceived;
            set
            {
                if (_timeReceived != value)
                {
                    _timeReceived = value;
                    OnPropertyChanged(nameof(TimeReceived));
                }
            }
        }

        public NannyStatusLevel PerformanceStatus
        {
            get => _performanceStatus;
            set
            {
                if (_performanceStatus != value)
                {
                    _performanceStatus = value;
                    OnPropertyChanged(nameof(PerformanceStatus));
                }
            }

        }
        /// <summary>
        /// Unlike the other properties this raises no PropertyChanged, so a bound view will not see
        /// later changes to it.
        /// </summary>
        public decimal? UnstableThreshold { get; set; }

        public PerformanceMetricData(string performanceMetric, List<decimal?> values, DateTime timeReceived, NannyStatusLevel status, decimal? unstableThreshold)
        {
            PerformanceMetric = performanceMetric;
            // Null readings become 0, so [5, null, 3] gives [5, 0, 3] with Min 0 and Avg 2.67 (8 /
            // 3 rounded); a null values argument throws in Select.
            Values = values.Select(d => d.GetValueOrDefault()).ToList();
            // Reads the converted list, so a null last reading counts as 0, and an empty list
            // throws.
            LastValue = decimal.Round(Values.Last(), 2); ;
            // decimal.Round defaults to rounding half to even, so 2.345 becomes 2.34 and 2.355
            // becomes 2.36.
            MaxValue = decimal.Round(Values.Max(), 2);
            MinValue = decimal.Round(Values.Min(), 2);
            AvgValue = decimal.Round(Values.Average(), 2);
            // Keeps only the 24-hour time, so readings from different days can show the same text.
            TimeReceived = timeReceived.ToString("HH:mm:ss");
            PerformanceStatus = status;
            UnstableThreshold = unstableThreshold;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call does nothing when nobody is subscribed, which is the case
        /// during the constructor's assignments.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
