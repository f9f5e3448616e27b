/*
 * Maps menu and view captions to short symbol strings, most of them emoji or a few letters, held
 * in one static dictionary that is built when the class is first used. Callers test a caption with
 * ContainsKey and then fetch its symbol with GetSymbol, because the fetch throws for an unknown
 * caption.
 */
namespace Sandwich.Theming
{
    public static class ThemeSymbols
    {
        /// <summary>
        /// Keys are matched exactly and case-sensitively, including the doubled ampersands, so a
        /// lookup must pass the caption in that same form. Each key may appear only once: a
        /// repeated key makes the initializer throw and the class fail to load. Several captions
        /// share one symbol, such as the three that map to ∀.
        /// </summary>
        private static readonly Dictionary<string, string> _symbols = new Dictionary<string, string>
        {
            { "Cancel Selected", "🗙" },
            { "Trade DMA", "📈" },
            { "Detail", "💡" },
            { "Show Currency", "$" },
            { "Hide Currency", "$" },
            { "Currency Conversions", "¥/$" },
            { "Hide Current Column", "🚫" },
            { "Choose Columns", "☰" },
            { "Column View", "📊" },
            { "Format Column", "‱" },
            { "Close At Market", "🗙" },
            { "User Settings", "⚙️" },
            { "Reset OTP Mechanism", "🔒" },
            { "Logout && Close", "⍈" },
            { "Manage Keys", "🔑" },
            { "Add Key", "➕" },
            { "Portfolio Dashboard", "🖥" },
            { "Accounts", "" },
            { "Balances", "₿" },
            { "Positions", "P" },
            { "Orders", "O" },
            { "Recent Orders", "RO" },
            { "DMA", "📈" },
            { "SMO", "" },
            { "Feedback", "📣" },
            { "Log", "📝" },
            { "Websocket Summary", "🚦" },
            { "Funding", "💰" },
            { "Fees && Affiliates", "💎" },
            { "Deposits && Withdrawals", "💸" },
            { "Historical Trades", "📙" },
            { "Historical Orders", "📕" },
            { "Global Orderbook", "🌍" },
            { "Global Trades (Volume + Direction)", "🌐" },
            { "Index Viewer (Maker)", "🔮" },
            { "Funding Viewer", "🔍" },
            { "Request a Feature", "🛎" },
            { "Report an Issue", "❗" },
            { "Run Diagnostic Tool", "🔧" },
            { "Internet Health Monitor", "📶" },
            { "Show Getting Started Page", "🏠" },
            { "Show Help", "❓" },
            { "Check for Updates", "🔄" },
            { "Release Notes", "📖" },
            { "About Sandwich", "[:]" },
            { "Clear All", "🗙" },
            { "From Selection Dialog", "🗂" },
            { "Last Loaded Keys", "📄" },
            { "From Tag", "🏷" },
            { "Reload Selected", "🔄" },
            { "Reload All", "∀" },
            { "Load All", "∀" },
            { "Load Selected", "⚪️" },
            { "Unload Selected", "🚫" },
            { "Unload All", "∀" },
            { "Tags", "🏷" },
            { "Edit", "✏️" },
            { "Delete", "➖" },
            { "Orderbook", "OB" },
            { "Price Chart", "📈" },
            { "Instrument Details", "ⓘ" }
        };

        /// <summary>
        /// Lets a caller test a caption before calling GetSymbol; a null key throws rather than
        /// returning false.
        /// </summary>
        public static bool ContainsKey(string key)
        {
            return _symbols.ContainsKey(key);
        }

        public static string? GetSymbol(string key)
        {
            // Uses the indexer, so an unknown caption throws KeyNotFoundException instead of
            // yielding null.
            return _symbols[key];
        }
    }
}
