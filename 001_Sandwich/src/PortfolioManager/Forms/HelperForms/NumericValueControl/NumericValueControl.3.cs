/*
 * Implements a WinForms input control for one decimal number. It has an optional currency/type
 * drop-down, +/− step buttons, an accept button and a pop-up price widget for percent values.
 * Typed keys, pastes, steps and widget picks all pass through TrySetValue, which strips commas and
 * spaces, parses the text and checks it against the minimum, maximum, decimal-place and increment
 * rules. It then stores _value and rewrites the text with group separators. Listeners learn of a
 * committed value only through ValidateAndInvokeNewValueAccepted, which runs on Enter, on the
 * accept button or from the widget. The currency chosen in the drop-down sets ValueType, and
 * ValueType drives the widget label and the step buttons.
 */
using log4net;
using Microsoft.CSharp.RuntimeBinder;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Properties;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;

namespace Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl
{
    /// <summary>
    /// Control for selecting/editing a custody value. The Value will be positive for BUY. and negative for SELL
    /// </summary>
    public partial class NumericValueControl : UserControl
    {
        /// <summary>
        /// Raised by SelectNewCurrency only when the chosen currency name or its CurrencyType
        /// differs from the stored one, after both have been updated.
        /// </summary>
        public event EventHandler CurrencySelectionChanged;

        /// <summary>
        /// Assigned in the constructor from the shared synchronous logger; handlers call it with ?.
        /// so a missing logger never adds an exception of its own.
        /// </summary>
        private Logger _logger;

        #region Pretector Variables

        /// <summary>
        /// The current value of the textbox
        /// </summary>
        private decimal _value = 0;

        /// <summary>
        /// Backing flag for IsApproxomateValue; it only mirrors the visibility of lblApproxomate
        /// and plays no part in validation.
        /// </summary>
        private bool _isApproxomateValue = false;
        private bool _isDefaultQuantityUnit = false;
        private bool _showAcceptButton;
        private bool _showIncrementButtons;
        private bool _valueSelectionWidgetEnabled = false;
        private HorizontalAlignment _horizontalAlignment;
        /// <summary>
        /// True while txtValue has focus; set by txtValue_Enter, cleared by txtValue_Leave and read
        /// by the paint handler to choose the highlight border colour.
        /// </summary>
        private bool _textBoxEnter = false;
        /// <summary>
        /// Written only through the ValueType setter, so the widget label and the step-button
        /// visibility are recomputed whenever it changes.
        /// </summary>
        MITEVEX.Engine.Exchanges.CurrencyType _valueType;

        /// <summary>
        /// Pushed to txtValue only when TextBoxFont is assigned; until then the text box keeps the
        /// font set at design time.
        /// </summary>
        Font _textBoxFont = new Font("Segoe UI", 9, FontStyle.Regular);

        /// <summary>
        /// Forwarded to the currency drop-down only when ButtonStyleOption is assigned; the
        /// drop-down otherwise keeps its design-time style.
        /// </summary>
        private ThemeStyleOption _buttonStyleOption = ThemeStyleOption.StyleOptionTwo;

        #endregion Pretector Variables

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="NumericValueControl"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public new bool Enabled
        {
            // Because Enabled is declared with new, code that reaches this control through a
            // Control or UserControl reference gets the base property and bypasses this one.
            get
            {
                return txtValue.Enabled;
            }
            set
            {
                // Each interactive child is switched separately; the container itself is not
                // disabled.
                txtValue.Enabled = value;
                ucCurrencyDropDown.Enabled = value;
                lblAcceptValueButton.Enabled = value;
                lblApproxomate.Enabled = value;
                lblValueWidget.Enabled = value;

                // Invalidate so NumericValueControl_Paint redraws the border in DisabledGray, or
                // back in the normal colour.
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the color of the back.
        /// </summary>
        /// <value>
        /// The color of the back.
        /// </value>

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                // Transparent is kept away from the text box, because a standard TextBox does not
                // accept a transparent background colour.
                if (value != Color.Transparent)
                {
                    txtValue.BackColor = value;
                }
                base.BackColor = value;
                // Stored separately so the getter returns exactly what was assigned, Transparent
                // included.
                _backColor = value;
            }
        }

        /// <summary>
        /// Gets the default sell colour.
        /// </summary>
        /// <value>
        /// The default sell colour.
        /// </value>

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color SellColour
        {
            get
            {
                // Read from the theme on every access, so after a theme change the next Value
                // assignment uses the new colour.
                return ThemeColors.PW_SellColor;
            }
        }

        /// <summary>
        /// Gets the default buy colour.
        /// </summary>
        /// <value>
        /// The default buy colour.
        /// </value>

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
        /// Gets or sets the colour of the border.
        /// </summary>
        /// <value>
        /// The colour of the border.
        /// </value>

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color PaddingFillColour { get; set; } = ThemeColors.NVC_PaddingFillColor;

        /// <summary>
        /// These initial theme values are overwritten by SetThemeColors in the constructor and on
        /// each theme change.
        /// </summary>
        private Color _backColor = ThemeColors.NVC_BackColor;
        private Color _foreColor = ThemeColors.PlainTextGray;

        public override Color ForeColor
        {
            get
            {
                return _foreColor;
            }
            set
            {
                // _foreColor keeps the neutral colour. The Value setter may later recolour
                // txtValue for buy or sell without changing what this getter returns.
                _foreColor = value;
                txtValue.ForeColor = value;
            }
        }

        private CustomControls.swBorderStyle _borderStyle = CustomControls.swBorderStyle.Line;

        /// <summary> Gets or sets the border style. </summary>

        public swBorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                // The border is drawn by NumericValueControl_Paint, so the style change only shows
                // after the Invalidate.
                _borderStyle = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [highlight on focus]. If true the padding will be highlighted. This is typically used when a numeric value control is used as a submission text box e.g. A price value
        /// </summary>
        /// <value>
        ///   <c>true</c> if [highlight on focus]; otherwise, <c>false</c>.
        /// </value>
        public bool HighlightOnFocus { get; set; }

        public HorizontalAlignment TextAlignment
        {
            get
            {
                return _horizontalAlignment;
            }
            set
            {
                // The alignment is stored as well as applied so the getter does not depend on the
                // text box.
                _horizontalAlignment = value;
                txtValue.TextAlign = _horizontalAlignment;
            }
        }

        /// <summary>
        /// Gets or sets the style theme of all dropdowns in the control
        /// </summary>
        /// <value>
        /// The button style option.
        /// </value>

        public ThemeStyleOption ButtonStyleOption
        {
            get
            {
                return _buttonStyleOption;
            }
            set
            {
                // Applied at once to the currency drop-down; no other child takes this style.
                _buttonStyleOption = value;
                ucCurrencyDropDown.StyleOption = _buttonStyleOption;
            }
        }

        /// <summary>
        /// Maps each drop-down entry to the CurrencyType it switches the control to. Keys are
        /// unique, so adding an existing name keeps its first type.
        /// </summary>
        Dictionary<string, CurrencyType> _currencyAndType { get; set; } = new Dictionary<string, CurrencyType>();

        public decimal Value
        {
            // Returns the last value accepted by TrySetValue, or 0 after the text was emptied.
            // Text still being typed is reported by CurrentTextBoxValue, not here.
            get
            {
                return _value;
            }
            set
            {
                // The colour is chosen from the requested value before validation. For example, -5
                // with type Quantity gives SellColour, 3 gives BuyColour, and 0 or any Percent
                // value gives NVC_NumbrColor.
                if (IsEditData)
                {
                    if (value < 0 && ValueType != CurrencyType.Percent)
                    {
                        txtValue.ForeColor = SellColour;
                    }
                    else if (value > 0 && ValueType != CurrencyType.Percent)
                    {
                        txtValue.ForeColor = BuyColour;
                    }
                    else
                    {
                        txtValue.ForeColor = ThemeColors.NVC_NumbrColor;
                    }
                }

                // Trim the ending 0s e.g. 0.33330 -> 0.3333. The sign is kept, so a negative value
                // is refused unless MinimumValue is below zero.
                if (value.ToString().Contains("."))
                {
                    // A decimal keeps its scale when printed, so 2.500 becomes "2.500" and is
                    // trimmed to "2.5" before parsing.
                    bool isError = TrySetValue($"{value}".TrimEnd('0'), out string errorMessage);
                }
                else
                {
                    // Whole numbers skip TrimEnd, because trimming "100" would give "1".
                    bool isError = TrySetValue($"{value}", out string errorMessage);
                }
            }
        }

        /// <summary>
        /// Updated on every text change that parses, and null when the box is empty. It can hold
        /// numbers that TrySetValue has not yet checked or accepted.
        /// </summary>
        public decimal? CurrentTextBoxValue { get; private set; }

        /// <summary>
        /// When false, TrySetValue checks only the minimum and skips the maximum, decimal-place and
        /// increment checks.
        /// </summary>
        public bool ValidateOnValueChange { get; set; } = true;
        /// <summary>
        /// Gets or sets a value indicating whether [this is edit data i.e. Change color of the text box if value is < 0 or > 0]; otherwise, <c>false</c>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [this is edit data]; otherwise, <c>false</c>.
        /// </value>
        public bool IsEditData { get; set; } = true;

        /// <summary>
        /// Only shows or hides the approximate marker label; the value and its validation are
        /// unaffected.
        /// </summary>
        public bool IsApproxomateValue
        {
            get
            {
                return _isApproxomateValue;
            }
            set
            {
                _isApproxomateValue = value;
                lblApproxomate.Visible = value;
            }
        }

        public bool IsDefaultQuantityUnit
        {
            get
            {
                return _isDefaultQuantityUnit;
            }
            set
            {
                _isDefaultQuantityUnit = value;
                // A 2 px bottom padding is applied for the default quantity unit. Refresh repaints
                // at once instead of waiting for the next paint.
                if (_isDefaultQuantityUnit)
                {
                    base.Padding = new Padding(0, 0, 0, 2);
                }
                else
                {
                    base.Padding = new Padding(0, 0, 0, 0);
                }

                Refresh();
            }
        }

        public bool ShowAcceptButton
        {
            get
            {
                return _showAcceptButton;
            }
            set
            {
                // The flag and the label visibility are set together; the click handler still runs
                // its own Enabled check.
                _showAcceptButton = value;
                lblAcceptValueButton.Visible = value;
            }
        }

        /// <summary>
        /// Checked only in ValidateAndInvokeNewValueAccepted. TrySetValue itself accepts 0 as long
        /// as the minimum allows it.
        /// </summary>
        public bool AllowZeroValue { get; set; }

        /// <summary>
        /// Each control owns one pop-up widget. Its ValueChanged event feeds picked values back
        /// through TrySetValue.
        /// </summary>
        private PriceWidget _priceWidget = new PriceWidget();

        /// <summary>
        /// Holds best bid, best offer and increment size. It starts at (0, 0, 1) so its increment
        /// matches _incrementSize. It is replaced rather than changed, and every replacement is
        /// handed to the widget.
        /// </summary>
        private PricingWidgetData _data = new PricingWidgetData(0, 0, 1);

        /// <summary>
        /// The increment size used for validation and by the increment and decrement buttons.
        /// </summary>
        /// <value>
        /// The size of the increment.
        /// </value>
        private decimal _incrementSize = 1;
        /// <summary>
        /// The setter rebuilds _data around the new increment. ValidateDecimals and
        /// ValidateIncrements read this property, while TrySetValue's formatting, the error text
        /// and the step buttons read _data.IncrementSize, so both must change together.
        /// </summary>
        public decimal IncrementSize
        {
            get
            {
                return _incrementSize;
            }
            set
            {
                // If _data were null only _incrementSize would change, and the formatting and
                // stepping code would keep the old increment.
                if (_data != null)
                {
                    _data = new PricingWidgetData(_data.BestBid,
                                                  _data.BestOffer,
                                                  value);
                    _priceWidget.PricingWidgetData = _data;
                }

                _incrementSize = value;
            }
        }

        /// <summary>
        /// In edit mode the two step labels are toggled while the panel stays in place. Otherwise
        /// the whole panel is shown only for Quantity, Percent and Ratio types.
        /// UpdateDisplaySettingsFromUserSettings calls this on each type or settings change, so the
        /// user setting replaces any earlier assignment.
        /// </summary>
        public bool ShowIncrementButtons
        {
            get
            {
                return _showIncrementButtons;
            }
            set
            {
                if (IsEditData)
                {
                    lblIncrement.Visible = value;
                    lblDecrement.Visible = value;
                }
                else
                {
                    if (ValueType == CurrencyType.Quantity
                        || ValueType == CurrencyType.Percent
                        || ValueType == CurrencyType.Ratio)
                    {
                        // Quantity, Percent and Ratio are the only types whose step panel can be
                        // shown outside edit mode.
                        pnlPlusMinus.Visible = value;
                    }
                    else
                    {
                        pnlPlusMinus.Visible = false;
                    }
                }
                // The requested flag is stored even when the panel was forced hidden for the
                // current type.
                _showIncrementButtons = value;
            }
        }
        /// <summary>
        /// Gets and sets the length of the increment and decrement button holder
        /// </summary>
        public int IncrementDecrementWidth
        {
            get
            {
                // The width of the panel that holds both step buttons.
                return pnlPlusMinus.Width;
            }

            set
            {
                pnlPlusMinus.Width = value;
            }
        }


        /// <summary>
        /// With the default of 0, negative numbers are refused. This check runs even when
        /// ValidateOnValueChange is false.
        /// </summary>
        public decimal MinimumValue { get; set; } = 0;

        public decimal MaximumValue { get; set; } = decimal.MaxValue;

        /// <summary>
        /// Write-only. Bid and offer are only passed on to the price widget and are never read by
        /// the validation here.
        /// </summary>
        public decimal BestBid
        {
            set
            {
                // Offer and increment are copied from the current data so that only the bid
                // changes.
                _data = new PricingWidgetData(value, _data.BestOffer, _data.IncrementSize);
                _priceWidget.PricingWidgetData = _data;
            }
        }

        public decimal BestOffer
        {
            set
            {
                // Bid and increment are copied from the current data so that only the offer
                // changes.
                _data = new PricingWidgetData(_data.BestBid, value, _data.IncrementSize);
                _priceWidget.PricingWidgetData = _data;
            }
        }

        public Font TextBoxFont
        {
            get
            {
                return _textBoxFont;
            }
            set
            {
                // Stored and applied to txtValue only; the drop-down and the labels keep their own
                // fonts.
                _textBoxFont = value;
                txtValue.Font = _textBoxFont;
            }
        }

        /// <summary>
        /// Set by SelectNewCurrency. Assigning it directly does not change the drop-down selection
        /// or ValueType.
        /// </summary>
        public string SelectedCurrency { get; set; } = null;

        /// <summary>
        /// Gets or sets the type of the value of the textbox. IncrementSize, MaxValue, MinValue all adapt to the type set here
        /// </summary>
        /// <value>
        /// The type of the value.
        /// </value>
        public CurrencyType ValueType
        {
            get
            {
                return _valueType;
            }
            set
            {
                // Showing the widget label depends only on the Percent type here, so this
                // overrides any earlier ValueSelectionWidgetEnabled setting.
                _valueType = value;
                lblValueWidget.Visible = value == CurrencyType.Percent;
                // User settings are reapplied so ShowIncrementButtons is re-evaluated against the
                // new type.
                UpdateDisplaySettingsFromUserSettings();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [highlight currency]. If true the ucCurrencyDropDown background will be highlighted
        /// </summary>
        /// <value>
        ///   <c>true</c> if [highlight currency]; otherwise, <c>false</c>.
        /// </value>
        public bool HighlightCurrency
        {
            get
            {
                // Forwarded straight to the drop-down's selected-state flag; the control keeps no
                // copy.
                return ucCurrencyDropDown.IsSelected;
            }
            set
            {
                ucCurrencyDropDown.IsSelected = value;
            }
        }

        public PricingWidgetSelectAndExecuteSettings PricingWidgetSelectAndExecuteSettings
        {
            get
            {
                // These settings live only on the price widget; this property just passes them
                // through.
                return _priceWidget.PricingWidgetSelectAndExecuteSettings;
            }
            set
            {
                _priceWidget.PricingWidgetSelectAndExecuteSettings = value;
            }
        }

        public bool ValueSelectionWidgetEnabled
        {
            get
            {
                return _valueSelectionWidgetEnabled;
            }
            set
            {
                // Sets the label visibility directly, whatever the type; a later ValueType
                // assignment recomputes it.
                _valueSelectionWidgetEnabled = value;
                lblValueWidget.Visible = _valueSelectionWidgetEnabled;
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Raised only from ValidateAndInvokeNewValueAccepted, carrying _value after every check
        /// has passed.
        /// </summary>
        public event NumericValueEventHandler NewValueAccepted;

        /// <summary>
        /// Raised when Escape is pressed in the text box; the text and _value are left as they are.
        /// </summary>
        public event EventHandler InputCanceled;

        /// <summary>
        /// Raised after a text change that parses, or after the box is emptied; text that does not
        /// parse raises nothing.
        /// </summary>
        public event EventHandler TextBoxTextChanged;

        /// <summary>
        /// Raised from txtValue_Enter each time the text box gains focus, after _textBoxEnter has
        /// been set.
        /// </summary>
        public event EventHandler TextBoxEnter;

        #endregion Events

        #region Constructors

        public NumericValueControl()
        {
            // Child controls must exist before anything below touches txtValue, the drop-down or
            // the labels.
            InitializeComponent();

            // Taken from the shared logger registry once, then used by most of the handlers.
            _logger = Loggers.Instance.LoggerSync;

            // Widget picks come back through PriceWidget_ValueChanged into the same validation
            // path as typed text.
            _priceWidget.ValueChanged += PriceWidget_ValueChanged;

            // Design-mode check before the display settings are read from the user settings.
            if (!DesignMode)
            {
                UpdateDisplaySettingsFromUserSettings();
            }

            txtValue.Text = "";

            // The control subscribes to the shared settings event. Instance_OnSettingsChanged
            // moves the work onto the UI thread.
            UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
            // Makes the widget label visible at start, whatever the type; the ValueType setter
            // adjusts it later.
            ValueSelectionWidgetEnabled = true;

            VisibleChanged += NumericValueControl_VisibleChanged;

            // The id is created once and used to start and stop the mouse hook in VisibleChanged
            // and Dispose.
            _mouseEventListeningId = MouseHook.CreateListenerId();
            MouseHook.MouseAction += MouseHook_MouseAction;
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Applies the current theme at once, not only after the next ThemeChanged.
            SetThemeColors();

            // With no currencies yet, this only hides the drop-down.
            SelectNewCurrency();
        }

        private void NumericValueControl_Load(object sender, EventArgs e)
        {
            try
            {
                // For Percent the widget is shown and hidden again right away when the control
                // loads; other types skip this.
                if (_valueType == CurrencyType.Percent)
                {
                    _priceWidget.Show();
                    _priceWidget.Hide();
                }
                
            }
            catch (Exception error)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(error, "NumericValueControl_Load");
            }
        }

        #endregion Constructors

        #region SetTheme

        /// <summary>
        /// Called from the constructor and on every theme change. It goes through the BackColor and
        /// ForeColor setters so the text box follows, and copies the theme colours into the price
        /// widget.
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

            // Also resets the step-button backgrounds to match the cursor position under the new
            // theme.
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
        /// Exceptions are logged, so a theme change cannot stop the other subscribers.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetThemeColors();
            }
            catch (Exception error)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(error, "ThemeColors_ThemeChanged");
            }
        }

        #endregion SetTheme

        #region User Settings

        /// <summary>
        /// The settings event may arrive on a worker thread. Invoke runs the update on the UI
        /// thread and waits for it; otherwise it runs inline.
        /// </summary>
        private void Instance_OnSettingsChanged(object sender, EventArgs e)
        {
            try
            {
                MethodInvoker mi = delegate ()
                {
                    UpdateDisplaySettingsFromUserSettings();
                };

                if (InvokeRequired)
                {
                    Invoke(mi);
                }
                else
                {
                    mi.Invoke();
                }
            }
            catch (Exception ex)
            {
                _logger?.Error_UI(ex, "Instance_OnSettingsChanged");
            }
        }

        /// <summary>
        /// Re-evaluates the step buttons for the current ValueType and lets the widget reload its
        /// own settings.
        /// </summary>
        private void UpdateDisplaySettingsFromUserSettings()
        {
            ShowIncrementButtons = UserSettings.Instance.PriceSelectorShowIncrementButtons;
            _priceWidget.UpdateFromUserSettings();
        }

        #endregion User Settings

        #region Mouse Hook

        /// <summary>
        /// Hides the control when a mouse action happens outside it. Disposed controls and controls
        /// with HideOnMouseClickOffControl off ignore the hook.
        /// </summary>
        private void MouseHook_MouseAction(object sender, EventArgs e)
        {
            try
            {
                if (IsDisposed || !HideOnMouseClickOffControl)
                {
                    return;
                }

                // The screen bounds are widened by 12 px on the left and 8 px on the other sides.
                // A 309×37 control at (100,200) gives a zone from (88,192) to (417,245).
                Rectangle thisUCScreenBounds = new Rectangle(PointToScreen(Point.Empty).X - 12,
                                                             PointToScreen(Point.Empty).Y - 8,
                                                             ClientRectangle.Width + 20,
                                                             ClientRectangle.Height + 16);

                // Get the current location of the cursor
                System.Drawing.Point currentCursorPos = Control.MousePosition;

                // If the current mouse location is within the boundries of the current user control - don't close it
                if (!thisUCScreenBounds.Contains(currentCursorPos) && !_priceWidget.Visible && !ucCurrencyDropDown.DropDownOpen)
                {
                    // Setting Visible to false runs NumericValueControl_VisibleChanged, which
                    // clears the text and stops the hook.
                    Visible = false;
                }
            }
            catch (Exception ex)
            {
                _logger?.Error_UI(ex, "MouseHook_MouseAction");
            }
        }

        /// <summary>
        /// Unique identifier for the mouse listening service used by this control
        /// </summary>
        private Guid _mouseEventListeningId;

        /// <summary>
        /// On show, focuses the box with the caret at the end. On hide, clears the text and closes
        /// the widget. The hook runs only while the control is visible and hiding on outside clicks
        /// is on.
        /// </summary>
        private void NumericValueControl_VisibleChanged(object sender, EventArgs e)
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
                    // Clearing the text runs txtValue_TextChanged, which resets _value to 0 and
                    // CurrentTextBoxValue to null.
                    txtValue.Text = "";
                    _priceWidget.Hide();
                }

                if (Visible && HideOnMouseClickOffControl)
                {
                    // The id ties this control's start and stop calls to its own listener.
                    MouseHook.Start((_mouseEventListeningId));
                }
                else
                {
                    MouseHook.Stop((_mouseEventListeningId));
                }
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "NumericValueControl_VisibleChanged");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [hide on mouse click off control].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [hide on mouse click off control]; otherwise, <c>false</c>.
        /// </value>
        public bool HideOnMouseClickOffControl { get; set; } = true;

        /// <summary>
        /// Clear raises TextChanged, so _value becomes 0 and TextBoxTextChanged fires.
        /// </summary>
        public void ClearTextBox()
        {
            txtValue.Clear();
        }

        #endregion Mouse Hook

        #region Currency List Management

        /// <summary>
        /// A name already present is ignored and keeps its type. The drop-down is rebuilt from
        /// every key, then SelectNewCurrency with no argument selects the first key.
        /// </summary>
        public void AddCurrencyAndTypeToDictionary(string currency, CurrencyType type)
        {
            if (!_currencyAndType.ContainsKey(currency))
                _currencyAndType.Add(currency, type);

            ucCurrencyDropDown.Clear();

            foreach (KeyValuePair<string, CurrencyType> entry in _currencyAndType)
                ucCurrencyDropDown.Add(entry.Key);

            SelectNewCurrency();
        }

        /// <summary>
        /// A name that is not present reports false with Quantity as the output type.
        /// </summary>
        public bool ContainsCurrency(string currency, out CurrencyType type)
        {
            if (_currencyAndType.TryGetValue(currency, out type))
                return true;

            type = CurrencyType.Quantity;

            return false;
        }

        /// <summary>
        /// A name that is not present is ignored. The drop-down is still rebuilt and the first
        /// remaining key is selected, or the drop-down is hidden if none remain.
        /// </summary>
        public void RemoveCurrencyAndTypeFromDictionary(string currency)
        {
            if (_currencyAndType.ContainsKey(currency))
                _currencyAndType.Remove(currency);

            ucCurrencyDropDown.Clear();

            foreach (KeyValuePair<string, CurrencyType> entry in _currencyAndType)
                ucCurrencyDropDown.Add(entry.Key);

            SelectNewCurrency();
        }

        /// <summary>
        /// Empties the dictionary. SelectNewCurrency then only hides the drop-down;
        /// SelectedCurrency, ValueType and the drop-down's items keep their last values.
        /// </summary>
        public void ClearCurrencyAndTypeDictionary()
        {
            _currencyAndType.Clear();
            SelectNewCurrency();
        }

        /// <summary>
        /// Does the same as ClearCurrencyAndTypeDictionary.
        /// </summary>
        public void ClearCurrenyList()
        {
            _currencyAndType.Clear();
            SelectNewCurrency();
        }

        /// <summary>
        /// Select a new currency based on the input parameter
        /// </summary>
        /// <param name="selectedCurrency"></param>
        public void SelectNewCurrency(string selectedCurrency = null)
        {
            // An empty dictionary leaves nothing to select, so the drop-down is hidden and
            // SelectedCurrency and ValueType are left unchanged.
            if (_currencyAndType.Count == 0)
            {
                ucCurrencyDropDown.Visible = false;
                return;
            }

            // A null or blank argument falls back to the first key the dictionary enumerates.
            string localCurrency = string.IsNullOrWhiteSpace(selectedCurrency) ? _currencyAndType.First().Key.ToString() : selectedCurrency;

            // An unknown name returns at once, so the drop-down, SelectedCurrency and ValueType
            // stay unchanged.
            if (!_currencyAndType.ContainsKey(localCurrency))
            {
                return;
            }

            // The item is assigned only when the displayed name differs, which skips a redundant
            // selection change.
            if (ucCurrencyDropDown.SelectedItem?.ToString() != localCurrency)
            {
                ucCurrencyDropDown.SelectedItem = localCurrency;
            }

            // The drop-down is sized to the new text before it is shown, so it never appears at
            // the width of the previous currency.
            ResizeCurrencyLabel();
            ucCurrencyDropDown.Visible = true;
            CurrencyType localType = _currencyAndType[localCurrency];
            // For example, picking the already selected currency with an unchanged type raises no
            // event. A new name or type updates both, runs the ValueType setter and then notifies
            // listeners.
            if (SelectedCurrency != localCurrency || localType != ValueType)
            {
                SelectedCurrency = localCurrency;
                ValueType = localType;
                CurrencySelectionChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Focuses the box and puts the caret after the last character without selecting text.
        /// </summary>
        public void SetTextboxFocus()
        {
            txtValue.Focus();
            txtValue.SelectionStart = txtValue.Text.Length;
        }

        /// <summary>
        /// The width is the text width + arrow space + 6. For "USD" measuring 30 px it is 56 with
        /// several currencies and 40 with one.
        /// </summary>
        private void ResizeCurrencyLabel()
        {
            // If the drop down has more than 1 item - leave some room for a drop down arrow
            var arrowspace = _currencyAndType.Count > 1 ? 20 : 4;
            var windowSize = TextRenderer.MeasureText((ucCurrencyDropDown.SelectedItem?.ToString() ?? ""), ucCurrencyDropDown.Font);
            ucCurrencyDropDown.Width = arrowspace + windowSize.Width + 6;
        }

        #endregion Currency List Management

        #region Value Handler

        /// <summary>
        /// Handles Value Setting Events from the Pricing Widget
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private async Task PriceWidget_ValueChanged(object source, NumericValueEventArgs e)
        {
            try
            {
                // Widget values go through the same checks as typed text. A refused value is not
                // stored and only shows in the text box as the previous value.
                TrySetValue(e.GetValue().ToString(), out string errorMessage);

                // With ExecuteWithNewValue, the accept path re-reads and re-checks the text box
                // before raising NewValueAccepted.
                if (e.ExecuteWithNewValue)
                {
                    ValidateAndInvokeNewValueAccepted();
                }
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "PriceWidget_ValueChanged");
            }
        }

        /// <summary>
        /// Only Percent values open the widget. It is given the step panel's screen rectangle and a
        /// point at the widget label's left edge, halfway down the inner panel, and is owned by the
        /// parent form.
        /// </summary>
        private void lblValueWidget_MouseHover(object sender, EventArgs e)
        {
            try
            {
                if (!Enabled)
                {
                    return;
                }
                if (ValueType == CurrencyType.Percent)
                {
                    var localScreenLocation = pnlValueInner.PointToScreen(Point.Empty);
                    _priceWidget.Owner = ParentForm;

                    _priceWidget.Show(new Rectangle(pnlPlusMinus.PointToScreen(Point.Empty).X,
                                                    pnlPlusMinus.PointToScreen(Point.Empty).Y,
                                                    pnlPlusMinus.Width,
                                                    pnlPlusMinus.Height),
                                      new Point(localScreenLocation.X + pnlValueInner.Width - lblValueWidget.Width,
                                                localScreenLocation.Y + pnlValueInner.Height / 2));
                }
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "lblValueWidget_MouseHover");
            }
        }

        /// <summary>
        /// Click opens the same widget for Percent values, with the same anchor point as hover.
        /// </summary>
        private void lblValueWidget_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (!Enabled)
                {
                    return;
                }                
                if (ValueType == CurrencyType.Percent)
                {
                    var localScreenLocation = pnlValueInner.PointToScreen(Point.Empty);
                    _priceWidget.Owner = ParentForm;
                    _priceWidget.Show(pnlPlusMinus.ClientRectangle,
                                      new Point(localScreenLocation.X + pnlValueInner.Width - lblValueWidget.Width,
                                                localScreenLocation.Y + pnlValueInner.Height / 2));
                }
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "lblValueWidget_MouseClick");
            }
        }

        private void lblAcceptValueButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The overridden Enabled reports the text box state, so a disabled control ignores
                // the click.
                if (!Enabled)
                {
                    return;
                }

                ValidateAndInvokeNewValueAccepted();
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "lblAcceptValueButton_Click");
            }
        }

        /// <summary>
        /// Three gates run before NewValueAccepted fires. TrySetValue must accept the text; the
        /// parsed number must be non-zero unless AllowZeroValue is set; and it must equal _value.
        /// Each failure shows a warning box and returns.
        /// </summary>
        private void ValidateAndInvokeNewValueAccepted()
        {
            if (!TrySetValue(txtValue.Text, out string errorMessage))
            {
                swMessageBox.Show("There is an error with the number you entered:\n" + errorMessage, "Value validation error", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                return;
            }

            // decimal.Parse's default number style accepts the group separators that FormatValue
            // inserts, so "1,234.50" parses as 1234.50.
            var parsedVal = decimal.Parse(txtValue.Text);
            // For example, an empty box makes TrySetValue return false before this point, while a
            // typed 0 stops here unless zero is allowed.
            if (!AllowZeroValue && parsedVal == 0)
            {
                swMessageBox.Show("You cannot use a value of 0", "Value validation error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Compares the text box number with the stored value after TrySetValue has run.
            if (parsedVal != _value)
            {
                swMessageBox.Show("Current value is invalid", "Value validation error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            NewValueAccepted?.Invoke(this, new NumericValueEventArgs(_value, true));
        }

        /// <summary>
        /// Called when the text box value changes.
        /// Updates the form. Formats decimals max 18 and thousands separator 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtValue_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // An empty box resets the stored value to 0 and CurrentTextBoxValue to null, and
                // still notifies listeners.
                if (txtValue.TextLength == 0)
                {
                    _value = 0;
                    CurrentTextBoxValue = null;
                    TextBoxTextChanged?.Invoke(this, e);
                    return;
                }
                // Text that does not parse, such as "1.2.3", changes no state and raises no event.
                if (decimal.TryParse(txtValue.Text, out decimal tempValue))
                {
                    // The decimal count comes from the typed text's scale, so "1.50" keeps two
                    // places when it is rewritten. For example, "1234.5" becomes "1,234.5".
                    int decimals = GetFullDecimalLength(tempValue);
                    CurrentTextBoxValue = tempValue;
                    // FormatValue assigns Text, which re-enters this handler; the Tag flag it sets
                    // stops a second pass.
                    FormatValue(txtValue.Text, decimals);
                    TextBoxTextChanged?.Invoke(this, e);
                }
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "txtValue_TextChanged");
            }
        }

        /// <summary>
        /// Tries to parse the value and set it, checking the minimum, maximum, decimals and increment constraints.
        /// </summary>
        /// <param name="strValue">The string value.</param>
        /// <param name="errorMessage"></param>
        /// <returns>
        ///   <c>true</c> if this instance [can be casted and does not violate any constraints]; otherwise, <c>false</c>.
        /// </returns>
        private bool TrySetValue(string strValue, out string errorMessage)
        {
            // Commas and spaces are removed so that formatted text parses again. For example,
            // "1,234.50" becomes "1234.50".
            strValue = strValue.Replace(",", "").Replace(" ", "");
            errorMessage = "";
            // The caret is cached both from the start and from the end, so it can be put back
            // after reformatting changes the text length.
            int cacheAtStart = txtValue.SelectionStart;
            int cacheFromEnd = txtValue.TextLength - txtValue.SelectionStart;

            // Blank input stores 0 by calling itself with "0", then empties the box and reports
            // false so callers treat blank input as not accepted.
            if (string.IsNullOrWhiteSpace(strValue))
            {
                TrySetValue("0", out string error);
                txtValue.Text = "";
                return false;
            }

            // On every failure below, the text reverts to the last accepted value, the caret goes
            // back to its old offset and _value is left unchanged.
            if (!decimal.TryParse(strValue, out decimal tempValue))
            {
                txtValue.Text = _value.ToString();
                txtValue.SelectionStart = cacheAtStart;
                errorMessage = "Could not parse value " + strValue + " to decimal";
                return false;
            }

            // The minimum is always checked, even when ValidateOnValueChange is false.
            if (!ValidateMinValue(tempValue))
            {
                txtValue.Text = _value.ToString();
                txtValue.SelectionStart = cacheAtStart;
                errorMessage = $"{tempValue} violates the minimum value constraint";
                return false;
            }

            if (ValidateOnValueChange)
            {
                if (!ValidateMaxValue(tempValue))
                {
                    txtValue.Text = _value.ToString();
                    txtValue.SelectionStart = cacheAtStart;
                    errorMessage = $"{tempValue} violates the maximum value constraint";
                    return false;
                }

                // For example, with an increment of 0.05 (two places), 1.234 is refused here.
                if (!ValidateDecimals(tempValue))
                {
                    txtValue.Text = _value.ToString();
                    txtValue.SelectionStart = cacheAtStart;
                    errorMessage = $"{tempValue} violates the number of decimals constraint";
                    return false;
                }

                // For example, with an increment of 0.05, 1.23 % 0.05 = 0.03 and is refused, while
                // 1.25 % 0.05 = 0 passes. An IncrementSize of 0 makes % throw
                // DivideByZeroException to the caller.
                if (!ValidateIncrements(tempValue))
                {
                    txtValue.Text = _value.ToString();
                    txtValue.SelectionStart = cacheAtStart;
                    errorMessage = $"{tempValue} violates the increment constraint. Cannot divide {tempValue} by {_data.IncrementSize}.";
                    return false;
                }
            }

            // Display places come from the increment, so with an increment of 0.01 an accepted 5
            // is shown as "5.00".
            _value = tempValue;
            int decimals = GetFullDecimalLength(_data.IncrementSize);
            FormatValue(_value.ToString(), decimals);

            // The caret is kept at the same distance from the end. For example, "1234|5" with one
            // character after the caret becomes "12,34|5". If the new text is shorter than that
            // distance, the caret goes before the last character.
            if (cacheAtStart == 0)
            {
                txtValue.SelectionStart = 0;
            }
            else if (txtValue.TextLength - cacheFromEnd > 0)
            {
                txtValue.SelectionStart = txtValue.TextLength - cacheFromEnd;
            }
            else
            {
                txtValue.SelectionStart = txtValue.TextLength - 1;
            }

            return true;
        }

        private bool ValidateMinValue(decimal newValue)
        {
            // Inclusive: a value equal to MinimumValue passes.
            return newValue >= MinimumValue;
        }

        private bool ValidateMaxValue(decimal newValue)
        {
            // Inclusive: a value equal to MaximumValue passes.
            return newValue <= MaximumValue;
        }

        private bool ValidateDecimals(decimal newValue)
        {
            // Passes when the value has no more decimal places than IncrementSize, as counted by
            // NumberUtils.GetDecimals.
            return NumberUtils.GetDecimals(newValue) <= NumberUtils.GetDecimals(IncrementSize);
        }

        private bool ValidateIncrements(decimal newValue)
        {
            // Passes only when the value is an exact multiple of IncrementSize.
            return newValue % IncrementSize == 0;
        }

        /// <summary>
        /// Rewrites the text with group separators and a fixed number of decimal places. It does
        /// nothing for empty text, while a rewrite is already under way, or when the text ends in
        /// '.', so "12." can still be typed.
        /// </summary>
        private void FormatValue(string text, int decimals)
        {
            if (text.Length == 0)
            {
                return;
            }

            // Tag is the re-entry flag: true while this method is assigning Text. A non-bool Tag
            // is ignored.
            object val = txtValue.Tag;
            if (val is bool)
            {
                if ((bool)val)
                {
                    return;
                }
            }
            //If the last chanacter is a "." allow the user to keep typing
            if (text.Last() == '.')
                return;

            // Set before Text is assigned, so the TextChanged call this triggers skips formatting.
            txtValue.Tag = true;

            var lastChar = text.Last();

            if (decimal.TryParse(text.Replace(",", "").Replace(" ", ""), out decimal tempValue))
            {
                int selectionStart = txtValue.SelectionStart;
                int initialLength = text.Length;

                // The "N" format adds group separators and pads or rounds to the given places. For
                // example, 1234.5 with 2 places gives "1,234.50" in a culture that groups with
                // commas.
                string stringValue = tempValue.ToString($"N{decimals}");
                // Assigning identical text raises no TextChanged, so the handler is called
                // directly. Listeners then still get TextBoxTextChanged and CurrentTextBoxValue is
                // refreshed.
                bool forceValidationCall = txtValue.Text == stringValue;
                txtValue.Text = stringValue;

                if (forceValidationCall)
                {
                    txtValue_TextChanged(txtValue, EventArgs.Empty);
                }

                // The caret moves by the change in length. Typing the fourth digit of "1234" with
                // the caret at 4 gives "1,234", one character longer, with the caret at 5.
                selectionStart = Math.Max(0, selectionStart + (stringValue.Length - initialLength));
                txtValue.SelectionStart = selectionStart;
            }

            // Cleared after every path so the next text change is formatted again.
            txtValue.Tag = null;
        }

        private int GetFullDecimalLength(decimal value)
        {
            // Counts the digits after '.' in the decimal's printed form, trailing zeros included:
            // 1.500 gives 3 and 7 gives 0.
            var split = value.ToString().Split('.');
            if (split.Length == 1)
            {
                return 0;
            }

            return split[1].Length;
        }

        #endregion Value Handler

        #region Hack

        private void pnlValueTextBoxHolder_Paint(object sender, PaintEventArgs e)
        {
        }

        private void pnlValueTextBoxHolder_Resize(object sender, EventArgs e)
        {
            try
            {
                // The box is kept 5 px narrower than its holder and centred vertically. A 37 px
                // holder with a 16 px box puts Top at 10.
                txtValue.Width = pnlValueTextBoxHolder.Width - 5;
                txtValue.Top = (pnlValueTextBoxHolder.Height - txtValue.Height) / 2;
            }
            catch (Exception error)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(error, "pnlValueTextBoxHolder_Resize");
            }
        }

        /// <summary>
        /// Ensure that the size of the increment and decrement labels are proportional to the panel count
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pnlPlusMinus_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Integer halving: a 37 px panel gives two 18 px buttons and leaves 1 px over.
                lblIncrement.Height = pnlPlusMinus.Height / 2;
                lblDecrement.Height = pnlPlusMinus.Height / 2;
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "pnlPlusMinus_SizeChanged");
            }
        }
        #endregion Hack

        #region Increment Decrement

        private void lblIncrement_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (!Enabled)
                {
                    return;
                }

                // Focus comes first, so txtValue_Enter sets the highlight flag before the value
                // changes.
                txtValue.Focus();

                // The same stepping path that the Up arrow key uses.
                IncrementValue();
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "lblIncrement_MouseDown");
            }
        }

        private void IncrementValue()
        {
            // First the typed text is snapped to the increment grid by the widget's rounding and
            // sent through TrySetValue. If the text does not parse, this step is skipped.
            if (decimal.TryParse(txtValue.Text, out decimal tempValue))
            {
                tempValue = _priceWidget.RoundToIncrement(tempValue, _data.IncrementSize);
                var sucecss = TrySetValue(tempValue.ToString(), out string errorMessage);
            }

            // The step is then added to _value, which is the snapped value if it was accepted. For
            // example, 1.25 + 0.05 prints as "1.30" and is trimmed to "1.3". A whole step such as
            // 9 + 1 = "10" is not trimmed, because trimming would give "1".
            if (_data.IncrementSize.ToString().Contains("."))
            {
                bool z = TrySetValue($"{_value + _data.IncrementSize}".TrimEnd('0'), out string errorMessage);
            }
            else
            {
                bool z1 = TrySetValue($"{_value + _data.IncrementSize}", out string errorMessage);
            }
        }

        private void lblDecrement_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (!Enabled)
                {
                    return;
                }

                // Focus comes first, so txtValue_Enter sets the highlight flag before the value
                // changes.
                txtValue.Focus();

                // The same stepping path that the Down arrow key uses.
                DecrementValue();
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "lblDecrement_MouseDown");
            }
        }

        private void DecrementValue()
        {
            // The same snapping step as in IncrementValue, before the subtraction.
            if (decimal.TryParse(txtValue.Text, out decimal tempValue))
            {
                tempValue = _priceWidget.RoundToIncrement(tempValue, _data.IncrementSize);
                var sucecss = TrySetValue(tempValue.ToString(), out string errorMessage);
            }
            // The step is subtracted from _value. With the default minimum of 0, 0 − 1 = −1 fails
            // the minimum check and the text reverts.
            if (_data.IncrementSize.ToString().Contains("."))
            {
                bool z = TrySetValue($"{_value - _data.IncrementSize}".TrimEnd('0'), out string errorMessage);
            }
            else
            {
                bool z1 = TrySetValue($"{_value - _data.IncrementSize}", out string errorMessage);
            }
        }

        #endregion Increment Decrement

        #region KeyPress

        /// <summary>
        /// Filters keys before the text box applies them. Copy, cut and paste are handled by
        /// control code. For any other key the text as it would be after the key is built, and the
        /// key is dropped if that text does not parse or has more decimal places than the
        /// increment.
        /// </summary>
        private void txtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                //E.handled = true cancels the key on key press
                //E.SuperessKeyPress = true cancel the key on key up and down

                if (sender is TextBox textbox)
                {
                    // Clipboard.SetText refuses an empty string, so an empty box makes this throw;
                    // the catch below logs it.
                    if (e.KeyChar == 3 && ModifierKeys == Keys.Control) // CTRL+C - Copy
                    {
                        // Copy the selected text. If there is no selected test - copy all the text
                        if (textbox.SelectedText == "")
                            textbox.SelectAll();

                        Clipboard.SetText (textbox.SelectedText);
                        e.Handled = true;
                        return;
                    }
                    // Control code 24 with Ctrl: copies the selection, or all text if none is
                    // selected, then removes it from the box.
                    if (e.KeyChar == 24 && ModifierKeys == Keys.Control) // CTRL+X - Cut
                    {
                        // Copy the selected text. If there is no selected test - copy all the text
                        if (textbox.SelectedText == "")
                            textbox.SelectAll();

                        Clipboard.SetText(textbox.SelectedText);
                        // Clearing the selected text raises TextChanged, which updates
                        // CurrentTextBoxValue or resets _value when the box ends up empty.
                        textbox.SelectedText = "";

                        e.Handled = true;
                        return;
                    }
                    // A pasted number goes through the Value setter, so colouring, trimming and
                    // every TrySetValue check apply; text that does not parse is dropped.
                    if (e.KeyChar == 22 && ModifierKeys == Keys.Control) // CTRL+V - Paste
                    {
                        // Only if the text contains decimal data
                        if (Clipboard.ContainsText() && decimal.TryParse(Clipboard.GetText(), out decimal a))
                        {
                            this.Value = a;
                        }

                        // The default paste is not allowed - so it gets handled
                        e.Handled = true;

                        return;
                    }
                    // Enter is consumed here and starts the accept path instead of being passed
                    // on.
                    if (e.KeyChar == '\r')
                    {
                        e.Handled = true;
                        ValidateAndInvokeNewValueAccepted();
                        return;
                    }
                    // The selected text is removed first, as the keystroke would replace it.
                    string result = textbox.Text.Remove(textbox.SelectionStart, textbox.SelectionLength);

                    // A '.' typed into an empty box, or over a full selection, becomes "0." with
                    // the caret after the dot; FormatValue leaves a trailing '.' alone.
                    if (e.KeyChar == '.' && string.IsNullOrEmpty(result))
                    {
                        e.Handled = true;
                        textbox.Text = $"0.";
                        textbox.SelectionStart = 2;
                        return;
                    }
                    if (e.KeyChar == '\b')
                    {
                        if (textbox.SelectionStart > 0 && textbox.SelectionLength == 0)
                        {
                            result = result.Remove(textbox.SelectionStart - 1);
                        }
                    }
                    else if (e.KeyChar == '.')
                    {
                        // '.' is inserted at the caret; a second dot makes the parse below fail.
                        result = result.Insert(textbox.SelectionStart, (e.KeyChar.ToString()));
                    }
                    else if (char.IsDigit(e.KeyChar))
                    {
                        // Digits are inserted at the caret, as the text box would place them.
                        result = result.Insert(textbox.SelectionStart, (e.KeyChar.ToString()));
                    }
                    else
                    {
                        // Any other character, such as a letter, '-' or ',', is suppressed.
                        // Negative numbers therefore come only through Value, paste or
                        // decrementing.
                        e.Handled = true;
                        return;
                    }

                    // Text that ends up empty is let through; TextChanged then resets the value to
                    // 0.
                    if (string.IsNullOrWhiteSpace(result))
                    {
                        return;
                    }

                    // For example, "1.2" followed by '.' gives "1.2.", which fails to parse, so
                    // the key is dropped.
                    if (!decimal.TryParse(result, out decimal tempValue))
                    {
                        e.Handled = true;
                        return;
                    }

                    // For example, with an increment of 0.01, typing '4' after "1.23" gives three
                    // places against two and the key is dropped.
                    if (GetFullDecimalLength(tempValue) > GetFullDecimalLength(_data.IncrementSize))
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "txtValue_KeyPress");
            }
        }

        /// <summary>
        /// Handles Delete next to separators, select-all, arrow-key stepping and Escape. Delete is
        /// left for the text box to carry out, while the other keys are marked handled.
        /// </summary>
        private void txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textbox)
                {
                    if (e.KeyValue == (int)Keys.Delete)
                    {
                        // A caret at the end has nothing to delete, so the default Delete runs
                        // unchanged.
                        if (textbox.Text.Length == textbox.SelectionStart)
                        {
                            return;
                        }
                        // If the next character is a group separator or a space, the caret steps
                        // over it, so Delete removes the digit after it. For example, in "1,234"
                        // with the caret before ',', the '2' is deleted.
                        if (textbox.SelectionStart > 0 && (textbox.Text[textbox.SelectionStart] == ',' || char.IsWhiteSpace(textbox.Text[textbox.SelectionStart])))
                        {
                            textbox.SelectionStart++;
                        }
                    }
                    else if (ModifierKeys == Keys.Control && e.KeyCode == Keys.A)
                    {
                        // CTRL+A - Select all in the text box
                        textbox.SelectAll();
                        // The box is focused after select-all so the selection is visible.
                        textbox.Focus();
                        e.Handled = true;
                    }
                    else if (e.KeyValue == Keys.Up.GetHashCode())
                    {
                        // Up steps the value by one increment, using the same path as the +
                        // button.
                        IncrementValue();
                        e.Handled = true;
                    }
                    else if (e.KeyValue == Keys.Down.GetHashCode())
                    {
                        // Down steps the value down by one increment, using the same path as the −
                        // button.
                        DecrementValue();
                        e.Handled = true;
                    }
                    else if (e.KeyValue == Keys.Escape.GetHashCode())
                    {
                        // Escape only notifies listeners; it does not clear the box or restore a
                        // value.
                        InputCanceled?.Invoke(this, new EventArgs());
                        e.Handled = true;
                    }
                }
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "txtValue_KeyDown");
            }
        }

        #endregion KeyPress

        #region UI

        private void lblIncrementDecrement_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                // Leaving a step button recomputes both hover backgrounds from the current cursor
                // position.
                lblIncrementDecrementBoarders();
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "lblIncrementDecrement_MouseLeave");
            }
        }

        private void lblIncrementDecrement_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // Each mouse move recomputes both hover backgrounds from the cursor position.
                lblIncrementDecrementBoarders();
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "lblIncrementDecrement_MouseMove");
            }
        }

        /// <summary>
        /// Set the backcolor Of the indcrement and decrement buttons depending on if the cursor is over the control
        /// </summary>
        private void lblIncrementDecrementBoarders()
        {
            // Colours each step button from the cursor position: a hovered button gets a shifted
            // shade of BackColor, the other goes back to ThemeColors.Empty. When disabled, the
            // previous colours stay.
            if (!Enabled)
            {
                return;
            }

            var screenLocation = lblIncrement.PointToScreen(Point.Empty);
            Point cursorPoint = MousePosition;
            // The hover area is inset 2 px on each side, so a cursor on a button's outer edge does
            // not count as over it.
            Rectangle tempRect = new(screenLocation.X + 2, screenLocation.Y + 2, lblIncrement.Width - 4, lblIncrement.Height - 4);

            // ShiftColor gets +20 under the dark theme and −10 otherwise.
            var colorFactor = UserSettings.Instance.SelectedTheme == Theming.Theme.Dark ? 20 : -10;
            if (tempRect.Contains(cursorPoint))
            {
                lblIncrement.BackColor = ThemeColors.ShiftColor(BackColor, colorFactor);
            }
            else
            {
                lblIncrement.BackColor = ThemeColors.Empty;
            }

            // The decrement button is tested against the same cursor position, with the same 2 px
            // inset.
            var localScreenLocation = lblDecrement.PointToScreen(Point.Empty);
            tempRect = new Rectangle(localScreenLocation.X + 2, localScreenLocation.Y + 2, lblDecrement.Width - 4, lblDecrement.Height - 4);

            if (tempRect.Contains(cursorPoint))
            {
                lblDecrement.BackColor = ThemeColors.ShiftColor(BackColor, colorFactor);
            }
            else
            {
                lblDecrement.BackColor = ThemeColors.Empty;
            }
        }

        private void NumericValueControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Border colour priority: DisabledGray when disabled, else the active-link colour
                // while focused with HighlightOnFocus on, else PaddingFillColour.
                Color padColour = HighlightOnFocus && _textBoxEnter ? ThemeColors.LBL_ActiveLinkColor : PaddingFillColour;

                if (!Enabled)
                {
                    padColour = ThemeColors.DisabledGray;
                }

                // Line draws a one-pixel solid border around the client area; Gradient hands off
                // to the shared helper; other styles draw no border.
                if (_borderStyle == CustomControls.swBorderStyle.Line)
                {
                    ControlPaint.DrawBorder(e.Graphics, ClientRectangle, padColour, ButtonBorderStyle.Solid);
                }
                else if (_borderStyle == CustomControls.swBorderStyle.Gradient)
                {
                    Sandwich.Forms.Utils.PaintGradientBorder(sender, e, padColour);
                }
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "NumericValueControl_Paint");
            }
        }

        #endregion UI

        #region Button Events

        private void ucCurrencyDropDown_SelectedItemChanged(object sender, EventArgs e)
        {
            try
            {
                // A drop-down pick goes through SelectNewCurrency, which updates SelectedCurrency
                // and ValueType and raises CurrencySelectionChanged when either changed.
                SelectNewCurrency(ucCurrencyDropDown.SelectedItem.ToString());
            }
            catch (Exception error)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(error, "ucCurrencyDropDown_SelectedItemChanged");
            }
        }

        #endregion Button Events

        #region TextBox Events

        private void txtValue_Enter(object sender, EventArgs e)
        {
            try
            {
                // The flag is set before the event and the Invalidate, so the repaint shows the
                // focus highlight.
                _textBoxEnter = true;
                TextBoxEnter?.Invoke(this, e);
                Invalidate();
            }
            catch (Exception error)
            {
                _logger?.Error_UI(error, "txtValue_Enter");
            }
        }

        private void txtValue_Leave(object sender, EventArgs e)
        {
            try
            {
                // Clearing the flag and repainting returns the border to its unfocused colour.
                _textBoxEnter = false;
                Invalidate();
            }
            catch (Exception error)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(error, "txtValue_Leave");
            }
        }

        #endregion TextBox Events

        #region GUI

        /// <summary>
        /// Draws a label's string Tag instead of its Text, left aligned and vertically centred, in
        /// a rectangle 1 px smaller than the label. Labels whose Tag is not a string get nothing
        /// extra.
        /// </summary>
        private void lbl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Label lbl)
                {
                    return;
                }

                if (lbl.Tag is not string tag)
                {
                    return;
                }

                Rectangle measureRect = new Rectangle(
                                        x: 0,
                                        y: 0,
                                        width: lbl.Width - 1,
                                        height: lbl.Height - 1);

                TextRenderer.DrawText(e.Graphics, tag, lbl.Font,
                                      measureRect, lbl.ForeColor,
                                      TextFormatFlags.NoPadding |
                                      TextFormatFlags.VerticalCenter);
            }
            catch (Exception error)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(error, "lbl_Paint");
            }
        }

        /// <summary>
        /// Like lbl_Paint, but the Tag is centred both ways and drawn in DisabledGray while the
        /// control is disabled.
        /// </summary>
        private void lblIncrementDecrement_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Label lbl)
                {
                    return;
                }

                if (lbl.Tag is not string tag)
                {
                    return;
                }

                Color drawColor;
                if (Enabled)
                {
                    drawColor = lbl.ForeColor;
                }
                else
                {
                    drawColor = ThemeColors.DisabledGray;
                }

                Rectangle measureRect = new Rectangle(
                                       x: 0,
                                       y: 0,
                                       width: lbl.Width - 1,
                                       height: lbl.Height - 1);


                TextRenderer.DrawText(e.Graphics, tag, lbl.Font,
                                      measureRect, drawColor,
                                      TextFormatFlags.NoPadding |
                                      TextFormatFlags.HorizontalCenter |
                                      TextFormatFlags.VerticalCenter);
            }
            catch (Exception error)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(error, "lblIncrementDecrement_Paint");
            }
        }

        #endregion GUI

        /// <summary>
        /// The border is drawn around ClientRectangle, so a resize needs a full repaint to move it.
        /// </summary>
        private void NumericValueControl_Resize(object sender, EventArgs e)
        {
            try
            {
                Invalidate();
            }
            catch (Exception error)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(error, "NumericValueControl_Resize");
            }
        }

    }
}
