/*
 * Hosts a ucAutomationInsight control for one automation worker as a child form, with the
 * automation's ID as FormID. The constructor only stores the worker, and Load hands it to the
 * control.
 */
using System;
using System.Windows.Forms;

using Sandwich.PortfolioManager.Models;
using MITEVEX.Engine.Logging;

namespace Sandwich.PortfolioManager.Forms.Automation;

public partial class frmAutomationInsight : Form, IChildForm
{

    AutomationWorker_Display _automationWorker;

    #region Public / properties

    public string FormID => _automationWorker.Worker.AutomationModel.ID.ToString();

    #endregion

    #region Constructors

    public frmAutomationInsight(AutomationWorker_Display automationWorkerDisplay)
    {
        InitializeComponent();

        _automationWorker = automationWorkerDisplay;
    }

    #endregion

    #region Events

    private async void frmAutomationInsight_Load(object sender, EventArgs e)
    {
        try
        {
            // Wait til everything is ready
            await ucAutomationInsight1.SetAutomationWorker(_automationWorker);
            
            // Runs only after the await completes; if SetAutomationWorker throws, the title keeps
            // its designer text without a name.
            Text = "Automation Detail - " + _automationWorker.Worker.AutomationModel.Name;
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmAutomationInsight_Load");
        }
    }

    #endregion

}
