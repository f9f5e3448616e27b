/*
 * Shows one automation condition as a row of six label columns and keeps that row current as the
 * condition's worker reports new state. UpdateColumns builds the items from the condition model:
 * instrument, exchange, trigger and price for price-based conditions, or a trigger and time-left
 * column for time-based ones, plus distance-to-trigger and met columns in both cases. The
 * constructor subscribes to the worker's snapshot-added callback, keeps the returned Guid, and at
 * once replays the newest existing snapshot so values appear without waiting for the next one.
 * Each snapshot rewrites the text of items 3 to 5 in place and repaints. Dispose removes the
 * subscription using the stored Guid.
 */
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Engine.Automations.Conditions;
using Sandwich.Theming;
using System;
using System.Linq;
using ImageUtils = Sandwich.Theming.ImageUtils;
using ThemeIcons = Sandwich.Theming.ThemeIcons;

namespace Sandwich.PortfolioManager.Forms.Automation;

/// <summary>
/// Use to display information about an automation condition
/// </summary>
public class swAutomationConditionLabel : swAutomationLabel<AutomationCondition_Display>
{
    /// <summary>
    /// Kept so Dispose can reach the same worker to unsubscribe.
    /// </summary>
    private AutomationCondition_Display _conditionDisplay;

    /// <summary>
    /// Null when the worker is missing or is not a BaseConditionWorker, in which case Dispose skips
    /// unsubscribing.
    /// </summary>
    private Guid? _snapShotAddedBufferGuid;

    /// <summary>
    /// Counts ObjectDisposedExceptions swallowed by the snapshot handler over the label's lifetime,
    /// and is never reset.
    /// </summary>
    private int _objectDisposedExceptionCounter;

    /// <summary>
    /// Items are addressed by index 0 to 5, and that layout is shared by UpdateColumns and the
    /// snapshot handler.
    /// </summary>
    protected override int _numOfColumns => 6;

    public swAutomationConditionLabel(AutomationCondition_Display conditionDisplay) : base(conditionDisplay)
    {
        _conditionDisplay = conditionDisplay;

        // The null-conditional call yields null instead of subscribing when Worker is not a
        // BaseConditionWorker.
        _snapShotAddedBufferGuid = (conditionDisplay.Worker as BaseConditionWorker)?.SubscribeToSnapshotAdded(Worker_SnapshotAddedBufferAction);
            
        //on init of this label display the latest snapshot
        if(conditionDisplay.Worker!=null)
        {
            if (conditionDisplay.Worker is BaseConditionWorker baseWorker)
            {
                if (baseWorker.Snapshots.Count > 0)
                {
                    // The returned Task is not awaited, and the handler has no await outside its
                    // catch blocks, so on success the replay finishes before the constructor
                    // continues.
                    Worker_SnapshotAddedBufferAction(new ConditionStateSnapshotAddedEventArgs(baseWorker, baseWorker.Snapshots.Last()));
                }

            }
        }
    }

    /// <summary>
    /// Callbacks may arrive off the UI thread, so item text is written directly and only the
    /// repaint is marshalled.
    /// </summary>
    private async System.Threading.Tasks.Task Worker_SnapshotAddedBufferAction(ConditionStateSnapshotAddedEventArgs e)
    {
        try
        {
            // A guard for callbacks that arrive after disposal has begun.
            if (IsDisposed || Disposing)
                return;

            if (e.ConditionWorker.ConditionModelBase is PriceOverTimeBasedConditionModel priceConditionModel)
            {
                string typeText = "unknown";
                if (priceConditionModel is LastPriceBasedConditionModel lastPriceModel)
                {
                    typeText = "Last Price";
                }
                else if (priceConditionModel is BBOBasedConditionModel bboModel)
                {
                    typeText = bboModel.BBOPriceParameters.BBOSide.SeparateOnCapitalLetters();
                }

                string valueText = "unkown";
                if (e.LatestSnapshot.LastValue is decimal priceValue)
                {
                    // If GetDecimals returns 2, then 1234.5m is formatted with N2 as "1,234.50"
                    // under a culture that uses commas for thousands.
                    Int32 decimals = NumberUtils.GetDecimals(priceValue);

                    valueText = priceValue.ToString($"N{decimals}");
                }

                // Only updates an item that already exists, and never creates one.
                if (_items[3] != null)
                {
                    _items[3].SmallText = typeText;
                    _items[3].BigText = valueText;
                }
            }
            else if (e.ConditionWorker.ConditionModelBase is TimeBasedConditionModel timeBasedCondition)
            {
                if (e.LatestSnapshot.LastValue is double dblTimeLeft)
                {
                    // The snapshot value is a count of seconds left.
                    TimeSpan timeSpan = TimeSpan.FromSeconds(dblTimeLeft);

                    if (_items[3] != null)
                    {
                        _items[3].SmallText = "Time Left";

                        string timeSpanText = "";
                        // The hh custom format shows only the hours part, from 0 to 23, so whole
                        // days have to be prefixed. For example, 93784 seconds becomes "1d
                        // 02:03:04".
                        if(timeSpan.TotalDays >= 1)
                        {
                            timeSpanText += $"{Convert.ToInt32(Math.Floor(timeSpan.TotalDays))}d ";
                        }
                        
                        timeSpanText += $"{timeSpan:hh\\:mm\\:ss}";

                        _items[3].BigText = timeSpanText;
                    }
                }
            }

            if (_items[4] != null)
            {
                if (e.LatestSnapshot.DistanceToConditionMet != null)
                {
                    decimal distanceToMet = e.LatestSnapshot.DistanceToConditionMet.Value;

                    string format;
                    // Smaller distances get more decimals. 0 gives "0%", 0.005 gives "0.50%", 0.03
                    // gives "3.0%" and 0.2 gives "20%". Any negative value falls into the P2
                    // branch.
                    if (distanceToMet == 0)
                        format = "P0";
                    else if (distanceToMet < 0.01m)
                        format = "P2";
                    else if (distanceToMet < 0.05m)
                        format = "P1";
                    else
                        format = "P0";

                    // The labels and tooltip are set again on every snapshot, so they match the
                    // placeholders from UpdateColumns.
                    _items[4].SmallText = "DTT %";
                    _items[4].TooltipTitle = "DTT %";
                    _items[4].TooltipText = "The percentage change required in order for the condition to be triggered";
                    _items[4].ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
                    _items[4].BigText = distanceToMet.ToString(format);
                }
            }

            if (_items[5] != null)
            {
                //show if the condition is met
                if (e.ConditionWorker.ConditionIsMet != null)
                {
                    _items[5].SmallText = "Met";

                    // When the condition is not met, the column shows "-" and the colour is set
                    // back to null.
                    _items[5].BigText = e.ConditionWorker.ConditionIsMet.Value ? "Yes" : "-";

                    _items[5].BigTextColor = e.ConditionWorker.ConditionIsMet.Value ? ThemeColors.OnlineGreen : null;
                }
            }

            // Invalidate is called on the UI thread. Invoke blocks the calling thread until the UI
            // thread has run it.
            if (InvokeRequired)
            { 
                Invoke(new Action(Invalidate));
            }
            else
            {
                Invalidate();
            }

        }
        catch (ObjectDisposedException)
        {
            _objectDisposedExceptionCounter++;

            // Logs a warning on the 5th, 10th, 15th and later multiples, and otherwise only
            // counts.
            if (_objectDisposedExceptionCounter % 5 == 0)
            {
                await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.", null);
            }
        }
        catch (Exception ex)
        {
            // Other failures are logged with the method name and are not rethrown, so a bad
            // snapshot does not end the subscription callback.
            await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Worker_SnapshotAddedBufferAction));
        }
    }

    /// <summary>
    /// Models that are neither price-based nor time-based leave items 0 to 3 unchanged and only
    /// reset items 4 and 5.
    /// </summary>
    protected override void UpdateColumns(AutomationCondition_Display conditionDisplay)
    {
        if (conditionDisplay.ModelBase is PriceOverTimeBasedConditionModel priceConditionModel)
        {
            // The variable-width weights of the first three columns are 30, 25 and 45, which add
            // up to 100.
            _items[0] = new LabelItem
            {
                SmallText = priceConditionModel.Instrument.InstrumentKind.ToString(),
                BigText = priceConditionModel.Instrument.SymbolExchange,
                Image = ImageUtils.GetCoinImage(priceConditionModel.Instrument.BaseCurrency, 16, 16),
                DisplayInEditMode = true,
                VariableWithWeight = 30,
            };

            _items[1] = new LabelItem
            {
                SmallText = "Exchange",
                BigText = priceConditionModel.Instrument.ExchangeName.ToString(),
                Image = ImageUtils.GetExchangeImage(priceConditionModel.Instrument.ExchangeName),
                DisplayInEditMode = true,
                VariableWithWeight = 25,
            };

            _items[2] = new LabelItem
            {
                SmallText = "Trigger",
                BigText = conditionDisplay.ToString(),
                DisplayInEditMode = true,
                VariableWithWeight = 45
            };

            string typeText = "unknown";
            if (priceConditionModel is LastPriceBasedConditionModel lastPriceModel)
            {
                typeText = "Last Price";
            }
            else if (priceConditionModel is BBOBasedConditionModel bboModel)
            {
                typeText = bboModel.BBOPriceParameters.BBOSide.SeparateOnCapitalLetters();
            }

            // This initial value uses plain ToString, not the N format, until the first snapshot
            // replaces it.
            string valueText = "unkown";
            if (conditionDisplay.Worker is BaseConditionWorker worker)
            {
                if (worker.LastValue is decimal priceValue)
                {
                    valueText = priceValue.ToString();
                }
            }

            _items[3] = new LabelItem()
            {
                SmallText = typeText,
                BigText = valueText,
                IsFixedWidth = true,
                FixedWidth = 100,
                DisplayInEditMode = false
            };
        }
        else if (conditionDisplay.ModelBase is TimeBasedConditionModel timeBasedCondition)
        {
            // The alarm icon is recoloured to match the big-font colour.
            _items[0] = new LabelItem
            {
                SmallText = "Trigger",
                BigText = conditionDisplay.ToString(),
                Image = ThemeIcons.ChangeColor(Sandwich.Properties.Resources.Alarm_White, GetBigFontColor()),
                DisplayInEditMode = true
            };

            // The time-based row uses only columns 0, 3, 4 and 5, so the instrument and exchange
            // slots are cleared.
            _items[1] = null;

            _items[2] = null;

            _items[3] = new LabelItem
            {
                SmallText = "Time Left",
                BigText = "-",  //this will update with events if a listener is active (snapshot)
                IsFixedWidth = true,
                FixedWidth = 100,
                DisplayInEditMode = false
            };
        }

        // Items 4 and 5 are built for every model type and start as "-" until a snapshot fills
        // them.
        _items[4] = new LabelItem
        {
            SmallText = "DTT %",
            TooltipTitle = "DTT %",
            TooltipText = "The percentage change required in order for the condition to be triggered",
            ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info,
            BigText = "-",  //this will update with events if a listener is active (snapshot)
            IsFixedWidth = true,
            FixedWidth = 50,
            DisplayInEditMode = false,
            CenterText = true
        };

        _items[5] = new LabelItem
        {
            SmallText = "Met",
            BigText = "-",  //this will update with events if a listener is active (snapshot)
            IsFixedWidth = true,
            FixedWidth = 40,
            DisplayInEditMode = false,
            CenterText = true
        };
    }

    protected override void Dispose(Boolean disposing)
    {
        // The subscription is removed after base disposal, so a callback can still arrive in
        // between. The IsDisposed check and the ObjectDisposedException catch in the handler cover
        // that window.
        base.Dispose(disposing);

        if (_snapShotAddedBufferGuid != null)
        {
            (_conditionDisplay.Worker as BaseConditionWorker)?.UnSubscribeToSnapshotAdded(_snapShotAddedBufferGuid.Value);
        }
    }
}
