/*
 * Responds to the key manager form's lifecycle and UI events: loading applies the saved layout and
 * focuses the key table, showing refreshes the controls and may warn about expiring keys, and the
 * lock link toggles the machine lock. Every handler is async void, so each one catches and logs
 * its own exceptions instead of letting them escape to the UI thread.
 */
using MITEVEX.Engine;
using MITEVEX.Engine.Logging;
using MITEVEX.Models;
using Sandwich.SupportTools.ApiKeys.Controls;
using Sandwich.CustomControls;
using System;
using System.Windows.Forms;
using Sandwich.Forms;

namespace Sandwich.SupportTools.ApiKeys.Forms
{
    public partial class frmApiKeyManager : Form
    {
        public enum FileMessageType
        {
            Password,
            Error,
            Empty,
            None
        }

        private async void keyManager_OnFileDetailsChanged()
        {
            try
            {
                await UpdateControls();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "keyManager_OnFileDetailsChanged");
            }
        }

        private async void frmApiKeyManager_Load(object sender, EventArgs e)
        {
            try
            {
                // Set before the layout is awaited, so the flag is already true even if
                // SetFormLayout throws.
                _loaded = true;
                await SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(this.Name));
                ucApiKeyTable1.Focus();

                ucApiKeyTable1.FocusOnTable();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "frmApiKeyManager_Load");
            }
        }

        private async void frmAPIKeyManager_Shown(object sender, EventArgs e)
        {
            try
            {
                await UpdateControls();
                // Checked only after UpdateControls finishes, so the table is refreshed before the
                // modal message box blocks.
                if (_keyManager.DoExpiryNotification)
                {
                    ucApiKeyTable1.Focus();

                    swMessageBox.Show($"Some keys will expire within the next {_keyManager.NotifyExpiryDays} days.", "Key Expiry", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "frmAPIKeyManager_Shown");
            }
        }

        private async void llblLockToPC_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Passes the opposite of the current state, so a locked manager is unlocked and an
                // unlocked one is locked.
                await _keyManager.SetMachineLock(!_keyManager.MachineLocked);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "llblLockToPC_LinkClicked");
            }
        }
    }
}
