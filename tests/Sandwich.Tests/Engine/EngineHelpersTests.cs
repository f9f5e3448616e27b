using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using ConcurrentCollections;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Signers;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Engine;

public class EngineHelpersTests
{
    [Fact]
    public void Coins_are_classified_as_btc_eth_stable_fiat_or_alts()
    {
        var helper = new ClassificationHelper();
        Assert.Equal(CoinClassification.BTC, helper.GetCoinClassification("btc"));
        Assert.Equal(CoinClassification.ETH, helper.GetCoinClassification("ETH"));
        Assert.Equal(CoinClassification.Stable, helper.GetCoinClassification("usdc"));
        Assert.Equal(CoinClassification.Fiat, helper.GetCoinClassification("ZAR"));
        Assert.Equal(CoinClassification.Alts, helper.GetCoinClassification("SOL"));
        Assert.Equal(CoinClassification.None, helper.GetCoinClassification(""));
    }

    [Fact]
    public void Error_overrides_match_by_exchange_and_code_or_by_contained_message()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, """
            [{"ExchangeName":"Binance","ErrorCode":"-2015","NewTextMessage":"Check the key's IP whitelist","Severity":"Low","WriteToAppLogs":false},
             {"ExchangeName":"Bybit","MessageContains":"expired","NewTextMessage":"The API key has expired"}]
            """);
        var helper = new ExchangeErrorHelper(path);

        Assert.True(helper.TryGetExchangeErrorOverride(ExchangeName.Binance, "-2015", "Invalid API-key", out var byCode));
        Assert.Equal(ErrorSeverity.Low, byCode.Severity);
        Assert.False(helper.TryGetExchangeErrorOverride(ExchangeName.Bybit, "-2015", "Invalid API-key", out _));
        Assert.True(helper.TryGetExchangeErrorOverrideContainingMessage(ExchangeName.Bybit, "api key expired at 10:00", out var byMessage));
        Assert.Equal("The API key has expired", byMessage.NewTextMessage);
    }

    [Fact]
    public void Aes_encryption_round_trips_and_needs_the_same_key()
    {
        var key = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
        var cipher = EngineUtils.AesEncrypt("{\"BotToken\":\"123:abc\"}", key);

        Assert.Equal("{\"BotToken\":\"123:abc\"}", EngineUtils.AesDecrypt(cipher, key));
        Assert.NotEqual(cipher, EngineUtils.AesEncrypt("{\"BotToken\":\"123:abc\"}", key));
        Assert.ThrowsAny<Exception>(() => EngineUtils.AesDecrypt(cipher, key.Reverse().ToArray()));
    }

    [Fact]
    public void Gzip_frames_decompress_to_text()
    {
        using var output = new MemoryStream();
        using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
        {
            var bytes = Encoding.UTF8.GetBytes("{\"ch\":\"market.btcusdt.depth\"}");
            gzip.Write(bytes, 0, bytes.Length);
        }
        Assert.Equal("{\"ch\":\"market.btcusdt.depth\"}", EngineUtils.Decompress(output.ToArray()));
    }

    [Fact]
    public void UpdateToOnly_replaces_the_contents_and_reports_changes()
    {
        var dictionary = new SWConcDictionary<string, int> { ["a"] = 1, ["b"] = 2 };
        Assert.True(dictionary.UpdateToOnlyWithFeedback(new Dictionary<string, int> { ["b"] = 2, ["c"] = 3 }));
        Assert.Equal(["b", "c"], dictionary.Keys.OrderBy(k => k).ToList());
        Assert.False(dictionary.UpdateToOnlyWithFeedback(new Dictionary<string, int> { ["b"] = 2, ["c"] = 3 }));

        var set = new ConcurrentHashSet<ExchangeName> { ExchangeName.Binance, ExchangeName.OKX };
        set.UpdateToOnly([ExchangeName.OKX, ExchangeName.Bybit]);
        Assert.Equal([ExchangeName.OKX, ExchangeName.Bybit], set.OrderBy(x => x.ToString()).Reverse().ToList());
    }

    [Fact]
    public void Ed25519_api_keys_are_recognised_and_sign_verifiably()
    {
        var generator = new Org.BouncyCastle.Crypto.Generators.Ed25519KeyPairGenerator();
        generator.Init(new Ed25519KeyGenerationParameters(new SecureRandom()));
        var pair = generator.GenerateKeyPair();
        var pem = "-----BEGIN PRIVATE KEY-----\n" + Convert.ToBase64String(PrivateKeyInfoFactory.CreatePrivateKeyInfo(pair.Private).GetDerEncoded()) + "\n-----END PRIVATE KEY-----";

        Assert.True(SWCryptographyService.IsED25519PrivateKey(pem));
        Assert.False(SWCryptographyService.IsED25519PrivateKey("plainhmacsecret"));
        var data = Encoding.ASCII.GetBytes("symbol=BTCUSDT&timestamp=1");
        var signature = SWCryptographyService.SignED25519(SWCryptographyService.ExtractED25519PrivateKeyBytes(pem), data);

        var verifier = new Ed25519Signer();
        verifier.Init(false, pair.Public);
        verifier.BlockUpdate(data, 0, data.Length);
        Assert.True(verifier.VerifySignature(signature));
    }

    [Fact]
    public async Task Server_requests_carry_an_ecdsa_signature_of_timestamp_and_body()
    {
        var settings = new StoredEngineSettings();
        var (publicKey, _) = await SWCryptographyService.GenerateECDSAKeyPair(null, settings);
        var request = new HttpRequestMessage(System.Net.Http.HttpMethod.Post, new Uri("https://127.0.0.1:1/private/exchanges"));
        request.SignECDSARequest("{\"a\":1}", settings);

        var timestamp = request.Headers.GetValues(SWCryptographyService.TimestampHeader).Single();
        var signature = Convert.FromBase64String(request.Headers.GetValues(SWCryptographyService.SignatureHeader).Single());
        var verifier = SignerUtilities.GetSigner("SHA-256withECDSA");
        verifier.Init(false, PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey)));
        var bytes = Encoding.UTF8.GetBytes(timestamp + "{\"a\":1}");
        verifier.BlockUpdate(bytes, 0, bytes.Length);
        Assert.True(verifier.VerifySignature(signature));
    }

    /// <summary>Engine settings kept in memory between calls.</summary>
    private class StoredEngineSettings : MITEVEX.Models.Interfaces.IEngineSettingsService
    {
        private EngineSettingsDTO _settings = new();
        public string GetUserBaseCurrency() => "USD";
        public EngineSettingsDTO GetEngineSettingsClone() => JsonSerializer.Deserialize<EngineSettingsDTO>(JsonSerializer.Serialize(_settings));
        public bool UpdateTo(EngineSettingsDTO newEngineSettings) { _settings = newEngineSettings; return true; }
        public bool SubscribeToSettingsChanged(SWSubscribeType subscribeType, Func<EngineSettingsDTO, Task> callback) => true;
    }

    [Fact]
    public async Task Sync_send_lets_each_request_go_once_the_whole_group_is_ready()
    {
        var coordinator = new SyncSendCoordinator(new TestLogger());
        var guid = Guid.NewGuid();
        var helpers = coordinator.RegisterNewSyncSend(guid, 2);
        Assert.True(coordinator.TryGetSWSyncSendInfo(guid, out var info));

        var first = Task.Run(() => { helpers[0].ManualResetEvent.Set(); WaitHandle.WaitAll(info.WaitHandles); info.DateTimeUTCs[0] = DateTime.UtcNow; });
        await Task.Delay(50);
        Assert.False(first.IsCompleted);
        helpers[1].ManualResetEvent.Set();
        await first;

        Assert.NotEqual(default, info.DateTimeUTCs[0]);
        Assert.True(coordinator.TryRemoveSWSyncSendInfo(guid));
        Assert.False(coordinator.TryGetSWSyncSendInfo(guid, out _));
    }
}
