/*
 * Holds a BufferStatus for data binding, copying in each new snapshot and raising PropertyChanged
 * only for the properties whose values differ. Update compares the fields one by one, rounds the
 * two averaged figures to two decimals, and derives a status light from Length. Notifications are
 * sent only after every property is assigned. The constructor runs the same Update, starting from
 * default values.
 */
using System.ComponentModel;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.UtilitiesModels;

namespace Sandwich.Forms.TaskManager.Nannies
{
    public class DisplayBufferStatus : BufferStatus, INotifyPropertyChanged
    {
        public DisplayBufferStatus(BufferStatus bufferStatus)
        {
            // Every property starts at its default, so any non-default value is copied; no handler
            // can be attached yet, so these notifications reach no one.
            this.Update(bufferStatus);
        }

        public void Update(BufferStatus bufferStatus)
        {
            List<string> ChangeList = new ();

            if (this.Id != bufferStatus.Id)
            {
                this.Id = bufferStatus.Id;
                ChangeList.Add(nameof(Id));
            }

            if (this.Name != bufferStatus.Name)
            {
                this.Name = bufferStatus.Name;
                ChangeList.Add(nameof(Name));
            }

            if (this.Configuration != bufferStatus.Configuration)
            {
                this.Configuration = bufferStatus.Configuration;
                ChangeList.Add(nameof(Configuration));
            }

            if (this.Length != bufferStatus.Length)
            {
                this.Length = bufferStatus.Length;
                ChangeList.Add(nameof(Length));
            }

            if (this.AvgRuntime != bufferStatus.AvgRuntime)
            {
                // AwayFromZero rounds a midpoint up in size: 0.125 becomes 0.13.
                this.AvgRuntime = Math.Round(bufferStatus.AvgRuntime, 2, MidpointRounding.AwayFromZero);
                ChangeList.Add(nameof(AvgRuntime));
            }

            if (this.ThroughputInLastMinute != bufferStatus.ThroughputInLastMinute)
            {
                this.ThroughputInLastMinute = bufferStatus.ThroughputInLastMinute;
                ChangeList.Add(nameof(ThroughputInLastMinute));
            }

            if (this.PercentUsed != bufferStatus.PercentUsed)
            {
                this.PercentUsed = Math.Round(bufferStatus.PercentUsed, 2, MidpointRounding.AwayFromZero);
                ChangeList.Add(nameof(PercentUsed));
            }

            if (this.DiscardWork != bufferStatus.DiscardWork)
            {
                this.DiscardWork = bufferStatus.DiscardWork;
                ChangeList.Add(nameof(DiscardWork));
            }

            // Examples: Length 1200 gives Offline, 600 gives Unstable, and exactly 500 gives
            // Online, because the test is strictly greater than.
            var newlightValue = this.BufferStatusLightUpdate(bufferStatus.Length);
            if (this.BufferStatusLight != newlightValue)
            {
                this.BufferStatusLight = newlightValue;
                ChangeList.Add(nameof(BufferStatusLight));
            }

            // Raising events only after all assignments lets a handler that reads other properties
            // see the complete new state.
            foreach (string change in ChangeList)
            {
                OnPropertyChanged(change);
            }
        }

        /// <summary>
        /// This value is not copied from the snapshot; Update computes it from Length.
        /// </summary>
        public OnlineStatus BufferStatusLight { get; set; } 

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The thresholds are fixed here: above 1000, above 500, otherwise normal.
        /// </summary>
        private OnlineStatus BufferStatusLightUpdate(int length)
        {
            OnlineStatus newlight;

            if (length > 1000) { newlight = OnlineStatus.Offline; } // critical
            else if (length > 500) { newlight = OnlineStatus.Unstable; } // danger
            else { newlight = OnlineStatus.Online; }// good/normal

            return newlight;
        }
    }
}
