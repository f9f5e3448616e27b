/*
 * Wraps calls to a server whose REST base URL comes from the server configuration and whose
 * connection uses a client certificate. Every public method builds a QueryParameters with a
 * relative endpoint, an HTTP method and sometimes a serialized body, passes it to the inherited
 * Query<T>, and returns only the Result of the response wrapper. Init must create the shared
 * HttpClient before any query, because the Request override sends through that client. Request
 * also checks the method and credentials, attaches the body and headers, and ECDSA-signs the
 * message. When the status is not 2xx, the error message is the raw response text.
 */
using MessagePack;
using System.Net.Http;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Services;
using MITEVEX.Models.DTO.Algo.Bots.Spreader;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels.Algos;
using MITEVEX.Models.EngineModels.Algos.Bots;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.API;
using MITEVEX.Models.EngineModels.Automations;
using HttpMethod = MITEVEX.Models.EngineModels.HttpMethod;

namespace MITEVEX.Engine.Exchanges.ClientSide
{
    /// <summary>
    /// Uses its own HTTP client with a certificate handler instead of a plain one, and signs every
    /// outgoing request.
    /// </summary>
    public class NewDelhiHttpRequestor : HttpRequestorBase
    {
        /// <summary>
        /// Installs the client certificate and supplies the handler that Init gives to the
        /// HttpClient.
        /// </summary>
        private readonly ClientCertificateManager _clientCertificateManager;

        /// <summary>
        /// The base receives an empty ApiKey and a sync context for ExchangeName.None. The test and
        /// live URLs get the same value, so both point at the configured server.
        /// </summary>
        public NewDelhiHttpRequestor(PrivateRestLogger privateRestLogger, ClientCertificateManager clientCertificateManager, ExchangeServicePackage exchangeServicePackage, IServerConfig serverConfig) : base(new ApiKey(), new EmptySyncContext(MITEVEX.WebService.Models.ExchangeName.None), privateRestLogger, exchangeServicePackage)
        {
            _clientCertificateManager = clientCertificateManager;
            URL_TEST = NewDelhiStatics.GetApiRestBaseUrl(serverConfig); 
            URL_LIVE = NewDelhiStatics.GetApiRestBaseUrl(serverConfig); 

        }

        public override async Task Init(bool writeFinalLogMessage = false)
        {
            // With this null check, only the first call builds the client and runs base.Init.
            // Later calls return at once and leave the existing client in place.
            if (_httpClient == null)
            {
                // Installation is awaited before the handler is requested, so the handler is
                // created only after the certificate step has finished.
                await _clientCertificateManager.InstallCertificate();
                _httpClient = new HttpClient(_clientCertificateManager.GetHttpClientHandler())
                {
                    BaseAddress = new Uri(BASE_URL)
                };

                // Runs after _httpClient and its BaseAddress are set, so base initialization has a
                // client ready.
                await base.Init();
            }
        }

        protected override async Task<HttpResponseMessage> Request(QueryParameters qp)
        {
            if (qp.PerformAuthentication)
            {
                // Authenticated calls fail fast when the key id or secret is an empty string,
                // before anything is sent.
                if (Key.Id == "" || Key.Secret == "")
                {
                    throw new Exception("API key required for private calls");
                }

            }

            // Only POST and GET are supported; any other method throws before a request message is
            // built.
            if (qp.Method != HttpMethod.POST && qp.Method != HttpMethod.GET)
            {
                throw new NotImplementedException("Unknown HttpMethod in " + GetType().Name);
            }


            using HttpRequestMessage request = CreateStandardRequestMessage(qp);
            // The body and headers are added before signing, so the signature step sees the
            // message as it will be sent.
            AddJsonToPostIfNecessary(request, qp);
            AddHeadersToRequestIfPresent(request, qp);
            // The signature covers the JSON body, or an empty string when there is none, and draws
            // its settings from the engine settings service.
            request.SignECDSARequest(qp.JsonToPost ?? "", _exchangeServicePackage.EngineSettingsService);
            
            return await _httpClient.SendAsync(request);
        }


        #region Public
        /// <summary>
        /// Endpoints are relative paths such as "public/5", resolved against the HttpClient
        /// BaseAddress.
        /// </summary>
        public async Task<BobDTO> CreateBobOnServerSide(int id)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"public/{id}",
                Method = HttpMethod.POST,
            };

            return (await Query<BobDTO>(qp)).Result;
        }
        #endregion


        #region Debug
        public async Task<List<RttStats>> GetExchangeLatencies()
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"debug/latencies",
                Method = HttpMethod.GET,
            };

            // Returns per-exchange round-trip statistics from the debug endpoint; there are no
            // query parameters or body.
            return (await Query<List<RttStats>>(qp)).Result;
        }
        #endregion

        #region Private

        public async Task<List<SWExchangeDTO>> GetSWExchangeDTOs()
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"private/exchanges",
                Method = HttpMethod.GET,
            };

            return (await Query<List<SWExchangeDTO>>(qp)).Result;
        }

        /// <summary>
        /// The unique id goes into the path: "abc" becomes "private/abc/load".
        /// </summary>
        public async Task<SWExchangeDTO> CreateSWExchangeOnServerSide(string uniqueId)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"private/{uniqueId}/load",
                Method = HttpMethod.POST,
            };

            return (await Query<SWExchangeDTO>(qp)).Result;
        }

        #endregion


        #region Bot
        /// <summary>
        /// The parameters are serialized with SWSerializer and sent as the JSON body of the
        /// spreader-bot create call.
        /// </summary>
        public async Task<BotCreationFeedback> CreateBot(SpreaderBotParametersDTO parms)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"bots/create/spreader",
                Method = HttpMethod.POST,
                JsonToPost = SWSerializer.Serialize(parms)
            };

            return (await Query<BotCreationFeedback>(qp)).Result;
        
        }

        /// <summary>
        /// This method and the other bot start and stop methods put the Guid in the path and send
        /// no body. They return the server's bool.
        /// </summary>
        public async Task<bool> StartMonitoringBot(Guid guid)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"bots/{guid}/start-monitoring",
                Method = HttpMethod.POST,
            };

            return (await Query<bool>(qp)).Result;
        }

        public async Task<bool> StartRunningBot(Guid guid)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"bots/{guid}/start",
                Method = HttpMethod.POST,
            };

            return (await Query<bool>(qp)).Result;
        }

        public async Task<bool> StopBot(Guid guid)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"bots/{guid}/stop",
                Method = HttpMethod.POST,
            };

            return (await Query<bool>(qp)).Result;
        }

        /// <summary>
        /// The server answers an edit with a list of validation feedback items, not a bool.
        /// </summary>
        public async Task<List<ValidationFeedback>> EditBot(EditSpreaderBotParametersDTO parms)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"bots/edit",
                Method = HttpMethod.POST,
                JsonToPost = SWSerializer.Serialize(parms)
            };

            return (await Query<List<ValidationFeedback>>(qp)).Result;
        }

        #endregion

        #region Algos

        /// <summary>
        /// The algo name is lowercased into the path, so an enum value Twap gives
        /// "algos/create/twap".
        /// </summary>
        public async Task<AlgoCreationFeedback> CreateAlgo(ExecutionAlgoParameters parms, ExecutionAlgoName name)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"algos/create/{name.ToString().ToLower()}",
                Method = HttpMethod.POST,
            };
            // This modifies the caller's parms object: SymbolSW is copied from AccountInstrument
            // before serialization, so the body carries it. A null AccountInstrument throws here,
            // before any request is made.
            parms.SymbolSW = parms.AccountInstrument.SymbolSW;
            qp.JsonToPost = SWSerializer.Serialize(parms);
            return (await Query<AlgoCreationFeedback>(qp)).Result;
        }

        public async Task<bool> StartAlgo(Guid guid)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"algos/{guid}/start",
                Method = HttpMethod.POST,
            };

            return (await Query<bool>(qp)).Result;
        }

        public async Task<bool> StopAlgo(Guid guid)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"algos/{guid}/stop",
                Method = HttpMethod.POST,
            };

            return (await Query<bool>(qp)).Result;
        }
        public async Task<bool> ArchiveAlgo(Guid guid)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"algos/{guid}/archive",
                Method = HttpMethod.POST,
            };

            return (await Query<bool>(qp)).Result;
        }

        /// <summary>
        /// The free-text description is wrapped in a SendAlgoLogsRequest and sent as the body of
        /// the email-logs call.
        /// </summary>
        public async Task<SendAlgoLogsFeedback> SendAlgoLogs(Guid guid, string userDescription)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"algos/{guid}/email-logs",
                Method = HttpMethod.POST,
                JsonToPost = SWSerializer.Serialize(new SendAlgoLogsRequest { UserDescription = userDescription })
            };

            return (await Query<SendAlgoLogsFeedback>(qp)).Result;
        }

        public async Task<string> GetHistoricalAlgo(Guid guid)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"algos/{guid}/historical",
                Method = HttpMethod.GET,
            };

            // The historical data comes back as a single string, deserialized as T = string.
            return (await Query<string>(qp)).Result;
        }

        public async Task<List<AlgoOverview>> GetCachedAlgos()
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"algos/cached",
                Method = HttpMethod.GET,
            };

            return (await Query<List<AlgoOverview>>(qp)).Result;
        }
        #endregion Algos


        #region Automations

        public async Task<bool> StartAutomationProcesses(Guid automationModelId)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"automations/{automationModelId}/start",
                Method = HttpMethod.POST,
            };

            return (await Query<bool>(qp)).Result;
        }

        public async Task<bool> DisableAutomation(Guid automationModelId)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"automations/{automationModelId}/disable",
                Method = HttpMethod.POST,
            };

            return (await Query<bool>(qp)).Result;
        }

        public async Task<bool> TryStopAndRemoveAutomation(Guid automationModelId)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"automations/{automationModelId}/remove",
                Method = HttpMethod.POST,
            };

            return (await Query<bool>(qp)).Result;
        }

        

        /// <summary>
        /// A read that is nevertheless sent as POST; the endpoint path alone selects the model.
        /// </summary>
        public async Task<AutomationModel> GetLatestAutomationModel(Guid automationModelId)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"automations/{automationModelId}/get",
                Method = HttpMethod.POST,
            };

            return (await Query<AutomationModel>(qp)).Result;
        }

        public async Task<List<AutomationLogItemBase>> GetAutomationLogs(Guid automationModelId, bool recentOnly)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"automations/{automationModelId}/logs",
                Method = HttpMethod.GET,
            };
            // The recentOnly flag is placed both in the query Parameters and in a JSON body of the
            // form {"recentOnly":true}.
            qp.Parameters.Add("recentOnly", recentOnly);
            qp.JsonToPost = SWSerializer.Serialize(new { recentOnly = recentOnly });
            return (await Query<List<AutomationLogItemBase>>(qp)).Result;
        }


        /// <summary>
        /// Each pair links a reason enum value to an untyped detail object, so callers must inspect
        /// the object's runtime type.
        /// </summary>
        public async Task<List<KeyValuePair<AutomationNotReadyReason, object>>> GetAutomationNotReadyReason(Guid automationModelId)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"automations/{automationModelId}/notReadyReason",
                Method = HttpMethod.GET,
            };

            return (await Query<List<KeyValuePair<AutomationNotReadyReason, object>>>(qp)).Result;
        }

        public async Task<AutomationRevisionValidationResult> ValidateRevision(Guid automationModelId, AutomationModelRevision newAutomationModelRevision)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"automations/{automationModelId}/validateRevision",
                Method = HttpMethod.GET,
            };

            // The revision is wrapped in an anonymous object whose single property is
            // newAutomationModelRevision, even though the method is GET.
            qp.JsonToPost = SWSerializer.Serialize(new { newAutomationModelRevision = newAutomationModelRevision });
            return (await Query<AutomationRevisionValidationResult>(qp)).Result;
        }


        public async Task<AutomationModel> CreateAutomation(AutomationParameters parameters)
        {
            var qp = new QueryParameters()
            {
                EndPoint = $"automations/create",
                Method = HttpMethod.POST,
                JsonToPost = SWSerializer.Serialize(parameters)
            };

            return (await Query<AutomationModel>(qp)).Result;
        }

        #endregion Automations

        /// <summary>
        /// Appends the endpoint to BASE_URL and merges the parameters into any query already in
        /// that string. A key that is already present is overwritten, not duplicated. For example,
        /// {"recentOnly":"true"} gives the query "recentOnly=true".
        /// </summary>
        private string BuildUrl(string endpoint, Dictionary<string, string> parameters)
        {
            var uriBuilder = new UriBuilder(BASE_URL + endpoint);

            var query = System.Web.HttpUtility.ParseQueryString(uriBuilder.Query);
            foreach (var param in parameters)
            {
                query[param.Key] = param.Value;
            }

            // The collection from ParseQueryString URL-encodes its values when converted to a
            // string.
            uriBuilder.Query = query.ToString();
            return uriBuilder.ToString();
        }

        /// <summary>
        /// Left empty, so a 2xx response never produces an exchange error here, whatever its body
        /// contains.
        /// </summary>
        protected override void BuildExchangeErrorIfThereIsInformationInResultDespite2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
        {}

        protected override void BuildExchangeErrorIfThereIsInformationInResultGivenNon2xxStatusCode<T>(QueryResponseBase<T> qrb, QueryParameters qp)
        {
            // No parsing is done: the raw response string becomes the error message unchanged.
            qrb.ExchangeError.ExchangeErrorMessage = qrb.ExchangeError.ExchangeErrorResponseString;
        }
    }
}
