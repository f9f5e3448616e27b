/*
 * Fetches the latest certificate issued for this server's friendly name from the web service,
 * keeps its thumbprint and adds the certificate to the current user's Root store. The HTTP handler
 * and the WebSocket callback then accept a TLS server certificate only when its hash matches that
 * thumbprint. InstallCertificate must have succeeded before either getter is called, or the getter
 * throws. A semaphore serializes installation, and once a thumbprint exists, later calls return at
 * once. Install errors are logged and never rethrown.
 */
using MITEVEX.Engine.NewDelhi;
using MITEVEX.Engine.Services;
using MITEVEX.Models.Interfaces;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace MITEVEX.Engine.Credentials
{
    public class ClientCertificateManager
    {
        private readonly SW_WebService _webService;
        private readonly ILogger _logger;
        private readonly IServerConfig _serverConfig;
        /// <summary>
        /// Empty until an install succeeds, and it is set only once after that. Both getters and
        /// the validation callbacks read it.
        /// </summary>
        private string _thumbPrint = "";
        /// <summary>
        /// Permits one installer at a time, so concurrent callers wait and then see the thumbprint
        /// set by the first.
        /// </summary>
        private SemaphoreSlim _installationSem = new SemaphoreSlim(1);

        public ClientCertificateManager(ILogger logger, SW_WebService webService, IServerConfig serverConfig)
        {
            _webService = webService;
            _logger = logger;
            _serverConfig = serverConfig;
        }

        public async Task InstallCertificate()
        {
            await _installationSem.WaitAsync();
            try
            {
                if (!string.IsNullOrEmpty(_thumbPrint))
                {
                    return; // Certificate already installed.
                }
                var serverName = _serverConfig.FriendlyName;

                var cert = await _webService.GetLatestUserAPICertificateForServer(serverName);
                // A null response or empty data leaves _thumbPrint empty, so a later call tries
                // again.
                if (string.IsNullOrEmpty(cert?.PublicCertificateData))
                {
                    await _logger.Info("No certificate found for host " + serverName + ". Please ensure that a certificate "
                        + "has been created server side.");
                    return;
                }

                // Invalid Base64 throws FormatException, which the catch below logs; the
                // thumbprint stays empty.
                var decodedCertData = Convert.FromBase64String(cert.PublicCertificateData);
                var certificate = System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadCertificate(decodedCertData);

                // The thumbprint is set before the store step, so pinning still works if adding to
                // the Root store fails.
                _thumbPrint = certificate.Thumbprint;
                await TryAddCertificateToRootStore(certificate);
            }
            catch (Exception e)
            {
                await _logger.Info("Error installing certificate: " + e.Message);
            }
            finally
            {
                // Runs on every path, including the early returns, so the semaphore is always
                // released.
                _installationSem?.Release();
            }
        }

        private async Task TryAddCertificateToRootStore(X509Certificate2 certificate)
        {
            try
            {
                using (var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser))
                {
                    store.Open(OpenFlags.ReadWrite);

                    // Check if the certificate is already in the store
                    var existingCerts = store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false);
                    // The search uses validOnly false, so an existing copy counts whether or not
                    // it chains to a trusted root.
                    if (existingCerts.Count > 0)
                    {
                        await _logger.Info("Certificate already installed with thumbprint " + certificate.Thumbprint + ".");
                        return; // Certificate is already installed
                    }

                    // Add the certificate
                    store.Add(certificate);

                    // Verify successful addition
                    var addedCerts = store.Certificates.Find(X509FindType.FindByThumbprint, certificate.Thumbprint, false);
                    // Searches the store again to confirm the add.
                    if (addedCerts.Count == 0)
                    {
                        await _logger.Error("Certificate was not successfully installed in the certificate store!", "TryAddCertificateToRootStore");
                        return;
                    }

                    await _logger.Info("Certificate successfully installed with thumbprint: " + certificate.Thumbprint);
                }
            }
            catch (Exception ex)
            {
                await _logger.Info($"Error adding certificate to root store: " + ex.Message);
            }
        }

        public HttpClientHandler GetHttpClientHandler()
        {
            if (string.IsNullOrEmpty(_thumbPrint))
            {
                throw new Exception("No thumbprint for certificate validation found.");
            }
            var handler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (HttpRequestMessage message, X509Certificate2? cert, X509Chain? chain, SslPolicyErrors errors) =>
                {
                    // GetCertHashString gives the SHA-1 hash in hex, the same form as Thumbprint,
                    // and the case-insensitive compare absorbs case differences. Chain and policy
                    // errors are ignored; only the hash match decides.
                    return cert.GetCertHashString().Equals(_thumbPrint, StringComparison.OrdinalIgnoreCase);
                }
            };
            return handler;
        }

        public RemoteCertificateValidationCallback GetWebsocketRemoteCertificateValidationCallback()
        {
            if (string.IsNullOrEmpty(_thumbPrint))
            {
                throw new Exception("No thumbprint for certificate validation found.");
            }

            RemoteCertificateValidationCallback func = (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) =>
            {
                // Wraps the certificate in X509Certificate2 so Thumbprint is available for
                // comparison.
                var cert2 = new X509Certificate2(certificate);
                var matches = cert2.Thumbprint.Equals(_thumbPrint, StringComparison.OrdinalIgnoreCase);
                return matches;
            };

            return func;
        }
    }
}
