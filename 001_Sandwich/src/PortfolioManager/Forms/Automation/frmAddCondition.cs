/*
 * Lets the user build or edit one condition by picking a price or time panel and reading the
 * result from that panel. The Price and Time buttons, the Load handler, SetCondition and
 * SwitchToPriceTriggerAndSetInstrument all go through SwitchView. SwitchView creates each panel
 * once, caches it in _conditionControls, hides the other panels and records the choice in
 * _selectedConditionType. The button colors and the underline drawn by the shared Paint handler
 * both read that field. On accept, the visible panel's ICondition produces the model, which is
 * stored in ConditionModelBase before the dialog closes with OK.
 */
namespace Sandwich.PortfolioManager.Forms.Automation
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using MITEVEX.Models.DTO.Public;
    using MITEVEX.Models.EngineModels.Automations.Conditions;
    using Sandwich.CustomControls;
    using Sandwich.ServiceProviders;
    using MITEVEX.Models.EngineModels.Automations;
    using System.Linq;

    public partial class frmAddCondition : Form
    {
        /// <summary>
        /// Starts as None, meaning no panel shown yet; SwitchView compares against it to skip
        /// repeat switches and the Load handler checks it to decide whether to default to Price.
        /// </summary>
        private ConditionType _selectedConditionType = ConditionType.None;

        private bool _isEdit = false;

        /// <summary>
        /// Assigned only when accept succeeds, so it stays null after Cancel or a failed
        /// validation.
        /// </summary>
        public ConditionModelBase ConditionModelBase { get; private set; }

        /// <summary>
        /// Holds one panel per type, created on first request; switching only hides panels, so
        /// values typed into a hidden panel remain when the user switches back.
        /// </summary>
        private Dictionary<ConditionType, UserControl> _conditionControls = new Dictionary<ConditionType, UserControl>();
        public frmAddCondition()
        {
            this.InitializeComponent();
            // The Tags let the shared click and paint handlers recover a button's condition type
            // without checking which button fired.
            this.btnPrice.Tag = ConditionType.Price;
            this.btnTime.Tag = ConditionType.Time;

            this.SetColors();
            // Re-applies the colors whenever the application theme changes while the dialog
            // exists.
            Theming.ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// A call with no arguments binds to the parameterless constructor, so this one runs only
        /// when isEdit is passed; chaining with this() makes the designer setup finish before the
        /// title and accept text change.
        /// </summary>
        public frmAddCondition(bool isEdit = false) : this()
        {
            this._isEdit = isEdit;

            if (isEdit)
            {
                string title = "Edit Condition";
                this.Text = title;
                this.swFormFooter1.AcceptButtonText = title;
            }
        }

        private async void frmAddCondition_Load(object sender, EventArgs e)
        {
            try
            {
                // Awaiting yields first, so the Load handler returns and, if no panel was chosen
                // by then, the price panel is built about 50 ms later.
                await Task.Delay(50);
                // A caller that already set a condition or instrument during the delay has chosen
                // a panel, and that choice is kept.
                if (this._selectedConditionType == ConditionType.None)
                {
                    this.SwitchView(ConditionType.Price);
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "frmAddCondition_Load");
                }
                catch (Exception inX) { }
            }
        }

        private void SetColors()
        {
            this.BackColor = Theming.ThemeColors.AlgoMetrics_BackColor;
            this.pnlMain.BackColor = Theming.ThemeColors.AlgoMetrics_BackColor;
            this.pnlTradeType.BackColor = Theming.ThemeColors.AlgoMetrics_BlockBackColor;
            this.pnlTriggers.BackColor = Theming.ThemeColors.AlgoMetrics_BlockBackColor;
            // Included here so a theme change also recolors the type buttons for the current
            // selection.
            this.SetTradeTypeButtonColors();
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                this.SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch (Exception inX) { }
            }
        }
        /// <summary>
        /// Sets the current condition.
        /// </summary>
        /// <param name="condition">The condition to base on.</param>
        /// <returns>The task.</returns>
        public Task SetCondition(ConditionModelBase condition)
        {
            // Maps the model's runtime type to a panel; any other model type leaves the dialog
            // unchanged and returns a completed task.
            ConditionType conditionType = ConditionType.None;
            if (condition is TimeBasedConditionModel)
            {
                conditionType = ConditionType.Time;
            }
            else if (condition is PriceOverTimeBasedConditionModel)
            {
                conditionType = ConditionType.Price;
            }
            if (conditionType == ConditionType.None)
            {
                return Task.CompletedTask;
            }
            this.SwitchView(conditionType);

            // The panel normally exists after SwitchView, since both Time and Price have a factory
            // case.
            if (!this._conditionControls.TryGetValue(conditionType, out UserControl control))
            {
                return Task.CompletedTask;
            }

            if (control is not ICondition conditionControl)
            {
                return Task.CompletedTask;
            }

            // Returns the panel's own task so the caller can await the panel being filled.
            return conditionControl.SetCondition(condition);
        }

        /// <summary>
        /// Switches to price trigger and sets an instrument.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns>The task.</returns>
        public Task SwitchToPriceTriggerAndSetInstrument(ISWInstrument instrument)
        {
            // If Price is already selected, SwitchView returns early and the cached price panel is
            // reused with its current inputs.
            this.SwitchView(ConditionType.Price);
            if (!this._conditionControls.TryGetValue(ConditionType.Price, out UserControl control))
            {
                return Task.CompletedTask;
            }

            if (control is not ucPriceTrigger priceTrigger)
            {
                return Task.CompletedTask;
            }

            return priceTrigger.SetSelectedInstrument(instrument);
        }

        #region Private methods

        private async void btnTriggerType_Click(object sender, EventArgs e)
        {
            
            try
            {
                // Only the Price and Time buttons are wired to this handler, and their Tags are
                // set in the constructor.
                if (sender is not Button button)
                {
                    return;
                }

                ConditionType type;

                var tag = button.Tag;
                if (tag is ConditionType conditionType)
                {
                    type = conditionType;
                }
                else
                {
                    return;
                }

                this.SwitchView(type);

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "btnTriggerType_Click");
                }
                catch (Exception inX) { }
            }
        }

        /// <summary>
        /// Draws a 2-pixel underline under the control whose type is currently selected; every
        /// other control paints normally.
        /// </summary>
        private async void TriggerType_Paint(object sender, PaintEventArgs e)
        {
            
            try
            {
                if (sender is not Control control)
                {
                    return;
                }

                ConditionType triggerType = ConditionType.None;
                bool isSelected = false;
                int xOffset = 0;
                if (control is swDropDownMenu dd && dd.SelectedItem is ConditionType conditionType0)
                {
                    triggerType = conditionType0;
                    // The drop-down is underlined only while its list is closed, and the line
                    // stops 15 px short of its right edge.
                    isSelected = !dd.DropDownOpen;
                    xOffset = 15;
                }
                else if (control is Button button)
                {
                    if (button.Tag is ConditionType conditionType1)
                    {
                        triggerType = conditionType1;
                        isSelected = true;
                    }
                }
                else
                {
                    return;
                }

                if (triggerType == ConditionType.None)
                {
                    return;
                }

                if (triggerType != this._selectedConditionType)
                {
                    return;
                }

                if (!isSelected)
                {
                    return;
                }

                // Width 7 and height 4 shrink the line inward; a 65x35 button gets a line from
                // (3,31) to (61,31), and the 120x35 drop-down one from (3,31) to (101,31).
                Rectangle rect = new Rectangle(3, 0, control.Width - 7, control.Height - 4);
                e.Graphics.DrawLine(new Pen(Theming.ThemeColors.LBL_ActiveLinkColor, 2), new Point(rect.Left, rect.Bottom), new Point(rect.Right - xOffset, rect.Bottom));
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "TriggerType_Paint");
                }
                catch (Exception inX) { }
            }
        }

        private void SwitchView(ConditionType triggerType)
        {
            // Repeat clicks on the active button do nothing, and so does a first call with None,
            // since the field starts as None.
            if (this._selectedConditionType == triggerType)
            {
                return;
            }

            // Hides every other panel before the requested one is fetched or built.
            foreach (var item in this._conditionControls)
            {
                if (item.Key != triggerType)
                {
                    item.Value.Visible = false;
                }
            }

            UserControl usc = this.GetConditionSelector(triggerType);
            // On a null panel the selection field and button colors stay as they were, though the
            // other panels were already hidden.
            if (usc == null)
            {
                return;
            }

            // Must be set before SetTradeTypeButtonColors, which reads it to pick each color.
            this._selectedConditionType = triggerType;
            this.SetTradeTypeButtonColors();
            usc.Visible = true;
            usc.BringToFront();
        }

        private void SetTradeTypeButtonColors()
        {
            // The drop-down is marked selected when the current type is one of its items; with no
            // items it stays unselected.
            this.ddmTradeType.IsSelected = this.ddmTradeType.ParentItems().Contains(this._selectedConditionType);
            this.btnPrice.ForeColor = this._selectedConditionType == ConditionType.Price ? Theming.ThemeColors.LBL_ActiveLinkColor : Theming.ThemeColors.CMB_ButtonForeColor2;
            this.btnTime.ForeColor = this._selectedConditionType == ConditionType.Time ? Theming.ThemeColors.LBL_ActiveLinkColor : Theming.ThemeColors.CMB_ButtonForeColor2;
        }

        private UserControl GetConditionSelector(ConditionType triggerType)
        {
            // Creates the panel on first request only; setting Parent adds it to pnlTriggers and
            // Dock fills the area below the type buttons.
            if (!this._conditionControls.ContainsKey(triggerType))
            {
                UserControl usc = this.CreateUserControl(triggerType);
                this._conditionControls.Add(triggerType, usc);

                usc.Parent = this.pnlTriggers;
                usc.Dock = DockStyle.Fill;
            }
            return this._conditionControls[triggerType];
        }

        private UserControl CreateUserControl(ConditionType triggerType)
        {
            switch (triggerType)
            {
                case ConditionType.Price: return new ucPriceTrigger();
                case ConditionType.Time: return new ucTimeTrigger();
                case ConditionType.None:
                default: return null;
            }
        }

        private async void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                // If the selected panel does not implement ICondition, nothing happens and the
                // dialog stays open.
                if (this.GetConditionSelector(this._selectedConditionType) is not ICondition condition)
                {
                    return;
                }

                // On validation failure the panel's message is shown and the dialog stays open so
                // the user can correct the input.
                if (!condition.TryGetCondition(out ConditionModelBase conditionModelBase, out string error))
                {
                    swMessageBox.Show(error, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }


                this.ConditionModelBase = conditionModelBase;

                // The name is always replaced with the model's short message, so any name the
                // panel set is overwritten.
                this.ConditionModelBase.Name = this.ConditionModelBase.GetShortMessage();

                // Setting DialogResult on a modally shown form closes it and returns OK to the
                // ShowDialog caller.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "swFormFooter1_Accept");
                }
                catch (Exception inX) { }
            }
        }

        private async void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            
            try
            {
                // Closes a modal dialog without setting ConditionModelBase.
                this.DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "swFormFooter1_Cancel");
                }
                catch (Exception inX) { }
            }
        }



        #endregion Private methods

        /// <summary>
        /// None is the default meaning "nothing selected"; Price and Time each map to one panel
        /// class in CreateUserControl.
        /// </summary>
        private enum ConditionType
        {
            None,
            Price,
            Time
        }
    }
}
