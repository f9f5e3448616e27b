/*
 * Shows one execution algo in a window whose detail, orders and feedback controls are all pointed
 * at the same algo by the constructors. The parameterless constructor builds the layout, applies
 * the theme and subscribes to theme changes; the algo constructors chain to it and then pass the
 * algo to the three child controls. Each event handler catches exceptions and logs them.
 */
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Logging;

using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;
using Sandwich.Forms;
using MITEVEX.Models.Interfaces.Algos.Execution;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWAlgoDetail : Form, IChildForm
    {
        /// <summary>
        /// The algo's Guid as text, so each algo's window gets its own identifier.
        /// </summary>
        public string FormID { get => _algo.Guid.ToString(); }
        private IExecutionAlgo _algo;
        private frmSWLogDetail? _frmLogDetail = null;


        public frmSWAlgoDetail()
        {
            InitializeComponent();
            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        public frmSWAlgoDetail(IExecutionAlgo algo) : this()
        {
            _algo = algo;

            // The title depends on the algo kind: a session algo adds its symbol and exchange, a
            // historic one is labelled as finished with open orders, and any other keeps the
            // designer title "Algo Detail".
            if (algo is ISessionAlgo currentAlgo)
            {
                Text = "Algo Detail - " + algo.ExecutionAlgoName.ToString() + " - " +
                                currentAlgo.ParamsBase.AccountInstrument.SymbolExchange;
            }
            else if (algo is IHistoricAlgo)
            {
                Text = "Finished Algo With Open Orders - " + algo.ExecutionAlgoName.ToString();
            }

            ucAlgoFeedback1.SelectAlgo(algo);

            ucAlgoDetail1.SelectNewAlgo(algo);

            ucAlgoOrders1.SelectAlgo(algo);
        }



        /// <summary>
        /// An argument whose static type is IHistoricAlgo selects this overload; the detail control
        /// then loads it through SelectNewAlgoCache, and the title stays the designer default.
        /// </summary>
        public frmSWAlgoDetail(IHistoricAlgo cachedAlgo) : this()
        {
            _algo = cachedAlgo;

            ucAlgoFeedback1.SelectAlgo(cachedAlgo);

            ucAlgoDetail1.SelectNewAlgoCache(cachedAlgo);

            ucAlgoOrders1.SelectAlgo(cachedAlgo);
        }


        /// <summary>
        /// Also rerun on every ThemeChanged, so the header colour is set again before the header
        /// scheme is reapplied.
        /// </summary>
        private void SetTheme()
        {
            BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlOrderHeader.BackColor = ThemeColors.WB_BackColor;
            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlOrderHeader);
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        private void pnlBorder_Paint(object? sender, PaintEventArgs e)
        {
            try
            {
                var ctrl = sender as Control;
                if (ctrl == null) { return; }

                Graphics g = e.Graphics;
                // Subtracting one keeps the right and bottom edges inside the control: for a
                // 330x814 control the border spans 0 to 329 and 0 to 813.
                Rectangle panel = new Rectangle(0, 0, ctrl.Width - 1, ctrl.Height - 1);
                g.DrawRectangle(new Pen(ThemeColors.FTR_SeparatorLineColor), panel);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "pnlBorder_Paint");
            }
        }

        private async void btnCancelAllOrders_Click(object sender, EventArgs e)
        {
            try
            {
                // Awaiting inside the try lets a failure from CancelAllOrders reach the log, which
                // an async void handler would otherwise not do.
                await ucAlgoOrders1.CancelAllOrders();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnCancelAllOrders_Click");
            }
        }

        private void ucAlgoDetail1_Resize(object sender, EventArgs e)
        {
            try
            {
                // A full repaint makes pnlBorder_Paint redraw the border at the new size.
                ucAlgoDetail1.Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucAlgoDetail1_Resize");
            }
        }
    }
}
