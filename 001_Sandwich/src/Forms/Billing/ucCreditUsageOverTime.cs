/*
 * Shows a billing account's credit history for a chosen period as a line chart of running totals,
 * a donut chart of usage per exchange and a block of totals labels. UpdateValues stores four lists
 * and calls RefreshForm, which filters them to the period picked by the radio buttons (one week,
 * one month or three months, ending yesterday) and pushes the results into the charts and labels.
 * Changing the radio selection re-runs RefreshForm on the stored lists without new data. SetTheme
 * recolours the control and line chart on Load and on every ThemeChanged event. When the exchange
 * or user list is null, a busy overlay covers its area until a later UpdateValues supplies data.
 */
using HighCharts.UI.Controls;
using HighCharts.UI.DataBinders;
using HighCharts.Wrapper.Core;
using HighCharts.Wrapper.Core.Data.Chart;
using HighCharts.Wrapper.Core.PlotOptions;
using HtmlAgilityPack;
using Newtonsoft.Json;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Windows.Forms;
using Point = HighCharts.UI.DataBinders.Point;

namespace Sandwich.Forms.Billing
{
    public partial class ucCreditUsageOverTime : UserControl
    {
        /// <summary>
        /// Period choices matched to the three radio buttons; RefreshForm maps each to a start date
        /// counted back from yesterday.
        /// </summary>
        public enum CreditPeriodView
        {
            ThreeMonths,
            OneMonth,
            OneWeek,
        }

        /// <summary>
        /// Both charts are created here, but SetupLineChart replaces the line chart with a fresh
        /// instance before configuring it.
        /// </summary>
        LineChart _lineChart = new();
        DonutChart _donutChart = new();
        /// <summary>
        /// These four lists keep the last UpdateValues input so a period change can recompute
        /// everything without being handed the data again.
        /// </summary>
        private List<RunningDailyTallyItem> _runningDailyTallies;
        private List<BillingDeposit> _deposits;
        private List<CreditsUsedByExchange> _creditsUsedByExchange;
        private List<CreditsUsedByUser> _creditsUsedByUser;

        /// <summary>
        /// The busy overlays currently shown, kept so each can be closed before a new one is made
        /// or real data arrives, leaving at most one overlay per area.
        /// </summary>
        private ucBusy? _pieChartBusy = null;
        private ucBusy? _totalsChartBusy = null;
        /// <summary>
        /// Labels whose colours SetTheme resets on every theme change.
        /// </summary>
        List<Label> _greyLabels = new();
        public ucCreditUsageOverTime()
        {
            // InitializeComponent must run first because both chart setups parent their charts to
            // designer panels.
            InitializeComponent();
            SetupLineChart();
            Setup_donutChart();
            // Bold is forced on all three period buttons even though the designer sets FontBold to
            // false.
            rbtnOneMonth.FontBold = rbtnOneWeek.FontBold = rbtnThreeMonths.FontBold = true;
            _greyLabels.Add(lblTotalsPurchased);
            _greyLabels.Add(lblTotalsUsed);
            _greyLabels.Add(lblTotalsAverage);
            _greyLabels.Add(lblTotalsHighUser);
            _greyLabels.Add(lblDateRange);

            _greyLabels.Add(lblTotalsPurchased_Label);
            _greyLabels.Add(lblTotalsUsed_Label);
            _greyLabels.Add(lblTotalsAverage_Label);
            _greyLabels.Add(lblTotalsHighUser_Label);

            // The handler stays attached for the life of the process's theme events, so every
            // theme switch repaints this control.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// Exceptions are caught here because an async void handler would otherwise lose them; the
        /// inner catch stops a failing logger from throwing out of the handler.
        /// </summary>
        private async void ucCreditUsageOverTime_Load(object sender, EventArgs e)
        {
            try
            {
                await SetTheme();
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error_UI(ex, "ucCreditUsageOverTime_Load"); } catch (Exception) { } }
        }

        /// <summary>
        /// Only direct children of tpnlCreditUsage that are panels get the block colour; nested
        /// controls keep their own.
        /// </summary>
        async Task SetTheme()
        {
            this.BackColor = ThemeColors.AlgoMetrics_BackColor;
            foreach (Control c in tpnlCreditUsage.Controls)
            {
                if (c is TableLayoutPanel || c is Panel)
                {
                    c.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
                }
            }
            foreach (Label l in _greyLabels)
            {
                Control c = l as Control;
                // Value labels and their captions get the theme's empty back colour and plain-text
                // fore colour so they sit on the block background.
                c.BackColor = ThemeColors.Empty;
                c.ForeColor = ThemeColors.LBL_PlainText;
            }

            Color color = ThemeColors.AlgoMetrics_BlockBackColor;
            // The chart takes CSS colours, so the Color becomes an rgb() string, e.g. R=30, G=40,
            // B=50 gives "rgb(30,40,50)".
            string bgGradiant = $"rgb({color.R.ToString()},{color.G.ToString()},{color.B.ToString()})";
            _lineChart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, bgGradiant });
            // An all-zero gradient vector, used with the single stop above, gives a flat
            // background.
            _lineChart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };


            color = ThemeColors.LBL_PlainText;
            string textColor = $"rgb({color.R.ToString()},{color.G.ToString()},{color.B.ToString()})";
            _lineChart.chart.PlotOptions.dataLabels.style.color = textColor;
            _lineChart.chart.PlotOptions.dataLabels.style.textOutline = "none";


            // The chart is redrawn so the new colours take effect.
            await _lineChart.Display();
        }
        /// <summary>
        /// Runs SetTheme on each global theme change, logging failures as the Load handler does.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                await SetTheme();
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged"); } catch (Exception) { } }
        }

        void SetupLineChart()
        {
            _lineChart.BackColor = this.BackColor;
            // Enabled is false, so the chart is display-only and takes no user input.
            _lineChart = new LineChart();
            Func<Color, string> getRGBColor = (color) => $"rgb({color.R.ToString()},{color.G.ToString()},{color.B.ToString()})";

            Color color = ThemeColors.AlgoMetrics_BlockBackColor;
            string bgGradiant = getRGBColor(color);
            _lineChart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, bgGradiant });
            _lineChart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };

            color = ThemeColors.DimGray;
            string textColor = getRGBColor(color);
            _lineChart.chart.PlotOptions.dataLabels.style.color = textColor;
            _lineChart.chart.PlotOptions.dataLabels.style.textOutline = "none";

            _lineChart.Enabled = false;
            // Percentage sizes let the chart follow the docked panel's size.
            _lineChart.chart.Appearance.width = "100%";
            _lineChart.chart.Appearance.height = "100%";

            _lineChart.chart.Legend.enabled = false;
            _lineChart.chart.Title.text = "";

            _lineChart.chart.PlotOptions.animation = false;
            _lineChart.chart.ChartTooltip.enabled = false;
            // Stacking is normal, and the series below takes a stack index equal to the current
            // series count, which is 0 for this first series.
            _lineChart.chart.PlotOptions.stacking = Stacking.normal;
            var xAxis = new HighCharts.Wrapper.Core.Axis();
            xAxis.labels.enabled = true;
            xAxis.type = AxisType.datetime;
            xAxis.tickLength = 0;
            xAxis.labels.style.color = textColor;
            xAxis.lineColor = getRGBColor(ThemeColors.AlgoMetrics_BackColor);
            // The x axis is datetime, so RefreshForm must supply x values as milliseconds since
            // the Unix epoch.
            _lineChart.chart.XAxis.Axes.Add(xAxis);
            var yAxis = new HighCharts.Wrapper.Core.Axis();
            yAxis.labels.style.color = textColor;
            yAxis.gridLineColor = getRGBColor(ThemeColors.AlgoMetrics_BackColor);
            _lineChart.chart.YAxis.Axes.Add(yAxis);
            _lineChart.Dock = DockStyle.Fill;
            // Parenting to pnlUsageOverTime and bringing to front places the chart above the
            // panel's docked heading label in z-order.
            _lineChart.Parent = pnlUsageOverTime;
            _lineChart.BringToFront();

            // This is the only series, at index 0, which RefreshForm targets with
            // UpdateSeriesData(0, ...).
            Serie serie = new Serie
            {
                name = "Credits over time",
                stack = _lineChart.chart.Series.Count,
                marker = { enabled = false },
                type = RenderType.line,
                color = getRGBColor(ThemeColors.LBL_ActiveLinkColor)
            };
            _lineChart.chart.Series.Add(serie);
            // Display is not awaited, so the constructor carries on before the chart finishes
            // rendering.
            _lineChart.Display();
        }
        void Setup_donutChart()
        {
            _donutChart.ColorPallete = new List<Color>()
                {
                    Color.Navy,
                    Color.SteelBlue,
                    Color.CornflowerBlue,
                    Color.AliceBlue,
                    Color.DodgerBlue,
                    Color.DeepSkyBlue,
                    Color.MidnightBlue,
                };
            // Data-label formatter is passed to the chart as raw JavaScript text; it reads the
            // point's y value, name and percentage with one decimal place.
            _donutChart.chart.PlotOptions.dataLabels.formatter = "function() {" +
                $"if (this.point.y == 0){{return;" +
                $"}}}}" +
                $", '<b>' + this.point.name + '</b>' +" +
                $"' | '+ (this.point.percentage).toFixed(1) + '%'";
            _donutChart.chart.Title.text = "";
            _donutChart.chart.Exporting.enabled = false;
            _donutChart.chart.PlotOptions.dataLabels.enabled = true;
            // Tooltips show each slice's value as US-dollar currency in en-US format.
            _donutChart.chart.ChartTooltip.formatter = "this.point.y.toLocaleString('en-US', {style: 'currency', currency: 'USD' })";
            _donutChart.chart.PlotOptions.animation = false;
            _donutChart.chart.Legend.enabled = false;
            (_donutChart.chart.PlotOptions as PlotOptionsPie).showInLegend = true;
            (_donutChart.chart.PlotOptions as PlotOptionsPie).allowPointSelect = true;
            _donutChart.chart.Appearance.plotShadow = true;
            _donutChart.chart.Appearance.shadow = true;
            Color color = ThemeColors.AlgoMetrics_BlockBackColor;
            string bgGradiant = $"rgb({color.R.ToString()},{color.G.ToString()},{color.B.ToString()})";
            _donutChart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, bgGradiant });
            _donutChart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };


            color = ThemeColors.WB_HeaderForeColor;
            string textColor = $"rgb({color.R.ToString()},{color.G.ToString()},{color.B.ToString()})";
            _donutChart.chart.PlotOptions.dataLabels.style.color = textColor;
            _donutChart.chart.PlotOptions.dataLabels.style.textOutline = "none";
            (_donutChart.chart.PlotOptions as PlotOptionsPie).borderColor = bgGradiant;
            (_donutChart.chart.PlotOptions as PlotOptionsPie).innerSize = "50%";
            // Starts with no points; RefreshForm supplies data through UpdateData.
            _donutChart.SetData(new List<Point>() { });
            _donutChart.Dock = DockStyle.Fill;
            _donutChart.Parent = pnlUsageByExchange;
            _donutChart.BringToFront();
        }

        /// <summary>
        /// Turns per-exchange totals into chart points coloured by the theme's colour for each
        /// exchange; null input gives an empty list.
        /// </summary>
        private List<Point> MakeDataPoints(Dictionary<ExchangeName, decimal> info)
        {
            List<Point> list = new List<Point>();
            if (info == null)
            {
                return list;
            }
            foreach (ExchangeName key in info.Keys)
            {
                var color = ThemeColors.GetExchangeColor(key);
                list.Add(new Point
                {
                    Label = key.ToString(),
                    Number = Math.Round(info[key], 2),
                    ToolTip = "",
                    Colour = color,
                });
            }
            return list;
        }

        /// <summary>
        /// Any of the lists may be null; RefreshForm shows busy overlays for the null exchange or
        /// user lists.
        /// </summary>
        internal void UpdateValues(
            List<RunningDailyTallyItem> runningDailyTallies,
            List<BillingDeposit> deposits,
            List<CreditsUsedByExchange> creditsUsedByExchange,
            List<CreditsUsedByUser> creditsUsedByUser)
        {
            _runningDailyTallies = runningDailyTallies;
            _deposits = deposits;
            _creditsUsedByExchange = creditsUsedByExchange;
            _creditsUsedByUser = creditsUsedByUser;

            RefreshForm();
        }

        private void RefreshForm()
        {
            // Without at least one running tally nothing is redrawn, so the charts and labels keep
            // their earlier values.
            if (_runningDailyTallies == null || _runningDailyTallies.Count == 0)
            {
                return;
            }

            // ThreeMonths is also the designer's checked button, so the default and the initial
            // selection agree.
            CreditPeriodView pv = CreditPeriodView.ThreeMonths;
            if (rbtnThreeMonths.Checked)
            {
                pv = CreditPeriodView.ThreeMonths;
            }
            else if (rbtnOneMonth.Checked)
            {
                pv = CreditPeriodView.OneMonth;
            }
            else if (rbtnOneWeek.Checked)
            {
                pv = CreditPeriodView.OneWeek;
            }

            // The period ends yesterday, e.g. on 2 March with one week selected the range is 22
            // February to 1 March.
            DateTime endDate = DateTime.Today.AddDays(-1);
            DateTime startDate = endDate;
            switch (pv)
            {
                case CreditPeriodView.ThreeMonths:
                    startDate = endDate.AddMonths(-3);
                    break;
                case CreditPeriodView.OneMonth:
                    startDate = endDate.AddMonths(-1);
                    break;
                case CreditPeriodView.OneWeek:
                    startDate = endDate.AddDays(-7);
                    break;
            }

            // Only a lower bound is applied, so tallies dated today or later still pass; the
            // result is sorted by date for the line.
            List<RunningDailyTallyItem> filteredList = _runningDailyTallies.Where((x) => { return x.AsAtDate >= startDate; }).ToList().OrderBy((x) => x.AsAtDate).ToList();

            // The fill-in points use the last tally in the stored list order, not the latest date.
            var lastRunningTally = _runningDailyTallies.Last();
            // With no tally in the period, one point at startDate carrying the last known total
            // keeps the line from being empty.
            if (filteredList.Count == 0)
            {
                filteredList.Add(new RunningDailyTallyItem()
                {
                    AsAtDate = startDate,
                    BillingAccountId = lastRunningTally.BillingAccountId,
                    RunningTotal = lastRunningTally.RunningTotal,
                    UpdatedAt = lastRunningTally.UpdatedAt,
                });
            }

            // Adding a point at endDate with the last running total extends the line flat to the
            // end of the period.
            if (filteredList.Last().AsAtDate < endDate)
            {
                filteredList.Add(new RunningDailyTallyItem()
                {
                    AsAtDate = endDate,
                    BillingAccountId = lastRunningTally.BillingAccountId,
                    RunningTotal = lastRunningTally.RunningTotal,
                    UpdatedAt = lastRunningTally.UpdatedAt,
                });
            }

            // x is milliseconds since the Unix epoch for the datetime axis, e.g. 1970-01-02 gives
            // 86400000; y is the running total.
            var data = filteredList.OrderBy((re) => re.AsAtDate).Select((x) => new { x = x.AsAtDate.Subtract(DateTime.UnixEpoch).TotalMilliseconds, y = x.RunningTotal }).Cast<object>().ToArray();

            _lineChart.UpdateSeriesData(0, data);
            if (_creditsUsedByExchange != null)
            {
                if (_pieChartBusy != null)
                {
                    _pieChartBusy.Close();
                    _pieChartBusy = null;
                }

                // Rows on or after startDate are summed per exchange, e.g. two rows for one
                // exchange of 10 and 5 produce a single slice of 15.
                List<CreditsUsedByExchange> exchangeInfo = _creditsUsedByExchange.Where((x) => { return x.AsAtDate >= startDate; }).ToList();
                Dictionary<ExchangeName, decimal> exchangeToCredits = new();
                foreach (var item in exchangeInfo)
                {
                    if (!exchangeToCredits.ContainsKey(item.Exchange))
                    {
                        exchangeToCredits[item.Exchange] = 0;
                    }
                    exchangeToCredits[item.Exchange] += item.CreditsUsed;
                }

                _donutChart.UpdateData(MakeDataPoints(exchangeToCredits));
            }
            else
            {
                if (_pieChartBusy != null)
                {
                    _pieChartBusy.Close();
                    _pieChartBusy = null;
                }
                // A null exchange list means that data is still outstanding, so the donut is
                // covered by a busy overlay.
                _pieChartBusy = new ucBusy(_donutChart, "", true);
            }

            // Deposits are bounded on both ends, unlike the tally and usage filters, which apply
            // only startDate.
            var depositsInChart = _deposits.Where((x) => x.DepositsTime >= startDate && x.DepositsTime <= endDate);
            long? creditsPurchased = depositsInChart?.Sum((x) => x.CreditsAdded);
            // N0 adds thousands separators with no decimals, e.g. 12345 becomes "12,345 USD".
            lblTotalsPurchased.Text = (creditsPurchased.HasValue ? creditsPurchased.Value.ToString("N0") : null) + " USD";

            if (_creditsUsedByUser != null)
            {
                if (_totalsChartBusy != null)
                {
                    _totalsChartBusy.Close();
                    _totalsChartBusy = null;
                }

                var creditsUsedByUserInPeriod = _creditsUsedByUser.Where((x) => x.AsAtDate >= startDate);
                long? creditsUsed = creditsUsedByUserInPeriod?.Sum((x) => x.CreditsUsed);

                lblTotalsUsed.Text = (creditsUsed.HasValue ? creditsUsed.Value.ToString("N0") : null) + " USD";

                // Usage is grouped by email and summed; the top spender's email is shown, or an
                // empty label when the period has no rows.
                var mostCreditsUsed = creditsUsedByUserInPeriod.GroupBy((obj) => obj.Email).Select((group) => new { Email = group.Key, TotalAmountSpent = group.Sum((obj) => obj.CreditsUsed) }).OrderByDescending((group) => group.TotalAmountSpent).FirstOrDefault();
                lblTotalsHighUser.Text = $"{mostCreditsUsed?.Email}";

                // The daily average divides the period's usage by whole days in the range, e.g.
                // 700 over one week gives 700 / 7 = 100; the span is never zero because every
                // period starts before endDate.
                lblTotalsAverage.Text = ((creditsUsedByUserInPeriod.Sum((x) => x.CreditsUsed)) / (endDate - startDate).Days).ToString("N0") + " USD";

                // The date range label is refreshed only here, so it keeps its old text while user
                // data is missing.
                lblDateRange.Text = $"{startDate.ToString("yyyy/MM/dd")} - {endDate.ToString("yyyy/MM/dd")}";
            }
            else
            {
                if (_totalsChartBusy != null)
                {
                    _totalsChartBusy.Close();
                    _totalsChartBusy = null;
                }
                // The overlay covers the totals block while per-user data is missing.
                _totalsChartBusy = new ucBusy(pnlLastDeposits, "", true);
            }
        }

        private async void swRadioButton1_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                RadioButton rb = sender as RadioButton;
                if (rb == null) { return; }
                // CheckedChanged fires for the button being cleared as well as the one being set;
                // ignoring the cleared one refreshes once per switch.
                if (!rb.Checked) { return; }
                RefreshForm();
            }
            catch (Exception ex) { try { await WinFormsServiceProvider.Logger.Error_UI(ex, "swRadioButton1_CheckedChanged"); } catch (Exception) { } }
        }
    }
}
