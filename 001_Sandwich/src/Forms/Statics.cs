/*
 * App-wide static values: the key-to-hot-key map, help and update addresses, and the settings file
 * path. The update feed, release notes link and form icon are chosen by whether the build is RC.
 * It also holds a set of common quote currencies. The computed properties are re-evaluated on each
 * read rather than cached.
 */
using System.Drawing;
using System.Windows.Forms;
using MITEVEX.Models.UIModels.PositionHelperModels;
using MITEVEX.Utilities.FilePathService;
using MITEVEX.Core.Utilities;

namespace Sandwich.Forms;

public static class Statics
{
    /// <summary>
    /// Thirteen letters, each mapped to one action. A Dictionary rejects duplicate keys, so
    /// repeating a letter here makes the class fail when it is first initialised.
    /// </summary>
    public static Dictionary<System.Windows.Forms.Keys, HotKey> AppWideHotkeys =
        new Dictionary<System.Windows.Forms.Keys, HotKey>()
        {
            { Keys.B, HotKey.Balances },
            { Keys.P, HotKey.Positions },
            { Keys.O, HotKey.Orders },
            { Keys.D, HotKey.PortfolioDashboard },
            { Keys.E, HotKey.Exposures },
            { Keys.S, HotKey.AutomationStation },
            { Keys.G, HotKey.AlgoManager },
            { Keys.W, HotKey.Watchlist },
            { Keys.Q, HotKey.CLI },
            { Keys.T, HotKey.DMA },
            { Keys.L, HotKey.DOM },
            { Keys.K, HotKey.Keys },
            { Keys.N, HotKey.DuplicateWindow },
        };

    public static DateTime WinformsSunsetDate { get; } = new DateTime(2026, 07, 15);

    public static string TelegramHelpLink = "https://www.product-site.example/faqs/how-to-setup-telegram-bot";

    public static string FaqRates_HowToAvoid = "https://www.product-site.example/faqs/how-to-avoid-rate-limits";
    public static string FaqRates_WhatAreThey = "https://www.product-site.example/faqs/what-are-rate-limits";

    public const string UpdateURL_RC = "http://203.0.113.10/updates_rc/",
                        UpdateURL_Main = "http://203.0.113.10/updates/";
    /// <summary>
    /// The UpdateURL setting of Sandwich.exe.config, else RC builds point at the RC update feed and
    /// all other builds at the main one. The same switch
    /// picks the release notes link and the form icon.
    /// </summary>
    public static string UpdateURL => System.Configuration.ConfigurationManager.AppSettings["UpdateURL"] ?? (BuildConfigStatics.IsRC ? UpdateURL_RC : UpdateURL_Main);

    
    public const string ReleaseNotesURL_RC = @"https://www.product-site.example/ReleaseNotes_RC.html";
    public const string ReleaseNotesURL_Main = @"https://www.product-site.example/release-notes";
    public static string ReleaseNotesURL => BuildConfigStatics.IsRC ? ReleaseNotesURL_RC : ReleaseNotesURL_Main;

    public const string FAQsURL_Main = @"https://www.product-site.example/faqs";

    public static Icon DefaultFormIcon => BuildConfigStatics.IsRC ? Properties.Resources.SandwichRC : Properties.Resources.SandwichColor;

    /// <summary>
    /// Combines the settings folder from FilePathService with a fixed file name on every read, so
    /// the path follows whatever folder that service returns at the time.
    /// </summary>
    public static string UserSettingsFilePath
    {
        get
        {
            string fileName = "UserSettings.Json";
            return Path.Combine(FilePathService.GetSettingsFolder(), fileName);
        }
    }

    /// <summary>
    /// Lookups use the default case-sensitive comparer, so "usdt" does not match "USDT".
    /// </summary>
    public static readonly HashSet<string> PopularQuoteCurrencies = [ "USDT", "USDC", "USD", "KRW", "FDUSD", ];
}
