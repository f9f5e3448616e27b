/*
 * A user control that shows one algo's insight views (metrics, orders, feedback) under a summary
 * strip, with header radio buttons choosing which view is visible. SwitchView builds each view on
 * first use, docks it to fill the control, stores it in _insightViews and later only brings it to
 * the front. SelectAlgo stores the algo and passes it to the summary and to every stored view that
 * implements IAlgoInsight, while a view built later receives the current algo as it is created.
 * Theme changes recolor the header and panels through SetColors, and the summary's clear-or-remove
 * click is raised again to the host.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using Sandwich.PortfolioManager.Models;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Algos
{   
    public partial class ucAlgoInsights : UserControl
    {
        /// <summary>
        /// Keys for the view cache; None stays selected when the sending radio button matches none
        /// of the four header buttons.
        /// </summary>
        private enum AlgoInsightView
        {
            None,
            Metrics,
            Orders,
            OrdersAudit,
            Feedback
        }
        /// <summary>
        /// Set once in the constructor; nothing in this class updates it afterwards.
        /// </summary>
        public DateTime LastTouched { get; set; }
        public bool ShowPopOut
        {
            get
            {
                return btnPopOut.Visible;
            }
            set
            {
                btnPopOut.Visible = value;
            }
        }

        /// <summary>
        /// Raised with this control as sender, so a host can tell which insights control's summary
        /// was cleared or removed.
        /// </summary>
        public event EventHandler OnAlgoSummaryClearOrRemovedClicked;

        private ISessionAlgo _algo;
        /// <summary>
        /// Holds only views that were created and have already received the current algo, since
        /// SwitchView adds a view after its SelectAlgo finishes.
        /// </summary>
        private Dictionary<AlgoInsightView, UserControl> _insightViews = new Dictionary<AlgoInsightView, UserControl>();
        public ucAlgoInsights()
        {
            InitializeComponent();

            LastTouched = DateTime.Now;

            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;


            ucAlgoSummary1.OnClearOrRemovedClicked += UcAlgoSummary1_OnClearOrRemovedClicked;
        }

        private void UcAlgoSummary1_OnClearOrRemovedClicked(object sender, EventArgs e)
        {
            try
            {
                OnAlgoSummaryClearOrRemovedClicked?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                Loggers.Instance.LoggerSync.Error_UI(ex, "UcAlgoSummary1_OnClearOrRemovedClicked");
            }            
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        public Guid Id
        {
            get { return _algo.GetAlgoGuid(); }
        }

        /// <summary>
        /// For example, with Metrics and Orders already built, three tasks are gathered: the
        /// summary, then both views, and the returned task completes when all three do.
        /// </summary>
        public Task SelectAlgo(ISessionAlgo algo)
        {   
            _algo = algo;

            List<Task> tasks = new List<Task>();

            tasks.Add(ucAlgoSummary1.SelectAlgo(algo));

            foreach (var uc in _insightViews.Values)
            {
                var iAlgoInsight = uc as IAlgoInsight;
                if (iAlgoInsight != null)
                {
                    tasks.Add(iAlgoInsight.SelectAlgo(algo));
                }

            }

            return Task.WhenAll(tasks).WithAggregatedExceptions();
        }

        /// <summary>
        /// The designer sets rbtnMetrics.Checked before attaching its CheckedChanged handler, so no
        /// event shows the first view and Load has to switch to Metrics itself.
        /// </summary>
        private async void ucAlgoMetrics_Load(object sender, EventArgs e)
        {
            try
            {
                rbtnMetrics.Font = rbtnOrders.Font = rbtnOrderAudit.Font = rbtnFeedback.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
                SetColors();

                await SwitchView(AlgoInsightView.Metrics);

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ucAlgoMetrics_Load");
            }
        }

        /// <summary>
        /// Only header children that are swRadioButtons get the header foreground, so btnPopOut
        /// keeps its own style.
        /// </summary>
        private void SetColors()
        {
            this.BackColor = ThemeColors.AlgoMetrics_BackColor;
            ThemeHeaderPanel.ApplyColorSchemeToHeaderPanel(pnlHeader);

            foreach (var control in pnlHeader.Controls)
            {
                var swRadioButton = control as CustomControls.swRadioButton;
                if (swRadioButton != null)
                {
                    swRadioButton.ForeColor = ThemeColors.HP_ForeColor;
                    swRadioButton.CheckedColor = ThemeColors.HP_ForeColor;
                }
            }

            this.pnlSelectedAlgo.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        }

        

        /// <summary>
        /// CheckedChanged fires for the button being unchecked as well as the one being checked, so
        /// only the newly checked button triggers a switch.
        /// </summary>
        private async void rbtnView_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                var rb = sender as System.Windows.Forms.RadioButton;
                if (rb != null && rb.Checked)
                {
                    var view = AlgoInsightView.None;
                    if (rb == this.rbtnMetrics)
                    {
                        view = AlgoInsightView.Metrics;
                    }
                    else if (rb == this.rbtnOrders)
                    {
                        view = AlgoInsightView.Orders;
                    }
                    else if (rb == this.rbtnOrderAudit)
                    {
                        view = AlgoInsightView.OrdersAudit;
                    }
                    else if (rb == this.rbtnFeedback)
                    {
                        view = AlgoInsightView.Feedback;
                    }

                    await SwitchView(view);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "rbtnView_CheckedChanged");
            }
        }

        /// <summary>
        /// Switching to a view not yet cached creates it, applies the current algo and caches it; a
        /// cached view is only brought forward. If CreateInsightViewControl returns null, the
        /// method returns and the view already in front stays visible.
        /// </summary>
        private async Task SwitchView(AlgoInsightView view)
        {   
            if (!_insightViews.ContainsKey(view))
            {
                var uc = CreateInsightViewControl(view);

                if (uc == null)
                    return;

                uc.Parent = this;
                uc.Dock = DockStyle.Fill;

                var iAlgoInsight = uc as IAlgoInsight;
                if (iAlgoInsight != null)
                {
                    // The algo is captured before awaiting so that a SelectAlgo call arriving
                    // during the await can be detected by comparing against _algo.
                    var loadedAlgo = _algo;
                    await iAlgoInsight.SelectAlgo(loadedAlgo);

                    // An algo selected during the load is applied before the view is cached.
                    while (loadedAlgo != _algo)
                    {
                        loadedAlgo = _algo;
                        await iAlgoInsight.SelectAlgo(loadedAlgo);
                    }
                }

                _insightViews.Add(view, uc);
            }

            // All views dock to Fill in the same parent, so z-order alone decides which one is
            // visible.
            _insightViews[view].BringToFront();
        }

        /// <summary>
        /// Each view gets a small top padding (2 for metrics, 4 for the others) to separate it from
        /// the summary strip above; values without a case return null.
        /// </summary>
        private UserControl CreateInsightViewControl(AlgoInsightView view)
        {
            UserControl uc = null;
            switch (view)
            {
                case AlgoInsightView.Metrics:
                    uc = new ucAlgoMetrics();
                    uc.Padding = new Padding(0, 2, 0, 0);
                    return uc;
                case AlgoInsightView.Orders:
                    uc = new ucAlgoOrders();
                    uc.Padding = new Padding(0, 4, 0, 0);
                    return uc;
                case AlgoInsightView.Feedback:                    
                    uc = new ucAlgoFeedback();
                    ((ucAlgoFeedback)uc).ShowTitle = false;
                    uc.Padding = new Padding(0, 4, 0, 0);
                    return uc;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Opens a child form for the selected algo, using its guid, the form type frmAlgoInsights
        /// and the algo itself; with no algo selected the click does nothing.
        /// </summary>
        private void btnPopOut_Click(object sender, EventArgs e)
        {
            try
            {
                if (_algo == null)
                {
                    return;
                }

                Sandwich.PortfolioManager.Models.ChildFormManager.Instance.ShowChildForm(_algo.GetAlgoGuid(), typeof(frmAlgoInsights), _algo);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnPopOut_Click");
            }
        }
    }
}
