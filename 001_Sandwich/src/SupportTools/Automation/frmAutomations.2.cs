/*
 * Lets the user browse automation workers: on load the list is filled from the automation manager,
 * and picking a worker shows it and its model in property grids, binds its condition, action and
 * notification workers to three combo boxes, and initializes the chart for it. Each combo's
 * selection then fills its own property grid. Every handler catches and logs its exceptions
 * instead of letting them reach the UI.
 */
using System;
using System.Windows.Forms;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Logging;

namespace Sandwich.SupportTools.Automation {
    public partial class frmAutomations : Form {
        public frmAutomations() {
            InitializeComponent();
        }

        /// <summary>
        /// Because this is an async void event handler, an exception escaping it would not return
        /// to the caller, so the whole body is wrapped and logged.
        /// </summary>
        private async void frmAutomations_Load(object sender, EventArgs e) {
            try {
                var manager = await AutomationManager.GetInstance();

                listBox1.Items.Clear();

                foreach (var item in manager.AutomationsWorkers) {
                    listBox1.Items.Add(item);
                }
            } catch (Exception ex) {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmAutomations_Load");
            }
        }

        private async void listBox1_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                // Detail grids and combo sources are reset before the type check, so choosing
                // nothing, or an item that is not an AutomationWorker, leaves no details from the
                // previous worker.
                pgMainModel.SelectedObject = null;
                pgTriggers.SelectedObject = null;
                pgActions.SelectedObject = null;
                pgNotifications.SelectedObject = null;

                cmbTriggers.DataSource = null;
                cmbActions.DataSource = null;
                cmbNotifications.DataSource = null;

                if (listBox1.SelectedItem is AutomationWorker selectedItem) {
                    pgMainWorker.SelectedObject = selectedItem;
                    pgMainModel.SelectedObject = selectedItem.AutomationModel;

                    // Binding a non-empty list usually selects its first entry and raises
                    // SelectedIndexChanged, which fills the matching grid without a click.
                    cmbTriggers.DataSource = selectedItem.GetConditionWorkers();
                    cmbActions.DataSource = selectedItem.GetActionWorkers();
                    cmbNotifications.DataSource = selectedItem.GetNotificationWorkers();

                    await generalConditionChart1.Initialize(selectedItem);
                }
            } catch (Exception ex) {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "listBox1_SelectedIndexChanged");
            }
        }

        private void cmbTriggers_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                // A null or other-typed item leaves the grid unchanged; it was already cleared
                // when the list selection changed.
                if (cmbTriggers.SelectedItem is IConditionWorker condition) {
                    pgTriggers.SelectedObject = condition;
                }
            } catch (Exception ex) {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "cmbTriggers_SelectedIndexChanged");
            }
        }

        private void cmbActions_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                if (cmbActions.SelectedItem is IActionWorker selectedItem) {
                    pgActions.SelectedObject = selectedItem;
                }
            } catch (Exception ex) {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "cmbActions_SelectedIndexChanged");
            }
        }

        private void cmbNotifications_SelectedIndexChanged(object sender, EventArgs e) {
            try {
                if (cmbNotifications.SelectedItem is INotificationWorker selectedItem) {
                    pgNotifications.SelectedObject = selectedItem;
                }
            } catch (Exception ex) {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "cmbNotifications_SelectedIndexChanged");
            }
        }

        /// <summary>
        /// Redraws the chart whenever the container is resized.
        /// </summary>
        private void splitContainer1_SizeChanged(object sender, EventArgs e) {
            generalConditionChart1.Invalidate();
        }
    }
}
