/*
 * Maps menu and panel captions to short glyphs (emoji, Unicode symbols or letter abbreviations) in
 * one static lookup. ContainsKey lets a caller check for a caption first, since GetSymbol indexes
 * the dictionary directly and throws KeyNotFoundException for an unknown caption.
 */
using System.Collections.Generic;

namespace Sandwich.Theming
{
    public static class ThemeSymbols
    {
        #region Public Constants

        /// <summary>
        /// Keys must match captions exactly and case-sensitively, including the doubled
        /// "&amp;&amp;" that WinForms shows as one ampersand, so lookups must use the raw caption
        /// text. Several captions share a glyph. A duplicate key here would make Add throw during
        /// type initialization, so each key must be unique.
        /// </summary>
        static Dictionary<string, string> _symbols = new Dictionary<string, string>()
        {
            { "Cancel Selected", "🗙" },
            { "Trade DMA", "📈" },
            { "Detail", "\U0001F4A1"},
            { "Show Currency", "$" },
            { "Hide Currency", "$" },
            { "Currency Conversions", "¥/$" }, 
            { "Hide Current Column", "\U0001F6AB" },
            { "Choose Columns", "☰" },
            { "Column View", "\U0001F4CA" },
            { "Format Column", "‱" },
            { "Close At Market", "🗙" },
            { "User Settings", "⚙️" },
            { "Reset OTP Mechanism", "🔒" },
            { "Logout && Close", "⍈" },
            { "Manage Keys", "🔑" },
            { "Add Key", "➕" },
            { "Portfolio Dashboard", "\U0001F5A5" },
            { "Accounts", "\U0001F464" },
            { "Balances", "\u20BF" },
            { "Positions", "P" },
            { "Orders", "O" },
            { "Recent Orders", "RO" },
            { "DMA", "\U0001F4C8" },
            { "SMO", "\U0001F9D0" },
            { "Feedback", "\U0001F4E3" },
            { "Log", "\U0001F4DD" },
            { "Websocket Summary", "\U0001F6A6" },
            { "Funding", "\U0001F4B0" },
            { "Fees && Affiliates", "\U0001F48E" },
            { "Deposits && Withdrawals", "\U0001F4B8" },
            { "Historical Trades", "\U0001F4D9" },
            { "Historical Orders", "\U0001F4D5" },
            { "Global Orderbook", "\U0001F30D" },
            { "Global Trades (Volume + Direction)", "\U0001F310" },
            { "Index Viewer (Maker)", "\U0001F52E" },
            { "Funding Viewer", "\U0001F50D" },
            { "Request a Feature", "\U0001F6CE" },
            { "Report an Issue", "❗" },
            { "Run Diagnostic Tool", "\U0001F527" },
            { "Internet Health Monitor", "\U0001F4F6" },
            { "Show Getting Started Page", "\U0001F3E0" },
            { "Show Help", "❓" },
            { "Check for Updates", "\U0001F504" },
            { "Release Notes", "\U0001F4D6" },
            { "About Sandwich", "[:]" },
            { "Clear All", "🗙" },
            { "From Selection Dialog", "🗂" },
            { "Last Loaded Keys", "\U0001F4C4" },
            { "From Tag", "🏷" },
            { "Reload Selected", "\U0001F504" },
            { "Reload All", "∀" },
            { "Load All", "∀" },
            { "Load Selected", "⚪️" },
            { "Unload Selected", "\U0001F6AB" },
            { "Unload All", "∀" },
            { "Tags", "🏷" },
            { "Edit", "✏️" },
            { "Delete", "➖" },
            { "Orderbook", "OB" },
            { "Price Chart", "\U0001F4C8" },
            { "Instrument Details", "ⓘ" }
        };

        #endregion Public Constants

        #region Public Methods

        public static bool ContainsKey(string key)
        {
            // A null key throws ArgumentNullException rather than returning false.
            return _symbols.ContainsKey(key);
        }
        
        public static string GetSymbol(string key)
        {
            // Throws KeyNotFoundException when the caption is absent.
            return _symbols[key];
        }

        #endregion Public Methods
    }
}
