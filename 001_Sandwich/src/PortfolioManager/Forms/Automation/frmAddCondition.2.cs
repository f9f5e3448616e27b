/*
 * Dialog that lets the user build a Price or Time condition and hands back the result in
 * ConditionModel. The Price and Time buttons carry their ConditionType in Tag, and clicking one
 * calls SwitchView, which hides the other trigger controls and shows the one for that type,
 * creating it on first use. SetCondition lets a caller preload an existing model, and Load falls
 * back to the Price view only if nothing has been selected by then. On Accept the visible control,
 * through ICondition, validates and builds the model; the dialog closes with OK only if that
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Automations;
using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Engine.Logging;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class frmAddCondition : Form
    {
        /// <summary>
        /// Starts as None, meaning no view chosen yet; SwitchView sets it, and Paint, the button
        /// colours and Accept all read it.
        /// </summary>
        private ConditionType _selectedConditionType;

        private bool _isEdit;

        public ConditionModel ConditionModel { get; private set; }

        /// <summary>
        /// One trigger control per type, parented to pnlTriggers and only hidden when another type
        /// is shown, so switching back reuses the same instance instead of a new one.
        /// </summary>
        private Dictionary<ConditionType, UserControl> _conditionControls = new();

        public frmAddCondition()
        {
            InitializeComponent();

            // The tags are set after InitializeComponent, because the buttons only exist from then
            // on; btnTriggerType_Click and TriggerType_Paint both read them.
            btnPrice.Tag = ConditionType.Price;
            btnTime.Tag = ConditionType.Time;
            SetColors();
            // This subscription is removed in Dispose.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
        }

        /// <summary>
        /// With isEdit true, the window title and the accept button both read "Edit Condition"
        /// instead of "Add Condition".
        /// </summary>
        public frmAddCondition(bool isEdit = false) : this()
        {
            _isEdit = isEdit;
            if (isEdit)
            {
                string title = "Edit Condition";
                Text = title;
                swFormFooter1.AcceptButtonText = title;
            }
        }

        private async void frmAddCondition_Load(object sender, EventArgs e)
        {
            try
            {
                // The short delay lets a SetCondition call made right after the form is shown pick
                // its view first; the default below then sees a type already selected and leaves
                // it alone.
                await Task.Delay(50);
                if (_selectedConditionType == ConditionType.None)
                {
                    SwitchView(ConditionType.Price);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmAddCondition_Load");
            }
        }

        private void SetColors()
        {
            BackColor = ThemeColors.AlgoMetrics_BackColor;
            pnlMain.BackColor = ThemeColors.AlgoMetrics_BackColor;
            pnlTradeType.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            pnlTriggers.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            SetTradeTypeButtonColors();
        }

        /// <summary>
        /// Recolours the panels and the type buttons whenever the theme changes while the dialog is
        /// open.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }

        /// <summary>
        /// Maps the model to a view, with the Time check made first, then passes the model to that
        /// view's control to fill in its fields. A model of neither kind, or a control that isn't
        /// an ICondition, leaves the dialog unchanged.
        /// </summary>
        public async Task SetCondition(ConditionModel condition)
        {
            ConditionType targetConditionType = ConditionType.None;
            if (condition is TimeBasedConditionModel)
            {
                targetConditionType = ConditionType.Time;
            }
            else if (condition is PriceOverTimeBasedConditionModelBase)
            {
                targetConditionType = ConditionType.Price;
            }

            if (targetConditionType == ConditionType.None)
            {
                return;
            }
            SwitchView(targetConditionType);

            UserControl uc;
            if (!_conditionControls.TryGetValue(targetConditionType, out uc))
            {
                return;
            }

            if (uc is not ICondition targetConditionControl)
            {
                return;
            }
            await targetConditionControl.SetCondition(condition);
        }

        private void btnTriggerType_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Button btn)
                {
                    return;
                }

                ConditionType triggerType;
                // A button without a ConditionType tag is ignored.
                var o = btn.Tag;
                if (o is ConditionType)
                {
                    triggerType = (ConditionType)o;
                }
                else
                {
                    return;
                }
                SwitchView(triggerType);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnTriggerType_Click");
            }
        }

        /// <summary>
        /// Draws a 2-pixel underline in the active link colour under the control for the selected
        /// type. For a 65x35 button the rectangle is (3,0,58,31), so the line runs from (3,31) to
        /// (61,31).
        /// </summary>
        private void TriggerType_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Control control = sender as Control;
                if (control == null)
                {
                    return;
                }

                ConditionType triggerType = ConditionType.None;
                bool isSelected = false;
                int widthOffset = 0;

                if (control is swDropDownMenu)
                {
                    swDropDownMenu sw = control as swDropDownMenu;
                    var o = sw.SelectedItem;
                    if (o is ConditionType)
                    {
                        var tType = (ConditionType)o;
                        triggerType = tType;
                        // The dropdown is only underlined while it is closed, and its line stops
                        // 15 pixels short; for a 120x35 dropdown it ends at x 116 - 15 = 101.
                        isSelected = !sw.DropDownOpen;
                        widthOffset = 15;
                    }
                }
                else if (control is Button)
                {
                    Button btn = control as Button;
                    var o = btn.Tag;
                    if (o is ConditionType)
                    {
                        var triggerType2 = (ConditionType)o;
                        triggerType = triggerType2;
                        isSelected = true;
                    }
                }

                if (triggerType == ConditionType.None)
                {
                    return;
                }

                // Only the control whose type matches the current selection gets the underline;
                // every other one is painted without it.
                if (triggerType != _selectedConditionType)
                {
                    return;
                }

                if (!isSelected)
                {
                    return;
                }
                Graphics g = e.Graphics;

                Rectangle rc2 = new Rectangle(3, 0, control.Width - 7, control.Height - 4);
                g.DrawLine(new Pen(ThemeColors.LBL_ActiveLinkColor, 2), new Point(rc2.Left, rc2.Bottom), new Point(rc2.Right - widthOffset, rc2.Bottom));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "TriggerType_Paint");
            }
        }

        /// <summary>
        /// Hides all cached controls except the target, then fetches or creates the target, records
        /// it as selected and shows it on top inside pnlTriggers.
        /// </summary>
        private void SwitchView(ConditionType triggerType)
        {
            // if we have the same type selected, dont unload/reload
            if (_selectedConditionType == triggerType)
            {
                return;
            }

            foreach (KeyValuePair<ConditionType, UserControl> kvp in _conditionControls)
            {
                bool doesMatch = kvp.Key == triggerType;
                if (!doesMatch)
                {
                    kvp.Value.Visible = false;
                }
            }

            var uc1 = GetConditionSelector(triggerType);
            if (uc1 == null)
            {
                return;
            }
            // The selected type is stored before the colours are updated, because
            // SetTradeTypeButtonColors reads it.
            _selectedConditionType = triggerType;
            SetTradeTypeButtonColors();

            uc1.Visible = true;
            uc1.BringToFront();
        }

        private void SetTradeTypeButtonColors()
        {
            // The dropdown counts as selected when the current type is among its ParentItems; each
            // button gets the active colour only when its own type is selected.
            ddmTradeType.IsSelected = ddmTradeType.ParentItems().Contains(_selectedConditionType);
            btnPrice.ForeColor = _selectedConditionType == ConditionType.Price ? ThemeColors.LBL_ActiveLinkColor : ThemeColors.CMB_ButtonForeColor2;
            btnTime.ForeColor = _selectedConditionType == ConditionType.Time ? ThemeColors.LBL_ActiveLinkColor : ThemeColors.CMB_ButtonForeColor2;
        }

        /// <summary>
        /// Creates the control on the first request for a type, then always returns the cached one.
        /// </summary>
        private UserControl GetConditionSelector(ConditionType triggerType)
        {
            if (!_conditionControls.ContainsKey(triggerType))
            {
                UserControl uc1 = CreateUserControl(triggerType);
                _conditionControls.Add(triggerType, uc1);

                uc1.Parent = this.pnlTriggers;
                uc1.Dock = DockStyle.Fill;
            }
            return _conditionControls[triggerType];
        }

        private UserControl CreateUserControl(ConditionType triggerType)
        {
            switch (triggerType)
            {
                case ConditionType.Price:
                    return new ucPriceTrigger();
                case ConditionType.Time:
                    return new ucTimeTrigger();
                default:
                    return null;
            }
        }

        private void swFormFooter1_Accept(object sender, EventArgs e)
        {
            try
            {
                // If the current view's control doesn't implement ICondition, Accept does nothing
                // and the dialog stays open.
                if (GetConditionSelector(_selectedConditionType) is not ICondition ticker)
                {
                    return;
                }

                // On a validation failure the control's message is shown and the dialog stays open
                // so the user can correct the input.
                if (!ticker.TryGetCondition(out var model, out var message))
                {
                    swMessageBox.Show(message, "Error", icon: MessageBoxIcon.Error);
                    return;
                }

                ConditionModel = model;
                // The model's Name is replaced with the short display text built from the model
                // itself before the dialog closes with OK.
                ConditionModel.Name = AutomationCondition_Display.GetShortMessage(ConditionModel);
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "swFormFooter1_Accept");
            }
        }

        private void swFormFooter1_Cancel(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "swFormFooter1_Cancel");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing here stops theme changes from calling SetColors on this form after
                // it has been disposed.
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private enum ConditionType
        {
            /// <summary>
            /// None is the default value of _selectedConditionType and also marks a model that
            /// SetCondition doesn't recognise.
            /// </summary>
            None = 0,
            Price = 1,
            Time = 2,
        }
    }
}
