/*
 * Builds the authenticated OKX private WebSocket connection. It supplies the test and live
 * endpoint URLs, tells the base class that authentication is required, and builds the signed login
 * request through GetAuthenticationRequest. The account, positions and orders subscribe methods
 * each pass a fixed channel name and the caller's subscribe type to the inherited
 * SubscribeToChannel.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Utils = MITEVEX.Core.Utilities.TimeUtils;

namespace MITEVEX.Engine.Exchanges.OKX
{
    public class OKXPrivateBosSocket : OKXBosSocketBase
    {
        public override string WsUrlTest => @"wss://wspap.okx.com:8443/ws/v5/private?brokerId=9999";
        public override string WsUrlLive => @"wss://ws.okx.com:8443/ws/v5/private";


        public OKXPrivateBosSocket(ApiKey key, ILogger logger,
            Func<string, string, Task> messageProcessor,
            string name, string description, ExchangeServicePackage exchangeServicePackage,
            SWFunnel sWFunnel) : base(key, logger, messageProcessor, name, description, exchangeServicePackage, sWFunnel)
        { }

        public async Task SubscribeToAccountChannel(SWSubscribeType subscribeType)
        {
           await SubscribeToChannel("account", subscribeType, null, null, true);
        }

        public async Task SubscribeToPositionsChannel(SWSubscribeType subscribeType)
        {
            // Unlike the account channel, positions and orders pass "ANY" as the fourth argument
            // instead of null.
            await SubscribeToChannel("positions", subscribeType, null, "ANY", true);
        }


        public async Task SubscribeToOrdersChannel(SWSubscribeType subscribeType)
        {
            await SubscribeToChannel("orders", subscribeType, null, "ANY", true);
        }

        /// <summary>
        /// Always true, so every instance of this class and its subclasses reports to the base
        /// class that it needs a login.
        /// </summary>
        protected override bool NeedsAuthentication()
        {
            return true;
        }




        protected override Task<BosSocketRequestBase> GetAuthenticationRequest()
        {

            OKX_WebSocket_Login parameters = new OKX_WebSocket_Login();
            parameters.ApiKey = Key.Id;
            parameters.Passphrase = Key.ThirdEntry;
            // Converts the millisecond UTC timestamp to seconds by dividing by 1000; this same
            // string is both sent and signed, so it must be computed only once.
            parameters.Timestamp = (Utils.MillisecondsFromDateTimeUTC(SWDateTime.UTCNow) / 1000).ToString();
            // The signed text is the timestamp followed directly by the literal method and path,
            // with no separator.
            string messageString = parameters.Timestamp + "GET/users/self/verify";
            // HMAC-SHA256 keyed with the UTF-8 bytes of the API secret; the using block disposes
            // the hasher after the single hash.
            using (var hmac = new HMACSHA256(System.Text.Encoding.UTF8.GetBytes(Key.Secret)))
            {
                byte[] hash = hmac.ComputeHash(System.Text.Encoding.UTF8.GetBytes(messageString));
                parameters.Sign = Convert.ToBase64String(hash);
            }



            // Wraps the single login parameter set in a "login" operation tagged as request type
            // Other; the work is synchronous, so Task.FromResult returns it as an
            // already-completed task.
            var request = new OKX_WebSocket_Request_Base<OKX_WebSocket_Login>(BosSocketRequestType.Other)
            {
                Operation = "login",
                Arguments = { parameters }
            };
            return Task.FromResult((BosSocketRequestBase)request);
        }
    }
}
