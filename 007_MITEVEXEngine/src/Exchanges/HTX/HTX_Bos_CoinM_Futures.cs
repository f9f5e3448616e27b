/*
 * Connects to the exchange's coin-margined futures notification WebSocket, logs in with a signed
 * request built from the API key and secret, subscribes to account asset updates, and hands
 * decoded frames to a processor supplied by the caller. HTX_CoinMFutures_Socket_Base_Message has
 * two roles: it is the outgoing subscribe request, and every incoming frame is parsed into it.
 * HTX_CoinMFutures_Auth_Request carries only the signed login fields. The base socket calls
 * GetAuthenticationRequest to log in and ProcessData for each frame. ProcessData decompresses the
 * frame and checks it for an error message, then either reports it as an exchange error or passes
 * it to the processor.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Serialization;

using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Models.Private;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;

using MessagePack;

namespace MITEVEX.Engine.Exchanges.HTX
{
    // Based on:
    // https://huobiapi.github.io/docs/dm/v1/en/#websocket
    // https://huobiapi.github.io/docs/dm/v1/en/#asset-notification

    public class HTX_CoinMFutures_Socket_Base_Message : BosSocketRequestBase
    {
        [JsonPropertyName("op")]
        public string Operation { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("ts")]
        public long TimeStamp { get; set; }

        [JsonPropertyName("cid")]
        public string ClientId { get; set; }

        [JsonPropertyName("topic")]
        public string Topic { get; set; }

        /// <summary>
        /// The err-code and err-msg fields are read from incoming frames. ProcessData treats a
        /// non-empty err-msg as the error signal, not a non-zero code.
        /// </summary>
        [JsonPropertyName("err-code")]
        public int ErrorCode { get; set; }

        [JsonPropertyName("err-msg")]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Declared as object so that any payload shape deserializes; the processor has to
        /// interpret it.
        /// </summary>
        [JsonPropertyName("data")]
        public object Data { get; set; }

        [JsonIgnore]
        public override string Json
        {
            get
            {
                return Core.Utilities.SWSerializer.SerializeIgnoreNull(this);
            }
        }

        public HTX_CoinMFutures_Socket_Base_Message(BosSocketRequestType requestType) : base(requestType)
        {

        }
    }

    /// <summary>
    /// The field values must be the same ones signed in GetAuthenticationRequest, or the server
    /// computes a different signature.
    /// </summary>
    public class HTX_CoinMFutures_Auth_Request : BosSocketRequestBase
    {
        [JsonPropertyName("op")]
        public string Operation { get; set; }
        [JsonPropertyName("type")]
        public string Type { get; set; }
        [JsonPropertyName("AccessKeyId")]
        public string AccessKeyId { get; set; }
        [JsonPropertyName("SignatureMethod")]
        public string SignatureMethod { get; set; }
        [JsonPropertyName("SignatureVersion")]
        public string SignatureVersion { get; set; }
        [JsonPropertyName("Timestamp")]
        public string Timestamp { get; set; }
        [JsonPropertyName("Signature")]
        public string Signature { get; set; }

        [JsonIgnore]
        public override string Json
        {
            get
            {
                return Core.Utilities.SWSerializer.SerializeIgnoreNull(this);
            }
        }
        public HTX_CoinMFutures_Auth_Request(BosSocketRequestType requestType) : base(requestType)
        {

        }

    }

    public class HTXCoinMarginedFuturesBosSocket : BosSocketBase
    {
        /// <summary>
        /// Supplied at construction and awaited for every frame that has no err-msg; ProcessData
        /// catches and logs any exception it throws.
        /// </summary>
        Func<HTX_CoinMFutures_Socket_Base_Message, Task> _messageProcessor;

        public override string WsUrlTest
        {
            // Any caller that reads the test URL gets an exception, so this socket can only run
            // against the live endpoint.
            get { throw new NotImplementedException("No testnet for HTX"); }
        }

        public override string WsUrlLive
        {
            get { return "wss://api.hbdm.com/notification"; }
        }

        public HTXCoinMarginedFuturesBosSocket(ApiKey key, Logger logger,
            Func<HTX_CoinMFutures_Socket_Base_Message, Task> messageProcessor,
            ExchangeServicePackage exchangeServicePackage,
            SWFunnel sWFunnel) : base(key, logger, "Please Set Name", "Please Set Description", exchangeServicePackage, sWFunnel, null)
        {
            _messageProcessor = messageProcessor;
        }

        // https://huobiapi.github.io/docs/dm/v1/en/#api-signature
        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {
            // This must match the path that ends WsBaseUrl, because the next line cuts exactly
            // path.Length characters from the end to find the host.
            string path = "/notification"; // In the case of WS, this is the API endpoint (it is /ws/v1 for market, /notification for other data, and /ws/v1 for trade and account)
            // Example: for the live URL, cutting the 13-character path and then removing the
            // scheme prefix leaves only the host name, which is what the signed text needs.
            string host = this.WsBaseUrl.Substring(0, WsBaseUrl.Length - path.Length);
            host = host.Replace("wss://", "");
            // The "s" format gives a yyyy-MM-ddTHH:mm:ss string with no zone suffix, so the value
            // must already be UTC. Escaping turns each colon into %3A, and that escaped form is
            // what gets signed.
            var timeStamp = SWDateTime.UTCNow.ToString("s");
            var ts = Uri.EscapeDataString(timeStamp); // UTC current time e.g. 2017-05-11T15:19:30

            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("AccessKeyId", Key.Id);
            parameters.Add("SignatureMethod", "HmacSHA256");
            parameters.Add("SignatureVersion", "2");
            parameters.Add("Timestamp", ts);
            string queryString = "";
            // To sort the parameters: https://github.com/HuobiRDCenter/huobi_Java/issues/63
            var keys = parameters.Keys.ToArray();
            // An ordinal sort gives AccessKeyId, SignatureMethod, SignatureVersion, Timestamp. A
            // culture-aware comparison could order the keys differently, and the signature would
            // then no longer match the one the server computes.
            Array.Sort(keys, StringComparer.Ordinal);
            // Builds AccessKeyId=...&SignatureMethod=HmacSHA256&SignatureVersion=2&Timestamp=...,
            // with an ampersand only between pairs and none at the start.
            for (int i = 0; i < parameters.Count; i++)
            {
                var field = (string)keys.GetValue(i);
                var value = parameters[field];
                if (i != 0)
                {
                    queryString += "&";
                }
                queryString = queryString + field + "=" + value;
            }
            // The signed text is method, host, path and query, joined by newlines. Changing any
            // piece, including how the host is derived, invalidates the signature.
            var msg = "GET\n" + host + "\n" + path + "\n" + queryString;
            string signatuure;

            // HMAC-SHA256 keyed with the UTF-8 bytes of the secret, computed over the UTF-8 text;
            // the raw digest is Base64-encoded, not hex.
            using (HMACSHA256 hmacsha256 = new HMACSHA256(Encoding.UTF8.GetBytes(Key.Secret)))
            {
                byte[] StrRes = hmacsha256.ComputeHash(Encoding.UTF8.GetBytes(msg));
                //output 이 사인
                signatuure = Convert.ToBase64String(StrRes);
            }
            // Timestamp is sent unescaped while the signature covered the escaped form. Reading
            // the other fields back from parameters keeps them identical to what was signed.
            return Task.FromResult<BosSocketRequestBase>(new HTX_CoinMFutures_Auth_Request(BosSocketRequestType.Other)
            {
                Operation = "auth",
                Type = "api",
                AccessKeyId = parameters["AccessKeyId"],
                SignatureMethod = parameters["SignatureMethod"],
                SignatureVersion = parameters["SignatureVersion"],
                Timestamp = timeStamp,
                Signature = signatuure
            });
        }

        /// <summary>
        /// Subscribes to, or unsubscribes from, the asset notifications of every contract ("accounts.*").
        /// </summary>
        public async Task SubscribeToFuturesAccountEquity(SWSubscribeType subscribeType)
        {
            // Any value other than Subscribe is treated as an unsubscribe.
            bool subscribe = subscribeType == SWSubscribeType.Subscribe;
            await Send(new HTX_CoinMFutures_Socket_Base_Message(subscribe ? BosSocketRequestType.Subscribe : BosSocketRequestType.Unsubscribe)
            {
                Operation = subscribe ? "sub" : "unsub",
                Topic = "accounts.*"
            }, nameof(SubscribeToFuturesAccountEquity));
        }

        /// <summary>
        /// Errors are reported, not thrown. An err-msg frame goes to the app feedback funnel and
        /// the log, and any exception from decompression, parsing or the processor is caught and
        /// logged, so no exception leaves this method.
        /// </summary>
        protected override async Task ProcessData(byte[] data)
        {
            try
            {
                // All data from huobi is encoded using GZIP and must be decompressed first
                await Logger.Debug("HTX Futures received byte[] of length " + data.Length.ToString() + ".");

                string stringData = MITEVEX.Engine.Utilities.EngineUtils.Decompress(data);

                // Logs the full decompressed payload at debug level, so account data appears in
                // debug logs.
                await Logger.Debug("HTX Futures received byte[] with stringData " + stringData);

                HTX_CoinMFutures_Socket_Base_Message hfsb = MITEVEX.Core.Utilities.SWSerializer.Deserialize<HTX_CoinMFutures_Socket_Base_Message>(stringData);

                // Only err-msg is checked. A frame with an err-code but an empty message goes to
                // the processor.
                if (!String.IsNullOrEmpty(hfsb.ErrorMessage))
                {
                    var error = new ExchangeError();
                    error.ApiKey = Key;
                    error.SetExchangeErrorMessageAndCode(ExchangeName.HTX, hfsb.ErrorMessage, hfsb.ErrorCode.ToString(), this._exchangeServicePackage.ExchangeErrorHelper);
                    error.ExchangeErrorJson = stringData;
                    error.Base_URL = WsBaseUrl;
                    // The exception exists only to be logged; it is never thrown.
                    ExchangeException ex = new ExchangeException(error);
                    await _sWFunnel.AppFeedback(error);
                    await Logger.Error(ex, "ProcessData");
                }
                else
                {
                    // Pings, acknowledgements and data all reach the processor, because nothing
                    // but err-msg separates frames here.
                    await _messageProcessor(hfsb);
                }
            }
            catch (Exception e)
            {
                await Logger.Error(e, "ProcessData");
            }
        }
    }
}
