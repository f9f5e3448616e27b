/*
 * Relative explorer API paths, written without the leading slash that the Lighter /api/v1 paths
 * carry.
 */
namespace MITEVEX.Engine.Exchanges.Lighter
{
	public static class LighterExplorerEndpoints
    {
        public const string Markets = "api/markets";
        public const string Search = "api/search";
        public const string Logs = "api/logs";
        public const string Positions = "api/positions";
        public const string Assets = "api/assets";
    }
}
