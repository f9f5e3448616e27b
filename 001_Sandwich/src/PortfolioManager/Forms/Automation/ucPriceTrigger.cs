/*
 * Lets the user compose a price condition for an automation from an exchange, an instrument, a
 * price source (last price, best bid or best offer), a comparison operator and a target price.
 * TryGetCondition turns these into a condition model, and SetCondition loads a model back into the
 * controls. Exchange and instrument choices are not applied directly: they go through an
 * SWChangeHelperDMA, whose Changed events carry a token, and ChangeExchange or ChangeInstrument
 * apply them only while that token is still current. For each instrument a trade helper is
 * borrowed from SWTradeHelperManager, wired to the price input and to BBO updates, and returned
 * when the instrument changes or the control is disposed.
 */
using System;
using System.Threading.Tasks;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    /// <summary>
    /// Implements ICondition so a host can read a validated condition out of it or load one into
    /// it.
    /// </summary>
    public class ucPriceTrigger : UserControl, ICondition
    {
        /// <summary>
        /// Keyed by exchange name and limited in the constructor to exchanges the credentials
        /// manager permissions for full trading; ChangeExchange throws when the helper selects an
        /// exchange missing here.
        /// </summary>
        private readonly Dictionary<ExchangeName, ExchangeDetail> _exchangeDetails = new Dictionary<ExchangeName, ExchangeDetail>();
        /// <summary>
        /// The two operator entries are kept as fields so SetCondition can select the same
        /// instances that were added to ddmOperator.
        /// </summary>
        private readonly PriceConditionOperatorHelper _lessThan = new PriceConditionOperatorHelper(PriceBasedConditionOperators.LessThanOrEqualToTargetPrice);
        private readonly PriceConditionOperatorHelper _greaterThan = new PriceConditionOperatorHelper(PriceBasedConditionOperators.GreaterThanOrEqualToTargetPrice);
        /// <summary>
        /// Guards the step where a newly borrowed trade helper is subscribed to BBO updates and
        /// handed to the price input.
        /// </summary>
        private readonly SemaphoreSlim _tradeHelperSemaphore = new SemaphoreSlim(1);
        private CustomDropDownHelper _helperInstruments;
        private ucInstrumentSelection _instrumentSelection;
        /// <summary>
        /// Trade helper in use for the selected instrument, or null; it is borrowed from
        /// SWTradeHelperManager and goes back through ReturnHelper.
        /// </summary>
        private SWTradeHelper _tradeHelper;
        /// <summary>
        /// Holds the selected exchange, instrument and instrument list; user choices are routed
        /// through its Change method rather than applied to the controls directly.
        /// </summary>
        private SWChangeHelperDMA _changeHelper;

        /// <summary>
        /// Controls created in InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private TableLayoutPanel tpnlPriceTrigger;
        private swLabel lblExchange;
        private swLabel lblInstrument;
        private swLabel lblPrice;
        private Button btnInstrumentSelection;
        private swDropDownMenu ddmTrigger;
        private swDropDownMenu ddmOperator;
        private ucPriceInput ucPriceInput1;
        private swDropDownMenu ddmExchange;
        private swLabel swLabel1;
        private swRadioButton rbtnAnyCrossing;
        private swRadioButton rbtnCrossingThreshold;
        private Panel pnlDuration;
        private swDropDownMenu ddmCrossedTime;
        
        public ucPriceTrigger()
        {
            InitializeComponent();

            // Only exchanges the user may fully trade on are offered, and the detail object itself
            // is the dropdown item.
            _exchangeDetails = ExchangeUtils.AllExchangesDetails.Where(x => WinFormsServiceProvider.CredentialsManager.GetPermissionedFullTradeExchanges().Contains(x.Name)).ToDictionary(x => x.Name, y => y);

            // Sorted by the text of the exchange name rather than its numeric enum value, so the
            // list is alphabetical.
            foreach (ExchangeDetail e in _exchangeDetails.Values.OrderBy(x => x.Name.ToString()))
            {
                ddmExchange.Add(e);
            }

            // Every ConditionPriceType value is offered; TryGetCondition treats any value other
            // than LastPrice as best bid or best offer.
            foreach (object t in Enum.GetValues(typeof(ConditionPriceType)))
            {
                ddmTrigger.Add(t);
            }

            ddmTrigger.SelectItem(ConditionPriceType.LastPrice);

            ddmOperator.Add(_lessThan);
            ddmOperator.Add(_greaterThan);
            // With the order above, the first item is the less-than-or-equal operator.
            ddmOperator.SelectFirstItem();

            _instrumentSelection = new ucInstrumentSelection();
            _helperInstruments = new CustomDropDownHelper(btnInstrumentSelection, _instrumentSelection)
            {
                Purpose = DropDownPurpose.PriceCondition
            };

            _instrumentSelection.InstrumentSelectionChanged += _instrumentSelection_InstrumentSelectionChanged;

            // Starts the instrument button with no instrument until the change helper reports one.
            _helperInstruments.SelectNewInstrument(null);

            _changeHelper = new SWChangeHelperDMA
            {
                AccountAware = false
            };

            _changeHelper.Initialise();
            _changeHelper.Changed += _changeHelper_Changed;
            _changeHelper.InstrumentsUpdated += _changeHelper_InstrumentsUpdated;
        }

        private async void ucPriceTrigger_Load(object sender, EventArgs e)
        {
            try
            {
                // If an exchange is already selected, for example because SetCondition or
                // SetSelectedInstrument ran before the control loaded, the default is not applied
                // so it cannot replace that choice.
                if (_changeHelper.SelectedExchange != ExchangeName.None)
                {
                    return;
                }

                // The default change runs on a thread-pool thread; ChangeExchange and
                // ChangeInstrument marshal back to the UI thread when called off it.
                await Task.Run(async () =>
                {
                    await _changeHelper.Change(null, null, _changeHelper.DefaultExchange);
                });
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ucPriceTrigger_Load));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Shows the helper's selected exchange in ddmExchange, on the UI thread.
        /// </summary>
        private void ChangeExchange(int token)
        {
            if (InvokeRequired)
            {
                // Invoke blocks until the UI thread has run this same method, after which this
                // call simply ends.
                Invoke(new Action(() =>
                {
                    ChangeExchange(token);
                }));
                return;
            }

            // A token that no longer matches the helper's current one belongs to an earlier change
            // request, so its result is dropped.
            if (token != _changeHelper.Token)
            {
                return;
            }

            // An exchange outside the permissioned set surfaces as an exception, which
            // _changeHelper_Changed logs.
            if(!_exchangeDetails.TryGetValue(_changeHelper.SelectedExchange, out ExchangeDetail exchangeDetail))
            {
                throw new Exception($"Could not get exchange detail for exchange {_changeHelper.SelectedExchange}");
            }

            ddmExchange.SelectItem(exchangeDetail);
        }

        /// <summary>
        /// Applies the helper's selected instrument to the price input, the instrument button and
        /// the selection list, then swaps the trade helper so prices and BBO updates follow the new
        /// instrument. Because each await lets a newer change begin, the token is rechecked after
        /// every wait, and a helper obtained for a stale token is returned at once instead of being
        /// kept.
        /// </summary>
        private async Task ChangeInstrument(int token)
        {
            if (InvokeRequired)
            {
                // Invoke returns the async lambda's Task; awaiting it makes the caller wait until
                // the whole UI-thread run has finished, not just its first step.
                await (Task)Invoke(async () =>
                {
                    await ChangeInstrument(token);
                });
                return;
            }

            if (token != _changeHelper.Token)
            {
                return;
            }

            await ucPriceInput1.SelectNewInstrument(_changeHelper.SelectedInstrument);
            _helperInstruments.SelectNewInstrument(_changeHelper.SelectedInstrument);
            _instrumentSelection.SelectedInstrument = _changeHelper.SelectedInstrument;

            // No instrument: release any held helper and leave the control without one.
            if (_changeHelper.SelectedInstrument == null)
            {
                await ReturnHelper();
                return;
            }

            // When the held helper already serves this instrument it is reset and kept rather than
            // swapped.
            if (_tradeHelper != null && _tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
            {
                _tradeHelper.ResetInstrument(_changeHelper.SelectedInstrument);
                return;
            }

            // The old helper is returned with immediate disposal before a replacement is fetched,
            // and _tradeHelper stays null until the new one is ready.
            await ReturnHelper(true);

            if (token != _changeHelper.Token)
            {
                return;
            }

            if (_changeHelper.SelectedInstrument == null)
            {
                return;
            }

            if (token != _changeHelper.Token)
            {
                return;
            }

            // Borrowed under this control's name; each early exit after this point hands it back
            // to the manager.
            SWTradeHelper tempHelper = await SWTradeHelperManager.GetHelper(_changeHelper.SelectedInstrument, nameof(ucPriceTrigger));

            if (token != _changeHelper.Token)
            {
                await SWTradeHelperManager.ReturnHelper(tempHelper);
                return;
            }

            await _tradeHelperSemaphore.WaitAsync();
            try
            {
                // Subscribed before _tradeHelper is assigned; _tradeHelper_OnBBOChanged drops
                // updates until the assignment below because it needs a non-null _tradeHelper.
                tempHelper.OnBBOChanged += _tradeHelper_OnBBOChanged;
                ucPriceInput1.SetTradeHelper(tempHelper);
            }
            finally
            {
                _tradeHelperSemaphore.Release();
            }
            if (token != _changeHelper.Token)
            {
                await SWTradeHelperManager.ReturnHelper(tempHelper);
                return;
            }

            tempHelper.RefreshEvents();
            await tempHelper.Init();

            // _changeHelper is null once Dispose has run, which also ends the work here.
            if (_changeHelper == null || token != _changeHelper.Token)
            {
                await SWTradeHelperManager.ReturnHelper(tempHelper);
                return;
            }

            _tradeHelper = tempHelper;

            // Disposal may have begun while Init was awaited; the just-stored helper is then
            // handed back through the manager.
            if (Disposing || IsDisposed)
            {
                await SWTradeHelperManager.ReturnHelper(_tradeHelper);
                return;
            }
            _tradeHelper.RefreshEvents();
        }

        private void UpdateInstruments()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateInstruments));
                return;
            }

            // ToList gives the selection list its own list object rather than the helper's
            // collection.
            _instrumentSelection.Instruments = _changeHelper.Instruments.ToList();
        }

        /// <summary>
        /// The handlers below share one pattern: async void, exceptions logged, and a nested try so
        /// a failing logger cannot escape the handler.
        /// </summary>
        private async void _changeHelper_InstrumentsUpdated(object sender, EventArgs e)
        {
            try
            {
                UpdateInstruments();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(_changeHelper_InstrumentsUpdated));
                }
                catch (Exception) { }
            }
        }

        private async void _changeHelper_Changed(object sender, ChangeEventArgs e)
        {
            try
            {
                // Only instrument and exchange changes are acted on; other change types are
                // ignored.
                switch (e.Type)
                {
                    case ChangeType.Instrument:
                        await ChangeInstrument(e.Token);
                        break;
                    case ChangeType.Exchange:
                        ChangeExchange(e.Token);
                        break;
                }
            }
            catch (Exception x)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(x, nameof(_changeHelper_Changed));
                }
                catch (Exception) { }
            }
        }

        private async void ddmExchange_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                // The local shadows the field of the same name and holds the control that raised
                // the event.
                swDropDownMenu ddmExchange = sender as swDropDownMenu;
                if (ddmExchange == null)
                {
                    return;
                }

                ExchangeDetail exchange = ddmExchange.SelectedItem as ExchangeDetail;
                if (exchange == null)
                {
                    return;
                }

                // The choice only requests a change; the controls are updated when the helper
                // raises Changed.
                await _changeHelper.Change(null, null, exchange.Name);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ddmExchange_SelectedItemChanged));
                }
                catch (Exception) { }
            }
        }
        
        private async void _instrumentSelection_InstrumentSelectionChanged(object sender, InstrumentSelectedEventArgs e)
        {
            try
            {
                // The dropdown is closed before the change is requested, so it does not stay open
                // while the change is awaited.
                _helperInstruments.ShowDropDown(false);
                await _changeHelper.Change(null, e.SelectedInstrument);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(_instrumentSelection_InstrumentSelectionChanged));
                }
                catch (Exception) { }
            }
        }

        private async void btnInstrumentSelection_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Button button = sender as Button;
                if (button == null)
                {
                    return;
                }

                Sandwich.Forms.Utils.PaintGradientBorder(button, e, ThemeColors.FTR_SeparatorLineColor);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnInstrumentSelection_Paint));
                }
                catch (Exception) { }
            }
        }

        private async void rbtnCrossingThreshold_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The duration dropdown is usable only while the threshold option is checked; it
                // starts disabled in InitializeComponent.
                ddmCrossedTime.Enabled = rbtnCrossingThreshold.Checked;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(rbtnCrossingThreshold_CheckedChanged));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Entry point for hosts; the task completes with the helper's change, and the controls
        /// update through _changeHelper_Changed.
        /// </summary>
        public Task SetSelectedInstrument(ISWInstrument selectedInstrument)
        {
            return _changeHelper.Change(null, selectedInstrument);
        }

        /// <summary>
        /// The field is cleared before the await, so code running during the return already sees no
        /// helper; the manager receives whatever was held, which may be null.
        /// </summary>
        private async Task ReturnHelper(bool disposeImmediately = false)
        {
            SWTradeHelper tradeHelper = _tradeHelper;
            _tradeHelper = null;
            await SWTradeHelperManager.ReturnHelper(tradeHelper, disposeImmediately);
        }

        private async void _tradeHelper_OnBBOChanged(object sender, EventArgs e)
        {
            try
            {
                if (Disposing || IsDisposed)
                {
                    return;
                }

                // Drops events from a helper other than the held one, such as one still subscribed
                // after being swapped out.
                if (_tradeHelper != null && sender != _tradeHelper)
                {
                    return;
                }

                // With no held helper, for example while a new one is still in Init, or when it no
                // longer matches the selected instrument, the update is dropped.
                if (_tradeHelper == null || !_tradeHelper.IsCorrectInstrument(_changeHelper.SelectedInstrument))
                {
                    return;
                }

                await ucPriceInput1.SetPriceOnBBOChanged();
            }
            catch (Exception exception)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(exception, nameof(_tradeHelper_OnBBOChanged));
                }
                catch (Exception) { }
            }

        }

        /// <summary>
        /// Validates in a fixed order (instrument, price, operator, price type) and stops at the
        /// first missing value, returning false with a null condition and its message. Example:
        /// best offer, greater-or-equal and 101.5 give a BBOBasedConditionModel with
        /// BBOSide.BestOffer, TargetPrice 101.5 and the instrument's exchange, symbol and site.
        /// </summary>
        public bool TryGetCondition(out ConditionModelBase condition, out string errorMessage)
        {
            errorMessage = string.Empty;
            condition = null;
            if (_changeHelper.SelectedInstrument == null)
            {
                errorMessage = "Instrument is not set";
                return false;
            }

            decimal? price = ucPriceInput1.Price;
            if (!price.HasValue)
            {
                errorMessage = "Price not set";
                return false;
            }

            if (!(ddmOperator.SelectedItem is PriceConditionOperatorHelper op))
            {
                errorMessage = "Operator not set";
                return false;
            }

            ConditionPriceType type;
            object selectedTrigger = ddmTrigger.SelectedItem;
            if (selectedTrigger is ConditionPriceType t)
            {
                type = t;
            }
            else
            {
                errorMessage = "Price type not set";
                return false;
            }

            // LastPrice builds a last-price model; every other type becomes a best bid or best
            // offer model.
            if (type == ConditionPriceType.LastPrice)
            {
                condition = new LastPriceBasedConditionModel
                {
                    Instrument = _changeHelper.SelectedInstrument,
                    LastPriceParameters = new LastPriceConditionParameters()
                    {
                        TargetPrice = price.Value,
                        PriceBasedConditionOperator = op.PriceOperator,
                        ExchangeName = _changeHelper.SelectedInstrument.ExchangeName,
                        SymbolSW = _changeHelper.SelectedInstrument.SymbolSW,
                        Site = _changeHelper.SelectedInstrument.ExchangeSite,
                    }
                };
            }
            else
            {
                // Any type other than BestBid maps to BBOSide.BestOffer.
                condition = new BBOBasedConditionModel
                {
                    Instrument = _changeHelper.SelectedInstrument,
                    BBOPriceParameters = new BBOPriceConditionParameters
                    {
                        BBOSide = type == ConditionPriceType.BestBid ? BBOSide.BestBid : BBOSide.BestOffer,
                        TargetPrice = price.Value,
                        PriceBasedConditionOperator = op.PriceOperator,
                        ExchangeName = _changeHelper.SelectedInstrument.ExchangeName,
                        SymbolSW = _changeHelper.SelectedInstrument.SymbolSW,
                        Site = _changeHelper.SelectedInstrument.ExchangeSite,
                    }
                };
            }

            return true;
        }

        /// <summary>
        /// Loads a saved price condition: the instrument and its exchange go through the change
        /// helper first, then price type, operator and price are set. Models that are not
        /// PriceOverTimeBasedConditionModel are ignored entirely; one that is neither BBO- nor
        /// last-price-based still changes the instrument but nothing else.
        /// </summary>
        public async Task SetCondition(ConditionModelBase modelBase)
        {
            try
            {
                if (!(modelBase is PriceOverTimeBasedConditionModel priceModel))
                {
                    return;
                }

                await _changeHelper.Change(
                    null, 
                    priceModel.Instrument, 
                    priceModel.Instrument.ExchangeName);

                ConditionPriceType? priceType = null;
                if(priceModel is BBOBasedConditionModel bboModel)
                {
                    priceType = bboModel.BBOPriceParameters.BBOSide == BBOSide.BestOffer ? ConditionPriceType.BestOffer : ConditionPriceType.BestBid;
                }
                else if(priceModel is LastPriceBasedConditionModel lastModel)
                {
                    priceType = ConditionPriceType.LastPrice;
                }
                if (!priceType.HasValue)
                {
                    return;
                }
                
                // The nullable value boxes as a plain ConditionPriceType, the same kind of item
                // the constructor added.
                ddmTrigger.SelectItem(priceType);

                // Any operator other than less-than-or-equal selects the greater-than-or-equal
                // entry.
                ddmOperator.SelectItem(priceModel.Parameters.PriceBasedConditionOperator == PriceBasedConditionOperators.LessThanOrEqualToTargetPrice ? 
                    _lessThan : 
                    _greaterThan);

                ucPriceInput1.Price = priceModel.Parameters.TargetPrice;

                // No duration is read from the model, so the any-crossing option is selected.
                rbtnAnyCrossing.Checked = true;
            }
            catch(Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(SetCondition));
            }
        }

        /// <summary>
        /// Dropdown item wrapping an operator; ToString gives the operator's translated text for
        /// display.
        /// </summary>
        private class PriceConditionOperatorHelper
        {
            public PriceConditionOperatorHelper(PriceBasedConditionOperators priceOperator)
            {
                PriceOperator = priceOperator;
            }

            public PriceBasedConditionOperators PriceOperator { get; }

            public override string ToString()
            {
                return PriceOperator.TranslateOperator();
            }
        }

        /// <summary>
        /// Disposes the components, then the change helper, which is nulled so a pending
        /// ChangeInstrument stops at its null check, then returns the trade helper before the base
        /// disposal. Being async void, any step after an await that does not complete at once runs
        /// later, and failures are only logged.
        /// </summary>
        protected override async void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }

                _changeHelper?.Dispose();
                _changeHelper = null;

                await ReturnHelper();
                _tradeHelper = null;

                base.Dispose(disposing);
            }
            catch(Exception e)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(e, nameof(Dispose));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Six-column table with two 20-pixel spacer columns and label and control rows of 20 and
        /// 42 pixels: exchange on the left, instrument on the right, then price type, the "is"
        /// label, operator and price input on one row, and a hidden duration panel spanning all six
        /// columns below.
        /// </summary>
        private void InitializeComponent()
        {
            this.tpnlPriceTrigger = new TableLayoutPanel();
            this.pnlDuration = new Panel();
            this.ddmCrossedTime = new swDropDownMenu();
            this.rbtnCrossingThreshold = new swRadioButton();
            this.rbtnAnyCrossing = new swRadioButton();
            this.lblExchange = new swLabel();
            this.ddmExchange = new swDropDownMenu();
            this.lblInstrument = new swLabel();
            this.btnInstrumentSelection = new Button();
            this.lblPrice = new swLabel();
            this.ddmTrigger = new swDropDownMenu();
            this.swLabel1 = new swLabel();
            this.ddmOperator = new swDropDownMenu();
            this.ucPriceInput1 = new ucPriceInput();
            this.tpnlPriceTrigger.SuspendLayout();
            this.pnlDuration.SuspendLayout();
            this.SuspendLayout();
            // 
            // tpnlPriceTrigger
            // 
            this.tpnlPriceTrigger.ColumnCount = 6;
            this.tpnlPriceTrigger.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33667F));
            this.tpnlPriceTrigger.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tpnlPriceTrigger.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.663332F));
            this.tpnlPriceTrigger.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 16.663332F));
            this.tpnlPriceTrigger.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tpnlPriceTrigger.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33667F));
            this.tpnlPriceTrigger.Controls.Add(this.pnlDuration, 0, 4);
            this.tpnlPriceTrigger.Controls.Add(this.lblExchange, 0, 0);
            this.tpnlPriceTrigger.Controls.Add(this.ddmExchange, 0, 1);
            this.tpnlPriceTrigger.Controls.Add(this.lblInstrument, 3, 0);
            this.tpnlPriceTrigger.Controls.Add(this.btnInstrumentSelection, 3, 1);
            this.tpnlPriceTrigger.Controls.Add(this.lblPrice, 0, 2);
            this.tpnlPriceTrigger.Controls.Add(this.ddmTrigger, 0, 3);
            this.tpnlPriceTrigger.Controls.Add(this.swLabel1, 1, 3);
            this.tpnlPriceTrigger.Controls.Add(this.ddmOperator, 2, 3);
            this.tpnlPriceTrigger.Controls.Add(this.ucPriceInput1, 5, 3);
            this.tpnlPriceTrigger.Dock = DockStyle.Top;
            this.tpnlPriceTrigger.Location = new System.Drawing.Point(0, 0);
            this.tpnlPriceTrigger.Name = "tpnlPriceTrigger";
            this.tpnlPriceTrigger.Padding = new Padding(20, 0, 20, 10);
            this.tpnlPriceTrigger.RowCount = 6;
            this.tpnlPriceTrigger.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tpnlPriceTrigger.RowStyles.Add(new RowStyle(SizeType.Absolute, 42F));
            this.tpnlPriceTrigger.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tpnlPriceTrigger.RowStyles.Add(new RowStyle(SizeType.Absolute, 42F));
            this.tpnlPriceTrigger.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
            this.tpnlPriceTrigger.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tpnlPriceTrigger.Size = new System.Drawing.Size(550, 170);
            this.tpnlPriceTrigger.TabIndex = 0;
            // 
            // pnlDuration
            // 
            this.tpnlPriceTrigger.SetColumnSpan(this.pnlDuration, 6);
            this.pnlDuration.Controls.Add(this.ddmCrossedTime);
            this.pnlDuration.Controls.Add(this.rbtnCrossingThreshold);
            this.pnlDuration.Controls.Add(this.rbtnAnyCrossing);
            this.pnlDuration.Dock = DockStyle.Fill;
            this.pnlDuration.Location = new System.Drawing.Point(23, 127);
            this.pnlDuration.Name = "pnlDuration";
            this.pnlDuration.Size = new System.Drawing.Size(504, 34);
            this.pnlDuration.TabIndex = 1;
            this.pnlDuration.Visible = false;
            // 
            // ddmCrossedTime
            // 
            this.ddmCrossedTime.AllowEmptyDropDownOpen = false;
            this.ddmCrossedTime.AllowSingleItemDrop = true;
            this.ddmCrossedTime.BorderStyle = swBorderStyle.None;
            this.ddmCrossedTime.DisplayMember = null;
            this.ddmCrossedTime.Dock = DockStyle.Left;
            this.ddmCrossedTime.DropDownOpen = false;
            this.ddmCrossedTime.Enabled = false;
            this.ddmCrossedTime.FlatStyle = FlatStyle.Flat;
            this.ddmCrossedTime.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ddmCrossedTime.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ddmCrossedTime.HasSubItems = false;
            this.ddmCrossedTime.HighlightSelectedItem = true;
            this.ddmCrossedTime.IsError = false;
            this.ddmCrossedTime.IsSelected = false;
            this.ddmCrossedTime.Location = new System.Drawing.Point(263, 0);
            this.ddmCrossedTime.Margin = new Padding(0);
            this.ddmCrossedTime.Name = "ddmCrossedTime";
            this.ddmCrossedTime.Renderer = null;
            this.ddmCrossedTime.SelectedItem = null;
            this.ddmCrossedTime.Size = new System.Drawing.Size(73, 34);
            this.ddmCrossedTime.StyleOption = ThemeStyleOption.StyleOptionTwo;
            this.ddmCrossedTime.TabIndex = 129;
            this.ddmCrossedTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmCrossedTime.UseVisualStyleBackColor = false;
            // 
            // rbtnCrossingThreshold
            // 
            this.rbtnCrossingThreshold.Appearance = Appearance.Button;
            this.rbtnCrossingThreshold.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            this.rbtnCrossingThreshold.Dock = DockStyle.Left;
            this.rbtnCrossingThreshold.FontBold = false;
            this.rbtnCrossingThreshold.FontSize = 9F;
            this.rbtnCrossingThreshold.Location = new System.Drawing.Point(98, 0);
            this.rbtnCrossingThreshold.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnCrossingThreshold.Name = "rbtnCrossingThreshold";
            this.rbtnCrossingThreshold.OverrideTheme = false;
            this.rbtnCrossingThreshold.Size = new System.Drawing.Size(165, 34);
            this.rbtnCrossingThreshold.TabIndex = 128;
            this.rbtnCrossingThreshold.Text = "Crossed for more than one";
            this.rbtnCrossingThreshold.UseVisualStyleBackColor = true;
            this.rbtnCrossingThreshold.CheckedChanged += new EventHandler(this.rbtnCrossingThreshold_CheckedChanged);
            // 
            // rbtnAnyCrossing
            // 
            this.rbtnAnyCrossing.Appearance = Appearance.Button;
            this.rbtnAnyCrossing.ButtonStyle = swRadioButton.RadioButtonStyle.Standard;
            this.rbtnAnyCrossing.Checked = true;
            this.rbtnAnyCrossing.Dock = DockStyle.Left;
            this.rbtnAnyCrossing.FontBold = false;
            this.rbtnAnyCrossing.FontSize = 9F;
            this.rbtnAnyCrossing.Location = new System.Drawing.Point(0, 0);
            this.rbtnAnyCrossing.MinimumSize = new System.Drawing.Size(0, 21);
            this.rbtnAnyCrossing.Name = "rbtnAnyCrossing";
            this.rbtnAnyCrossing.OverrideTheme = false;
            this.rbtnAnyCrossing.Size = new System.Drawing.Size(98, 34);
            this.rbtnAnyCrossing.TabIndex = 127;
            this.rbtnAnyCrossing.TabStop = true;
            this.rbtnAnyCrossing.Text = "Any crossing";
            this.rbtnAnyCrossing.UseVisualStyleBackColor = true;
            // 
            // lblExchange
            // 
            this.lblExchange.Dock = DockStyle.Fill;
            this.lblExchange.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblExchange.FontWeighting = swLabel.FontWeight.Bold;
            this.lblExchange.HideInPrivacyMode = false;
            this.lblExchange.LabelType = swLabel.Type.PlainText;
            this.lblExchange.Location = new System.Drawing.Point(21, 1);
            this.lblExchange.Margin = new Padding(1);
            this.lblExchange.Name = "lblExchange";
            this.lblExchange.PrivacyModeReplacementText = "***";
            this.lblExchange.Size = new System.Drawing.Size(154, 18);
            this.lblExchange.TabIndex = 114;
            this.lblExchange.Text = "Exchange";
            this.lblExchange.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblExchange.WidgetLabelFontSize = 15F;
            // 
            // ddmExchange
            // 
            this.ddmExchange.AllowEmptyDropDownOpen = false;
            this.ddmExchange.AllowSingleItemDrop = true;
            this.ddmExchange.BorderStyle = swBorderStyle.Gradient;
            this.tpnlPriceTrigger.SetColumnSpan(this.ddmExchange, 3);
            this.ddmExchange.DisplayMember = null;
            this.ddmExchange.Dock = DockStyle.Fill;
            this.ddmExchange.DropDownOpen = false;
            this.ddmExchange.FlatStyle = FlatStyle.Flat;
            this.ddmExchange.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ddmExchange.HasSubItems = false;
            this.ddmExchange.HighlightSelectedItem = true;
            this.ddmExchange.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmExchange.IsError = false;
            this.ddmExchange.IsSelected = false;
            this.ddmExchange.Location = new System.Drawing.Point(23, 23);
            this.ddmExchange.Margin = new Padding(3, 3, 13, 3);
            this.ddmExchange.Name = "ddmExchange";
            this.ddmExchange.Renderer = null;
            this.ddmExchange.SelectedItem = null;
            this.ddmExchange.Size = new System.Drawing.Size(238, 36);
            this.ddmExchange.StyleOption = ThemeStyleOption.StyleOptionFour;
            this.ddmExchange.TabIndex = 124;
            this.ddmExchange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmExchange.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.ddmExchange.UseVisualStyleBackColor = false;
            this.ddmExchange.SelectedItemChanged += new EventHandler(this.ddmExchange_SelectedItemChanged);
            // 
            // lblInstrument
            // 
            this.tpnlPriceTrigger.SetColumnSpan(this.lblInstrument, 3);
            this.lblInstrument.Dock = DockStyle.Fill;
            this.lblInstrument.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblInstrument.FontWeighting = swLabel.FontWeight.Bold;
            this.lblInstrument.HideInPrivacyMode = false;
            this.lblInstrument.LabelType = swLabel.Type.PlainText;
            this.lblInstrument.Location = new System.Drawing.Point(285, 1);
            this.lblInstrument.Margin = new Padding(11, 1, 1, 1);
            this.lblInstrument.Name = "lblInstrument";
            this.lblInstrument.PrivacyModeReplacementText = "***";
            this.lblInstrument.Size = new System.Drawing.Size(244, 18);
            this.lblInstrument.TabIndex = 115;
            this.lblInstrument.Text = "Instrument";
            this.lblInstrument.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblInstrument.WidgetLabelFontSize = 15F;
            // 
            // btnInstrumentSelection
            // 
            this.btnInstrumentSelection.BackgroundImageLayout = ImageLayout.Zoom;
            this.tpnlPriceTrigger.SetColumnSpan(this.btnInstrumentSelection, 3);
            this.btnInstrumentSelection.Dock = DockStyle.Fill;
            this.btnInstrumentSelection.FlatAppearance.BorderSize = 0;
            this.btnInstrumentSelection.FlatStyle = FlatStyle.Flat;
            this.btnInstrumentSelection.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.btnInstrumentSelection.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnInstrumentSelection.Location = new System.Drawing.Point(287, 23);
            this.btnInstrumentSelection.Margin = new Padding(13, 3, 3, 3);
            this.btnInstrumentSelection.Name = "btnInstrumentSelection";
            this.btnInstrumentSelection.Size = new System.Drawing.Size(240, 36);
            this.btnInstrumentSelection.TabIndex = 120;
            this.btnInstrumentSelection.Tag = "";
            this.btnInstrumentSelection.UseVisualStyleBackColor = true;
            this.btnInstrumentSelection.Paint += new PaintEventHandler(this.btnInstrumentSelection_Paint);
            // 
            // lblPrice
            // 
            this.lblPrice.Dock = DockStyle.Fill;
            this.lblPrice.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblPrice.FontWeighting = swLabel.FontWeight.Bold;
            this.lblPrice.HideInPrivacyMode = false;
            this.lblPrice.LabelType = swLabel.Type.PlainText;
            this.lblPrice.Location = new System.Drawing.Point(21, 63);
            this.lblPrice.Margin = new Padding(1);
            this.lblPrice.Name = "lblPrice";
            this.lblPrice.PrivacyModeReplacementText = "***";
            this.lblPrice.Size = new System.Drawing.Size(154, 18);
            this.lblPrice.TabIndex = 117;
            this.lblPrice.Text = "Price";
            this.lblPrice.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.lblPrice.WidgetLabelFontSize = 15F;
            // 
            // ddmTrigger
            // 
            this.ddmTrigger.AllowEmptyDropDownOpen = false;
            this.ddmTrigger.AllowSingleItemDrop = true;
            this.ddmTrigger.BorderStyle = swBorderStyle.Gradient;
            this.ddmTrigger.DisplayMember = null;
            this.ddmTrigger.Dock = DockStyle.Fill;
            this.ddmTrigger.DropDownOpen = false;
            this.ddmTrigger.FlatStyle = FlatStyle.Flat;
            this.ddmTrigger.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ddmTrigger.HasSubItems = false;
            this.ddmTrigger.HighlightSelectedItem = true;
            this.ddmTrigger.IsError = false;
            this.ddmTrigger.IsSelected = false;
            this.ddmTrigger.Location = new System.Drawing.Point(23, 85);
            this.ddmTrigger.Name = "ddmTrigger";
            this.ddmTrigger.Renderer = null;
            this.ddmTrigger.SelectedItem = null;
            this.ddmTrigger.Size = new System.Drawing.Size(150, 36);
            this.ddmTrigger.StyleOption = ThemeStyleOption.StyleOptionFour;
            this.ddmTrigger.TabIndex = 121;
            this.ddmTrigger.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmTrigger.UseVisualStyleBackColor = false;
            // 
            // swLabel1
            // 
            this.swLabel1.Dock = DockStyle.Fill;
            this.swLabel1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.swLabel1.FontWeighting = swLabel.FontWeight.Bold;
            this.swLabel1.HideInPrivacyMode = false;
            this.swLabel1.LabelType = swLabel.Type.PlainText;
            this.swLabel1.Location = new System.Drawing.Point(177, 83);
            this.swLabel1.Margin = new Padding(1);
            this.swLabel1.Name = "swLabel1";
            this.swLabel1.PrivacyModeReplacementText = "***";
            this.swLabel1.Size = new System.Drawing.Size(18, 40);
            this.swLabel1.TabIndex = 125;
            this.swLabel1.Text = "is";
            this.swLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.swLabel1.WidgetLabelFontSize = 15F;
            // 
            // ddmOperator
            // 
            this.ddmOperator.AllowEmptyDropDownOpen = false;
            this.ddmOperator.AllowSingleItemDrop = true;
            this.ddmOperator.BorderStyle = swBorderStyle.Gradient;
            this.tpnlPriceTrigger.SetColumnSpan(this.ddmOperator, 2);
            this.ddmOperator.DisplayMember = null;
            this.ddmOperator.Dock = DockStyle.Fill;
            this.ddmOperator.DropDownOpen = false;
            this.ddmOperator.FlatStyle = FlatStyle.Flat;
            this.ddmOperator.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ddmOperator.HasSubItems = false;
            this.ddmOperator.HighlightSelectedItem = true;
            this.ddmOperator.IsError = false;
            this.ddmOperator.IsSelected = false;
            this.ddmOperator.Location = new System.Drawing.Point(199, 85);
            this.ddmOperator.Name = "ddmSide";
            this.ddmOperator.Renderer = null;
            this.ddmOperator.SelectedItem = null;
            this.ddmOperator.Size = new System.Drawing.Size(150, 36);
            this.ddmOperator.StyleOption = ThemeStyleOption.StyleOptionFour;
            this.ddmOperator.TabIndex = 122;
            this.ddmOperator.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ddmOperator.UseVisualStyleBackColor = false;
            // 
            // ucPriceInput1
            // 
            this.ucPriceInput1.Dock = DockStyle.Fill;
            this.ucPriceInput1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucPriceInput1.HeaderText = "Limit Price";
            this.ucPriceInput1.HeaderTextVisible = false;
            this.ucPriceInput1.Location = new System.Drawing.Point(375, 85);
            this.ucPriceInput1.Name = "ucPriceInput1";
            this.ucPriceInput1.Price = new decimal(new int[] { 0, 0, 0, 0 });
            this.ucPriceInput1.Size = new System.Drawing.Size(152, 36);
            this.ucPriceInput1.TabIndex = 123;
            // 
            // ucPriceTrigger
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tpnlPriceTrigger);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "ucPriceTrigger";
            this.Size = new System.Drawing.Size(550, 170);
            this.Load += new EventHandler(this.ucPriceTrigger_Load);
            this.tpnlPriceTrigger.ResumeLayout(false);
            this.pnlDuration.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
