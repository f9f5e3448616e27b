using Newtonsoft.Json;
using QRCoder;
using SandwichAPIHandler;
using Sandwich.PortfolioManager.Classes;
using Sandwich.PortfolioManager.Forms.Credentials;
using Sandwich.PortfolioManager.Forms.ExchangeTrading;
using Sandwich.PortfolioManager.Forms.HelpAbout;
using Sandwich.PortfolioManager.Forms.HelpAbout.Logging;
using Sandwich.PortfolioManager.Forms.Logging.Tab1;
using Sandwich.PortfolioManager.Forms.Testing;
using Sandwich.PortfolioManager.Forms.UserControls.Telegram.AdminCommandPrompt;
using Sandwich.PortfolioManager.Forms.UserControls.Telegram.AdminCommandsAndLogging;
using Sandwich.PortfolioManager.Forms.UserControls.Telegram.Messages;
using MITEVEX.Engine;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.DockingHelper;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Extensions;

using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Messaging;
using MITEVEX.Engine.Preferences;
using MITEVEX.Engine.Primitives;
using MITEVEX.WebService.Models;



using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Timers;
using System.Windows.Forms;
using Timer = System.Timers.Timer;

namespace Sandwich.PortfolioManager.Forms {
    public partial class frmSandwich : Form {
        #region SWExchange debugging logic
        
        /// <summary>
        /// This is an async void event handler, so an exception escaping it would not return to the
        /// caller and would surface on the UI thread. Every step stays inside the try, and failures
        /// are only logged.
        /// </summary>
        private async void miLoadSWExchangeProfiles_Click(object sender, EventArgs e) {
            try {


                // Only keys stored under the current tag are loaded. Each is turned into a DTO
                // before being handed to the manager.
                var accountCredentialsList = KeyFileManager.Instance.GetKeysByTag(_tagName);
                await SandwichManager.Instance.LoadKeys(accountCredentialsList.Select(x => {
                    return x.GetDTO();
                }).ToList());


                // Accounts are read back after LoadKeys completes, so this loop sees whatever the
                // manager ended up holding, including any failed loads.
                foreach (var item in SandwichManager.Instance.GetAccounts()) {
                    // A failed exchange is logged and the loop moves on, so one bad key does not
                    // stop the others from being recorded.
                    if (item.SWExchange == null) {
                        Loggers.Instance?.LoggerSync?.Info("SWExchange " + item.Key.ExchangeName.ToString() + " did not load properly. Go check it out.");
                    }


                    // Both lists get one entry per account, in the same order, even when
                    // SWExchange is null, so a name and its reference share an index. The weak
                    // reference does not keep the exchange alive, so it can be collected once the
                    // manager drops it.
                    WeakReference swExchangeReferenceObject = new WeakReference(item.SWExchange);

                    _weakSWExchangeReferences.Add(swExchangeReferenceObject);

                    _swExchangeNames.Add(item.Key.ExchangeName);

                }

                Loggers.Instance?.LoggerSync?.Info("SandiwchManager Created all the SWEchanges.");



            } catch (Exception ex) {

                Loggers.Instance?.LoggerSync?.Error(ex, "miCreateSWExchangeWeakReferences_Click");
            }


        }

        private async void miCurrencyConverterPricesDropdown_click(object sender, EventArgs e) {
            try {
                // Menu items without a Tag are ignored without logging.
                if (sender is ToolStripMenuItem toolStripMenuItem && toolStripMenuItem.Tag != null) {

                    // The Tag must be a Tuple of ExchangeName and ExchangeSite. Any other type
                    // throws InvalidCastException here, which the catch below logs.
                    var exchangeNameAndExchangeType = (Tuple<ExchangeName, ExchangeSite>)toolStripMenuItem.Tag;
                    var bob = await SubWay.Instance.GetBob(exchangeNameAndExchangeType.Item1, exchangeNameAndExchangeType.Item2);
                  
                    var converter = bob.ExchangeCurrencyConverter;

                    // Some exchange kinds have no currency converter. This returns before building
                    // the grid instead of passing null prices to it.
                    if (converter is null) {
                        Loggers.Instance?.LoggerSync?.Error("ExchangeCurrencyConverter is null! This happens on Trezor and EthereumAdress exchanges. Cannot show data grid.", "miCurrencyConverterPricesDropdown_click");
                        return;
                    }

                    var prices = converter.GetCurrencyConverterPricesFromInternalDictionaryForDebuggingOnly();
                    var frm = new frmWithDGV<CurrencyConverterPrice>("CurrencyConverter Prices", prices);
                    frm.Show();

                }
            } catch (Exception ex) {
                Loggers.Instance?.LoggerSync?.Error(ex, "miCurrencyConverterPricesDropdown_click");
            }
        }
        private async void miSWCurrenciesDropdown_click(object sender, EventArgs e) {
            try {
                if (sender is ToolStripMenuItem toolStripMenuItem && toolStripMenuItem.Tag != null) {

                    var exchangeNameAndExchangeType = (Tuple<ExchangeName, ExchangeSite>)toolStripMenuItem.Tag;
                    var bob = await SubWay.Instance.GetBob(exchangeNameAndExchangeType.Item1, exchangeNameAndExchangeType.Item2);
                    var swCurrencies = bob.GetSWCurrencies();
                    var frm = new frmWithDGV<SWCurrency>("SW Currencies", swCurrencies);
                    frm.Show();


                }
            } catch (Exception ex) {
                Loggers.Instance?.LoggerSync?.Error(ex, "miSWCurrenciesDropdown_click");
            }
        }

        private async void miSWInstrumentsDropdown_click(object sender, EventArgs e) {
            try {
                if (sender is ToolStripMenuItem toolStripMenuItem && toolStripMenuItem.Tag != null) {

                    var exchangeNameAndExchangeType = (Tuple<ExchangeName, ExchangeSite>)toolStripMenuItem.Tag;
                    var bob = await SubWay.Instance.GetBob(exchangeNameAndExchangeType.Item1, exchangeNameAndExchangeType.Item2);
                    // The instruments are materialized into a list once, before the grid is built.
                    var swInstruments = bob.GetSWInstruments().ToList();
                    var frm = new frmWithDGV<SWInstrument>("SW Instruments", swInstruments);
                    frm.Show();


                }
            } catch (Exception ex) {
                Loggers.Instance?.LoggerSync?.Error(ex, "miSWInstrumentsDropdown_click");
            }
        }

        private async void miUnloadAllSWExchanges_Click(object sender, EventArgs e) {
            try {

                // This only clears what the manager holds. The weak references and names gathered
                // when loading are left in place.
                await SandwichManager.Instance.RemoveAllKeys();
                Loggers.Instance?.LoggerSync?.Info("SandiwchManager Unloaded all the SWExchanges.");

            } catch (Exception ex) {

                Loggers.Instance?.LoggerSync?.Error(ex, "miUnloadAllSWExchanges_Click");
            }


        }

        private async void miViewSubscriptionsDropdown_click(object sender, EventArgs e) {
            try {
                if (sender is ToolStripMenuItem toolStripMenuItem && toolStripMenuItem.Tag != null) {

                    var exchangeNameAndExchangeType = (Tuple<ExchangeName, ExchangeSite>)toolStripMenuItem.Tag;
                    var bob = await SubWay.Instance.GetBob(exchangeNameAndExchangeType.Item1, exchangeNameAndExchangeType.Item2);
                    var swSubscriptions = bob.GetSWSubscriptions();

                    var frm = new frmWithDGV<SWSubscription>("Bob Subscriptions", swSubscriptions);
                    frm.Show();


                }
            } catch (Exception ex) {
                Loggers.Instance?.LoggerSync?.Error(ex, "miViewSubscriptionsDropdown_click");
            }
        }


        #endregion

    }
}
