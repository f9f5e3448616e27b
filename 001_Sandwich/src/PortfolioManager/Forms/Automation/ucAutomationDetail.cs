using MITEVEX.Engine.Automations;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Actions;
using MITEVEX.Models.EngineModels.Automations.Actions.CreationParameters;
using MITEVEX.Models.EngineModels.Automations.Conditions;
using MITEVEX.Models.UIModels;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    /// <summary>
    /// The automation editor of frmAddAutomation and ucAutomationInsight: name and description
    /// (ucAutomationHeader), the conditions and the actions (ucAddDisplayItem each). The
    /// conditions come from frmAddCondition and the actions from frmAddAction.
    /// </summary>
    public partial class ucAutomationDetail : UserControl
    {
        private readonly ucAutomationHeader _header = new ucAutomationHeader() { Dock = DockStyle.Top };
        private readonly ucAddDisplayItem _conditions = new ucAddDisplayItem() { Dock = DockStyle.Top };
        private readonly ucAddDisplayItem _actions = new ucAddDisplayItem() { Dock = DockStyle.Top };
        private bool _allowEdit = true;

        public bool AllowEdit
        {
            get => _allowEdit;
            set
            {
                _allowEdit = value;
                _header.Enabled = value;
                _conditions.Enabled = value;
                _actions.Enabled = value;
            }
        }

        public bool AllowNameChange
        {
            get => _header.AllowNameChange;
            set => _header.AllowNameChange = value;
        }

        public bool ShowChart { get; set; }

        public bool ShowInfo { get; set; }

        public bool ShowRunActionsButtons { get; set; }

        public bool ShowBulkEditActionButton { get; set; }

        public ucAutomationDetail()
        {
            AutoScroll = true;
            // Docked Top controls stack in reverse order of adding.
            Controls.Add(_actions);
            Controls.Add(_conditions);
            Controls.Add(_header);
            _conditions.AddClicked += Conditions_AddClicked;
            _actions.AddClicked += Actions_AddClicked;
        }

        public Task SetAutomationWorker(AutomationWorker automationWorker)
        {
            // ucAutomationInsight hands its selection over from its buffer's thread; the lists are
            // changed on this control's own, as ucAutomationFeedback does.
            if (InvokeRequired)
            {
                Invoke(new Action(() => SetAutomationWorker(automationWorker)));
                return Task.CompletedTask;
            }
            _conditions.ClearItems();
            _actions.ClearItems();
            var model = automationWorker?.AutomationModel;
            if (model == null)
            {
                return Task.CompletedTask;
            }

            _header.AutomationName = model.Name;
            _header.AutomationDescription = model.Description;
            _conditions.BulkAddConditions(model.ConditionModels.Select(x => new AutomationCondition_Display(x)));
            _actions.BulkAddActions(model.ActionsModels.Select(x => new AutomationAction_Display(x)));
            return Task.CompletedTask;
        }

        public void AddTradeAction(TradeAction tradeAction)
        {
            var model = CreateActionModel(tradeAction);
            if (model != null)
            {
                _actions.AddAction(new AutomationAction_Display(model));
            }
        }

        public void AddCondition(ConditionModelBase condition)
        {
            _conditions.AddCondition(new AutomationCondition_Display(condition));
        }

        /// <summary>
        /// False, after telling the user why, when the automation has no name, no condition or no
        /// action.
        /// </summary>
        public bool GetAutomationModelFromParameters(out AutomationModel automationModel)
        {
            automationModel = null;
            var conditions = _conditions.GetItems().OfType<AutomationCondition_Display>().Select(x => x.ModelBase).ToList();
            var actions = _actions.GetItems().OfType<AutomationAction_Display>().Select(x => x.Model).ToList();

            string error = null;
            if (string.IsNullOrWhiteSpace(_header.AutomationName))
                error = "Please enter a name for the automation.";
            else if (conditions.Count == 0)
                error = "Please add a condition.";
            else if (actions.Count == 0)
                error = "Please add an action.";
            if (error != null)
            {
                swMessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            var revision = new AutomationModelRevision()
            {
                Parameters = new AutomationParameters()
                {
                    Name = _header.AutomationName,
                    Description = _header.AutomationDescription,
                    CreationSource = OrderCreationSource.Automations,
                }
            };
            revision.ConditionModels.AddRange(conditions);
            revision.ActionsModels.AddRange(actions);
            automationModel = new AutomationModel(revision);
            return true;
        }

        private static ActionModelBase CreateActionModel(TradeAction tradeAction)
        {
            switch (tradeAction)
            {
                case AlgoTradeAction algo:
                    return new StartAlgoActionModel()
                    {
                        Parameters = new StartAlgoActionParameters()
                        {
                            ExecutionAlgoName = algo.AlgoName,
                            AlgoParameters = algo.Parameters,
                            Account = algo.ApiKeyDTO ?? algo.Parameters.ApiKeyDTO,
                            CreationSource = OrderCreationSource.Automations,
                        }
                    };
                case PlaceOrderTradeAction placeOrder:
                    return new PlaceOrderActionModel()
                    {
                        Parameters = new PlaceOrderActionParameters()
                        {
                            PlaceOrder = placeOrder.Order,
                            Account = placeOrder.ApiKeyDTO,
                        }
                    };
                default:
                    return null;
            }
        }

        private void Conditions_AddClicked(object sender, EventArgs e)
        {
            using var frm = new frmAddCondition();
            if (frm.ShowDialog(this) == DialogResult.OK && frm.ConditionModelBase != null)
            {
                AddCondition(frm.ConditionModelBase);
            }
        }

        private void Actions_AddClicked(object sender, EventArgs e)
        {
            // Both "Add" and "Add and close" raise AddActionClicked once per action.
            using var frm = new frmAddAction(null, frmAddAction.AddActionType.Add);
            frm.AddActionClicked += (s, args) => AddTradeAction(args.Action);
            frm.ShowDialog(this);
        }
    }
}
