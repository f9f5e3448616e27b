/*
 * Debug menu handlers for the main form that open inspection windows over the running exchange
 * objects and trigger diagnostic actions. Some submenus are rebuilt every time they open. The
 * currency-converter and Bob-subscription menus list one item per distinct initialised exchange
 * name and site from the Bob DTOs. The SWExchange-subscription and account-instrument menus list
 * each loaded SWExchange. Each generated item keeps its key or exchange object in Tag, and a
 * shared click handler reads Tag back to fetch data and show it in a grid window. Other handlers
 * open tool forms, drive the hosted API, raise unhandled exceptions on purpose or flip static
 * algo-chart flags.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.CurrencyConverters;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.WebService.Models;
using Sandwich.ServiceProviders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Sandwich.Forms.Billing;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.Debugging;
using Sandwich.PortfolioManager.Forms.Testing;
using Sandwich.SupportTools.Automation;

namespace Sandwich.PortfolioManager.Forms
{
   public partial class frmSandwich : Form, IEngineRequiredUserInterface
   {
      /// <summary>
      /// Click handler for the items built by miCurrencyConverterExchangeRates_DropDownOpening. It
      /// reads the exchange name and site from Tag, fetches the matching Bob and shows the currency
      /// converter's raw exchange-rate nodes in a grid window.
      /// </summary>
      private async void miCurrencyConverterExchangeRatesDropdown_click(object sender, EventArgs e)
      {
         try
         {
            // Items added by the dropdown-opening handler are the only expected senders; any other
            // sender falls through and nothing happens.
            if (sender is ToolStripMenuItem tsmi)
            {
               // Tag holds the Tuple set when the item was built; a cast from any other type
               // throws and ends up in the catch below.
               if (tsmi.Tag == null) return;
               (ExchangeName exchangeName, ExchangeSite exchangeSite) = (Tuple<ExchangeName, ExchangeSite>)tsmi.Tag;

               // The "as Bob" cast turns a result of another type into null, so both a missing and
               // a differently typed result reach the exception on the next line.
               Bob bob = await ServiceProviders.WinFormsServiceProvider.SubWay.GetBob(exchangeName, exchangeSite, true) as Bob;
               if (bob == null) throw new Exception("Viewing Currency Conversions requires Bob");

               ExchangeCurrencyConverter ecc = bob.ExchangeCurrencyConverter;
               // A missing converter is logged and the method returns without opening a window,
               // rather than throwing.
               if (ecc == null)
               {
                  await ServiceProviders.WinFormsServiceProvider.Logger.Error(
                     "ExchangeCurrencyConverter is null! This happens on Trezor and EthereumAdress exchanges. Cannot show data grid."
                     , GetMethodName());
                  return;
               }

               // The node list is taken once here; the grid window shows that snapshot and does
               // not refresh with later converter changes.
               List<ExchangeRateNode> nodes = ecc.GetCurrencyConverterExchangeRateNodesFromInternalDictionaryForDebuggingOnly();
               frmWithDGV<ExchangeRateNode> frm = new frmWithDGV<ExchangeRateNode>("CurrencyConverter Exchange Rates", nodes);
               frm.Show();

            }
         }
         catch (Exception ex)
         {
            // The logging call has its own empty catch so that a failing logger cannot let an
            // exception escape this async void handler. The same pattern appears in every handler
            // below that logs.
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Rebuilds the submenu on each opening so it reflects the exchanges initialised at that
      /// moment.
      /// </summary>
      private async void miCurrencyConverterExchangeRates_DropDownOpening(object sender, EventArgs e)
      {
         try
         {
            // Clearing first stops items from piling up, because this runs on every opening.
            miCurrencyConverterExchangeRates.DropDownItems.Clear();
            // Only initialised DTOs are listed. Distinct works here because Tuple compares by
            // value, so several DTOs with the same name and site, for example two accounts on one
            // exchange, collapse into a single menu item.
            List<Tuple<ExchangeName, ExchangeSite>> apiNamesAndSites = ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs()
                     .Where(x => x.Initialised == true)
                     .Select(a => new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite))
                     .Distinct()
                     .ToList();
            foreach (Tuple<ExchangeName, ExchangeSite> apiNameAndSite in apiNamesAndSites)
            {
               // The label is "name | site", for example an entry whose name and site print as A
               // and B reads "A | B".
               ToolStripItem tsi = miCurrencyConverterExchangeRates.DropDownItems.Add(apiNameAndSite.Item1.ToString() + " | " + apiNameAndSite.Item2.ToString());
               tsi.Click += miCurrencyConverterExchangeRatesDropdown_click;
               // The tuple stored in Tag is what the click handler deconstructs, so the two must
               // keep the same Tuple<ExchangeName, ExchangeSite> type.
               tsi.Tag = apiNameAndSite;
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Builds the mappings submenu in the same way as the exchange-rates submenu, but wires each
      /// item to miCurrencyConverterMappingsDropdown_click.
      /// </summary>
      private async void miCurrencyConverterMappings_DropDownOpening(object sender, EventArgs e)
      {
         try
         {
            miCurrencyConverterMappings.DropDownItems.Clear();
            List<Tuple<ExchangeName, ExchangeSite>> apiNamesAndSites = ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs()
                     .Where(x => x.Initialised == true)
                     .Select(a => new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite))
                     .Distinct()
                     .ToList();
            foreach (Tuple<ExchangeName, ExchangeSite> apiNameAndSite in apiNamesAndSites)
            {
               ToolStripItem tsi = miCurrencyConverterMappings.DropDownItems.Add(apiNameAndSite.Item1.ToString() + " | " + apiNameAndSite.Item2.ToString());
               tsi.Click += miCurrencyConverterMappingsDropdown_click;
               tsi.Tag = apiNameAndSite;
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Resolves the Bob for the clicked exchange and site and shows the converter's display
      /// mappings in a grid window. It has the same Tag, Bob and null-converter checks as the
      /// exchange-rates view.
      /// </summary>
      private async void miCurrencyConverterMappingsDropdown_click(object sender, EventArgs e)
      {
         try
         {
            if (sender is ToolStripMenuItem tsmi)
            {
               if (tsmi.Tag == null) return;
               (ExchangeName exchangeName, ExchangeSite exchangeSite) = (Tuple<ExchangeName, ExchangeSite>)tsmi.Tag;

               Bob bob = await ServiceProviders.WinFormsServiceProvider.SubWay.GetBob(exchangeName, exchangeSite, true) as Bob;
               if (bob == null) throw new Exception("Viewing Currency Conversions requires Bob");

               ExchangeCurrencyConverter ecc = bob.ExchangeCurrencyConverter;

               if (ecc == null)
               {

                  await ServiceProviders.WinFormsServiceProvider.Logger.Error(
                     "ExchangeCurrencyConverter is null! This happens on Trezor and EthereumAdress exchanges. Cannot show data grid."
                     , GetMethodName());
                  return;
               }

               // The converter builds DisplayExchangeRateNode rows for the grid, unlike the
               // exchange-rates view, which shows the raw ExchangeRateNode list.
               List<DisplayExchangeRateNode> displayValues = ecc.GetCurrencyConverterDisplayExchangeRateNodesForDebuggingOnly();

               frmWithDGV<DisplayExchangeRateNode> frm = new frmWithDGV<DisplayExchangeRateNode>("CurrencyConverter Mappings", displayValues);
               frm.Show();

            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Builds the not-found submenu from initialised, distinct exchange name and site pairs and
      /// wires each item to miCurrencyConverterNotFoundDropdown_click.
      /// </summary>
      private async void miCurrencyConverterNotFound_DropDownOpening(object sender, EventArgs e)
      {
         try
         {
            miCurrencyConverterNotFound.DropDownItems.Clear();
            List<Tuple<ExchangeName, ExchangeSite>> apiNamesAndSites = ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs()
                     .Where(x => x.Initialised == true)
                     .Select(a => new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite))
                     .Distinct()
                     .ToList();
            foreach (Tuple<ExchangeName, ExchangeSite> apiNameAndSite in apiNamesAndSites)
            {
               ToolStripItem tsi = miCurrencyConverterNotFound.DropDownItems.Add(apiNameAndSite.Item1.ToString() + " | " + apiNameAndSite.Item2.ToString());
               tsi.Click += miCurrencyConverterNotFoundDropdown_click;
               tsi.Tag = apiNameAndSite;
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Shows the rates the converter has already reported as not found, for the clicked exchange
      /// and site.
      /// </summary>
      private async void miCurrencyConverterNotFoundDropdown_click(object sender, EventArgs e)
      {
         try
         {
            if (sender is ToolStripMenuItem tsmi)
            {
               if (tsmi.Tag == null) return;
               (ExchangeName exchangeName, ExchangeSite exchangeSite) = (Tuple<ExchangeName, ExchangeSite>)tsmi.Tag;

               Bob bob = await ServiceProviders.WinFormsServiceProvider.SubWay.GetBob(exchangeName, exchangeSite, true) as Bob;
               if (bob == null) throw new Exception("Viewing Currency Conversions requires Bob");

               ExchangeCurrencyConverter ecc = bob.ExchangeCurrencyConverter;

               if (ecc == null)
               {

                  await ServiceProviders.WinFormsServiceProvider.Logger.Error(
                     "ExchangeCurrencyConverter is null! This happens on Trezor and EthereumAdress exchanges. Cannot show data grid."
                     , GetMethodName());
                  return;
               }

               // The rows are plain strings, so the grid window is built with string as its item
               // type.
               List<string> displayValues = ecc.GetCurrencyConverterAlreadyReportedExchangeRatesAsNotFoundForDebuggingOnly();

               frmWithDGV<string> frm = new frmWithDGV<string>("CurrencyConverter Not Found", displayValues);
               frm.Show();

            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Builds the Bob-subscriptions submenu from the same initialised, distinct exchange name and
      /// site pairs as the currency-converter menus.
      /// </summary>
      private async void miViewBobSubscriptions_DropDownOpening(object sender, EventArgs e)
      {
         try
         {
            miViewBobSubscriptions.DropDownItems.Clear();
            List<Tuple<ExchangeName, ExchangeSite>> apiNamesAndSites = ServiceProviders.WinFormsServiceProvider.SubWay.GetBobDTOs()
                     .Where(x => x.Initialised == true)
                     .Select(a => new Tuple<ExchangeName, ExchangeSite>(a.ExchangeName, a.ExchangeSite))
                     .Distinct()
                     .ToList();
            foreach (Tuple<ExchangeName, ExchangeSite> apiNameAndSite in apiNamesAndSites)
            {
               ToolStripItem tsi = miViewBobSubscriptions.DropDownItems.Add(apiNameAndSite.Item1.ToString() + " | " + apiNameAndSite.Item2.ToString());
               tsi.Click += miViewBobSubscriptionsDropdown_click;
               tsi.Tag = apiNameAndSite;
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Shows the subscriptions held by the Bob for the clicked exchange and site.
      /// </summary>
      private async void miViewBobSubscriptionsDropdown_click(object sender, EventArgs e)
      {
         try
         {
            if (sender is ToolStripMenuItem tsmi)
            {
               if (tsmi.Tag == null) return;
               (ExchangeName exchangeName, ExchangeSite exchangeSite) = (Tuple<ExchangeName, ExchangeSite>)tsmi.Tag;

               // The result is used without the "as Bob" cast and null check of the converter
               // views. GetSWSubscriptions is called on whatever GetBob returns, and any exception
               // this raises is logged by the catch below.
               var bob = await ServiceProviders.WinFormsServiceProvider.SubWay.GetBob(exchangeName, exchangeSite, true);
               List<SWSubscription> subscriptions = bob.GetSWSubscriptions();

               frmWithDGV<SWSubscription> frm = new frmWithDGV<SWSubscription>("Bob Subscriptions", subscriptions);
               frm.Show();
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Lists each loaded SWExchange, labelled by exchange name, site and account name. There is
      /// no Distinct step, so two accounts on the same exchange get separate items.
      /// </summary>
      private async void miViewSWExchangeSubscriptions_DropDownOpening(object sender, EventArgs e)
      {
         try
         {
            miViewSWExchangeSubscriptions.DropDownItems.Clear();
            // The list is read at opening time; exchanges loaded later appear the next time the
            // menu opens.
            List<ISWExchange> swExchanges = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
            foreach (ISWExchange swExchange in swExchanges)
            {
               ToolStripItem tsi = miViewSWExchangeSubscriptions.DropDownItems.Add(swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString() + " | " + swExchange.SWExchangeInfo.KeyDTO.Site.ToString() + " | " + swExchange.SWExchangeInfo.KeyDTO.AccountName);
               tsi.Click += miViewSWExchangeSubscriptionsDropdown_click;
               // The exchange object itself goes into Tag, so the click handler uses this instance
               // rather than looking the exchange up again.
               tsi.Tag = swExchange;
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Reads the SWExchange stored in Tag and shows its subscriptions in a grid window.
      /// </summary>
      private async void miViewSWExchangeSubscriptionsDropdown_click(object sender, EventArgs e)
      {
         try
         {
            if (sender is ToolStripMenuItem tsmi)
            {
               if (tsmi.Tag == null) return;
               // A direct cast, so a Tag of another type throws and is logged instead of being
               // ignored.
               ISWExchange swExchange = (ISWExchange)tsmi.Tag;
               List<SWSubscription> subscriptions = swExchange.GetSWSubscriptions();

               frmWithDGV<SWSubscription> frm = new frmWithDGV<SWSubscription>("SWExchange Subscriptions", subscriptions);
               frm.Show();
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Builds the account-instruments submenu with the same labels and Tag contents as the
      /// SWExchange-subscriptions menu.
      /// </summary>
      private async void miAccountInstruments_DropDownOpening(object sender, EventArgs e)
      {
         try
         {
            miAccountInstruments.DropDownItems.Clear();
            List<ISWExchange> swExchanges = ServiceProviders.WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
            foreach (ISWExchange swExchange in swExchanges)
            {
               ToolStripItem tsi = miAccountInstruments.DropDownItems.Add(swExchange.SWExchangeInfo.KeyDTO.ExchangeName.ToString() + " | " + swExchange.SWExchangeInfo.KeyDTO.Site.ToString() + " | " + swExchange.SWExchangeInfo.KeyDTO.AccountName);
               tsi.Click += miAccountInstrumentDropdown_click;
               tsi.Tag = swExchange;
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Shows the account instruments of the SWExchange stored in the clicked item's Tag.
      /// </summary>
      private async void miAccountInstrumentDropdown_click(object sender, EventArgs e)
      {
         try
         {
            if (sender is ToolStripMenuItem tsmi)
            {
               if (tsmi.Tag == null) return;
               ISWExchange swExchange = (ISWExchange)tsmi.Tag;
               // The list comes from the exchange object captured when the menu was built.
               List<AccountInstrumentDTO> accountInstrumentDTOs = swExchange.GetAccountInstruments();

               frmWithDGV<AccountInstrumentDTO> frm = new frmWithDGV<AccountInstrumentDTO>("Account Instruments", accountInstrumentDTOs);
               frm.Show();
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }

      }

      /// <summary>
      /// Opens the task manager directly on its Buffers insight view.
      /// </summary>
      private async void miBuffers_Click(object sender, EventArgs e)
      {
         try
         {
            await OpenTaskManager(Sandwich.Forms.TaskManager.Insights.ucTaskManagerInsights.TaskManagerInsightView.Buffers);
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Opens the order book tester as a modeless window; any constructor failure is logged
      /// through Error_UI.
      /// </summary>
      private async void miOrderBookTester_Click(object sender, EventArgs e)
      {
         try
         {
            Sandwich.Sandbox.frmOrderBookTester frmOBTester = new Sandwich.Sandbox.frmOrderBookTester();
            frmOBTester.Show();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, GetMethodName()); } catch { }
         }
      }
      /// <summary>
      /// Calls the test helper for an unhandled exception thrown from async void code. There is no
      /// try/catch, so the exception goes to whatever unhandled-exception handling the application
      /// has.
      /// </summary>
      private void miDontClickHere1_Click(object sender, EventArgs e)
      {
         ExceptionTestingHelper.ThrowUnhandledExceptionFromAsyncVoid();
      }
      /// <summary>
      /// Calls the test helper for an unhandled exception raised inside a threading timer callback.
      /// </summary>
      private void miDontClickHere2_Click(object sender, EventArgs e)
      {
         ExceptionTestingHelper.ThrowUnhandledExceptionInThreadingTimer();
      }
      /// <summary>
      /// Throws on the UI thread with no handler, as the exception text states.
      /// </summary>
      private void miDontClickHere3_Click(object sender, EventArgs e)
      {
         throw new Exception("This method illustrates what happens when an exception is thrown on the UI thread and not handled.");
      }

      /// <summary>
      /// Calls the test helper for an unhandled exception thrown inside a task.
      /// </summary>
      private void miDontClickHere4_Click(object sender, EventArgs e)
      {
         ExceptionTestingHelper.ThrowUnhandledExceptionInTask();
      }
      /// <summary>
      /// Asks for a file and opens the algo inspector on it as a modeless window.
      /// </summary>
      private async void algoCacheInspectorToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            // The path is copied out before the dialog is disposed. If the dialog is not
            // confirmed, the path keeps its initial value and the emptiness check returns early.
            string filePath = "";
            using (var openFileDialog = new OpenFileDialog())
            {
               if (openFileDialog.ShowDialog() == DialogResult.OK)
               {
                  filePath = openFileDialog.FileName;
               }
            }
            if (string.IsNullOrEmpty(filePath)) return;
            frmAlgoInspector frm = new frmAlgoInspector(filePath);
            frm.Show();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Shows the billing account form modally, centred on its parent and not in the taskbar. The
      /// using block disposes it once ShowDialog returns.
      /// </summary>
      private void miBillingAccountToolStripMenuItem_Click(object sender, EventArgs e)
      {
         using (frmBillingAccount frm = new frmBillingAccount())
         {
            frm.ShowInTaskbar = false;
            frm.StartPosition = FormStartPosition.CenterParent;
            frm.ShowDialog();
         }
      }

      private async void miTWAP2_Click(object sender, EventArgs e)
      {
      }

      /// <summary>
      /// Opens the Binance order exercise form modeless; construction errors are logged.
      /// </summary>
      private async void testBinanceOrderFeedbackToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            frmExerciseBinanceOrders frm = new frmExerciseBinanceOrders();
            frm.Show();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Opens the algo manager window modeless; construction errors are logged.
      /// </summary>
      private async void algoManagerToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            frmSWAlgoManager frm = new frmSWAlgoManager();
            frm.Show();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Opens the automations form. There is no try/catch here, so a constructor failure is not
      /// logged by this handler.
      /// </summary>
      private void automationsToolStripMenuItem_Click(object sender, EventArgs e)
      {
         frmAutomations frm = new frmAutomations();
         frm.Show();
      }

      /// <summary>
      /// Opens the Swagger view of the hosted API, if one is configured.
      /// </summary>
      private async void miDebugViewSwagger_Click(object sender, EventArgs e)
      {
         try
         {
            // A null APISpietkop means this process is not set up to host the API. The handler
            // only logs a warning and returns.
            if (WinFormsServiceProvider.APISpietkop == null)
            {
               await WinFormsServiceProvider.Logger.Warn($"APISpietkop does not seem to be set up. Are you sure this startup project should host the API?");
               return;
            }
            WinFormsServiceProvider.APISpietkop.ViewSwagger();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Starts the hosted API after the same null check as the Swagger handler.
      /// </summary>
      private async void miDebugStartAPI_Click(object sender, EventArgs e)
      {
         try
         {
            if (WinFormsServiceProvider.APISpietkop == null)
            {
               await WinFormsServiceProvider.Logger.Warn($"APISpietkop does not seem to be set up. Are you sure this startup project should host the API?");
               return;
            }
            // StartAPI is awaited, so any failure while starting is caught and logged here.
            await WinFormsServiceProvider.APISpietkop.StartAPI();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Stops the hosted API after the same null check; StopAPIIfItIsSet is called without
      /// awaiting.
      /// </summary>
      private async void miDebugStopAPI_Click(object sender, EventArgs e)
      {
         try
         {
            if (WinFormsServiceProvider.APISpietkop == null)
            {
               await WinFormsServiceProvider.Logger.Warn($"APISpietkop does not seem to be set up. Are you sure this startup project should host the API?");
               return;
            }
            // Unlike the other handlers, the catch below logs only ex.Message with the method
            // name, not the exception object.
            WinFormsServiceProvider.APISpietkop.StopAPIIfItIsSet();
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(ex.Message, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// CallerMemberName fills in the calling member's name at each call site, so every log entry
      /// names the handler it came from without hard-coded strings.
      /// </summary>
      private static string GetMethodName([System.Runtime.CompilerServices.CallerMemberName] string memberName = "") => memberName;

      private void miAPiAlgos_Click(object sender, EventArgs e)
      {

      }

      /// <summary>
      /// Shows cashier statistics in a PropertyGrid inside a temporary modal form, with a Refresh
      /// button that fetches a new stats object.
      /// </summary>
      private async void cashierToolStripMenuItem_Click(object sender, EventArgs e)
      {
         try
         {
            // The using block disposes the form and its controls once the modal dialog closes.
            using (Form frm = new Form())
            {
               frm.Width = 640; frm.Height = 430;
               PropertyGrid pg = new PropertyGrid();
               pg.Dock = DockStyle.Fill;
               Button btnRefresh = new Button();
               btnRefresh.Text = "Refresh";
               // Each refresh assigns a new object from GetCashierStats, which makes the grid show
               // the latest values. The grid does not update by itself between clicks.
               btnRefresh.Click += (s, e) =>
               {
                  pg.SelectedObject = ServiceProviders.WinFormsServiceProvider.Cashier.GetCashierStats();
               };
               btnRefresh.Dock = DockStyle.Bottom;
               // The order of adding matters for docking. The fill-docked grid goes in first and
               // the bottom-docked button second, so the button takes its strip first and the grid
               // fills the rest.
               frm.Controls.Add(pg);
               frm.Controls.Add(btnRefresh);
               frm.StartPosition = FormStartPosition.CenterParent;
               // Loads the grid once before showing, so it has data without a first click on
               // Refresh.
               pg.SelectedObject = ServiceProviders.WinFormsServiceProvider.Cashier.GetCashierStats();
               frm.ShowDialog();
            }
         }
         catch (Exception ex)
         {
            try { await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex, GetMethodName()); } catch { }
         }
      }

      /// <summary>
      /// Toggles algo charting. The new value is pushed into the static flags of both
      /// GeneralAlgoChart and TWAPAlgoChart, which the message says applies only to algo insights
      /// opened afterwards.
      /// </summary>
      private void enableDisableAlgoChartsToolStripMenuItem_Click(object sender, EventArgs e)
      {
         // The form's field holds the current state, so each click flips it; for example, false
         // becomes true on the first click.
         _chartingEnabled = !_chartingEnabled;
         Sandwich.PortfolioManager.Forms.Algos.Charting.GeneralAlgoChart.EnableCharting = _chartingEnabled;
         Sandwich.PortfolioManager.Forms.Algos.Charting.TWAPAlgoChart.EnableCharting = _chartingEnabled;
         MessageBox.Show($"Algo charting enabled is now set to {_chartingEnabled}.{Environment.NewLine}This will apply to new algo insights.");
      }

      /// <summary>
      /// Toggles whether algo charts show their load times and reports the new value.
      /// </summary>
      private void enableDisableShowAlgoChartLoadTimeToolStripMenuItem_Click(object sender, EventArgs e)
      {
         _chartLoadingEnabled = !_chartLoadingEnabled;
         // Only GeneralAlgoChart takes this flag; TWAPAlgoChart is not updated here.
         Sandwich.PortfolioManager.Forms.Algos.Charting.GeneralAlgoChart.ShowChartLoadingTimes = _chartLoadingEnabled;
         MessageBox.Show($"Show load times for algo charts is now set to {_chartLoadingEnabled}.{Environment.NewLine}This will apply to new algo insights.");
      }
   }
}
