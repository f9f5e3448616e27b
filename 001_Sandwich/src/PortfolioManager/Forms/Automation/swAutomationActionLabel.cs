/*
 * Shows one automation action as a row of six label columns: instrument, account, order volume,
 * action type, a times-ran and last-state pair, and an ellipsis menu. UpdateColumns fills the
 * columns from the action's model and trade action. When the instrument is not yet known, it
 * starts a single one-shot timer that looks the symbol up and later fills in the instrument and
 * volume columns. Worker subscriptions made in the constructor keep the run count, the last state
 * and the edit mode current. Dispose releases the timer and both subscriptions.
 */
using Newtonsoft.Json.Serialization;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.Properties;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Engine.Automations.Actions;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.TradingFeedback;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.SubscriptionModels;
using MITEVEX.Models.UIModels;
using MITEVEX.WebService.Models;
using System.ComponentModel;

namespace Sandwich.PortfolioManager.Forms.Automation
{

    /// <summary>
    /// Each column is an entry of _items, indexed 0 to 5; the callbacks below reach columns by
    /// these fixed indexes, so reordering columns in UpdateColumns must be matched there.
    /// </summary>
    public class swAutomationActionLabel : swAutomationLabel<AutomationAction_Display>
    {
        #region Declares

        #region Global

        /// <summary>
        /// Backing field for BobTimer; it stays null until the property is first read, and Dispose
        /// resets it to null.
        /// </summary>
        private System.Threading.Timer _bobTimer;
        /// <summary>
        /// Created with infinite due time and period, so the timer never fires until Change is
        /// called; UpdateColumns calls Change(0, Infinite), which runs the callback once, at once,
        /// on a thread-pool thread.
        /// </summary>
        private System.Threading.Timer BobTimer
        {
            get
            {
                if (_bobTimer == null)
                    _bobTimer = new System.Threading.Timer(BobTimer_Callback, null, Timeout.Infinite, Timeout.Infinite);
                return _bobTimer;
            }
        }

        /// <summary>
        /// Set on every UpdateColumns call and read again when the worker's ready state changes, so
        /// the edit mode can be recomputed without the model.
        /// </summary>
        public ApiKeyDTO Account { get; private set; }
        protected override int _numOfColumns => 6;
        /// <summary>
        /// Ensures the instrument lookup is started at most once for the life of this control, even
        /// if UpdateColumns runs many times.
        /// </summary>
        private bool _bobTimerAlreadyRan = false;
        private string _symbolSW = "";
        private ExchangeName _exchangeName;
        private ExchangeSite _exchangeSite;
        /// <summary>
        /// Captured when the lookup timer starts, because the callback rebuilds the volume text
        /// once the quantity currency is known.
        /// </summary>
        private decimal _orderVolume;
        private AutomationAction_Display _actionDisplay;

        // Sub/Unsub
        private Guid? _runActionResultChangeBufferGuid = null;
        /// <summary>
        /// Subscription ids, kept so Dispose can unsubscribe from the same worker; each stays null
        /// when the worker is not a BaseActionWorker.
        /// </summary>
        private Guid? _readyStateChangedBufferGuid = null;

        // Elipsis CMS
        private System.Windows.Forms.ContextMenuStrip _cms;
        #endregion

        #endregion

        #region Constructor

        public swAutomationActionLabel(AutomationAction_Display actionDisplay) : base(actionDisplay)
        {
            _actionDisplay = actionDisplay;

            // Buffers
            _runActionResultChangeBufferGuid = (actionDisplay.Worker as BaseActionWorker)?.SubscribeToRunActionResultChange(async x => await ActionWorker_RunActionResultChangeBufferAction(x));
            if (actionDisplay.Worker is BaseActionWorker baseflow)
            {
                // Ready-state changes go through a last-item buffer, so only the latest of a burst
                // of notifications reaches the handler.
                _readyStateChangedBufferGuid = baseflow.SubscribeToAutomationActionReadyStateChanged(WinFormsServiceProvider.BufferManager.CreateLastItemBuffer<EmptyBufferType>(async x => await ActionWorker_ReadyStateChangedBufferAction(x), 100, "Automations|swAutomationActionLabel|RunActionReadyStateChanged"));
            }

            // CMS
            _cms = new System.Windows.Forms.ContextMenuStrip();
            var miDetail = new swToolStripMenuItem("Detail");
            miDetail.Image = ThemeIcons.ChangeColor(Resources.Info_White, ThemeColors.CMS_ForeColor);
            miDetail.Click += miDetail_Click;
            _cms.Items.Add(miDetail);
            // Theming is applied after the item is added so the menu and its item share the theme
            // colors.
            ThemeCMS.ApplyToolstripTheme(_cms);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Recomputes the edit mode from the stored Account and repaints only when it differs; for
        /// example, an exchange that finishes loading moves the row from Loading to EditItem.
        /// </summary>
        private async Task ActionWorker_ReadyStateChangedBufferAction(EmptyBufferType type)
        {
            // CLEANUP
            if (this.IsDisposed || this.Disposing)
                return;

            // Bail Out
            var editItemType = GetEditType(Account);
            if (EditType == editItemType)
                return;

            // Show Edit Item
            EditType = editItemType;
            // Buffer callbacks may arrive off the UI thread, so the repaint is marshalled with
            // Invoke when needed.
            if (this.InvokeRequired)
                this.Invoke(new Action(Invalidate));
            else
                this.Invalidate();
        }

        /// <summary>
        /// One-shot lookup of the instrument for _symbolSW on the account's exchange and site; when
        /// found, it overwrites the instrument and volume columns built by UpdateColumns with the
        /// looked-up data.
        /// </summary>
        private async void BobTimer_Callback(object? state)
        {
            try
            {
                // CLEANUP
                if (this.IsDisposed || this.Disposing)
                    return;

                // Try to get instrument
                if (_symbolSW == "")
                    return;
                // Without an exchange there is nothing to query, so the lookup is skipped and the
                // placeholder texts stay.
                if (_exchangeName == ExchangeName.None)
                    return;
                // GetBob is awaited, so the control can be disposed by the time it returns; the
                // item updates below then touch a disposed control's items.
                var bob = await WinFormsServiceProvider.SubWay.GetBob(_exchangeName, _exchangeSite);
                if (bob.TryGetSWInstrument(_symbolSW, out SWInstrumentDTO? instrumentDTO))
                {
                    // Visual
                    var instItem = _items[0];
                    if (instItem != null)
                    {
                        instItem.SmallText = instrumentDTO.InstrumentKind.ToString();
                        instItem.BigText = instrumentDTO.SymbolExchange;
                        instItem.Image = ImageUtils.GetCoinImage(instrumentDTO.BaseCurrency);
                    }

                    // The volume text is rebuilt because UpdateColumns had no instrument to supply
                    // the quantity currency, leaving only the number.
                    var orderVolumeItem = _items[2];
                    if (orderVolumeItem != null)
                        orderVolumeItem.BigText = NumberUtils.ToNiceNumber(_orderVolume) + " " + instrumentDTO.GetDefaultQuantityCurrency();

                    // Refresh
                    if (this.InvokeRequired)
                        this.Invoke(new Action(Invalidate));
                    else
                        this.Invalidate();
                }
            }
            catch (Exception ex)
            {
                // Log
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, $"BobTimer_Callback"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Runs after an action run; it shows the current number of results in the times-ran value
        /// and refreshes the last state. Unlike UpdateColumns, a count of zero is shown here as
        /// "0", not "-".
        /// </summary>
        private async Task ActionWorker_RunActionResultChangeBufferAction(ActionModelBase actionModel)
        {
            try
            {
                // CLEANUP
                if (this.IsDisposed || this.Disposing || actionModel == null)
                    return;

                // Times Ran
                var item = _items[4] as DoubleLabelItem;
                // The column may not be a DoubleLabelItem before UpdateColumns has built it, so
                // the update is skipped.
                if (item == null)
                    return;
                item.SmallTextValue = $"{actionModel.ActionResults.Count}";

                // Last State
                SetLastKnowState(actionModel);

                // Invalidate
                if (this.InvokeRequired)
                    this.Invoke(new Action(Invalidate));
                else
                    this.Invalidate();
            }
            catch (Exception e)
            {
                await WinFormsServiceProvider.Logger.Error_UI(e, "ActionWorker_RunActionResultChangeBufferAction");
            }
        }
        /// <summary>
        /// Sets the last-state value from the newest result; models of any other type leave the
        /// value unchanged.
        /// </summary>
        private void SetLastKnowState(ActionModelBase actionModel)
        {
            if (this.IsDisposed || this.Disposing)
                return;

            // Times Ran
            var item = _items[4] as DoubleLabelItem;
            if (item == null)
                return;

            // Last State
            if (actionModel is PlaceOrderActionModel placeOrderAction)
            {
                // For place-order actions the last entry of the result list is taken; with no
                // results the value becomes "-".
                var plo = placeOrderAction.PlaceOrderActionResults.LastOrDefault();
                item.BigTextValue = plo?.LastKnownState.ToString() ?? "-";
            }
            if (actionModel is StartAlgoActionModel startAlgoActionModel)
            {
                // Start-algo results are keyed, so the one with the latest LastKnownStateUpdated
                // is used; with results updated at 10:00 and 10:05, the 10:05 result's state is
                // shown.
                var plo = startAlgoActionModel.StartAlgoActionResults.Values.OrderBy(x => x.LastKnownStateUpdated).LastOrDefault();
                item.BigTextValue = plo?.LastKnownState.ToString() ?? "-";
            }
        }

        /// <summary>
        /// Rebuilds all six columns from the display object, reading the account and symbol from
        /// whichever action model type is present.
        /// </summary>
        protected override void UpdateColumns(AutomationAction_Display actionDisplay)
        {
            // Get Account
            ApiKeyDTO? account = null;
            // Cleared first so a model of another type leaves no symbol from an earlier call.
            _symbolSW = null;
            if (actionDisplay.Model is StartAlgoActionModel startAlgoActionModel)
            {
                account = startAlgoActionModel.Parameters.Account;
                _symbolSW = startAlgoActionModel.Parameters.AlgoParameters.SymbolSW;
            }
            if (actionDisplay.Model is PlaceOrderActionModel placeOrderActionModel)
            {
                account = placeOrderActionModel.Parameters.Account;
                _symbolSW = placeOrderActionModel.Parameters.PlaceOrder.SymbolSW;
            }
            Account = account;

            // Get Instrument
            var instrument = default(ISWInstrument);
            // The trade action's instrument wins; the start-algo parameters are the fallback, and
            // place-order models have no second source.
            if (actionDisplay.TradeAction.AccountInstrument != null)
                instrument = actionDisplay.TradeAction.AccountInstrument;
            else if (actionDisplay.Model is StartAlgoActionModel && ((StartAlgoActionModel)actionDisplay.Model).Parameters.AlgoParameters.AccountInstrument != null)
                instrument = ((StartAlgoActionModel)actionDisplay.Model).Parameters.AlgoParameters.AccountInstrument;
            // The lookup only starts when it can succeed and is needed: an account to pick the
            // exchange, a symbol to find, and no instrument already known.
            if (account != null && instrument == null && !string.IsNullOrEmpty(_symbolSW) && !_bobTimerAlreadyRan)
            {
                // Start timer
                _bobTimerAlreadyRan = true;
                _exchangeName = account.ExchangeName;
                _exchangeSite = account.Site;
                _orderVolume = actionDisplay.TradeAction?.OrderVolume ?? 0;
                this.BobTimer.Change(0, Timeout.Infinite);
            }

            // Declares
            _items[0] = new LabelItem()
            {
                SmallText = instrument?.InstrumentKind.ToString() ?? "Instrument",
                BigText = instrument?.SymbolExchange ?? _symbolSW ?? "Symbol Unknown",
                Image = ImageUtils.GetCoinImage(instrument?.BaseCurrency ?? ""),
                DisplayInEditMode = true,
            };
            _items[1] = new LabelItem()
            {
                SmallText = account?.ExchangeName.ToString() ?? "Exchange Unkown",
                BigText = account?.AccountName ?? "Account Unknown",
                Image = ImageUtils.GetExchangeImage(account?.ExchangeName ?? ExchangeName.None),
                DisplayInEditMode = true,
            };
            // With no account instrument, the currency part is empty and the text ends in a space;
            // the lookup callback replaces it.
            _items[2] = new LabelItem()
            {
                SmallText = "Order Volume",
                BigText = $"{NumberUtils.ToNiceNumber(actionDisplay.TradeAction.OrderVolume)} {actionDisplay.TradeAction.AccountInstrument?.GetDefaultQuantityCurrency()}",
                DisplayInEditMode = true,
            };
            _items[3] = new LabelItem()
            {
                SmallText = "Type",
                BigText = actionDisplay.TradeAction.Type,
                DisplayInEditMode = true,
            };
            // Fixed width so the text changing between "-" and a state name does not shift the
            // other columns.
            _items[4] = new DoubleLabelItem()
            {
                SmallText = $"Times Ran: ",
                BigText = $"Last State: ",
                SmallTextValue = actionDisplay.Model.ActionResults.Count == 0 ? "-" : $"{actionDisplay.Model.ActionResults.Count}",
                BigTextValue = "-",
                DisplayInEditMode = false,
                IsFixedWidth = true,
                FixedWidth = 160,
            };
            // Called after item 4 is stored, because SetLastKnowState reads it from _items.
            SetLastKnowState(actionDisplay.Model);
            // Ellipsis column: a clickable icon, tinted with the big-text color, that opens the
            // context menu.
            _items[5] = new LabelItem()
            {
                Image = ThemeIcons.ChangeColor(Resources.VerticleElipsis_White, GetBigFontColor()),
                SmallText = "",
                BigText = "",
                DisplayInEditMode = false,
                IsFixedWidth = true,
                FixedWidth = 24,
                Clickable = true
            };
            // Each call creates a new item, so the handler is attached once per item, not stacked
            // on one item.
            _items[5].OnClick += OnElipsisClick;

            // Edit Mode
            EditType = GetEditType(account);

            // Border Color
            _buySell = actionDisplay.TradeAction.BuySell;
        }
        /// <summary>
        /// No account or an unknown exchange gives LoadAccount, an exchange still loading gives
        /// Loading, and only a fully loaded exchange gives EditItem.
        /// </summary>
        private EditItemType GetEditType(ApiKeyDTO account)
        {
            if (account == null)
                return EditItemType.LoadAccount;
            if (!WinFormsServiceProvider.SubWay.TryGetSWExchange(account.UniqueId, out var sWExchange))
                return EditItemType.LoadAccount;
            if (sWExchange.SWExchangeInfo.LoadingStatus != SWExchangeLoadingStatus.Done)
                return EditItemType.Loading;
            return EditItemType.EditItem;
        }

        #region Events

        /// <summary>
        /// Opens a modal window listing the action's parameters, headed by its type and side in
        /// green for buy and red for sell; the window is disposed when it closes.
        /// </summary>
        private async void miDetail_Click(object sender, EventArgs e)
        {
            try
            {
                // Bail out
                var rowDisplay = this.DataObject as AutomationAction_Display;
                if (rowDisplay == null)
                    return;

                var apds = GetAutomationActionParameterPairs(rowDisplay, out var tradeAction);
                using (var pppp = new frmActionParameters(new AlgoDetailDisplayPair("Type", $"{tradeAction.Type} {tradeAction.BuySell.ToString()}")
                {
                    ValueLabelColor = tradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed
                }, apds))
                {
                    pppp.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "miDetail_Click"); } catch (Exception) { }
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Builds label and value pairs for the detail window; models other than place-order or
        /// start-algo give an empty list, while tradeAction is still set from the display.
        /// </summary>
        private List<AlgoDetailDisplayPair> GetAutomationActionParameterPairs(AutomationAction_Display actionModelDisplay, out TradeAction tradeAction)
        {
            // Declares
            var apds = new List<AlgoDetailDisplayPair>();
            tradeAction = actionModelDisplay.TradeAction;

            if (actionModelDisplay.Model is PlaceOrderActionModel placeOrderActionModel)
            {

                // Common Base Algo Params
                apds.Add(new AlgoDetailDisplayPair("Account", placeOrderActionModel.Parameters.Account.AccountName ?? "-"));
                // The ?? only applies to the ToString result; Account itself is not null-checked
                // in this branch, unlike the start-algo branch.
                apds.Add(new AlgoDetailDisplayPair("Exchange", placeOrderActionModel.Parameters.Account.ExchangeName.ToString() ?? "-"));
                apds.Add(new AlgoDetailDisplayPair("Instrument", tradeAction.AccountInstrument?.SymbolExchange ?? _symbolSW));
                apds.Add(new AlgoDetailDisplayPair("Order Volume", $"{NumberUtils.ToNiceNumber(tradeAction.OrderVolume)} {tradeAction.AccountInstrument?.GetDefaultQuantityCurrency()}")
                {
                    ValueLabelColor = tradeAction.BuySell == BuySell.Buy ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed
                });

                // Speciic Algo Params
                if (placeOrderActionModel.Parameters.PlaceOrder is SWPlaceLimitOrder limitOrder)
                {
                    apds.Add(new AlgoDetailDisplayPair("Price", $"{NumberUtils.ToNiceNumber(limitOrder.Price)} {tradeAction.AccountInstrument?.QuoteCurrency}"));
                    apds.Add(new AlgoDetailDisplayPair("TIF", $"{limitOrder.TimeInForce.ToString()}"));
                    apds.Add(new AlgoDetailDisplayPair("Post Only", limitOrder.PostOnly ? "✓" : "❌"));
                }
                else if (placeOrderActionModel.Parameters.PlaceOrder is SWPlaceMaxPercentSlippageIOCLimitOrder percentSlippageOrder)
                {
                    // The "0.## %" format multiplies by 100, so 0.015 becomes "1.5 %", and a buy
                    // then reads "Best Offer + 1.5 %".
                    var maxpercenterage = percentSlippageOrder.MaxSlippageInPercent.ToString("0.## %");
                    var value = percentSlippageOrder.BuySell == BuySell.Buy ? $"Best Offer + {maxpercenterage}" : $"Best Bid - {maxpercenterage}";
                    apds.Add(new AlgoDetailDisplayPair("Price", value));
                    apds.Add(new AlgoDetailDisplayPair("TIF", $"{percentSlippageOrder.TimeInForce.ToString()}"));
                }

                // Common Base Algo Params
                apds.Add(new AlgoDetailDisplayPair("Reduce Only", placeOrderActionModel.Parameters.PlaceOrder.ReduceOnly ? "✓" : "❌"));
            }
            else if (actionModelDisplay.Model is StartAlgoActionModel startAlgoActionModel)
            {
                // Common Base Algo Params
                apds.Add(new AlgoDetailDisplayPair("Account", startAlgoActionModel.Parameters.Account?.AccountName ?? "-"));
                apds.Add(new AlgoDetailDisplayPair("Exchange", startAlgoActionModel.Parameters.Account?.ExchangeName.ToString() ?? "-"));
                apds.Add(new AlgoDetailDisplayPair("Instrument", tradeAction.AccountInstrument?.SymbolExchange ?? _symbolSW));
                // Algorithm-specific pairs come from the shared helper, using the trade action's
                // instrument for units.
                apds.AddRange(WinFormsAlgoUIHelper.GetParameters(startAlgoActionModel.Parameters.AlgoParameters, actionModelDisplay.TradeAction.AccountInstrument));
            }

            // Done
            return apds;
        }

        /// <summary>
        /// Shows the menu at the cursor, converted to this control's coordinates, opening below and
        /// to the left.
        /// </summary>
        private async void OnElipsisClick(object? sender, EventArgs e)
        {
            try
            {
                _cms.Show(this, PointToClient(System.Windows.Forms.Cursor.Position), System.Windows.Forms.ToolStripDropDownDirection.BelowLeft);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "OnElipsisClick"); } catch (Exception) { }
            }
        }
        #endregion

        #region Cleanup
        /// <summary>
        /// The timer is disposed before unsubscribing so no callback starts after the control is
        /// torn down; the unsubscribes use the same worker cast as the constructor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _bobTimer?.Dispose();
            _bobTimer = null;

            if (_runActionResultChangeBufferGuid.HasValue && _actionDisplay != null)
                (_actionDisplay.Worker as BaseActionWorker)?.UnSubscribeToRunActionResultChange(_runActionResultChangeBufferGuid.Value);

            if (_readyStateChangedBufferGuid.HasValue && _actionDisplay != null)
                (_actionDisplay.Worker as BaseActionWorker)?.UnSubscribeToAutomationActionReadyStateChanged(_readyStateChangedBufferGuid.Value);

            base.Dispose(disposing);
        }
        #endregion

        #endregion

    }
}
