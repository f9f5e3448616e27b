/*
 * Builds the dashboard's two donut charts from balances held by loaded exchanges: one splits total
 * value by exchange, the other by coin or by classification. RefreshCharts takes a semaphore so
 * refreshes run one at a time, toggles the no-data labels, and feeds each chart a point list built
 * by MakeDataPoints from a name-to-value dictionary. DrawDonutChart sets up a chart's look and
 * places it in a panel, while UpdateDonutChart only replaces its tooltip and data; both marshal
 * the data call onto the chart's UI thread. The same partial class also counts positions and open
 * orders per exchange and saves or restores the form layout once _loaded is set.
 */
using HighCharts.UI.Controls;
using HighCharts.UI.DataBinders;
using HighCharts.Wrapper.Core.PlotOptions;
using Newtonsoft.Json;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using SquirrelLib;
using MITEVEX.Models.DTO.Private;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using static System.Windows.Forms.LinkLabel;
using Point = HighCharts.UI.DataBinders.Point;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWDashboard : DockContent, Sandwich.Forms.IFormLayout, Theming.IIconProvider
    {
        /// <summary>
        /// Serialises chart refreshes through _refreshSemaphore, so a second caller waits until the
        /// first has finished both chart updates.
        /// </summary>
        private async Task RefreshCharts()
        {
            // return if WebView2 is not installed
            if (!Utils.IsWebview2Installed(out _) == true)
            {
                // Returning here, before the try, means the semaphore is never released without
                // first being acquired.
                return;
            }
            try
            {

                // Acquired inside the try so the finally releases it even when a chart update
                // throws; errors are logged, not rethrown.
                await _refreshSemaphore.WaitAsync();

                // The no-data labels follow only whether any exchange is loaded, not whether that
                // exchange has a positive balance.
                if (WinFormsServiceProvider.SubWay.GetLoadedSWExchanges().Count() != 0)
                {
                    lblNoDataCoin.Visible = false;
                    lblNoDataExchange.Visible = false;
                }
                else
                {
                    lblNoDataCoin.Visible = true;
                    lblNoDataExchange.Visible = true;
                }
                if (_exchangeBalanceChart != null && _coinBalanceChart != null)
                {
                    // The exchange chart always uses user-currency NAV (isUser is true) and is
                    // coloured per exchange.
                    await UpdateDonutChart(_exchangeBalanceChart, MakeDataPoints(GetBalancesByExchange(true), true));

                    // The checkbox chooses how the second chart groups value: by classification,
                    // or by coin with small holdings folded into Other.
                    if (cbGroupClassification.Checked)
                    {
                        await UpdateDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByClass(), false));
                    }
                    else
                    {
                        await UpdateDonutChart(_coinBalanceChart, MakeDataPoints(GetBalancesByCoin(), false));
                    }
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex, "RefreshCharts");
            }
            finally
            {
                _refreshSemaphore.Release();
            }
        }
        /// <summary>
        /// Lets background callers trigger a refresh; without an Invoke the charts would be touched
        /// from a non-UI thread.
        /// </summary>
        private async Task RefreshChartsOnCorrectThread()
        {
            if (InvokeRequired)
            {
                // Invoke on a disposed or disposing form would throw, so the refresh is dropped
                // instead.
                if (IsDisposed || Disposing)
                {
                    return;
                }
                // Invoke runs the async lambda on the UI thread; this method then completes
                // without awaiting the refresh that lambda started.
                Invoke(new Action(async () => { await RefreshCharts(); }));
            }
            else
            {
                await RefreshCharts();
            }
        }
        /// <summary>
        /// Sets every visual option on the chart, replaces the panel's contents with it, then loads
        /// the data.
        /// </summary>
        private async Task DrawDonutChart(DonutChart? donutChart, List<Point>? data, Panel pnl)
        {
            if (!donutChart.Visible) { return; }

            var userCurrency = UserSettings.Instance.UserBaseCurrency;

            // Slices take these colours in order; points built by MakeDataPoints also carry their
            // own Colour.
            donutChart!.ColorPallete = new List<Color>() { Color.Navy, Color.SteelBlue, Color.CornflowerBlue, Color.AliceBlue, Color.DodgerBlue, Color.DeepSkyBlue, Color.MidnightBlue };
            // JavaScript run by the chart; toLocaleString('en') groups thousands, so 12345.6 shows
            // as 12,345.6.
            donutChart.chart.ChartTooltip.formatter = $"'Value ({userCurrency}): ' + (this.point.y).toLocaleString('en')  + '<br/>'";
            donutChart.chart.PlotOptions.dataLabels.formatter = "function() {if (this.point.y == 0){return;}}, '<b>' + this.point.name + '</b>' +' | '+ (this.point.percentage).toFixed(1) + '%'";
            donutChart.chart.Title.text = "";
            donutChart.chart.Exporting.enabled = false;
            donutChart.chart.PlotOptions.dataLabels.enabled = true;
            donutChart.chart.PlotOptions.animation = false;
            donutChart.chart.Legend.enabled = false;
            (donutChart.chart.PlotOptions as PlotOptionsPie)!.showInLegend = true;
            (donutChart.chart.PlotOptions as PlotOptionsPie)!.allowPointSelect = true;
            donutChart.chart.Appearance.plotShadow = true;
            donutChart.chart.Appearance.shadow = true;

            // Get theme colors
            var colWin = ThemeColors.WB_BackColor;
            var colHF = ThemeColors.WB_HeaderForeColor;

            // Set chart background color
            var colWin_hex = $@"rgb({$"{colWin.R}"},{$"{colWin.G}"},{$"{colWin.B}"})";
            donutChart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, colWin_hex });
            // A single stop at 0 with a zero-length gradient gives one flat background colour.
            donutChart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };

            // Set chart text color
            var colHF_hex = $@"rgb({$"{colHF.R}"},{$"{colHF.G}"},{$"{colHF.B}"})";
            donutChart.chart.PlotOptions.dataLabels.style.color = colHF_hex;

            // Remove outline
            donutChart.chart.PlotOptions.dataLabels.style.textOutline = "none";

            // Set Donut Ring settings
            (donutChart.chart.PlotOptions as PlotOptionsPie)!.borderColor = colWin_hex;
            (donutChart.chart.PlotOptions as PlotOptionsPie)!.innerSize = "50%";

            // create control object
            pnl.Controls.Clear();
            // The panel is cleared first, so it holds only this chart, which then fills it.
            pnl.Controls.Add(donutChart);
            donutChart.Dock = DockStyle.Fill;

            if (donutChart.InvokeRequired)
            {
                if (IsDisposed || Disposing)
                {
                    return;
                }
                // Invoke returns the delegate's result, the Task from SetData, which is cast and
                // awaited so the caller resumes only after the data is set.
                await (Task)donutChart.Invoke(() => ShowDataOnCorrectThread(donutChart, data));
            }
            else
            {
                await ShowDataOnCorrectThread(donutChart, data);
            }
        }
        /// <summary>
        /// Runs on the chart's thread when called through Invoke; SetData loads the full data set.
        /// </summary>
        private async Task ShowDataOnCorrectThread(DonutChart? donutChart, List<Point>? data)
        {
            await donutChart!.SetData(data);
        }
        /// <summary>
        /// Changes only the tooltip and the data, keeping the rest of the configuration already on
        /// the chart from DrawDonutChart.
        /// </summary>
        private async Task UpdateDonutChart(DonutChart? donutChart, List<Point>? data)
        {
            if (!donutChart.Visible) { return; }
            var userCurrency = UserSettings.Instance.UserBaseCurrency;
            // Unlike DrawDonutChart's tooltip, this one shows the raw value with no thousands
            // grouping.
            donutChart!.chart.ChartTooltip.formatter = $"'Value ({userCurrency}): ' + this.point.y + '<br/>'";

            if (donutChart.InvokeRequired)
            {
                if (IsDisposed || Disposing)
                {
                    return;
                }
                // Same marshalling as in DrawDonutChart, but through UpdateData instead of
                // SetData.
                await (Task)donutChart.Invoke(() => UpdateDataOnCorrectThread(donutChart, data));
            }
            else
            {
                await UpdateDataOnCorrectThread(donutChart, data);
            }
        }
        private async Task UpdateDataOnCorrectThread(DonutChart? donutChart, List<Point>? data)
        {
            await donutChart!.UpdateData(data);
        }
        /// <summary>
        /// Turns a name-to-value map into chart points in the map's enumeration order; a null map
        /// gives an empty list.
        /// </summary>
        private List<Point> MakeDataPoints(Dictionary<string, decimal?>? info, bool isExchange)
        {
            var dataPoints = new List<Point>();
            if (info == null)
            {
                return dataPoints;
            }
            foreach (var key in info.Keys)
            {
                // Entries with a null value produce no point at all.
                if (info[key] != null)
                {
                    Color colour;
                    if (isExchange)
                    {
                        // Exchange names parse without regard to case; any name that is not an
                        // ExchangeName falls back to the None colour.
                        if (Enum.TryParse<ExchangeName>(key, true, out ExchangeName exName))
                        {
                            colour = ThemeColors.GetExchangeColor(exName);
                        }
                        else
                        {
                            colour = ThemeColors.GetExchangeColor(ExchangeName.None);
                        }
                    }
                    else
                    {
                        colour = ThemeColors.GetCoinColor(key);
                    }
                    var point = new Point()
                    {
                        Label = key,
                        Number = Math.Round(info[key].Value, 2),
                        ToolTip = "",
                        Colour = colour
                    };
                    dataPoints.Add(point);
                }
            }
            return dataPoints;
        }
        /// <summary>
        /// Returns null when no exchange is loaded, otherwise exchange name to summed NAV, inserted
        /// largest first.
        /// </summary>
        private Dictionary<string, decimal?>? GetBalancesByExchange(bool isUser)
        {
            // get balance notification by exchange
            var swexList = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
            if (swexList.Count == 0)
            {
                return null;
            }
            var exchangeToBalanceNotification = new Dictionary<ExchangeName, List<SWBalanceDTO>>();

            foreach (var swex in swexList)
            {
                // Several loaded exchanges can share one ExchangeName; their balances are merged
                // under that name.
                if (exchangeToBalanceNotification.ContainsKey(swex.SWExchangeInfo.KeyDTO.ExchangeName))
                {
                    exchangeToBalanceNotification[swex.SWExchangeInfo.KeyDTO.ExchangeName].AddRange(swex.GetBalances());
                }
                else
                {
                    exchangeToBalanceNotification.Add(swex.SWExchangeInfo.KeyDTO.ExchangeName, swex.GetBalances());
                }
            }

            var exchangeToBalance = new Dictionary<string, decimal?>();
            foreach (var ex in exchangeToBalanceNotification.Keys)
            {
                if (isUser)
                {
                    // Sum over nullable decimals ignores nulls, so an exchange whose balances are
                    // all null totals 0 and is left out with non-positive totals.
                    if (exchangeToBalanceNotification[ex].Sum(x => x.UserCurrency_NAV) > 0)
                    {
                        exchangeToBalance.Add(ex.ToString(), exchangeToBalanceNotification[ex].Sum(x => x.UserCurrency_NAV));
                    }
                }
                else
                {
                    if (exchangeToBalanceNotification[ex].Sum(x => x.BTC_NAV) > 0)
                    {
                        exchangeToBalance.Add(ex.ToString(), exchangeToBalanceNotification[ex].Sum(x => x.BTC_NAV));
                    }
                }
            }

            // Entries are re-inserted in descending value order, which MakeDataPoints then
            // follows.
            return exchangeToBalance.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }
        /// <summary>
        /// Totals user-currency NAV per coin, preferring the CoinGecko symbol over the base
        /// currency as the key.
        /// </summary>
        private Dictionary<string, decimal?> GetBalancesByCoin()
        {
            var coinToBalance = new Dictionary<string, decimal?>();
            foreach (var b in WinFormsServiceProvider.SWFunnel.GetBalances().SelectMany(b => b.AddedOrUpdated))
            {
                var ccy = !string.IsNullOrEmpty(b.CoinGeckoSymbol) ? b.CoinGeckoSymbol : b.BaseCurrency;
                // Balances with no usable key or a null NAV are skipped, so every stored total is
                // non-null.
                if (!string.IsNullOrEmpty(ccy) && b.UserCurrency_NAV != null)
                {
                    if (coinToBalance.ContainsKey(ccy))
                    {
                        coinToBalance[ccy] = coinToBalance[ccy] + b.UserCurrency_NAV;
                    }
                    else
                    {
                        coinToBalance.Add(ccy, b.UserCurrency_NAV);
                    }
                }
            }
            if (coinToBalance.Count == 0)
            {
                return coinToBalance;
            }
            // Sorting largest first lets the running total below decide which small coins fall
            // into Other.
            var tempDict = coinToBalance.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
            var sum = tempDict.Sum(x => x.Value.Value);

            var sortedCoinToBalance = new Dictionary<string, decimal?>()
            {
                { "Other", 0 }
            };
            decimal tempSum = 0;

            if (sum > 0)
            {
                foreach (var coin in tempDict)
                {
                    if (coin.Value != null)
                    {
                        tempSum += coin.Value!.Value;
                        // A coin goes to Other only when the running share has reached 95% and the
                        // coin itself is at most 5%. With totals 60, 30, 6, 3, 1 (sum 100), the 6
                        // reaches 96% but is 6% so stays; 3 and 1 fold into Other, giving 60, 30,
                        // 6, Other 4.
                        if ((tempSum / sum) >= 0.95m && (coin.Value.Value / sum) <= 0.05m)
                        {
                            sortedCoinToBalance["Other"] += coin.Value;
                            continue;
                        }
                        sortedCoinToBalance.Add(coin.Key, coin.Value);
                    }
                }
            }
            // With no folded coins, or a total that is not positive (the loop is then skipped),
            // Other stays 0 and is removed.
            if (sortedCoinToBalance["Other"] == 0)
            {
                sortedCoinToBalance.Remove("Other");
            }
            return sortedCoinToBalance.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }
        /// <summary>
        /// Totals user-currency NAV per classification name; only balances with both a wallet
        /// balance and a NAV count.
        /// </summary>
        private Dictionary<string, decimal?> GetBalancesByClass()
        {
            var coinToBalance = new Dictionary<string, decimal?>();
            foreach (var b in WinFormsServiceProvider.SWFunnel.GetBalances().SelectMany(b => b.AddedOrUpdated))
            {
                if (b.UserCurrency_WalletBalance != null && b.UserCurrency_NAV != null)
                {
                    if (coinToBalance.ContainsKey(b.Classification.ToString()))
                    {
                        // Balances with a null NAV are skipped above, so the class total stays
                        // non-null.
                        coinToBalance[b.Classification.ToString()] = coinToBalance[b.Classification.ToString()] + b.UserCurrency_NAV;
                    }
                    else
                    {
                        coinToBalance.Add(b.Classification.ToString(), b.UserCurrency_NAV);
                    }
                }
            }
            return coinToBalance.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);
        }
        /// <summary>
        /// Adds PositionsCount per ExchangeName across loaded exchanges; null when none are loaded.
        /// </summary>
        private Dictionary<ExchangeName, int>? GetPositions()
        {
            var swexList = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
            if (swexList.Count == 0)
            {
                return null;
            }
            var exchangeToPositions = new Dictionary<ExchangeName, int>();

            foreach (var swex in swexList)
            {
                if (exchangeToPositions.ContainsKey(swex.SWExchangeInfo.KeyDTO.ExchangeName))
                {
                    exchangeToPositions[swex.SWExchangeInfo.KeyDTO.ExchangeName] += swex.SWExchangeInfo.PositionsCount;
                }
                else
                {
                    exchangeToPositions.Add(swex.SWExchangeInfo.KeyDTO.ExchangeName, swex.SWExchangeInfo.PositionsCount);
                }
            }
            return exchangeToPositions;
        }
        /// <summary>
        /// Same grouping as GetPositions, summing ActiveOrdersCount instead.
        /// </summary>
        private Dictionary<ExchangeName, int>? GetOpenOrders()
        {
            var swexList = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();
            if (swexList.Count == 0)
            {
                return null;
            }
            var exchangeToOpenOrders = new Dictionary<ExchangeName, int>();

            foreach (var swex in swexList)
            {
                if (exchangeToOpenOrders.ContainsKey(swex.SWExchangeInfo.KeyDTO.ExchangeName))
                {
                    exchangeToOpenOrders[swex.SWExchangeInfo.KeyDTO.ExchangeName] += swex.SWExchangeInfo.ActiveOrdersCount;
                }
                else
                {
                    exchangeToOpenOrders.Add(swex.SWExchangeInfo.KeyDTO.ExchangeName, swex.SWExchangeInfo.ActiveOrdersCount);
                }
            }
            return exchangeToOpenOrders;
        }
        public void SaveFormLayoutConfig()
        {
            // Nothing is saved until _loaded is set.
            if (!_loaded)
            {
                return;
            }
            var formLayout = GetFormLayout();
            ApplicationLayoutManager.Instance.SaveFormLayout(formLayout);
        }
        /// <summary>
        /// Restores the layout stored under the form's Name.
        /// </summary>
        private async Task LoadFormLayoutConfig()
        {
            var formLayout = ApplicationLayoutManager.Instance.GetFormLayout(Name);
            await SetFormLayout(formLayout!);
        }
        public FormLayout GetFormLayout()
        {
            // Before loading finishes, the stored layout is returned as-is rather than one built
            // from controls.
            if (!_loaded)
            {
                return ApplicationLayoutManager.Instance.GetFormLayout(Name);
            }
            var formLayout = new FormLayout()
            {
                FormName = Name,
                FormLayoutConfigs = new List<FormLayoutConfig>(),
            };
            var widLayout = new WidgetLayout();
            // Adds the widget layout first, then the grid settings of the by-exchange,
            // by-classification and custom tables, in that order.
            widLayout.SaveWidgets(widContainer, _defaultView);
            formLayout.FormLayoutConfigs.Add(widLayout);
            formLayout.FormLayoutConfigs.Add(ucEEByExchangeTable.GetDataGridViewSettings());
            formLayout.FormLayoutConfigs.Add(ucEEByClassificationTable.GetDataGridViewSettings());
            formLayout.FormLayoutConfigs.Add(ucEECustomTable.GetDataGridViewSettings());
            return formLayout;
        }
    }
}
