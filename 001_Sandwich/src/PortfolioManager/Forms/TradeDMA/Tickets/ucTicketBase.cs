/*
 * Base user control for DMA trade tickets. It keeps the trade helper, the selected instrument, the
 * account and the exchange that derived tickets work with. It also lets a value label inside a
 * TableLayoutPanel be edited in place. EditLabelControl hides the label and puts a
 * NumericValueControl in the same cell, and an EditControlHelper stored in the editor's Tag links
 * it back to the label and an async callback. Accepting a value awaits that callback and then
 * closes the editor. Cancelling or hiding the editor closes it without calling back. Closing shows
 * the label again, unhooks the handlers and disposes the editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.Forms;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using Color = System.Drawing.Color;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public class ucTicketBase : UserControl
    {
        protected SWTradeHelper                          _tradeHelper;
        protected Sandwich.Forms.SWInstrument_Display    _selectedInstrument;
        protected ISWExchange                            _selectedAccount;
        protected MITEVEX.WebService.Models.ExchangeName?     _selectedExchange;

        /// <summary>
        /// LicenseManager.UsageMode reports design time only in some contexts, such as
        /// constructors. The loop also walks the parent chain, because a nested control's own Site
        /// may be null while an ancestor's Site is in design mode.
        /// </summary>
        protected bool IsInDesignMode
        {
            get
            {
                if ( LicenseManager.UsageMode == LicenseUsageMode.Designtime )
                    return true;

                for ( Control c = this; c != null; c = c.Parent )
                {
                    if ( c.Site != null && c.Site.DesignMode )
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Hidden from the property grid and never written by the designer, so the colour comes
        /// only from code at run time. Get and set pass straight to the base.
        /// </summary>
        [Browsable( false )]
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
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
        /// Hides the base Height with a version the designer does not serialize. Reads and writes
        /// still go to the base value.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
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
        /// Raised by OnReduceOnlyChanged with the original sender and event args.
        /// </summary>
        public event EventHandler ReduceOnlyCheckChanged;

        /// <summary>
        /// Returns null when there is no trade helper or it has no quantity. Otherwise the quantity
        /// gets the sign of the side, for example 5 on a sell side becomes -5 and on a buy side
        /// stays 5.
        /// </summary>
        protected decimal? GetQuantityToTradeFromOrderSide( OrderSide side )
        {
            if ( _tradeHelper is null )
                return null;

            var qtyToTrade = _tradeHelper.GetQtyToTrade();

            if ( qtyToTrade is null )
                return null;

            return qtyToTrade * ( ExchangeUtils.GetBuySellFromOrderSide( side ) == BuySell.Buy ? 1 : -1 );
        }

        /// <summary>
        /// Only stores the helper and completes at once. Overrides can do async work after setting
        /// it.
        /// </summary>
        public virtual Task SetTradeHelper( SWTradeHelper tradeHelper )
        {
            _tradeHelper = tradeHelper;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The instrument is stored only when MustSelectNewInstrument says it differs in a way that
        /// matters, so overrides can check the same guard before reloading their state.
        /// </summary>
        public virtual async Task SelectNewInstrument( Sandwich.Forms.SWInstrument_Display instrument )
        {
            if ( !MustSelectNewInstrument( instrument ) )
                return;

            _selectedInstrument = instrument;
        }

        /// <summary>
        /// Returns false for the same reference. It also returns false for an instrument with the
        /// same exchange symbol when no hedge-mode update is needed, so only a real change triggers
        /// reselection.
        /// </summary>
        protected bool MustSelectNewInstrument( Sandwich.Forms.SWInstrument_Display instrument )
        {
            if ( _selectedInstrument == instrument )
                return false;

            if ( _selectedInstrument is not null && _selectedInstrument.IsSameExchangeSWSymbol( instrument ) && !_selectedInstrument.HedgeModeUpdateRequired( instrument ) )
                return false;

            return true;
        }

        /// <summary>
        /// Nothing is done while this control is being disposed.
        /// </summary>
        protected void ResetNumericValueControl( HelperForms.NumericValueControl.NumericValueControl nvc )
        {
            if ( Disposing )
                return;

            // The reset is an async lambda wrapped in an Action, so it runs as async void. Any
            // exception is logged, and a failure while logging is swallowed so it cannot escape.
            var resetTask = new Action( async () =>
            {
                try
                {
                    nvc.BestBid = 0;
                    nvc.BestOffer = 0;
                    nvc.ClearTextBox();
                    nvc.ClearCurrencyAndTypeDictionary();
                }
                catch ( Exception ex )
                {
                    try
                    {
                        await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI( ex, "ResetNumericValueControl" );
                    }
                    catch ( Exception )
                    {
                    }
                }
            } );

            // Marshals the reset to the UI thread when called from another thread, because the
            // numeric control's properties must be set on its owning thread.
            if ( InvokeRequired )
                Invoke( resetTask );
            else
                resetTask.Invoke();
        }

        /// <summary>
        /// Applies the theme colours to every numeric value control in the collection and its children
        /// </summary>
        protected void SetTablePanelColors( Control.ControlCollection controls )
        {
            // Depth first: a control's children are recoloured before the control itself is
            // checked. A NumericValueControl with child controls therefore also has its children
            // visited.
            foreach ( var control in controls )
            {
                if ( ( (Control)control ).Controls.Count > 0 )
                    SetTablePanelColors( ( (Control)control ).Controls );

                if ( control is HelperForms.NumericValueControl.NumericValueControl nvc )
                {
                    nvc.ForeColor = Theming.ThemeColors.NVC_NumbrColor;
                    nvc.PaddingFillColour = Theming.ThemeColors.FTR_SeparatorLineColor;
                    nvc.BackColor = Theming.ThemeColors.OB_RowColor2;
                    // Forces a repaint so the new colours show at once.
                    nvc.Invalidate();
                }
            }
        }

        /// <summary>
        /// The exchange comes from the account's key when an account is given. With a null account
        /// the exchangeName argument is used instead, and the stored account becomes null.
        /// </summary>
        public virtual async Task SelectNewAccount( ISWExchange account, MITEVEX.WebService.Models.ExchangeName? exchangeName )
        {
            _selectedExchange = account is not null ? account.SWExchangeInfo.KeyDTO.ExchangeName : exchangeName;
            _selectedAccount = account;
        }

        /// <summary>
        /// async void handler, so exceptions from subscribers are caught and logged here rather
        /// than reaching the UI message loop.
        /// </summary>
        protected virtual async void OnReduceOnlyChanged( object sender, EventArgs e )
        {
            try
            {

                ReduceOnlyCheckChanged?.Invoke( sender, e );
            }
            catch ( Exception ex )
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI( ex, "OnReduceOnlyChanged" );
                }
                catch ( Exception )
                {
                }
            }
        }

        /// <summary>
        /// Editing works only when the label's direct parent is a TableLayoutPanel; otherwise the
        /// call returns quietly and the label stays visible.
        /// </summary>
        protected void EditLabelControl( Label lbl, decimal currentValue, Func<decimal?, Task> callBack, bool isPercent = false, bool allowZeroValue = false )
        {
            if ( lbl.Parent is null )
                return;

            if ( lbl.Parent is not TableLayoutPanel parent )
                return;

            lbl.Visible = false;

            var nvc = CreateNumericValueControl( parent, lbl, callBack, EditControl_NewValueAccepted );

            // This overrides the false default set in CreateNumericValueControl.
            nvc.AllowZeroValue = allowZeroValue;
            nvc.IsApproxomateValue = false;
            // Percent fields step by 0.01 and get a "%" unit entry. Other fields step by 1.
            nvc.IncrementSize = isPercent ? 0.01M : 1M;

            if ( isPercent )
                nvc.AddCurrencyAndTypeToDictionary( "%", CurrencyType.None );

            nvc.Value = currentValue;
            nvc.SelectAllText();
            // The same handler was passed to CreateNumericValueControl and stored in the Tag
            // helper, which lets CloseNumericValueControl unsubscribe it later.
            nvc.NewValueAccepted += EditControl_NewValueAccepted;
        }

        /// <summary>
        /// The editor takes the label's cell position and column span. Row span is not copied. The
        /// EditControlHelper in Tag is what the accept, cancel and close handlers later read.
        /// </summary>
        protected HelperForms.NumericValueControl.NumericValueControl CreateNumericValueControl( TableLayoutPanel parent, Label editLabel, Func<decimal?, Task> callBack, HelperForms.NumericValueControl.NumericValueEventHandler newValueAccepted = null, EventHandler currencyChanged = null )
        {
            var editLabelCellPosition = parent.GetCellPosition( editLabel );
            var editLabelColSpan = parent.GetColumnSpan( editLabel );
            var nvc = new HelperForms.NumericValueControl.NumericValueControl();

            var nvcHelper = new EditControlHelper( callBack, editLabel );
            nvcHelper.NewValueAccepted = newValueAccepted;
            nvcHelper.CurrencySelectionChanged = currencyChanged;

            // Kept hidden while it is configured and made visible only after the cancel and
            // visibility handlers are attached.
            nvc.Visible = false;
            nvc.Parent = parent;
            nvc.Font = new Font( "Segoe UI", 9F );
            nvc.CurrencyFont = new Font( "Segoe UI Semibold", 8F );
            nvc.TextBoxFont = new Font( "Segoe UI Semibold", 9F );
            nvc.ForeColor = Theming.ThemeColors.TXT_ForeColor;
            nvc.TextAlignment = HorizontalAlignment.Left;
            nvc.Margin = new Padding( 1 );
            nvc.Padding = new Padding( 1 );
            nvc.AllowZeroValue = false;
            nvc.ValidateOnValueChange = false;
            nvc.ShowAcceptButton = true;
            nvc.ValueSelectionWidgetEnabled = false;
            nvc.CurrencyType = CurrencyType.None;
            nvc.IsDefaultQuantityUnit = false;
            nvc.IsEditData = false;
            nvc.ShowIncrementButtons = true;
            nvc.IncrementDecrementWidth = 20;
            // Clicking outside hides the editor, which raises VisibleChanged and leads to
            // CloseNumericValueControl.
            nvc.HideOnMouseClickOffControl = true;
            nvc.BackColor = Theming.ThemeColors.SLD_BarColor1;
            nvc.ButtonStyleOption = Theming.ThemeStyleOption.StyleOptionThree;
            nvc.PaddingFillColour = nvc.BackColor;
            nvc.Tag = nvcHelper;

            nvc.InputCanceled += EditControl_InputCanceled;
            nvc.VisibleChanged += EditControl_VisibleChanged;

            nvc.Visible = true;
            nvc.Dock = DockStyle.Fill;

            parent.SetCellPosition( nvc, editLabelCellPosition );
            parent.SetColumnSpan( nvc, editLabelColSpan );
            parent.SetCellPosition( nvc, editLabelCellPosition );

            return nvc;
        }

        /// <summary>
        /// Returns early for a control that is already disposed, being disposed, or has no valid
        /// helper in its Tag. Otherwise the label is shown again before the editor is detached and
        /// disposed.
        /// </summary>
        protected void CloseNumericValueControl( HelperForms.NumericValueControl.NumericValueControl nvc )
        {
            if ( nvc.IsDisposed || nvc.Disposing )
                return;

            if ( !EditControlHasCorrectTag( nvc, out EditControlHelper helper ) )
                return;

            helper.Label.Visible = true;
            nvc.Visible = false;

            if ( helper.NewValueAccepted is not null )
                nvc.NewValueAccepted -= helper.NewValueAccepted;

            if ( helper.CurrencySelectionChanged is not null )
                nvc.CurrencySelectionChanged -= helper.CurrencySelectionChanged;

            nvc.InputCanceled -= EditControl_InputCanceled;
            nvc.VisibleChanged -= EditControl_VisibleChanged;

            nvc.Dispose();
            // Clears only the local parameter; callers keep their own reference to the disposed
            // control.
            nvc = null;
        }

        /// <summary>
        /// The Tag counts as valid only if it is an EditControlHelper whose callback and label are
        /// both non-null. The out helper is null whenever this returns false.
        /// </summary>
        protected bool EditControlHasCorrectTag( HelperForms.NumericValueControl.NumericValueControl nvc, out EditControlHelper helper )
        {
            helper = null;

            var nvcHelper = nvc.Tag as EditControlHelper;

            if ( nvcHelper is null )
                return false;

            if ( nvcHelper.CallBack is null )
                return false;

            if ( nvcHelper.Label is null )
                return false;

            helper = nvcHelper;
            return true;
        }

        /// <summary>
        /// Only a change to hidden triggers cleanup. Becoming visible is ignored.
        /// </summary>
        private async void EditControl_VisibleChanged( object sender, EventArgs e )
        {
            try
            {
                if ( !( sender is HelperForms.NumericValueControl.NumericValueControl nvc ) )
                    return;

                if ( nvc.Visible )
                    return;

                CloseNumericValueControl( nvc );
            }
            catch ( Exception ex )
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI( ex, "EditControl_VisibleChanged" );
                }
                catch ( Exception )
                {
                }
            }
        }

        /// <summary>
        /// Links an editor to the label it replaced and the callback that applies the value. It
        /// also keeps the optional handlers so CloseNumericValueControl can unsubscribe them.
        /// </summary>
        protected class EditControlHelper
        {

            #region Constructors

            public EditControlHelper( Func<decimal?, Task> callBack, Label label )
            {
                CallBack = callBack;
                Label = label;
            }

            #endregion Constructors

            #region Properties

            /// <summary>
            /// CallBack and Label are set only in the constructor.
            /// </summary>
            public Func<decimal?, Task>    CallBack                 { get; private set; }
            public Label                   Label                    { get; private set; }
            public EventHandler            CurrencySelectionChanged { get; set; }
            public HelperForms.NumericValueControl.NumericValueEventHandler NewValueAccepted         { get; set; }

            #endregion Properties
        }

        /// <summary>
        /// The callback is awaited before closing, so the label reappears only after the new value
        /// has been applied. With no selected instrument, the method returns before the callback,
        /// and the editor is neither called back nor closed here.
        /// </summary>
        private async Task EditControl_NewValueAccepted( object source, HelperForms.NumericValueControl.NumericValueEventArgs e )
        {
            try
            {
                if ( !( source is HelperForms.NumericValueControl.NumericValueControl nvc ) )
                    return;

                if ( !EditControlHasCorrectTag( nvc, out EditControlHelper helper ) )
                    return;

                if (_selectedInstrument == null)
                    return;

                await helper.CallBack( nvc.Value );
                CloseNumericValueControl( nvc );
            }
            catch ( Exception ex )
            {
                // Unlike the other handlers, this log call is not wrapped, so a logging failure
                // surfaces through the returned Task.
                await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI( ex, "EditControl_NewValueAccepted" );
            }
        }

        /// <summary>
        /// Cancelling closes the editor without invoking the callback, leaving the label's value
        /// unchanged.
        /// </summary>
        private async void EditControl_InputCanceled( object sender, EventArgs e )
        {
            try
            {
                if ( !( sender is HelperForms.NumericValueControl.NumericValueControl nvc ) )
                    return;

                CloseNumericValueControl( nvc );
            }
            catch ( Exception ex )
            {
                try
                {
                    await ServiceProviders.WinFormsServiceProvider.Logger.Error_UI( ex, "EditControl_InputCanceled" );
                }
                catch ( Exception )
                {
                }
            }
        }

        /// <summary>
        /// Carries a success flag, an error message and a trade action together as one result.
        /// </summary>
        public class TicketParameterHelper
        {
            public bool Success { get; set; }
            public string ErrorMessage { get; set; }
            public MITEVEX.Models.UIModels.TradeAction TradeAction { get; set; }
        }


    }

}
