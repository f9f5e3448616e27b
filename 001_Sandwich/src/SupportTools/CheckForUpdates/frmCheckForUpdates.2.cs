/*
 * Checks a Squirrel release feed for a newer version and, if the user agrees, installs it and
 * restarts the application. Once the form is shown, CheckForUpdates asks UpdateManager about the
 * release at Statics.UpdateURL and fills the version labels and footer buttons from the answer. On
 * accept, RunUpdate saves the layout, toggles the controls into a downloading state, and applies
 * the release while Progress widens a bar. It then restarts the app. SetupControlsForUpdating is
 * an inverting toggle, called once before the download and again after a failure so the two calls
 * cancel out. _updateInProgress blocks closing the form while RunUpdate is running.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.Theming;
using Squirrel;
using Squirrel.Sources;

namespace Sandwich.SupportTools.CheckForUpdates
{
    public partial class frmCheckForUpdates : Form
    {
        /// <summary>
        /// Invoked at the start of RunUpdate so the layout is stored before a restart; may be null,
        /// in which case nothing is saved.
        /// </summary>
        private Action _saveFormLayout;
        /// <summary>
        /// Only affects the window title, and only when a newer release is found.
        /// </summary>
        private bool _updateCompulsory;
        /// <summary>
        /// True for the whole of RunUpdate, including its failure path; FormClosing refuses to
        /// close while it is set.
        /// </summary>
        private bool _updateInProgress;

        public frmCheckForUpdates(Action saveFormLayout, bool updateCompulsory = false)
        {
            InitializeComponent();

            this.SetColours();

            ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;

            this._saveFormLayout = saveFormLayout;
            this._updateCompulsory = updateCompulsory;

            pgbFront.BackColor = ThemeColors.LOAD_LoadingBarColor;
            pgbBack.BackColor = ThemeColors.LOAD_LoadingBarColor;
            // The designer enables the accept button, so it is disabled here until CheckForUpdates
            // finds a newer release.
            ucFooter.AcceptButtonEnabled = false;
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e) => this.SetColours();
        private void SetColours()
        {
            BackColor = ThemeColors.FRM_BackColor;
            ThemeIcons.SetColours(Controls, true);
            picLoading.Image = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption5_16);
        }

        /// <summary>
        /// Takes a percentage from 0 to 100. UpdateApp may report from a worker thread, so the call
        /// is re-posted to the UI thread and runs again there.
        /// </summary>
        private void Progress(int i)
        {
            if (pgbFront.InvokeRequired)
            {
                pgbFront.Invoke(new MethodInvoker(() =>
                {
                    this.Progress(i);
                }));
                return;
            }

            // Scales the bar against its parent's width, e.g. parent 307 wide and i = 50 gives
            // 153.
            var w = (int)(pgbFront.Parent.Width * (i / 100.0));

            // A shrinking bar means a lower percentage than before. RunUpdate's Progress(0) also
            // lands here, but SetupControlsForUpdating then overwrites the text with
            // "Downloading...".
            if (w < pgbFront.Width)
            {
                lblFeedback.Text = "Installing...";
            }

            pgbFront.Width = w;
        }

        #region VMS Member: EVENT

        private async void frmCheckForUpdates_Shown(object sender, EventArgs e)
        {
            try
            {
                await Task.Delay(500);
                await this.CheckForUpdates();
            }
            catch (Exception err)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(err, "frmCheckForUpdates_Shown");
            }
        }

        private async Task CheckForUpdates()
        {
            try
            {
                UpdateInfo updateInfo = null;

                //! Check for update
                using (var manager = new UpdateManager(Statics.UpdateURL, null, null, null))
                {
                    // The manager is disposed right after the check; RunUpdate creates its own.
                    updateInfo = await manager.CheckForUpdate(false, null, UpdaterIntention.Update);
                }

                if (updateInfo == null)
                {
                    // Leaves the spinner and the initial "Checking For Updates..." text in place.
                    return;
                }

                bool updatesAreAvailable = false;
                if (updateInfo.FutureReleaseEntry != null)
                {
                    // A release counts as newer when nothing is installed or the installed version
                    // is lower, e.g. 1.2.3 installed and 1.3.0 available. An equal or higher
                    // installed version means up to date.
                    updatesAreAvailable = (updateInfo.CurrentlyInstalledVersion == null || updateInfo.CurrentlyInstalledVersion.Version < updateInfo.FutureReleaseEntry.Version);
                }

                picLoading.Visible = false;

                if (updatesAreAvailable)
                {
                    lblCurrentVersion.Text = updateInfo.CurrentlyInstalledVersion?.Version.ToString() ?? "-.-.-";
                    lblUpdateVersion.Text = updateInfo.FutureReleaseEntry.Version.ToString();

                    lblUpdate.Visible = true;
                    lblCurrent.Visible = true;
                    lblCurrentVersion.Visible = true;
                    lblUpdateVersion.Visible = true;
                    lblReleaseNotes.Visible = true;

                    ucFooter.AcceptButtonEnabled = true;
                    if (this._updateCompulsory)
                    {
                        // The installed version is empty in the title when none is known.
                        Text = "Sandwich - Compulsory update (" + updateInfo.CurrentlyInstalledVersion?.Version.ToString() + " deprecated)";
                    }
                    lblFeedback.Text = "Update Available";
                }
                else
                {
                    lblCurrentVersion.Text = updateInfo.CurrentlyInstalledVersion?.Version.ToString() ?? "-.-.-";
                    lblCurrent.Visible = true;
                    lblCurrentVersion.Visible = true;
                    lblFeedback.Text = "Up To Date";
                    ucFooter.AcceptButtonEnabled = false;

                    lblReleaseNotes.Visible = false;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private async Task<bool> RunUpdate()
        {
            try
            {
                this._saveFormLayout?.Invoke();

                this._updateInProgress = true;

                this.Progress(0);
                this.SetupControlsForUpdating();

                ReleaseEntry releaseEntry = null;

                using (var manager = new UpdateManager(Statics.UpdateURL, null, null, null))
                {
                    // Progress is passed as the callback, so the bar follows the download and
                    // install.
                    releaseEntry = await manager.UpdateApp(this.Progress);
                }

                this.Progress(100);

                // A null entry returns true with no restart, and the controls stay in their
                // updating state.
                if (releaseEntry != null)
                {
                    // Marks the shutdown as expected and persists it before the process is
                    // replaced by RestartApp.
                    UserSettings.Instance.SafeShutDown = true;
                    UserSettings.Instance.Save();

                    lblFeedback.Text = "Restarting...";
                    await Task.Delay(500);

                    // If the currently executing .exe did get updated,
                    // then it will also have been moved off to app-X.Y.Z. This call
                    // will find the corresponding .exe and start it w/ the right
                    // command-line switches
                    UpdateManager.RestartApp();
                }

                return true;
            }
            catch (Exception err)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(err, "RunUpdate");
                // A visible bar means the controls were already toggled. Toggling again restores
                // them and sets the text back to "Update Available". A failure before the toggle,
                // such as in the layout callback, leaves them untouched.
                if (pgbBack.Visible)
                {
                    this.SetupControlsForUpdating();
                }
                MessageBox.Show(err.Message);
                return false;
            }
            finally
            {
                // Cleared on success and failure alike, so the form can close afterwards.
                this._updateInProgress = false;
            }
        }

        /// <summary>
        /// Each call inverts the enabled state of the version labels and footer buttons and the
        /// visibility of the bar, so two calls restore the starting state. The feedback text
        /// follows the new bar visibility.
        /// </summary>
        private void SetupControlsForUpdating()
        {
            Action<Control> SwitchEnabled = (ctrl) =>
            {
                // The footer's buttons are flipped through its own properties rather than its
                // Enabled flag.
                if (ctrl == (Control)ucFooter)
                {
                    ucFooter.AcceptButtonEnabled = !ucFooter.AcceptButtonEnabled;
                    ucFooter.CancelButtonEnabled = !ucFooter.CancelButtonEnabled;
                }
                else
                {
                    ctrl.Enabled = !ctrl.Enabled;
                }
            };

            SwitchEnabled(lblCurrent);
            SwitchEnabled(lblCurrentVersion);
            SwitchEnabled(lblUpdate);
            SwitchEnabled(lblUpdateVersion);
            SwitchEnabled(ucFooter);

            pgbBack.Visible = !pgbBack.Visible;

            if (pgbBack.Visible)
            {
                lblFeedback.Text = "Downloading...";
            }
            else
            {
                lblFeedback.Text = "Update Available";
            }
        }

        private void lblReleaseNotes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // UseShellExecute lets the system open the URL with its default handler.
                var sInfo = new ProcessStartInfo() { UseShellExecute = true, FileName = Statics.ReleaseNotesURL };
                Process.Start(sInfo);
            }
            catch (Exception err)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(err, "lblReleaseNotes_LinkClicked");
            }
        }

        #endregion

        private async void ucFooter_Accept(object sender, EventArgs e)
        {
            try
            {
                // The update only runs if the main form agrees the application may close.
                if (await frmSandwich.ContinueToCloseApplication())
                {
                    await this.RunUpdate();
                }
            }
            catch (Exception err)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(err, "ucFooter_Accept");
            }
        }

        private void ucFooter_Cancel(object sender, EventArgs e)
        {
            try
            {
                // For a form shown with ShowDialog, setting DialogResult closes it; FormClosing
                // still applies the in-progress check.
                this.DialogResult = DialogResult.Cancel;
            }
            catch (Exception err)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(err, "ucFooter_Cancel");
            }
        }

        private void frmCheckForUpdates_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Rejects every close request, including Cancel, until RunUpdate finishes.
            if (_updateInProgress)
            {
                e.Cancel = true;
            }
        }
    }
}
