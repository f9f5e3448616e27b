/*
 * A WinForms tool that loads API keys from a key file into two account pickers, then queries
 * Binance rebate data for a chosen client account and rebate account, or scans every Binance
 * main-site key for rebate eligibility. Each long-running handler shows the loading label first
 * and hides it in finally; the label's VisibleChanged handler disables both buttons while it is
 * shown, so the label is the one flag that keeps handlers from overlapping. A key must go through
 * SubWay.LoadKeys before TryGetSWExchange can be asked for an exchange by its UniqueId.
 */
using MITEVEX.Engine;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Services.ConfigurationServices;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using Sandwich.ServiceProviders;
using Sandwich.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Sandwich.Sandbox
{
    public partial class Rebates : Form
    {

        public Rebates()
        {
            InitializeComponent();
            // Both pickers hold the ApiKey objects read from the key file and show each one by its
            // AccountName property.
            this.cmbClientAccount.DisplayMember = "AccountName";
            this.cmbRebateAccount.DisplayMember = "AccountName";

        }

        private async void btnMain_Click(object sender, EventArgs e)
        {
            try
            {

                // Showing the label disables both buttons, and the panels are cleared so results
                // from an earlier run are not mixed with this one.
                this.lblLoading.Visible = true;
                this.pgSpot.SelectedObject = null;
                this.pgFutures.SelectedObject = null;
                this.txtRebateHistorySpot.Text = "";
                this.txtRebateHistoryFuture.Text = "";

                // The casts rely on the pickers holding only ApiKey items, which Rebates_Load
                // ensures by filling them from KeyFileManager.GetKeys.
                MITEVEX.Engine.Credentials.ApiKey clientKey = (MITEVEX.Engine.Credentials.ApiKey)this.cmbClientAccount.SelectedItem;
                MITEVEX.Engine.Credentials.ApiKey rebateKey = (MITEVEX.Engine.Credentials.ApiKey)this.cmbRebateAccount.SelectedItem;


                // Both keys are loaded in one call so that the exchanges for both UniqueIds can be
                // looked up right after.
                await WinFormsServiceProvider.SubWay.LoadKeys(new List<ApiKeyDTO>() { clientKey.GetApiKeyDTO(), rebateKey.GetApiKeyDTO() });


                // Only a Binance exchange is accepted; any other exchange type, or a key that
                // cannot be resolved, aborts the whole run through the outer catch before any
                // query is made.
                if(WinFormsServiceProvider.SubWay.TryGetSWExchange(clientKey.UniqueId, out MITEVEX.Models.Interfaces.ISWExchange swExchange) == false || swExchange as BinanceSWExchange == null)
                    throw new Exception("Cannot get swExchange");

                BinancePrivateExchange clientExchange = (BinancePrivateExchange)((SWExchangeBase)swExchange).PrivateExchange;


                // The same out variable is reused for the rebate account; the client exchange has
                // already been taken from it, so overwriting it loses nothing.
                if (WinFormsServiceProvider.SubWay.TryGetSWExchange(rebateKey.UniqueId, out  swExchange) == false || swExchange as BinanceSWExchange == null)
                    throw new Exception("Cannot get swExchange");

                BinancePrivateExchange rebateExchange = (BinancePrivateExchange)((SWExchangeBase)swExchange).PrivateExchange;


                // Each of the four queries has its own try block, so a failure in one shows its
                // message but the others still run and fill their panels; these inner failures are
                // not logged. Eligibility is read from the client account, rebate records from the
                // rebate account.
                try
                {

                    var newUserSpot = await clientExchange.GetSpotWillGetRebateForUser();
                    this.pgSpot.SelectedObject = newUserSpot;

                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.GetBaseException().Message);
                }

                try
                {
                    var newUserFuture = await clientExchange.GetFuturesWillGetRebateForUser();
                    this.pgFutures.SelectedObject = newUserFuture;
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.GetBaseException().Message);
                }

                try
                {
                    var historySpot = await rebateExchange.GetSpotRebateRecord();
                    this.txtRebateHistorySpot.Text = historySpot;
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.GetBaseException().Message);
                }

                try
                {
                    var historyFuture = await rebateExchange.GetFuturesRebateRecord();
                    this.txtRebateHistoryFuture.Text = historyFuture;
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.GetBaseException().Message);

                }

            }
            catch (Exception exc)
            {
                // Setup failures, such as key loading or exchange lookup, end here: the message is
                // shown, then logged, and any error from the logger itself is swallowed so it
                // cannot escape an async void handler.
                MessageBox.Show(exc.GetBaseException().Message);

                try
                {

                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(btnMain_Click));


                }
                catch (Exception)
                {

                }
                // The return still runs the finally block, which hides the label and so re-enables
                // the buttons.
                return;

            }
            finally
            {
                try
                {
                    this.lblLoading.Visible = false;

                }
                catch (Exception exc)
                {
                    try
                    {

                        await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(btnMain_Click));


                    }
                    catch (Exception)
                    {

                    }
                }
            }

        }

        private async void Rebates_Load(object sender, EventArgs e)
        {
            try
            {
                this.lblLoading.Visible = true;
                // Keys are read only after the key file has been opened; the label stays visible,
                // keeping both buttons disabled, until this finishes.
                await WinFormsServiceProvider.KeyFileManager.OpenKeyFile(@"C:\Users\jdoe\.ssh\SWDemo_230703.keys");

                var keys = WinFormsServiceProvider.KeyFileManager.GetKeys();

                // Both pickers get the same keys so any key can serve as client or rebate account;
                // ToArray is called twice, giving each AddRange its own array.
                this.cmbClientAccount.Items.AddRange(keys.ToArray());
                this.cmbRebateAccount.Items.AddRange(keys.ToArray());
            }
            catch (Exception exc)
            {
                // Load errors are shown but not logged, and the pickers are left as they were.
                try
                {
                    MessageBox.Show(exc.GetBaseException().Message);

                }
                catch (Exception)
                {

                }
                return;
            }
            finally
            {
                this.lblLoading.Visible = false;

            }

        }

        private async void btnCheckAllBinance_Click(object sender, EventArgs e)
        {
            try
            {
                List<MITEVEX.Engine.Credentials.ApiKey> WillGetRebate = new List<MITEVEX.Engine.Credentials.ApiKey>();

                this.lblLoading.Visible = true;
                // Scans the keys from the opened key file rather than the picker selections.
                var keys = WinFormsServiceProvider.KeyFileManager.GetKeys();

                foreach (var key in keys)
                {

                    // Only Binance main-site keys are checked; all others are skipped without
                    // being loaded.
                    if (key.ExchangeName == ExchangeName.Binance && key.Site == ExchangeSite.Main)
                    {
                        // Each key is loaded on its own, just before its exchange is looked up.
                        await WinFormsServiceProvider.SubWay.LoadKeys(new List<ApiKeyDTO>() { key.GetApiKeyDTO() });

                        // A single key that cannot be resolved aborts the whole scan, and the
                        // collected list is not shown.
                        if (WinFormsServiceProvider.SubWay.TryGetSWExchange(key.UniqueId, out MITEVEX.Models.Interfaces.ISWExchange swExchange) == false || swExchange as BinanceSWExchange == null)
                            throw new Exception("Cannot get swExchange");

                        BinancePrivateExchange clientExchange = (BinancePrivateExchange)((SWExchangeBase)swExchange).PrivateExchange;
                        var newUserSpot = await clientExchange.GetSpotWillGetRebateForUser();
                        var newUserFuture = await clientExchange.GetFuturesWillGetRebateForUser();


                        // A key is collected whenever the spot result's IfNewUser is true,
                        // whatever RebateWorking says; for example RebateWorking false with
                        // IfNewUser true takes the else branch and still adds the key.
                        if (newUserSpot.RebateWorking && newUserSpot.IfNewUser)
                        {
                            WillGetRebate.Add(key);
                        }
                        else
                        if (newUserSpot.IfNewUser)
                        {
                            WillGetRebate.Add(key);
                        }
                    }

                }

                // Example: two qualifying accounts named A and B give "Will get rebate (2):"
                // followed by A and B on separate lines; with none, the count is 0 and no names
                // follow.
                MessageBox.Show("Will get rebate (" + WillGetRebate.Count + "):" + Environment.NewLine + string.Join(Environment.NewLine, WillGetRebate.ConvertAll(k => k.AccountName)));
            }
            catch (Exception exc)
            {
                try
                {
                    MessageBox.Show(exc.GetBaseException().Message);

                    await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(btnCheckAllBinance_Click));


                }
                catch (Exception)
                {

                }
                return;

            }
            finally
            {
                try
                {
                    this.lblLoading.Visible = false;

                }
                catch (Exception exc)
                {
                    try
                    {

                        await WinFormsServiceProvider.Logger.Error_UI(exc, nameof(btnCheckAllBinance_Click));


                    }
                    catch (Exception)
                    {

                    }
                }
            }
        }

        private void lblLoading_VisibleChanged(object sender, EventArgs e)
        {
            // Every handler toggles lblLoading, so this keeps both buttons disabled exactly while
            // loading is shown, including during Rebates_Load.
            this.btnCheckAllBinance.Enabled = !lblLoading.Visible;
            this.btnMain.Enabled = !lblLoading.Visible;

        }
    }
}
