/*
 * Checks Binance rebate status for API keys read from a key file. On load, the keys fill two combo
 * boxes. Run loads the chosen client and rebate keys into SandwichManager and gets each key's
 * exchange from SubWay. It then shows the client's spot and futures rebate eligibility in property
 * grids, and the rebate account's spot and futures rebate records as text. CheckAllBinance runs
 * the eligibility query for every Binance spot key and lists the accounts it selects. The Loading
 * label also serves as a busy flag, because changing its visibility turns both buttons on or off.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;

namespace Sandwich.Sandbox
{
    public class Rebates : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnMain;
        private TextBox txtRebateHistorySpot;
        private TextBox txtRebateHistoryFuture;
        private TextBox txtIsNewUserFuture;
        private TextBox txtIsNewUserSpot;
        private ComboBox cmbClientAccount;
        private ComboBox cmbRebateAccount;
        private PropertyGrid pgSpot;
        private PropertyGrid pgFutures;
        private Label lblLoading;
        private Button btnCheckAllBinance;

        public Rebates()
        {
            InitializeComponent();
            // Both combo boxes hold ApiKey objects, so DisplayMember makes them show the account
            // name instead of the ToString result.
            cmbClientAccount.DisplayMember = nameof(ApiKey.AccountName);
            cmbRebateAccount.DisplayMember = nameof(ApiKey.AccountName);
        }

        private async void btnMain_Click(object sender, EventArgs e)
        {
            try
            {
                lblLoading.Visible = true;

                // Earlier results are cleared first, so a query that fails leaves its panel empty
                // instead of showing a previous run's data.
                pgSpot.SelectedObject = null;
                pgFutures.SelectedObject = null;
                txtRebateHistorySpot.Text = "";
                txtRebateHistoryFuture.Text = "";

                // With nothing selected the cast yields null and GetDTO throws; the outer catch
                // shows and logs that, and nothing is queried.
                ApiKey keyClient = (ApiKey)cmbClientAccount.SelectedItem;
                ApiKey keyRebate = (ApiKey)cmbRebateAccount.SelectedItem;

                await SandwichManager.Instance.LoadKeys(new List<ApiKeyDTO> { keyClient.GetDTO(), keyRebate.GetDTO() });

                // Both keys are loaded into SandwichManager before SubWay is asked for their
                // exchanges; a key for another exchange fails the Binance cast and ends the
                // handler through the outer catch.
                MITEVEX.Engine.Exchanges.SWExchangeBase c = await SubWay.Instance.GetSWExchange(keyClient.GetDTO());
                var priexClient = (BinancePrivateExchange)c.PrivateExchange;

                MITEVEX.Engine.Exchanges.SWExchangeBase b = await SubWay.Instance.GetSWExchange(keyRebate.GetDTO());
                var priexRebate = (BinancePrivateExchange)b.PrivateExchange;

                // Each of the four queries has its own try, so one failure shows a message box but
                // the others still run; these inner errors are shown only, not logged.
                try
                {
                    var x = await priexClient.GetSpotWillGetRebateForUser();
                    pgSpot.SelectedObject = x;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.GetBaseException().Message);
                }

                try
                {
                    var x = await priexClient.GetFuturesWillGetRebateForUser();
                    pgFutures.SelectedObject = x;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.GetBaseException().Message);
                }

                try
                {
                    string s = await priexRebate.GetSpotRebateRecord();
                    txtRebateHistorySpot.Text = s;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.GetBaseException().Message);
                }

                try
                {
                    string s = await priexRebate.GetFuturesRebateRecord();
                    txtRebateHistoryFuture.Text = s;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.GetBaseException().Message);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.GetBaseException().Message);

                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnMain_Click");
            }
            finally
            {
                // Hiding the label re-enables the buttons through lblLoading_VisibleChanged; an
                // error while doing so is only logged.
                try
                {
                    lblLoading.Visible = false;
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnMain_Click");
                }
            }
        }

        private void Rebates_Load(object sender, EventArgs e)
        {
            try
            {
                lblLoading.Visible = true;

                // Keys come from a fixed file path; if it cannot be opened, both combo boxes stay
                // empty and the error message is shown.
                KeyFileManager.Instance.Open(@"C:\Users\jdoe\.ssh\SWDemo_230703.keys");

                List<ApiKey> keys = KeyFileManager.Instance.GetKeys();
                // The same key list fills both combo boxes, so one account can be picked as both
                // client and rebate account.
                cmbClientAccount.Items.AddRange(keys.ToArray());
                cmbRebateAccount.Items.AddRange(keys.ToArray());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.GetBaseException().Message);
            }
            finally
            {
                lblLoading.Visible = false;
            }
        }

        private async void btnCheckAllBinance_Click(object sender, EventArgs e)
        {
            try
            {
                var list = new List<ApiKey>();

                lblLoading.Visible = true;

                foreach (var key in KeyFileManager.Instance.GetKeys())
                {
                    // Only Binance spot keys are checked, one at a time; any exception ends the
                    // whole loop, so no list is shown.
                    if (key.ExchangeName != ExchangeName.Binance || key.Site!= ExchangeSite.Spot)
                        continue;

                    await SandwichManager.Instance.LoadKeys(new List<ApiKeyDTO> { key.GetDTO() });

                    SWExchangeBase c = await SubWay.Instance.GetSWExchange(key.GetDTO());
                    var priex = (BinancePrivateExchange)c.PrivateExchange;

                    var x = await priex.GetSpotWillGetRebateForUser();
                    var y = await priex.GetFuturesWillGetRebateForUser();


                    // Both branches add the key, so a key is listed whenever IfNewUser is true;
                    // for example, RebateWorking false with IfNewUser true is still listed.
                    if (x.RebateWorking && x.IfNewUser)
                    {
                        list.Add(key);
                    }

                    else if (x.IfNewUser)
                    {
                        list.Add(key);
                    }
                }

                // With no match the message reads "Will get rebate (0):" followed by an empty
                // line.
                MessageBox.Show("Will get rebate (" + list.Count + "):" + Environment.NewLine + string.Join(Environment.NewLine, list.ConvertAll(k => k.AccountName)));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.GetBaseException().Message);

                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnCheckAllBinance_Click");
            }
            finally
            {
                try
                {
                    lblLoading.Visible = false;
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnCheckAllBinance_Click");
                }
            }
        }

        private void lblLoading_VisibleChanged(object sender, EventArgs e)
        {
            // Turning the buttons off while loading stops an async handler from being started
            // again before the running one finishes.
            btnCheckAllBinance.Enabled = !lblLoading.Visible;
            btnMain.Enabled = !lblLoading.Visible;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls and wires the click, load and VisibleChanged handlers
        /// that drive the form.
        /// </summary>
        private void InitializeComponent()
        {
            btnMain = new Button();
            txtRebateHistorySpot = new TextBox();
            txtRebateHistoryFuture = new TextBox();
            cmbClientAccount = new ComboBox();
            cmbRebateAccount = new ComboBox();
            pgSpot = new PropertyGrid();
            pgFutures = new PropertyGrid();
            lblLoading = new Label();
            btnCheckAllBinance = new Button();
            SuspendLayout();
            // 
            // btnMain
            // 
            btnMain.Location = new Point(12, 125);
            btnMain.Name = "btnMain";
            btnMain.Size = new Size(224, 23);
            btnMain.TabIndex = 0;
            btnMain.Text = "Run";
            btnMain.UseVisualStyleBackColor = true;
            btnMain.Click += btnMain_Click;
            // 
            // txtRebateHistorySpot
            // 
            txtRebateHistorySpot.Enabled = false;
            txtRebateHistorySpot.Location = new Point(242, 44);
            txtRebateHistorySpot.Multiline = true;
            txtRebateHistorySpot.Name = "txtRebateHistorySpot";
            txtRebateHistorySpot.ScrollBars = ScrollBars.Vertical;
            txtRebateHistorySpot.Size = new Size(247, 170);
            txtRebateHistorySpot.TabIndex = 1;
            // 
            // txtRebateHistoryFuture
            // 
            txtRebateHistoryFuture.Enabled = false;
            txtRebateHistoryFuture.Location = new Point(242, 220);
            txtRebateHistoryFuture.Multiline = true;
            txtRebateHistoryFuture.Name = "txtRebateHistoryFuture";
            txtRebateHistoryFuture.ScrollBars = ScrollBars.Vertical;
            txtRebateHistoryFuture.Size = new Size(247, 170);
            txtRebateHistoryFuture.TabIndex = 2;
            // 
            // cmbClientAccount
            // 
            cmbClientAccount.FormattingEnabled = true;
            cmbClientAccount.Location = new Point(12, 85);
            cmbClientAccount.Name = "cmbClientAccount";
            cmbClientAccount.Size = new Size(224, 23);
            cmbClientAccount.TabIndex = 5;
            // 
            // cmbRebateAccount
            // 
            cmbRebateAccount.FormattingEnabled = true;
            cmbRebateAccount.Location = new Point(12, 41);
            cmbRebateAccount.Name = "cmbRebateAccount";
            cmbRebateAccount.Size = new Size(224, 23);
            cmbRebateAccount.TabIndex = 6;
            // 
            // pgSpot
            // 
            pgSpot.Enabled = false;
            pgSpot.HelpVisible = false;
            pgSpot.Location = new Point(504, 44);
            pgSpot.Name = "pgSpot";
            pgSpot.Size = new Size(267, 170);
            pgSpot.TabIndex = 7;
            pgSpot.ToolbarVisible = false;
            // 
            // pgFutures
            // 
            pgFutures.Enabled = false;
            pgFutures.HelpVisible = false;
            pgFutures.Location = new Point(504, 220);
            pgFutures.Name = "pgFutures";
            pgFutures.Size = new Size(267, 170);
            pgFutures.TabIndex = 8;
            pgFutures.ToolbarVisible = false;
            // 
            // lblLoading
            // 
            lblLoading.AutoSize = true;
            lblLoading.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Point);
            lblLoading.Location = new Point(329, 9);
            lblLoading.Name = "lblLoading";
            lblLoading.Size = new Size(95, 28);
            lblLoading.TabIndex = 9;
            lblLoading.Text = "Loading...";
            lblLoading.VisibleChanged += lblLoading_VisibleChanged;
            // 
            // btnCheckAllBinance
            // 
            btnCheckAllBinance.Location = new Point(12, 191);
            btnCheckAllBinance.Name = "btnCheckAllBinance";
            btnCheckAllBinance.Size = new Size(224, 23);
            btnCheckAllBinance.TabIndex = 10;
            btnCheckAllBinance.Text = "CheckAllBinance";
            btnCheckAllBinance.UseVisualStyleBackColor = true;
            btnCheckAllBinance.Click += btnCheckAllBinance_Click;
            // 
            // Rebates
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(btnCheckAllBinance);
            Controls.Add(lblLoading);
            Controls.Add(pgFutures);
            Controls.Add(pgSpot);
            Controls.Add(cmbRebateAccount);
            Controls.Add(cmbClientAccount);
            Controls.Add(txtRebateHistoryFuture);
            Controls.Add(txtRebateHistorySpot);
            Controls.Add(btnMain);
            Name = "Rebates";
            Text = "Rebates";
            Load += Rebates_Load;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
