/*
 * Hosts the insight control for one automation worker in its own window, identified to the
 * IChildForm contract by the automation model's Id. The worker is stored at construction and only
 * handed to the control in Load, after which the title gets the model name.
 */
namespace Sandwich.PortfolioManager.Forms.Automation
{
    using Sandwich.PortfolioManager.Models;
    using System;
    using System.Windows.Forms;

    public partial class frmAutomationInsight : Form, IChildForm
    {
        private AutomationWorker_Display _automationWorker;
        /// <summary>
        /// Reads through Worker.AutomationModel, so the worker passed to the constructor and its
        /// model must be non-null.
        /// </summary>
        public string FormID => _automationWorker.Worker.AutomationModel.Id.ToString();
        public frmAutomationInsight(AutomationWorker_Display automationWorkerDisplay)
        {
            InitializeComponent();
            _automationWorker = automationWorkerDisplay;
        }

        private async void frmAutomationInsight_Load(object sender, EventArgs e)
        {
            try
            {
                await this.ucAutomationInsight1.SetAutomationWorker(_automationWorker);


                // Runs only after SetAutomationWorker completes; if that throws, the title keeps
                // the designer text.
                this.Text = $"Automation Detail - {_automationWorker.Worker.AutomationModel.Name}";
            }
            catch (Exception ex0)
            {
                try
                {
                    await Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Error_UI(ex0, "frmAutomationInsight_Load");
                }
                catch (Exception) { }
            }
        }
    }
}
