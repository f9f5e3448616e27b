/*
 * Models the messages posted from the chart page, and the argument type that SeriesClick carries.
 */
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json;
using System;

namespace HighCharts.UI.Events
{
    public class HighChartsEvent
    {
        /// <summary>
        /// JsonProperty lets Newtonsoft assign these private setters during deserialization.
        /// </summary>
        [JsonProperty]
        public string EventType { get; private set; }
        [JsonProperty]
        public object EventData { get; private set; }
        public event EventHandler<EventArgs> HighChartsEventDataChangedEvent;

        /// <summary>
        /// Both values are set before subscribers are notified, so handlers see the new pair.
        /// </summary>
        public void SetData(string eventType, object eventData)
        {
            EventType = eventType; 
            EventData = eventData;
            HighChartsEventDataChangedEvent?.Invoke(this, new EventArgs());
        }
    }

    /// <summary>
    /// Event args
    /// </summary>
    public class SeriesClickEventArgs : EventArgs
    {
        public string SeriesClickData { get; set; }
    }
}
