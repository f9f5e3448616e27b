/*
 * Builds an automation from the detail control's parameters and, on accept, adds a new worker,
 * replaces an existing one with a clone, or applies a revision to the existing worker, depending
 * on the mode fixed in the constructor. The Edit and CloneAndEdit paths read AutomationWorker, so
 * SetAutomationWorker has to be called before the user accepts. On success the form sets
 * DialogResult to OK, and the caller reads the resulting worker from AutomationWorker. Exceptions
 * are logged, not rethrown.
 */
using System;
using System.Windows.Forms;
using MITEVEX.Engine;
using MITEVEX.Models;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Logging;
using System.Threading.Tasks;
using System.Threading;
using Sandwich.PortfolioManager.Forms.TradeDMA.Tickets;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class frmAddAutomation : System.Windows.Forms.Form
    {
        /// <summary>
        /// Selects which accept branch runs and the title and button text; only Edit locks the
        /// name.
        /// </summary>
        public enum FormAddAutomationType
        {
            Add,
            Edit,
            CloneAndEdit
        }

        /// <summary>
        /// Set once in the constructor and read by swFormFooter1_Accept to pick its branch.
        /// </summary>
        FormAddAutomationType _formAddAutomationType;

        /// <summary>
        /// Holds the worker given to SetAutomationWorker; a successful Add or CloneAndEdit accept
        /// replaces it with the newly created worker, while Edit updates the same worker in place.
        /// </summary>
        public AutomationWorker AutomationWorker { get; private set; }
        /// <summary>
        /// Only changes the wording of the Edit-mode confirmation prompts.
        /// </summary>
        public bool WillEnableAfterEdit { get; private set; }

        public frmAddAutomation(FormAddAutomationType formAddAutomationType = FormAddAutomationType.Add)
        {
            InitializeComponent();
            
            _formAddAutomationType = formAddAutomationType;

            // Edit keeps the automation's name fixed; Add and CloneAndEdit allow renaming.
            ucAutomation1.AllowNameChange = (formAddAutomationType != FormAddAutomationType.Edit);
            string text = "";

            switch (formAddAutomationType)
            {
                case FormAddAutomationType.Add:
                    text = "Add Automation";
                    break;
                case FormAddAutomationType.Edit:
                    text = "Edit Automation";
                    break;
                case FormAddAutomationType.CloneAndEdit:
                    text = "Clone Automation";
                    break;
                default:
                    break;
            }

            Text = text;
            // The accept button repeats the title, e.g. "Clone Automation" in CloneAndEdit mode.
            swFormFooter1.AcceptButtonText = text;
        }
        /// <summary>
        /// Chains to the mode constructor first so the designer controls exist before the trade
        /// action is handed to the detail control.
        /// </summary>
        public frmAddAutomation(TradeAction tradeAction, FormAddAutomationType formAddAutomationType = FormAddAutomationType.Add) : this(formAddAutomationType)
        {
            ucAutomation1.AddTradeAction(tradeAction);
        }


        /// <summary>
        /// Both properties are assigned before awaiting the detail control, so they hold their
        /// values even while that load is still pending.
        /// </summary>
        public async Task SetAutomationWorker(AutomationWorker automationWorker, bool willEnableAfterEdit)
        {   
            AutomationWorker = automationWorker;
            WillEnableAfterEdit = willEnableAfterEdit;
            await ucAutomation1.SetAutomationWorker(automationWorker);
        }

        /// <summary>
        /// Builds the revision used in Edit mode for both ValidateRevision and
        /// UpdateAutomationModelToNewRevision, copying description, repetition, expiry and the
        /// condition, action and notification lists entry by entry.
        /// </summary>
        private AutomationModelRevision GetRevisionFromModel(AutomationModel automationModel)
        {
            AutomationModelRevision automationModelRevision = new AutomationModelRevision();
            automationModelRevision.Description = automationModel.Description;
            foreach (ConditionModel conditionModel in automationModel.ConditionModels)
                automationModelRevision.ConditionModels.Add(conditionModel);

            automationModelRevision.Repetition = automationModel.Repetition;

            foreach (ActionModel actionModel in automationModel.ActionsModels)
                automationModelRevision.ActionsModels.Add(actionModel);

            foreach (NotificationModel notificationModel in automationModel.NotificationModels)
                automationModelRevision.NotificationModels.Add(notificationModel);

            automationModelRevision.ExpireyDateUtc = automationModel.ExpireyDateUtc;

            return automationModelRevision;
        }

        #region Footer

        /// <summary>
        /// Async void because it is an event handler; the outer try keeps exceptions from escaping
        /// onto the UI thread, where an async void method would otherwise rethrow them.
        /// </summary>
        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                // Only new automations get this extra confirmation; cancelling it returns before
                // anything is validated or created, and the form stays open.
                if (_formAddAutomationType == FormAddAutomationType.Add)
                {
                    frmAutomationConfirmation frmAutomationConfirmation = new();
                    bool process = frmAutomationConfirmation.ShowDialog() == DialogResult.OK;
                    frmAutomationConfirmation.Dispose();

                    if (!process)
                        return;
                }

                // Shown only after confirmation; the finally below closes it on every exit,
                // including the early returns.
                Sandwich.SupportTools.Utilities.ucBusy ucBusy = new(this, "Validating...", false);
                ucBusy.Show();

                try
                {
                    AutomationModel? automationModel;
                    // When the parameters don't produce a model, nothing else happens and the form
                    // stays open for correction.
                    if (ucAutomation1.GetAutomationModelFromParameters(out automationModel))
                    {
                        // A null manager likewise leaves the form open without any message.
                        AutomationManager? automationManager = await AutomationManager.GetInstance();
                        if (automationManager != null)
                        {
                            if (_formAddAutomationType == FormAddAutomationType.Edit)
                            {
                                // true means save, false means the user declined, and null means
                                // validation did not finish.
                                bool? proceed = null;
                                AutomationModelRevision pendingModelRevision = GetRevisionFromModel(automationModel);

                                #region Validate

                                try
                                {
                                    using CancellationTokenSource cancellationTokenSource = new(TimeSpan.FromSeconds(10));
                                    AutomationWorker.AutomationRevisionValidationResult validationResult = await AutomationWorker.ValidateRevision(pendingModelRevision, cancellationTokenSource.Token);

                                    // Conditions not yet met, so the revision is saved without
                                    // asking.
                                    if (validationResult.WouldFireImidiately == false)
                                    {
                                        proceed = true;
                                    }
                                    else if (validationResult.WouldFireImidiately == true)
                                    {
                                        // Conditions already met, so the user must confirm; the
                                        // warning mentions actions running immediately only when
                                        // WillEnableAfterEdit is set.
                                        if (Sandwich.CustomControls.swMessageBox.Show(WillEnableAfterEdit ? "Conditions met, your Actions and Alerts will run immediately.\r\n\r\nWould you like to proceed?" : "Conditions met. \r\n\r\nWould you like to proceed?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                                            proceed = true;
                                        else
                                            proceed = false;
                                    }
                                }
                                catch (OperationCanceledException)
                                { 
                                }

                                #endregion

                                // Reached after a timeout; answering No leaves proceed null, so
                                // nothing is saved and the form stays open.
                                if (proceed == null)
                                {
                                    if (Sandwich.CustomControls.swMessageBox.Show(WillEnableAfterEdit ? "Could not check conditions, your Actions and Alerts may fire immediately.\r\n\r\nWould you like to proceed?" : "Conditions met.\r\n\r\nWould you like to proceed?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                                        proceed = true;
                                }

                                if (proceed == true)
                                {
                                    // Edit changes the existing worker in place, so
                                    // AutomationWorker keeps the same instance.
                                    await AutomationWorker.UpdateAutomationModelToNewRevision(pendingModelRevision);

                                    DialogResult = DialogResult.OK;
                                }
                            }
                            else if (_formAddAutomationType == FormAddAutomationType.CloneAndEdit)
                            {
                                #region From Clone

                                // Stops and removes the automation being cloned before a
                                // replacement is created from the edited model.
                                await automationManager.StopAndRemoveAutomation(AutomationWorker.AutomationModel);

                                AutomationWorker? automationWorker = await automationManager.CreateAndInitializeAutomationWorker(automationModel);

                                if (automationWorker != null)
                                {
                                    #region Validate

                                    // A rejected condition check removes the just-created worker
                                    // and returns with the form still open; the finally still
                                    // closes the busy overlay.
                                    if (await frmAutomationStation.ValidateWorkerConditions(automationWorker) == false)
                                    {
                                        await automationManager.StopAndRemoveAutomation(automationWorker.AutomationModel);

                                        return;
                                    }

                                    #endregion

                                    // The caller reads this after the dialog closes with OK.
                                    AutomationWorker = automationWorker;

                                    DialogResult = DialogResult.OK;

                                    automationWorker = null;
                                }

                                if (automationModel != null)
                                    automationModel = null;

                                if (automationManager != null)
                                    automationManager = null;

                                #endregion
                            }
                            else if (_formAddAutomationType == FormAddAutomationType.Add)
                            {
                                // Same create-and-validate sequence as the clone branch, without
                                // removing an existing automation first.
                                AutomationWorker? automationWorker = await automationManager.CreateAndInitializeAutomationWorker(automationModel);

                                if (automationWorker != null)
                                {
                                    #region Validate

                                    if (await frmAutomationStation.ValidateWorkerConditions(automationWorker) == false)
                                    {
                                        await automationManager.StopAndRemoveAutomation(automationWorker.AutomationModel);

                                        return;
                                    }

                                    #endregion

                                    AutomationWorker = automationWorker;

                                    DialogResult = DialogResult.OK;

                                    automationWorker = null;
                                }

                                automationModel = null;
                                automationManager = null;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // If Loggers.Instance is null the error is not recorded anywhere.
                    LoggerSync? loggerSync = MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync;
                    loggerSync?.Error_UI(ex, "swFormFooter1_Accept");
                }
                finally
                {
                    // Runs on every way out of the inner try, including the returns after a failed
                    // condition check.
                    ucBusy.Close();

                    ucBusy.Dispose();
                }

            }
            catch (Exception ex)
            {
                // Covers failures outside the inner try, such as from the confirmation dialog or
                // while creating the busy overlay.
                LoggerSync? loggerSync = MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync;
                loggerSync?.Error_UI(ex, "swFormFooter1_Accept");
            }
        }

        private void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult closes the modal form; no worker is created or changed.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                LoggerSync? loggerSync = MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync;
                loggerSync?.Error_UI(ex, "swFormFooter1_Cancel");
            }
        }

        #endregion
    }
}
