using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.NewDelhi
{
    /// <summary>
    /// Channel names of the engine API and the addresses of a server's REST and socket API.
    /// </summary>
    public static class NewDelhiStatics
    {
        /// <summary>
        /// Each SWChannel by its name, as subscription requests send it.
        /// </summary>
        public static readonly Dictionary<string, SWChannel> NewDelhiChannels =
            Enum.GetValues(typeof(SWChannel)).Cast<SWChannel>().ToDictionary(c => c.ToString(), StringComparer.OrdinalIgnoreCase);

        public static string GetApiRestBaseUrl(IServerConfig serverConfig) => $"https://{serverConfig.IpAddress}:{serverConfig.Port}/";

        public static string GetApiWebSocketBaseUrl(IServerConfig serverConfig) => $"wss://{serverConfig.IpAddress}:{serverConfig.Port}/";
    }
}
