/*
 * A themed header control with a name box and a description box. It recolors itself whenever the
 * theme changes, enables the name box only when both its flags allow editing, and re-raises typing
 * in either box as one change event.
 */
using System.ComponentModel;
using MITEVEX.Engine.Logging;
using Sandwich.CustomControls;
using Sandwich.Theming;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    public partial class ucAutomationHeader : UserControl
    {
        private bool _allowNameChange = true;
        private bool _enabled = true;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }

        public ucAutomationHeader()
        {
            InitializeComponent();
            SetTheme();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // The theme event is reached through the type, so without this unsubscribe it would
            // keep calling SetTheme on a disposed control.
            this.Disposed += (s, e) => ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }

        #region UI setup

        private void SetTheme()
        {
            this.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            txtName.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
            txtDescription.BackColor = ThemeColors.AlgoMetrics_BlockBackColor;
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetTheme();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        #endregion

        #region Properties and events

        public bool AllowNameChange
        {
            get => _allowNameChange;
            // Both flags must be true; for example, AllowNameChange true with Enabled false still
            // leaves the name box disabled.
            set { _allowNameChange = value; txtName.Enabled = _allowNameChange && Enabled; }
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

        /// <summary>
        /// Hides Control.Enabled, so the control itself stays enabled and only the two boxes
        /// change; code holding a plain Control reference sets the base property instead.
        /// </summary>
        public new bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                txtName.Enabled = _allowNameChange && value;
                txtDescription.Enabled = value;
            }
        }

        public event EventHandler NameDescriptionChanged;

        #endregion

        #region Event handlers

        private void txt_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // The sender passed on is the text box that changed, not this header.
                NameDescriptionChanged?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(txt_TextChanged));
            }
        }

        #endregion



    }
}
