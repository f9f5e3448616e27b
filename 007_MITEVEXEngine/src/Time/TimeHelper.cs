/*
 * Keeps a running estimate of true UTC by polling eleven exchange time endpoints and comparing
 * their clocks with the PC clock. A one-shot timer drives OracleTimerTick. Each tick fetches all
 * sources in parallel under a semaphore and retries the batch once if it looks inconsistent. It
 * then trims outliers by interquartile range when five or more samples are valid, and averages the
 * rest after projecting each onto one calibration instant. The result goes into _swOracleTime and
 * a stopwatch restarts at that moment; readers add the stopwatch's elapsed time to carry the
 * estimate forward. Per-source round-trip times go into sampling buffers keyed by exchange, and a
 * Win32 call can shift the system clock by a measured offset.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using MITEVEX.Engine.Models.Public;

namespace MITEVEX.Engine.Time
{
    /// <summary>
    /// Owns its HttpClient and timer for the life of the instance; the timer starts in the
    /// constructor, so polling begins as soon as an instance exists.
    /// </summary>
    public class TimeHelper
    {
        /// <summary>
        /// Receives tick errors and the debug message logged when no source returns a valid time.
        /// </summary>
        private readonly MITEVEX.Models.Interfaces.ILogger _logger;
        /// <summary>
        /// Shared by all eleven fetchers; its timeout bounds each request, and a timed-out request
        /// throws into that fetcher's own catch.
        /// </summary>
        private readonly HttpClient _httpClient;
        /// <summary>
        /// Drives the polling loop; kept in a field so the running tick can re-arm it.
        /// </summary>
        private Timer? _timer;

        /// <summary>
        /// Read-only 3000 ms threshold exposed to callers for judging a clock offset.
        /// </summary>
        public long AcceptibleTimeDifferenceMilliseconds { get; } = 3000;

        /// <summary>
        /// Latest estimate; it starts as an empty SWOracleTime, so it is non-null from the start,
        /// and it is replaced only by estimates that carry an OracleTime.
        /// </summary>
        private SWOracleTime _swOracleTime = new SWOracleTime();

        /// <summary>
        /// Restarted each time _swOracleTime is replaced, so its elapsed time tells readers how far
        /// to carry the stored estimate forward.
        /// </summary>
        private Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// One RTT buffer per source key, created on first use by RecordRtt; concurrent because the
        /// fetchers finish in parallel.
        /// </summary>
        private readonly ConcurrentDictionary<string, MITEVEX.Utilities.Buffers.RttSamplingBuffer> _rttBuffers = new();

        public TimeHelper(MITEVEX.Models.Interfaces.ILogger logger)
        {
            _logger = logger;
            // A request slower than 2000 ms throws before the after-call stamp is set, so that
            // source yields no RTT sample for the round.
            _httpClient = new HttpClient { Timeout = TimeSpan.FromMilliseconds(2000) };
            // Due time 0 with period -1 fires one immediate tick and no repeats; each tick
            // schedules the next itself.
            _timer = new Timer(OracleTimerTick, null, 0, -1); // Timer for x seconds interval
        }

        /// <summary>
        /// async void because Timer callbacks return void; no caller observes its exceptions, and
        /// under async void rules an escaping exception is rethrown on the thread pool, which is
        /// why everything is caught here.
        /// </summary>
        private async void OracleTimerTick(object? state)
        {
            try
            {
                // Gets one batch of samples, or two if the first looks unreliable.
                var utcTimes = await GetSWOracleTimeContributors();
                var newEstimate = await CalculateSWOracleTimeFromExchangeUtcTimes(utcTimes);
                // A round with no valid source leaves the previous estimate and stopwatch
                // untouched, so readers keep extrapolating from the last good one.
                if (newEstimate.OracleTime != null)
                {
                    _swOracleTime = newEstimate;
                    // Restarted right after the swap, so elapsed time counts from close to the
                    // calibration instant inside the new estimate.
                    _stopwatch.Restart();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Reports any failure from the round, including the 5 s semaphore wait timing
                    // out in MakeRequestsToGetTimeOnceOnly.
                    await _logger.Error_UI(ex, "OracleTimerTick");
                }
                catch (Exception)
                {
                    // swallow - cannot rethrow as this  is fire and forget
                    return;
                }
            }
            finally
            {
                // Runs after success and failure alike, so the next round starts 3 s after this
                // one finishes, however long this one took.
                _timer?.Change(3000, -1);
            }
        }

        /// <summary>
        /// Filters valid samples, trims them to the interquartile band when there are enough, and
        /// then averages server and PC clocks after projecting each sample onto a common instant.
        /// </summary>
        private async Task<SWOracleTime> CalculateSWOracleTimeFromExchangeUtcTimes(List<MITEVEX.Models.DTO.System.TimeDataDTO> utcTimes)
        {
            // Only entries flagged Valid take part; the rest are kept for reporting as
            // InvalidTimes.
            var validTimes = utcTimes.Where(t => t.Valid).ToList();

            // With zero valid entries, only InvalidTimes is set on the returned object, and it
            // lists every sample from the batch.
            if (validTimes.Count < 1)
            {
                await _logger.Debug("Unable to determine MITEVEX Oracle time. The PC is most likely offline.");
                return new SWOracleTime
                {
                    InvalidTimes = utcTimes.Select(t => t.GetDTO()).ToList()
                };
            }
            else
            {
                // Samples actually averaged; Constituents below still reports every valid sample,
                // not just this subset.
                List<MITEVEX.Models.DTO.System.TimeDataDTO> finalSet;

                // Calculate times
                if (validTimes.Count >= 5)
                {
                    // Five or more samples trigger the quartile cut; with eleven valid samples it
                    // keeps sorted positions 2 through 8, seven entries, or more on ties.
                    var interQuartileTimes = GetInterQuartileTimes(validTimes); // only use the middle 50%
                    finalSet = interQuartileTimes;
                }
                else
                {
                    // Not enough data for interquartile analysis
                    finalSet = validTimes.ToList(); // Uses all data
                }

                // Every sample is projected onto this single instant so that readings taken at
                // slightly different moments can be averaged. Example: a server stamp of
                // 12:00:00.000 with a 100 ms round trip, received at PC time 12:00:00.050 and
                // calibrated at 12:00:00.250, becomes 12:00:00.000 + 50 ms + 200 ms =
                // 12:00:00.250.
                var calibrationTime = DateTime.UtcNow;
                // since we are averaging, we need to ajust times relative to a cenral calibration point.  We adjust them towards the time now.
                var utcOffsetNowTicks = Convert.ToInt64(finalSet.Average(td => td.ServerTimeUTC!.Value
                                                                            .AddMilliseconds(td.RestRoundtripTimeMilliseconds / 2) // half of the round trip needs to be adjusted
                                                                            .AddMilliseconds((calibrationTime - td.DateTimeUtcAfterRestCall!.Value).TotalMilliseconds) // this creates a calibration to the estimated UTC now
                                                                            .Ticks));

                // Projects each PC clock reading onto the same calibration instant as the server
                // times, so both averages describe one moment. Average returns a double count of
                // ticks, and Convert.ToInt64 rounds it to the nearest whole tick.
                var oracleMonotonicTimeNowTicks = Convert.ToInt64(finalSet.Average(td => td.PCClockTimeUTC!.Value
                                                                            .AddMilliseconds(td.RestRoundtripTimeMilliseconds / 2) // half of the round trip needs to be adjusted
                                                                            .AddMilliseconds((calibrationTime - td.DateTimeUtcAfterRestCall!.Value).TotalMilliseconds) // this creates a calibration to the estimated PC now
                                                                            .Ticks));

                // new DateTime(ticks) yields Kind Unspecified for both fields.
                var td = new TimeData()
                {
                    Source = "CompositeOracle",
                    PCClockTimeUTC = new DateTime(oracleMonotonicTimeNowTicks), // Approximate local time for comparison
                    ServerTimeUTC = new DateTime(utcOffsetNowTicks)
                };

                // Constituents holds every valid sample and InvalidTimes the rest, so together
                // they cover the whole batch.
                var oracleTime = new SWOracleTime
                {
                    OracleTime = td.GetDTO(),
                    Constituents = validTimes.ToList(),
                    InvalidTimes = utcTimes.Where(t => !t.Valid).ToList()
                };

                return oracleTime;
            }
        }

        /// <summary>
        /// Returns null until RecordRtt has stored a sample for the key; keys follow GetKey's
        /// format, either the exchange name alone or name|id.
        /// </summary>
        public MITEVEX.Models.DTO.System.RttStats? GetRttStats(string sourceKey)
        {
            if (!_rttBuffers.TryGetValue(sourceKey, out MITEVEX.Utilities.Buffers.RttSamplingBuffer? buffer))
                return null;

            return buffer.GetStats(); // Reuse current implementation
        }

        /// <summary>
        /// Allows one batch at a time; a caller that cannot enter within 5 s gets an exception
        /// instead of queuing without limit.
        /// </summary>
        SemaphoreSlim requests = new SemaphoreSlim(1);

        private async Task<List<MITEVEX.Models.DTO.System.TimeDataDTO>> MakeRequestsToGetTimeOnceOnly()
        {
            if (!await requests.WaitAsync(5000))
            {
                // Thrown to OracleTimerTick, which logs it and still re-arms the timer.
                throw new Exception("Unable to get lock on semaphore to query exchange times");
            }

            try
            {
                // All eleven requests start together; each fetcher catches errors from its request
                // and parsing, so a failing endpoint returns a partly filled entry instead of
                // faulting WhenAll.
                var tasks = new[]  {
                    GetBinanceSpotTimeData(),
                    GetBinanceUsdtMarginedTimeData(),
                    GetBinanceCoinMarginedTimeData(),
                    GetBybitTimeData(),
                    GetOKXTimeData(),
                    GetDeribitTimeData(),
                    GetKrakenSpotTimeData(),
                    GetHTXTimeData(),
                    GetBitGetTimeData(),
                    GetCoinbaseTimeData(),
                    GetHyperliquidTimeData()
                    };

                // WhenAll keeps the order of the tasks array, so results line up with the list
                // above.
                var times = (await Task.WhenAll(tasks)).ToList();

                return times.Select(t => t.GetDTO()).ToList();
            }
            finally
            {
                // Released in finally so a failed batch cannot block later rounds.
                requests.Release();
            }
        }

        /// <summary>
        /// Runs one batch and, if it looks unreliable, one more; the second batch is used as it is,
        /// even if it shows the same problems.
        /// </summary>
        private async Task<List<MITEVEX.Models.DTO.System.TimeDataDTO>> GetSWOracleTimeContributors()
        {
            var utcTimes = await MakeRequestsToGetTimeOnceOnly();
            // A retry is triggered by any invalid sample, or by a spread over 2000 ms between the
            // largest and smallest TimestampDeltaMilliseconds; for example, deltas of 150 and 2300
            // ms give 2150 ms. The batch always has eleven entries, so Max and Min have input.
            if (utcTimes.Any(x => x.Valid == false) || utcTimes.Max(t => t.TimestampDeltaMilliseconds) - utcTimes.Min(t => t.TimestampDeltaMilliseconds) > 2000)
            {
                // something dodgy, get the times again
                utcTimes = await MakeRequestsToGetTimeOnceOnly();
            }
            return utcTimes.ToList();
        }

        /// <summary>
        /// Builds a reader's copy of the stored estimate moved forward by the stopwatch's elapsed
        /// time, so the returned clocks describe the present rather than the calibration instant.
        /// </summary>
        private SWOracleTime AddTicksAndCreateOracleTimeSnapshot()
        {
            // Read once so the estimate and every constituent shift by the same amount.
            TimeSpan elapsed = _stopwatch.Elapsed;

            // With no OracleTime yet, an empty DTO takes its place; otherwise GetValueOrDefault
            // turns a missing clock value into DateTime.MinValue plus elapsed.
            var oracleTime = new SWOracleTime
            {
                OracleTime = _swOracleTime.OracleTime == null ? new MITEVEX.Models.DTO.System.TimeDataDTO() : (new TimeData()
                {
                    Source = _swOracleTime.OracleTime.Source,
                    PCClockTimeUTC = _swOracleTime.OracleTime.PCClockTimeUTC.GetValueOrDefault().Add(elapsed),
                    ServerTimeUTC = _swOracleTime.OracleTime.ServerTimeUTC.GetValueOrDefault().Add(elapsed)
                }).GetDTO(),
                Constituents = _swOracleTime.Constituents.Count == 0 ? new List<MITEVEX.Models.DTO.System.TimeDataDTO>() :
                     _swOracleTime.Constituents.Where(c => c.Valid).Select(c => new TimeData()
                     {
                         Source = c.Source,
                         PCClockTimeUTC = c.PCClockTimeUTC!.Value.Add(elapsed),
                         ServerTimeUTC = c.ServerTimeUTC!.Value.Add(elapsed),
                         RttStats = GetRttStats(c.Source)
                     }.GetDTO()).ToList(),
                InvalidTimes = _swOracleTime.InvalidTimes
            };

            // Constituents are rebuilt with the current RTT statistics from the buffers, while
            // InvalidTimes shares the stored list.
            return oracleTime;
        }

        /// <summary>
        /// Mirrors the Win32 SYSTEMTIME layout: eight 16-bit fields in this exact order, which the
        /// P/Invoke below marshals by position.
        /// </summary>
        public struct SYSTEMTIME
        {
            public short wYear;
            public short wMonth;
            public short wDayOfWeek;
            public short wDay;
            public short wHour;
            public short wMinute;
            public short wSecond;
            public short wMilliseconds;
        }


        /// <summary>
        /// SetSystemTime takes UTC fields, needs the system-time privilege and returns false on
        /// failure; SetLastError lets callers read the cause through Marshal.GetLastWin32Error.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll", SetLastError = true)]
        public static extern bool SetSystemTime(ref SYSTEMTIME st);



        /// <summary>
        /// Records one RTT sample for a source and copies the buffer's current statistics onto the
        /// entry, tagged with the exchange and requestor id parsed back from the key.
        /// </summary>
        private async Task RecordRtt(string source, TimeData timeData)
        {
            // A failed or timed-out request never sets the after-call stamp, so it contributes no
            // sample.
            if (timeData.DateTimeUtcBeforeRestCall == null || timeData.DateTimeUtcAfterRestCall == null)
                return;

            double rttMs = (timeData.DateTimeUtcAfterRestCall.Value - timeData.DateTimeUtcBeforeRestCall.Value).TotalMilliseconds;

            // Discards negative spans, such as when the PC clock is stepped during a call, and
            // anything over 30 s.
            if (rttMs < 0 || rttMs > 30000)
                return;

            // GetOrAdd lets parallel fetchers create their buffers without an explicit lock.
            var buffer = _rttBuffers.GetOrAdd(source, _ => new MITEVEX.Utilities.Buffers.RttSamplingBuffer());
            await buffer.AddAsync(rttMs).ConfigureAwait(false);

            // The statistics include this sample because the add was awaited first.
            timeData.RttStats = buffer.GetStats();

            // Enum.Parse throws for a name that is not an ExchangeName; every key passed here is
            // built by GetKey, so it parses.
            var (exchange, httpRequestorId) = ParseKey(source);
            timeData.RttStats.ExchangeName = exchange;
            timeData.RttStats.HttpRequestorId = httpRequestorId;
        }

        /// <summary>
        /// Each fetcher follows the same pattern: stamp before, call, stamp after, parse the server
        /// time, read the PC clock, and always run RecordRtt in finally.
        /// </summary>
        private async Task<TimeData> GetBinanceSpotTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.Binance, MITEVEX.WebService.Models.ExchangeInstrumentKind.Spot.ToString())
            };
            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                // GetStringAsync throws on a non-success status or a timeout, which lands in the
                // empty catch with ServerTimeUTC unset.
                var response = await _httpClient.GetStringAsync("https://api.binance.com/api/v3/time").ConfigureAwait(false);
                // Stamped before parsing so deserialization time is not counted in the round trip.
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                // A parse failure also ends in the catch, leaving the entry without a server time
                // but with both stamps, so its RTT is still sampled.
                var serverTime = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.Binance.Binance_Timestamp>(response);

                // This endpoint returns Unix milliseconds.
                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(serverTime.ServerTime);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs even after a failure; RecordRtt itself skips entries that lack either
                // stamp.
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        private async Task<TimeData> GetBinanceUsdtMarginedTimeData()
        {
            // The key includes the instrument kind, so the three fetchers for this exchange keep
            // separate RTT buffers.
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.Binance, MITEVEX.WebService.Models.ExchangeInstrumentKind.USDTMarginedFuture.ToString())
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var response = await _httpClient.GetStringAsync("https://fapi.binance.com/fapi/v1/time").ConfigureAwait(false);
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                var serverTime = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.Binance.Binance_Timestamp>(response);
                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(serverTime.ServerTime);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();

            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        private async Task<TimeData> GetBinanceCoinMarginedTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.Binance, MITEVEX.WebService.Models.ExchangeInstrumentKind.CoinMarginedFuture.ToString())
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var response = await _httpClient.GetStringAsync("https://dapi.binance.com/dapi/v1/time").ConfigureAwait(false);
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                var serverTime = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.Binance.Binance_Timestamp>(response);
                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(serverTime.ServerTime);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        /// <summary>
        /// No requestor id is passed, so the key is just the exchange name.
        /// </summary>
        private async Task<TimeData> GetBybitTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.Bybit, null)
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var response = await _httpClient.GetStringAsync("https://api.bybit.com/v5/market/time").ConfigureAwait(false);
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                var serverTime = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.Bybit.Bybit_RestResponseJson<object>>(response);

                // This reply carries whole seconds, so this sample's server time has only 1 s
                // resolution.
                if (!serverTime.Result.TimeSecond.HasValue)
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromSeconds(serverTime.Result.TimeSecond.Value);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        private async Task<TimeData> GetDeribitTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.Deribit, null)
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var response = await _httpClient.GetStringAsync("https://www.deribit.com/api/v2/public/get_time").ConfigureAwait(false);
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                var serverTime = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.Deribit.Deribit_ServerTime>(response);

                // Timestamp is in milliseconds.
                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(serverTime.ServerTimestamp);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        private async Task<TimeData> GetOKXTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.OKX, null)
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var response = await _httpClient.GetStringAsync("https://www.okx.com/api/v5/public/time").ConfigureAwait(false);
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                var serverTime = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.OKX.OKX_QueryResponse_Base<List<MITEVEX.Engine.Exchanges.OKX.OKX_Server_Time>>>(response);

                // The time is read from the first element of the data array; an empty array or a
                // missing value counts as a failure.
                if (serverTime.Data.Count < 1)
                {
                    throw new Exception("Could not retrieve UTC time for OKX.");
                }

                if (!serverTime.Data[0].UnixTimeStamp.HasValue)
                {
                    throw new Exception("Could not retrieve UTC time for OKX.");
                }

                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(serverTime.Data[0].UnixTimeStamp!.Value);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        private async Task<TimeData> GetKrakenSpotTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.KrakenSpot, null)
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var response = await _httpClient.GetStringAsync("https://api.kraken.com/0/public/Time").ConfigureAwait(false);
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                var krakenResponse = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.KrakenSpot.KrakenSpotResponse<MITEVEX.Engine.Exchanges.KrakenSpot.KrakenSpotServerTime>>(response);

                // Seconds resolution, as with the other seconds-based fetcher.
                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromSeconds(krakenResponse.Result.Unixtime);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        private async Task<TimeData> GetHTXTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.HTX, null)
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var response = await _httpClient.GetStringAsync("https://api.huobi.pro/v1/common/timestamp").ConfigureAwait(false);
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                var serverTimeResponse = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.HTX.HTX_Time_Request>(response);

                // The data field itself is the millisecond timestamp.
                var serverTimeMs = serverTimeResponse.Data;
                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(serverTimeMs);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        private async Task<TimeData> GetBitGetTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.Bitget, null)
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var response = await _httpClient.GetStringAsync("https://api.bitget.com/api/v2/public/time").ConfigureAwait(false);
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                var serverTimeResponse = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.Bitget.Bitget_Query_Response_Base<MITEVEX.Engine.Exchanges.Bitget.Bitget_Server_Timer>>(response);

                var serverTime = serverTimeResponse.Data;
                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(serverTime.ServerTime);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        private async Task<TimeData> GetCoinbaseTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.Coinbase, null)
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var response = await _httpClient.GetStringAsync("https://api.coinbase.com/api/v3/brokerage/time").ConfigureAwait(false);
                timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;

                if (string.IsNullOrEmpty(response))
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                var serverTimeResponse = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.Coinbase.CoinbaseServerTime>(response);

                // A missing epoch value counts as a failure.
                if (!serverTimeResponse.epochMilliseconds.HasValue)
                {
                    throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                }

                timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(serverTimeResponse.epochMilliseconds.Value);
                timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }

        /// <summary>
        /// The only POST-based fetcher: it sends a JSON body asking for exchange status and reads
        /// the time field of the reply.
        /// </summary>
        private async Task<TimeData> GetHyperliquidTimeData()
        {
            var timeData = new TimeData()
            {
                Source = GetKey(MITEVEX.WebService.Models.ExchangeName.Hyperliquid, null)
            };

            try
            {
                // record how long it takes to make the request so we can adj for round trip time
                timeData.DateTimeUtcBeforeRestCall = DateTime.UtcNow;
                var request = new Dictionary<string, string>
                {
                    { "type", "exchangeStatus" }
                };

                MITEVEX.Engine.Exchanges.HyperLiquid.HyperliquidStatus? hlResponse;

                // Unlike GetStringAsync, this call does not throw on a non-success status; such a
                // reply is rejected below only if it is empty, deserializes to null or throws
                // while parsing.
                using (var response = await _httpClient.PostAsJsonAsync("https://api.hyperliquid.xyz/info", request).ConfigureAwait(false))
                {
                    // By default the response content is buffered before the call completes, so
                    // this stamp falls after the body has arrived.
                    timeData.DateTimeUtcAfterRestCall = DateTime.UtcNow;
                    var content = await response.Content.ReadAsStringAsync();

                    if (string.IsNullOrEmpty(content))
                    {
                        throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                    }

                    hlResponse = MITEVEX.Core.Utilities.SWSerializer.Deserialize<MITEVEX.Engine.Exchanges.HyperLiquid.HyperliquidStatus>(content);

                    if (hlResponse == null)
                    {
                        throw new Exception("Could not retrieve UTC time for " + timeData.Source);
                    }

                    timeData.ServerTimeUTC = MITEVEX.Core.Utilities.TimeUtils.DateTimeFromMilliseconds(hlResponse.Time);
                    timeData.PCClockTimeUTC = timeData.GetPCClockTimeUTC();
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                await RecordRtt(timeData.Source, timeData).ConfigureAwait(false);
            }
            return timeData;
        }


        /// <summary>
        /// Gets the best estimate of the current time UTC according to the oracle
        /// </summary>
        /// <returns></returns>
        public async Task<SWOracleTime> GetSWOracleTime()
        {
            // give it a bit of time
            for (int x = 0; x < 100; x++)
            {
                if (_swOracleTime != null)
                {
                    break;
                }
                else
                {
                    await Task.Delay(50);
                }
            }

            if (_swOracleTime == null)
            {
                throw new Exception("Unable to determine MITEVEX Oracle time after 5 second delay.");
            }

            // Before the first successful tick, the snapshot holds an empty OracleTime DTO.
            return AddTicksAndCreateOracleTimeSnapshot();
        }

        /// <summary>
        /// Gets the millisecond diff between oracle time an the pc - which may be badly synced.
        /// positive diff means the system clock is behind the oracle time.
        /// Negative diff means the system clock is ahead of the oracle time.
        /// </summary>
        /// <returns></returns>
        public async Task<long> GetMilliSecondsDifferenceBetweenSWOracleAndPC()
        {
            // give it a bit of time
            for (int x = 0; x < 100; x++)
            {
                // Waits up to 100 × 50 ms = 5 s for the first estimate that has an OracleTime,
                // checking every 50 ms.
                if (_swOracleTime != null && _swOracleTime.OracleTime != null)
                {
                    break;
                }
                else
                {
                    await Task.Delay(50);
                }
            }

            if (_swOracleTime == null)
            {
                throw new Exception("Unable to determine MITEVEX Oracle time after 5 second delay.");
            }

            // Returns 99999 if no estimate with an OracleTime arrived within the wait.
            return _swOracleTime?.OracleTime?.TimestampDeltaMilliseconds ?? 99999;
        }

        /// <summary>
        /// Moves the system clock by millisecondsDiff relative to the current UTC; a value from
        /// GetMilliSecondsDifferenceBetweenSWOracleAndPC can be passed straight in, since positive
        /// means the clock is behind. Example: a diff of 1500 at 10:00:00.000 UTC sets
        /// 10:00:01.500.
        /// </summary>
        public static bool SetPCDateTimeUsingDiff(long millisecondsDiff)
        {
            // wDayOfWeek is left at zero.
            SYSTEMTIME st = new();
            var newTime = DateTime.UtcNow.AddMilliseconds(millisecondsDiff);
            st.wYear = (short)newTime.Year;
            st.wMonth = (short)newTime.Month;
            st.wDay = (short)newTime.Day;
            st.wHour = (short)newTime.Hour;
            st.wMinute = (short)newTime.Minute;
            st.wSecond = (short)newTime.Second;
            st.wMilliseconds = (short)newTime.Millisecond;

            // Returns the Win32 result; false means the clock was not changed.
            return SetSystemTime(ref st);
        }

        /// <summary>
        /// Last time we updated the oracle
        /// </summary>
        public MITEVEX.Models.DTO.System.TimeDataDTO LastBaseOracleUpdate
        {
            get
            {
                // Returns the stored OracleTime as it is, without the stopwatch extrapolation the
                // other getters apply.
                return _swOracleTime.OracleTime!;
            }
        }

        public DateTime OracleTimeUtcNow
        {
            get
            {
                // Falls back to the system UTC clock until an estimate with a server time exists.
                if (_swOracleTime == null || _swOracleTime.OracleTime == null || !_swOracleTime.OracleTime.ServerTimeUTC.HasValue)
                {
                    return DateTime.UtcNow;
                }

                // ElapsedMilliseconds is a whole number, so the extrapolation drops
                // sub-millisecond time.
                return _swOracleTime.OracleTime.ServerTimeUTC.Value.AddMilliseconds(_stopwatch.ElapsedMilliseconds);
            }
        }

        /// <summary>
        /// Each read of OracleTimeUtcNow samples the stopwatch again, so the check and the returned
        /// value come from two separate readings.
        /// </summary>
        public DateTime OracleTimeNow
        {
            get
            {
                if (OracleTimeUtcNow == default)
                {
                    return DateTime.Now;
                }

                // ToLocalTime converts a value of Utc or Unspecified kind as if it were UTC.
                return OracleTimeUtcNow.ToLocalTime();
            }
        }

        /// <summary>
        /// Builds the RTT buffer key: the exchange name alone, or name|id when an id is given, as
        /// the Binance fetchers do with their instrument kind.
        /// </summary>
        private string GetKey(MITEVEX.WebService.Models.ExchangeName exchangeName, string? httpRequestorId)
        {
            if (string.IsNullOrEmpty(httpRequestorId))
            {
                return exchangeName.ToString();
            }
            return exchangeName.ToString() + "|" + httpRequestorId;
        }

        private (MITEVEX.WebService.Models.ExchangeName exchangeName, string? httpRequestorId) ParseKey(string key)
        {
            // Splitting into at most two parts keeps any further '|' inside the requestor id.
            var parts = key.Split('|', 2); // max 2 parts
            var exchangeName = Enum.Parse<MITEVEX.WebService.Models.ExchangeName>(parts[0]);
            var httpRequestorId = parts.Length > 1 ? parts[1] : null;

            return (exchangeName, httpRequestorId);
        }

        /// <summary>
        /// Keeps the samples whose server time lies between the first- and third-quartile values,
        /// inclusive, picking each quartile by the rank ceil(p·(n+1)) − 1.
        /// </summary>
        private List<MITEVEX.Models.DTO.System.TimeDataDTO> GetInterQuartileTimes(List<MITEVEX.Models.DTO.System.TimeDataDTO> data)
        {
            var sortedTimes = data.OrderBy(x => x.ServerTimeUTC).ToList();
            int n = sortedTimes.Count;

            // Calculate Q1 and Q3
            var q1 = sortedTimes[(int)Math.Ceiling(0.25 * (n + 1)) - 1];
            // Example: for n = 5, the q1 index is ceil(1.5) − 1 = 1 and the q3 index is ceil(4.5)
            // − 1 = 4, so the earliest sample is dropped and the latest kept; n = 11 gives indices
            // 2 and 8.
            var q3 = sortedTimes[(int)Math.Ceiling(0.75 * (n + 1)) - 1];

            // The bounds are inclusive, so every sample tied with a quartile value is kept and the
            // result can hold more entries than the rank range.
            var filteredTimes = sortedTimes.Where(x => x.ServerTimeUTC >= q1.ServerTimeUTC && x.ServerTimeUTC <= q3.ServerTimeUTC).ToList();

            return filteredTimes;
        }
    }
}
