/*
 * Shows bid and offer spread candles as two candlestick series in a LiveCharts chart. The owner
 * picks the interval, receives SelectedIntervalChanged, then loads a full snapshot or pushes
 * single candles. Series index 0 holds offers and index 1 holds bids; every method that reads the
 * series depends on that order. Three flags decide whether axes are rebuilt as data arrives: the
 * selected interval, the auto-scale state and whether the user has zoomed with the mouse wheel.
 * Turning the mouse wheel stops auto-scaling, and pressing the auto-scale button or picking an
 * interval starts it again.
 */
using LiveChartsCore;
using LiveChartsCore.Defaults;
using LiveChartsCore.Drawing;
using LiveChartsCore.Kernel.Sketches;
using LiveChartsCore.SkiaSharpView;
using LiveChartsCore.SkiaSharpView.Drawing.Geometries;
using LiveChartsCore.SkiaSharpView.Painting;
using SkiaSharp;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms.Debugging.Bots;

public partial class ucSpreadCandleChart : UserControl
{
    /// <summary>
    /// The intervals offered in the header. The order sets the order of the radio buttons, and the
    /// entry at index 0 starts checked. GetIntervalTicks must handle every entry here.
    /// </summary>
    private static readonly List<Interval> _validIntervals = new List<Interval>
    {
        Interval.OneSec,
        Interval.OneMin,
        Interval.TenMins
    };

    /// <summary>
    /// When true, each axis rebuild also recreates the Y axis and fits it to the data. When false,
    /// the current Y limits are kept.
    /// </summary>
    private bool _autoScale;
    private Interval _selectedInterval = Interval.OneSec;
    /// <summary>
    /// Raised when an interval button is clicked. The click's EventArgs is passed as the sender
    /// argument, followed by the new interval.
    /// </summary>
    public EventHandler<Interval>? SelectedIntervalChanged;
    /// <summary>
    /// Set by the mouse wheel and cleared by turning auto-scale on. While it is set, incoming
    /// candles do not reset the axes.
    /// </summary>
    private bool _isZoomedIn = false;

    public ucSpreadCandleChart()
    {
        InitializeComponent();
        // SetupChart runs before any update method, so the two series exist from the start.
        SetupChart();
        PopulateIntervalSelector();

        pnlHeader.BackColor = ThemeColors.DMADGV_BackColor;
        pnlChart.BackColor = ThemeColors.DMADGV_BackColor;
    }

    private void PopulateIntervalSelector()
    {
        // Each button docks left and is added in reverse list order. The label is then sent to the
        // back so it docks first, which puts the label leftmost with the buttons after it in list
        // order.
        for (var i = _validIntervals.Count - 1; i >= 0; i--)
        {
            var interval = _validIntervals[i];

            var radioButton = new swRadioButton()
            {
                Text = GetNiceIntervalString(interval),
                Dock = DockStyle.Left,
                AutoSize = true,
                ButtonStyle = swRadioButton.RadioButtonStyle.Blank,
                CheckedColor = ThemeColors.FTR_SeparatorLineColor,
                TextAlign = ContentAlignment.MiddleCenter,
                Tag = interval
            };


            radioButton.Click += (s, e) =>
            {
                _selectedInterval = (Interval)((swRadioButton)s)?.Tag!;
                SelectedIntervalChanged?.Invoke(e, _selectedInterval);
                // Auto-scale is forced off so the toggle that follows always turns it on. That
                // clears the zoom flag and rebuilds the axes, giving the X axis a unit width that
                // matches the new interval.
                _autoScale = false;
                btnAutoScale_Click(this, e);
            };

            if (i == 0)
            {
                // Checks the first listed interval, matching the default value of
                // _selectedInterval.
                radioButton.Checked = true;
            }

            pnlHeader.Controls.Add(radioButton);
        }

        lblSpreadInstrument.SendToBack();
    }

    private void SetupChart()
    {
        cartesianChart.BackColor = ThemeColors.AlgoMetrics_BackColor;
        cartesianChart.ZoomMode = LiveChartsCore.Measure.ZoomAndPanMode.ZoomX | LiveChartsCore.Measure.ZoomAndPanMode.ZoomY;
        // A null easing function turns off animation, so frequent data updates redraw right away.
        cartesianChart.EasingFunction = null;

        // New series objects replace the old ones. Their Values are List<FinancialPoint>, which
        // TryUpdateData casts back to add and replace points.
        cartesianChart.Series = new ISeries[]
        {
            new CandlesticksSeries<FinancialPoint>
            {
                Name = "Offer Spread",
                DataPadding = new LvcPoint(0.5f, 0),
                MaxBarWidth = double.MaxValue,
                DownFill = new SolidColorPaint { Color = SKColors.Red },
                DownStroke = new SolidColorPaint { Color = SKColors.Red },
                UpFill = new SolidColorPaint { Color = SKColors.Green },
                UpStroke = new SolidColorPaint { Color = SKColors.Green },
                Values = new List<FinancialPoint>()
            },
            new CandlesticksSeries<FinancialPoint>
            {
                Name = "Bid Spread",
                DataPadding = new LvcPoint(0.5f, 0),
                MaxBarWidth = double.MaxValue,
                DownFill = new SolidColorPaint { Color = SKColors.Red },
                DownStroke = new SolidColorPaint { Color = SKColors.Red },
                UpFill = new SolidColorPaint { Color = SKColors.Green },
                UpStroke = new SolidColorPaint { Color = SKColors.Green },
                Values = new List<FinancialPoint>()
            }
        };
    }

    /// <summary>
    ///     Attempts to update the chart with a complete snapshot of spread candles.
    ///     This method replaces existing data in the chart/series.
    /// </summary>
    public bool TryUpdateDataFromSnapshot(List<SpreadCandleDTO> spreadBidCandles, List<SpreadCandleDTO> spreadOfferCandles, Interval interval)
    {
        // Rebuilding the series drops all earlier points before the snapshot is loaded. The axes
        // are left as they are.
        SetupChart();

        var offerSeries = cartesianChart.Series.FirstOrDefault() as CandlesticksSeries<FinancialPoint>;
        var bidSeries = cartesianChart.Series.Skip(1).FirstOrDefault() as CandlesticksSeries<FinancialPoint>;

        if (offerSeries == null || bidSeries == null)
        {
            return false;
        }


        // FinancialPoint takes its values in the order high, open, close, low. This differs from
        // the order of the DTO fields.
        var offerFinancialPoints = spreadOfferCandles.Select(x => new FinancialPoint(x.StartDateTimeUTC, (double?)x.High, (double?)x.Open, (double?)x.Close, (double?)x.Low)).ToList();
        offerSeries.Values = offerFinancialPoints;

        var bidFinancialPoints = spreadBidCandles.Select(x => new FinancialPoint(x.StartDateTimeUTC, (double?)x.High, (double?)x.Open, (double?)x.Close, (double?)x.Low)).ToList();
        bidSeries.Values = bidFinancialPoints;

        return true;
    }

    private void SetChartXandYAxis()
    {
        // One colour is used for both the separators and the labels: black on the dark theme and
        // light grey on any other theme.
        var separatorColor = Sandwich.Forms.UserSettings.Instance.SelectedTheme is ColorTheme.Dark
            ? SKColors.Black
            : SKColors.LightGray;

        cartesianChart.XAxes = new[]
        {
            new Axis
            {
                LabelsRotation = 15,
                Labeler = value =>
                {
                    try
                    {
                        // The axis value is read as DateTime ticks, which is how the chart places
                        // the candles' DateTime points on the X axis.
                        var dateTime = new DateTime((long)value);
                        return dateTime.ToString("yyyy MMM dd HH:mm:ss");
                    }
                    catch
                    {
                        // The DateTime constructor throws on ticks outside its range, which can
                        // happen for axis values far off the data. The label then shows this text.
                        return "Invalid Date";
                    }
                },
                UnitWidth = GetIntervalTicks(_selectedInterval),
                SeparatorsPaint = new SolidColorPaint()
                {
                    Color = separatorColor
                },
                LabelsPaint = new SolidColorPaint()
                {
                    Color = separatorColor
                }
            }
        };

        if (_autoScale)
        {
            // The Y axis is only replaced when auto-scaling. Otherwise it keeps whatever limits
            // the user or the chart already set. Position End places it on the far side of the
            // chart.
            cartesianChart.YAxes = new[]
            {
                new Axis
                {
                    SeparatorsPaint = new SolidColorPaint()
                    {
                        Color = separatorColor
                    },
                    LabelsPaint = new SolidColorPaint()
                    {
                        Color = separatorColor
                    },
                    Position = LiveChartsCore.Measure.AxisPosition.End
                }
            };

            UpdateYAxisLimits();
        }
    }

    private void UpdateYAxisLimits()
    {
        var allSeries = cartesianChart.Series;
        // Start from the opposite extremes so the first point sets both bounds. Hidden series are
        // scanned too.
        double minY = double.MaxValue, maxY = double.MinValue;

        foreach (var series in allSeries)
        {
            foreach (var point in series.Values.Cast<FinancialPoint>())
            {
                // Comparisons with a null Low or High are false, so null values never change the
                // bounds.
                if (point.Low < minY)
                {
                    minY = (double)point.Low!;
                }

                if (point.High > maxY)
                {
                    maxY = (double)point.High!;
                }
            }
        }

        // If no point had values, the bounds stay at their starting values and the limits are left
        // unchanged.
        if (minY < double.MaxValue && maxY > double.MinValue)
        {
            // Adds 10% of the range on each side. For example, lows at 1.0 and highs at 2.0 give
            // padding 0.1 and limits of 0.9 to 2.1. If every value is the same, the padding is
            // zero.
            var padding = (maxY - minY) * 0.1;
            minY -= padding;
            maxY += padding;

            cartesianChart.YAxes.First().MinLimit = minY;
            cartesianChart.YAxes.First().MaxLimit = maxY;
        }
    }

    public void SetSpreadInstrument(string spreadInstrument)
    {
        lblSpreadInstrument.Text = spreadInstrument;
        var textSize = TextRenderer.MeasureText(lblSpreadInstrument.Text, lblSpreadInstrument.Font);
        // Sizes the left-docked label to its text plus 10 pixels, so the radio buttons docked
        // after it sit right next to it.
        lblSpreadInstrument.Width = textSize.Width + 10;
    }

    public bool TryUpdateData(SpreadCandleDTOExtended candle, Interval interval)
    {
        // Candles for any interval other than the selected one are ignored and return false.
        if (_selectedInterval == interval)
        {
            if (cartesianChart.Series == null || cartesianChart.Series.Count() < 2)
            {
                SetupChart();
            }

            var offerSeries = cartesianChart.Series.FirstOrDefault() as CandlesticksSeries<FinancialPoint>;
            var bidSeries = cartesianChart.Series.Skip(1).FirstOrDefault() as CandlesticksSeries<FinancialPoint>;

            if (offerSeries == null || bidSeries == null)
            {
                return false;
            }

            if (candle.Side is SpreadSide.Offer)
            {
                var offerValues = (List<FinancialPoint>)offerSeries.Values!;

                var newPoint = new FinancialPoint(candle.StartDateTimeUTC, (double?)candle.High, (double?)candle.Open, (double?)candle.Close, (double?)candle.Low);
                // A candle with the same start time as the last point is still forming, so it
                // replaces that point. Only the last point is compared.
                if (offerValues.Count > 0 && offerValues[^1].Date == candle.StartDateTimeUTC)
                {
                    offerValues[^1] = newPoint;
                }
                else
                {
                    offerValues.Add(newPoint);
                    // Caps the series at its 300 newest candles by dropping points from the start.
                    while (offerValues.Count > 300)
                    {
                        offerValues.RemoveAt(0);
                    }
                }
            }

            if (candle.Side is SpreadSide.Bid)
            {
                var bidValues = (List<FinancialPoint>)bidSeries.Values!;

                var newPoint = new FinancialPoint(candle.StartDateTimeUTC, (double?)candle.High, (double?)candle.Open, (double?)candle.Close, (double?)candle.Low);
                if (bidValues.Count > 0 && bidValues[^1].Date == candle.StartDateTimeUTC)
                {
                    bidValues[^1] = newPoint;
                }
                else
                {
                    bidValues.Add(newPoint);
                    while (bidValues.Count > 300)
                    {
                        bidValues.RemoveAt(0);
                    }
                }
            }

            // While the user is zoomed in, the axes are not rebuilt, so the view they chose is
            // kept.
            if (!_isZoomedIn)
            {
                SetChartXandYAxis();
            }

            return true;
        }

        return false;
    }

    private string GetNiceIntervalString(Interval interval)
    {
        switch (interval)
        {
            case Interval.OneSec:
                return "1s";
            case Interval.OneMin:
                return "1m";
            case Interval.TenMins:
                return "10m";
            default:
                return "?";
        }
    }

    /// <summary>
    /// Scans low and high across all series, like UpdateYAxisLimits. With no values it returns
    /// double.MaxValue as min and double.MinValue as max.
    /// </summary>
    private (double Min, double Max) GetMinMaxFromFinancialSeries()
    {
        double minY = double.MaxValue, maxY = double.MinValue;

        foreach (var series in cartesianChart.Series)
        {
            foreach (var point in series.Values.Cast<FinancialPoint>())
            {
                if (point.Low < minY)
                {
                    minY = (double)point.Low!;
                }

                if (point.High > maxY)
                {
                    maxY = (double)point.High!;
                }
            }
        }

        return (minY, maxY);
    }

    private long GetIntervalTicks(Interval interval)
    {
        switch (interval)
        {
            case Interval.OneSec:
                return TimeSpan.FromSeconds(1).Ticks;
            case Interval.OneMin:
                return TimeSpan.FromMinutes(1).Ticks;
            case Interval.TenMins:
                return TimeSpan.FromMinutes(10).Ticks;
            default:
                // Intervals other than the three in _validIntervals are not supported.
                throw new ArgumentOutOfRangeException(nameof(interval), $"Unsupported interval: {interval}");
        }
    }

    private void btnAutoScale_Click(object sender, EventArgs e)
    {
        // Turning auto-scale on clears the zoom flag and fits the axes at once. Turning it off
        // only changes the button style and leaves the axes as they are.
        _autoScale = !_autoScale;

        if (_autoScale)
        {
            btnAutoScale.Style = ThemeStyleOption.StyleOptionTwo;
            _isZoomedIn = false;
            SetChartXandYAxis();
        }
        else
        {
            btnAutoScale.Style = ThemeStyleOption.StyleOptionOne;
        }
    }

    /// <summary>
    /// Index 1 is the bid series, as built in SetupChart.
    /// </summary>
    private void tglBids_CheckedChanged(object sender, EventArgs e)
    {
        (cartesianChart.Series.Skip(1).FirstOrDefault() as CandlesticksSeries<FinancialPoint>)!.IsVisible = tglBids.Checked;
    }

    /// <summary>
    /// Index 0 is the offer series.
    /// </summary>
    private void tglOffers_CheckedChanged(object sender, EventArgs e)
    {
        (cartesianChart.Series.FirstOrDefault() as CandlesticksSeries<FinancialPoint>)!.IsVisible = tglOffers.Checked;
    }

    private void CartesianChart_MouseWheel(object sender, MouseEventArgs e)
    {
        // Any wheel zoom ends auto-scaling and marks the chart as zoomed. From then on,
        // TryUpdateData stops resetting the axes until auto-scale is turned back on.
        if (_autoScale)
        {
            _autoScale = false;
            btnAutoScale.Style = ThemeStyleOption.StyleOptionOne;
        }

        _isZoomedIn = true;
        cartesianChart.ZoomMode = LiveChartsCore.Measure.ZoomAndPanMode.Both;
    }
}
