/*
 * A WinForms harness that times the currency converter reached through
 * ServiceProviders.WinFormsServiceProvider. It builds balance and position records filled with
 * random amounts and converts each amount into other currencies. The Prime button runs one pass
 * over every exchange and source currency pair, and the Run button repeats that pass 1000 times;
 * both append the elapsed milliseconds to textBox1. Each pass goes through DoOneBalance and
 * DoOnePosition into the DelayedStringManipulation builders, which await the converter once per
 * converted field and store each result on the record. Every call is awaited before the next
 * starts, so the measured time is the sum of the individual conversions.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.Sandbox
{
    public partial class frmCurrencyConverterTest : Form
    {
        /// <summary>
        /// One generator serves the whole form, so every amount in a run comes from the same
        /// sequence of NextDouble values between 0 and 1.
        /// </summary>
        Random _random = new Random();

        /// <summary>
        /// Five exchanges times the three source currencies gives 15 pairs per pass. Each pair
        /// costs 4 balance conversions plus 18 position conversions, so one pass makes 15 × 22 =
        /// 330 ConvertCurrency calls.
        /// </summary>
        List<ExchangeName> _exchanges = new List<ExchangeName> { ExchangeName.Binance, ExchangeName.Zonda, ExchangeName.Nobitex, ExchangeName.xExchange_Elrond, ExchangeName.Kucoin_UTA };
        List<string> _sourceCurrencies = new List<string>() { "BTC", "ETH", "SOL" };
        /// <summary>
        /// Target currency for every balance and position conversion that goes to the user
        /// currency.
        /// </summary>
        string _userCurrency = "USD";

        #region ctor

        public frmCurrencyConverterTest()
        {
            InitializeComponent();
        }

        #endregion

        #region buttons

        /// <summary>
        /// Prime handler: runs a single pass, the same work as one iteration of the Run loop, so
        /// its time can be set against Run's per-iteration average. The catch below keeps an
        /// exception from being rethrown out of this async void handler onto the UI thread.
        /// </summary>
        private async void button1_Click(object sender, EventArgs e)
        {
            try
            {
                // Wall-clock stamp. The difference below also includes any time the UI thread
                // spends handling other messages between awaits.
                var startTime = DateTime.Now;

                // Read once so every conversion in this run targets the same currency.
                var userCurrency = _userCurrency;

                // Pairs are processed strictly in order, exchange by exchange. The buttons are not
                // disabled, so another click starts a second pass whose awaits interleave with
                // this one on the UI thread.
                foreach (var exchangename in _exchanges)
                {
                    foreach (var sourceCurrency in _sourceCurrencies)
                    {
                        // Balance first, then position for the same pair; each await finishes
                        // before the next starts, so no two conversions overlap.
                        await DoOneBalance(sourceCurrency, userCurrency, exchangename, ExchangeSite.Real);
                        await DoOnePosition(sourceCurrency, userCurrency, exchangename, ExchangeSite.Real);
                    }
                }

                // Reached only when every conversion has completed. An exception jumps to the
                // catch, and then nothing is written to textBox1.
                var elapsedTime = DateTime.Now - startTime;

                // Appends rather than replaces, so repeated clicks build a log with one timing per
                // line.
                textBox1.Text = textBox1.Text + "Priming took " + elapsedTime.TotalMilliseconds.ToString() + " milliseconds" + Environment.NewLine;
            }
            catch (Exception exc)
            {
                // The logging call sits inside its own try with an empty catch, so a failing
                // logger cannot throw out of the async void handler.
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(exc, "button1_Click"); } catch (Exception) { }
            }
        }
        /// <summary>
        /// Run handler: 1000 passes of the same 330 conversions, 330,000 ConvertCurrency calls in
        /// total, timed as one block.
        /// </summary>
        private async void button2_Click(object sender, EventArgs e)
        {
            try
            {

                var startTime = DateTime.Now;

                var userCurrency = _userCurrency;

                // Declared outside the loop so its final value can be printed after the loop ends.
                var i = 0;
                for (i = 0; i < 1000; i++)
                {
                    foreach (var exchangename in _exchanges)
                    {
                        foreach (var sourceCurrency in _sourceCurrencies)
                        {
                            await DoOneBalance(sourceCurrency, userCurrency, exchangename, ExchangeSite.Real);
                            await DoOnePosition(sourceCurrency, userCurrency, exchangename, ExchangeSite.Real);
                        }
                    }
                }

                var elapsedTime = DateTime.Now - startTime;

                // Only reached after all 1000 passes, so i is 1000 here and the line reads "1000
                // iterations took …". Divide the milliseconds by it to get the average pass time.
                textBox1.Text = textBox1.Text + i.ToString() + " iterations took " + elapsedTime.TotalMilliseconds.ToString() + " milliseconds" + Environment.NewLine;
            }
            catch (Exception exc)
            {
                // Same swallow-on-failure logging as the Prime handler, tagged with this handler's
                // name.
                try { await ServiceProviders.WinFormsServiceProvider.Logger.Error(exc, "button2_Click"); } catch (Exception) { }
            }
        }
        private async void button3_Click(object sender, EventArgs e) // STOP
        {
        }

        #endregion

        /// <summary>
        /// Single switch point for the balance strategy used by both buttons. Changing the callee
        /// here changes what both timings measure.
        /// </summary>
        private async Task DoOneBalance(string sourceCurrency, string userCurrency, ExchangeName exchangeName, ExchangeSite site)
        {
            await DoOneBalanceUsingNotReflectionWithDelayedStringManipulation(sourceCurrency, userCurrency, exchangeName, site);
        }
        /// <summary>
        /// Same role for positions: both buttons reach the position builder only through this
        /// method.
        /// </summary>
        private async Task DoOnePosition(string sourceCurrency, string userCurrency, ExchangeName exchangeName, ExchangeSite site)
        {
            await DoOnePositionUsingNotReflectionWithDelayedStringManipulation(sourceCurrency, userCurrency, exchangeName, site);
        }
        private async Task DoOneBalanceUsingReflectionAndStringManipulation(string sourceCurrency, string userCurrency, ExchangeName exchangeName)
        {
            var balance = new SWBalanceDTO();

            balance.ExchangeName = exchangeName;
            balance.ExchangeSite = ExchangeSite.Real;
            balance.AccountName = "abc";
            balance.ApiKeyUniqueId = "xyz";

            balance.BaseCurrency = sourceCurrency;
            balance.UserCurrency = userCurrency;

            balance.BaseCurrency_WalletBalance = Convert.ToDecimal(_random.NextDouble());
            balance.BaseCurrency_UPnl = Convert.ToDecimal(_random.NextDouble());
        }
        private async Task DoOneBalanceUsingNotReflectionWithStringManipulation(string sourceCurrency, string userCurrency, ExchangeName exchangeName)
        {
            var balance = new SWBalanceDTO();

            balance.ExchangeName = exchangeName;
            balance.ExchangeSite = ExchangeSite.Real;
            balance.AccountName = "abc";
            balance.ApiKeyUniqueId = "xyz";

            balance.BaseCurrency = sourceCurrency;
            balance.UserCurrency = userCurrency;

            balance.BaseCurrency_WalletBalance = Convert.ToDecimal(_random.NextDouble());
            balance.BaseCurrency_UPnl = Convert.ToDecimal(_random.NextDouble());
        }
        /// <summary>
        /// Builds one balance record with a random wallet balance and unrealised PnL. It then
        /// converts two amounts, BaseCurrency_NAV and BaseCurrency_UPnl, into BTC and into the user
        /// currency, for four awaited conversions. The record is not returned; the caller only
        /// measures how long the conversions take.
        /// </summary>
        private async Task DoOneBalanceUsingNotReflectionWithDelayedStringManipulation(string sourceCurrency, string userCurrency, ExchangeName exchangeName, ExchangeSite site)
        {
            var balance = new SWBalanceDTO();

            balance.ExchangeName = exchangeName;
            // The record's ExchangeSite is set to Real whatever site is passed. The site argument
            // reaches only the ConvertCurrency calls, and both buttons pass Real.
            balance.ExchangeSite = ExchangeSite.Real;
            balance.AccountName = "abc";
            balance.ApiKeyUniqueId = "xyz";

            balance.BaseCurrency = sourceCurrency;
            balance.UserCurrency = userCurrency;

            // Convert.ToDecimal keeps at most 15 significant digits of each NextDouble value.
            balance.BaseCurrency_WalletBalance = Convert.ToDecimal(_random.NextDouble());
            balance.BaseCurrency_UPnl = Convert.ToDecimal(_random.NextDouble());

            #pragma warning disable
            // Converts from the base currency to "BTC". BaseCurrency_NAV is read from the record
            // and is not set in this method. When the source currency is BTC, from and to are the
            // same currency; that happens for one pair in three in each pass.
            var conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(balance.BaseCurrency, "BTC", balance.BaseCurrency_NAV, exchangeName, site, 0);
            // ReturnedValue goes to the typed property. The whole conversion result is kept in
            // CurrencyConversions under a key equal to that property's name, so a stored
            // conversion can be matched to the field it filled. The as cast reaches that
            // collection through CCUserRecord.
            balance.BTC_NAV = conversion.ReturnedValue;
            (balance as CCUserRecord).CurrencyConversions["BTC_NAV"] = conversion;

            // Same amount again, now converted to UserCurrency, which is "USD" for every call from
            // this form.
            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(balance.BaseCurrency, balance.UserCurrency, balance.BaseCurrency_NAV, exchangeName, site, 0);
            balance.UserCurrency_NAV = conversion.ReturnedValue;
            (balance as CCUserRecord).CurrencyConversions["UserCurrency_NAV"] = conversion;

            // The unrealised PnL amount repeats the NAV pattern: BTC first, then the user
            // currency, each keyed by its property name.
            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(balance.BaseCurrency, "BTC", balance.BaseCurrency_UPnl, exchangeName, site, 0);
            balance.BTC_UPnl = conversion.ReturnedValue;
            (balance as CCUserRecord).CurrencyConversions["BTC_UPnl"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(balance.BaseCurrency, balance.UserCurrency, balance.BaseCurrency_UPnl, exchangeName, site, 0);
            balance.UserCurrency_UPnl = conversion.ReturnedValue;
            (balance as CCUserRecord).CurrencyConversions["UserCurrency_UPnl"] = conversion;

            #pragma warning restore
        }
        private async Task DoOnePositionUsingReflectionAndStringManipulation(string sourceCurrency, string userCurrency, ExchangeName exchangeName)
        {
            var position = new SWPositionDTO();

            position.ExchangeName = exchangeName;
            position.ExchangeSite = ExchangeSite.Real;
            position.AccountName = "xyz";
            position.ApiKeyUniqueId = "asd";
            position.BaseCurrency = sourceCurrency;
            position.UserCurrency = userCurrency;

            position.UnrealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.RealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.TotalPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble());

            position.MarginInitialSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.MarginMaintenanceSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.MarginTotalSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
        }
        private async Task DoOnePositionUsingNotReflectionWithStringManipulation(string sourceCurrency, string userCurrency, ExchangeName exchangeName)
        {
            var position = new SWPositionDTO();

            position.ExchangeName = exchangeName;
            position.ExchangeSite = ExchangeSite.Real;
            position.AccountName = "xyz";
            position.ApiKeyUniqueId = "asd";
            position.BaseCurrency = sourceCurrency;
            position.UserCurrency = userCurrency;

            position.UnrealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.RealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.TotalPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble());

            position.MarginInitialSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.MarginMaintenanceSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.MarginTotalSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
        }
        /// <summary>
        /// Builds one position record with six random settlement-currency amounts, three for PnL
        /// and three for margin. Each amount is converted into the quote, base and user currencies,
        /// giving 6 × 3 = 18 awaited conversions run in order. Like the balance builder, it returns
        /// nothing; only the elapsed time matters to the caller.
        /// </summary>
        private async Task DoOnePositionUsingNotReflectionWithDelayedStringManipulation(string sourceCurrency, string userCurrency, ExchangeName exchangeName, ExchangeSite site)
        {
            var position = new SWPositionDTO();

            position.ExchangeName = exchangeName;
            // As with balances, the record always says Real, while site goes only to the
            // converter.
            position.ExchangeSite = ExchangeSite.Real;
            position.AccountName = "xyz";
            position.ApiKeyUniqueId = "asd";
            position.BaseCurrency = sourceCurrency;
            position.UserCurrency = userCurrency;

            // The three PnL amounts are independent random draws, so TotalPnL is not the sum of
            // the other two.
            position.UnrealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.RealisedPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.TotalPnLSettlementCurrency = Convert.ToDecimal(_random.NextDouble());

            position.MarginInitialSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.MarginMaintenanceSettlementCurrency = Convert.ToDecimal(_random.NextDouble());
            position.MarginTotalSettlementCurrency = Convert.ToDecimal(_random.NextDouble());

            #pragma warning disable

            // SettlementCurrency and QuoteCurrency are not assigned in this method, so the
            // converter receives whatever the record holds for them. BaseCurrency and
            // UserCurrency, used further down, were set above.
            var conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.QuoteCurrency, position.UnrealisedPnLSettlementCurrency, exchangeName, site, 0);
            position.UnrealisedPnLQuoteCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["UnrealisedPnLQuoteCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.QuoteCurrency, position.RealisedPnLSettlementCurrency, exchangeName, site, 0);
            position.RealisedPnLQuoteCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["RealisedPnLQuoteCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.QuoteCurrency, position.TotalPnLSettlementCurrency, exchangeName, site, 0);
            position.TotalPnLQuoteCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["TotalPnLQuoteCurrency"] = conversion;

            // Second group: the same three PnL amounts converted to the base currency, which is
            // the pair's source currency (BTC, ETH or SOL).
            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.BaseCurrency, position.UnrealisedPnLSettlementCurrency, exchangeName, site, 0);
            position.UnrealisedPnLBaseCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["UnrealisedPnLBaseCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.BaseCurrency, position.RealisedPnLSettlementCurrency, exchangeName, site, 0);
            position.RealisedPnLBaseCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["RealisedPnLBaseCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.BaseCurrency, position.TotalPnLSettlementCurrency, exchangeName, site, 0);
            position.TotalPnLBaseCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["TotalPnLBaseCurrency"] = conversion;

            // Third PnL group, targeting UserCurrency. Each field needs a conversion, a property
            // assignment and a CurrencyConversions key equal to the property name, so adding a
            // field means adding all three together.
            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.UserCurrency, position.UnrealisedPnLSettlementCurrency, exchangeName, site, 0);
            position.UnrealisedPnLUserCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["UnrealisedPnLUserCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.UserCurrency, position.RealisedPnLSettlementCurrency, exchangeName, site, 0);
            position.RealisedPnLUserCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["RealisedPnLUserCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.UserCurrency, position.TotalPnLSettlementCurrency, exchangeName, site, 0);
            position.TotalPnLUserCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["TotalPnLUserCurrency"] = conversion;

            // Margin amounts follow the same three-target order as PnL: quote, then base, then
            // user currency.
            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.QuoteCurrency, position.MarginInitialSettlementCurrency, exchangeName, site, 0);
            position.MarginInitialQuoteCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["MarginInitialQuoteCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.QuoteCurrency, position.MarginMaintenanceSettlementCurrency, exchangeName, site, 0);
            position.MarginMaintenanceQuoteCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["MarginMaintenanceQuoteCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.QuoteCurrency, position.MarginTotalSettlementCurrency, exchangeName, site, 0);
            position.MarginTotalQuoteCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["MarginTotalQuoteCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.BaseCurrency, position.MarginInitialSettlementCurrency, exchangeName, site, 0);
            position.MarginInitialBaseCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["MarginInitialBaseCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.BaseCurrency, position.MarginMaintenanceSettlementCurrency, exchangeName, site, 0);
            position.MarginMaintenanceBaseCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["MarginMaintenanceBaseCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.BaseCurrency, position.MarginTotalSettlementCurrency, exchangeName, site, 0);
            position.MarginTotalBaseCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["MarginTotalBaseCurrency"] = conversion;

            // Last group: once it finishes, 18 keyed conversions have been written, one per
            // converted property.
            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.UserCurrency, position.MarginInitialSettlementCurrency, exchangeName, site, 0);
            position.MarginInitialUserCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["MarginInitialUserCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.UserCurrency, position.MarginMaintenanceSettlementCurrency, exchangeName, site, 0);
            position.MarginMaintenanceUserCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["MarginMaintenanceUserCurrency"] = conversion;

            conversion = await ServiceProviders.WinFormsServiceProvider.TheCurrencyConverter.ConvertCurrency(position.SettlementCurrency, position.UserCurrency, position.MarginTotalSettlementCurrency, exchangeName, site, 0);
            position.MarginTotalUserCurrency = conversion.ReturnedValue;
            (position as CCUserRecord).CurrencyConversions["MarginTotalUserCurrency"] = conversion;

            #pragma warning restore
        }
    }
}
