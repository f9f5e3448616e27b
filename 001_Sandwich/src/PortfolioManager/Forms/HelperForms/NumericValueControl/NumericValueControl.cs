/*
 * Implements a WinForms numeric entry control: a text box that formats, validates and steps a
 * decimal value, with an optional currency dropdown, plus/minus step labels, an approximate
 * marker, an accept button and a pop-up price widget. Keystrokes are screened in
 * txtValue_KeyPress, every text change is reformatted through FormatValue, and values are
 * committed by TrySetValue, which checks minimum, maximum, decimal count and increment before
 * storing _value. Enter, the accept button or an executing price-widget pick run
 * ValidateAndInvokeNewValueAccepted, which raises NewValueAccepted. The step size lives in both
 * _incrementSize and _data, the latter shared with the price widget. User settings, theme changes
 * and a global mouse hook arrive through static events that Dispose detaches, and the async void
 * handlers log exceptions rather than letting them escape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.Interfaces;
using swForms = Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl
{
    public class NumericValueControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Taken from WinFormsServiceProvider in the constructor and used by most catch blocks.
        /// </summary>
        private ILogger _logger;
        /// <summary>
        /// Last value stored by TrySetValue, or 0 after the text is emptied; Value returns it and
        /// NewValueAccepted reports it.
        /// </summary>
        private decimal _value;
        private bool _isApproxomateValue;
        private bool _isDefaultQuantityUnit;
        private bool _showAcceptButton;
        private bool _showIncrementButtons;
        private bool _valueSelectionWidgetEnabled;
        private bool _allowNegativeValues;
        private HorizontalAlignment _horizontalAlignment;
        /// <summary>
        /// True while txtValue has focus; NumericValueControl_Paint reads it to pick the highlight
        /// border colour.
        /// </summary>
        private bool _textBoxEnter;

        /// <summary>
        /// Identifies this control's listener in MouseHook, so Start and Stop toggle only this
        /// control's listening as it shows, hides or is disposed.
        /// </summary>
        private Guid _mouseEventListeningId;

        /// <summary>
        /// Pop-up value picker owned by this control; its ValueChanged feeds
        /// PriceWidget_ValueChanged, and it also supplies RoundToIncrement for the step buttons.
        /// </summary>
        private PriceWidget _priceWidget;
        /// <summary>
        /// Maps currency name to currency type; its keys, in enumeration order, become the dropdown
        /// items, and the first key is the default selection.
        /// </summary>
        private Dictionary<string, MITEVEX.Models.EngineModels.CurrencyType> _currencyAndType { get; set; } = new Dictionary<string, MITEVEX.Models.EngineModels.CurrencyType>();
        /// <summary>
        /// Written only through CurrencyType, whose setter reapplies user display settings.
        /// </summary>
        private MITEVEX.Models.EngineModels.CurrencyType _currencyType;
        private MITEVEX.Models.EngineModels.NumericValueType _numericValueType;
        /// <summary>
        /// Default text box font; TextBoxFont replaces it and pushes the new font to txtValue.
        /// </summary>
        private Font _textBoxFont = new Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        /// <summary>
        /// Reaches the currency dropdown only when ButtonStyleOption is assigned; until then the
        /// dropdown keeps the StyleOptionFour set in InitializeComponent.
        /// </summary>
        private ThemeStyleOption _buttonStyleOption = ThemeStyleOption.StyleOptionTwo;

        #endregion

        #region Properties

        /// <summary>
        /// When false, TrySetValue stores any parsable number and skips the minimum, maximum,
        /// decimal and increment checks.
        /// </summary>
        public bool ValidateOnValueChange { get; set; } = true;
        public event EventHandler CurrencySelectionChanged;
        /// <summary>
        /// When true, a failed accept resets the text to MinimumValue instead of showing a warning
        /// box.
        /// </summary>
        public bool SetMinQuantityOnValidationFailed { get; set; }

        /// <summary>
        /// Declared with new, so it only switches the child controls; code holding this object as a
        /// Control or UserControl still reads and sets the base property. The getter reports
        /// txtValue's state, and Invalidate makes Paint redraw the border in DisabledGray.
        /// </summary>
        public new bool Enabled
        {
            get { return txtValue.Enabled; }
            set
            {
                txtValue.Enabled = value;
                ucCurrencyDropDown.Enabled = value;
                lblAcceptValueButton.Enabled = value;
                lblApproxomate.Enabled = value;
                lblValueWidget.Enabled = value;

                Invalidate(); // refresh the control
            }
        }
        /// <summary>
        /// Transparent is kept away from txtValue because a TextBox rejects transparent background
        /// colours; the user control itself and the backing field still take it.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color BackColor
        {
            get
            {
                return this._backColor;
            }
            set
            {
                if (value != Color.Transparent)
                {
                    this.txtValue.BackColor = value;
                }
                base.BackColor = value;
                this._backColor = value;
            }
        }
        /// <summary>
        /// Read from the current theme on every access; Value paints negative numbers in it and
        /// SetThemeColors passes it to the price widget.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color SellColour
        {
            get
            {
                return ThemeColors.PW_SellColor;
            }
        }

        /// <summary>
        /// Read from the current theme on every access; Value paints positive numbers in it and
        /// SetThemeColors passes it to the price widget.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color BuyColour
        {
            get
            {
                return ThemeColors.PW_BuyColor;
            }
        }
        /// <summary>
        /// Returned by BackColor; SetThemeColors overwrites it during construction and on each
        /// theme change.
        /// </summary>
        private Color _backColor = ThemeColors.NVC_BackColor;
        /// <summary>
        /// Border colour used by NumericValueControl_Paint when the control is enabled and no focus
        /// highlight applies.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color PaddingFillColour { get; set; } = ThemeColors.NVC_PaddingFillColor;

        /// <summary>
        /// Backing for ForeColor; the setter also pushes the colour to txtValue, but Value's sign
        /// colouring writes txtValue.ForeColor directly without touching this field.
        /// </summary>
        private Color _foreColor = ThemeColors.PlainTextGray;
        public override Color ForeColor
        {
            get
            {
                return this._foreColor;
            }
            set
            {
                this._foreColor = value;
                this.txtValue.ForeColor = value;
            }
        }
        /// <summary>
        /// Chooses the outer border drawn by NumericValueControl_Paint: Line draws a solid
        /// rectangle, Gradient uses Utils.PaintGradientBorder, and any other style draws none; the
        /// setter invalidates so the change shows at once.
        /// </summary>
        private swBorderStyle _borderStyle = swBorderStyle.Line;
        public swBorderStyle BorderStyle
        {
            get
            {
                return this._borderStyle;
            }
            set
            {
                this._borderStyle = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// With this set, the border switches to LBL_ActiveLinkColor while txtValue has focus.
        /// </summary>
        public bool HighlightOnFocus { get; set; }
        /// <summary>
        /// Stored and pushed to txtValue.TextAlign; InitializeComponent starts the text box
        /// right-aligned.
        /// </summary>
        public HorizontalAlignment TextAlignment { get => _horizontalAlignment;
            set
            {
                _horizontalAlignment = value; 
                txtValue.TextAlign = _horizontalAlignment;
            }
        }


        /// <summary>
        /// Stored and forwarded to the currency dropdown's StyleOption.
        /// </summary>
        public Theming.ThemeStyleOption ButtonStyleOption { 
            get => _buttonStyleOption; 
            set
            {
                _buttonStyleOption = value;
                ucCurrencyDropDown.StyleOption = _buttonStyleOption;

            }
        }

        /// <summary>
        /// Setting Value first colours the text by sign when IsEditData (sell colour below zero,
        /// buy colour above, number colour at zero or for CumulativePL), then commits through
        /// TrySetValue, so it is validated and formatted like typed input; a rejected value is
        /// dropped without a message and the old _value stays. Trailing zeros after the point are
        /// trimmed before the call, so 2.50 is passed as "2.5".
        /// </summary>
        public decimal Value
        {
            get { return _value; }
            set
            {
                if (IsEditData)
                {
                    if (value < 0 && NumericValueType != MITEVEX.Models.EngineModels.NumericValueType.CumulativePL)
                    {
                        txtValue.ForeColor = SellColour;
                    }
                    else if (value > 0 && NumericValueType != MITEVEX.Models.EngineModels.NumericValueType.CumulativePL)
                    {
                        txtValue.ForeColor = BuyColour;
                    }
                    else
                    {
                        txtValue.ForeColor = ThemeColors.NVC_NumbrColor;
                    }
                }


                // Without AllowNegativeValues the magnitude is committed instead, so assigning -3
                // stores 3.
                if (this.AllowNegativeValues)
                {
                    if (value.ToString().Contains(".")) TrySetValue($"{value}".TrimEnd('0'), out _);
                    else TrySetValue($"{value}", out _);
                }
                else
                {
                    if (value.ToString().Contains(".")) TrySetValue($"{Math.Abs(value)}".TrimEnd('0'), out _);
                    else TrySetValue($"{Math.Abs(value)}", out _);
                }
            }
        }

        /// <summary>
        /// Updated on every text change: null when the text is empty, the parsed number otherwise;
        /// unparsable text leaves the previous value. Unlike Value it reflects typing that has not
        /// been committed.
        /// </summary>
        public decimal? CurrentTextBoxValue { get; private set; }

        /// <summary>
        /// Toggles lblApproxomate, whose glyph is drawn from its Tag by lbl_Paint.
        /// </summary>
        public bool IsApproxomateValue
        {
            get { return _isApproxomateValue; }
            set
            {
                _isApproxomateValue = value;
                lblApproxomate.Visible = value;
            }
        }
        public bool IsDefaultQuantityUnit
        {
            get { return _isDefaultQuantityUnit; }
            set
            {
                _isDefaultQuantityUnit = value;

                // Adds 2 px of bottom padding when true and none otherwise; Refresh repaints at
                // once so the border follows the new layout.
                if (_isDefaultQuantityUnit)
                {
                    this.Padding = new Padding(0, 0, 0, 2);
                }
                else
                {
                    this.Padding = new Padding(0);
                }
                this.Refresh();
            }
        }
        /// <summary>
        /// Toggles lblAcceptValueButton, whose click runs ValidateAndInvokeNewValueAccepted.
        /// </summary>
        public bool ShowAcceptButton
        {
            get { return _showAcceptButton; }
            set
            {
                this._showAcceptButton = value;
                lblAcceptValueButton.Visible = value;
            }
        }
        /// <summary>
        /// When false, accepting 0 fails in ValidateAndInvokeNewValueAccepted; TrySetValue itself
        /// still stores 0.
        /// </summary>
        public bool AllowZeroValue { get; set; }

        /// <summary>
        /// Increment size for the numeric value
        /// </summary>
        private decimal _incrementSize = 1;
        /// <summary>
        /// Step size used for validation, formatting and the +/- buttons. The setter rebuilds _data
        /// with the new increment while keeping bid and offer, hands it to the price widget and
        /// stores _incrementSize; validation reads _incrementSize while stepping and formatting
        /// read _data.IncrementSize, so both must change together. It must be non-zero while
        /// ValidateOnValueChange is on, because ValidateIncrements divides by it.
        /// </summary>
        public decimal IncrementSize
        {
            get { return _incrementSize; }
            set
            {
                if (_data != null)
                {
                    _data = new PricingWidgetData(_data.BestBid, _data.BestOffer, value);
                    _priceWidget.PricingWidgetData = _data;
                }

                this._incrementSize = value;
            }
        }

        /// <summary>
        /// The +/- panel follows the requested value only when IsEditData, IsDefaultQuantityUnit, a
        /// CumulativePL type or a BaseCurrency currency allows it; otherwise it stays hidden,
        /// though the requested value is still stored. UpdateDisplaySettingsFromUserSettings
        /// reassigns this property from user settings whenever CurrencyType, NumericValueType or
        /// the settings change, overwriting manual assignments.
        /// </summary>
        public bool ShowIncrementButtons
        {
            get { return this._showIncrementButtons; }
            set
            {
                if (IsEditData == true)
                {
                    pnlPlusMinus.Visible = value;
                }
                else if (IsDefaultQuantityUnit || NumericValueType == MITEVEX.Models.EngineModels.NumericValueType.CumulativePL || CurrencyType == MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency)
                {
                    pnlPlusMinus.Visible = value;
                }
                else
                {
                    pnlPlusMinus.Visible = false;
                }
                this._showIncrementButtons = value;
            }
        }
        /// <summary>
        /// Width of the +/- panel; pnlPlusMinus_SizeChanged splits its height between the two
        /// labels.
        /// </summary>
        public int IncrementDecrementWidth
        {
            get
            {
                return pnlPlusMinus.Width;
            }
            set
            {
                pnlPlusMinus.Width = value;
            }
        }

        /// <summary>
        /// Inclusive lower bound for validation and the floor for the decrement button; it is also
        /// the fallback value when SetMinQuantityOnValidationFailed is set.
        /// </summary>
        public decimal MinimumValue { get; set; }
        /// <summary>
        /// Defaults to decimal.MaxValue, so no upper bound applies until one is set.
        /// </summary>
        public decimal MaximumValue { get; set; } = decimal.MaxValue;

        /// <summary>
        /// Write-only; replaces _data with a new PricingWidgetData that keeps the offer and
        /// increment, then hands it to the price widget.
        /// </summary>
        public decimal BestBid
        {
            set
            {
                _data = new PricingWidgetData(value, _data.BestOffer, _data.IncrementSize);
                _priceWidget.PricingWidgetData = _data;
            }
        }

        /// <summary>
        /// Write-only; replaces _data with a new PricingWidgetData that keeps the bid and
        /// increment, then hands it to the price widget.
        /// </summary>
        public decimal BestOffer
        {
            set
            {
                _data = new PricingWidgetData(_data.BestBid, value, _data.IncrementSize);
                _priceWidget.PricingWidgetData = _data;
            }
        }
        /// <summary>
        /// When true, the control listens to MouseHook while visible and hides itself on mouse
        /// activity outside its bounds.
        /// </summary>
        public bool HideOnMouseClickOffControl { get; set; } = true;
        /// <summary>
        /// Bid, offer and increment shared with the price widget; it starts at 0, 0 and an
        /// increment of 1, matching _incrementSize.
        /// </summary>
        private PricingWidgetData _data = new PricingWidgetData(0, 0, 1);

        public Font TextBoxFont
        {
            get { return _textBoxFont; }
            set
            {
                _textBoxFont = value;
                txtValue.Font = _textBoxFont;
            }
        }
        /// <summary>
        /// Maps to the dropdown font; the dropdown's width is measured with it only the next time
        /// ResizeCurrencyLabel runs.
        /// </summary>
        public Font CurrencyFont
        {
            get { return ucCurrencyDropDown.Font; }
            set
            {
                ucCurrencyDropDown.Font = value;

            }
        }
        /// <summary>
        /// Name last chosen through SelectNewCurrency; that method compares against it to decide
        /// whether to raise CurrencySelectionChanged.
        /// </summary>
        public string SelectedCurrency { get; set; }
        /// <summary>
        /// The setter reruns UpdateDisplaySettingsFromUserSettings, so increment button visibility
        /// is recomputed for the new type.
        /// </summary>
        public MITEVEX.Models.EngineModels.CurrencyType CurrencyType
        {
            get { return _currencyType; }
            set { _currencyType = value; UpdateDisplaySettingsFromUserSettings(); }
        }

        /// <summary>
        /// Only CumulativePL shows the value-widget label and lets hover or click open the price
        /// widget; setting it also reapplies user display settings.
        /// </summary>
        public MITEVEX.Models.EngineModels.NumericValueType NumericValueType
        {
            get { return _numericValueType; }
            set
            {
                _numericValueType = value;
                lblValueWidget.Visible = value == MITEVEX.Models.EngineModels.NumericValueType.CumulativePL;
                UpdateDisplaySettingsFromUserSettings();
            }
        }

        /// <summary>
        /// Maps to the dropdown's IsSelected flag.
        /// </summary>
        public bool HighlightCurrency
        {
            get { return ucCurrencyDropDown.IsSelected; }
            set { ucCurrencyDropDown.IsSelected = value; }
        }

        /// <summary>
        /// Passed straight through to the price widget.
        /// </summary>
        public PricingWidgetSelectAndExecuteSettings PricingWidgetSelectAndExecuteSettings
        {
            get { return _priceWidget.PricingWidgetSelectAndExecuteSettings; }
            set { _priceWidget.PricingWidgetSelectAndExecuteSettings = value; }
        }

        /// <summary>
        /// Writes the same label visibility as the NumericValueType setter, so whichever runs last
        /// decides; the constructor sets this to true.
        /// </summary>
        public bool ValueSelectionWidgetEnabled
        {
            get { return _valueSelectionWidgetEnabled; }
            set { _valueSelectionWidgetEnabled = value; lblValueWidget.Visible = _valueSelectionWidgetEnabled; }
        }

        /// <summary>
        /// Read by Value, which commits the magnitude when false, and by txtValue_KeyPress, which
        /// lets '-' through only when true.
        /// </summary>
        public bool AllowNegativeValues { get => _allowNegativeValues; set => _allowNegativeValues = value; }

        /// <summary>
        /// When true, Value colours the text by sign and the +/- panel follows ShowIncrementButtons
        /// directly.
        /// </summary>
        public bool IsEditData { get; set; } = true;

        #endregion

        /// <summary>
        /// Raised with the stored _value only after every check in
        /// ValidateAndInvokeNewValueAccepted passes.
        /// </summary>
        public event NumericValueEventHandler NewValueAccepted;
        /// <summary>
        /// Raised when Escape is pressed in the text box.
        /// </summary>
        public event EventHandler InputCanceled;
        /// <summary>
        /// Raised after a text change that leaves the box empty or parsable, after any
        /// reformatting.
        /// </summary>
        public event EventHandler TextBoxTextChanged;
        /// <summary>
        /// Raised when txtValue gains focus.
        /// </summary>
        public event EventHandler TextBoxEnter;

        #region ctor
        /// <summary>
        /// InitializeComponent runs first because every later step touches the child controls, and
        /// the price widget is created before UpdateDisplaySettingsFromUserSettings and
        /// SetThemeColors, which both call into it. Handlers are then attached to user settings,
        /// theme and MouseHook. The final SelectNewCurrency finds an empty currency map and hides
        /// the dropdown until currencies are added.
        /// </summary>
        public NumericValueControl()
        {
            InitializeComponent();

            _logger = WinFormsServiceProvider.Logger;

            _priceWidget = new PriceWidget(this);
            _priceWidget.ValueChanged += PriceWidget_ValueChanged;

            if (!DesignMode)
            {
                UpdateDisplaySettingsFromUserSettings();
            }

            txtValue.Text = "";

            swForms.UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;

            ValueSelectionWidgetEnabled = true;
            VisibleChanged += NumericValueControl_VisibleChanged;

            // Only the id is created here; NumericValueControl_VisibleChanged starts and stops the
            // listening.
            _mouseEventListeningId = MouseHook.CreateListenerId();
            MouseHook.MouseAction += MouseHook_MouseAction;

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            SetThemeColors();

            SelectNewCurrency();
        }

        /// <summary>
        /// Runs once at load, and only for CumulativePL, where the price widget is shown and hidden
        /// before any hover or click opens it.
        /// </summary>
        private async void NumericValueControl_Load(object sender, EventArgs e)
        {
            try
            {
                if(_numericValueType == MITEVEX.Models.EngineModels.NumericValueType.CumulativePL)
                {
                    _priceWidget.Show();
                    _priceWidget.Hide();
                }

            }
            catch (Exception ex)
            {
                // The inner try swallows logging failures, because an exception escaping an async
                // void handler is rethrown on the UI synchronization context.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "NumericValueControl_Load"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Reapplies theme colours to the control, the label glyphs and every price widget colour;
        /// the BackColor and ForeColor setters pass them on to txtValue, and
        /// lblIncrementDecrementBoarders recomputes the hover shading from the new BackColor.
        /// </summary>
        private void SetThemeColors()
        {
            BackColor = ThemeColors.NVC_BackColor;
            ForeColor = ThemeColors.NVC_NumbrColor;

            lblIncrement.ForeColor = ThemeColors.LBL_DMAPlainText;
            lblDecrement.ForeColor = ThemeColors.LBL_DMAPlainText;
            lblValueWidget.ForeColor = ThemeColors.LBL_DMAPlainText;
            lblApproxomate.ForeColor = ThemeColors.LBL_DMAPlainText;
            lblAcceptValueButton.ForeColor = ThemeColors.LBL_DMAPlainText;
            lblIncrementDecrementBoarders();

            _priceWidget.SellColour = SellColour;
            _priceWidget.BuyColour = BuyColour;
            _priceWidget.BackColor = ThemeColors.PW_PriceBackColor;
            _priceWidget.PrimaryRowColour = ThemeColors.PW_PrimaryRowColor;
            _priceWidget.SecondaryRowColour = ThemeColors.PW_SecondaryRowColor;
            _priceWidget.TextColour = ThemeColors.PW_TextColor;
            _priceWidget.LineBreakColour = ThemeColors.PW_LineBreakColour;
            _priceWidget.HovorColour = ThemeColors.PW_HovorColor;
            _priceWidget.HeaderForeColor = ThemeColors.PW_HeaderForeColor;
        }

        /// <summary>
        /// Runs on every theme change until Dispose detaches it.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetThemeColors();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// The settings event may arrive off the UI thread, so the refresh is marshalled with
        /// Invoke when InvokeRequired; Invoke blocks until the UI thread has run it.
        /// </summary>
        private async void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            try
            {
                MethodInvoker refreshDelegate = () =>
                {
                    UpdateDisplaySettingsFromUserSettings();
                };

                if (InvokeRequired)
                {
                    Invoke(refreshDelegate);
                    return;
                }

                refreshDelegate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "Instance_OnSettingsChanged"); } catch (Exception) { }
            }
        }
        /// <summary>
        /// Overwrites ShowIncrementButtons with the user setting and has the price widget reread
        /// its own settings; it is called from the constructor, settings changes and the
        /// CurrencyType and NumericValueType setters.
        /// </summary>
        private void UpdateDisplaySettingsFromUserSettings()
        {
            ShowIncrementButtons = swForms.UserSettings.Instance.PriceSelectorShowIncrementButtons;
            _priceWidget.UpdateFromUserSettings();
        }

        /// <summary>
        /// On each hook event, hides the control when the pointer lies outside its screen area
        /// widened by 12 px on the left and 8 px on the other three sides, unless the price widget
        /// is shown or the dropdown is open. Example: at screen (100, 50) with a 309×37 client
        /// area, the kept region is x 88 to 416 and y 42 to 94.
        /// </summary>
        private async void MouseHook_MouseAction(object sender, EventArgs e)
        {
            try
            {
                // The static hook can still fire after disposal or with auto-hide off, so both
                // cases return before any coordinates are read.
                if (IsDisposed || HideOnMouseClickOffControl == false)
                {
                    return;
                }

                Rectangle controlRect = new Rectangle(
                    PointToScreen(Point.Empty).X - 12,
                    PointToScreen(Point.Empty).Y - 8,
                    ClientRectangle.Width + 20,
                    ClientRectangle.Height + 16);

                Point mousePositoin = Control.MousePosition;

                if (!controlRect.Contains(mousePositoin) && !_priceWidget.Visible
                    && !ucCurrencyDropDown.DropDownOpen)
                {
                    // hide itself
                    Visible = false;
                }
            }
            catch (Exception ex)
            {
                try { await _logger.Error_UI(ex, "MouseHook_MouseAction"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Showing focuses the text box with the caret at the end. Hiding clears the text, which
        /// runs txtValue_TextChanged and zeroes _value when text was present, and closes the price
        /// widget. The mouse hook listens only while the control is visible with auto-hide on.
        /// </summary>
        private async void NumericValueControl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (Visible)
                {
                    txtValue.Focus();
                    txtValue.SelectionStart = txtValue.Text.Length;
                    txtValue.SelectionLength = 0;
                }
                else
                {
                    txtValue.Text = "";
                    _priceWidget.Hide();
                }
                if (Visible && HideOnMouseClickOffControl)
                {
                    MouseHook.Start(_mouseEventListeningId);
                }
                else
                {
                    MouseHook.Stop(_mouseEventListeningId);
                }
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "NumericValueControl_VisibleChanged"); } catch (Exception) { } }
        }

        /// <summary>
        /// When text was present, clearing it runs txtValue_TextChanged, which sets _value to 0 and
        /// CurrentTextBoxValue to null without validation.
        /// </summary>
        public void ClearTextBox()
        {
            txtValue.Clear();
        }

        /// <summary>
        /// A name already in the map keeps its first type. The dropdown is rebuilt from the map,
        /// and SelectNewCurrency() then selects the first key, so an add can move the selection and
        /// raise CurrencySelectionChanged.
        /// </summary>
        public void AddCurrencyAndTypeToDictionary(string currency, MITEVEX.Models.EngineModels.CurrencyType type)
        {
            if (!_currencyAndType.ContainsKey(currency))
            {
                _currencyAndType.Add(currency, type);
            }

            ucCurrencyDropDown.Clear();

            foreach (var item in _currencyAndType)
            {
                ucCurrencyDropDown.Add(item.Key);
            }

            SelectNewCurrency();
        }

        /// <summary>
        /// Returns the mapped type, or BaseCurrency with false when the name is absent.
        /// </summary>
        public bool ContainsCurrency(string currency, out MITEVEX.Models.EngineModels.CurrencyType type)
        {
            if (_currencyAndType.TryGetValue(currency, out type))
            {
                return true;
            }
            else
            {
                type = MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency;
                return false;
            }
        }

        /// <summary>
        /// Removing an unknown name changes nothing in the map; the dropdown is still rebuilt, and
        /// then the first remaining key is selected, or the dropdown is hidden when none remain.
        /// </summary>
        public void RemoveCurrencyAndTypeFromDictionary(string currency)
        {
            if (_currencyAndType.ContainsKey(currency))
            {
                _currencyAndType.Remove(currency);
            }

            ucCurrencyDropDown.Clear();

            foreach (var item in _currencyAndType)
            {
                ucCurrencyDropDown.Add(item.Key);
            }

            SelectNewCurrency();
        }

        /// <summary>
        /// Empties the map and hides the dropdown; the dropdown's items, SelectedCurrency and
        /// CurrencyType keep their old values.
        /// </summary>
        public void ClearCurrencyAndTypeDictionary()
        {
            _currencyAndType.Clear();
            SelectNewCurrency();
        }

        /// <summary>
        /// Performs the same steps as ClearCurrencyAndTypeDictionary.
        /// </summary>
        public void ClearCurrenyList()
        {
            _currencyAndType.Clear();
            SelectNewCurrency();
        }

        /// <summary>
        ///  Selects a new currency type. If no currency name is given, the first one is used
        /// </summary>
        /// <param name="selectedCurrency"></param>
        public void SelectNewCurrency(string selectedCurrency = null)
        {

            // An empty map hides the dropdown and leaves SelectedCurrency and CurrencyType
            // unchanged.
            if (_currencyAndType.Count == 0)
            {
                ucCurrencyDropDown.Visible = false;
                return;
            }

            string currencyName;

            if (string.IsNullOrWhiteSpace(selectedCurrency))
            {
                currencyName = _currencyAndType.First().Key.ToString();
            }
            else
            {
                currencyName = selectedCurrency;
            }

            // A name that is not in the map is ignored entirely, including for visibility and
            // sizing.
            if (!_currencyAndType.ContainsKey(currencyName))
            {
                return;
            }

            // If assigning SelectedItem raises SelectedItemChanged, the handler calls back into
            // this method, and this inequality makes the nested call skip the assignment instead
            // of looping.
            if (ucCurrencyDropDown.SelectedItem?.ToString() != currencyName)
            {
                ucCurrencyDropDown.SelectedItem = currencyName;
            }
            ResizeCurrencyLabel();
            ucCurrencyDropDown.Visible = true;

            var currentType = _currencyAndType[currencyName];

            // The event fires only when the name or its type actually changes; assigning
            // CurrencyType also reapplies user display settings.
            if (SelectedCurrency != currencyName || currentType != CurrencyType)
            {
                SelectedCurrency = currencyName;
                CurrencyType = currentType;
                CurrencySelectionChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Places the caret at the end without selecting any text.
        /// </summary>
        public void SetTextboxFocus()
        {
            txtValue.Focus();
            txtValue.SelectionStart = txtValue.Text.Length;
        }

        public void SelectAllText()
        {
            txtValue.Focus();
            txtValue.SelectAll();
        }

        /// <summary>
        /// Sizes the dropdown to its selected text plus 6 px, plus 20 px when more than one
        /// currency exists or 4 px otherwise. Example: text measuring 30 px gives 56 px with two
        /// currencies and 40 px with one.
        /// </summary>
        private void ResizeCurrencyLabel()
        {
            int extraLen = _currencyAndType.Count > 1 ? 20 : 20 - 16;
            Size size = TextRenderer.MeasureText(ucCurrencyDropDown.SelectedItem?.ToString() ?? "", ucCurrencyDropDown.Font);
            ucCurrencyDropDown.Width = extraLen + size.Width + 6;
        }
        #endregion

        #region Private Func
        // if we update the value of the priceWidget itself, we should make sure the new value is being used in 
        // here and it is set to the textbox. This function is the one that assigns the parsed value to _value parameter
        private async Task PriceWidget_ValueChanged(object source, NumericValueEventArgs e)
        {
            try
            {
                // The widget's value goes through TrySetValue so it is validated and formatted
                // like typed input; a rejected value resets the text to the stored _value.
                TrySetValue(e.GetValue().ToString(), out _);
                // The accept path runs only when the widget asks to execute; otherwise the picked
                // value just stays in the text box.
                if (e.ExecuteWithNewValue)
                {
                    ValidateAndInvokeNewValueAccepted();
                }
            }
            catch (Exception ex)
            {
                await _logger.Error_UI(ex, "PriceWidget_ValueChanged");
            }
        }

        /// <summary>
        /// For CumulativePL only, hover opens the price widget anchored at the left edge of the
        /// value-widget label and halfway down pnlValueInner, and passes the +/- panel's screen
        /// rectangle.
        /// </summary>
        private async void lblValueWidget_MouseHover(object sender, EventArgs e)
        {
            try
            {
                if (Enabled == false)
                {
                    return;
                }
                if (NumericValueType == MITEVEX.Models.EngineModels.NumericValueType.CumulativePL)
                {
                    Point screenPointInner = pnlValueInner.PointToScreen(Point.Empty);
                    _priceWidget.Owner = ParentForm;
                    _priceWidget.Show(
                        new Rectangle(pnlPlusMinus.PointToScreen(Point.Empty).X, pnlPlusMinus.PointToScreen(Point.Empty).Y, pnlPlusMinus.Width, pnlPlusMinus.Height),
                        new Point(screenPointInner.X + pnlValueInner.Width - lblValueWidget.Width, screenPointInner.Y + pnlValueInner.Height / 2));
                }
            }
            catch (Exception ex)
            {
                try { await _logger.Error_UI(ex, "lblValueWidget_MouseHover"); } catch (Exception) { }
            }
        }
        /// <summary>
        /// Opens the price widget like the hover handler, but passes the +/- panel's client
        /// rectangle rather than its screen rectangle.
        /// </summary>
        private async void lblValueWidget_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (Enabled == false)
                {
                    return;
                }
                if (NumericValueType == MITEVEX.Models.EngineModels.NumericValueType.CumulativePL)
                {
                    Point screenPointInner = pnlValueInner.PointToScreen(Point.Empty);
                    _priceWidget.Owner = ParentForm;
                    _priceWidget.Show(
                        pnlPlusMinus.ClientRectangle,
                        new Point(screenPointInner.X + pnlValueInner.Width - lblValueWidget.Width, screenPointInner.Y + pnlValueInner.Height / 2));
                }
            }
            catch (Exception ex)
            {
                try { await _logger.Error_UI(ex, "lblValueWidget_MouseClick"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Ignored while disabled; otherwise it runs the same accept path as Enter.
        /// </summary>
        private async void lblAcceptValueButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (Enabled == false)
                {
                    return;
                }
                ValidateAndInvokeNewValueAccepted();
            }
            catch (Exception ex)
            {
                try { await _logger.Error_UI(ex, "lblAcceptValueButton_Click"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Three checks run in order: the text must pass TrySetValue, zero must be allowed, and the
        /// reparsed text must equal the stored _value. Each failure either resets the text to
        /// MinimumValue, when SetMinQuantityOnValidationFailed is set, or shows a warning, and then
        /// returns without raising NewValueAccepted.
        /// </summary>
        private void ValidateAndInvokeNewValueAccepted()
        {
            if (!TrySetValue(txtValue.Text, out string errorMessage))
            {
                if (SetMinQuantityOnValidationFailed)
                {
                    TrySetValue(MinimumValue.ToString(), out _);
                }
                else
                {
                    swMessageBox.Show("There is an error with the number you entered:\n" + errorMessage, "Value validation error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }

            // decimal.Parse accepts the group separators that FormatValue inserts, so formatted
            // text such as "1,234.50" parses under the current culture.
            var newValue = decimal.Parse(txtValue.Text);
            if (!AllowZeroValue && newValue == 0)
            {
                if (SetMinQuantityOnValidationFailed)
                {
                    TrySetValue(MinimumValue.ToString(), out _);
                }
                else
                {
                    swMessageBox.Show("You cannot use a value of 0", "Value validation error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }

            // After a successful TrySetValue, _value was just taken from this text, so this
            // compares the formatted text's number with what was stored.
            if (newValue != _value)
            {
                if (SetMinQuantityOnValidationFailed)
                {
                    TrySetValue(MinimumValue.ToString(), out _);
                }
                else
                {
                    swMessageBox.Show("Current value is invalid", "Value validation error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return;
            }

            var args = new NumericValueEventArgs(_value, true);
            NewValueAccepted?.Invoke(this, args);
        }

        /// <summary>
        /// Runs on every text change, programmatic ones included. Empty text zeroes _value without
        /// validation, and unparsable text is left alone. Otherwise the parsed number is recorded
        /// and the text is reformatted with its own decimal count.
        /// </summary>
        private async void txtValue_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (txtValue.TextLength == 0)
                {
                    _value = 0;
                    CurrentTextBoxValue = null;
                    this.TextBoxTextChanged?.Invoke(this, e);
                    return;
                }

                if (!decimal.TryParse(txtValue.Text, out decimal decimalValue))
                {
                    return;
                }

                // Keeping the typed number of decimals stops formatting from dropping digits
                // during entry: "1.50" keeps two places and stays "1.50" rather than becoming
                // "1.5".
                int fullDecimals = GetFullDecimalLength(decimalValue);
                CurrentTextBoxValue = decimalValue;

                // using the full decimal size, so we do not skip decimal increments
                FormatValue(txtValue.Text, fullDecimals);

                this.TextBoxTextChanged?.Invoke(this, e);
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "txtValue_TextChanged"); } catch (Exception) { } }
        }

        /// <summary>
        /// Strips commas and spaces, parses, runs the four checks when ValidateOnValueChange is
        /// set, then stores _value and formats the text with as many decimals as the increment has.
        /// On a parse or check failure, the text is reset to the stored value, the caret is
        /// restored, and an error message and false are returned.
        /// </summary>
        private bool TrySetValue(string strValue, out string errorMessage)
        {
            strValue = strValue.Replace(",", "").Replace(" ", "");
            errorMessage = "";

            // The caret position and its distance from the end are captured before any change, so
            // the caret can be restored relative to the end after formatting changes the text
            // length.
            int selectionStart = txtValue.SelectionStart;
            int cursorToEnd = txtValue.TextLength - txtValue.SelectionStart;

            // Blank input stores 0 through a nested call, which is subject to the same checks,
            // then empties the text and reports failure with no message.
            if (string.IsNullOrWhiteSpace(strValue))
            {
                TrySetValue("0", out _);
                txtValue.Text = "";
                return false;
            }

            if (!decimal.TryParse(strValue, out var newValue))
            {
                txtValue.Text = _value.ToString();
                txtValue.SelectionStart = selectionStart;
                errorMessage = "Could not parse value " + strValue + " to decimal";
                return false;
            }

            if (ValidateOnValueChange)
            {
                if (!ValidateMinValue(newValue))
                {
                    txtValue.Text = _value.ToString();
                    txtValue.SelectionStart = selectionStart;
                    errorMessage = $"{newValue} violates the minimum value constraint";
                    return false;
                }
                if (!ValidateMaxValue(newValue))
                {
                    txtValue.Text = _value.ToString();
                    txtValue.SelectionStart = selectionStart;
                    errorMessage = $"{newValue} violates the maximum value constraint";
                    return false;
                }
                if (!ValidateDecimals(newValue))
                {
                    txtValue.Text = _value.ToString();
                    txtValue.SelectionStart = selectionStart;
                    errorMessage = $"{newValue} violates the number of decimals constraint";
                    return false;
                }
                if (!ValidateIncrements(newValue))
                {
                    txtValue.Text = _value.ToString();
                    txtValue.SelectionStart = selectionStart;
                    errorMessage = $"{newValue} violates the increment constraint. Cannot divide {newValue} by {_data.IncrementSize}.";
                    return false;
                }
            }

            // The value is stored before formatting, because the Text assignment inside
            // FormatValue re-enters txtValue_TextChanged.
            _value = newValue;

            // Example: an increment of 0.25 has two decimals, so a stored 3 is shown as "3.00".
            int decimals = GetFullDecimalLength(_data.IncrementSize);
            FormatValue(_value.ToString(), decimals);
            // must be set after the format value, as this method will change the selection start >_>


            if (selectionStart == 0)
            {
                // A caret at the very start stays there.
                txtValue.SelectionStart = 0;
            }
            else
            {
                // Otherwise the caret keeps its distance from the end: in "1234" with the caret
                // after "12" (two from the end), the result "1,234" puts it at 5 - 2 = 3, still
                // between the 2 and the 3.
                if (txtValue.TextLength - cursorToEnd > 0)
                {
                    txtValue.SelectionStart = txtValue.TextLength - cursorToEnd;
                }
                else
                {
                    txtValue.SelectionStart = txtValue.TextLength - 1;
                }
            }

            return true;
        }
        /// <summary>
        /// Inclusive: a value equal to MinimumValue passes.
        /// </summary>
        private bool ValidateMinValue(decimal newValue)
        {
            return newValue >= MinimumValue;
        }
        /// <summary>
        /// Inclusive: a value equal to MaximumValue passes.
        /// </summary>
        private bool ValidateMaxValue(decimal newValue)
        {
            return newValue <= MaximumValue;
        }
        /// <summary>
        /// Compares the counts that NumberUtils.GetDecimals reports for the value and for
        /// _incrementSize, rejecting a value with more than the increment.
        /// </summary>
        private bool ValidateDecimals(decimal newValue)
        {
            return NumberUtils.GetDecimals(newValue) <= NumberUtils.GetDecimals(_incrementSize);
        }
        /// <summary>
        /// The value must be an exact multiple of the increment: with 0.25, 1.50 leaves remainder 0
        /// and passes, while 1.30 leaves 0.05 and fails; negative multiples pass too.
        /// </summary>
        private bool ValidateIncrements(decimal newValue)
        {
            return newValue % _incrementSize == 0;
        }

        /// <summary>
        /// Rewrites the text as a grouped number with the given decimals using the "N" format, so
        /// 1234.5 with 2 decimals becomes "1,234.50" under an English culture. txtValue.Tag set to
        /// true serves as a reentrancy flag: the Text assignment raises TextChanged, and the nested
        /// FormatValue call sees the flag and returns.
        /// </summary>
        private void FormatValue(string text, int decimals)
        {
            if (text.Length == 0)
            {
                return;
            }

            var tagValueObj = txtValue.Tag;
            if (tagValueObj is bool)
            {
                bool skipFormat = (bool)tagValueObj;
                if (skipFormat == true)
                {
                    // note the format was applied programatically so EXIT!!
                    return;
                }
            }

            // Text ending in '.' is left alone so the user can type "10." before the fraction
            // digits; formatting it with no decimals would remove the point.
            if (text.Last() == '.')
            {
                return; // allow user to enter '.'
            }

            txtValue.Tag = true;

            if (decimal.TryParse(text.Replace(",", "").Replace(" ", ""), out var decimalValue))
            {
                // The caret is shifted by the change in length so that separators inserted before
                // it don't leave it behind: typing up to "1234" with the caret at 4 yields "1,234"
                // with the caret at 5.
                int newCarrot = txtValue.SelectionStart; // re set Carrot, required in case user has written "10." before, this avoids the carrot from being pushed to the end
                int oldTextLength = text.Length;

                var newText = decimalValue.ToString($"N{decimals}");
                var sameText = txtValue.Text == newText;
                txtValue.Text = newText;
                // Calls the handler directly so CurrentTextBoxValue and TextBoxTextChanged are
                // still updated when the assignment leaves the text unchanged; with Tag still
                // true, the handler's own FormatValue call returns at once.
                if (sameText)
                {
                    txtValue_TextChanged(txtValue, EventArgs.Empty);
                }
                // Math.Max keeps the caret at zero or above when the text shrinks by more than the
                // caret position.
                newCarrot = Math.Max(0, newCarrot + (newText.Length - oldTextLength));
                txtValue.SelectionStart = newCarrot;
            }

            // Clearing the flag lets the next edit be formatted again.
            txtValue.Tag = null;
        }

        /// <summary>
        /// Counts the characters after '.' in the value's string form, trailing zeros included:
        /// 1.50 gives 2 and 10 gives 0; a string with no '.' gives 0.
        /// </summary>
        private int GetFullDecimalLength(decimal value)
        {
            string[] parts = value.ToString().Split('.');
            if (parts.Length == 1)
            {
                return 0;
            }
            return parts[1].Length;
        }

        private async void pnlValueTextBoxHolder_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Keeps the text box 5 px narrower than its holder and centred vertically: a 37 px holder
        /// and a 16 px box give Top = 10.
        /// </summary>
        private async void pnlValueTextBoxHolder_Resize(object sender, EventArgs e)
        {
            try
            {
                txtValue.Width = pnlValueTextBoxHolder.Width - 5;
                txtValue.Top = (pnlValueTextBoxHolder.Height - txtValue.Height) / 2;
            }
            catch (Exception ex)
            {
                try { await _logger.Error_UI(ex, "pnlValueTextBoxHolder_Resize"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Each label gets half the panel height by integer division: 37 px gives 18 px each,
        /// leaving 1 px.
        /// </summary>
        private async void pnlPlusMinus_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                lblIncrement.Height = pnlPlusMinus.Height / 2;
                lblDecrement.Height = pnlPlusMinus.Height / 2;
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error_UI(ex, "pnlPlusMinus_SizeChanged");
                } catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Focus moves to the text box before stepping, so typing continues there after a click on
        /// the + label.
        /// </summary>
        private async void lblIncrement_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {

                if (Enabled == false)
                {
                    return;
                }
                txtValue.Focus();

                IncrementValue();
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "lblIncrement_MouseDown"); } catch (Exception) { } }
        }

        /// <summary>
        /// When the text parses, it is first snapped with the price widget's RoundToIncrement and
        /// stored, then one increment is added to _value and committed. If the snapped value is
        /// already at or above MaximumValue, nothing changes. Empty or unparsable text skips the
        /// snapping, so the step starts from the current _value.
        /// </summary>
        private void IncrementValue()
        {
            // round to fix error where entering 0.32 + gives 0.33 with an incremental size of 0.25
            if (decimal.TryParse(txtValue.Text, out var val))
            {
                val = _priceWidget.RoundToIncrement(val, _data.IncrementSize);
                if (val < MaximumValue)
                {
                    TrySetValue(val.ToString(), out _);
                }
                else
                {
                    return;
                }
            }
            // Trailing zeros are trimmed for fractional increments, so 1.25 + 0.25 gives "1.50",
            // which is passed as "1.5". With validation on, a step past MaximumValue fails and
            // restores the previous text.
            if (_data.IncrementSize.ToString().Contains(".")) TrySetValue($"{_value + _data.IncrementSize}".TrimEnd('0'), out _);
            else TrySetValue($"{_value + _data.IncrementSize}", out _);
        }

        /// <summary>
        /// Ignored while disabled; otherwise it focuses the text box and steps down.
        /// </summary>
        private async void lblDecrement_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (Enabled == false)
                {
                    return;
                }
                txtValue.Focus();
                DecrementValue();
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "lblDecrement_MouseDown"); } catch (Exception) { } }
        }

        /// <summary>
        /// Mirrors IncrementValue: the snapped value is stored only while it is above MinimumValue,
        /// and then one increment is subtracted and committed through TrySetValue.
        /// </summary>
        private void DecrementValue()
        {
            // round to fix error where entering 0.32 + gives 0.33 with an incremental size of 0.25
            if (decimal.TryParse(txtValue.Text, out var val))
            {
                val = _priceWidget.RoundToIncrement(val, _data.IncrementSize);
                if (val > MinimumValue)
                {
                    TrySetValue(val.ToString(), out _);
                }
                else
                {
                    return;
                }
            }
            if (_data.IncrementSize.ToString().Contains(".")) TrySetValue($"{_value - _data.IncrementSize}".TrimEnd('0'), out _);
            else TrySetValue($"{_value - _data.IncrementSize}", out _);
        }

        /// <summary>
        /// Handles Ctrl+C, Ctrl+X and Ctrl+V itself and accepts on Enter. For other keys it builds
        /// the text the keystroke would produce and swallows the key (e.Handled) when that text
        /// would not parse or would have more decimals than the increment. Keys left unhandled are
        /// inserted by the TextBox as usual.
        /// </summary>
        private async void txtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    //add copy past func
                    if (e.KeyChar == 3 && ModifierKeys == Keys.Control) // ctrl + c = Copy
                    {
                        // With nothing selected, copy and cut act on the whole text.
                        if (textBox.SelectedText == "") textBox.SelectAll();
                        Clipboard.SetText(textBox.SelectedText);
                        e.Handled = true;
                        return;
                    }

                    if (e.KeyChar == 24 && ModifierKeys == Keys.Control) // ctr + x = cut ( copy + sel + delete)
                    {
                        if (textBox.SelectedText == "") textBox.SelectAll();
                        Clipboard.SetText(textBox.SelectedText);
                        textBox.SelectedText = "";
                        e.Handled = true;
                        return;
                    }
                    if (e.KeyChar == 22 && ModifierKeys == Keys.Control) // ctrl + v
                    {
                        // Pasted text must parse as a decimal and is then assigned through Value,
                        // which validates and formats it; other clipboard content is dropped, and
                        // the key is always handled so this keystroke itself inserts nothing.
                        if (Clipboard.ContainsText() && decimal.TryParse(Clipboard.GetText(), out var val))
                        {
                            Value = val;
                        }
                        e.Handled = true;
                        return;
                    }

                    // Enter is swallowed and runs the same accept path as the accept button.
                    if (e.KeyChar == (char)13)
                    {
                        e.Handled = true;
                        ValidateAndInvokeNewValueAccepted();
                        return;
                    }

                    // The prospective text starts with the selection removed, because the typed
                    // character would replace it.
                    string text = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength); // remove selected text

                    // A lone '.' becomes "0." with the caret after it.
                    if (e.KeyChar == '.' && string.IsNullOrEmpty(text))
                    {
                        // incase '.' is pressed without any number infront, we set the text to 0.
                        e.Handled = true; // always handle the key event
                        textBox.Text = "0.";
                        textBox.SelectionStart = 2;
                        return;
                    }
                    // A minus sign passes through to the TextBox only at position 0, when
                    // negatives are allowed and the text isn't already negative; otherwise it is
                    // swallowed.
                    if (e.KeyChar == '-')
                    {
                        if (_allowNegativeValues == true && textBox.SelectionStart == 0 && !text.StartsWith("-"))
                        {
                            text = $"-{text}";
                            return;
                        }
                        e.Handled = true;
                        return;
                    }
                    if (e.KeyChar == 8)//backspace
                    {
                        if (textBox.SelectionStart > 0 && textBox.SelectionLength == 0)
                        {
                            text = text.Remove(textBox.SelectionStart - 1);
                        }
                    }
                    else if (e.KeyChar == '.')
                    {
                        text = text.Insert(textBox.SelectionStart, e.KeyChar.ToString());
                    }
                    else
                    {
                        // Any other non-digit, letters included, is swallowed.
                        if (char.IsDigit(e.KeyChar) == false)
                        {
                            e.Handled = true;
                            return;
                        }
                        text = text.Insert(textBox.SelectionStart, e.KeyChar.ToString());
                    }

                    // A blank prospective text lets the key through without further checks.
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        return;
                    }

                    // check if valid
                    if (!decimal.TryParse(text, out var value))
                    {
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        // Because this is differet after we want to make sure we set the correct and wanted value
                        if (GetFullDecimalLength(value) > GetFullDecimalLength(_data.IncrementSize))
                        {
                            // Example: with an increment of 0.25, typing a third decimal into
                            // "1.25" gives 1.255, which is rejected here.
                            e.Handled = true;
                            return;
                        }
                    }

                }
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "txtValue_KeyPress"); } catch (Exception) { } }
        }

        /// <summary>
        /// Handles Delete positioning, Ctrl+A, the arrow keys as step buttons and Escape as cancel;
        /// key values 46, 38, 40 and 27 are Delete, Up, Down and Escape.
        /// </summary>
        private async void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    if (e.KeyValue == 46)  //delete
                    {
                        // At the end of the text, Delete is left to the TextBox with no caret
                        // adjustment.
                        if (textBox.Text.Length == textBox.SelectionStart) // it is at the end of the string
                        {
                            // this is required, as Delete can skip the decimal-point, and then the range-length will get ruined
                            return;
                        }

                        // Deleting a separator or space alone would just be restored by
                        // FormatValue, so the caret steps over it and the digit after it is
                        // deleted instead.
                        if (textBox.SelectionStart > 0)
                        {
                            if (textBox.Text[textBox.SelectionStart] == ',' || char.IsWhiteSpace(textBox.Text[textBox.SelectionStart]) == true)
                            {
                                // skip forward, to avoid FormatValue skipping the number, when doing a two-step delete input over these element
                                // for whitespace or comma
                                textBox.SelectionStart++;
                            }
                        }
                    }
                    if (ModifierKeys == Keys.Control && e.KeyCode == Keys.A)    //handel CTRL+A for txtBox.
                    {
                        textBox.SelectAll();
                        textBox.Focus();
                        e.Handled = true;
                    }
                    if (e.KeyValue == 38) //up arrow
                    {
                        IncrementValue();
                        e.Handled = true;
                    }
                    if (e.KeyValue == 40) // down arrow
                    {
                        DecrementValue();
                        e.Handled = true;
                    }
                    if (e.KeyValue == 27) // esc
                    {
                        InputCanceled?.Invoke(this, new EventArgs());
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                try { await _logger.Error_UI(ex, "txtValue_KeyDown"); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Recomputes the hover shading of both step labels when the pointer leaves either one.
        /// </summary>
        private async void lblIncrementDecrement_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                lblIncrementDecrementBoarders();
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "lblIncrementDecrement_MouseLeave"); } catch (Exception) { } }
        }

        /// <summary>
        /// Recomputes the hover shading of both step labels as the pointer moves over either one.
        /// </summary>
        private async void lblIncrementDecrement_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                lblIncrementDecrementBoarders();
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "lblIncrementDecrement_MouseMove"); } catch (Exception) { } }
        }


        /// <summary>
        /// Shades a step label when the pointer is inside it, inset 2 px on each side, using
        /// BackColor shifted by 20 in the dark theme and by -10 otherwise; a label without the
        /// pointer gets ThemeColors.Empty. While disabled it returns early and leaves the last
        /// shading.
        /// </summary>
        private void lblIncrementDecrementBoarders()
        {
            if (Enabled == false)
            {
                return;
            }

            Point currentPoint = Control.MousePosition;

            Point screenPoint = lblIncrement.PointToScreen(Point.Empty);

            Rectangle rect = new Rectangle(
                screenPoint.X + 2,
                screenPoint.Y + 2,
                lblIncrement.Width - 4,
                lblIncrement.Height - 4);

            int shiftValue = swForms.UserSettings.Instance.SelectedTheme == Sandwich.Theming.Theme.Dark ? 20 : -10;
            if (rect.Contains(currentPoint))
            {
                lblIncrement.BackColor = ThemeColors.ShiftColor(BackColor, shiftValue);
            }
            else
            {
                lblIncrement.BackColor = ThemeColors.Empty;
            }

            screenPoint = lblDecrement.PointToScreen(Point.Empty);

            rect = new Rectangle(
                screenPoint.X + 2,
                screenPoint.Y + 2,
                lblDecrement.Width - 4,
                lblDecrement.Height - 4);

            if (rect.Contains(currentPoint))
            {
                lblDecrement.BackColor = ThemeColors.ShiftColor(BackColor, shiftValue);
            }
            else
            {
                lblDecrement.BackColor = ThemeColors.Empty;
            }
        }

        /// <summary>
        /// Border colour is picked in priority order: DisabledGray when disabled, otherwise
        /// LBL_ActiveLinkColor while focused with HighlightOnFocus, otherwise PaddingFillColour.
        /// </summary>
        private async void NumericValueControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                var color = HighlightOnFocus && _textBoxEnter ? ThemeColors.LBL_ActiveLinkColor : PaddingFillColour;

                if (!Enabled)
                {
                    color = ThemeColors.DisabledGray;
                }

                if (_borderStyle == swBorderStyle.Line)
                {
                    ControlPaint.DrawBorder(e.Graphics, ClientRectangle, color, ButtonBorderStyle.Solid);
                }
                else if (_borderStyle == swBorderStyle.Gradient)
                {
                    swForms.Utils.PaintGradientBorder(sender, e, color);
                }
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "NumericValueControl_Paint"); } catch (Exception) { } }
        }

        /// <summary>
        /// Every dropdown pick is routed to SelectNewCurrency, which updates SelectedCurrency and
        /// CurrencyType and raises CurrencySelectionChanged when either changes.
        /// </summary>
        private async void ucCurrencyDropDown_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                SelectNewCurrency(ucCurrencyDropDown.SelectedItem.ToString());
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "ucCurrencyDropDown_SelectedItemChanged"); } catch (Exception) { } }
        }

        /// <summary>
        /// Sets the focus flag used by the highlighted border; Invalidate repaints it.
        /// </summary>
        private async void txtValue_Enter(object sender, EventArgs e)
        {
            try
            {
                _textBoxEnter = true;
                TextBoxEnter?.Invoke(this, e);
                this.Invalidate();
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "txtValue_Enter"); } catch (Exception) { } }
        }

        /// <summary>
        /// Clears the focus flag and repaints, so the border returns to its normal colour.
        /// </summary>
        private async void txtValue_Leave(object sender, EventArgs e)
        {
            try
            {
                _textBoxEnter = false;
                this.Invalidate();
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "txtValue_Leave"); } catch (Exception) { } }
        }

        /// <summary>
        /// These labels draw the string in their Tag rather than Text, left-aligned and vertically
        /// centred without padding; a label whose Tag isn't a string draws nothing extra.
        /// </summary>
        private async void lbl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (!(sender is Label label))
                {
                    return;
                }

                if (!(label.Tag is string text))
                {
                    return;
                }

                Rectangle newSize = new Rectangle(0, 0, label.Width - 1, label.Height - 1);

                TextRenderer.DrawText(
                    e.Graphics,
                    text,
                    label.Font,
                    newSize,
                    label.ForeColor,
                    TextFormatFlags.NoPadding
                    | TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "lbl_Paint"); } catch (Exception) { } }
        }

        /// <summary>
        /// Draws the Tag string like lbl_Paint, but centred both ways and in DisabledGray while the
        /// control is disabled; the + and − labels use it.
        /// </summary>
        private async void lblIncrementDecrement_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (!(sender is Label label))
                {
                    return;
                }

                if (!(label.Tag is string text))
                {
                    return;
                }

                Color foreColor = Enabled ? label.ForeColor : ThemeColors.DisabledGray;

                Rectangle newSize = new Rectangle(0, 0, label.Width - 1, label.Height - 1);

                TextRenderer.DrawText(
                    e.Graphics,
                    text,
                    label.Font,
                    newSize,
                    foreColor,
                    TextFormatFlags.NoPadding
                    | TextFormatFlags.HorizontalCenter
                    | TextFormatFlags.VerticalCenter);
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "lblIncrementDecrement_Paint"); } catch (Exception) { } }
        }

        /// <summary>
        /// Resizing repaints so the border fits the new client area.
        /// </summary>
        private async void NumericValueControl_Resize(object sender, EventArgs e)
        {
            try
            {
                Invalidate();
            }
            catch (Exception ex) { try { await _logger.Error_UI(ex, "NumericValueControl_Resize"); } catch (Exception) { } }
        }

        #endregion

        /// <summary>
        /// The static settings, theme and mouse-hook events are detached and the hook listener is
        /// stopped so those sources stop calling into a disposed control; the price widget is
        /// disposed along with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _priceWidget.Dispose();
            swForms.UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            MouseHook.MouseAction -= MouseHook_MouseAction;
            MouseHook.Stop(_mouseEventListeningId);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Designer
        private IContainer components = null;
        /// <summary>
        /// Shows ☰ and opens the price widget on hover or click for CumulativePL.
        /// </summary>
        private swLabel lblValueWidget;
        private Label lblAcceptValueButton;
        private swDropDownMenu ucCurrencyDropDown;
        private Panel pnlValueInner;
        /// <summary>
        /// Holds the editable text; both ForeColor and Value's sign colouring write its ForeColor.
        /// </summary>
        private TextBox txtValue;
        private swLabel lblApproxomate;
        private Panel pnlValueTextBoxHolder;
        private Panel pnlPlusMinus;
        private Label lblIncrement;
        private Label lblDecrement;



        /// <summary>
        /// pnlValueInner fills the control; the accept button and approximate label dock left,
        /// while the value-widget label, the +/- panel and the currency dropdown dock right, and
        /// the text box holder fills what remains.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblValueWidget = new Sandwich.CustomControls.swLabel();
            this.lblAcceptValueButton = new System.Windows.Forms.Label();
            this.pnlValueInner = new System.Windows.Forms.Panel();
            this.pnlValueTextBoxHolder = new System.Windows.Forms.Panel();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.ucCurrencyDropDown = new Sandwich.CustomControls.swDropDownMenu();
            this.pnlPlusMinus = new System.Windows.Forms.Panel();
            this.lblIncrement = new System.Windows.Forms.Label();
            this.lblDecrement = new System.Windows.Forms.Label();
            this.lblApproxomate = new Sandwich.CustomControls.swLabel();
            this.pnlValueInner.SuspendLayout();
            this.pnlValueTextBoxHolder.SuspendLayout();
            this.pnlPlusMinus.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblValueWidget
            // 
            this.lblValueWidget.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblValueWidget.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblValueWidget.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Semibold;
            this.lblValueWidget.HideInPrivacyMode = false;
            this.lblValueWidget.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            this.lblValueWidget.Location = new System.Drawing.Point(294, 0);
            this.lblValueWidget.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblValueWidget.Name = "lblValueWidget";
            this.lblValueWidget.PrivacyModeReplacementText = "***";
            this.lblValueWidget.Size = new System.Drawing.Size(15, 37);
            this.lblValueWidget.TabIndex = 5;
            this.lblValueWidget.Text = "☰";
            this.lblValueWidget.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblValueWidget.WidgetLabelFontSize = 15F;
            this.lblValueWidget.MouseClick += new System.Windows.Forms.MouseEventHandler(this.lblValueWidget_MouseClick);
            this.lblValueWidget.MouseHover += new System.EventHandler(this.lblValueWidget_MouseHover);
            // 
            // lblAcceptValueButton
            // 
            this.lblAcceptValueButton.BackColor = System.Drawing.Color.Transparent;
            this.lblAcceptValueButton.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblAcceptValueButton.Font = new System.Drawing.Font("Segoe UI Symbol", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblAcceptValueButton.Location = new System.Drawing.Point(4, 0);
            this.lblAcceptValueButton.Margin = new System.Windows.Forms.Padding(0);
            this.lblAcceptValueButton.Name = "lblAcceptValueButton";
            this.lblAcceptValueButton.Size = new System.Drawing.Size(15, 37);
            this.lblAcceptValueButton.TabIndex = 6;
            this.lblAcceptValueButton.Tag = "\uE10B";
            this.lblAcceptValueButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblAcceptValueButton.Click += new System.EventHandler(this.lblAcceptValueButton_Click);
            this.lblAcceptValueButton.Paint += new System.Windows.Forms.PaintEventHandler(this.lbl_Paint);
            // 
            // pnlValueInner
            // 
            this.pnlValueInner.BackColor = System.Drawing.Color.Transparent;
            this.pnlValueInner.Controls.Add(this.pnlValueTextBoxHolder);
            this.pnlValueInner.Controls.Add(this.ucCurrencyDropDown);
            this.pnlValueInner.Controls.Add(this.pnlPlusMinus);
            this.pnlValueInner.Controls.Add(this.lblValueWidget);
            this.pnlValueInner.Controls.Add(this.lblApproxomate);
            this.pnlValueInner.Controls.Add(this.lblAcceptValueButton);
            this.pnlValueInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlValueInner.Location = new System.Drawing.Point(0, 0);
            this.pnlValueInner.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlValueInner.Name = "pnlValueInner";
            this.pnlValueInner.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.pnlValueInner.Size = new System.Drawing.Size(309, 37);
            this.pnlValueInner.TabIndex = 15;
            // 
            // pnlValueTextBoxHolder
            // 
            this.pnlValueTextBoxHolder.BackColor = System.Drawing.Color.Transparent;
            this.pnlValueTextBoxHolder.Controls.Add(this.txtValue);
            this.pnlValueTextBoxHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlValueTextBoxHolder.Location = new System.Drawing.Point(34, 0);
            this.pnlValueTextBoxHolder.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.pnlValueTextBoxHolder.Name = "pnlValueTextBoxHolder";
            this.pnlValueTextBoxHolder.Size = new System.Drawing.Size(193, 37);
            this.pnlValueTextBoxHolder.TabIndex = 16;
            this.pnlValueTextBoxHolder.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlValueTextBoxHolder_Paint);
            this.pnlValueTextBoxHolder.Resize += new System.EventHandler(this.pnlValueTextBoxHolder_Resize);
            // 
            // txtValue
            // 
            this.txtValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtValue.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.txtValue.ForeColor = System.Drawing.Color.Black;
            this.txtValue.Location = new System.Drawing.Point(0, 7);
            this.txtValue.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(195, 16);
            this.txtValue.TabIndex = 6;
            this.txtValue.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.txtValue.TextChanged += new System.EventHandler(this.txtValue_TextChanged);
            this.txtValue.Enter += new System.EventHandler(this.txtValue_Enter);
            this.txtValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtValue_KeyDown);
            this.txtValue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtValue_KeyPress);
            this.txtValue.Leave += new System.EventHandler(this.txtValue_Leave);
            // 
            // ucCurrencyDropDown
            // 
            this.ucCurrencyDropDown.AllowEmptyDropDownOpen = false;
            this.ucCurrencyDropDown.AllowSingleItemDrop = false;
            this.ucCurrencyDropDown.BorderStyle = Sandwich.CustomControls.swBorderStyle.None;
            this.ucCurrencyDropDown.DisplayMember = null;
            this.ucCurrencyDropDown.Dock = System.Windows.Forms.DockStyle.Right;
            this.ucCurrencyDropDown.DropDownOpen = false;
            this.ucCurrencyDropDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ucCurrencyDropDown.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ucCurrencyDropDown.HasSubItems = false;
            this.ucCurrencyDropDown.HighlightSelectedItem = true;
            this.ucCurrencyDropDown.IsError = false;
            this.ucCurrencyDropDown.IsSelected = false;
            this.ucCurrencyDropDown.Location = new System.Drawing.Point(227, 0);
            this.ucCurrencyDropDown.Margin = new System.Windows.Forms.Padding(0);
            this.ucCurrencyDropDown.Name = "ucCurrencyDropDown";
            this.ucCurrencyDropDown.Renderer = null;
            this.ucCurrencyDropDown.SelectedItem = null;
            this.ucCurrencyDropDown.Size = new System.Drawing.Size(47, 37);
            this.ucCurrencyDropDown.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
            this.ucCurrencyDropDown.TabIndex = 17;
            this.ucCurrencyDropDown.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.ucCurrencyDropDown.UseVisualStyleBackColor = false;
            this.ucCurrencyDropDown.SelectedItemChanged += new System.EventHandler(this.ucCurrencyDropDown_SelectedItemChanged);
            // 
            // pnlPlusMinus
            // 
            this.pnlPlusMinus.Controls.Add(this.lblIncrement);
            this.pnlPlusMinus.Controls.Add(this.lblDecrement);
            this.pnlPlusMinus.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlPlusMinus.Location = new System.Drawing.Point(274, 0);
            this.pnlPlusMinus.Margin = new System.Windows.Forms.Padding(0);
            this.pnlPlusMinus.Name = "pnlPlusMinus";
            this.pnlPlusMinus.Padding = new System.Windows.Forms.Padding(1);
            this.pnlPlusMinus.Size = new System.Drawing.Size(20, 37);
            this.pnlPlusMinus.TabIndex = 15;
            this.pnlPlusMinus.SizeChanged += new System.EventHandler(this.pnlPlusMinus_SizeChanged);
            // 
            // lblIncrement
            // 
            this.lblIncrement.BackColor = System.Drawing.Color.Transparent;
            this.lblIncrement.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblIncrement.Font = new System.Drawing.Font("Segoe UI Semibold", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblIncrement.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblIncrement.Location = new System.Drawing.Point(1, 1);
            this.lblIncrement.Margin = new System.Windows.Forms.Padding(0);
            this.lblIncrement.Name = "lblIncrement";
            this.lblIncrement.Size = new System.Drawing.Size(18, 18);
            this.lblIncrement.TabIndex = 14;
            this.lblIncrement.Tag = "+";
            this.lblIncrement.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblIncrement.Paint += new System.Windows.Forms.PaintEventHandler(this.lblIncrementDecrement_Paint);
            this.lblIncrement.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblIncrement_MouseDown);
            this.lblIncrement.MouseLeave += new System.EventHandler(this.lblIncrementDecrement_MouseLeave);
            this.lblIncrement.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblIncrementDecrement_MouseMove);
            // 
            // lblDecrement
            // 
            this.lblDecrement.BackColor = System.Drawing.Color.Transparent;
            this.lblDecrement.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblDecrement.Font = new System.Drawing.Font("Segoe UI Semibold", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            this.lblDecrement.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.lblDecrement.Location = new System.Drawing.Point(1, 18);
            this.lblDecrement.Margin = new System.Windows.Forms.Padding(0);
            this.lblDecrement.Name = "lblDecrement";
            this.lblDecrement.Size = new System.Drawing.Size(18, 18);
            this.lblDecrement.TabIndex = 15;
            this.lblDecrement.Tag = "−";
            this.lblDecrement.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.lblDecrement.Paint += new System.Windows.Forms.PaintEventHandler(this.lblIncrementDecrement_Paint);
            this.lblDecrement.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblDecrement_MouseDown);
            this.lblDecrement.MouseLeave += new System.EventHandler(this.lblIncrementDecrement_MouseLeave);
            this.lblDecrement.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblIncrementDecrement_MouseMove);
            // 
            // lblApproxomate
            // 
            this.lblApproxomate.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblApproxomate.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.lblApproxomate.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            this.lblApproxomate.HideInPrivacyMode = false;
            this.lblApproxomate.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            this.lblApproxomate.Location = new System.Drawing.Point(19, 0);
            this.lblApproxomate.Margin = new System.Windows.Forms.Padding(0);
            this.lblApproxomate.Name = "lblApproxomate";
            this.lblApproxomate.PrivacyModeReplacementText = "***";
            this.lblApproxomate.Size = new System.Drawing.Size(15, 37);
            this.lblApproxomate.TabIndex = 14;
            this.lblApproxomate.Tag = "≈";
            this.lblApproxomate.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblApproxomate.WidgetLabelFontSize = 15F;
            this.lblApproxomate.Paint += new System.Windows.Forms.PaintEventHandler(this.lbl_Paint);
            // 
            // NumericValueControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlValueInner);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "NumericValueControl";
            this.Size = new System.Drawing.Size(309, 37);
            this.Load += new System.EventHandler(this.NumericValueControl_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.NumericValueControl_Paint);
            this.Resize += new System.EventHandler(this.NumericValueControl_Resize);
            this.pnlValueInner.ResumeLayout(false);
            this.pnlValueTextBoxHolder.ResumeLayout(false);
            this.pnlValueTextBoxHolder.PerformLayout();
            this.pnlPlusMinus.ResumeLayout(false);
            this.ResumeLayout(false);

        }


        #endregion

    }

}
