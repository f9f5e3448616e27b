/*
 * Shows a small dialog that collects one line of text and exposes it through TextFeedback once
 * closed. Masking is on by default when the reveal button is shown. The footer's accept and
 * cancel, or Enter and Escape in the text box, set DialogResult. The background follows the theme
 * through the ThemeChanged subscription.
 */
using System;
using System.Windows.Forms;

using MITEVEX.Engine.Logging;
using Sandwich.Theming;
namespace Sandwich
{
    public partial class frmTextFeedback : Form
    {
        bool _showHidePasswordButtonVisible;
        /// <summary>
        /// The flags are inverse: with the reveal button visible the text starts masked behind the
        /// Show image, and with it hidden the text is shown plainly, overriding the designer's
        /// masked default.
        /// </summary>
        public bool ShowHidePasswordButtonVisible { get { return _showHidePasswordButtonVisible; } set { _showHidePasswordButtonVisible = value; _showPassword = !ShowHidePasswordButtonVisible; ucTxtFeedback.UsePasswordChar = !_showPassword; btnShowPassword.Image = _showPassword ? Properties.Resources.Hide_Green : Properties.Resources.Show_Green; btnShowPassword.Visible = _showHidePasswordButtonVisible; } }
        public string TextFeedback { get { return ucTxtFeedback.Text; } }
        bool _showPassword;
        /// <summary>
        /// The two-argument form hides the reveal button, so the entered text is not masked.
        /// </summary>
        public frmTextFeedback(string frmHeaderText, string lblText) : this(frmHeaderText, lblText, false) { }
        public frmTextFeedback(string frmHeaderText, string lblText, bool showHidePasswordButtonVisible)
        {
            InitializeComponent();

            BackColor = ThemeColors.FRM_BackColor;
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            this.Text = frmHeaderText;
            ucTxtFeedback.PlaceHolderText = lblText;
            // Runs after InitializeComponent because the setter touches the text box and button it
            // creates.
            ShowHidePasswordButtonVisible = showHidePasswordButtonVisible;
        }
        void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                BackColor = ThemeColors.FRM_BackColor;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "ThemeColors_ThemeChanged");
            }
        }
        void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnCancel_Click");
            }
        }
        void btnSet_Click(object sender, EventArgs e)
        {
            try
            {
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnSet_Click");
            }
        }
        void txtBoxFeedback_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                // Setting DialogResult closes a form shown with ShowDialog, so Enter and Escape
                // act like the footer's accept and cancel.
                if (e.KeyChar == (char)Keys.Enter)
                {
                    this.DialogResult = DialogResult.OK;
                }
                if (e.KeyChar == (char)Keys.Escape)
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "txtBoxFeedback_KeyPress");
            }
        }
        void btnShowPassword_Click(object sender, EventArgs e)
        {
            try
            {
                // Flipping the flag updates image and masking together, keeping the same pairing
                // the property setter sets up; Invalidate repaints the button with the new image.
                _showPassword = !_showPassword;
                btnShowPassword.Image = _showPassword ? Properties.Resources.Hide_Green : Properties.Resources.Show_Green;
                ucTxtFeedback.UsePasswordChar = !_showPassword;
                btnShowPassword.Invalidate();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "btnShowPassword_Click");
            }
        }
        void frmTextFeedback_Shown(object sender, EventArgs e)
        {
            // Focus is set on Shown because a control can only take focus once the form is
            // visible.
            ucTxtFeedback.Focus();
        }
    }
}
