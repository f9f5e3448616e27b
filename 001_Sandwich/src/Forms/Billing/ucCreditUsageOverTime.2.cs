/*
 * Shows a billing account's credit figures for a chosen trailing period: a line chart of the
 * running balance, a donut chart of credits used per exchange, and a block of total labels.
 * Callers push four lists through UpdateValues, which stores them in fields and calls RefreshForm.
 * The 1w, 1m and 3m radio buttons call RefreshForm again on the stored lists, so switching period
 * needs no new data. RefreshForm takes the date window from whichever button is checked, filters
 * each list to it, and shows a busy overlay over a chart whose list is null. SetTheme recolors
 * panels, labels and the line chart on load and again on every ThemeColors.ThemeChanged event.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using HighCharts.UI.Controls;
using HighCharts.UI.DataBinders;
using HighCharts.Wrapper.Core;
using HighCharts.Wrapper.Core.Data.Chart;
using HighCharts.Wrapper.Core.PlotOptions;
using Sandwich.SupportTools.Utilities;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using Sandwich.Theming;
using Point = HighCharts.UI.DataBinders.Point;

namespace Sandwich.Forms.Billing
{
    public partial class ucCreditUsageOverTime : UserControl
    {
        #region Declarations
        /// <summary>
        /// Data from the last UpdateValues call; RefreshForm reads these fields each time, so a
        /// period switch replays the same data.
        /// </summary>
        private List<RunningDailyTallyItem> _runningDailyTallies;
        private List<BillingDeposit> _deposits;
        private List<CreditsUsedByExchange> _creditsUsedByExchange;
        private List<CreditsUsedByUser> _creditsUsedByUser;
        /// <summary>
        /// Busy overlays shown while the exchange or user list is null; RefreshForm closes any
        /// existing overlay before it creates another, so at most one of each exists.
        /// </summary>
        private ucBusy _pieChartBusy;
        private ucBusy _totalsChartBusy;
        private LineChart _lineChart = new LineChart();
        private DonutChart _donutChart = new DonutChart();
        /// <summary>
        /// Labels that SetTheme recolors as a group: the four value labels, the date range label
        /// and the four caption labels.
        /// </summary>
        private List<Label> _greyLabels = new List<Label>();
        #endregion

        public ucCreditUsageOverTime()
        {
            InitializeComponent();

            SetupLineChart();

            Setup_donutChart();

            // All three period buttons get the same bold setting, so the checked one is marked
            // only by the Underline button style set in the designer.
            rbtnOneWeek.FontBold = rbtnThreeMonths.FontBold = rbtnOneMonth.FontBold = true;

            _greyLabels.Add(lblTotalsPurchased);
            _greyLabels.Add(lblTotalsUsed);
            _greyLabels.Add(lblTotalsAverage);
            _greyLabels.Add(lblTotalsHighUser);
            _greyLabels.Add(lblDateRange);

            _greyLabels.Add(lblTotalsPurchased_Label);
            _greyLabels.Add(lblTotalsUsed_Label);
            _greyLabels.Add(lblTotalsAverage_Label);
            _greyLabels.Add(lblTotalsHighUser_Label);

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        #region Events

        /// <summary>
        /// Exceptions are caught here because this handler is async void, and an uncaught exception
        /// would otherwise reach the UI message loop instead of the log.
        /// </summary>
        private async void ucCreditUsageOverTime_Load(object sender, EventArgs e)
        {
            try
            {
                await SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        //Layout

        private async Task SetTheme()
        {
            BackColor = Theming.ThemeColors.AlgoMetrics_BackColor;

            // Only direct children of tpnlCreditUsage are recolored (panel1, pnlLastDeposits and
            // the three other panels); tpnlLastDeposits sits inside pnlLastDeposits and is not
            // reached by this loop.
            foreach (var ctl in tpnlCreditUsage.Controls)
            {
                if (ctl is TableLayoutPanel tpnl) tpnl.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
                if (ctl is Panel pnl) pnl.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            }

            foreach (var lbl in _greyLabels)
            {
                lbl.BackColor = Theming.ThemeColors.Empty;
                lbl.ForeColor = Theming.ThemeColors.LBL_PlainText;
            }

            var color = ThemeColors.AlgoMetrics_BlockBackColor;
            // Charts take CSS colors as text, so the Color is written as "rgb(R,G,B)"; for example
            // R=30, G=30, B=30 gives "rgb(30,30,30)".
            var colorStr = $"rgb({color.R.ToString()},{color.G.ToString()},{color.B.ToString()})";
            _lineChart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, colorStr });
            _lineChart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };

            var data_color = ThemeColors.LBL_PlainText;
            var data_colorStr = $"rgb({data_color.R.ToString()},{data_color.G.ToString()},{data_color.B.ToString()})";
            _lineChart.chart.PlotOptions.dataLabels.style.color = data_colorStr;
            _lineChart.chart.PlotOptions.dataLabels.style.textOutline = "none";

            // Display re-renders the chart so the new background and label colors show.
            await _lineChart.Display();
        }

        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                await SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// Builds the line chart with one AreaSpline series and docks it into pnlUsageOverTime;
        /// RefreshForm later fills that series by index 0.
        /// </summary>
        private void SetupLineChart()
        {
            _lineChart.BackColor = this.BackColor;

            _lineChart = new LineChart();

            // Same "rgb(R,G,B)" conversion SetTheme does inline, reused here for the background,
            // the axes and the series color.
            Func<Color, string> colorSettings = (Color color) =>
            {
                return $"rgb({color.R.ToString()},{color.G.ToString()},{color.B.ToString()})";
            };

            var color = colorSettings(ThemeColors.AlgoMetrics_BlockBackColor);

            _lineChart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, color });
            _lineChart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };

            var labelsColor = colorSettings(ThemeColors.DimGray);
            _lineChart.chart.PlotOptions.dataLabels.style.color = labelsColor;
            _lineChart.chart.PlotOptions.dataLabels.style.textOutline = "none";

            // Disabled, so the chart does not take mouse or keyboard input.
            _lineChart.Enabled = false;
            _lineChart.chart.Appearance.width = "100%";
            _lineChart.chart.Appearance.height = "100%";
            _lineChart.chart.Legend.enabled = false;
            _lineChart.chart.Title.text = "";
            _lineChart.chart.PlotOptions.animation = false;
            _lineChart.chart.ChartTooltip.enabled = false;
            _lineChart.chart.PlotOptions.stacking = Stacking.Normal;

            Axis xAxis = new Axis();
            xAxis.labels.enabled = true;
            // With a category axis the x values are used as point categories; RefreshForm supplies
            // each point's category as milliseconds since the Unix epoch.
            xAxis.type = AxisType.category;
            xAxis.tickLength = 0;
            xAxis.labels.style.color = labelsColor;
            xAxis.lineColor = colorSettings(ThemeColors.AlgoMetrics_BackColor);
            _lineChart.chart.XAxis.Axes.Add(xAxis);

            Axis yAxis = new Axis();

            yAxis.labels.style.color = labelsColor;
            yAxis.gridLineColor = colorSettings(ThemeColors.AlgoMetrics_BackColor);
            _lineChart.chart.YAxis.Axes.Add(yAxis);

            _lineChart.Dock = DockStyle.Fill;
            _lineChart.Parent = pnlUsageOverTime;
            _lineChart.BringToFront();

            Serie serie = new Serie();
            serie.name = "Credits over time";
            // The stack value is the number of series present before this one is added.
            serie.stack = _lineChart.chart.Series.Count;
            serie.marker.enabled = false;
            serie.type = RenderType.AreaSpline;
            serie.color = colorSettings(ThemeColors.LBL_ActiveLinkColor);
            _lineChart.chart.Series.Add(serie);

            _lineChart.Display();
        }

        /// <summary>
        /// Configures the donut chart and docks it into pnlUsageByExchange with an empty data set;
        /// RefreshForm replaces the data once exchange usage arrives.
        /// </summary>
        private void Setup_donutChart()
        {
            _donutChart.ColorPallete = new List<Color>
            {
                Color.Navy,
                Color.SteelBlue,
                Color.CornflowerBlue,
                Color.AliceBlue,
                Color.DodgerBlue,
                Color.DeepSkyBlue,
                Color.MidnightBlue,
            };

            _donutChart.chart.PlotOptions.dataLabels.formatter = $"function() {{" +
                $"if (this.point.y == 0){{return;}}" +
                "}, '<b>' + this.point.name + '</b>' +' | '+ (this.point.percentage).toFixed(1) + '%'";
            _donutChart.chart.Title.text = "";
            _donutChart.chart.Exporting.enabled = false;
            _donutChart.chart.PlotOptions.dataLabels.enabled = true;
            // Tooltips show the slice value formatted as US dollars in en-US style.
            _donutChart.chart.ChartTooltip.formatter = $"this.point.y.toLocaleString('en-US', " +
                $"{{style: 'currency', currency: 'USD' }})";
            _donutChart.chart.PlotOptions.animation = false;
            _donutChart.chart.Legend.enabled = false;

            (_donutChart.chart.PlotOptions as PlotOptionsPie).showInLegend = true;
            (_donutChart.chart.PlotOptions as PlotOptionsPie).allowPointSelect = true;
            _donutChart.chart.Appearance.plotShadow = true;
            _donutChart.chart.Appearance.shadow = true;

            var color = ThemeColors.AlgoMetrics_BlockBackColor;
            var colorStr = $"rgb({color.R.ToString()},{color.G.ToString()},{color.B.ToString()})";
            _donutChart.chart.Appearance.backgroundColor.stops.Add(new object[] { 0, colorStr });
            _donutChart.chart.Appearance.backgroundColor.linearGradient = new int[] { 0, 0, 0, 0 };

            var data_color = ThemeColors.WB_HeaderForeColor;
            var data_colorStr = $"rgb({data_color.R.ToString()},{data_color.G.ToString()},{data_color.B.ToString()})";
            _donutChart.chart.PlotOptions.dataLabels.style.color = data_colorStr;
            _donutChart.chart.PlotOptions.dataLabels.style.textOutline = "none";
            (_donutChart.chart.PlotOptions as PlotOptionsPie).borderColor = colorStr;

            (_donutChart.chart.PlotOptions as PlotOptionsPie).innerSize = "50%";



            // Starts empty so the chart renders before any data exists.
            _donutChart.SetData(new List<Point>());

            _donutChart.Dock = DockStyle.Fill;
            _donutChart.Parent = pnlUsageByExchange;
            _donutChart.BringToFront();
        }
        /// <summary>
        /// Turns per-exchange totals into chart points, coloring each slice with its exchange's
        /// theme color; a null dictionary gives an empty list.
        /// </summary>
        private List<Point> MakeDataPoints(Dictionary<ExchangeName, decimal> info)
        {
            var _points = new List<Point>();

            if (info == null)
            {
                return _points;
            }

            foreach (var exchange in info.Keys)
            {
                var color = ThemeColors.GetExchangeColor(exchange);

                _points.Add(new Point
                {
                    Label = exchange.ToString(),
                    Number = Math.Round(info[exchange], 2),
                    ToolTip = "",
                    Colour = color,
                });
            }

            return _points;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Stores the lists as given and redraws at once; a null exchange or user list puts the
        /// matching section in its busy state.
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

        #endregion
        #region private methods
        private void RefreshForm()
        {
            // With no tallies nothing is redrawn, so charts and labels keep whatever the previous
            // call showed.
            if (_runningDailyTallies == null || _runningDailyTallies.Count == 0)
            {
                return;
            }

            // Three months is the fallback when no button is checked, matching the designer
            // default.
            var period = CreditPeriodView.ThreeMonths;

            if (rbtnThreeMonths.Checked)
            {
                period = CreditPeriodView.ThreeMonths;
            }
            else if (rbtnOneMonth.Checked)
            {
                period = CreditPeriodView.OneMonth;
            }
            else if (rbtnOneWeek.Checked)
            {
                period = CreditPeriodView.OneWeek;
            }

            // The window ends yesterday. AddMonths keeps the day of month but clamps it to the
            // target month's last day, so the 31st minus one month can land on the 30th or
            // earlier.
            var endDate = DateTime.Today.AddDays(-1);
            var startDate = endDate;

            switch (period)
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

            // Only the lower bound is applied to tallies; the list is then sorted by date so Last
            // below is the latest point in the window.
            var daily_tallies = _runningDailyTallies
                .Where(x => x.AsAtDate >= startDate)
                .ToList()
                .OrderBy(x => x.AsAtDate)
                .ToList();

            // The last element of the list as supplied, whose running total fills in any missing
            // ends of the line.
            var latest_tally = _runningDailyTallies.Last();

            // If no tally falls in the window, one point at startDate with the latest running
            // total is added, so the chart still shows a level line.
            if (daily_tallies.Count == 0)
            {
                daily_tallies.Add(new RunningDailyTallyItem
                {
                    AsAtDate = startDate,
                    BillingAccountId = latest_tally.BillingAccountId,
                    RunningTotal = latest_tally.RunningTotal,
                    UpdatedAt = latest_tally.UpdatedAt,
                });
            }

            // Extends the line to yesterday with the latest total; with the point added above this
            // makes two points, one at each end of the window.
            if (daily_tallies.Last().AsAtDate < endDate)
            {
                daily_tallies.Add(new RunningDailyTallyItem
                {
                    AsAtDate = endDate,
                    BillingAccountId = latest_tally.BillingAccountId,
                    RunningTotal = latest_tally.RunningTotal,
                    UpdatedAt = latest_tally.UpdatedAt,
                });
            }

            // Each point becomes an anonymous object with the date as epoch milliseconds and the
            // running total as Y, boxed to object for the chart's series update.
            var points = daily_tallies.OrderBy(x => x.AsAtDate)
                .Select(x => new
                {
                    Category = x.AsAtDate.Subtract(DateTime.UnixEpoch).TotalMilliseconds,
                    Y = x.RunningTotal
                })
                .Cast<object>()
                .ToArray();

            _lineChart.UpdateSeriesData(0, points);
            
            if (_creditsUsedByExchange != null)
            {
                _pieChartBusy?.Close();
                _pieChartBusy = null;

                // Sums usage per exchange over the window: entries of 10 and 5 for the same
                // exchange give one slice of 15.
                var filtered = _creditsUsedByExchange.Where(x => x.AsAtDate >= startDate).ToList();
                var creditsUsed = new Dictionary<ExchangeName, decimal>();

                foreach (var item in filtered)
                {
                    if (!creditsUsed.ContainsKey(item.Exchange))
                    {
                        creditsUsed[item.Exchange] = 0.0m;
                    }

                    creditsUsed[item.Exchange] += item.CreditsUsed;
                }

                _donutChart.UpdateData(MakeDataPoints(creditsUsed));
            }
            else
            {
                _pieChartBusy?.Close();
                _pieChartBusy = null;
                _pieChartBusy = new ucBusy(_donutChart, "", true);
            }

            // Deposits are bounded on both sides of the window, unlike the tally and usage filters
            // above, which only take a start date.
            var filtered_deposits = _deposits.Where(x => x.DepositsTime >= startDate && x.DepositsTime <= endDate);
            // N0 prints the sum with no decimals and the culture's group separator, then appends "
            // USD".
            lblTotalsPurchased.Text = filtered_deposits?.Sum(x => x.CreditsAdded).ToString("N0") + " USD";

            if (_creditsUsedByUser != null)
            {
                _totalsChartBusy?.Close();
                _totalsChartBusy = null;

                var filtered_usage = _creditsUsedByUser.Where(x => x.AsAtDate >= startDate);

                lblTotalsUsed.Text = filtered_usage?.Sum(x => x.CreditsUsed).ToString("N0") + " USD";

                // Groups _creditsUsedByUser by Email and takes the largest total;
                // OrderByDescending is stable, so on a tie the group seen first wins. An empty
                // list gives null, and the label then shows nothing.
                var highestUser = _creditsUsedByUser
                .GroupBy(obj => obj.Email)
                .Select(group => new
                {
                    Email = group.Key,
                    TotalAmountSpent = group.Sum(obj => obj.CreditsUsed)
                })
                .OrderByDescending(group => group.TotalAmountSpent)
                .FirstOrDefault();
                
                lblTotalsHighUser.Text = highestUser?.Email?.ToString();

                // Usage is divided by the whole days in the window: 7 for one week, 28 to 31 for
                // one month, about 90 for three months. For example, 700 used in one week shows
                // "100 USD".
                lblTotalsAverage.Text =
                    (filtered_usage.Sum(x =>
                    x.CreditsUsed) / (endDate - startDate).Days).ToString("N0")
                    + " USD";

                // In a custom date format "/" is replaced by the current culture's date separator,
                // so the shown separator can differ from a slash.
                lblDateRange.Text =
                    startDate.ToString("yyyy/MM/dd") +
                    " - " + endDate.ToString("yyyy/MM/dd");
            }
            else
            {
                _totalsChartBusy?.Close();
                _totalsChartBusy = null;
                _totalsChartBusy = new ucBusy(pnlLastDeposits, "", true);
            }
        }
        /// <summary>
        /// Shared by all three period buttons. CheckedChanged fires for the button losing its check
        /// and for the one gaining it, so only the newly checked button triggers a refresh.
        /// </summary>
        private void swRadioButton1_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!(sender is RadioButton btn))
                {
                    return;
                }

                if (!btn.Checked)
                {
                    return;
                }

                RefreshForm();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }


        #endregion

        /// <summary>
        /// RefreshForm maps each value to a window ending yesterday: three months, one month or
        /// seven days back.
        /// </summary>
        public enum CreditPeriodView
        {
            ThreeMonths,
            OneMonth,
            OneWeek,
        }
    }
}
