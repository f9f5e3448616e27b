/*
 * Provides a base user control for trade tickets. It holds the selected instrument, account,
 * exchange and trade helper that derived tickets set through the virtual Select and Set methods.
 * It also supplies shared helpers for signed quantities, theming and resetting numeric inputs. Its
 * main job is in-place label editing: EditLabelControl hides a label in a TableLayoutPanel and
 * puts a NumericValueControl in the same cell. The editor carries an EditControlHelper in its Tag.
 * Accepting, cancelling or hiding the editor leads to CloseNumericValueControl, which uses that
 * Tag to restore the label, detach handlers and dispose the editor.
 */
#region

using MITEVEX.Engine.Exchanges;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;
using Sandwich.Theming;
using Sandwich.CustomControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Logging;
using static Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl.NumericValueControl;

#endregion

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public class ucTicketBase : UserControl
    {

        protected SWTradeHelper _tradeHelper;
        protected SWInstrument_Display _selectedInstrument = null;
        protected SandwichManager_Account _selectedAccount = null;
        protected ExchangeName? _selectedExchange = null;

        /// <summary>
        /// Stored in each editor's Tag. Callback and Label are fixed at construction. The two
        /// handler properties record what was subscribed, so that CloseNumericValueControl can
        /// unsubscribe exactly those handlers.
        /// </summary>
        protected class EditControlHelper
        {
            public EditControlHelper(Action<decimal?> callBack, Label label)
            {
                this.CallBack = callBack;
                this.Label = label;
            }

            public Action<decimal?> CallBack { get; private set; }

            public Label Label { get; private set; }

            public EventHandler CurrencySelectionChanged { get; set; }

            public NumericValueEventHandler NewValueAccepted { get; set; }
        }




        /// <summary>
        /// Checks LicenseManager first, because it can report design time while a control is being
        /// constructed. Otherwise it walks up the parent chain, because a nested control's own Site
        /// may be null in the designer even when an ancestor is sited in design mode.
        /// </summary>
        protected bool IsInDesignMode
        {
            get
            {
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
                {
                    return true;
                }

                Control p = this;
                while (p != null)
                {
                    if (p.Site != null && p.Site.DesignMode)
                    {
                        return true;
                    }
                    p = p.Parent;
                }
                return false;
            }
        }

        /// <summary>
        /// Overridden only to hide BackColor from the property grid and from designer
        /// serialization; getting and setting still go straight to the base.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
            }
        }

        /// <summary>
        /// Hides the base Height with a member that is not serialized by the designer, so a
        /// ticket's height is not written into its container's designer code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;
            }
        }



        /// <summary>
        /// Returns the helper's quantity signed by side: positive for buy, negative for sell. For
        /// example, a quantity of 5 on a sell side gives -5. Returns null when there is no helper
        /// or it has no quantity.
        /// </summary>
        protected decimal? GetQuantityToTradeFromOrderSide(OrderSide side)
        {
            if (_tradeHelper == null)
            {
                return null;
            }
            decimal? amountToTrade = this._tradeHelper.GetQtyToTrade();
            if (!amountToTrade.HasValue)
            {
                return null;
            }
            return amountToTrade.Value * ((ExchangeUtils.GetBuySellFromOrderSide(side) == BuySell.BUY) ? 1 : -1);
        }

        public virtual void SetTradeHelper(SWTradeHelper tradeHelper)
        {
            this._tradeHelper = tradeHelper;
        }

        /// <summary>
        /// The base stores the instrument only when it differs meaningfully from the current one;
        /// overrides are expected to call MustSelectNewInstrument the same way.
        /// </summary>
        public virtual async Task SelectNewInstrument(SWInstrument_Display instrument)
        {
            if (!MustSelectNewInstrument(instrument))
            {
                return;
            }
            _selectedInstrument = instrument;

        }

        /// <summary>
        /// Returns false for the same reference, including both being null. It also returns false
        /// for an equal instrument that needs no hedge-mode update. A non-null instrument replacing
        /// null always returns true.
        /// </summary>
        protected bool MustSelectNewInstrument(SWInstrument_Display instrument)
        {
            if (_selectedInstrument == instrument)
            {
                return false;
            }

            if ((_selectedInstrument != null) &&
                (_selectedInstrument.Equals(instrument)) &&
                !(_selectedInstrument.HedgeModeUpdateRequired(instrument)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Skipped while the control is disposing. Otherwise the reset runs on the UI thread:
        /// Invoke blocks a worker-thread caller until it finishes. Any exception is logged rather
        /// than thrown.
        /// </summary>
        protected void ResetNumericValueControl(NumericValueControl.NumericValueControl nvc)
        {
            if (this.Disposing)
            {
                return;
            }
            Action method = new Action(() =>
            {
                try
                {
                    nvc.BestBid = 0;
                    nvc.BestOffer = 0;
                    nvc.ClearTextBox();
                    nvc.ClearCurrencyAndTypeDictionary();
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error_UI(ex, "ResetNumericValueControl");
                }
            });
            if (this.InvokeRequired)
            {
                this.Invoke(method);
            }
            else
            {
                method();
            }
        }


        /// <summary>
        /// Example: if the new instrument does not support reduce-only for algos, the toggle is
        /// disabled and forced unchecked. If it does, the toggle is enabled and keeps its state.
        /// Does nothing when no instrument is selected.
        /// </summary>
        protected void SetReduceOnlyToggleOnInstrumentChange(swToggle tgl)
        {
            if (_selectedInstrument == null)
            {
                return;
            }
            tgl.Enabled = _selectedInstrument.ReduceOnlySupportedForAlgos;
            if (!_selectedInstrument.ReduceOnlySupportedForAlgos)
            {
                tgl.Checked = false;
            }
        }

        /// <summary>
        /// Recurses depth-first into every child collection before styling the control itself, so
        /// labels and numeric controls nested at any depth get theme colours. Invalidate forces the
        /// numeric control to repaint with the new colours.
        /// </summary>
        protected void SetTablePanelColors(Control.ControlCollection controls)
        {
            foreach (Control c in controls)
            {
                if (c.Controls.Count > 0)
                {
                    SetTablePanelColors(c.Controls);
                }

                if (c is Label)
                {
                    c.ForeColor = ThemeColors.LBL_DMAPlainText;
                }

                if (c is NumericValueControl.NumericValueControl nvc)
                {
                    nvc.ForeColor = ThemeColors.NVC_NumbrColor;
                    nvc.PaddingFillColour = ThemeColors.FTR_SeparatorLineColor;
                    nvc.BackColor = ThemeColors.OB_RowColor2;
                    nvc.Invalidate();
                }
            }
        }

        /// <summary>
        /// The account's exchange takes precedence. The exchangeName argument is used only when
        /// account is null, so passing a null account clears the account but can still set an
        /// exchange.
        /// </summary>
        public virtual async Task SelectNewAccount(SandwichManager_Account account, ExchangeName? exchangeName)
        {
            _selectedExchange = account != null ? account.ExchangeName : exchangeName;
            _selectedAccount = account;
        }

        /// <summary>
        /// Works only when the label sits directly in a TableLayoutPanel; otherwise it returns
        /// without doing anything. Percent mode steps by 0.01 and registers a "%" unit, while other
        /// values step by 1. The accept handler is passed to the helper as well as subscribed, so
        /// closing can remove it.
        /// </summary>
        protected void EditLabelControl(Label lbl, decimal currentValue, Action<decimal?> callBack, bool isPercent = false, bool allowZeroValue = false)
        {
            if (lbl.Parent == null || !(lbl.Parent is TableLayoutPanel))
            {
                return;
            }
            TableLayoutPanel parent = lbl.Parent as TableLayoutPanel;
            lbl.Visible = false;
            NumericValueControl.NumericValueControl nvc = CreateNumericValueControl(parent, lbl, callBack, EditControl_NewValueAccepted);
            nvc.AllowZeroValue = allowZeroValue;
            nvc.IsApproxomateValue = false;
            nvc.IncrementSize = isPercent ? 0.01M : 1;

            if (isPercent)
            {
                nvc.AddCurrencyAndTypeToDictionary("%", CurrencyType.notional);
            }

            nvc.Value = currentValue;
            nvc.SetTextboxFocus();
            nvc.NewValueAccepted += EditControl_NewValueAccepted;
        }

        /// <summary>
        /// Passes the accepted value to the Tag's callback and then closes the editor. If no
        /// instrument is selected, it returns before either step, so the editor stays open and the
        /// callback is not called. Exceptions are logged because this is an async event handler.
        /// </summary>
        private async Task EditControl_NewValueAccepted(object source, NumericValueEventArgs e)
        {
            try
            {
                NumericValueControl.NumericValueControl nvc = source as NumericValueControl.NumericValueControl;
                if (nvc == null)
                {
                    return;
                }

                if (!(EditControlHasCorrectTag(nvc, out EditControlHelper helper)))
                {
                    return;
                }
                if (this._selectedInstrument == null)
                {
                    return;
                }
                helper.CallBack.Invoke(nvc.Value);
                CloseNumericValueControl(nvc);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "EditControl_NewValueAccepted");
            }
        }

        /// <summary>
        /// Builds the editor over the label's cell with the same column span. It attaches only the
        /// cancel and visibility handlers. The newValueAccepted and currencyChanged arguments are
        /// recorded in the helper but not subscribed here, so the caller must subscribe them for
        /// CloseNumericValueControl to detach them later.
        /// </summary>
        protected NumericValueControl.NumericValueControl CreateNumericValueControl(TableLayoutPanel parent, Label editLabel, Action<decimal?> callBack,
            NumericValueEventHandler newValueAccepted = null, EventHandler currencyChanged = null)
        {
            TableLayoutPanelCellPosition position = parent.GetCellPosition(editLabel);
            int columnSpan = parent.GetColumnSpan(editLabel);
            NumericValueControl.NumericValueControl nvc = new NumericValueControl.NumericValueControl();
            EditControlHelper helper = new EditControlHelper(callBack, editLabel);
            helper.NewValueAccepted = newValueAccepted;
            helper.CurrencySelectionChanged = currencyChanged;
            nvc.Visible = false;
            nvc.Parent = parent;
            nvc.Font = new Font("Segoe UI", 9);
            nvc.TextBoxFont = new Font("Segoe UI Semibold", 9);
            nvc.ForeColor = ThemeColors.TXT_ForeColor;
            nvc.TextAlignment = HorizontalAlignment.Left;
            nvc.Margin = new Padding(1);
            nvc.Padding = new Padding(1);
            nvc.AllowZeroValue = false;
            nvc.ShowAcceptButton = true;
            nvc.ValueSelectionWidgetEnabled = false;
            nvc.ValueType = CurrencyType.notional;
            nvc.IsDefaultQuantityUnit = false;
            nvc.IsEditData = false;
            nvc.ShowIncrementButtons = true;
            nvc.IncrementDecrementWidth = 20;
            nvc.HideOnMouseClickOffControl = true;
            nvc.BackColor = ThemeColors.SLD_BarColor1;
            nvc.ButtonStyleOption = ThemeStyleOption.StyleOptionThree;
            nvc.PaddingFillColour = nvc.BackColor;

            nvc.Tag = helper;
            nvc.InputCanceled += EditControl_InputCanceled;
            nvc.VisibleChanged += EditControl_VisibleChanged;

            // The Tag and both handlers are attached before the editor is shown. Showing it while
            // Visible would already raise VisibleChanged, but EditControl_VisibleChanged ignores a
            // change to visible.
            nvc.Visible = true;
            nvc.Dock = DockStyle.Fill;
            parent.SetCellPosition(nvc, position);
            parent.SetColumnSpan(nvc, columnSpan);
            parent.SetCellPosition(nvc, position);
            return nvc;
        }

        /// <summary>
        /// Returns early for a disposed or disposing editor, or one whose Tag fails
        /// EditControlHasCorrectTag. Otherwise it shows the label again, removes the recorded and
        /// built-in handlers, and disposes the editor.
        /// </summary>
        protected void CloseNumericValueControl(NumericValueControl.NumericValueControl nvc)
        {
            if (nvc.IsDisposed || nvc.Disposing)
            {
                return;
            }
            if (!(EditControlHasCorrectTag(nvc, out EditControlHelper helper)))
            {
                return;
            }

            helper.Label.Visible = true;
            nvc.Visible = false;
            if (helper.NewValueAccepted != null)
            {
                nvc.NewValueAccepted -= helper.NewValueAccepted;
            }
            if (helper.CurrencySelectionChanged != null)
            {
                nvc.CurrencySelectionChanged -= helper.CurrencySelectionChanged;
            }
            nvc.InputCanceled -= EditControl_InputCanceled;
            nvc.VisibleChanged -= EditControl_VisibleChanged;
            nvc.Dispose();
            nvc = null;
        }

        /// <summary>
        /// Requires the Tag to be an EditControlHelper with both a callback and a label. An editor
        /// created with a null callBack fails this check, so neither the accept path nor
        /// CloseNumericValueControl acts on it.
        /// </summary>
        protected bool EditControlHasCorrectTag(NumericValueControl.NumericValueControl nvc, out EditControlHelper helper)
        {
            helper = null;
            EditControlHelper controlTag = nvc.Tag as EditControlHelper;
            if (controlTag == null)
            {
                return false;
            }
            if (controlTag.CallBack == null)
            {
                return false;
            }
            if (controlTag.Label == null)
            {
                return false;
            }
            helper = controlTag;
            return true;
        }

        /// <summary>
        /// Only a change to hidden matters: whatever hides the editor, including a click off the
        /// control when HideOnMouseClickOffControl is set, ends the edit by closing it.
        /// </summary>
        private void EditControl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                NumericValueControl.NumericValueControl nvc = sender as NumericValueControl.NumericValueControl;
                if (nvc == null)
                {
                    return;
                }
                if (nvc.Visible)
                {
                    return;
                }
                CloseNumericValueControl(nvc);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "EditControl_VisibleChanged");
            }
        }

        /// <summary>
        /// Cancelling closes the editor without calling the callback, so the label keeps its
        /// previous value.
        /// </summary>
        private void EditControl_InputCanceled(object sender, EventArgs e)
        {
            try
            {
                NumericValueControl.NumericValueControl nvc = sender as NumericValueControl.NumericValueControl;
                if (nvc == null)
                {
                    return;
                }
                CloseNumericValueControl(nvc);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "EditControl_InputCanceled");
            }
        }
    }
}
