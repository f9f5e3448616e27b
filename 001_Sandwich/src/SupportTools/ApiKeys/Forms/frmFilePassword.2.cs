/*
 * Collects a key file's current, new and confirmation passwords, and applies one of three actions
 * chosen by the PasswordFormType given to the constructor. The constructor hides the inputs that
 * action does not use and shortens the form to match. The confirm handler then passes all three
 * inputs through KeyFileManager.SpecialistPassword, checks them for the chosen action, and awaits
 * the matching KeyFileManager call. Check failures and key-file errors are shown in a message box
 * and leave the dialog open, and DialogResult becomes OK only after the call finishes.
 */
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Logging;
using System;
using System.Windows.Forms;

namespace Sandwich.SupportTools.ApiKeys.Forms
{
    public partial class frmFilePassword : Form
    {
        /// <summary>
        /// Fixed at construction; the layout switch and both switches in btnConfirm_Click branch on
        /// it, so a value other than Set, Edit or Remove skips every check and KeyFileManager call.
        /// </summary>
        private PasswordFormType _formType;

        public frmFilePassword(PasswordFormType formType)
        {
            InitializeComponent();

            _formType = formType;
            switch (_formType)
            {
                case PasswordFormType.Set:
                    lblTitle.Text = "Set Password";
                    pnlCurrentPassword.Visible = false;
                    // The panels are docked to the top, so hiding one lets the panels below move
                    // up; taking away its 45-pixel height removes the empty band that would
                    // otherwise be left above the bottom-docked footer.
                    Size = new System.Drawing.Size(Size.Width, Size.Height - pnlCurrentPassword.Height);
                    break;

                case PasswordFormType.Edit:
                    lblTitle.Text = "Edit Password";
                    // Edit uses all three panels, so the size is assigned back unchanged.
                    Size = new System.Drawing.Size(Size.Width, Size.Height);
                    break;

                case PasswordFormType.Remove:
                    lblTitle.Text = "Remove Password";
                    pnlNewPassword.Visible = false;
                    pnlConfirmPassword.Visible = false;
                    // Remove needs only the current password, so two 45-pixel panels are hidden
                    // and the form is 90 pixels shorter.
                    Size = new System.Drawing.Size(Size.Width, Size.Height - pnlConfirmPassword.Height - pnlNewPassword.Height);
                    break;
            }

            // Runs after InitializeComponent so these colors replace the designer's, such as the
            // Firebrick on the warning label.
            SetThemeColors();
        }

        private void SetThemeColors()
        {
            BackColor = Theming.ThemeColors.FRM_BackColor;
            label4.ForeColor = Theming.ThemeColors.LBL_ErrorText;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult on a form shown modally closes it and returns Cancel to the
                // caller of ShowDialog.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnCancel_Click");
            }
        }

        private async void btnConfirm_Click(object sender, EventArgs e)
        {
            try
            {
                string newPassword = ucTxtNewPassword.Text;
                string oldPassword = ucTxtCurrentPassword.Text;
                string confirmPassword = ucTxtConfirmPassword.Text;

                // The empty and match checks below compare these transformed values, not the raw
                // text typed in.
                newPassword = KeyFileManager.SpecialistPassword(newPassword);
                oldPassword = KeyFileManager.SpecialistPassword(oldPassword);
                confirmPassword = KeyFileManager.SpecialistPassword(confirmPassword);

                try
                {
                    // Each failed check sets IsError on the boxes involved and throws, and the
                    // catch below shows the message and returns, so the user can correct the input
                    // without the dialog closing.
                    switch (_formType)
                    {
                        case PasswordFormType.Set:
                            // Set does not check the current password, because its panel is hidden
                            // in that mode.
                            if (string.IsNullOrEmpty(newPassword))
                            {
                                ucTxtNewPassword.IsError = true;
                                throw new Exception("New password cannot be left blank");
                            }
                            if (newPassword != confirmPassword)
                            {
                                ucTxtNewPassword.IsError = true;
                                ucTxtConfirmPassword.IsError = true;
                                throw new Exception("Passwords do not match");
                            }
                            break;

                        case PasswordFormType.Edit:
                            if (string.IsNullOrEmpty(oldPassword))
                            {
                                ucTxtCurrentPassword.IsError = true;
                                throw new Exception("Old password cannot be left blank");
                            }
                            if (string.IsNullOrEmpty(newPassword))
                            {
                                ucTxtNewPassword.IsError = true;
                                throw new Exception("New password cannot be left blank");
                            }
                            if (newPassword != confirmPassword)
                            {
                                ucTxtConfirmPassword.IsError = true;
                                ucTxtNewPassword.IsError = true;
                                throw new Exception("Passwords do not match");
                            }
                            break;

                        case PasswordFormType.Remove:
                            if (string.IsNullOrEmpty(oldPassword))
                            {
                                ucTxtCurrentPassword.IsError = true;
                                throw new Exception("Old password cannot be left blank");
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    CustomControls.swMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                try
                {
                    // Runs only after the checks passed; a thrown error is shown to the user and
                    // the dialog stays open without a result.
                    switch (_formType)
                    {
                        case PasswordFormType.Set:
                            await KeyFileManager.Instance.SetPassword(newPassword);
                            break;

                        case PasswordFormType.Edit:
                            await KeyFileManager.Instance.UpdatePassword(oldPassword, newPassword);
                            break;

                        case PasswordFormType.Remove:
                            await KeyFileManager.Instance.RemovePassword(oldPassword);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    CustomControls.swMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Reached only when the awaited KeyFileManager call completed without throwing.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // Catches any other error, such as one from showing the message box, and logs it
                // under the handler's name; nothing is logged if no logger is set.
                Loggers.Instance?.LoggerSync?.Error(ex, "btnConfirm_Click");
            }
        }
    }
}
