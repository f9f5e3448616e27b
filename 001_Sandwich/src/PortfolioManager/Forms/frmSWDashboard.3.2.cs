/*
 * Aggregates the accounts returned by SandwichManager into dictionaries for the dashboard: net
 * asset value per exchange, per coin with small holdings folded into an "Other" entry, and per
 * classification, plus position and open-order counts per exchange. Each aggregator rereads the
 * accounts and returns null when there are none. The form's layout is the widget arrangement plus
 * the settings of three tables; it is captured and saved only once _loaded is set, and before that
 * the stored layout is handed back instead.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWDashboard : DockContent, IFormLayout, IIconProvider
    {
        /// <summary>
        /// Balances are grouped by exchange first so that several accounts on one exchange are
        /// summed together; isUser selects user-currency NAV, otherwise BTC NAV is summed.
        /// </summary>
        private Dictionary<string, decimal?> GetBalancesByExchange(bool isUser)
        {
            var __accounts = SandwichManager.Instance.GetAccounts();
            if (__accounts.Count == 0)
            {
                return null;
            }

            var bal_dict = new Dictionary<ExchangeName, List<SWBalance>>();
            foreach (var account in __accounts)
            {
                if (bal_dict.ContainsKey(account.ExchangeName))
                {
                    bal_dict[account.ExchangeName].AddRange(account.Balances);
                }
                else
                {
                    // A new list is built from the account's balances, so the AddRange above for a
                    // later account on the same exchange grows this list rather than the account's
                    // own collection.
                    bal_dict.Add(account.ExchangeName, new List<SWBalance>(account.Balances));
                }
            }

            var ret_balAgg = new Dictionary<string, decimal?>();
            foreach(var exName in bal_dict.Keys)
            {
                if(isUser)
                {
                    var userNAV = bal_dict[exName].Sum(x => x.UserCurrency_NAV);
                    // Nullable Sum skips null NAVs, so an exchange whose NAVs are all null totals
                    // zero and, like any exchange with a zero or negative total, is left out.
                    if(userNAV > 0)
                        ret_balAgg.Add(exName.ToString(), bal_dict[exName].Sum(x => x.UserCurrency_NAV));
                }
                else
                {
                    var BTC_NAV = bal_dict[exName].Sum(x => x.BTC_NAV);
                    if (BTC_NAV > 0)
                        ret_balAgg.Add(exName.ToString(), bal_dict[exName].Sum(x => x.BTC_NAV));
                }
            }
            // Entries are sorted largest first before being copied into the returned dictionary.
            return ret_balAgg.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }
        /// <summary>
        /// Balances are keyed by CoinGeckoSymbol when it is set and by BaseCurrency otherwise, so
        /// the same coin held on different exchanges merges into one entry; balances without a
        /// user-currency NAV are ignored.
        /// </summary>
        private Dictionary<string, decimal?> GetBalancesByCoin()
        {
            var __accounts = SandwichManager.Instance.GetAccounts();
            if (__accounts.Count == 0)
            {
                return null;
            }

            var bal_dict = new Dictionary<string, decimal?>();
            foreach (var account in __accounts)
            {
                foreach (var balance in account.Balances)
                {
                    string coin = !string.IsNullOrEmpty(balance.CoinGeckoSymbol) ? balance.CoinGeckoSymbol : balance.BaseCurrency;
                    if (balance.UserCurrency_NAV == null)
                    {
                        continue;
                    }
                    if (bal_dict.ContainsKey(coin))
                    {
                        bal_dict[coin] = bal_dict[coin] + balance.UserCurrency_NAV;
                    }
                    else
                    {
                        bal_dict.Add(coin, balance.UserCurrency_NAV);
                    }
                }
            }
            // When accounts exist but no balance has a NAV, an empty dictionary is returned rather
            // than null.
            if(bal_dict.Count == 0)
            {
                return bal_dict;
            }
            var retDict = bal_dict.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, y => y.Value);
            // Value cannot be null here because null NAVs were never added.
            var totalAmt = retDict.Sum(x => x.Value.Value);
            var otherDict = new Dictionary<string, decimal?>();
            // The "Other" bucket is seeded at zero so folded coins can be added to it; it is
            // dropped again below if nothing was folded.
            otherDict.Add("Other", new decimal(0));

            // Despite its name, this is the running cumulative total of coins visited so far, not
            // the Other bucket.
            decimal other = 0;
            // With a zero or negative total the loop is skipped, and after the zero "Other" is
            // removed the result is empty.
            if (totalAmt > 0)
            {
                foreach (var kvp in retDict)
                {
                    if(kvp.Value == null)
                    {
                        continue;
                    }

                    other += kvp.Value.Value;
                    // Walking from the largest coin down, a coin stays separate while the
                    // cumulative share is below 95% or its own share exceeds 5%. Example with 60,
                    // 30, 6, 3, 1 out of 100: cumulative 60 and 90 keep the first two, 96 is past
                    // 95% but 6% exceeds 5% so it stays, then 3 and 1 fall into Other, giving
                    // Other = 4.
                    if (other / totalAmt < .95m || kvp.Value.Value / totalAmt > .05m)
                    {
                        otherDict.Add(kvp.Key, kvp.Value);
                        continue;
                    }

                    otherDict["Other"] = otherDict["Other"] + kvp.Value;
                }
            }

            if (otherDict["Other"].Value == 0)
            {
                otherDict.Remove("Other");
            }

            return otherDict.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, y => y.Value);
        }
        /// <summary>
        /// Groups user-currency NAV by asset classification, skipping balances with no
        /// user-currency wallet balance or NAV. Returns null when there are no accounts.
        /// </summary>
        private Dictionary<string, decimal?> GetBalancesByClass()
        {
            var __accounts = SandwichManager.Instance.GetAccounts();
            if (__accounts.Count == 0)
            {
                return null;
            }

            var bal_dict = new Dictionary<string, decimal?>();
            foreach (var account in __accounts)
            {
                foreach (var balance in account.Balances)
                {
                    if(balance.UserCurrency_WalletBalance == null || balance.UserCurrency_NAV == null)
                    {
                        continue;
                    }
                    // Classification is keyed by its ToString form; wallet balance only gates
                    // inclusion, while NAV is what gets summed.
                    if (bal_dict.ContainsKey(balance.Classification.ToString()))
                    {
                        bal_dict[balance.Classification.ToString()] = bal_dict[balance.Classification.ToString()] + balance.UserCurrency_NAV;
                    }
                    else
                    {
                        bal_dict.Add(balance.Classification.ToString(), balance.UserCurrency_NAV);
                    }
                }
            }
            return bal_dict.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, y => y.Value);
        }
        /// <summary>
        /// Positions_Count is summed per exchange across accounts; unlike the balance methods, the
        /// result is not sorted and zero counts are kept.
        /// </summary>
        private Dictionary<ExchangeName, int> GetPositions()
        {
            var __accounts = SandwichManager.Instance.GetAccounts();
            if (__accounts.Count == 0)
            {
                return null;
            }

            var dict = new Dictionary<ExchangeName, int>();
            foreach (var account in __accounts)
            {
                if (dict.ContainsKey(account.ExchangeName))
                {
                    dict[account.ExchangeName] += account.Positions_Count;
                }
                else
                {
                    dict.Add(account.ExchangeName, account.Positions_Count);
                }
            }
            return dict;
        }

        /// <summary>
        /// Same per-exchange summing as GetPositions, using Orders_Count.
        /// </summary>
        private Dictionary<ExchangeName, int> GetOpenOrders()
        {
            var __accounts = SandwichManager.Instance.GetAccounts();
            if (__accounts.Count == 0)
            {
                return null;
            }

            var dict = new Dictionary<ExchangeName, int>();
            foreach (var account in __accounts)
            {
                if (dict.ContainsKey(account.ExchangeName))
                {
                    dict[account.ExchangeName] += account.Orders_Count;
                }
                else
                {
                    dict.Add(account.ExchangeName, account.Orders_Count);
                }
            }
            return dict;
        }

        public void SaveFormLayoutConfig()
        {
            // Before the form has finished loading nothing is saved, so the stored layout is left
            // as it is.
            if(!_loaded)
            {
                return;
            }
            var layout = GetFormLayout();
            ApplicationLayoutManager.Instance.SaveFormLayout(layout);
        }
        private async Task LoadFormLayoutConfig()
        {
            // The stored layout is looked up by the form's Name and applied through SetFormLayout,
            // which is awaited.
            var layout = ApplicationLayoutManager.Instance.GetFormLayout(Name);
            await SetFormLayout(layout);
        }
        public FormLayout GetFormLayout()
        {
            // Until loading completes, the live controls are not captured and the previously
            // stored layout is returned unchanged.
            if(!_loaded)
            {
                return ApplicationLayoutManager.Instance.GetFormLayout(Name);
            }
            var formLayout = new FormLayout
            {
                FormName = Name,
                FormLayoutConfigs = new List<FormLayoutConfig>()
            };

            // The configs list holds the widget arrangement, captured from widContainer together
            // with _defaultView, followed by the grid settings of the three tables.
            WidgetLayout widgetLayout = new WidgetLayout();
            widgetLayout.SaveWidgets(this.widContainer, _defaultView);
            formLayout.FormLayoutConfigs.Add(widgetLayout);

            formLayout.FormLayoutConfigs.Add(ucEEByExchangeTable.GetDataGridViewSettings());
            formLayout.FormLayoutConfigs.Add(ucEEByClassificationTable.GetDataGridViewSettings());
            formLayout.FormLayoutConfigs.Add(ucEECustomTable.GetDataGridViewSettings());

            return formLayout;
        }

        private void lblUPnl_User_ForeColorChanged(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose; the base class is
            // called in both cases.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
