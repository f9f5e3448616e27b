/*
 * Holds application-wide constants and lookups. These are update and release-notes locations, with
 * UpdateURL and ReleaseNotesURL picking the main variants, plus the default form icon, the table
 * of ExchangeDetail entries, the user settings file path, help links and the map from keys to
 * app-wide hotkeys. The exchange table is built when Statics is first touched, so that first use
 * also loads every exchange image through the ExchangeDetail constructor.
 */
using Sandwich.Theming;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MITEVEX.Engine.Settings;
using MITEVEX.WebService.Models;
using Sandwich.Properties;
using Sandwich.Forms;

namespace Sandwich.Forms
{
    public static class Statics
    {
        #region "Constants"
        public const string UpdateURL_RC = @"http://203.0.113.10/Sandwich_RC/";
        public const string UpdateURL_Main = @"http://203.0.113.10/Sandwich/";
        public const string ReleaseNotesURL_RC = @"https://www.vendor-site.example/ReleaseNotes_RC.html";
        public const string ReleaseNotesURL_Main = @"https://www.vendor-site.example/release-notes";
        public const string FAQsURL_Main = @"https://www.vendor-site.example/faqs";

        /// <summary>
        /// These expression properties choose between the main and RC constants. Both currently
        /// return the main one.
        /// </summary>
        public static string UpdateURL => UpdateURL_Main;
        public static string ReleaseNotesURL => ReleaseNotesURL_Main;
        #endregion
        #region "Default Images"
        public static Icon DefaultFormIcon => Resources.SandwichColor;
        #endregion

        #region "Server Objects"
        /// <summary>
        /// Each row gives, in order: exchange, private key label, public key label, key name label,
        /// whether a third entry is shown, its label, then the email, permissions, key name,
        /// created and expiry server flags. An empty private key label appears where the exchange
        /// takes only a public identifier. Exactly one row enables a third entry, labelled as a
        /// passphrase.
        /// </summary>
        private static List<ExchangeDetail> _allExchangesDetails = new List<ExchangeDetail>()
            {
                new ExchangeDetail(ExchangeName.ByBit,"Password","UserName","Name",false,"",false,false,false,false,false),
                new ExchangeDetail(ExchangeName.FTX,"Secret Key","API Key","Label",false,"",false,false,false,false,false),
                new ExchangeDetail(ExchangeName.HuobiDM,"API Key Secret","API Key","Label",false,"",false,true,false,false,false),
                new ExchangeDetail(ExchangeName.KrakenFutures,"Secret","ID","Name",false,"",false,true,true,true,false),
                new ExchangeDetail(ExchangeName.Deribit,"Private Key","API Key","Name",false,"",false,true,true,true,true),
                new ExchangeDetail(ExchangeName.DefiPerpLabs,"","Auto generated ID","Label",false,"",false,false,false,false,false),
                new ExchangeDetail(ExchangeName.BitMEX,"Client Secret","Client ID","Name",false,"",true,true,true,true,true),
                new ExchangeDetail(ExchangeName.DyDxPerp,"Signature for 'dYdX Stark Key'","Signature for 'dYdX Onboarding'","Name",false,"",true,false,false,false,false),
                new ExchangeDetail(ExchangeName.GTXPerp,"","ETH Address","Label",false,"",false,false,false,false,false),
                new ExchangeDetail(ExchangeName.HuobiSwap,"API Secret","API Key","Name",false,"",true,false,false,false,false),
                new ExchangeDetail(ExchangeName.GateUSDTPerp,"API Secret","API Key","Name",false,"",true,false,false,false,false),
                new ExchangeDetail(ExchangeName.KuCoinPerp,"API Secret","API Key","Name",false,"",false,false,false,false,false),
                new ExchangeDetail(ExchangeName.OKEx,"Secret Key","Access Key","Notes",false,"",false,true,true,true,true),
                new ExchangeDetail(ExchangeName.PhemexPerp,"Private Key","Public Key","Name",false,"",false,false,false,false,false),
                new ExchangeDetail(ExchangeName.DeribitSandWich,"Secret","Key ID","Name",false,"",false,false,false,false,false),
                new ExchangeDetail(ExchangeName.BinanceUSDM,"Secret Key","API Key","Label",true,"Passphrase",false,false,false,false,false),
                new ExchangeDetail(ExchangeName.GMX,"","xPub, yPub, zPub","Label",false,"",false,false,false,false,false),
                new ExchangeDetail(ExchangeName.BinanceCoinM,"Secret","API Key","Name",false,"",false,true,true,true,false)
            };
        /// <summary>
        /// Returns the same list object each time, so a caller that changes it changes it for every
        /// other caller.
        /// </summary>
        public static List<ExchangeDetail> AllExchangesDetails => _allExchangesDetails;
        #endregion
        /// <summary>
        /// Rebuilt on each read, so it follows whatever EngineStatics.SettingsFolder currently
        /// holds.
        /// </summary>
        public static string UserSettingsFilePath
        {
            get
            {
                string fileName = "UserSettings.Json";

                return System.IO.Path.Combine(EngineStatics.SettingsFolder, fileName);
            }
        }

        #region "FAQs"

        /// <summary>
        /// These are plain static fields, not constants, so code can reassign them at run time.
        /// </summary>
        public static string TelegramHelpLink = "https://www.vendor-site.example/faqs/how-to-setup-telegram-bot";
        public static string FaqRates_HowToAvoid = @"https://www.vendor-site.example/faqs/how-to-avoid-rate-limits";
        public static string FaqRates_WhatAreThey = @"https://www.vendor-site.example/faqs/what-are-rate-limits";
        #endregion

        #region "AppWide HotKeys"
        /// <summary>
        /// Maps a key to the HotKey it triggers. Dictionary keys are unique, so each key triggers
        /// one action. N opens a duplicate of the active window rather than navigating.
        /// </summary>
        public static Dictionary<Keys, HotKey> AppWideHotkeys = new Dictionary<Keys, HotKey>()
        {
            { Keys.B, HotKey.Balances},
            { Keys.P, HotKey.Positions},
            { Keys.O, HotKey.Orders},
            { Keys.D, HotKey.PortfolioDashboard},
            { Keys.E, HotKey.Exposures},
            { Keys.S, HotKey.AutomationStation},
            { Keys.G, HotKey.AlgoManager},
            { Keys.W, HotKey.Watchlist},
            { Keys.Q, HotKey.CLI},
            { Keys.T, HotKey.DMA},
            { Keys.K, HotKey.Keys},
            { Keys.N, HotKey.DuplicateWindow},
        };
        #endregion
    }
}
