using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using HighCharts;
using Microsoft.Win32;
using Newtonsoft.Json;
using QRCoder;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Algos.Execution.Retail;
using MITEVEX.Engine.Algos.Execution.V1;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.BSLP;
using MITEVEX.Engine.BSLP.Analytics;
using MITEVEX.Engine.BSLP.MessageHandling;
using MITEVEX.Engine.BSLP.Models;
using MITEVEX.Engine.BSLP.Reconciliation;
using MITEVEX.Engine.BSLP.Runs;
using MITEVEX.Engine.BSLP.Services;
using MITEVEX.Engine.BSLP.Services.OpenAI;
using MITEVEX.Engine.BSLP.Trading;
using MITEVEX.Engine.BSLP.Validation;
using MITEVEX.Engine.Communications;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Ops;
using MITEVEX.Engine.ProteusAPI;
using MITEVEX.Engine.Security;
using MITEVEX.Engine.Setting;
using MITEVEX.Engine.TelegramBot;
using MITEVEX.Models.Automations;
using MITEVEX.WebService;
using MITEVEX.WebService.Models;
using WeifenLuo.WinFormsUI.Docking;
using Application = System.Windows.Forms.Application;
using Form = System.Windows.Forms.Form;
using Image = MITEVEX.Engine.Communications.Image;
using Message = MITEVEX.Engine.Communications.Message;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmSandwich : Form
{
    private void RemovePaymentDuePopUp() => Sandwich.Forms.Utils.RemovePopUpNotification(HelperForms.PopUpType.PaymentDue, pnlPopUp);
    
    private async Task<bool> RunUpdateCheck() => await CheckForUpdatesAndDisplay();

    /// <summary>
    /// Time-sync check failures are logged rather than rethrown, so loading the form continues.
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
    /// Per-form defaults for docked windows: the menu item that opens the form, where it docks,
    /// whether it shows on first display, whether it closes on exit and whether several copies may
    /// be open.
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

    public async void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
    {
        // This is an async void event handler, so an exception escaping it could not be observed
        // by the caller; every failure is logged here instead.
        try
        {
            switch (e.Mode)
            {
                case PowerModes.Resume:
                    Loggers.Instance?.LoggerSync?.Info($"Power Mode {e.Mode}: The operating system is about to resume from a suspended state.");
                    StopAllRunningAlgosBecausePCWentToSleep();
                    // SingleOrDefault yields null when no accounts form is docked, so the reload
                    // is skipped; it throws if more than one is docked, and that exception lands
                    // in the catch below.
                    var frmPMAccounts = (frmPMAccounts)dockPanel1.Contents.SingleOrDefault(x => x.DockHandler?.Form?.GetType() == typeof(frmPMAccounts))?.DockHandler?.Form;
                    frmPMAccounts?.ReloadAccounts(all: true);
                    break;
                case PowerModes.Suspend:
                    Loggers.Instance?.LoggerSync?.Info($"Power Mode {e.Mode}: The operating system is about to be suspended.");
                    await SWTelegramBot.Instance?.NotifySystemSleep();
                    break;
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(SystemEvents_PowerModeChanged));
        }
    }

    private async Task StopAllRunningAlgosBecausePCWentToSleep()
    {
        try
        {
            var runningAlgosDisconnectedFromSW = await ExecutionAlgoManager.Instance.StopAllRunningAlgosBecausePCWentToSleep();

            if (runningAlgosDisconnectedFromSW)
            {
                // The warning may be raised off the UI thread, so showing it goes through
                // InvokeIfRequired.
                this.InvokeIfRequired(x =>
                {
                    swMessageBox.Show("This PC went to sleep and the algos you had running were stopped. Please adjust your windows settings so that your PC does not sleep.");
                });
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerAsync?.Error(ex, nameof(StopAllRunningAlgosBecausePCWentToSleep));
        }
    }

    private async Task AutomationManager_AutomationReadyStateChangedBufferAction(AutomationWorkerReadyStateChangedEventArgs e)
    {
        // The semaphore makes each not-ready warning wait for the previous one to finish, so
        // overlapping ready-state events show their message boxes one at a time instead of
        // stacking.
        await _automationNotReadySemaphore.WaitAsync();
        
        try
        {
            // Reasons keyed None do not count, so an event that carries only None shows no
            // warning.
            if (e.AutomationNotReadyReasons.Where(x => x.Key != AutomationNotReadyReason.None).Count() > 0)
            {
                var message = $"Automation \"{e.AutomationWorker.AutomationModel.Name}\" is not able to run.{Environment.NewLine}";

                foreach (var reason in e.AutomationNotReadyReasons)
                {
                    if (reason.Key == AutomationNotReadyReason.AccountNotLoaded)
                    {
                        // If the value is not an ApiKeyDTO, its ToString() text stands in for the
                        // account name.
                        var accountName = reason.Value.ToString();

                        if(reason.Value is ApiKeyDTO apiKeyDTO)
                        {
                            accountName = apiKeyDTO.AccountName;
                        }

                        message += $"{Environment.NewLine}Account \"{accountName}\" not loaded and is required to run automation actions";
                    }

                    if (reason.Key == AutomationNotReadyReason.AlgoNotReady)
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
            // Release sits in finally so a failure while building or showing the message cannot
            // leave later warnings waiting forever.
            _automationNotReadySemaphore.Release();
        }
    }

    /// <summary>
    /// Async void handler for the amount-due change; the try/catch keeps a banner update failure
    /// from escaping the handler.
    /// </summary>
    private async void Instance_MinimumAmountDueUSDChanged()
    {
        try
        {
            await UpdateMinPaymentDueBanner();
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(Instance_MinimumAmountDueUSDChanged));
        }
    }
}
