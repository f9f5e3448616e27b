/*
 * Times repeated currency conversions from a Windows Forms test window. Each pass walks every
 * exchange in _exchanges and every currency in _sourceCurrencies. For each pair it builds one
 * balance and one position filled with random amounts. It then awaits
 * TheCurrencyConverter.Instance.ConvertCurrency once for each derived field, one call after
 * another. The "Prime" button runs one pass and the "Run" button runs 1000. Each appends its
 * elapsed wall-clock milliseconds to textBox1.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.Sandbox
{
    public class frmCurrencyConverterTest : Form
    {
        private IContainer components;
        private Button button1;
        private Button button2;
        private TextBox textBox1;
        private Button button3;

        /// <summary>
        /// Shared by every builder method: NextDouble gives a value in [0, 1), which
        /// Convert.ToDecimal turns into an input amount, so no amount is negative or reaches 1.
        /// </summary>
        private Random _random = new();

        /// <summary>
        /// Five exchanges crossed with the three source currencies give 15 exchange/currency pairs
        /// per pass.
        /// </summary>
        private List<MITEVEX.WebService.Models.ExchangeName> _exchanges = [ MITEVEX.WebService.Models.ExchangeName.Binance,
            MITEVEX.WebService.Models.ExchangeName.Bitfinex,
            MITEVEX.WebService.Models.ExchangeName.Bitget,
            MITEVEX.WebService.Models.ExchangeName.Bybit,
            MITEVEX.WebService.Models.ExchangeName.Coinbase];

        /// <summary>
        /// Each entry becomes the BaseCurrency of the balance and position built for a pair.
        /// </summary>
        private List<string> _sourceCurrencies = ["BTC", "ETH", "SOL"];
        /// <summary>
        /// Target for every UserCurrency conversion, so every balance and position built here
        /// converts to "USD".
        /// </summary>
        private string _userCurrency = "USD";

        public frmCurrencyConverterTest()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One pass covers 15 pairs, and each pair makes 4 balance conversions and 18 position
        /// conversions, so a pass awaits 15 × 22 = 330 conversions in sequence.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            // testing speed of converting preset information

            try
            {
                // Start time is read before the first await, so the measurement includes the time
                // the UI thread takes to resume after each await, not only time spent inside the
                // converter.
                DateTime start = DateTime.Now;

                string AccountName=_userCurrency;
                foreach(var exchangeName in _exchanges)
                {
                    foreach(var sourceCurrency in _sourceCurrencies)
                    { 
                        // Balance goes before position, and each is awaited before the next
                        // starts, so no two conversions for this click overlap.
                        await DoOneBalance(sourceCurrency, _userCurrency, exchangeName, MITEVEX.WebService.Models.ExchangeSite.Prod);

                        await DoOnePosition(sourceCurrency, _userCurrency, exchangeName, MITEVEX.WebService.Models.ExchangeSite.Prod);
                    }
                }

                // TotalMilliseconds is fractional, so the text shows a decimal figure rather than
                // whole milliseconds.
                var length = (DateTime.Now - start).TotalMilliseconds;

                // Appending with += keeps earlier results, so a Prime result and later Run results
                // can be compared in the same box.
                textBox1.Text += "Priming took " + length.ToString() + " milliseconds" + Environment.NewLine;
            }
            catch (Exception ex)
            {
                // Any exception stops the loops where they are, and no timing line is written. If
                // Loggers.Instance or its LoggerSync is null, the null-conditional operators make
                // this line do nothing, so the failure is silent.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(button1_Click));
            }
        }

        /// <summary>
        /// Repeats the pass from button1_Click 1000 times, which is 1000 × 330 = 330,000 awaited
        /// conversions timed as one block.
        /// </summary>
        private async void button2_Click(object sender, EventArgs e)
        {
            try
            {
                DateTime start = DateTime.Now;

                string AccountName = _userCurrency;
                // Declared outside the for loop so its final value is still in scope for the
                // report. After a normal finish it is 1000.
                int i;
                for (i = 0; i < 1000; i++)
                {
                    foreach (var exchangeName in _exchanges)
                    {
                        foreach (var sourceCurrency in _sourceCurrencies)
                        {
                            await DoOneBalance(sourceCurrency, _userCurrency, exchangeName, MITEVEX.WebService.Models.ExchangeSite.Prod);

                            await DoOnePosition(sourceCurrency, _userCurrency, exchangeName, MITEVEX.WebService.Models.ExchangeSite.Prod);
                        }
                    }
                }

                var length = (DateTime.Now - start).TotalMilliseconds;

                // After a full run this reads "1000 iterations took …". The count comes from i
                // itself, so changing the loop bound changes the reported number.
                textBox1.Text += i.ToString() + " iterations took " + length.ToString() + " milliseconds" + Environment.NewLine;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(button2_Click));
            }
        }

        private void button3_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Both timing loops go through this method, so this call decides which balance builder
        /// they measure. Only this builder takes the site argument.
        /// </summary>
        private async Task DoOneBalance(string sourceCurrency, string userCurrency, MITEVEX.WebService.Models.ExchangeName exchangeName, MITEVEX.WebService.Models.ExchangeSite site)
        { 
            await DoOneBalanceUsingNotReflectionWithDelayedStringManipulation(sourceCurrency, userCurrency, exchangeName, site);
        }

        /// <summary>
        /// Like DoOneBalance, this is the one place that picks the position builder used by both
        /// timing loops.
        /// </summary>
        private async Task DoOnePosition(string sourceCurrency, string userCurrency, MITEVEX.WebService.Models.ExchangeName exchangeName, MITEVEX.WebService.Models.ExchangeSite site)
        {
            await DoOnePositionUsingNotReflectionWithDelayedStringManipulation(sourceCurrency, userCurrency, exchangeName, site);
        }

        private async Task DoOneBalanceUsingReflectionAndStringManipulation(string sourceCurrency, string userCurrency, MITEVEX.WebService.Models.ExchangeName exchangeName)
        {
            SWBalance balance = new()
            {
                ExchangeName = exchangeName,
                ExchangeSite = MITEVEX.WebService.Models.ExchangeSite.Prod,
                AccountName = "abc",
                ApiKeyUniqueId = "xyz",
                BaseCurrency = sourceCurrency,
                UserCurrency = userCurrency,
                BaseCurrency_WalletBalance = Convert.ToDecimal(_random.NextDouble()),
                BaseCurrency_UPnl = Convert.ToDecimal(_random.NextDouble()),
            };
        }

        private async Task DoOneBalanceUsingNotReflectionWithStringManipulation(string sourceCurrency, string userCurrency, MITEVEX.WebService.Models.ExchangeName exchangeName)
        {
            SWBalance balance = new()
            {
                ExchangeName = exchangeName,
                ExchangeSite = MITEVEX.WebService.Models.ExchangeSite.Prod,
                AccountName = "abc",
                ApiKeyUniqueId = "xyz",
                BaseCurrency = sourceCurrency,
                UserCurrency = userCurrency,
                BaseCurrency_WalletBalance = Convert.ToDecimal(_random.NextDouble()),
                BaseCurrency_UPnl = Convert.ToDecimal(_random.NextDouble()),
            };
        }

        /// <summary>
        /// The site parameter reaches only the ConvertCurrency calls. The balance's own
        /// ExchangeSite is always set to Prod, whatever site is passed.
        /// </summary>
        private async Task DoOneBalanceUsingNotReflectionWithDelayedStringManipulation(string sourceCurrency, string userCurrency, MITEVEX.WebService.Models.ExchangeName exchangeName, MITEVEX.WebService.Models.ExchangeSite site)
        {
            SWBalance balance = new()
            {
                ExchangeName = exchangeName,
                ExchangeSite = MITEVEX.WebService.Models.ExchangeSite.Prod,
                AccountName = "abc",
                ApiKeyUniqueId = "xyz",
                BaseCurrency = sourceCurrency,
                UserCurrency = userCurrency,
                BaseCurrency_WalletBalance = Convert.ToDecimal(_random.NextDouble()),
                BaseCurrency_UPnl = Convert.ToDecimal(_random.NextDouble()),
            };

            // each value in the balance: do the conversion, then store the result in the appropriate location.

            var res = await TheCurrencyConverter.Instance.ConvertCurrency(balance.BaseCurrency, "BTC", balance.BaseCurrency_NAV, exchangeName, site, 0);
            // Each conversion is handled the same way: ReturnedValue goes into the typed field,
            // and the whole result object is kept in CurrencyConversions under a key spelled the
            // same as that field. The cast requires SWBalance to be convertible to CCUser, or it
            // throws at run time. An existing key is overwritten, not duplicated.
            balance.BTC_NAV = res.ReturnedValue;
            ((CCUser)balance).CurrencyConversions["BTC_NAV"] = res;

            // Same NAV amount as the BTC conversion above, converted to the user currency instead.
            // For an "ETH" balance with _userCurrency "USD", this converts ETH to USD.
            res = await TheCurrencyConverter.Instance.ConvertCurrency(balance.BaseCurrency, balance.UserCurrency, balance.BaseCurrency_NAV, exchangeName, site, 0);
            balance.UserCurrency_NAV = res.ReturnedValue;
            ((CCUser)balance).CurrencyConversions["UserCurrency_NAV"] = res;

            // Unrealised PnL goes through the same two targets as NAV: first BTC, then the user
            // currency.
            res = await TheCurrencyConverter.Instance.ConvertCurrency(balance.BaseCurrency, "BTC", balance.BaseCurrency_UPnl, exchangeName, site, 0);
            balance.BTC_UPnl = res.ReturnedValue;
            ((CCUser)balance).CurrencyConversions["BTC_UPnl"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(balance.BaseCurrency, balance.UserCurrency, balance.BaseCurrency_UPnl, exchangeName, site, 0);
            balance.UserCurrency_UPnl = res.ReturnedValue;
            ((CCUser)balance).CurrencyConversions["UserCurrency_UPnl"] = res;
        }

        private async Task DoOnePositionUsingReflectionAndStringManipulation(string sourceCurrency, string userCurrency, MITEVEX.WebService.Models.ExchangeName exchangeName)
        {
            SWPosition p = new()
            {
                ExchangeName = exchangeName,
                ExchangeSite = MITEVEX.WebService.Models.ExchangeSite.Prod,
                AccountName = "xyz",
                ApiKeyUniqueId = "asd",
                BaseCurrency = sourceCurrency,
                UserCurrency = userCurrency,

                UnrealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                RealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                TotalPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                MarginInitialSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                MarginMaintenanceSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                MarginTotalSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
            };
        }
        private async Task DoOnePositionUsingNotReflectionWithStringManipulation(string sourceCurrency, string userCurrency, MITEVEX.WebService.Models.ExchangeName exchangeName)
        {
            SWPosition p = new()
            {
                ExchangeName = exchangeName,
                ExchangeSite = MITEVEX.WebService.Models.ExchangeSite.Prod,
                AccountName = "xyz",
                ApiKeyUniqueId = "asd",
                BaseCurrency = sourceCurrency,
                UserCurrency = userCurrency,

                UnrealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                RealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                TotalPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                MarginInitialSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                MarginMaintenanceSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                MarginTotalSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
            };
        }

        /// <summary>
        /// Every conversion here uses p.SettlementCurrency as the source currency. Neither it nor
        /// QuoteCurrency is set in the initializer, so both come from SWPosition. Six
        /// settlement-currency amounts are each converted to the quote, base and user currencies,
        /// giving 6 × 3 = 18 awaited calls.
        /// </summary>
        private async Task DoOnePositionUsingNotReflectionWithDelayedStringManipulation(string sourceCurrency, string userCurrency, MITEVEX.WebService.Models.ExchangeName exchangeName, MITEVEX.WebService.Models.ExchangeSite site)
        {
            SWPosition p = new()
            {
                ExchangeName = exchangeName,
                ExchangeSite = MITEVEX.WebService.Models.ExchangeSite.Prod,
                AccountName = "xyz",
                ApiKeyUniqueId = "asd",
                BaseCurrency = sourceCurrency,
                UserCurrency = userCurrency,

                UnrealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                RealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                TotalPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                MarginInitialSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                MarginMaintenanceSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
                MarginTotalSettlementCurrency = Convert.ToDecimal(_random.NextDouble()),
            };

            // each value in a position: do the conversion using the settlement currency as the source, then store the result in the appropriate location.
            var res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.QuoteCurrency, p.UnrealisedPnLSettlementCurrency, exchangeName, site, 0);
            // The three PnL amounts are converted to the quote currency first. The order only
            // matters for timing, because each call is independent and writes to its own field and
            // key.
            p.UnrealisedPnLQuoteCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["UnrealisedPnLQuoteCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.QuoteCurrency, p.RealisedPnLSettlementCurrency, exchangeName, site, 0);
            p.RealisedPnLQuoteCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["RealisedPnLQuoteCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.QuoteCurrency, p.TotalPnLSettlementCurrency, exchangeName, site, 0);
            p.TotalPnLQuoteCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["TotalPnLQuoteCurrency"] = res;

            // The same three PnL amounts are converted to the position's base currency, which is
            // the source currency picked by the outer loop, such as "SOL".
            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.BaseCurrency, p.UnrealisedPnLSettlementCurrency, exchangeName, site, 0);
            p.UnrealisedPnLBaseCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["UnrealisedPnLBaseCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.BaseCurrency, p.RealisedPnLSettlementCurrency, exchangeName, site, 0);
            p.RealisedPnLBaseCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["RealisedPnLBaseCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.BaseCurrency, p.TotalPnLSettlementCurrency, exchangeName, site, 0);
            p.TotalPnLBaseCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["TotalPnLBaseCurrency"] = res;

            // The PnL amounts are converted to the user currency last, ending the PnL group with
            // nine conversions in all.
            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.UserCurrency, p.UnrealisedPnLSettlementCurrency, exchangeName, site, 0);
            p.UnrealisedPnLUserCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["UnrealisedPnLUserCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.UserCurrency, p.RealisedPnLSettlementCurrency, exchangeName, site, 0);
            p.RealisedPnLUserCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["RealisedPnLUserCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.UserCurrency, p.TotalPnLSettlementCurrency, exchangeName, site, 0);
            p.TotalPnLUserCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["TotalPnLUserCurrency"] = res;

            // The margin group repeats the same quote, then base, then user pattern for initial,
            // maintenance and total margin.
            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.QuoteCurrency, p.MarginInitialSettlementCurrency, exchangeName, site, 0);
            p.MarginInitialQuoteCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["MarginInitialQuoteCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.QuoteCurrency, p.MarginMaintenanceSettlementCurrency, exchangeName, site, 0);
            p.MarginMaintenanceQuoteCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["MarginMaintenanceQuoteCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.QuoteCurrency, p.MarginTotalSettlementCurrency, exchangeName, site, 0);
            p.MarginTotalQuoteCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["MarginTotalQuoteCurrency"] = res;

            // Each margin amount converted to the base currency is stored under a key matching its
            // field name, like the PnL conversions.
            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.BaseCurrency, p.MarginInitialSettlementCurrency, exchangeName, site, 0);
            p.MarginInitialBaseCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["MarginInitialBaseCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.BaseCurrency, p.MarginMaintenanceSettlementCurrency, exchangeName, site, 0);
            p.MarginMaintenanceBaseCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["MarginMaintenanceBaseCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.BaseCurrency, p.MarginTotalSettlementCurrency, exchangeName, site, 0);
            p.MarginTotalBaseCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["MarginTotalBaseCurrency"] = res; 
            
            // These last three calls finish the 18 conversions for the position. The position is
            // then dropped, so only the converter's own state outlives the call.
            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.UserCurrency, p.MarginInitialSettlementCurrency, exchangeName, site, 0);
            p.MarginInitialUserCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["MarginInitialUserCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.UserCurrency, p.MarginMaintenanceSettlementCurrency, exchangeName, site, 0);
            p.MarginMaintenanceUserCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["MarginMaintenanceUserCurrency"] = res;

            res = await TheCurrencyConverter.Instance.ConvertCurrency(p.SettlementCurrency, p.UserCurrency, p.MarginTotalSettlementCurrency, exchangeName, site, 0);
            p.MarginTotalUserCurrency = res.ReturnedValue;
            ((CCUser)p).CurrencyConversions["MarginTotalUserCurrency"] = res;

        }

        /// <summary>
        /// InitializeComponent never assigns components, so it stays null. Only base.Dispose runs,
        /// and that disposes the controls added to Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three buttons and the multiline text box. It wires Prime to button1_Click,
        /// Run to button2_Click and Stop to button3_Click. SuspendLayout and ResumeLayout wrap the
        /// property settings, so the layout is worked out once at the end rather than after each
        /// change.
        /// </summary>
        private void InitializeComponent()
        {
            button1 = new Button();
            button2 = new Button();
            textBox1 = new TextBox();
            button3 = new Button();
            SuspendLayout();
            // 
            // button1
            // 
            button1.Location = new System.Drawing.Point(74, 35);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 0;
            button1.Text = "Prime";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // button2
            // 
            button2.Location = new System.Drawing.Point(195, 34);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(75, 23);
            button2.TabIndex = 1;
            button2.Text = "Run";
            button2.UseVisualStyleBackColor = true;
            button2.Click += button2_Click;
            // 
            // textBox1
            // 
            textBox1.Location = new System.Drawing.Point(58, 96);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(345, 353);
            textBox1.TabIndex = 2;
            // 
            // button3
            // 
            button3.Location = new System.Drawing.Point(305, 34);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(75, 23);
            button3.TabIndex = 3;
            button3.Text = "Stop";
            button3.UseVisualStyleBackColor = true;
            button3.Click += button3_Click;
            // 
            // frmCurrencyConverterTest
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1002, 515);
            Controls.Add(button3);
            Controls.Add(textBox1);
            Controls.Add(button2);
            Controls.Add(button1);
            Name = "frmCurrencyConverterTest";
            Text = "frmCurrencyConverterTest";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
