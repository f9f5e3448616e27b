/*
 * Lists the automation workers held by the shared automation manager and shows the selected one
 * for inspection. Picking a worker puts the worker and its model in two property grids. It also
 * fills three dropdowns with the worker's condition, action and notification sub-workers, then
 * hands the worker to the chart. Choosing a dropdown entry shows that sub-worker in its own grid.
 * Every handler sends exceptions to the UI logger and ignores any failure of the logging itself,
 * so no exception escapes these async void handlers.
 */
using Newtonsoft.Json;
using QRCoder;
using MITEVEX.Engine.Automations;
using MITEVEX.Utilities;
using Telegram.BotAPI;
using Telegram.BotAPI.UpdatingMessages;
using Sandwich.ServiceProviders;
using Sandwich.PortfolioManager.Forms.Automation.Charting;


namespace Sandwich.SupportTools.Automation
{
    public partial class frmAutomations : Form
    {




        public frmAutomations()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form loads. The list holds the worker objects themselves, so each row
        /// shows the worker's ToString text and a selection can be cast straight back.
        /// </summary>
        private async void frmAutomations_Load(object sender, EventArgs e)
        {
            try
            {
                var manager = WinFormsServiceProvider.AutomationManager;

                listBox1.Items.Clear();
                foreach (var item in manager.AutomationsWorkers)
                {
                    listBox1.Items.Add(item);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmAutomations_Load)); } catch { }
            }
        }


        
        private async void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Everything is reset first so details of the previous worker don't linger if the
                // new selection isn't a worker or a later step throws.
                pgMainModel.SelectedObject = null;
                pgTriggers.SelectedObject = null;
                pgActions.SelectedObject = null;
                pgNotifications.SelectedObject = null;
                cmbTriggers.DataSource = null;
                cmbActions.DataSource = null;
                cmbNotifications.DataSource = null;

                if (listBox1.SelectedItem is AutomationWorker worker)
                {


                    pgMainWorker.SelectedObject = worker;
                    pgMainModel.SelectedObject = worker.AutomationModel;
                    // Binding a non-empty list normally selects its first entry, which raises the
                    // dropdown's handler and fills the matching grid. An empty list leaves that
                    // grid blank.
                    cmbTriggers.DataSource = worker.GetConditionWorkers();
                    cmbActions.DataSource = worker.GetActionWorkers();
                    cmbNotifications.DataSource = worker.GetNotificationWorkers();
                    
                    // The chart is awaited last, so the grids already show the worker while the
                    // chart loads.
                    await generalConditionChart1.Initialize(worker);
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(listBox1_SelectedIndexChanged)); } catch { }
            }
        }

        private async void cmbTriggers_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The type check makes the handler do nothing when SelectedItem is null, as it is
                // after the DataSource reset.
                if (cmbTriggers.SelectedItem is MITEVEX.Engine.Automations.Conditions.IConditionWorker worker)
                {
                    pgTriggers.SelectedObject = worker;
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(cmbTriggers_SelectedIndexChanged)); } catch { }
            }
        }

        private async void cmbActions_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cmbActions.SelectedItem is MITEVEX.Engine.Automations.Actions.IActionWorker worker)
                {
                    pgActions.SelectedObject = worker;
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(cmbActions_SelectedIndexChanged)); } catch { }
            }
        }

        private async void cmbNotifications_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (cmbNotifications.SelectedItem is MITEVEX.Engine.Automations.Notifications.INotificationWorker worker)
                {
                    pgNotifications.SelectedObject = worker;
                }
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(cmbNotifications_SelectedIndexChanged)); } catch { }
            }
        }

        /// <summary>
        /// The chart is redrawn whenever the container is resized.
        /// </summary>
        private void splitContainer1_SizeChanged(object sender, EventArgs e)
        {
            generalConditionChart1.Invalidate();
        }
    }
}
