/*
 * Shows, for one selected exchange account and one selected instrument, the balance available for
 * trading along with margin mode, leverage and position mode, each as a clickable link. Callers
 * push selections in through SelectNewAccount and SelectNewInstrument. Each of these stores the
 * new selection, refreshes the instrument labels through UpdateAccountInstrument and then the
 * balance through DisplayAvailableBalance, and every label write is routed to the UI thread with
 * Invoke. Purpose switches the layout between a two-column grid and a single stacked column.
 * Clicking a balance raises AvailableBalance_Clicked with an amount and a currency, and clicking a
 * margin, leverage or position value opens a modal adjustment dialog.
 */
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.ComponentModel;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public class ucAccountInfo : UserControl, IDMASelection
    {
        // Fields
        private ucAccountInfo.AccountInfoPurpose _purpose;
        /// <summary>
        /// Read only when SelectNewInstrument rebuilds its labels, where it gates the margin info
        /// icon for non-spot instruments. Changing it does not alter an icon that is already shown.
        /// </summary>
        private bool _showMarginInfo = true;
        private ISWExchange? _selectedSwExchange = null;
        private SWInstrument_Display _selectedInstrument = null;
        /// <summary>
        /// Counts ObjectDisposedExceptions swallowed by UpdateAccountInstrument. A warning is
        /// logged on the 5th, 10th, 15th and later multiples.
        /// </summary>
        private int _objectDisposedExceptionCounter;

        private IContainer components;
        private TableLayoutPanel tpnlMain;
        private swLabel lblLeverage;
        private swLabel lblMarginMode;
        private swLinkLabel lblMarginMode_Value;
        private swLabel lblAvailableBalance;
        private swLinkLabel lblAvailableBalance_Value1;
        private swLinkLabel lblAvailableBalance_Value2;
        private swLinkLabel lblLeverage_Value;
        private Panel pnlMarginMode;
        private swLabel lblMarginInfo;
        private Panel pnlMarginModeValue;
        private ToolTip toolTip1;
        private swLinkLabel lblHedgeMode_Value;
        private swLabel lblHedgeMode;


        // Properties
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get { return base.BackColor; }
            set { base.BackColor = value; }
        }

        /// <summary>
        /// _purpose starts at DMA, the enum's zero value. Assigning DMA to a new control therefore
        /// exits early, and the designer's two-column layout stays as built by InitializeComponent.
        /// </summary>
        public ucAccountInfo.AccountInfoPurpose Purpose
        {
            get { return _purpose; }
            set
            {
                if (_purpose == value) { return; }
                _purpose = value;
                SetUpControlForPurpose();
            }
        }
        /// <summary>
        /// Resets the table's rows and columns for the current purpose, then places the controls in
        /// cells and gives every heading and every value the same spacing, label type and
        /// alignment. The margin-mode heading and its value are placed through their container
        /// panels, pnlMarginMode and pnlMarginModeValue, because each panel shares its cell with
        /// another control: the info icon in one, the second balance in the other.
        /// </summary>
        private void SetUpControlForPurpose()
        {
            // clear and reset the table layoyt
            tpnlMain.RowStyles.Clear();
            tpnlMain.RowCount = 0;
            tpnlMain.ColumnCount = 0;
            tpnlMain.ColumnCount = 0;

            // lblMarginInfo is left out of this list, so the info icon keeps its designer styling
            // in both layouts.
            List<swLabel> allSectionLabels = new List<swLabel>
            {
                lblAvailableBalance,
                lblMarginMode,
                lblLeverage,
                lblHedgeMode
            };

            List<swLinkLabel> allSectionValueLabels = new List<swLinkLabel>
            {
                lblAvailableBalance_Value1,
                lblAvailableBalance_Value2,
                lblMarginMode_Value,
                lblLeverage_Value,
                lblHedgeMode_Value
            };

            // assign style based off the purpose
            Padding sectionLabelPadding;
            Padding sectionLabelInnerPadding;
            Padding sectionValueLabelMargin;
            Padding sectionValueLabelPadding;
            swLabel.Type sectionLabelType;
            swLabel.Type sectionValueLabelType;
            ContentAlignment sectionLabelAlignment;
            ContentAlignment sectionValueLabelAlignment;
            swLabel.FontWeight sectionValueLabelFontWeight;
            // DOM and any value not handled above take the single-column default branch.
            switch (_purpose)
            {
                case AccountInfoPurpose.DMA:
                    // setup table layout panel
                    tpnlMain.ColumnCount = 2;
                    tpnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
                    tpnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

                    // Four rows of 25% each, in this order: balance, margin mode, leverage,
                    // position mode. Headings go in column 0 and values in column 1.
                    tpnlMain.RowCount = 4;
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.Percent, 25));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.Percent, 25));

                    // set up labels layout
                    sectionLabelPadding = new Padding(4, 0, 4, 0);
                    sectionLabelInnerPadding = new Padding(12, 0, 0, 0);
                    sectionValueLabelMargin = new Padding(4, 3, 15, 3);
                    sectionValueLabelPadding = new Padding(0);
                    sectionLabelType = swLabel.Type.DMASub;
                    sectionValueLabelType = swLabel.Type.DMATitle;
                    sectionLabelAlignment = ContentAlignment.MiddleLeft;
                    sectionValueLabelAlignment = ContentAlignment.MiddleRight;
                    sectionValueLabelFontWeight = swLabel.FontWeight.Semibold;

                    // set up lables position
                    tpnlMain.SetCellPosition(lblAvailableBalance, new TableLayoutPanelCellPosition(0, 0));
                    tpnlMain.SetCellPosition(pnlMarginMode, new TableLayoutPanelCellPosition(0, 1));
                    tpnlMain.SetCellPosition(lblLeverage, new TableLayoutPanelCellPosition(0, 2));
                    tpnlMain.SetCellPosition(lblHedgeMode, new TableLayoutPanelCellPosition(0, 3));

                    tpnlMain.SetCellPosition(lblAvailableBalance_Value1, new TableLayoutPanelCellPosition(1, 0));
                    tpnlMain.SetCellPosition(pnlMarginModeValue, new TableLayoutPanelCellPosition(1, 1));
                    tpnlMain.SetCellPosition(lblLeverage_Value, new TableLayoutPanelCellPosition(1, 2));
                    tpnlMain.SetCellPosition(lblHedgeMode_Value, new TableLayoutPanelCellPosition(1, 3));
                    break;

                case AccountInfoPurpose.DOM:
                default:

                    // setup table layout panel
                    tpnlMain.ColumnCount = 1;
                    tpnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

                    // Headings and values alternate down one column. Heights are set on the
                    // controls here: 20 for headings and 14 for values.
                    tpnlMain.RowCount = 9;
                    lblAvailableBalance.Height = 20;
                    lblAvailableBalance_Value1.Height = 14;

                    pnlMarginMode.Height = 20;
                    pnlMarginModeValue.Height = 14;

                    lblLeverage.Height = 20;
                    lblLeverage_Value.Height = 14;

                    lblHedgeMode.Height = 20;
                    lblHedgeMode_Value.Height = 14;


                    // These rows are AutoSize, so each takes its height from the control placed in
                    // it. The ninth row gets no control.
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.AutoSize, 20));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.AutoSize, 14));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.AutoSize, 20));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.AutoSize, 14));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.AutoSize, 20));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.AutoSize, 14));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.AutoSize, 20));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.AutoSize, 14));
                    tpnlMain.RowStyles.Add(new RowStyle(SizeType.AutoSize, 100));

                    // set up labels layout
                    sectionLabelPadding = new Padding(0);
                    sectionLabelInnerPadding = new Padding(0);
                    sectionValueLabelMargin = new Padding(0);
                    sectionValueLabelPadding = new Padding(0);
                    sectionLabelType = swLabel.Type.DMASub;
                    sectionValueLabelType = swLabel.Type.DMATitle;
                    // A bottom-aligned heading over a top-aligned value keeps each pair visually
                    // close.
                    sectionLabelAlignment = ContentAlignment.BottomLeft;
                    sectionValueLabelAlignment = ContentAlignment.TopLeft;
                    sectionValueLabelFontWeight = swLabel.FontWeight.Semibold;

                    // set up lables position
                    tpnlMain.SetCellPosition(lblAvailableBalance, new TableLayoutPanelCellPosition(0, 0));
                    tpnlMain.SetCellPosition(lblAvailableBalance_Value1, new TableLayoutPanelCellPosition(0, 1));

                    tpnlMain.SetCellPosition(pnlMarginMode, new TableLayoutPanelCellPosition(0, 2));
                    tpnlMain.SetCellPosition(pnlMarginModeValue, new TableLayoutPanelCellPosition(0, 3));

                    tpnlMain.SetCellPosition(lblLeverage, new TableLayoutPanelCellPosition(0, 4));
                    tpnlMain.SetCellPosition(lblLeverage_Value, new TableLayoutPanelCellPosition(0, 5));

                    tpnlMain.SetCellPosition(lblHedgeMode, new TableLayoutPanelCellPosition(0, 6));
                    tpnlMain.SetCellPosition(lblHedgeMode_Value, new TableLayoutPanelCellPosition(0, 7));
                    break;
            }

            // format controls
            foreach (swLabel lbl in allSectionLabels)
            {
                lbl.Margin = sectionLabelPadding;
                lbl.Padding = sectionLabelInnerPadding;

                lbl.LabelType = sectionLabelType;
                lbl.TextAlign = sectionLabelAlignment;
            }

            // The panels fill table cells in place of a label, so they get the same padding and
            // margin that a label in that cell would have.
            pnlMarginMode.Padding = sectionLabelInnerPadding;
            pnlMarginMode.Margin = sectionLabelPadding;

            foreach (swLinkLabel lbl in allSectionValueLabels)
            {
                lbl.Margin = sectionValueLabelMargin;
                lbl.Padding = sectionValueLabelPadding;

                lbl.LabelType = sectionValueLabelType;
                lbl.TextAlign = sectionValueLabelAlignment;
                lbl.FontWeighting = sectionValueLabelFontWeight;
            }

            // The value panel holds lblMarginMode_Value and lblAvailableBalance_Value2, and it
            // takes the value-cell spacing for the same reason.
            pnlMarginModeValue.Padding = sectionValueLabelPadding;
            pnlMarginModeValue.Margin = sectionValueLabelMargin;
        }
        public bool ShowMarginInfo
        {
            get { return _showMarginInfo; }
            set { _showMarginInfo = value; }
        }


        // Events
        public event EventHandler<AvailableBalanceEventArgs>? AvailableBalance_Clicked;


        // Cache variables
        private string _balCacheSymbolSW = "";
        /// <summary>
        /// -1 marks that no balance is cached. resetLabels sets both back to -1, so the next
        /// successful fetch repaints unless it returns -1 for both balances with the same cached
        /// symbol.
        /// </summary>
        private decimal _balCacheBal1 = -1;
        private decimal _balCacheBal2 = -1;


        // Constructor Destructors
        public ucAccountInfo()
        {
            InitializeComponent();

            // The designer docks this label Left. Fill lets it take the whole value panel when the
            // spot layout shows it in place of the margin mode value.
            lblAvailableBalance_Value2.Dock = DockStyle.Fill;

            SetTheme();
            // Removed again in Dispose, so a disposed control is not called back when the theme
            // changes.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }
        /// <summary>
        /// Skipped in the designer, where no exchange is available. Any error is logged, and a
        /// failure of the logger itself is swallowed so that it cannot escape an async void
        /// handler.
        /// </summary>
        private async void ucAccountInfo_Load(object sender, EventArgs e)
        {
            try
            {
                if (!DesignMode)
                {
                    await DisplayAvailableBalance();
                    await UpdateAccountInstrument();
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "ucAccountInfo_Load"); } catch (Exception) { }
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribes from the theme event registered in the constructor before the
                // designer components are disposed.
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        // Methods
        public void SetTheme()
        {
            // style the content control back colour
            this.BackColor = ThemeColors.WB_BackColor;
            // Applies theme colours through ThemeIcons to the direct child controls, with false as
            // its second argument.
            ThemeIcons.SetColours(this.Controls, false);
        }
        /// <summary>
        /// Walks the control tree depth-first, recursing into every child collection. Plain labels
        /// get gray text, and link labels get the active link colour with gray when disabled. A
        /// LinkLabel is also a Label, so it receives both treatments.
        /// </summary>
        private void SetLabelColor(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control.Controls.Count > 0)
                {
                    SetLabelColor(control.Controls);
                }

                if (control is Label lbl)
                {
                    lbl.ForeColor = ThemeColors.PlainTextGray;
                }
                if (control is LinkLabel lnklbl)
                {
                    lnklbl.LinkColor = ThemeColors.LBL_ActiveLinkColor;
                    lnklbl.DisabledLinkColor = ThemeColors.PlainTextGray;
                }
            }
        }
        /// <summary>
        /// Any error is logged rather than thrown, because this async void handler runs from an
        /// event with no caller to catch it.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged"); } catch (Exception) { }
            }
        }
        /// <summary>
        /// Returns without work when given the same instance, or when the new instrument has the
        /// same exchange symbol and needs no margin-mode or hedge-mode refresh. Otherwise the field
        /// is updated before the labels are rebuilt, so both refresh calls below read the new
        /// selection.
        /// </summary>
        public async Task SelectNewInstrument(SWInstrument_Display? selectedInstrument)
        {
            if (_selectedInstrument == selectedInstrument) { return; }
            if (_selectedInstrument is not null &&
                _selectedInstrument.IsSameExchangeSWSymbol(selectedInstrument) &&
                !_selectedInstrument.MarginModeUpdateRequired(selectedInstrument) &&
                !_selectedInstrument.HedgeModeUpdateRequired(selectedInstrument))
            { return; }


            _selectedInstrument = selectedInstrument;

            // Spot instruments have no margin, so the margin-mode row is reused as a second
            // balance heading. Its value panel then shows lblAvailableBalance_Value2 in place of
            // the margin mode value, and the leverage and position rows are hidden. A null
            // instrument counts as non-spot.
            void updateLabels()
            {
                var isSpot = (selectedInstrument is not null) && selectedInstrument.GetInstrumentKindSW() == InstrumentKindSW.Spot;

                lblAvailableBalance.Text = isSpot ? "Available Balance 1:" : "Available Balance";
                lblMarginInfo.Visible = _showMarginInfo && !isSpot;

                lblMarginMode.Text = isSpot ? "Available Balance 2:" : "Margin Mode:";
                // Fill lets the longer "Available Balance 2:" text use the whole panel. Left keeps
                // room for the info icon docked beside it.
                lblMarginMode.Dock = isSpot ? DockStyle.Fill : DockStyle.Left;
                lblLeverage.Visible = !isSpot;
                lblLeverage_Value.Visible = !isSpot;
                lblMarginMode_Value.Visible = !isSpot;

                lblAvailableBalance_Value2.Visible = isSpot;

                lblHedgeMode.Visible = !isSpot;
                lblHedgeMode_Value.Visible = !isSpot;
            }

            if (InvokeRequired)
            {
                Invoke(updateLabels);
            }
            else
            {
                updateLabels();
            }

            // The instrument labels are refreshed first and the balance after. Balance fetching
            // awaits the exchange and can be the slower step.
            await UpdateAccountInstrument();

            await DisplayAvailableBalance();
        }
        public async Task SelectNewAccount(ISWExchange? account, ExchangeName? exchangeName)
        {
            try
            {
                // The comparison is by reference, so re-selecting the same account object triggers
                // no refresh. Errors are logged here without the inner guard that the event
                // handlers use.
                if (_selectedSwExchange == account) return;

                _selectedSwExchange = account;

                await UpdateAccountInstrument();

                await DisplayAvailableBalance();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "SelectNewAccount");
            }
        }
        public async Task UpdateAccountInstrument()
        {
            try
            {
                // Returns early so a refresh that arrives after teardown does not touch controls
                // that are being or have been disposed.
                if (Disposing || IsDisposed) { return; }

                void updateLabels()
                {
                    // With no instrument, every value shows the "-" placeholder and the info icon
                    // is hidden. With an instrument but no account, the values are reset but the
                    // icon's visibility is left as it was.
                    if (_selectedInstrument is null)
                    {
                        // clear the current label value
                        lblMarginInfo.Visible = false;
                        ResetLinkLabels(lblMarginMode_Value);
                        ResetLinkLabels(lblLeverage_Value);
                        ResetLinkLabels(lblHedgeMode_Value);
                        return;
                    }

                    if (_selectedSwExchange is null)
                    {
                        ResetLinkLabels(lblMarginMode_Value);
                        ResetLinkLabels(lblLeverage_Value);
                        ResetLinkLabels(lblHedgeMode_Value);
                        return;
                    }

                    // MarginMode.None shows "-". Any other mode is shown by its enum name and is
                    // made clickable.
                    if (_selectedInstrument.MarginMode == MarginMode.None)
                    {
                        ResetLinkLabels(lblMarginMode_Value);
                    }
                    else
                    {
                        lblMarginMode_Value.Text = _selectedInstrument.MarginMode.ToString();
                        lblMarginMode_Value.LinkBehavior = LinkBehavior.HoverUnderline;
                        lblMarginMode_Value.Enabled = true;
                    }

                    // The leverage shown is the one that matches the current margin mode,
                    // formatted with two decimals after an "x", so a cross leverage of 10 reads
                    // "x10.00". Any other mode, or a missing leverage value, shows "-".
                    if (_selectedInstrument.MarginMode == MarginMode.Cross
                        && _selectedInstrument.CrossMarginLeverage is not null)
                    {
                        lblLeverage_Value.Text = $"x{(_selectedInstrument.CrossMarginLeverage ?? 0).ToString("N2")}";
                        lblLeverage_Value.LinkBehavior = LinkBehavior.HoverUnderline;
                        lblLeverage_Value.Enabled = true;
                    }
                    else if (_selectedInstrument.MarginMode == MarginMode.Isolated
                        && _selectedInstrument.IsolatedMarginLeverage is not null)
                    {
                        lblLeverage_Value.Text = $"x{(_selectedInstrument.IsolatedMarginLeverage ?? 0).ToString("N2")}";
                        lblLeverage_Value.LinkBehavior = LinkBehavior.HoverUnderline;
                        lblLeverage_Value.Enabled = true;
                    }
                    else
                    {
                        ResetLinkLabels(lblLeverage_Value);
                    }

                    // HedgeMode true reads "Hedge" and false reads "One-Way". This label is always
                    // clickable once both selections exist.
                    lblHedgeMode_Value.Text = _selectedInstrument.HedgeMode ? "Hedge" : "One-Way";
                    lblHedgeMode_Value.LinkBehavior = LinkBehavior.HoverUnderline;
                    lblHedgeMode_Value.Enabled = true;
                }

                if (InvokeRequired || InvokeRequired)
                {
                    Invoke(updateLabels);
                }
                else
                {
                    updateLabels();
                }
            }
            catch (ObjectDisposedException)
            {
                // ObjectDisposedException is counted and not rethrown. Every other exception is
                // logged through Error_UI.
                _objectDisposedExceptionCounter++;
                if (_objectDisposedExceptionCounter % 5 == 0)
                {
                    await WinFormsServiceProvider.Logger.LogWarningMessageOnce($"{this.Name} has encountered {_objectDisposedExceptionCounter} ObjectDisposedException(s) and this is blowing up debug builds, causing developers to spend time finding these swallowed problems. Please sort out logic to prevent this.", null);
                }
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error_UI(ex, "UpdateAccountInstrument");
            }
        }
        /// <summary>
        /// Shows the "-" placeholder and disables the link. A disabled LinkLabel raises no
        /// LinkClicked, so placeholders cannot open the dialog or send a balance.
        /// </summary>
        private void ResetLinkLabels(LinkLabel lbl)
        {
            lbl.Text = "-";
            lbl.LinkBehavior = LinkBehavior.NeverUnderline;
            lbl.Enabled = false;
        }
        private async void lblMarginInfo_Click(object sender, EventArgs e)
        {
            try
            {
                // A null instrument returns before the lookup. The help text is chosen by the
                // instrument's exchange, not by the account.
                if (_selectedInstrument is null) return;

                var helper = LeverageMarginHelper.GetHelper(_selectedInstrument.ExchangeName);
                // Passes the helper's FilePath and HeadingText to swMessageBox at a size of 1000
                // by 1000.
                swMessageBox.Show(helper.FilePath, helper.HeadingText, MessageBoxButtons.OK, new Size(1000, 1000));
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "lblMarginInfo_Click"); } catch (Exception) { }
            }
        }
        /// <summary>
        /// Shared by the margin mode, leverage and position mode values. It requires both an
        /// account and an instrument, and it shows the dialog modally. The using block disposes the
        /// form once it closes.
        /// </summary>
        private async void lblLeverageMarginHedge_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (_selectedSwExchange is null)
                {
                    swMessageBox.Show("An account selection is required", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (_selectedInstrument is null)
                {
                    swMessageBox.Show("An instrument selection is required", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                using (var frm = new LeverageAndMargin.frmAdjustLeverageMargin(_selectedInstrument, _selectedSwExchange))
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "lblLeverageMarginHedge_LinkClicked"); } catch (Exception) { }
            }
        }


        // Async load balance stuff
        public async Task DisplayAvailableBalance()
        {
            // Checks in order: the control is alive, both selections exist, and the account and
            // instrument belong to the same exchange. It then fetches the balance, drops the
            // result if the selection changed or nothing changed, formats two balances and writes
            // them on the UI thread.
            if (Disposing || IsDisposed) { return; }
            void resetLabels()
            {
                ResetLinkLabels(lblAvailableBalance_Value1);
                lblAvailableBalance_Value2.Text = "";
                _balCacheBal1 = -1;
                _balCacheBal2 = -1;
            }

            // With either selection missing, the first balance shows "-", the second is blanked
            // and the cache is cleared, so the next real fetch always repaints.
            if (_selectedSwExchange is null || _selectedInstrument is null)
            {
                if (InvokeRequired)
                {
                    Invoke(resetLabels);
                }
                else
                {
                    resetLabels();
                }
                return;
            }

            // An account from another exchange cannot trade this instrument, so its balance is
            // cleared and never shown against it.
            if (_selectedSwExchange.SWExchangeInfo.KeyDTO.ExchangeName != _selectedInstrument.ExchangeName)
            {
                if (InvokeRequired)
                {
                    Invoke(resetLabels);
                }
                else
                {
                    resetLabels();
                }
                return;
            }

            // This return leaves the labels showing whatever they held before.
            if (_selectedSwExchange.SWExchangeInfo.IsDisposed) { return; }

            // Snapshots the selections taken before the await, so they can be compared by
            // reference once the fetch completes.
            var requestAccount = _selectedSwExchange;
            var requestInstrument = _selectedInstrument;
            var balance = await requestAccount.GetAvailableBalanceForTrading(requestInstrument.SymbolSW);
            // A selection changed during the fetch is left to the newer call.
            if (!ReferenceEquals(requestAccount, _selectedSwExchange) || !ReferenceEquals(requestInstrument, _selectedInstrument)) { return; }

            // All three values must match the cache. A change of symbol forces a repaint even when
            // the amounts are equal.
            if ((balance.AvailableBalance1 == _balCacheBal1) &&
                (balance.AvailableBalance2 == _balCacheBal2) &&
                _selectedInstrument.SymbolSW == _balCacheSymbolSW)
            {
                return; // reduce the amount of paint updates
            }

            _balCacheBal1 = balance.AvailableBalance1;
            _balCacheBal2 = balance.AvailableBalance2;
            _balCacheSymbolSW = _selectedInstrument.SymbolSW;

            // Spot - show two balaces and order the tradeable balace before the account currency balance 
            BalanceHelper bal1 = new BalanceHelper();
            BalanceHelper bal2 = new BalanceHelper();

            // Formats a balance held in the instrument's quantity currency using the value
            // returned by RoundQuantityStepSizeDown. A nonzero balance that rounds below
            // MinQuantity shows "0" with the currency, HasValue false and a tooltip giving the raw
            // amount. For example, if 0.00123 rounds to 0.001 and MinQuantity is 0.002, the text
            // is "0" and the tradeable balance is 0. A zero balance skips the minimum check and is
            // shown as is.
            BalanceHelper calculate(decimal value)
            {
                BalanceHelper bal = new();
                bal.Currency = _selectedInstrument.GetDefaultQuantityCurrency();
                decimal roundDown = InstrumentHelper.RoundQuantityStepSizeDown(_selectedInstrument, value);
                var bal1Decimals = NumberUtils.GetDecimals(roundDown);

                if (value != 0 && _selectedInstrument.MinQuantity is not null && roundDown < _selectedInstrument.MinQuantity)
                {
                    bal.Text = $"0 {_selectedInstrument.GetDefaultQuantityCurrency()}";
                    bal.HasValue = false;
                    bal.TradeableBalance = 0;
                    bal.ToolTip = $"{value} {_selectedInstrument.GetDefaultQuantityCurrency()} < min order size";
                }
                else
                {
                    bal.Text = $"{roundDown.ToString($"N{bal1Decimals}")} {_selectedInstrument.GetDefaultQuantityCurrency()}";
                    bal.HasValue = true;
                    bal.ToolTip = "";
                    bal.TradeableBalance = roundDown;
                }

                return bal;
            }

            // Formats a balance in any other currency without step rounding. The decimal count
            // comes from RoundDecimalForDisplay, but the unrounded value is printed with that many
            // decimals. A zero value with an empty currency yields blank text and HasValue false.
            BalanceHelper calculate2(decimal value, string currency)
            {
                BalanceHelper bal = new() { Currency = currency };
                var bal2Decimals = NumberUtils.GetDecimals(NumberUtils.RoundDecimalForDisplay(value));
                if (value == 0 && String.IsNullOrEmpty(currency))
                {
                    bal.Text = "";
                    bal.HasValue = false;
                    bal.ToolTip = "";
                    bal.TradeableBalance = 0;
                }
                else
                {
                    bal.Text = $"{value.ToString($"N{bal2Decimals}")} {currency}";
                    bal.HasValue = true;
                    bal.ToolTip = "";
                    bal.TradeableBalance = value;
                }
                return bal;
            }

            // Whichever balance is in the instrument's quantity currency becomes bal1 and gets
            // step rounding. The other becomes bal2. If only AvailableBalance2 matches, the two
            // are swapped for display. If neither matches, both keep their order and neither is
            // rounded.
            if (balance.AvailableBalance1Currency == _selectedInstrument.GetDefaultQuantityCurrency())
            {
                bal1 = calculate(balance.AvailableBalance1);
                bal2 = calculate2(balance.AvailableBalance2, balance.AvailableBalance2Currency);
            }
            else if (balance.AvailableBalance2Currency == _selectedInstrument.GetDefaultQuantityCurrency())
            {
                bal1 = calculate(balance.AvailableBalance2);
                bal2 = calculate2(balance.AvailableBalance1, balance.AvailableBalance1Currency);
            }
            else
            {
                bal1 = calculate2(balance.AvailableBalance1, balance.AvailableBalance1Currency);
                bal2 = calculate2(balance.AvailableBalance2, balance.AvailableBalance2Currency);
            }

            // lblAvailableBalance_Value1 is always enabled, even when bal1 has no value. The
            // second balance is enabled only when bal2 has a value. Each Tag holds its
            // BalanceHelper so a later click sends the formatted tradeable amount without another
            // fetch.
            void update()
            {
                lblAvailableBalance_Value1.Enabled = true;
                lblAvailableBalance_Value1.LinkBehavior = LinkBehavior.HoverUnderline;
                // Text is compared before it is set, so an unchanged first balance does not
                // repaint.
                if (lblAvailableBalance_Value1.Text != bal1.Text)
                {
                    lblAvailableBalance_Value1.Text = bal1.Text;
                }
                lblAvailableBalance_Value1.Tag = bal1;
                toolTip1.SetToolTip(lblAvailableBalance_Value1, bal1.ToolTip);

                lblAvailableBalance_Value2.Enabled = bal2.HasValue;
                lblAvailableBalance_Value2.Text = bal2.Text;
                lblAvailableBalance_Value2.LinkBehavior = LinkBehavior.HoverUnderline;
                lblAvailableBalance_Value2.Tag = bal2;
            }

            if (InvokeRequired)
            {
                Invoke(update);
            }
            else
            {
                update();
            }
        }
        /// <summary>
        /// Sends the clicked balance to subscribers. Normally it reads the BalanceHelper that
        /// DisplayAvailableBalance stored in the label's Tag, which carries the step-rounded
        /// amount. When no helper is stored, it fetches the raw balances again and picks the first
        /// or second by sender. A sender that is neither balance label still raises the event with
        /// 0 and an empty currency.
        /// </summary>
        private async void lblAvailableBalance_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // add event on the lables, then control can be handled in main form
                // raise event here.
                if (_selectedSwExchange is null) { return; }
                if (_selectedInstrument is null) { return; }
                if (sender is not LinkLabel lbl) { return; }

                decimal balanceToSet = 0;
                string currency = "";

                if (lbl.Tag is BalanceHelper bal)
                {
                    balanceToSet = bal.TradeableBalance;
                    currency = bal.Currency;
                }
                else
                {
                    var balance = await _selectedSwExchange.GetAvailableBalanceForTrading(_selectedInstrument.SymbolSW);

                    if (sender == lblAvailableBalance_Value1)
                    {
                        balanceToSet = balance.AvailableBalance1;
                        currency = balance.AvailableBalance1Currency;
                    }
                    else if (sender == lblAvailableBalance_Value2)
                    {
                        balanceToSet = balance.AvailableBalance2;
                        currency = balance.AvailableBalance2Currency;
                    }
                }

                // The original link label is passed as the sender, so subscribers can tell which
                // balance was clicked.
                AvailableBalance_Clicked?.Invoke(sender, new AvailableBalanceEventArgs(balanceToSet, currency));
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "lblAvailableBalance_LinkClicked"); } catch (Exception) { }
            }
        }


        // Designer layout
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ucAccountInfo));
            tpnlMain = new TableLayoutPanel();
            lblHedgeMode_Value = new swLinkLabel();
            lblHedgeMode = new swLabel();
            pnlMarginModeValue = new Panel();
            lblMarginMode_Value = new swLinkLabel();
            lblAvailableBalance_Value2 = new swLinkLabel();
            lblLeverage = new swLabel();
            lblAvailableBalance_Value1 = new swLinkLabel();
            lblAvailableBalance = new swLabel();
            lblLeverage_Value = new swLinkLabel();
            pnlMarginMode = new Panel();
            lblMarginInfo = new swLabel();
            lblMarginMode = new swLabel();
            toolTip1 = new ToolTip(components);
            tpnlMain.SuspendLayout();
            pnlMarginModeValue.SuspendLayout();
            pnlMarginMode.SuspendLayout();
            SuspendLayout();
            // 
            // tpnlMain
            // 
            tpnlMain.AutoSize = true;
            tpnlMain.ColumnCount = 2;
            tpnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tpnlMain.Controls.Add(lblHedgeMode_Value, 1, 3);
            tpnlMain.Controls.Add(lblHedgeMode, 0, 3);
            tpnlMain.Controls.Add(pnlMarginModeValue, 1, 1);
            tpnlMain.Controls.Add(lblLeverage, 0, 2);
            tpnlMain.Controls.Add(lblAvailableBalance_Value1, 1, 0);
            tpnlMain.Controls.Add(lblAvailableBalance, 0, 0);
            tpnlMain.Controls.Add(lblLeverage_Value, 1, 2);
            tpnlMain.Controls.Add(pnlMarginMode, 0, 1);
            tpnlMain.Dock = DockStyle.Top;
            tpnlMain.Location = new Point(0, 0);
            tpnlMain.Margin = new Padding(4, 3, 4, 3);
            tpnlMain.Name = "tpnlMain";
            tpnlMain.RowCount = 4;
            tpnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tpnlMain.Size = new Size(368, 80);
            tpnlMain.TabIndex = 2;
            // 
            // lblHedgeMode_Value
            // 
            lblHedgeMode_Value.DisabledLinkColor = Color.DimGray;
            lblHedgeMode_Value.Dock = DockStyle.Fill;
            lblHedgeMode_Value.FontWeighting = swLabel.FontWeight.Default;
            lblHedgeMode_Value.HideInPrivacyMode = false;
            lblHedgeMode_Value.ImageAlign = ContentAlignment.MiddleRight;
            lblHedgeMode_Value.LabelType = swLabel.Type.DMATitle;
            lblHedgeMode_Value.LinkBehavior = LinkBehavior.HoverUnderline;
            lblHedgeMode_Value.Location = new Point(188, 63);
            lblHedgeMode_Value.Margin = new Padding(4, 3, 15, 3);
            lblHedgeMode_Value.Name = "lblHedgeMode_Value";
            lblHedgeMode_Value.PrivacyModeReplacementText = "***";
            lblHedgeMode_Value.Size = new Size(165, 14);
            lblHedgeMode_Value.TabIndex = 79;
            lblHedgeMode_Value.TabStop = true;
            lblHedgeMode_Value.Text = "One Way";
            lblHedgeMode_Value.TextAlign = ContentAlignment.MiddleRight;
            lblHedgeMode_Value.LinkClicked += lblLeverageMarginHedge_LinkClicked;
            // 
            // lblHedgeMode
            // 
            lblHedgeMode.Dock = DockStyle.Fill;
            lblHedgeMode.Font = new Font("Segoe UI", 8F);
            lblHedgeMode.FontWeighting = swLabel.FontWeight.Default;
            lblHedgeMode.HideInPrivacyMode = false;
            lblHedgeMode.LabelType = swLabel.Type.DMASub;
            lblHedgeMode.Location = new Point(4, 60);
            lblHedgeMode.Margin = new Padding(4, 0, 0, 0);
            lblHedgeMode.Name = "lblHedgeMode";
            lblHedgeMode.Padding = new Padding(12, 0, 0, 0);
            lblHedgeMode.PrivacyModeReplacementText = "***";
            lblHedgeMode.Size = new Size(180, 20);
            lblHedgeMode.TabIndex = 78;
            lblHedgeMode.Text = "Position Mode:";
            lblHedgeMode.TextAlign = ContentAlignment.MiddleLeft;
            lblHedgeMode.WidgetLabelFontSize = 15F;
            // 
            // pnlMarginModeValue
            // 
            pnlMarginModeValue.Controls.Add(lblMarginMode_Value);
            pnlMarginModeValue.Controls.Add(lblAvailableBalance_Value2);
            pnlMarginModeValue.Dock = DockStyle.Fill;
            pnlMarginModeValue.Location = new Point(188, 23);
            pnlMarginModeValue.Margin = new Padding(4, 3, 15, 3);
            pnlMarginModeValue.Name = "pnlMarginModeValue";
            pnlMarginModeValue.Size = new Size(165, 14);
            pnlMarginModeValue.TabIndex = 76;
            // 
            // lblMarginMode_Value
            // 
            lblMarginMode_Value.DisabledLinkColor = Color.DimGray;
            lblMarginMode_Value.Dock = DockStyle.Fill;
            lblMarginMode_Value.FontWeighting = swLabel.FontWeight.Default;
            lblMarginMode_Value.HideInPrivacyMode = false;
            lblMarginMode_Value.ImageAlign = ContentAlignment.MiddleRight;
            lblMarginMode_Value.LabelType = swLabel.Type.DMATitle;
            lblMarginMode_Value.LinkBehavior = LinkBehavior.HoverUnderline;
            lblMarginMode_Value.Location = new Point(42, 0);
            lblMarginMode_Value.Margin = new Padding(4, 3, 15, 3);
            lblMarginMode_Value.Name = "lblMarginMode_Value";
            lblMarginMode_Value.PrivacyModeReplacementText = "***";
            lblMarginMode_Value.Size = new Size(123, 14);
            lblMarginMode_Value.TabIndex = 71;
            lblMarginMode_Value.TabStop = true;
            lblMarginMode_Value.Text = "Cross";
            lblMarginMode_Value.TextAlign = ContentAlignment.MiddleRight;
            lblMarginMode_Value.LinkClicked += lblLeverageMarginHedge_LinkClicked;
            // 
            // lblAvailableBalance_Value2
            // 
            lblAvailableBalance_Value2.DisabledLinkColor = Color.DimGray;
            lblAvailableBalance_Value2.Dock = DockStyle.Left;
            lblAvailableBalance_Value2.FontWeighting = swLabel.FontWeight.Default;
            lblAvailableBalance_Value2.HideInPrivacyMode = true;
            lblAvailableBalance_Value2.ImageAlign = ContentAlignment.MiddleRight;
            lblAvailableBalance_Value2.LabelType = swLabel.Type.DMATitle;
            lblAvailableBalance_Value2.LinkBehavior = LinkBehavior.HoverUnderline;
            lblAvailableBalance_Value2.Location = new Point(0, 0);
            lblAvailableBalance_Value2.Margin = new Padding(4, 3, 15, 3);
            lblAvailableBalance_Value2.Name = "lblAvailableBalance_Value2";
            lblAvailableBalance_Value2.PrivacyModeReplacementText = "***";
            lblAvailableBalance_Value2.Size = new Size(42, 14);
            lblAvailableBalance_Value2.TabIndex = 75;
            lblAvailableBalance_Value2.TabStop = true;
            lblAvailableBalance_Value2.Text = "3 BTC";
            lblAvailableBalance_Value2.TextAlign = ContentAlignment.MiddleRight;
            lblAvailableBalance_Value2.LinkClicked += lblAvailableBalance_LinkClicked;
            // 
            // lblLeverage
            // 
            lblLeverage.Dock = DockStyle.Fill;
            lblLeverage.Font = new Font("Segoe UI", 8F);
            lblLeverage.FontWeighting = swLabel.FontWeight.Default;
            lblLeverage.HideInPrivacyMode = false;
            lblLeverage.LabelType = swLabel.Type.DMASub;
            lblLeverage.Location = new Point(4, 40);
            lblLeverage.Margin = new Padding(4, 0, 0, 0);
            lblLeverage.Name = "lblLeverage";
            lblLeverage.Padding = new Padding(12, 0, 0, 0);
            lblLeverage.PrivacyModeReplacementText = "***";
            lblLeverage.Size = new Size(180, 20);
            lblLeverage.TabIndex = 71;
            lblLeverage.Text = "Leverage:";
            lblLeverage.TextAlign = ContentAlignment.MiddleLeft;
            lblLeverage.WidgetLabelFontSize = 15F;
            // 
            // lblAvailableBalance_Value1
            // 
            lblAvailableBalance_Value1.DisabledLinkColor = Color.DimGray;
            lblAvailableBalance_Value1.Dock = DockStyle.Fill;
            lblAvailableBalance_Value1.FontWeighting = swLabel.FontWeight.Default;
            lblAvailableBalance_Value1.HideInPrivacyMode = true;
            lblAvailableBalance_Value1.ImageAlign = ContentAlignment.MiddleRight;
            lblAvailableBalance_Value1.LabelType = swLabel.Type.DMATitle;
            lblAvailableBalance_Value1.LinkBehavior = LinkBehavior.HoverUnderline;
            lblAvailableBalance_Value1.Location = new Point(188, 3);
            lblAvailableBalance_Value1.Margin = new Padding(4, 3, 15, 3);
            lblAvailableBalance_Value1.Name = "lblAvailableBalance_Value1";
            lblAvailableBalance_Value1.PrivacyModeReplacementText = "***";
            lblAvailableBalance_Value1.Size = new Size(165, 14);
            lblAvailableBalance_Value1.TabIndex = 73;
            lblAvailableBalance_Value1.TabStop = true;
            lblAvailableBalance_Value1.Text = "10 USD";
            lblAvailableBalance_Value1.TextAlign = ContentAlignment.MiddleRight;
            lblAvailableBalance_Value1.LinkClicked += lblAvailableBalance_LinkClicked;
            // 
            // lblAvailableBalance
            // 
            lblAvailableBalance.Dock = DockStyle.Fill;
            lblAvailableBalance.Font = new Font("Segoe UI", 8F);
            lblAvailableBalance.FontWeighting = swLabel.FontWeight.Default;
            lblAvailableBalance.HideInPrivacyMode = false;
            lblAvailableBalance.LabelType = swLabel.Type.DMASub;
            lblAvailableBalance.Location = new Point(4, 0);
            lblAvailableBalance.Margin = new Padding(4, 0, 0, 0);
            lblAvailableBalance.Name = "lblAvailableBalance";
            lblAvailableBalance.Padding = new Padding(12, 0, 0, 0);
            lblAvailableBalance.PrivacyModeReplacementText = "***";
            lblAvailableBalance.Size = new Size(180, 20);
            lblAvailableBalance.TabIndex = 72;
            lblAvailableBalance.Text = "Available Balance:";
            lblAvailableBalance.TextAlign = ContentAlignment.MiddleLeft;
            lblAvailableBalance.WidgetLabelFontSize = 15F;
            // 
            // lblLeverage_Value
            // 
            lblLeverage_Value.DisabledLinkColor = Color.DimGray;
            lblLeverage_Value.Dock = DockStyle.Fill;
            lblLeverage_Value.FontWeighting = swLabel.FontWeight.Default;
            lblLeverage_Value.HideInPrivacyMode = false;
            lblLeverage_Value.ImageAlign = ContentAlignment.MiddleRight;
            lblLeverage_Value.LabelType = swLabel.Type.DMATitle;
            lblLeverage_Value.LinkBehavior = LinkBehavior.HoverUnderline;
            lblLeverage_Value.Location = new Point(188, 43);
            lblLeverage_Value.Margin = new Padding(4, 3, 15, 3);
            lblLeverage_Value.Name = "lblLeverage_Value";
            lblLeverage_Value.PrivacyModeReplacementText = "***";
            lblLeverage_Value.Size = new Size(165, 14);
            lblLeverage_Value.TabIndex = 76;
            lblLeverage_Value.TabStop = true;
            lblLeverage_Value.Text = "x10";
            lblLeverage_Value.TextAlign = ContentAlignment.MiddleRight;
            lblLeverage_Value.LinkClicked += lblLeverageMarginHedge_LinkClicked;
            // 
            // pnlMarginMode
            // 
            pnlMarginMode.Controls.Add(lblMarginInfo);
            pnlMarginMode.Controls.Add(lblMarginMode);
            pnlMarginMode.Dock = DockStyle.Fill;
            pnlMarginMode.Location = new Point(4, 20);
            pnlMarginMode.Margin = new Padding(4, 0, 0, 0);
            pnlMarginMode.Name = "pnlMarginMode";
            pnlMarginMode.Size = new Size(180, 20);
            pnlMarginMode.TabIndex = 77;
            // 
            // lblMarginInfo
            // 
            lblMarginInfo.Cursor = Cursors.Help;
            lblMarginInfo.Dock = DockStyle.Left;
            lblMarginInfo.FontWeighting = swLabel.FontWeight.Default;
            lblMarginInfo.HideInPrivacyMode = false;
            lblMarginInfo.Image = (Image)resources.GetObject("lblMarginInfo.Image");
            lblMarginInfo.LabelType = swLabel.Type.PlainText;
            lblMarginInfo.Location = new Point(97, 0);
            lblMarginInfo.Margin = new Padding(4, 0, 4, 0);
            lblMarginInfo.Name = "lblMarginInfo";
            lblMarginInfo.PrivacyModeReplacementText = "***";
            lblMarginInfo.Size = new Size(24, 20);
            lblMarginInfo.TabIndex = 72;
            lblMarginInfo.WidgetLabelFontSize = 15F;
            lblMarginInfo.Click += lblMarginInfo_Click;
            // 
            // lblMarginMode
            // 
            lblMarginMode.Dock = DockStyle.Left;
            lblMarginMode.Font = new Font("Segoe UI", 8F);
            lblMarginMode.FontWeighting = swLabel.FontWeight.Default;
            lblMarginMode.HideInPrivacyMode = false;
            lblMarginMode.ImageAlign = ContentAlignment.MiddleRight;
            lblMarginMode.LabelType = swLabel.Type.DMASub;
            lblMarginMode.Location = new Point(0, 0);
            lblMarginMode.Margin = new Padding(4, 0, 4, 0);
            lblMarginMode.Name = "lblMarginMode";
            lblMarginMode.Padding = new Padding(12, 0, 0, 0);
            lblMarginMode.PrivacyModeReplacementText = "***";
            lblMarginMode.Size = new Size(97, 20);
            lblMarginMode.TabIndex = 71;
            lblMarginMode.Text = "Margin Mode:";
            lblMarginMode.TextAlign = ContentAlignment.MiddleLeft;
            lblMarginMode.WidgetLabelFontSize = 15F;
            // 
            // ucAccountInfo
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tpnlMain);
            Font = new Font("Segoe UI", 9F);
            Margin = new Padding(4, 3, 4, 3);
            Name = "ucAccountInfo";
            Size = new Size(368, 85);
            Load += ucAccountInfo_Load;
            tpnlMain.ResumeLayout(false);
            pnlMarginModeValue.ResumeLayout(false);
            pnlMarginMode.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }


        /// <summary>
        /// Holds one formatted balance: the display text, the tooltip, the amount and currency sent
        /// on click, and whether the label should be enabled.
        /// </summary>
        private class BalanceHelper
        {
            public decimal TradeableBalance;
            public bool HasValue;
            public string Text = "";
            public string ToolTip = "";
            public string Currency = "";
        }


        #region Constants
        /// <summary>
        /// Selects the layout built by SetUpControlForPurpose. DMA is the two-column grid, and DOM
        /// is the single stacked column.
        /// </summary>
        public enum AccountInfoPurpose
        {
            DMA,
            DOM
        }
        #endregion
    }
}
