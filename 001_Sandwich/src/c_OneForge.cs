/*
 * Data shapes for a quote feed. OneForge_Quote maps single-letter JSON keys onto named properties
 * through Newtonsoft attributes, OneForge_Quota holds usage counters, and OneForge_EventArgs
 * bundles quotes, quota, credentials and an error string into one event payload.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Sandwich
{
    public class OneForge_Quote
    {
        [JsonProperty(PropertyName = "s")]
        public string symbol { get; set; }
        [JsonProperty(PropertyName = "b")]
        public double bid { get; set; }
        [JsonProperty(PropertyName = "a")]
        public double ask { get; set; }
        [JsonProperty(PropertyName = "p")]
        public double price { get; set; }
        [JsonProperty(PropertyName = "t")]
        public Int64 timestamp { get; set; }

        /// <summary>
        /// Treats timestamp as milliseconds since the Unix epoch: 1500 gives 1970-01-01 00:00:01.5.
        /// The DateTime is built without a DateTimeKind, so its Kind is Unspecified.
        /// </summary>
        public DateTime timestampUTC
        {
            get { return new DateTime(1970, 1, 1).AddMilliseconds(timestamp); }
        }
    }

    /// <summary>
    /// No JsonProperty attributes here, so Newtonsoft matches JSON keys to these property names as
    /// written, ignoring case by default.
    /// </summary>
    public class OneForge_Quota
    {
        public int quota_used { get; set; }

        public int quota_limit { get; set; }

        public int quota_remaining { get; set; }

        public int hours_until_reset { get; set; }
    }

    public class OneForge_EventArgs : EventArgs
    {
        public List<OneForge_Quote> Quotes { get; }
        public string ApiKey { get; }
        public string UserName { get; }
        public OneForge_Quota Quota { get; }
        public bool AllRateLimitsExceeded { get; }
        public string Error { get; }


        /// <summary>
        /// Every property is get-only and assigned only here, so the payload's references cannot be
        /// replaced after the event is raised.
        /// </summary>
        public OneForge_EventArgs(List<OneForge_Quote> quotes, string apiKey, string userName, OneForge_Quota quota, bool allRateLimitsExceeded, string error)
        {
            Error = error;
            Quotes = quotes;
            ApiKey = apiKey;
            UserName = userName;
            Quota = quota;
            AllRateLimitsExceeded = allRateLimitsExceeded;
        }       
    }   
}
