/*
 * Edits a limit price and a time-in-force choice for the instrument currently selected on an order
 * ticket. When a new instrument is selected, the price box is cleared, its step size is set from
 * the instrument and the time-in-force list is rebuilt. Best bid/offer updates from the trade
 * helper are pushed into the price control, and the first non-zero bid becomes the price until a
 * price counts as set. The _isPriceSet flag ties these paths together: clearing resets it, while
 * seeding the bid or typing a positive price sets it. Price edits are forwarded to the trade
 * helper and raised as PriceChanged, and UI work is marshalled onto the control's thread with
 * Invoke.
 */
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public partial class ucPriceInput : ucTicketBase, IDMASelection
    {
        private string _headerText = "Limit Price";
        public string HeaderText
        {
            get
            {
                return _headerText;
            }
            set
            {
                // The label text is only updated when this setter runs, so the label keeps its
                // designer text until HeaderText is assigned.
                _headerText = value;
                lblHeader.Text = HeaderText;
            }
        }

        private bool _headerTextVisible = true;
        public bool HeaderTextVisible
        {
            get
            {
                return _headerTextVisible;
            }
            set
            {
                // The visibility flag hides both the price header and the time-in-force header
                // together.
                _headerTextVisible = value;
                lblHeader.Visible = _headerTextVisible;
                lblDropDownHeader.Visible = _headerTextVisible;
                SetHeight();
            }
        }
        private void SetHeight()
        {
            int height = ucLimitPrice.Height;
            if (_headerTextVisible)
            {
                height += lblHeader.Height;
            }
        }
        public event EventHandler PriceChanged;
        /// <summary>
        /// Reads the text box value, which is null when the box holds no number.
        /// </summary>
        public decimal? Price
        { 
            get 
            {
                return ucLimitPrice.CurrentTextBoxValue;
            }
            set 
            {
                // A null value clears the box instead of assigning a number.
                if (!value.HasValue)
                {
                    ucLimitPrice.ClearTextBox();
                    return;
                }
                ucLimitPrice.Value = value.Value;
                ucLimitPrice.Focus();
            }
        }
        private bool _showTimeInForce = true;
        public bool ShowTimeInForce 
        {
            get
            {
                return _showTimeInForce;
            }
            set
            {
                _showTimeInForce = value;
                pnlTimeInForce.Visible = _showTimeInForce;
            }
        }
        public event EventHandler TimeInForceChanged;
        public TimeInForce TimeInForce 
        { 
            get
            {
                // When nothing is selected, or the selection is not a TimeInForce, the getter
                // returns default(TimeInForce).
                object selectedItem = ucTIF.SelectedItem;
                if (selectedItem is TimeInForce)
                {
                    TimeInForce tif = (TimeInForce)selectedItem;
                    return tif;
                }
                return default(TimeInForce);
            }
            set
            {
                ucTIF.SelectedItem = value;
                TimeInForceChanged?.Invoke(this, new EventArgs());
            } 
        }

        private TimeInForce _selectedTif;
        /// <summary>
        /// This is true once a price is seeded from the bid or a positive price is typed, and it
        /// stops later quote updates from overwriting the price. ClearTextBox resets it.
        /// </summary>
        private bool _isPriceSet = false;
        public ucPriceInput()
        {
            InitializeComponent();
            SetTheme();
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }
        private void SetTheme()
        {
            BackColor = Theming.ThemeColors.WB_BackColor;
            lblHeader.ForeColor = Theming.ThemeColors.LBL_DMAPlainText;
            lblDropDownHeader.ForeColor = Theming.ThemeColors.LBL_DMAPlainText;
            ucLimitPrice.ForeColor = Theming.ThemeColors.NVC_NumbrColor;
            ucLimitPrice.PaddingFillColour = Theming.ThemeColors.FTR_SeparatorLineColor;
            ucLimitPrice.BackColor = Theming.ThemeColors.OB_RowColor2;
            ucLimitPrice.Invalidate();
        }
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            // Exceptions are logged here so that a failure while recolouring does not propagate
            // back into the theme-change event.
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }
        public async override Task SelectNewInstrument(SWInstrument_Display selectedInstrument)
        {
            // Returns without changing anything when the base check decides no reselection is
            // needed.
            if (!MustSelectNewInstrument(selectedInstrument))
            {
                return;
            }
            _selectedInstrument = selectedInstrument;
                MethodInvoker updateUI = new MethodInvoker(() =>
                {
                    // The step is reset to 1 and the box cleared before the null check, so a null
                    // instrument still leaves a blank price. Clearing also lets the next quote
                    // seed the bid again.
                    ucLimitPrice.IncrementSize = 1;
                    ClearTextBox();
                    if (_selectedInstrument is null) return;
                    // The text form of the step is tried first; for example, "0.05" gives a step
                    // of 0.05. If that parse fails, the nullable PriceStepSize is used, falling
                    // back to 1.
                    if(decimal.TryParse(_selectedInstrument.PriceStepSizeString, out decimal priceStep))
                    {
                        ucLimitPrice.IncrementSize = priceStep;
                    }
                    else
                    {
                        ucLimitPrice.IncrementSize = _selectedInstrument.PriceStepSize.GetValueOrDefault(1);
                    }
                    SetAvailableTIF(_selectedInstrument);
                });
                if (InvokeRequired)
                {
                    Invoke(updateUI);
                }
                else
                {
                    updateUI();
                }
                
            // Runs after the UI update so an existing quote for the new instrument can seed the
            // price straight away.
            SetPriceOnBBOChanged();
        }
        public override void SetTradeHelper(MITEVEX.Engine.Exchanges.SWTradeHelper tradeHelper)
        {
            base.SetTradeHelper(tradeHelper);
            // Refreshes the bid/offer and seeded price as soon as a helper is attached.
            SetPriceOnBBOChanged();
        }

        public void ClearTextBox()
        {
            _isPriceSet = false;
            ResetNumericValueControl(ucLimitPrice);
        }
        
        public void SetPriceOnBBOChanged()
        {
            try
            {
                // Checking for disposal first avoids calling Invoke on a control that is gone.
                // ObjectDisposedException is still caught below in case disposal happens between
                // this check and Invoke.
                if (Disposing) return;
                if (IsDisposed) return;

                Action updateUI = new Action(() =>
                {
                    try
                    {
                        if (_tradeHelper is null) return;
                        if(!_tradeHelper.IsCorrectInstrument(_selectedInstrument)) return;
                        // Quotes are applied only when both sides are present.
                        if (!_tradeHelper.Ask.HasValue || !_tradeHelper.Bid.HasValue) return;
                        // The best offer and bid are always refreshed, but the price is seeded at
                        // most once until the next clear. For example, with bid 101.5 and ask 102
                        // and no price set, Value becomes 101.5; a later bid of 101.6 only updates
                        // BestBid.
                        ucLimitPrice.BestOffer = _tradeHelper.Ask.Value;
                        ucLimitPrice.BestBid = _tradeHelper.Bid.Value;
                        if (_isPriceSet) return;
                        if (_tradeHelper.Bid.Value == 0) return;   
                        ucLimitPrice.Value = _tradeHelper.Bid.Value;
                        _isPriceSet = true;
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetPriceOnBBOChanged");
                    }
                });
                    if (InvokeRequired)
                    {
                        Invoke(updateUI);
                    }
                    else
                    {
                        updateUI();
                    }
            }
            catch (ObjectDisposedException) { }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "SetPriceOnBBOChanged");
            }
        }
        private void SetAvailableTIF(SWInstrument_Display selectedInstrument)
        {
            if (selectedInstrument is null) return;
            // The current selection is kept if the new instrument supports it; otherwise SW_IOC is
            // used, and if that is also unsupported, the first supported value is chosen. For
            // example, with GTC previously selected and a new list of [IOC, FOK], IOC is selected.
            TimeInForce defaultTif = TimeInForce.SW_IOC;
            object preSelectedTif = ucTIF.SelectedItem;
            if (preSelectedTif is TimeInForce)
            {
                TimeInForce tif = (TimeInForce)preSelectedTif;
                defaultTif = tif;
            }
            
            ucTIF.SelectedItem = null;
            ucTIF.Clear();
            List<TimeInForce> supportedTIF = selectedInstrument.SupportedTimeInForce;
            foreach (TimeInForce timeInForce in supportedTIF)
            {
                ucTIF.Add(timeInForce);
            }
            if (supportedTIF.Contains(defaultTif))
            {
                ucTIF.SelectedItem = defaultTif;
            }
            else
            {
                // The instrument must list at least one time-in-force, because First() throws on
                // an empty list.
                ucTIF.SelectedItem = supportedTIF.First();
            }
            _selectedTif = (TimeInForce)ucTIF.SelectedItem;
        }
        private void UcLimitPrice_TextBoxTextChanged(object sender, EventArgs e)
        {
            try
            {
                // Only a positive price marks the price as set. An empty or zero value leaves the
                // flag unchanged.
                if (Price.HasValue)
                {
                    if (Price.Value > 0)
                    {
                        _isPriceSet = true;
                    }
                }
                // PriceChanged is raised only when a trade helper exists, after the helper's Price
                // is updated. A null price is forwarded as-is.
                if (_tradeHelper is null) return;
                _tradeHelper.Price = Price;
                PriceChanged?.Invoke(this, new EventArgs());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "UcLimitPrice_TextBoxTextChanged");
            }
        }

        private void ucTIF_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                // Relays the drop-down's selection change as this control's TimeInForceChanged
                // event.
                TimeInForceChanged?.Invoke(this, new EventArgs());
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucTIF_SelectedItemChanged");
            }
        }
    }
}
