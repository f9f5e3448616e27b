/*
 * Sends signed REST requests through an HttpClient that is built on a client certificate handler.
 * Init must run before any Request, because it installs the certificate and creates `_httpClient`
 * before handing over to the base initialisation. Request builds the standard message, signs it
 * with ECDSA over the JSON body, attaches that body and any extra headers, and then sends it. For
 * non-2xx responses, the raw error string is copied into the error's JSON field and logged.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Engine.ServicePackages;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    /// <summary>
    /// This subclass of <see cref="HttpRequestorBase"/> implements the REST Api through the <see cref="HttpMessage">(a)sync methods
    /// of IHttpRequestor.
    /// </summary>
    public class ClientSideHttpRequestor : HttpRequestorBase
    {
        private readonly ClientCertificateManager _clientCertificateManager;

        public ClientSideHttpRequestor(ApiKey key, SyncContext syncContext, RestLogger restLogger,
            ExchangeServicePackage exchangeServicePackage, ClientCertificateManager clientCertificateManager, IServerConfig serverConfig)
            : base(key, syncContext, restLogger, exchangeServicePackage, false)
        {
            _clientCertificateManager = clientCertificateManager;
            // The live base URL is derived from the server config.
            URL_LIVE = NewDelhiStatics.GetApiRestBaseUrl(serverConfig);
        }
        public override async Task Init(bool writeFinalLogMessage = false)
        {
            // The certificate is installed before its handler is fetched, so the new HttpClient is
            // built on that handler.
            await _clientCertificateManager.InstallCertificate();
            _httpClient = new HttpClient(_clientCertificateManager.GetHttpClientHandler());
            await base.Init(false);
        }
        protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            var request = CreateStandardRequestMessage(qp, false);
            try
            {
                // Signing happens before Content is set, and a null body is signed as the empty
                // string.
                SWCryptographyService.SignECDSARequest(request, qp.JsonToPost ?? "", _exchangeServicePackage.EngineSettingsService);
                if (qp.JsonToPost != null)
                {
                    request.Content = new StringContent(qp.JsonToPost, Encoding.UTF8, "application/json");
                }

                AddHeadersToRequestIfPresent(request, qp);
                // ResponseHeadersRead completes as soon as the headers arrive, without buffering
                // the body first.
                return await _httpClient.SendAsync(request, System.Net.Http.HttpCompletionOption.ResponseHeadersRead);
            }
            finally
            {
                // The request message is disposed whether sending succeeds or throws.
                request.Dispose();
            }
        }
        protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(
            QueryResponseBase<T> qrb, QueryParameters qp)
        {
            // Empty for now
        }
        protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(
            QueryResponseBase<T> qrb, QueryParameters qp)
        {
            // The raw response string is copied into ExchangeErrorJson even when it is null or
            // empty.
            qrb.ExchangeError.ExchangeErrorJson = qrb.ExchangeError.ExchangeErrorResponseString;
            if (!string.IsNullOrEmpty(qrb.ExchangeError.ExchangeErrorResponseString))
            {
                // Any exception from logging is swallowed, so this method does not throw from
                // here.
                try
                {
                    Logger.Debug("ClientSideHttpRequestor encountered information in the qrb.ExchangeError.ExchangeErrorResponseStream of the HttpRequestor." +
                        " @dev: please come and write code to handle this for better information. String in next/previous line.");
                    Logger.Debug(qrb.ExchangeError.ExchangeErrorResponseString);
                }
                catch (Exception)
                {
                    // Noop
                }
            }
        }
    }
}
