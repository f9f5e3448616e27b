/*
 * Keeps a rate-limit snapshot as a bindable display row. Update copies changed snapshot values
 * from a fresh DTO, and SetTimeAgo builds a relative age label. Both raise PropertyChanged on
 * Program.UiContext: directly when already on it, otherwise by Post.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.System;

namespace Sandwich.PortfolioManager.Forms
{
    public record RateLimit_Display : RateLimitSnapshotDTO, INotifyPropertyChanged
    {

        /// <summary>
        /// Reflected once for the type: the DTO's public and non-public instance properties, so
        /// properties declared only in this record are never copied by Update.
        /// </summary>
        static PropertyInfo[] properties = typeof(RateLimitSnapshotDTO).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        public void Update(RateLimitSnapshotDTO newPOCO)
        {
            foreach (PropertyInfo property in properties)
            {
                if (property.CanWrite)
                {
                    // The test below calls Equals only on a non-null side, so null to null is
                    // unchanged and null to value is a change.
                    var newValue = property.GetValue(newPOCO);
                    var currValue = property.GetValue(this);


                    // if it's changed ,then assign and fire property changed notification
                    if ((newValue != null && !newValue.Equals(currValue)) || (currValue != null && !currValue.Equals(newValue)))
                    {
                        property.SetValue(this, newValue);

                        // The timestamp is still copied but raises no notification.
                        if(property.Name == nameof(TimeStampUTC)) 
                            continue;

                        // Without a captured UI context no notification can be marshalled, so
                        // Update returns here.
                        if (Program.UiContext == null) return;

                        // Check if we're already on the UI thread
                        if (SynchronizationContext.Current == Program.UiContext)
                        {
                            // We're already on the UI thread, call directly
                            NotifyPropertyChanged(property.Name);
                        }
                        else
                        {
                            // We're on a background thread, post to UI thread
                            Program.UiContext?.Post(NotifyPropertyChanged, property.Name);
                        }
                    }
                }
            }
        }

        public void SetTimeAgo(DateTime dateTime)
        {
            // Picks the largest nonzero unit: 1 h 30 min gives "1 hour ago", 90 s gives "1 minute
            // ago", and 4 s gives "just now". The argument is compared with UtcNow, and a future
            // time falls through to "just now".
            TimeSpan timeSpan = DateTime.UtcNow - dateTime;
            string timeAgo = "";
            if (timeSpan.Days > 0)
                timeAgo = $"{timeSpan.Days} {(timeSpan.Days == 1 ? "day" : "days")} ago";
            else if (timeSpan.Hours > 0)
                timeAgo = $"{timeSpan.Hours} {(timeSpan.Hours == 1 ? "hour" : "hours")} ago";
            else if (timeSpan.Minutes > 0)
                timeAgo = $"{timeSpan.Minutes} {(timeSpan.Minutes == 1 ? "minute" : "minutes")} ago";
            else if (timeSpan.Seconds > 5)
                timeAgo = $"{timeSpan.Seconds} seconds ago";
            else if (timeSpan.Seconds <= 5)
                timeAgo = "just now";

            TimeAgo = timeAgo;
            
            if (Program.UiContext == null) return;
            
            // Check if we're already on the UI thread
            if (SynchronizationContext.Current == Program.UiContext)
            {
                // We're already on the UI thread, call directly
                NotifyPropertyChanged(nameof(TimeAgo));
            }
            else
            {
                // We're on a background thread, post to UI thread
                Program.UiContext?.Post(NotifyPropertyChanged, nameof(TimeAgo));
            }
        }



        public Image ExchangeIcon { get; set; }
        public NannyStatusLevel RateLimitStatus { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public string TimeAgo { get; set; }
        public string AccountName { get; set; }

        /// <summary>
        /// Takes object so it can be passed to Post as a SendOrPostCallback; non-string arguments
        /// are ignored.
        /// </summary>
        private void NotifyPropertyChanged(object propertyName)
        {
            if (propertyName is string name)
            {
                PropertyChanged?.Invoke(this, new(name));
            }
        }
    }
}
