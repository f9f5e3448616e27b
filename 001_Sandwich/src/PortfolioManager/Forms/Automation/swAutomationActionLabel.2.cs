/*
 * Shows one automation action, either an order placement or an algo start, as a six-column row in
 * the automation list, and keeps that row current while the action's worker runs. UpdateColumns
 * builds the columns from the action's model. When the instrument is unknown but an account and
 * symbol are known, a one-shot timer looks the instrument up through SubWay and refills the
 * instrument and volume columns. Two buffered subscriptions made in the constructor send
 * run-result changes to the run-count and last-state column, and ready-state changes to the edit
 * mode. Handlers may run off the UI thread, so they repaint through Invoke, and Dispose removes
 * both subscriptions.
 */
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.Theming;
using MITEVEX.Engine.Algos;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Poss;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System.Timers;
using System.Windows.Forms;
using Sandwich.Forms;
using Sandwich.Exchanges;
using Sandwich.Forms.Icons;

using Timer = System.Threading.Timer;

namespace Sandwich.PortfolioManager.Forms.Automation;
/// <summary>
/// Columns in _items: 0 instrument, 1 exchange and account, 2 order volume, 3 action type, 4 run
/// count and last state, 5 the ellipsis that opens the context menu.
/// </summary>
public class swAutomationActionLabel : swAutomationLabel<AutomationAction_Display>
{
    /// <summary>
    /// Created on first use with a due time and period of -1, so it stays idle until UpdateColumns
    /// calls Change(0, -1). That fires the callback once, at once, on a thread-pool thread.
    /// </summary>
    private Timer? _bobTimer;
    /// <summary>
    /// Set when the first lookup is scheduled, so later UpdateColumns calls never start it again
    /// for this label.
    /// </summary>
    private bool _bobTimerAlreadyRan = false;
    private Timer BobTimer
    {
        get
        {
            if (_bobTimer == null)
            {
                _bobTimer = new Timer(BobTimer_Callback, null, -1, -1);
            }
            return _bobTimer;
        }
    }
    /// <summary>
    /// Inputs for the timer callback, copied from the account and trade action in UpdateColumns
    /// before the timer is started.
    /// </summary>
    private ExchangeName _exchangeName;
    private ExchangeSite _exchangeSite;
    private string _symbolSW = "";
    private decimal _orderVolume;
    /// <summary>
    /// Refreshed on each UpdateColumns, and read again when the ready state changes so the edit
    /// mode can be recomputed.
    /// </summary>
    public ApiKeyDTO? Account { get; private set; }
    private AutomationAction_Display _actionDisplay;
    private Guid? _runActionResultChangeBufferGuid;
    private Guid? _readyStateChangedBufferGuid;
    private ContextMenuStrip _cms;
    protected override int _numOfColumns => 6;
    public swAutomationActionLabel(AutomationAction_Display actionDisplay) : base(actionDisplay)
    {
        _actionDisplay = actionDisplay;
        // The all-items buffer passes every run-result change to the handler, so the count shown
        // is never based on a skipped change.
        var buffer = BufferManager.Instance.CreateAllItemsBuffer<ActionModel>(
            ActionWorker_RunActionResultChangeBufferAction, "Automations|swAutomationActionLabel|RunActionResultChange");
        // The worker may be null; the guid then stays null and Dispose skips this unsubscribe.
        _runActionResultChangeBufferGuid = actionDisplay.Worker?.SubscribeToRunActionResultChange(buffer);

        if (actionDisplay.Worker is BaseActionWorker baseActionWorker)
        {
            // The handler recomputes the edit mode from scratch, so only the latest ready-state
            // signal matters, and the last-item buffer keeps just that one.
            var buffer2 = BufferManager.Instance.CreateLastItemBuffer<EmptyBufferType>(
            ActionWorker_ReadyStateChangedBufferAction, 100, "Automations|swAutomationActionLabel|RunActionReadyStateChanged");
            _readyStateChangedBufferGuid = baseActionWorker.SubscribeToAutomationActionReadyStateChanged(buffer2);
        }

        // Built once here and opened from the ellipsis column; it holds a single Detail item.
        _cms = new ContextMenuStrip();
        var itemDetail = new swToolStripMenuItem("Detail");
        itemDetail.Image = ThemeIcons.ChangeColor(Properties.Resources.Info_White, ThemeColors.CMS_ForeColor);
        itemDetail.Click += miDetail_Click;
        _cms.Items.Add(itemDetail);
        ThemeCMS.ApplyToolstripTheme(_cms, ThemeStyleOption.StyleOptionOne);
    }

    /// <summary>
    /// Recomputes the edit mode from the account's current load status and repaints only when the
    /// mode changed, for example from Loading to EditItem once the account finishes loading.
    /// </summary>
    private async Task ActionWorker_ReadyStateChangedBufferAction(EmptyBufferType type)
    {
        if (IsDisposed || Disposing)
        {
            return;
        }

        var newEditType = GetEditType(Account);
        if (EditType == newEditType)
        {
            return;
        }
        EditType = newEditType;
        if (InvokeRequired)
        {
            Invoke(this.Invalidate);
        }
        else
        {
            Invalidate();
        }
    }

    /// <summary>
    /// Runs once on a thread-pool thread after UpdateColumns found no instrument. On a successful
    /// lookup it rewrites the instrument column and the volume column, then repaints on the UI
    /// thread. Exceptions are logged here because an async void method has no caller to receive
    /// them.
    /// </summary>
    private async void BobTimer_Callback(object? state)
    {
        try
        {
            if (IsDisposed || Disposing)
            {
                return;
            }

            // Without a symbol or exchange there is nothing to look up, and the row keeps the
            // placeholder text from UpdateColumns.
            if (_symbolSW == "" || _exchangeName == 0)
            {
                return;
            }

            var bob = await SubWay.Instance.GetBob(_exchangeName, _exchangeSite, false);
            // If the symbol is not found, the labels keep their placeholders and no repaint is
            // requested.
            if (bob.TryGetSWInstrument(_symbolSW, out var instrument))
            {
                if (_items[0] is { } firstLabel)
                {
                    firstLabel.SmallText = instrument.InstrumentKind.ToString();
                    firstLabel.BigText = instrument.SymbolExchange;
                    firstLabel.Image = ImageUtils.GetCoinImage(instrument.BaseCurrency, 16, 16);
                }


                if (_items[2] is { } thirdLabel)
                {
                    // Uses the volume saved when the timer was started, joined by a space to the
                    // instrument's default quantity currency.
                    thirdLabel.BigText = _orderVolume.ToNiceNumber() + " " + instrument.DefaultQuantityCurrency;
                }

                if (InvokeRequired)
                {
                    Invoke(this.Invalidate);
                    return;
                }

                Invalidate();
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance.LoggerSync.Error_UI(ex, "BobTimer_Callback");
        }
    }

    /// <summary>
    /// Called for each run-result change. It writes the number of results as the small value of
    /// column 4 and the latest state as its big value.
    /// </summary>
    private Task ActionWorker_RunActionResultChangeBufferAction(ActionModel? actionModel)
    {
        try
        {
            if (IsDisposed || Disposing || actionModel == null)
            {
                return Task.CompletedTask;
            }

            // Column 4 must already hold the DoubleLabelItem built by UpdateColumns; a change that
            // arrives before that is ignored.
            if (_items[4] is not DoubleLabelItem label)
            {
                return Task.CompletedTask;
            }

            // UpdateColumns shows "-" when there are no results, but here a count of zero shows as
            // "0".
            label.SmallTextValue = $"{actionModel.ActionResults.Count}";
            SetLastKnowState(actionModel);

            if (InvokeRequired)
            {
                Invoke(this.Invalidate);
            }
            else
            {
                Invalidate();
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "ActionWorker_RunActionResultChangeBufferAction");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Fills the big value of column 4 with the most recent known state, or "-" when there are no
    /// results yet.
    /// </summary>
    private void SetLastKnowState(ActionModel actionModel)
    {
        if (IsDisposed || Disposing)
        {
            return;
        }

        if (_items[4] is not DoubleLabelItem label)
        {
            return;
        }

        if (actionModel is PlaceOrderActionModel placeOrderActionModel)
        {
            // For orders, the last entry of the results list is taken as the newest.
            label.BigTextValue = placeOrderActionModel.PlaceOrderActionResults.LastOrDefault()?.LastKnownState.ToString() ?? "-";
        }
        if (actionModel is StartAlgoActionModel startAlgoActionModel)
        {
            // Algo results are read from Values and sorted by LastKnownStateUpdated, so the most
            // recently updated result supplies the state.
            label.BigTextValue = startAlgoActionModel.StartAlgoActionResults.
                Values.OrderBy(x => x.LastKnownStateUpdated).LastOrDefault()?.LastKnownState.ToString() ?? "-";
        }
    }

    /// <summary>
    /// Rebuilds all six columns from the display object and resets the edit mode and side. Every
    /// column item is replaced, so text written earlier by the timer or the buffers is overwritten.
    /// </summary>
    protected override void UpdateColumns(AutomationAction_Display actionDisplay)
    {
        ApiKeyDTO? account = null;
        // Cleared so that a model of neither known type keeps no symbol from an earlier call.
        _symbolSW = null;
        if (actionDisplay.Model is StartAlgoActionModel startAlgoActionModel)
        {
            account = startAlgoActionModel.Account;
            _symbolSW = startAlgoActionModel.SymbolSW;
        }
        else if (actionDisplay.Model is PlaceOrderActionModel placeOrderActionModel)
        {
            account = placeOrderActionModel.Account;
            _symbolSW = placeOrderActionModel.SymbolSW;
        }
        Account = account;

        SWInstrument? instrument = null;
        // The trade action's instrument is used first. For an algo start, the algo parameters'
        // AccountInstrument is the fallback.
        if (actionDisplay.TradeAction.Instrument != null)
        {
            instrument = actionDisplay.TradeAction.Instrument;
        }
        else if (actionDisplay.Model is StartAlgoActionModel startAlgoActionModel2)
        {
            if (startAlgoActionModel2.AlgoParameters.AccountInstrument != null)
            {
                instrument = startAlgoActionModel2.AlgoParameters.AccountInstrument;
            }
        }

        // A lookup is needed only when an account and a symbol exist but no instrument does, and
        // it runs at most once per label.
        if (account != null && instrument == null && !string.IsNullOrEmpty(_symbolSW)
            && _bobTimerAlreadyRan == false)
        {
            _bobTimerAlreadyRan = true;
            _exchangeName = account.ExchangeName;
            _exchangeSite = account.Site;

            _orderVolume = actionDisplay.TradeAction?.OrderVolume ?? decimal.Zero;
            // Fires once, immediately, with no repeat.
            BobTimer.Change(0, -1);
        }

        // BigText falls back from the instrument symbol to the raw symbol, then to "Symbol
        // Unknown". An empty coin name is passed when the instrument is missing.
        _items[0] = new LabelItem()
        {
            SmallText = instrument?.InstrumentKind.ToString() ?? "Instrument",
            BigText = instrument?.SymbolExchange ?? _symbolSW ?? "Symbol Unknown",
            Image = ImageUtils.GetCoinImage(instrument?.BaseCurrency ?? "", 16, 16),
            DisplayInEditMode = true
        };
        _items[1] = new LabelItem()
        {
            SmallText = account?.ExchangeName.ToString() ?? "Exchange Unkown",
            BigText = account?.AccountName ?? "Account Unknown",
            Image = ImageUtils.GetExchangeImage(account?.ExchangeName ?? 0),
            DisplayInEditMode = true
        };

        _items[2] = new LabelItem()
        {
            SmallText = "Order Volume",
            BigText = actionDisplay.TradeAction.OrderVolume.ToNiceNumber() + " " +
                     actionDisplay.TradeAction.Instrument?.DefaultQuantityCurrency,
            DisplayInEditMode = true
        };
        _items[3] = new LabelItem()
        {
            SmallText = "Type",
            BigText = actionDisplay.TradeAction.Type,
            DisplayInEditMode = true
        };

        // Hidden in edit mode and given a fixed width. Its values are filled just below by
        // SetLastKnowState, and later by the run-result handler.
        _items[4] = new DoubleLabelItem()
        {
            SmallText = "Times Ran: ",
            BigText = "Last State: ",
            SmallTextValue = actionDisplay.Model.ActionResults.Count == 0 ? "-" : $"{actionDisplay.Model.ActionResults.Count}",
            BigTextValue = "-",
            DisplayInEditMode = false,
            IsFixedWidth = true,
            FixedWidth = 160
        };
        SetLastKnowState(actionDisplay.Model);

        _items[5] = new LabelItem()
        {
            Image = ThemeIcons.ChangeColor(Properties.Resources.VerticleElipsis_White, GetBigFontColor()),
            SmallText = "",
            BigText = "",
            DisplayInEditMode = false,
            IsFixedWidth = true,
            FixedWidth = 24,
            Clickable = true
        };

        // A new item is created on every call, so this handler is attached once to each item.
        _items[5].OnClick += OnElipsisClick;

        EditType = GetEditType(account);
        _buySell = actionDisplay.TradeAction.BuySell;
    }

    /// <summary>
    /// Maps the account to an edit mode. No account, or no loaded entry under its UniqueId, gives
    /// LoadAccount. A loaded entry whose status is not Loaded gives Loading. Only a fully loaded
    /// account gives EditItem.
    /// </summary>
    private EditItemType GetEditType(ApiKeyDTO? account)
    {
        if (account == null)
        {
            return EditItemType.LoadAccount;
        }

        if (!SandwichManager.Instance.TryGetLoadedAccount(account.UniqueId, out var loadedAccount))
        {
            return EditItemType.LoadAccount;
        }

        if (loadedAccount.Status != SandwichManager_Account_Status.Loaded)
        {
            return EditItemType.Loading;
        }

        return EditItemType.EditItem;
    }

    /// <summary>
    /// Opens a modal dialog listing the action's settings. Nothing happens unless DataObject is an
    /// AutomationAction_Display.
    /// </summary>
    private void miDetail_Click(object? sender, EventArgs e)
    {
        try
        {
            if (DataObject is not AutomationAction_Display actionDisplay)
            {
                return;
            }
            var displayPairs = new List<AlgoDetailDisplayPair>();

            var tradeAction = actionDisplay.TradeAction;
            if (actionDisplay.Model is PlaceOrderActionModel placeOrderActionModel)
            {
                displayPairs.Add(new AlgoDetailDisplayPair("Account", placeOrderActionModel.Account?.AccountName ?? "-"));
                displayPairs.Add(new AlgoDetailDisplayPair("Exchange", placeOrderActionModel.Account?.ExchangeName.ToString() ?? "-"));
                // Falls back to the raw symbol when the trade action carries no instrument.
                displayPairs.Add(new AlgoDetailDisplayPair("Instrument", tradeAction.Instrument?.SymbolExchange ?? _symbolSW));
                displayPairs.Add(new AlgoDetailDisplayPair("Order Volume",
                    tradeAction.OrderVolume.ToNiceNumber() + " " + tradeAction.Instrument?.DefaultQuantityCurrency)
                {
                    ValueLabelColor = tradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed
                });
                // Price, TIF and Post Only are added only for limit orders. Other order kinds show
                // just Reduce Only after the volume.
                if (placeOrderActionModel.PlaceOrder is SWPlaceLimitOrder swPlaceLimitOrder)
                {
                    displayPairs.Add(new AlgoDetailDisplayPair("Price",
                    swPlaceLimitOrder.Price.ToNiceNumber() + " " + tradeAction.Instrument?.QuoteCurrency));
                    displayPairs.Add(new AlgoDetailDisplayPair("TIF", swPlaceLimitOrder.TimeInForce.ToString()));
                    displayPairs.Add(new AlgoDetailDisplayPair("Post Only", swPlaceLimitOrder.PostOnly ? "✓" : "❌"));
                }
                displayPairs.Add(new AlgoDetailDisplayPair("Reduce Only", placeOrderActionModel.PlaceOrder.ReduceOnly ? "✓" : "❌"));
            }
            else if (actionDisplay.Model is StartAlgoActionModel startAlgoActionModel)
            {
                displayPairs.Add(new AlgoDetailDisplayPair("Account", startAlgoActionModel.Account?.AccountName ?? "-"));
                displayPairs.Add(new AlgoDetailDisplayPair("Exchange", startAlgoActionModel.Account?.ExchangeName.ToString() ?? "-"));
                displayPairs.Add(new AlgoDetailDisplayPair("Instrument", tradeAction.Instrument?.SymbolExchange ?? _symbolSW));

                // Algo parameters are listed by the shared helper and formatted against the trade
                // action's instrument.
                displayPairs.AddRange(AlgoUIHelper.GetParameters(
                    startAlgoActionModel.AlgoParameters, actionDisplay.TradeAction.Instrument));
            }
            // The header pair shows type and side, green for Buy and red otherwise. The using
            // block disposes the dialog once ShowDialog returns.
            using (var frmDetail = new frmActionParameters(new AlgoDetailDisplayPair(
                                              "Type",
                                              tradeAction.Type + " " + tradeAction.BuySell.ToString())
            {
                ValueLabelColor = tradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed
            }, displayPairs))
            {
                frmDetail.ShowDialog();
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "miDetail_Click");
        }
    }

    private void OnElipsisClick(object? sender, EventArgs e)
    {
        try
        {
            // Cursor.Position is in screen coordinates, so it is converted to this control's
            // coordinates before the menu is opened below and to the left.
            _cms.Show(this, this.PointToClient(Cursor.Position), ToolStripDropDownDirection.BelowLeft);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "OnElipsisClick");
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Subscriptions are removed after base disposal. The handlers check IsDisposed first, so a
        // buffered call that still arrives does nothing.
        base.Dispose(disposing);

        if (_runActionResultChangeBufferGuid != null && _actionDisplay != null)
        {
            _actionDisplay.Worker.UnSubscribeToRunActionResultChange(_runActionResultChangeBufferGuid.Value);
        }

        if (_readyStateChangedBufferGuid != null && _actionDisplay?.Worker is BaseActionWorker baseActionWorker)
        {
            baseActionWorker.UnSubscribeToAutomationActionReadyStateChanged(_readyStateChangedBufferGuid.Value);
        }
    }
}
