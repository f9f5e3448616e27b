/*
 * Holds part of the main form's startup and notification logic. The load handler runs the
 * time-sync check and logs any failure. A nested class groups each dockable form's default
 * settings. The automation ready-state handler builds one warning listing why an automation cannot
 * run, and a semaphore field makes such warnings appear one at a time.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using HighCharts;
using Microsoft.Win32;
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.Forms;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.WebService;
using MITEVEX.WebService.Models;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Engine.Automations.Old;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels.Automations;
using Application = System.Windows.Forms.Application;
using Form = System.Windows.Forms.Form;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmSandwich : Form
{
    /// <summary>
    /// Clears only the payment-due notification, leaving other popups in pnlPopUp in place.
    /// </summary>
    private void RemovePaymentDuePopUp() => Sandwich.Forms.Utils.RemovePopUpNotification(HelperForms.PopUpType.PaymentDue, pnlPopUp);
    
    private async Task<bool> RunUpdateCheck() => await CheckForUpdatesAndDisplay();

    /// <summary>
    /// Any exception from the time-sync check is logged here rather than rethrown, so loading
    /// carries on.
    /// </summary>
    private async Task frmSandwich_Load()
    {
        try
        {
            await CheckTimeSyncPopup();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(frmSandwich_Load));
        }
    }
    
    /// <summary>
    /// Groups a dockable form's type, its menu item, its dock state and its show, close and
    /// multi-instance flags.
    /// </summary>
    private class DockingFormDefault
    {
        public ToolStripMenuItem MenuItem { get; set; }

        public Type FormType { get; set; }

        public DockState DockingState { get; set; }

        public bool ShowFormOnInitialShow { get; set; }

        public bool CloseOnExit { get; set; }
        
        public bool SupportsMultipleInstances { get; set; }
    }

    private async void ThrowExceptionFromAsyncVoid()
    {
        throw new Exception("This method illustrates what happens when an exception is thrown inside an async void method from a background thread.");
    }

    private async Task AutomationManager_AutomationReadyStateChangedBufferAction(AutomationWorkerReadyStateChangedParams e)
    {
        // Waiting first means concurrent ready-state changes show their warnings one after
        // another, and the finally block releases the semaphore even if building or showing the
        // message throws.
        await _automationNotReadySemaphore.WaitAsync();
        
        try
        {
            // Entries keyed None are ignored: {None, NeededAccountNotLoaded} shows a warning,
            // while {None} alone shows nothing.
            if (e.AutomationNotReadyReasons.Where(x => x.Key != AutomationNotReadyReason.None).Count() > 0)
            {
                // Falls back to the automation id when no worker is found for it.
                var name = ServiceProviders.WinFormsServiceProvider.AutomationManager.TryGetAutomationWorker(e.AutomationId, out AutomationWorker? worker) ? worker.AutomationModel.Name : e.AutomationId.ToString();
                var message = $"Automation \"{name}\" is not able to run.{Environment.NewLine}";

                foreach (var reason in e.AutomationNotReadyReasons)
                {
                    if (reason.Key == AutomationNotReadyReason.NeededAccountNotLoaded)
                    {
                        var accountName = reason.Value.ToString();

                        // An ApiKeyDTO gives its account name; any other value falls back to its
                        // ToString text.
                        if(reason.Value is ApiKeyDTO apiKeyDTO)
                        {
                            accountName = apiKeyDTO.AccountName;
                        }

                        message += $"{Environment.NewLine}Account \"{accountName}\" not loaded and is required to run automation actions";
                    }

                    // Reasons other than these two add no line to the message.
                    if (reason.Key == AutomationNotReadyReason.AlgoNotInReadyState)
                    {
                        message += $"{Environment.NewLine}Algo {reason.Value.ToString()} not in a ready state";
                    }
                }

                swMessageBox.Show(message, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(AutomationManager_AutomationReadyStateChangedBufferAction));
        }
        finally
        {
            _automationNotReadySemaphore.Release();
        }
    }
}
