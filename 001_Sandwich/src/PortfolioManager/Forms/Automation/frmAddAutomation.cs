/*
 * Adds, edits or clones an automation through a modal form built around an automation detail
 * control and a footer with Accept and Cancel buttons. A constructor fixes the mode, sets the
 * title and button text, and may seed trade actions into the detail control. For Edit and
 * CloneAndEdit, the caller must await SetAutomationWorker before Accept, because those paths read
 * AutomationWorker. On Accept, the handler builds an AutomationModel from the detail control and
 * then branches by mode. Edit validates a new revision and applies it, CloneAndEdit replaces the
 * existing worker, and Add creates a new one. On success it sets DialogResult to OK so the caller
 * can read AutomationWorker.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Automations;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.UIModels;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    /// <summary>
    /// Carries one TradeAction to event subscribers; the Action property can only be set through
    /// the constructor.
    /// </summary>
    public class AddActionEventArgs : EventArgs
    {
        public AddActionEventArgs(TradeAction action)
        {
            Action = action;
        }

        public TradeAction Action { get; private set; }
    }
    public partial class frmAddAutomation : Form
    {
        /// <summary>
        /// Selects the Accept path, the window title, and whether the automation name may be
        /// changed.
        /// </summary>
        public enum FormAddAutomationType
        {
            Add,
            Edit,
            CloneAndEdit,
        }

        // Private Variables
        private FormAddAutomationType _formAddAutomationType = FormAddAutomationType.Add;

        // Public Properties
        public AutomationWorker AutomationWorker { get; private set; }
        /// <summary>
        /// Used only to choose the wording of the confirmation prompts in the Edit path.
        /// </summary>
        public bool WillEnableAfterEdit { get; private set; }

        #region Constructors

        public frmAddAutomation(FormAddAutomationType formAddAutomationType = FormAddAutomationType.Add)
        {
            InitializeComponent();

            // Set
            _formAddAutomationType = formAddAutomationType;
            // The name stays locked only when editing; Add and CloneAndEdit both allow it to
            // change.
            ucAutomation1.AllowNameChange = formAddAutomationType != FormAddAutomationType.Edit;

            // Set Header
            string headerName = "";
            // Each mode maps to one label; a value outside the three leaves the empty string.
            switch (formAddAutomationType)
            {
                case FormAddAutomationType.Add:
                    headerName = "Add Automation";
                    break;
                case FormAddAutomationType.Edit:
                    headerName = "Edit Automation";
                    break;
                case FormAddAutomationType.CloneAndEdit:
                    headerName = "Clone Automation";
                    break;
            }
            Text = headerName;
            // The Accept button repeats the title, so Edit shows "Edit Automation" in both places.
            swFormFooter1.AcceptButtonText = headerName;
        }

        /// <summary>
        /// Chains to the mode constructor so InitializeComponent runs before the action is added to
        /// the detail control.
        /// </summary>
        public frmAddAutomation(TradeAction tradeAction, FormAddAutomationType formAddAutomationType = FormAddAutomationType.Add)
            : this(formAddAutomationType)
        {
            ucAutomation1.AddTradeAction(tradeAction);
        }

        public frmAddAutomation(List<TradeAction> tradeActions, FormAddAutomationType formAddAutomationType = FormAddAutomationType.Add)
            : this(formAddAutomationType)
        {
            // Null entries in the list are skipped, so a list of three with one null seeds two
            // actions.
            foreach(var action in tradeActions)
            {
                if (action != null == true)
                    ucAutomation1.AddTradeAction(action);
            }
        }

        #endregion

        #region Public Functions

        /// <summary>
        /// Stores the worker and flag before awaiting the detail control's load, so both are set
        /// even while the control is still loading.
        /// </summary>
        public async Task SetAutomationWorker(AutomationWorker automationWorker, bool willEnableAfterEdit)
        {
            // Set AutomationWorker
            AutomationWorker = automationWorker;

            // Set WillEnableAfterEdit
            WillEnableAfterEdit = willEnableAfterEdit;

            // Set data on ucAutomationDetail
            await ucAutomation1.SetAutomationWorker(automationWorker);
        }

        /// <summary>
        /// Copies name, description, expiry and repetition into the revision's parameters, always
        /// marking the creation source as Automations. Conditions, actions and notifications are
        /// appended item by item to the revision's own collections.
        /// </summary>
        private AutomationModelRevision GetRevisionFromModel(AutomationModel automationModel)
        {
            AutomationModelRevision revision = new AutomationModelRevision()
            {
                Parameters = new AutomationParameters()
                {
                    Name = automationModel.Name,
                    CreationSource = MITEVEX.WebService.Models.OrderCreationSource.Automations,
                    Description = automationModel.Description,
                    ExpiryDateUtc = automationModel.ExpireyDateUtc,
                }
            };

            // add Conditions        
            foreach (var condition in automationModel.ConditionModels)
            {
                revision.ConditionModels.Add(condition);
            }

            // add Repetition
            revision.Parameters.Repetition = automationModel.Repetition;

            // add ActionModels
            foreach (var action in automationModel.ActionsModels)
            {
                revision.ActionsModels.Add(action);
            }

            // add NotificationModels
            foreach (var notification in automationModel.NotificationModels)
            {
                revision.NotificationModels.Add(notification);
            }

            return revision;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Every path that does not set DialogResult leaves the form open, so the user can correct
        /// input or cancel.
        /// </summary>
        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                if (_formAddAutomationType == FormAddAutomationType.Add)
                {
                    // Only a new automation needs this extra confirmation; any result other than
                    // OK aborts before validation starts.
                    using (frmAutomationConfirmation frmAutomationConfirmation = new frmAutomationConfirmation())
                    {
                        if (frmAutomationConfirmation.ShowDialog() != DialogResult.OK)
                            return;
                    }
                }

                // Show busy
                using (ucBusy busyControl = new ucBusy(this, "Validating...", false))
                {
                    // The busy overlay stays up through every awaited step below and is closed in
                    // the finally block, even on an early return.
                    busyControl.Show();
                    try
                    {
                        // Get AutomationModel
                        if (ucAutomation1.GetAutomationModelFromParameters(out AutomationModel automationModel) == false)
                            return;

                        // Get AutomationManager
                        AutomationManager automationManager = WinFormsServiceProvider.AutomationManager;
                        // Without an automation manager, the handler returns silently with the
                        // form still open.
                        if (automationManager == null)
                            return;

                        // Check If Just Editing
                        if (_formAddAutomationType == FormAddAutomationType.Edit)
                        {
                            // Three states: true means apply, false means the user declined, and
                            // null means validation did not finish.
                            bool? applyNewRevision = null;
                            AutomationModelRevision revision = GetRevisionFromModel(automationModel);

                            try
                            {
                                // Create CancellationTokenSource
                                var cts = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(10));

                                // Calculate New Revision
                                AutomationRevisionValidationResult validationResult = await AutomationWorker.ValidateRevision(revision, cts.Token);

                                // If the revision would not fire immediately, it is applied
                                // without asking the user.
                                if (validationResult.WouldFireImidiately == false)
                                {
                                    applyNewRevision = true;
                                }
                                else if (validationResult.WouldFireImidiately == true)
                                {
                                    // The warning mentions Actions and Alerts only when the
                                    // automation will be enabled after the edit.
                                    DialogResult dialogResult = swMessageBox.Show(
                                        WillEnableAfterEdit ? "Conditions met, your Actions and Alerts will run immediately.\r\n\r\nWould you like to proceed?" :
                                        "Conditions met. \r\n\r\nWould you like to proceed?",
                                        "Confirm", MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Warning);

                                    if (dialogResult == DialogResult.Yes)
                                    {
                                        applyNewRevision = true;
                                    }
                                    else
                                    {
                                        applyNewRevision = false;
                                    }
                                }
                            }
                            catch (OperationCanceledException)
                            {

                            }

                            // Check if can't apply
                            if (applyNewRevision.HasValue == false)
                            {
                                // Reached when the 10-second token cancelled validation and the
                                // swallowed OperationCanceledException left the value null. For
                                // example, after a timeout, Yes sets true and the update runs; No
                                // leaves it null and nothing is applied.
                                DialogResult dialogResult = swMessageBox.Show(
                                    WillEnableAfterEdit ? "Could not check conditions, your Actions and Alerts may fire immediately.\r\n\r\nWould you like to proceed?" :
                                    "Conditions met.\r\n\r\nWould you like to proceed?", "Confirm",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                                if (dialogResult == DialogResult.Yes)
                                {
                                    applyNewRevision = true;
                                }
                            }

                            // Only an explicit true updates the worker and closes the form; false
                            // or null falls through to the return with the form open.
                            if (applyNewRevision == true)
                            {
                                // Update
                                await AutomationWorker.UpdateAutomationModelToNewRevision(revision);

                                DialogResult = DialogResult.OK;
                            }

                            // Ends the Edit path so it never reaches the clone or add branches.
                            return;
                        }

                        // Check If Cloning
                        if (_formAddAutomationType == FormAddAutomationType.CloneAndEdit)
                        {
                            // Remove Original Automation
                            await automationManager.StopAndRemoveAutomation(AutomationWorker.AutomationModel);

                            // Create AutomationWorker
                            AutomationWorker newAutomationWorker = await automationManager.CreateAndInitializeAutomationWorker(automationModel);

                            // The original automation has already been stopped and removed at this
                            // point. If creating its replacement returns null, the handler simply
                            // returns with the form open.
                            if (newAutomationWorker == null)
                                return;

                            // Validate
                            if (await frmAutomationStation.ValidateWorkerConditions(newAutomationWorker) == false)
                            {
                                // A clone whose conditions fail validation is stopped and removed
                                // again, so no new worker is kept.
                                await automationManager.StopAndRemoveAutomation(newAutomationWorker.AutomationModel);
                                return;
                            }

                            // Set
                            AutomationWorker = newAutomationWorker;

                            DialogResult = DialogResult.OK;
                            return;
                        }

                        // Same create, validate and keep sequence as cloning, but without removing
                        // anything first.
                        if (_formAddAutomationType == FormAddAutomationType.Add)
                        {
                            // Create AutomationWorker
                            AutomationWorker automationWorker = await automationManager.CreateAndInitializeAutomationWorker(automationModel);

                            // A null worker means creation failed, so the form stays open for
                            // another attempt.
                            if (automationWorker == null)
                                return;

                            // Validate
                            if (await frmAutomationStation.ValidateWorkerConditions(automationWorker) == false)
                            {
                                // Removes the just-created worker so a failed validation leaves
                                // nothing running.
                                await automationManager.StopAndRemoveAutomation(automationWorker.AutomationModel);
                                return;
                            }

                            // Set
                            AutomationWorker = automationWorker;

                            // Closes the modal form; the caller reads the stored AutomationWorker
                            // afterwards.
                            DialogResult = DialogResult.OK;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from model building, validation or the manager are logged here,
                        // and the form stays open.
                        await WinFormsServiceProvider.Logger.Error_UI(ex, "swFormFooter1_Accept");
                    }
                    finally
                    {
                        busyControl.Close();
                    }
                } // End using

                // The outer try also covers the confirmation dialog and the creation of the busy
                // control.
                return;
            }
            catch (Exception ex)
            {
                try
                {
                    // Logging errors are swallowed because an exception escaping an async void
                    // handler would be raised on the UI thread.
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "swFormFooter1_Accept");
                }
                catch (Exception)
                {
                    // no-op
                }
            }
        }

        private async void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult on a modal form closes it, and ShowDialog returns Cancel.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "swFormFooter1_Cancel");
                }
                catch (Exception)
                {
                    // no-op
                }
            }
        }
        #endregion

        #region Dispose

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Releases designer-owned components only on explicit disposal, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
