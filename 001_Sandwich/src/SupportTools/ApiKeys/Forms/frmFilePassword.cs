/*
 * Dialog that sets, changes or removes the key file password, chosen by the PasswordFormType
 * passed in. The constructor hides the fields that mode does not use and shrinks the form by their
 * heights. Confirm passes all three inputs through KeyFileManager.SpecialistPassword and validates
 * them for the mode. On failure it shows a message and leaves the dialog open. Otherwise it awaits
 * the matching KeyFileManager call and sets DialogResult to OK, which closes the modal dialog.
 */
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using MITEVEX.Engine.Credentials;
using static Sandwich.Theming.ThemeColors;
using static Sandwich.Theming.ThemeManager;

namespace Sandwich.SupportTools.ApiKeys.Forms;

public partial class frmFilePassword : Form
{
    /// <summary>
    /// Set once in the constructor, then read by both the layout switch and both switches in
    /// btnConfirm_Click.
    /// </summary>
    private PasswordFormType _formType;

    public frmFilePassword(PasswordFormType formType)
    {
        InitializeComponent();

        this._formType = formType;

        switch (this._formType)
        {
            case PasswordFormType.Set:
                lblTitle.Text = "Set Password";

                pnlCurrentPassword.Visible = false;
                // The panels are docked to the top, so the ones below move up. Shrinking by the
                // hidden panel's 45 px height removes the gap this leaves at the bottom.
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - pnlCurrentPassword.Height);

                break;
            case PasswordFormType.Edit:
                lblTitle.Text = "Edit Password";
                // Edit uses all three fields, so the form keeps its designer size.
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height);
                break;
            case PasswordFormType.Remove:
                lblTitle.Text = "Remove Password";

                pnlNewPassword.Visible = false;
                pnlConfirmPassword.Visible = false;

                // Two 45 px panels are hidden, so the form shrinks by 90 px and only the
                // current-password field stays.
                this.Size = new System.Drawing.Size(this.Size.Width, this.Size.Height - pnlConfirmPassword.Height - pnlNewPassword.Height);
                break;
        }

        // Runs after the layout and replaces the designer's white background and Firebrick note
        // colour with the theme's colours.
        SetThemeColors();
    }

    private void SetThemeColors()
    {
        this.BackColor = FRM_BackColor;

        label4.ForeColor = LBL_ErrorText;
    }

    private async void btnCancel_Click(object sender, EventArgs e)
    {
        try
        {
            // Setting DialogResult on a modal form closes it and returns Cancel to the caller.
            this.DialogResult = DialogResult.Cancel;
        }
        catch (Exception ex)
        {
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "btnCancel_Click");
            } catch (Exception exx) { } // failed to log
        }
    }

    private async void btnConfirm_Click(object sender, EventArgs e)
    {
        try
        {
            var newPassword = ucTxtNewPassword.Text;
            var currentPassword = ucTxtCurrentPassword.Text;
            var confirmPassword = ucTxtConfirmPassword.Text;

            // Each input goes through SpecialistPassword before any check, so the blank and match
            // tests compare the processed values and not the raw text.
            newPassword = KeyFileManager.SpecialistPassword(newPassword);
            currentPassword = KeyFileManager.SpecialistPassword(currentPassword);
            confirmPassword = KeyFileManager.SpecialistPassword(confirmPassword);

            // Validate inputs
            try
            {
                // A failed check marks the offending boxes and throws. The catch below shows the
                // message and returns, so the dialog stays open for another try.
                switch (this._formType)
                {
                    case PasswordFormType.Set:
                        if (string.IsNullOrEmpty(newPassword))
                        {
                            ucTxtNewPassword.IsError = true;
                            throw new Exception("New password cannot be left blank");
                        }

                        // A blank confirm box against a filled new password fails here as a
                        // mismatch.
                        if (newPassword != confirmPassword)
                        {
                            ucTxtNewPassword.IsError = true;
                            ucTxtConfirmPassword.IsError = true;
                            throw new Exception("Passwords do not match");
                        }

                        break;
                    case PasswordFormType.Edit:
                        if (string.IsNullOrEmpty(currentPassword))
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
                    // Remove needs only the current password. The hidden new and confirm boxes are
                    // not checked.
                    case PasswordFormType.Remove:
                        if (string.IsNullOrEmpty(currentPassword))
                        {
                            ucTxtCurrentPassword.IsError = true;
                            throw new Exception("Old password cannot be left blank");
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                swMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Perform the password operation
            try
            {
                // Each mode calls its own KeyFileManager method. Set has no current password to
                // pass, and Remove has no new one.
                switch (this._formType)
                {
                    case PasswordFormType.Set:
                        await WinFormsServiceProvider.KeyFileManager.SetPassword(newPassword);
                        break;
                    case PasswordFormType.Edit:
                        await WinFormsServiceProvider.KeyFileManager.UpdatePassword(currentPassword, newPassword);
                        break;
                    case PasswordFormType.Remove:
                        await WinFormsServiceProvider.KeyFileManager.RemovePassword(currentPassword);
                        break;
                }
            }
            catch(Exception ex)
            {
                // The exception text from the key file call is shown and the dialog stays open, so
                // the user can correct the input and confirm again.
                swMessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Reached only when validation and the key file call both succeed. The OK result tells
            // the caller the password changed.
            this.DialogResult = DialogResult.OK;
        }
        catch (Exception ex)
        {
            // Anything thrown outside the inner handlers is logged. A failed log is swallowed so
            // this async void handler does not rethrow onto the UI thread.
            try
            {
                await WinFormsServiceProvider.Logger.Error(ex, "btnConfirm_Click");
            }
            catch (Exception exx)
            {
            } // failed to log
        }
    }


}
