/*
 * Holds an automation's name and description in two text boxes, exposes their text as properties,
 * and raises NameDescriptionChanged whenever either box changes. The name box is enabled only when
 * both Enabled and AllowNameChange are true; the description box follows Enabled alone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class ucAutomationHeader : UserControl
    {
        /// <summary>
        /// Raised with the changed text box as sender, so handlers can tell which field changed.
        /// </summary>
        public event EventHandler NameDescriptionChanged;

        /// <summary>
        /// Hidden from the designer and not serialized, because SetTheme sets it.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get => base.BackColor;
            set => base.BackColor = value;
        }

        private bool _allowNameChange = true;
        public bool AllowNameChange
        {
            get => _allowNameChange;
            set
            {
                _allowNameChange = value;
                txtName.Enabled = _allowNameChange && Enabled;
            }
        }

        public string AutomationName
        {
            get => txtName.Text;
            set => txtName.Text = value;
        }

        public string AutomationDescription
        {
            get => txtDescription.Text;
            set => txtDescription.Text = value;
        }

        private bool _enabled = true;
        /// <summary>
        /// Hides Control.Enabled rather than overriding it, so the text boxes are updated only when
        /// it is set through this type.
        /// </summary>
        public new bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                // With AllowNameChange false and Enabled true, the name box is disabled but the
                // description box stays enabled.
                txtName.Enabled = _allowNameChange & value;
                txtDescription.Enabled = value;
            }
        }

        public ucAutomationHeader()
        {
            InitializeComponent();
            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Unsubscribing on dispose keeps the static theme event from holding and calling a
            // disposed control.
            this.Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }

        private void SetTheme()
        {
            BackColor = ThemeColors.AlgoMetrics_BlockBackColor;

            txtName.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            txtDescription.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        }

        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                // Logging errors are swallowed so this async void handler never throws onto the UI
                // thread.
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged"); } catch { }
            }
        }

        private async void txt_TextChanged(object sender, EventArgs e)
        {
            try
            {
                NameDescriptionChanged?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "txt_TextChanged"); } catch { }
            }
        }
    }
}
