/*
 * Shows one automation condition as a six-column row and refreshes it from the condition worker's
 * snapshots. UpdateColumns lays out the static columns for price-based or time-based conditions,
 * plus placeholders for the live ones. The snapshot handler then rewrites the current value, the
 * distance to trigger and the met flag. The constructor subscribes to snapshot additions and
 * replays the newest existing snapshot so the row fills at once; Dispose removes the subscription.
 */
using Sandwich.Exchanges;
using Sandwich.Forms;
using Sandwich.Forms.Icons;
using Sandwich.Theming;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using System.Windows.Forms;
using SystemIcons = System.Drawing.SystemIcons;

namespace Sandwich.PortfolioManager.Forms.Automation;

/// <summary>
/// Columns: 0 instrument or trigger, 1 exchange, 2 trigger text, 3 current value or time left, 4
/// distance to trigger, 5 met flag. Time-based conditions leave columns 1 and 2 empty.
/// </summary>
public class swAutomationConditionLabel : swAutomationLabel<AutomationCondition_Display>
{
    private AutomationCondition_Display _conditionDisplay;

    /// <summary>
    /// Null when the display has no worker; Dispose then has nothing to remove.
    /// </summary>
    private Guid? _snapShotAddedBufferGuid;

    protected override int _numOfColumns => 6;

    public swAutomationConditionLabel(AutomationCondition_Display conditionDisplay)
        : base(conditionDisplay)
    {
        _conditionDisplay = conditionDisplay;

        var buffer = BufferManager.Instance.CreateAllItemsBuffer<SnapshotAddedEventArgs>(
            Worker_SnapshotAddedBufferAction, "Automations|swAutomationConditionLabel|SnapshotAdded");
        _snapShotAddedBufferGuid = conditionDisplay.Worker?.SubscribeToSnapshotAdded(buffer);

        // Without this replay, the live columns would show "-" until the worker records its next
        // snapshot.
        if (conditionDisplay.Worker != null
            && conditionDisplay.Worker is BaseConditionWorker baseConditionWorker
            && baseConditionWorker.Snapshots.Count > 0)
        {
            Worker_SnapshotAddedBufferAction(
                new SnapshotAddedEventArgs(
                    baseConditionWorker,
                    baseConditionWorker.Snapshots.Last()));
        }
    }

    /// <summary>
    /// Updates the live columns from the latest snapshot. A column is touched only if UpdateColumns
    /// created it.
    /// </summary>
    private Task Worker_SnapshotAddedBufferAction(SnapshotAddedEventArgs e)
    {
        if (IsDisposed || Disposing)
        {
            return Task.CompletedTask;
        }

        try
        {
            if (e.ConditionWorker.ConditionModel is PriceOverTimeBasedConditionModelBase priceOverTimeBasedConditionModelBase)
            {
                var conditionSide = "unknown";
                if (priceOverTimeBasedConditionModelBase is LastPriceBasedConditionModel)
                {
                    conditionSide = "Last Price";
                }
                else if (priceOverTimeBasedConditionModelBase is BBOBasedConditionModel bboBasedConditionModel)
                {
                    var bboSide = bboBasedConditionModel.BBOSide;
                    // The enum name is split into separate words at its capital letters.
                    conditionSide = bboSide.ToString().SeparateStringOnCapitalLetters();
                }


                var displayValue = "unkown";
                var value = e.LatestSnapshot.LastValue;
                if (value is decimal dValue)
                {
                    // Formatted with N, which adds group separators, and with the decimal count
                    // reported by GetDecimals for this value.
                    var decimalsCount = NumberUtils.GetDecimals(dValue);
                    displayValue = dValue.ToString($"N{decimalsCount}");
                }

                if (_items[3] != null)
                {
                    _items[3].SmallText = conditionSide;
                    _items[3].BigText = displayValue;
                }
            }
            else if (e.ConditionWorker.ConditionModel is TimeBasedConditionModel)
            {
                var value = e.LatestSnapshot.LastValue;
                if (value is double dValue)
                {
                    // The snapshot value is the seconds remaining. For example, 93784 seconds
                    // gives TotalDays of about 1.09, which shows as "1d " plus the hh:mm:ss of the
                    // rest: "1d 02:03:04".
                    var timeLeft = TimeSpan.FromSeconds(dValue);

                    if (_items[3] != null)
                    {
                        _items[3].SmallText = "Time Left";
                        string dayPrefix = "";
                        // The hh:mm:ss format stops at 23 hours, so whole days are added as a
                        // prefix.
                        if (timeLeft.TotalDays >= 1)
                        {
                            dayPrefix = Convert.ToInt32(Math.Floor(timeLeft.TotalDays)).ToString() + "d ";
                        }

                        string timerString = dayPrefix + $"{timeLeft:hh\\:mm\\:ss}";
                        _items[3].BigText = timerString;
                    }
                }
            }


            if (_items[4] != null)
            {
                // Precision grows as the condition nears its trigger. For example, 0.0004 uses P2
                // (0.04 percent), 0.003 uses P1 (0.3 percent), and 0.02 or any negative value uses
                // P0 (2 percent).
                if (e.LatestSnapshot.DistanceToConditionMet != null)
                {
                    var distanceToTriggerPercentage = e.LatestSnapshot.DistanceToConditionMet.Value;
                    var distanceToTriggerPercentageString =
                        distanceToTriggerPercentage < decimal.Zero ?
                        "P0" :
                        distanceToTriggerPercentage < (decimal)(0.1 / 100) ?
                        "P2" :
                        distanceToTriggerPercentage < (decimal)(0.5 / 100) ?
                        "P1" :
                        "P0";
                    _items[4].SmallText = "DTT %";

                    _items[4].TooltipTitle = "DTT %";
                    _items[4].TooltipText = "The percentage change required in order for the condition to be triggered";
                    _items[4].ToolTipIcon = ToolTipIcon.Info;

                    _items[4].BigText = distanceToTriggerPercentage.ToString(distanceToTriggerPercentageString);
                }
            }

            if (_items[5] != null)
            {
                // Left unchanged until the worker has evaluated the condition. True shows Yes in
                // the online green; false shows "-" in the default color.
                if (e.ConditionWorker.ConditionIsMet != null)
                {
                    _items[5].SmallText = "Met";
                    _items[5].BigText = e.ConditionWorker.ConditionIsMet.Value ? "Yes" : "-";
                    _items[5].BigTextColor = e.ConditionWorker.ConditionIsMet.Value ? ThemeColors.OnlineGreen : null;
                }
            }

            // Invoke on a control that is being torn down can throw ObjectDisposedException, which
            // is swallowed below without logging.
            if (InvokeRequired)
            {
                Invoke(this.Invalidate);
            }
            else
            {
                Invalidate();
            }
        }
        catch (ObjectDisposedException)
        {
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "Worker_SnapshotAddedBufferAction");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// A model of neither known type leaves columns 0 to 3 as they were, while columns 4 and 5 are
    /// always reset to placeholders.
    /// </summary>
    protected override void UpdateColumns(AutomationCondition_Display conditionDisplay)
    {
        if (conditionDisplay.Model is PriceOverTimeBasedConditionModelBase priceOverTimeBasedConditionModelBase)
        {
            // The weights 30, 25 and 45 of the three variable-width columns sum to 100.
            _items[0] = new LabelItem()
            {
                SmallText = priceOverTimeBasedConditionModelBase.Instrument.InstrumentKind.ToString(),
                BigText = priceOverTimeBasedConditionModelBase.Instrument.SymbolExchange,
                Image = ImageUtils.GetCoinImage(priceOverTimeBasedConditionModelBase.Instrument.BaseCurrency, 16, 16),
                DisplayInEditMode = true,
                VariableWithWeight = 30
            };
            _items[1] = new LabelItem()
            {
                SmallText = "Exchange",
                BigText = priceOverTimeBasedConditionModelBase.Instrument.ExchangeName.ToString(),
                Image = ImageUtils.GetExchangeImage(priceOverTimeBasedConditionModelBase.Instrument.ExchangeName),
                DisplayInEditMode = true,
                VariableWithWeight = 25
            };
            _items[2] = new LabelItem()
            {
                SmallText = "Trigger",
                BigText = conditionDisplay.ToString(),
                DisplayInEditMode = true,
                VariableWithWeight = 45,
            };
            var conditionSide = "unknown";
            if (priceOverTimeBasedConditionModelBase is LastPriceBasedConditionModel)
            {
                conditionSide = "Last Price";
            }
            else if (priceOverTimeBasedConditionModelBase is BBOBasedConditionModel bboBasedConditionModel)
            {
                conditionSide = bboBasedConditionModel.BBOSide.ToString().SeparateStringOnCapitalLetters();
            }


            var displayValue = "unkown";
            // The first value uses plain ToString; the snapshot handler later replaces it with the
            // formatted value.
            if (conditionDisplay.Worker is BaseConditionWorker baseConditionWorker)
            {
                var value = baseConditionWorker.LastValue;
                if (value is decimal dValue)
                {
                    displayValue = dValue.ToString();
                }
            }
            _items[3] = new LabelItem()
            {
                SmallText = conditionSide,
                BigText = displayValue,
                IsFixedWidth = true,
                FixedWidth = 100,
                DisplayInEditMode = false
            };
        }
        else if (conditionDisplay.Model is TimeBasedConditionModel timeBasedConditionModel)
        {
            _items[0] = new LabelItem()
            {
                SmallText = "Trigger",
                BigText = conditionDisplay.ToString(),
                Image = ThemeIcons.ChangeColor(Properties.Resources.Alarm_White, GetBigFontColor()),
                DisplayInEditMode = true,
            };
            // Time-based conditions have no instrument or exchange, so these columns are left
            // empty.
            _items[1] = null;
            _items[2] = null;
            _items[3] = new LabelItem()
            {
                SmallText = "Time Left",
                BigText = "-",
                IsFixedWidth = true,
                FixedWidth = 100,
                DisplayInEditMode = false
            };
        }


        _items[4] = new LabelItem()
        {
            SmallText = "DTT %",

            TooltipTitle = "DTT %",
            TooltipText = "The percentage change required in order for the condition to be triggered",
            ToolTipIcon = ToolTipIcon.Info,

            BigText = "-",
            IsFixedWidth = true,
            FixedWidth = 50,
            DisplayInEditMode = false,
            CenterText = true
        };

        _items[5] = new LabelItem()
        {
            SmallText = "Met",
            BigText = "-",
            IsFixedWidth = true,
            FixedWidth = 40,
            DisplayInEditMode = false,
            CenterText = true
        };
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        // A null guid means no subscription was made.
        if (_snapShotAddedBufferGuid != null)
        {
            _conditionDisplay.Worker?.UnSubscribeToSnapshotAdded(_snapShotAddedBufferGuid.Value);
        }
    }
}
