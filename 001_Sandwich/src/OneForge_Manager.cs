/*
 * Polls a remote forex quote service on a timer and reports the latest quotes for subscribed
 * currency pairs through the OnFxQuoteUpdate event. The constructor schedules a single timer shot
 * one second out. Each callback confirms the current API key still has quota, or searches the key
 * list for one that does, then downloads quotes for all subscribed pairs and raises the event. The
 * finally block re-arms the timer, so the next poll starts only after the previous one finishes.
 * GetInstance lazily creates the one shared manager, which also starts polling.
 */
namespace Sandwich
{
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading;

    public class OneForge_Manager
    {
        /// <summary>
        /// Candidate keys as (name, key) pairs, tried in list order; Item1 is reported as the key's
        /// name and Item2 is sent in the query string.
        /// </summary>
        private List<Tuple<string, string>> _apiKeys;
        /// <summary>
        /// Milliseconds between the end of one poll and the start of the next.
        /// </summary>
        private int _interval = 30000;
        private Timer _timer;
        private List<string> _fxPairs = new List<string>();
        private List<OneForge_Quote> _fxRates = new List<OneForge_Quote>();
        /// <summary>
        /// Key in use; null until a quota check succeeds, and reset to null whenever a new search
        /// begins.
        /// </summary>
        private Tuple<string, string> _currentApi;
        public event EventHandler<OneForge_EventArgs> OnFxQuoteUpdate;
        private OneForge_Quota _quota;
        private static OneForge_Manager _instance;
        private OneForge_Manager()
        {
            _apiKeys = new List<Tuple<string, string>>
            {
                new Tuple<string, string>("Primary", "YOUR_1FORGE_API_KEY")
            };

            // Due time 1000 with an infinite period fires exactly once; TimerCallback re-arms it
            // after every run.
            _timer = new Timer(TimerCallback, null, 1000, Timeout.Infinite);
        }

        /// <summary>
        /// Re-raises the cached rates from the last poll; does nothing before a key has been
        /// selected.
        /// </summary>
        public void RefreshEvents()
        {
            if (_currentApi != null)
            {
                this.OnFxQuoteUpdate?.Invoke(this, new OneForge_EventArgs(this._fxRates, _currentApi.Item2, _currentApi.Item1,_quota,false,""));
            }
        }
        public void Subscribe(string fxPair)
        {
            // Pairs are stored upper-cased, so "eurusd" and "EURUSD" are one entry and repeats are
            // ignored.
            if (!_fxPairs.Contains(fxPair.ToUpper()))
            {
                _fxPairs.Add(fxPair.ToUpper());
            }
        }

        public void UnSubscribe(string fxPair)
        {
            if (_fxPairs.Contains(fxPair.ToUpper()))
            {
                _fxPairs.Remove(fxPair.ToUpper());
            }
        }

        private void TimerCallback(object state)
        {
            string content = "";
            try
            {
                WebClient webClient = new WebClient();
                string url;
                // With no current key, the quota request is skipped by short-circuit and the
                // search runs; otherwise the current key is re-checked and a remaining quota of
                // exactly zero triggers the search. The inline assignments keep url and content
                // for the error message.
                if (_currentApi == null || (_quota=JsonConvert.DeserializeObject<OneForge_Quota>(content = webClient.DownloadString(url = "https://api.1forge.com/quota?api_key=" + _currentApi.Item2))).quota_remaining == 0)
                {
                    _currentApi = null;
                    foreach (Tuple<string, string> apiKey in this._apiKeys)
                    {
                        // The first key with quota above zero wins, in list order, including the
                        // key just dropped.
                        if ((_quota = JsonConvert.DeserializeObject<OneForge_Quota>(content = webClient.DownloadString(url = "https://api.1forge.com/quota?api_key=" + apiKey.Item2))).quota_remaining > 0)
                        {
                            _currentApi = apiKey;
                            break;
                        }
                    }
                }
                if (_currentApi != null)
                {
                    if (_fxPairs.Count > 0)
                    {
                        // For example, subscriptions EURUSD and GBPJPY produce
                        // "pairs=EURUSD,GBPJPY".
                        string str = string.Join(",", this._fxPairs);
                        url = "https://api.1forge.com/quotes?pairs=" + str + "&api_key=" + _currentApi.Item2;
                        content = webClient.DownloadString(url);
                        _fxRates = JsonConvert.DeserializeObject<List<OneForge_Quote>>(content);
                        this.OnFxQuoteUpdate?.Invoke(this, new OneForge_EventArgs(this._fxRates, _currentApi.Item2, _currentApi.Item1, _quota, false, ""));

                    }
                    else
                    {
                        // With no subscriptions, the event still fires with an empty list, so
                        // listeners receive the key and quota.
                        this.OnFxQuoteUpdate?.Invoke(this, new OneForge_EventArgs(new List<OneForge_Quote>(), _currentApi.Item2, _currentApi.Item1, _quota, false, ""));
                    }
                }
                else
                {
                    // This is the only path that passes true for the boolean argument, with null
                    // rates and quota and empty key and name.
                    this.OnFxQuoteUpdate?.Invoke(this, new OneForge_EventArgs(null, "", "", null,true,""));
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // The message combines the last downloaded body with the exception text. The
                    // inner catch keeps a throwing handler from escaping the timer callback.
                    this.OnFxQuoteUpdate?.Invoke(this, new OneForge_EventArgs(null, _currentApi?.Item2 ?? "no api", _currentApi?.Item1 ?? "no name",_quota ,false,"content: "+content+", error: "+ex.Message));

                }
                catch (Exception ex2) { }
            }
            finally
            {
                // The timer is re-armed in finally, so polling continues after errors; a period of
                // -1 keeps each shot single.
                _timer?.Change(this._interval, -1);
            }
        }

        /// <summary>
        /// The first call constructs the manager, which starts the one-second timer.
        /// </summary>
        public static OneForge_Manager GetInstance()
        {
            if (_instance == null)
            {
                _instance = new OneForge_Manager();
            }
            return _instance;
        }
    }
}
