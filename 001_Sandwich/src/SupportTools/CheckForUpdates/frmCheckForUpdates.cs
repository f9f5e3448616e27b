/*
 * Dialog that checks a Squirrel update feed when shown, displays the installed and available
 * versions, and on accept downloads and applies the update, then restarts the app. The Shown
 * handler waits briefly and runs CheckForUpdates, which enables the accept button only when a
 * newer release exists. Accept first asks the main window whether the app may close, then
 * RunUpdate saves layout, switches controls into download mode and feeds Progress with Squirrel's
 * percentages. The _updateInProgress flag links RunUpdate to FormClosing, so the dialog cannot
 * close mid-update.
 */
using Squirrel;
using Sandwich.ServiceProviders;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Utilities;

namespace Sandwich.SupportTools.CheckForUpdates
{
    public partial class frmCheckForUpdates : Form
    {
        /// <summary>
        /// Called before the update starts; may be null, since RunUpdate invokes it with ?.Invoke.
        /// </summary>
        private Action _saveFormLayout;
        /// <summary>
        /// Only changes the window title when a newer release is found.
        /// </summary>
        private bool _updateCompulsory = false;
        /// <summary>
        /// True for the whole of RunUpdate and cleared in its finally block; FormClosing cancels
        /// any close while it is set.
        /// </summary>
        private bool _updateInProgress = false;

        public frmCheckForUpdates(Action saveFormLayout, bool updateCompulsory = false)
        {
            InitializeComponent();

            SetColours();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            if (BuildConfigStatics.IsRC) picSandwichLogo.Image = Properties.Resources.SandwichRC_64;

            _saveFormLayout = saveFormLayout;
            _updateCompulsory = updateCompulsory;

            pgbFront.BackColor = ThemeColors.LOAD_LoadingBarColor;
            pgbBack.BackColor = ThemeColors.LOAD_LoadingBarColor;

            // Stays disabled until CheckForUpdates finds a newer release, so Accept cannot fire
            // first.
            ucFooter.AcceptButtonEnabled = false;
        }

        #region Event Handlers
        private void ThemeColors_ThemeChanged(object sender, EventArgs e) => SetColours();
        #endregion

        #region Methods
        private void SetColours()
        {
            BackColor = ThemeColors.FRM_BackColor;
            ThemeIcons.SetColours(Controls, true);

            picLoading.Image = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption5_16);
        }

        /// <summary>
        /// Progress callback for UpdateApp, which may call it off the UI thread, hence the Invoke.
        /// The bar width is the parent's width scaled by i percent; e.g. a parent of 307 px and i =
        /// 50 gives 153 px. Any drop below the current width switches the text to "Installing...".
        /// The Progress(0) call in RunUpdate hits this too, but SetupControlsForUpdating then
        /// overwrites it with "Downloading...".
        /// </summary>
        private void Progress(int i)
        {
            if (pgbFront.InvokeRequired)
            {
                pgbFront.Invoke(new MethodInvoker(() => Progress(i)));
                return;
            }

            int width = (int)(pgbFront.Parent.Width* (i / 100.0));

            if (width < pgbFront.Width)
            {
                lblFeedback.Text = "Installing...";
            }

            pgbFront.Width = width;
        }

        private async void frmCheckForUpdates_Shown(object sender, EventArgs e)
        {
            try
            {
                // Awaiting on the UI thread lets the form finish showing before the network check
                // begins.
                await Task.Delay(500);
                await this.CheckForUpdates();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "frmCheckForUpdates_Shown"); }
                catch (Exception) { }
            }
        }

        private async Task CheckForUpdates()
        {
            try
            {
                UpdateInfo info = null;
                var updateURL = Statics.UpdateURL;
                using (var manager = new UpdateManager(updateURL))
                {
                    // The manager is disposed right after the check; RunUpdate creates its own.
                    info = await manager.CheckForUpdate(false, null, UpdaterIntention.Update);
                }

                // A null result leaves the spinner and the "Checking For Updates..." text in
                // place.
                if (info == null)
                {
                    return;
                }

                bool doUpdate = false;
                if (info.FutureReleaseEntry != null)
                {
                    // Updates when nothing is installed or the installed version is older; e.g.
                    // 1.2.3 installed vs 1.3.0 gives true, while equal versions give false.
                    doUpdate = info.CurrentlyInstalledVersion == null || (info.CurrentlyInstalledVersion.Version < info.FutureReleaseEntry.Version);
                }

                picLoading.Visible = false;
                if (doUpdate) // update available
                {
                    // "-.-.-" stands in when no installed version is reported.
                    lblCurrentVersion.Text = info.CurrentlyInstalledVersion?.Version.ToString() ?? "-.-.-"; ;
                    lblUpdateVersion.Text = info.FutureReleaseEntry.Version.ToString();
                    lblUpdate.Visible = true;
                    lblCurrent.Visible = true;

                    lblCurrentVersion.Visible = true;
                    lblUpdateVersion.Visible = true;

                    lblReleaseNotes.Visible = true;

                    ucFooter.AcceptButtonEnabled = true;

                    if (_updateCompulsory) this.Text = "Sandwich - Compulsory update (" + info.CurrentlyInstalledVersion?.Version.ToString() + " deprecated)";

                    lblFeedback.Text = "Update Available";
                }
                else // no update available
                {
                    lblCurrentVersion.Text = info.CurrentlyInstalledVersion?.Version.ToString() ?? "-.-.-";
                    lblCurrent.Visible = true;
                    lblCurrentVersion.Visible = true;

                    lblFeedback.Text = "Up To Date";

                    ucFooter.AcceptButtonEnabled = false;

                    lblReleaseNotes.Visible = false;
                }
            }
            catch (Exception ex)
            {
                // Errors here are shown to the user but not logged, unlike in the other handlers.
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns false only when an exception is caught; a null release also returns true, with
        /// nothing applied and no restart.
        /// </summary>
        private async Task<bool> RunUpdate()
        {
            try
            {
                _saveFormLayout?.Invoke();

                _updateInProgress = true;
                Progress(0);
                SetupControlsForUpdating();

                ReleaseEntry release = null;
                using (var manager = new UpdateManager(Statics.UpdateURL))
                {
                     release = await manager.UpdateApp(Progress);
                }
                // Fills the bar once UpdateApp completes, whatever the last reported percentage
                // was.
                Progress(100);
                if (release != null)
                {
                    UserSettings.Instance.SafeShutDown = true; // set so can ignore corrupt data scenarios on close of application
                    UserSettings.Instance.Save(); //save user settings

                    lblFeedback.Text = "Restarting...";

                    await Task.Delay(500);

                    // Restarts into the newly applied release.
                    UpdateManager.RestartApp();
                }

                return true;
            }
            catch (Exception ex)
            {
                // A visible bar means the controls are still in download mode, so toggling once
                // more restores them.
                if (pgbBack.Visible) SetupControlsForUpdating();
                MessageBox.Show(ex.Message);
                await WinFormsServiceProvider.Logger.Error(ex, "RunUpdate");
                return false;
            }
            finally
            {
                _updateInProgress = false;
            }
        }

        /// <summary>
        /// A toggle, not a one-way setup: each call flips the labels' enabled state, both footer
        /// buttons and the bar's visibility, so calls must pair. The first call shows the bar with
        /// "Downloading..." and disables Accept and Cancel; a second restores "Update Available".
        /// On success the app restarts, so no second call is made.
        /// </summary>
        private void SetupControlsForUpdating()
        {
            Action<Control> toggleCtrl = (ctrl) =>
            {
                if (ctrl == ucFooter)
                {
                    ucFooter.AcceptButtonEnabled = !ucFooter.AcceptButtonEnabled;
                    ucFooter.CancelButtonEnabled = !ucFooter.CancelButtonEnabled;
                }
                else if (ctrl is swLabel)
                {
                    ((swLabel)ctrl).Enabled = !((swLabel)ctrl).Enabled;
                }
                else
                {
                    ctrl.Enabled = !ctrl.Enabled;
                }
            };

            toggleCtrl(lblCurrent);
            toggleCtrl(lblCurrentVersion);

            toggleCtrl(lblUpdate);
            toggleCtrl(lblUpdateVersion);

            toggleCtrl(ucFooter);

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
        #endregion

        #region Control Handlers
        private async void lblReleaseNotes_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = Statics.ReleaseNotesURL
                });
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "lblReleaseNotes_LinkClicked"); }
                catch (Exception) { }
            }
        }


        private async void ucFooter_Accept(object sender, EventArgs e)
        {
            try
            {
                // With no running main window, the update proceeds without asking.
                bool canCloseApp = frmSandwich.RunningInstance == null || await frmSandwich.ContinueToCloseApplication();
                if (!canCloseApp) return;

                await this.RunUpdate();
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error(ex, "ucFooter_Accept"); }
                catch (Exception) { }
            }
        }

        private async void ucFooter_Cancel(object sender, EventArgs e)
        {
            try
            {
                // Setting DialogResult closes the modal dialog; FormClosing can still cancel it
                // during an update.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try { await WinFormsServiceProvider.Logger.Error_UI(ex, "ucFooter_Cancel"); }
                catch (Exception) { }
            }
        }


        private void frmCheckForUpdates_FormClosing(object sender, FormClosingEventArgs e)
        {
            if(_updateInProgress) e.Cancel = true;
        }

        #endregion
    }
}
