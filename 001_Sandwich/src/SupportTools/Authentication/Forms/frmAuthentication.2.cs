/*
 * Runs the window that signs a user in or registers one, and keeps both actions blocked until
 * startup checks pass. The checks cover connectivity, a server-side minimum version, and the
 * offset between the PC clock and the server clock. The Shown handler runs them once, then a
 * thread-pool timer repeats the time, version and scaling checks every five seconds. Each check
 * writes shared flags and then calls SetFormUIState, which reads all the flags to pick the
 * message, the time label and whether the login controls are visible. Submit routes to login,
 * sign-up or OTP setup according to the panel on screen. A successful login fills SignedInUser,
 * passes the user to CredentialsManager and sets DialogResult to OK.
 */
using Newtonsoft.Json;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.OnlineMonitors;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Time;
using MITEVEX.WebService.Models;
using System.Net.Mail;
using System.Runtime.InteropServices;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.SupportTools.Authentication.Forms;
using Sandwich.SupportTools.CheckForUpdates;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using Squirrel;
using System.Diagnostics;
using System.Media;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Sandwich.Properties;
using Timer = System.Threading.Timer;
using Sandwich.TransferReceipts.Forms;
using MITEVEX.Engine.Emails;

namespace Sandwich.SupportTools.Authentication.Forms
{
    public partial class frmAuthentication : Form
    {
        /// <summary>
        /// Login and SignUp are the two built-in panels; GA and YB are the OTP setup controls that
        /// SetupOTP creates at run time. OTPType picks which of the two setup controls to build and
        /// submit.
        /// </summary>
        private enum PanelType { Login, SignUp, GA, YB }
        private enum OTPType { GA, YB }

        /// <summary>
        /// Passed in by the caller. It sends the verification, device-authorization, welcome and
        /// staff notification emails.
        /// </summary>
        private MITEVEX.Engine.Emails.EmailService _emailService;

        /// <summary>
        /// Allows one minimum-version check at a time. Both the Shown path and the timer tick can
        /// start one, and the update dialog must not open twice.
        /// </summary>
        private SemaphoreSlim minVersionCheck = new(initialCount: 1);

        /// <summary>
        /// Set when the user cancels naming a new device or the device is blocked. Submit_LogIn
        /// reads it so it does not also show a connection-error box for a deliberate stop.
        /// </summary>
        private bool _deviceAuthorizationCancelled;
        /// <summary>
        /// The device record matched or created during login. The background session-id task reads
        /// its ComputerId after the login has finished.
        /// </summary>
        private Computer _signedInComputer;
        /// <summary>
        /// One-shot System.Threading.Timer that re-arms itself after each tick, so ticks never
        /// overlap. Its callback runs on a pool thread, which is why the methods it reaches check
        /// InvokeRequired.
        /// </summary>
        private Timer _startupCheckTimer;
        private TimeHelper _timeHelper;

        /// <summary>
        /// At most one of these two is assigned at a time; SetupOTP sets the other to null.
        /// btnSubmit_Click uses which one is non-null to choose the OTP type to submit.
        /// </summary>
        private ucSetupGA _ucSetupGA;
        private ucSetupYubikey _ucSetupYubikey;

        /// <summary>
        /// Remembered so that HideLoginOptions can restore the same panel after the startup checks
        /// pass. SwitchToPanel reads it to know which email box to copy from.
        /// </summary>
        private PanelType _currentlySelectedPanelType;

        /// <summary>
        /// Taken from Squirrel, else from the assembly file version, else from
        /// Application.ProductVersion. It is appended to the title and used for the minimum-version
        /// and terms checks.
        /// </summary>
        private Squirrel.SemanticVersion _currentVersion;

        /// <summary>
        /// Set by GetTimeInformation: true when the absolute PC-to-server offset is below the
        /// helper's threshold. _milliSecondsDiff keeps the signed offset, which the sync link uses
        /// to correct the clock.
        /// </summary>
        private bool _oracleTimeAcceptable;
        private long _milliSecondsDiff;

        /// <summary>
        /// HasRun stays false if the check threw, so the next timer tick retries it. IsMet is only
        /// meaningful once HasRun is true.
        /// </summary>
        private bool _minimumVersionCheckHasRun;
        private bool _minimumVersionIsMet;

        /// <summary>
        /// While true, SetFormUIState leaves the busy overlay open. Intermediate checks call it
        /// before the whole batch, or a login round-trip, has finished.
        /// </summary>
        private bool _waitingForLongRunningOperation;
        /// <summary>
        /// True when the window was opened for an expired session. Registration and OTP setup are
        /// hidden, and the session-expired notice is shown again whenever errors are cleared.
        /// </summary>
        private bool _isReAuthentication;

        /// <summary>
        /// Set by CheckScalingAndWindowsFontSizeIssues; SetFormUIState shows the warning link when
        /// it is true.
        /// </summary>
        private bool _scalingOrFontsizeIssues;

        /// <summary>
        /// _loginOptionsHidden is the current request. _lastLoginOptionsHidden remembers the
        /// previous one, and starting it at true makes the first request to show the options take
        /// the full restore path.
        /// </summary>
        private bool _loginOptionsHidden;
        private bool _lastLoginOptionsHidden = true;

        /// <summary>
        /// Modal "Loading..." overlay created in the Shown handler. Most async paths show it and
        /// close it in a finally block.
        /// </summary>
        private ucBusy _busyControl;

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern nint SendMessage(nint hWnd, int Msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

        /// <summary>
        /// Gets the signed in user. Returns null when not logged in.
        /// </summary>
        public MITEVEX.WebService.Models.SandwichUser? SignedInUser { get; private set; }

        /// <summary>
        /// Walks the control tree depth-first and gives every control the form's font. Designer-set
        /// fonts are overridden, so the whole window scales from the single 8-point font set in the
        /// constructor.
        /// </summary>
        private void SetFont(Control control)
        {
            control.Font = this.Font;

            foreach (Control childControl in control.Controls)
            {
                if (childControl is Control childControlAsControl)
                {
                    SetFont(childControlAsControl);
                }
            }
        }

        public frmAuthentication(MITEVEX.Engine.Emails.EmailService emailService, Boolean relogin = false)
        {
            // The font is set before InitializeComponent so that font-based auto-scaling measures
            // against it; SetFont then pushes the same font to every child.
            this.Font = new Font("Segoe UI", 8, GraphicsUnit.Point);
            InitializeComponent();
            SetFont(this);
    
            // The theme is applied once here, and SetColors runs again on every ThemeChanged
            // event.
            ThemeCMS.ApplyToolstripTheme(this.menuStrip1, Theming.ThemeStyleOption.StyleOptionThree);
            SetColors();
            Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            Icon = Statics.DefaultFormIcon;

            // Replaces the designer's larger client size with the fixed window size used at run
            // time.
            Width = 460;
            Height = 636;

            // Pressing Enter in any field triggers btnSubmit_Click, which acts on whichever panel
            // is visible.
            AcceptButton = this.btnSubmit;

            // Both email boxes are prefilled with the last email that logged in successfully,
            // which Submit_LogIn saves.
            ucTextLoginEmail.Text = UserSettings.Instance.LastLoggedInUserEmail;
            ucTextSignUpEmail.Text = UserSettings.Instance.LastLoggedInUserEmail;

            _emailService = emailService;

            _isReAuthentication = relogin; 

            // Starts on the login panel. The startup checks later hide it until they pass.
            SwitchToPanel(PanelType.Login);

            _timeHelper = new TimeHelper();

            // A re-login only allows logging in again: the Register button and the OTP setup menu
            // are hidden.
            if (_isReAuthentication == true)
            {
                btnSwitchPanel.Visible = false;
                menuStrip1.Visible = false;

                ShowMessage("Session expired. Please log in again", false);
            }

            try
            {
                using (var mgr = new UpdateManager(Statics.UpdateURL))
                {
                    // Squirrel reports no version when the app was not installed through it. The
                    // fallback parses the executing assembly's file version instead.
                    _currentVersion = mgr.CurrentlyInstalledVersion();


                    if (_currentVersion == null)
                    {
                        string exePath = Assembly.GetExecutingAssembly().Location;
                        string productVersion = FileVersionInfo.GetVersionInfo(exePath).FileVersion;

                        _currentVersion = new Squirrel.SemanticVersion(productVersion);
                    }

                    if (_currentVersion != null)
                    {
                        this.Text += $" {_currentVersion}";
                    }

                }
            }
            catch (Exception ex)
            {
                //If this fails, most likely the path does not contain an Update.exe file
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error("Update.exe not found. The user may be running the app from another location, or have deleted the Update.exe file. Please ask them to reinstall the app. Their Squirrel updates will not work correctly.", ".ctor");

                // Reached when the update manager cannot be used. The version falls back to
                // Application.ProductVersion so that the version checks and the title still have a
                // value.
                var productVersion = Application.ProductVersion;
                _currentVersion = new SemanticVersion(productVersion);
                if (_currentVersion != null)
                {

                    this.Text += $" {_currentVersion}";
                }
            }

        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            SetColors();
        }

        private void SetColors()
        {
            // The warning link stays orange in every theme; the form's back colour and icons
            // follow the theme.
            llblScaleIssue.ForeColor = ThemeColors.WarningOrange;
            llblScaleIssue.LinkColor = ThemeColors.WarningOrange;
            llblScaleIssue.ActiveLinkColor = ThemeColors.WarningOrange;

            this.BackColor = ThemeColors.FRM_BackColor;

            ThemeIcons.SetColours(this.Controls);
        }

        /// <summary>
        /// Hooks connectivity changes, hides the inputs behind the busy overlay and runs the first
        /// round of checks. It then arms the timer for 500 ms; from then on the timer re-arms
        /// itself every 5 s. The finally block closes the overlay even if the checks threw.
        /// </summary>
        private async void frmAuthentication_Shown(object sender, EventArgs e)
        {
            try
            {
                // Subscribe to OnlineStatusChanged
                OnlineMonitor.Instance.OnlineStatusChanged += Instance_OnlineStatusChanged;

                //login options need to be hidden until startup checks complete.
                HideLoginOptions(true);
                _busyControl = new ucBusy(this, "Loading...", true);
                _busyControl.Show();

                await RunStartupChecks();

                //The above might take a few seconds to complete. We need to run it again to get the latest local UTC time difference
                //so that we can detect if the user manually changes it.
                _startupCheckTimer = new Timer(StartupCheckTimer_Tick);
                _startupCheckTimer.Change(500, Timeout.Infinite);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "frmAuthentication_Shown");
            }
            finally
            {
                _busyControl.Close();
            }
        }

        /// <summary>
        /// GetIpInfo runs first. The online check that follows reads OnlineMonitor's last result,
        /// so offline goes straight to the offline message. Otherwise only the checks that have not
        /// yet succeeded are started together and awaited with WhenAll. A throw from either check
        /// skips to the catch, which still clears the wait flag and refreshes the UI.
        /// </summary>
        private async Task RunStartupChecks()
        {
            try
            {
                await GetIpInfo();

                if (!OnlineMonitor.Instance.OnlineAtLastCheck)
                {
                    SetFormUIState();
                    return;
                }

                _busyControl.Show();
                _busyControl.BringToFront();

                List<Task> startupCheckTasks = new();

                // Raised before the checks start so that the SetFormUIState calls they make
                // partway through do not close the overlay early.
                _waitingForLongRunningOperation = true;

                if (!_minimumVersionCheckHasRun)
                {
                    startupCheckTasks.Add(RunMinimumVersionCheck());
                }

                if (!_oracleTimeAcceptable)
                {
                    startupCheckTasks.Add(GetTimeInformation());
                }



                if (!_minimumVersionCheckHasRun || !_oracleTimeAcceptable)
                {
                    await Task.WhenAll(startupCheckTasks.ToArray());
                }

                _waitingForLongRunningOperation = false;

                SetFormUIState();
            }
            catch (Exception ex)
            {
                _waitingForLongRunningOperation = false;
                SetFormUIState();
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "RunStartupChecks");
            }
        }

        /// <summary>
        /// Applies the flags in a fixed priority: offline, version check not completed, version
        /// below minimum, clock out of sync. Each of the first three closes the overlay, clears the
        /// time label, disables the inputs with a message and returns. A bad clock hides the inputs
        /// but shows the clickable sync text. Inputs appear only when time and version are both
        /// fine. Can be called from any thread, because the helpers it uses marshal to the UI
        /// thread themselves.
        /// </summary>
        private void SetFormUIState()
        {
            if (!OnlineMonitor.Instance.OnlineAtLastCheck)
            {
                _busyControl.Close();

                SetTimeLabelText("", false);

                string error = "You are not connected to the internet. Please check your connection.";
                ShowErrorAndDisable(error);

                HideLoginOptions(hide: true);
                llblScaleIssue.Visible = false;

                return;
            }

            // Reached both when the version check threw and when another check finishes before the
            // version check has completed. Either way the server-contact error is shown until a
            // later call finds the check done.
            if (!_minimumVersionCheckHasRun)
            {
                _busyControl.Close();

                SetTimeLabelText("", false);


                string error = "There was an error reaching the server, please contact support@helpdesk.example for help.";
                ShowErrorAndDisable(error);

                HideLoginOptions(hide: true);

                return;
            }

            if (_minimumVersionCheckHasRun && !_minimumVersionIsMet)
            {
                _busyControl.Close();

                SetTimeLabelText("", false);

                string error = "Minimum version not met. Please restart to update." + Environment.NewLine + "Contact support@helpdesk.example for help.";
                ShowErrorAndDisable(error);

                HideLoginOptions(hide: true);

                return;
            }

            if (!_oracleTimeAcceptable)
            {
                _busyControl.Close();

                HideLoginOptions(hide: true);

                ClearErrorAndEnable();

                // Integer division truncates. For example, a diff of -12345 ms gives 12345 / 1000
                // = 12, so the label reads "about 12s".
                SetTimeLabelText("PC UTC time is out of sync by about " + (Math.Abs(_milliSecondsDiff) / 1000).ToString() + "s. Please click here to sync.", true);
            }
            else
            {
                SetTimeLabelText("PC UTC time in sync", false);
            }


            if (_oracleTimeAcceptable && _minimumVersionIsMet)
            {
                HideLoginOptions(hide: false);
            }

            if (!_waitingForLongRunningOperation)
            {
                _busyControl.Close();
            }

            // With the scaling warning shown, the time label is hidden only while the login inputs
            // are visible, so a blocking clock message stays on screen.
            if (_scalingOrFontsizeIssues)
            {
                llblScaleIssue.Visible = true;

                if (!_loginOptionsHidden)
                {
                    llblTime.Visible = false;
                }
            }
            else
            {
                llblScaleIssue.Visible = false;
                llblTime.Visible = true;
            }

        }

        /// <summary>
        /// Waits for the semaphore, then checks the flag again. A second caller that queued behind
        /// the first returns at once instead of repeating the check or the update dialog. Failures
        /// are logged and rethrown with HasRun still false, so a later tick retries. The semaphore
        /// is released on every path.
        /// </summary>
        private async Task RunMinimumVersionCheck()
        {
            await minVersionCheck.WaitAsync();

            try
            {
                if (_minimumVersionCheckHasRun)
                {
                    return;
                }

                _minimumVersionIsMet = await MeetsMinimumVersion();

                _minimumVersionCheckHasRun = true;

                // Called from the timer thread as well as from the UI thread, so the UI refresh is
                // marshalled when needed.
                if (this.InvokeRequired)
                {
                    Invoke(SetFormUIState);
                }
                else
                {
                    SetFormUIState();
                }
            }
            catch (Exception ex)
            {

                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "RunMinimumVersionCheck");
                throw;
            }
            finally
            {
                minVersionCheck.Release();
            }
        }

        /// <summary>
        /// The event can arrive on another thread; the handler calls itself again through Invoke
        /// and returns. Going online clears the message and re-runs only the checks that still need
        /// to pass; going offline lets SetFormUIState show the offline error.
        /// </summary>
        private async void Instance_OnlineStatusChanged(object sender, OnlineMonitorEventArgs e)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    Invoke(() => Instance_OnlineStatusChanged(sender, e));
                    return;
                }

                if (e.IsOnline)
                {
                    ClearErrorAndEnable();
                    await RunStartupChecks();
                }
                else
                {
                    SetFormUIState();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "Instance_OnlineStatusChanged");
            }
        }

        /// <summary>
        /// Looks up the public IP and shows "IP: address (city, country)" followed by three spaces
        /// and a trailing glyph. Only that glyph is a link, and clicking it refreshes the lookup.
        /// If the lookup fails, the description stays empty and the label is hidden.
        /// </summary>
        private async Task GetIpInfo()
        {
            try
            {
                var ipInfo = await HardwareUtils.GetIpInfo();

                string ipDescription = "";

                // The delegate captures ipDescription by reference, so the value assigned below,
                // after the delegate is created, is the one it sees when it runs.
                MethodInvoker mi = delegate
                {
                    // Code to execute on the UI thread goes here
                    if (ipDescription != "")
                    {
                        ipDescription += ("   " + "\uE117");
                        llblIP.Text = ipDescription;
                        llblIP.ForeColor = System.Drawing.Color.Firebrick;
                        // The link covers only the last character. For a 30-character description
                        // the area starts at 29 and spans 1.
                        llblIP.LinkArea = new LinkArea(ipDescription.Length - 1, 1);
                        llblIP.Visible = true;
                    }
                    else
                    {
                        llblIP.Visible = false;
                    }
                };

                if (ipInfo.Successful)
                {
                    ipDescription = $"IP: {ipInfo.Ip} ({ipInfo.City}, {ipInfo.Country})";
                }

                if (llblIP.InvokeRequired)
                {
                    // If this is not the UI thread, invoke the delegate on the UI thread
                    llblIP.Invoke(mi);
                }
                else
                {
                    // If this is the UI thread, just call the delegate
                    mi.Invoke();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "GetIpInfo");
            }
        }

        /// <summary>
        /// Toggles between login and sign-up, using the login panel's visibility as the current
        /// state.
        /// </summary>
        private void btnSwitchPanel_Click(object sender, EventArgs e)
        {
            try
            {
                if (pnlLogin.Visible)
                {
                    SwitchToPanel(PanelType.SignUp);
                }
                else
                {
                    SwitchToPanel(PanelType.Login);
                }
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "btnSwitchPanel_Click");
            }
        }

        /// <summary>
        /// Shows the requested panel, hides the others and updates the two button captions. Login
        /// and SignUp do nothing when their panel is already visible, apart from hiding the message
        /// and recording the type. Moving between login and sign-up carries the typed email across.
        /// GA and YB expect SetupOTP to have created their control first. Every path records the
        /// new panel type at the end.
        /// </summary>
        private void SwitchToPanel(PanelType panelType)
        {
            lblError.Visible = false;

            if (panelType == PanelType.Login && !pnlLogin.Visible)
            {
                if (this._currentlySelectedPanelType == PanelType.SignUp)
                {
                    ucTextLoginEmail.Text = ucTextSignUpEmail.Text;
                }

                pnlMain.Visible = true;
                pnlMain.Dock = DockStyle.Fill;
                pnlLogin.Dock = DockStyle.Fill;
                pnlLogin.Visible = true;
                pnlLogin.BringToFront();

                pnlSignUp.Visible = false;
                // Leaving OTP setup disposes the setup control so that it is removed from the
                // form.
                if (this._ucSetupYubikey != null)
                    this._ucSetupYubikey.Dispose();
                if (this._ucSetupGA != null)
                    this._ucSetupGA.Dispose();

                btnSubmit.Text = "Log In";
                btnSwitchPanel.Text = "Register";

                // With an email already filled in, focus goes straight to the OTP box.
                if (string.IsNullOrEmpty(ucTextLoginEmail.Text))
                {
                    this.ActiveControl = ucTextLoginEmail;
                }
                else
                {
                    this.ActiveControl = ucTextOTP;
                }
            }
            else if (panelType == PanelType.SignUp && !pnlSignUp.Visible)
            {
                if (this._currentlySelectedPanelType == PanelType.Login)
                {
                    ucTextSignUpEmail.Text = ucTextLoginEmail.Text;
                }

                pnlMain.Visible = true;
                pnlMain.Dock = DockStyle.Fill;
                pnlSignUp.Dock = DockStyle.Fill;
                pnlSignUp.Visible = true;
                pnlSignUp.BringToFront();

                pnlLogin.Visible = false;
                if (this._ucSetupYubikey != null)
                    this._ucSetupYubikey.Dispose();
                if (this._ucSetupGA != null)
                    this._ucSetupGA.Dispose();

                btnSubmit.Text = "Register";
                btnSwitchPanel.Text = "Back to Login";

                if (string.IsNullOrEmpty(ucTextLoginEmail.Text))
                {
                    this.ActiveControl = ucTextSignUpEmail;
                }
                else
                {
                    this.ActiveControl = ucTextName;
                }
            }
            else if (panelType == PanelType.YB)
            {
                this._ucSetupYubikey.Dock = DockStyle.Fill;
                this._ucSetupYubikey.Visible = true;
                this._ucSetupYubikey.BringToFront();

                pnlLogin.Visible = false;
                pnlSignUp.Visible = false;
                if (this._ucSetupGA != null)
                    this._ucSetupGA.Dispose();

                btnSubmit.Text = "Confirm Yubikey";
                btnSwitchPanel.Text = "Back to Login";

                this.ActiveControl = _ucSetupYubikey;
            }
            else if (panelType == PanelType.GA)
            {
                this._ucSetupGA.Dock = DockStyle.Fill;
                this._ucSetupGA.Visible = true;
                this._ucSetupGA.BringToFront();

                pnlLogin.Visible = false;
                pnlSignUp.Visible = false;
                if (this._ucSetupYubikey != null)
                    this._ucSetupYubikey.Dispose();

                btnSubmit.Text = "Confirm GA";
                btnSwitchPanel.Text = "Back to Login";

                this.ActiveControl = _ucSetupGA;
            }

            this._currentlySelectedPanelType = panelType;
        }

        private bool IsValidEmail(string email)
        {
            try
            {
                MailAddress m = new MailAddress(email);

                return m.Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Validates the email, then name and surname, and asks the server whether the email is
        /// free. Then it checks any invite code, sends a six-digit code by email and opens the
        /// verification dialog. Only after that dialog returns OK is the account created. Each
        /// validation failure marks the field, focuses it and shows a message without calling the
        /// server.
        /// </summary>
        private async Task Submit_SignUp()
        {
            string name = ucTextName.Text;
            string surname = ucTextSurname.Text;
            string email = ucTextSignUpEmail.Text;
            string inviteCode = ucTextInviteCode.Text;

            if (!IsValidEmail(email))
            {
                ActiveControl = ucTextSignUpEmail;
                ucTextSignUpEmail.IsError = true;
                ShowMessage("Please enter a valid email address", true);
                return;
            }

            if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(surname))
            {
                ActiveControl = ucTextName;
                ucTextName.IsError = true;
                ucTextSurname.IsError = true;
                ShowMessage("Please enter your name and surname", true);
                return;
            }
            else if (string.IsNullOrEmpty(name))
            {
                ActiveControl = ucTextName;
                ucTextName.IsError = true;
                ShowMessage("Please enter your name", true);
                return;
            }
            else if (string.IsNullOrEmpty(surname))
            {
                ActiveControl = ucTextSurname;
                ucTextSurname.IsError = true;
                ShowMessage("Please enter your surname", true);
                return;
            }

            // A null reply is treated the same as "already registered". The email is copied to the
            // login box so that the user can switch to logging in.
            UserExists exists = null;

            _busyControl.Show();

            try
            {
                exists = await SW_WebService.Instance.UserExists(email);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "Submit_SignUp");
                swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _busyControl.Close();
                return;
            }

            if (exists == null || exists.Exists)
            {
                this.ucTextLoginEmail.Text = email;
                ActiveControl = ucTextSignUpEmail;
                ucTextSignUpEmail.IsError = true;
                ShowMessage("This email address is already registered", true);
                _busyControl.Close();
                return;
            }

            try
            {
            if (!string.IsNullOrEmpty(inviteCode))
            {
                InviteCodeStatus inviteCodeStatus = await SW_WebService.Instance.GetInviteCodeStatus(inviteCode);

                string errorMessage = "";

                // Only Invalid and AlreadyUsed produce an error. Valid, or any other status, lets
                // registration continue.
                switch(inviteCodeStatus)
                {
                    case InviteCodeStatus.Valid:
                        errorMessage = "";
                        break;
                    case InviteCodeStatus.Invalid:
                        errorMessage = "The invite code is invalid";
                        break;
                    case InviteCodeStatus.AlreadyUsed:
                        errorMessage = "The invite code has already been used";
                        break;
                }

                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    ActiveControl = ucTextInviteCode;
                    ucTextInviteCode.IsError = true;
                    ShowMessage(errorMessage, true);
                    _busyControl.Close();
                    return;
                }

               
            }

            // The code and its expiry are made on the client and handed to frmVerifyCode, which
            // compares what the user types against them.
            string verificationCode;
            DateTime validUntilTime;

            (verificationCode, validUntilTime) = GetMailVerificationData();

            await SendVerificationEmail(email, name, verificationCode);

            using (frmVerifyCode form = new frmVerifyCode(email, name, verificationCode, validUntilTime, this))
            {
                if (DialogResult.OK == form.ShowDialog(this))
                {
                    // Without an invite code, CreateNewUser can give three outcomes. It can
                    // auto-approve (AutoApproved with a token). It can return a TempUserId of -1,
                    // which sends a notice with the details only. Otherwise the notice also
                    // carries an approval link built from the TempUserId. Each notice goes from
                    // and to the ComSettings.Data addresses, and each success returns to the login
                    // panel.
                    if (string.IsNullOrWhiteSpace(inviteCode))
                    {
                        //check if the user invited, if yes then users need to wait for approval
                        UserCreationResult result = await SW_WebService.Instance.CreateNewUser(email, name, surname);

                        if (result == null || !result.Success)
                        {
                            swMessageBox.Show("Error creating account. Please contact support", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            if (result.AutoApproved == true && result.SandwichToken != null)
                            {
                                swMessageBox.Show("Your account has been created and approved. Please setup your OTP to login.", "Email address verified", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                SwitchToPanel(PanelType.Login);
                            }
                            else if (result.TempUserId == -1)
                            {
                                var mailMessage = $"Hi,\n\nNew user has verified with the below credentials. Please create new user and send them an email once done.\n\nName: {name}\nSurname: {surname}\nEmailAddress: {email}\n\nEmail sent from Sandwich app";
                                var subject = "Sandwich New User Registration";
                                List<string> emailFrom = new() { ComSettings.Data.TheGroup };
                                List<string> emailTo = new() { ComSettings.Data.TheMan, ComSettings.Data.TheLegend };
                                await _emailService.SendEmail(emailFrom, emailTo, subject, mailMessage);
                                swMessageBox.Show("You will receive an email from our support team once your account is created. We endeavor to do this in two business days.", "Email address verified", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                SwitchToPanel(PanelType.Login);
                            }
                            else
                            {
                                //send email 
                                var mailMessage = $"Hi,\n\nNew user has verified with the below credentials. Please click the link to allow access.\n\nName: {name}\nSurname: {surname}\nEmailAddress: {email}\n\nThe user can be created by clicking the following link: https://functions.example/allowuser?userId={result.TempUserId} \n\nEmail sent from Sandwich app";
                                var subject = "Sandwich New User Registration";
                                List<string> emailFrom = new() { ComSettings.Data.TheGroup };
                                List<string> emailTo = new() { ComSettings.Data.TheMan, ComSettings.Data.TheLegend };
                                await _emailService.SendEmail(emailFrom, emailTo, subject, mailMessage);
                                swMessageBox.Show("You will receive an email from our support team once your account is created. We endeavor to do this in two business days.", "Email address verified", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                SwitchToPanel(PanelType.Login);
                            }
                        }
                    }
                    else
                    {
                        // With an invite code, the account is created directly. The notice
                        // includes the returned userId, and the new user gets a welcome email.
                        int userId = await SW_WebService.Instance.CreateUserWithInviteCode(email, name, surname, inviteCode);

                        var mailSubject = "Sandwich Invited User Registered";
                        var mailMessage = $"Hi,\n\nA user has registered using the invite code {inviteCode}.\nBelow are the details entered during registration:\nEmail: {email}\nName: {name}\nSurname: {surname}\n\nThe user has a userId of {userId}";

                        List<string> emailFrom = new() { ComSettings.Data.TheGroup };
                        List<string> emailTo = new() { ComSettings.Data.TheMan, ComSettings.Data.TheLegend };

                        await _emailService.SendEmail(emailFrom, emailTo, mailSubject, mailMessage);

                        await _emailService.SendWelcomeEmail(email, name);
                        swMessageBox.Show("You will receive a welcome email shortly confirming your account activation." + Environment.NewLine + Environment.NewLine + "In the meantime you can setup your OTP and login.", "Account verified", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SwitchToPanel(PanelType.Login);
                    }
                }
            }

            }
            finally
            {
                _busyControl.Close();
            }
        }

        /// <summary>
        /// RandomNumberGenerator.GetInt32 excludes its upper bound, so the code is always six
        /// digits from 111111 to 999998. It expires five minutes after now, in local time.
        /// </summary>
        public Tuple<string, DateTime> GetMailVerificationData()
        {
            var random = System.Security.Cryptography.RandomNumberGenerator.GetInt32(111111, 999999).ToString();

            DateTime validUntil = DateTime.Now.AddMinutes(5);

            return new Tuple<string, DateTime>(random, validUntil); ;

        }

        public async Task SendVerificationEmail(string emailAddress, string userName, string verificationCode)
        {
            await _emailService.SendVerificationEmail(emailAddress, userName, verificationCode);
        }

        /// <summary>
        /// The login pipeline: field checks, a server login with email and OTP, device
        /// authorization, then terms acceptance. Only when all of them pass does it fill
        /// SignedInUser, save the email and set DialogResult to OK. Every early return leaves the
        /// dialog open. The finally block clears the wait flag and closes the overlay on all paths.
        /// </summary>
        private async Task Submit_LogIn()
        {
            try
            {
                string email = this.ucTextLoginEmail.Text;
                string otp = this.ucTextOTP.Text;

                if (!IsValidEmail(email))
                {
                    ucTextLoginEmail.IsError = true;
                    ShowMessage("Please enter a valid email address", true);
                    return;
                }

                if (string.IsNullOrEmpty(otp))
                {
                    ucTextOTP.IsError = true;
                    ShowMessage("OTP Required", true);
                    InvokeFocusControl(ucTextOTP);
                    return;
                }

                LogInResponse user = null;

                _waitingForLongRunningOperation = true;

                _busyControl.Show();

                try
                {
                    user = await SW_WebService.Instance.LogInUser(email, otp);
                }
                catch (Exception ex)
                {
                    swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (user == null)
                {
                    swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // ShowMessage displays the server's own text. The error kind only decides which
                // field is marked and focused.
                if (!user.Success)
                {
                    ShowMessage(user.ResponseMessage, true);
                    switch (user.Error)
                    {
                        //email error
                        case LoginError.EmailError:
                            ucTextLoginEmail.IsError = true;
                            InvokeFocusControl(ucTextLoginEmail);
                            break;
                        //otp error
                        case LoginError.OTPError:
                            ucTextOTP.IsError = true;
                            InvokeFocusControl(ucTextOTP);
                            break;
                        //account issue
                        case LoginError.CheckRegisteredEmail:
                            InvokeFocusControl(ucTextLoginEmail);
                            break;
                        case LoginError.None:
                        case LoginError.Other:
                        default:
                            break;
                    }
                    return;
                }

                Loggers.Instance?.LoggerSync?.Debug("PC Auth - Start");

                int computerId = await IsPCAuthorizedAsync(user);

                // -1 means the device was not accepted. The OTP is cleared because a code cannot
                // be used twice, and the connection-error box is skipped when the user cancelled
                // or the device is blocked.
                if (computerId == -1)
                {
                    this.ucTextOTP.Text = "";
                    ActiveControl = ucTextOTP;

                    if (!_deviceAuthorizationCancelled)
                    {
                        swMessageBox.Show("Problem determining PC authorization. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    return;
                }

                Loggers.Instance?.LoggerSync?.Debug("PC Auth - End");

                CheckTermsOfServiceResponse latestTerms = await GetRelevantTermsOfServiceInfo();

                // When the required terms are not yet accepted, the terms dialog is shown. A
                // previous acceptance changes its title, and a previous version number below 4
                // opens it read-only. Declining, or a failed server acknowledgement, clears the
                // OTP and stops the login.
                if (!latestTerms.IsRequiredVersionMet)
                {

                    string whichTermsMessage = "End User Services Agreement";
                    bool readOnly = false;

                    if (latestTerms.LatestSigned != null)
                    {
                        whichTermsMessage = "Updated End User Services Agreement";

                        //If this is the case, the user is signing a new version of the legals and had already signed an older version.
                        //The new version of the legal was an addendum so the user cannot revoke their consent.
                        if (latestTerms.LatestSigned.TermsOfServiceVersion.Version < 4)
                        {
                            readOnly = true;
                        }
                    }

                    using (var terms = new frmTermsOfService(whichTermsMessage, readOnly))
                    {
                        if (terms.ShowDialog() != DialogResult.OK)
                        {
                            ucTextOTP.Text = "";
                            return;
                        }

                        if (!await SW_WebService.Instance.AcknowledgeTermsOfService())
                        {
                            Loggers.Instance?.LoggerAsync?.Error("Failed to acknoledge required terms of service", "Submit_LogIn");
                            ucTextOTP.Text = "";
                            return;
                        }
                    }
                }

                // The chosen computer id is stored on the user object before the object is
                // published through SignedInUser and CredentialsManager.
                user.User.SingedInDeviceId = computerId;

                this.SignedInUser = user.User;

                CredentialsManager.Instance.SetSignedInUser(user.User);

                UserSettings.Instance.LastLoggedInUserEmail = user.User.Email;
                UserSettings.Instance.Save();

                // Setting DialogResult on the modal form closes it, and the caller then reads
                // SignedInUser.
                this.DialogResult = DialogResult.OK;

                OnlineMonitor.Instance.OnlineStatusChanged -= Instance_OnlineStatusChanged;

                //We don't need to do this during a re-authentication
                if (_isReAuthentication == false)
                {
                    // The session is recorded in the background so the dialog can close without
                    // waiting. The task writes SessionId onto the same user object that
                    // SignedInUser refers to, so that property sees the id once the task
                    // completes. Failures are only logged.
                    _ = Task.Run(new Func<Task>(async () => {
                        try
                        {
                            SandwichUser signedInUser = this.SignedInUser;
                            signedInUser.SessionId = await CreateSessionId(user.User, this._signedInComputer.ComputerId);
                        }
                        catch (Exception ex)
                        {
                            MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error("Log login info failed. " + ex.Message, "Submit_LogIn");
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "Submit_LogIn");
            }
            finally
            {
                _waitingForLongRunningOperation = false;
                _busyControl.Close();
            }

        }

        /// <summary>
        /// Runs the focus change through Invoke, which on the UI thread runs the action straight
        /// away. Text is selected only when the control is a TextBox and selectText is true.
        /// </summary>
        private void InvokeFocusControl(Control control, bool selectText = true)
        {
            this.Invoke(new Action(() =>
            {
                try
                {
                    control.Focus();

                    if (control is TextBox textBox && selectText)
                    {
                        textBox.SelectAll();
                    }
                }
                catch (Exception ex)
                {
                    MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error_UI(ex, "InvokeFocusControl");
                }
            }));
        }

        /// <summary>
        /// Returns the authorized computer id, or -1. The hardware values of this PC are read from
        /// the property list the server supplied. With no stored computers, the PC is registered as
        /// "DefaultPC". Otherwise it is matched against the stored computers, and when nothing
        /// matches the user names a new device. An unauthorized device starts the email
        /// authorization loop, and a blocked one is refused. Any exception is logged and gives -1.
        /// </summary>
        private async Task<int> IsPCAuthorizedAsync(MITEVEX.WebService.Models.LogInResponse user)
        {
            _deviceAuthorizationCancelled = false;

            try
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Debug("Starting auth async tasks");

                List<HardwarePropertyValue> currentComputerPropVals = await HardwareUtils.GetCurrentPCPropertyValues(user.HardwareProperties);

                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Debug("finished auth async tasks");

                if (user.Computers.Count == 0)
                {
                    _signedInComputer = await SW_WebService.Instance.AddComputer(user.User.Email, "DefaultPC", currentComputerPropVals);
                }
                else
                {
                    MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Debug("Running comparisons start");

                    _signedInComputer = await HardwareUtils.FindClosestMatchingPC(user.Computers, user.HardwareProperties, currentComputerPropVals);

                    MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Debug("Running comparisons end");

                    if (_signedInComputer == null)
                    {
                        // The suggested name counts the existing computers; with two stored it
                        // offers "My PC 2".
                        string newName = $"My PC {user.Computers.Count}";

                        using (frmInputBox frm = new frmInputBox())
                        {
                            frm.TextBoxIcon = "🖥️";
                            frm.Title = "Authorize new device";
                            frm.PlaceHolderText = "Enter a name for this device";
                            frm.Value = newName;

                            if (frm.ShowDialog() == DialogResult.OK)
                            {
                                newName = frm.Value;
                            }
                            else
                            {
                                _deviceAuthorizationCancelled = true;
                                return -1;
                            }
                        }

                        MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Debug("Adding new PC start");

                        _signedInComputer = await SW_WebService.Instance.AddComputer(user.User.Email, newName, currentComputerPropVals);

                        if (_signedInComputer == null)
                        {
                            return -1;
                        }

                        MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Debug("Adding new PC end");
                    }

                    // A fresh Guid is stored on the server as this computer's key and emailed to
                    // the account. The loop then polls every 3 s until the server reports the
                    // computer as authorized or the cancel flag is set. The local record is marked
                    // authorized only when polling succeeded.
                    if (!_signedInComputer.IsAuthorized)
                    {
                        bool authorized = false;

                        Guid authKey = Guid.NewGuid();

                        MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Debug("Update authKey and send email start");

                        await SW_WebService.Instance.SetComputerAuthorizationKey(_signedInComputer.ComputerId, authKey);

                        await _emailService.SendComputerAuthorizationEmail(_signedInComputer.Email, _signedInComputer.Name, authKey);

                        MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Debug("Update authKey and send email end");

                        swMessageBox.Show($"An authorization email has been sent to {_signedInComputer.Email}.{Environment.NewLine}Please click the link in the mail to link this device to your email address.", "Device Authorization");

                        _busyControl.Show();

                        do
                        {
                            await Task.Delay(3000);
                            authorized = await SW_WebService.Instance.IsComputerAuthorized(_signedInComputer.ComputerId);
                        } while (!authorized && !_deviceAuthorizationCancelled);

                        _busyControl.Close();

                        if (authorized)
                        {
                            _signedInComputer.Authorize();
                        }
                    }
                }

                // Checked after authorization, so a blocked device is refused even after its link
                // was clicked.
                if (_signedInComputer.IsBlocked)
                {
                    swMessageBox.Show($"This device is blocked" + Environment.NewLine + "\nPlease contact support@helpdesk.example", "Device blocked");
                    _deviceAuthorizationCancelled = true;
                    return -1;
                }

                if (_signedInComputer.IsAuthorized)
                {
                    return _signedInComputer.ComputerId;
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "IsPCAuthorizedAsync");
                return -1;
            }
        }

        private async Task<CheckTermsOfServiceResponse> GetRelevantTermsOfServiceInfo()
        {
            return await SW_WebService.Instance.HasAcceptedRelevantTermsOfService(this._currentVersion);
        }

        /// <summary>
        /// Sends the app version, the public IP and the location to the server and returns the new
        /// session id. IP and location stay null when the lookup failed, and the version falls back
        /// to Application.ProductVersion.
        /// </summary>
        private async Task<int> CreateSessionId(SandwichUser user, int computerId)
        {
            MITEVEX.WebService.Models.IpInfo ipInfo = await HardwareUtils.GetIpInfo();

            string? ip = null;
            string? location = null;
            if (ipInfo.Successful)
            {
                ip = ipInfo.Ip;
                location = $"{ipInfo.City}, {ipInfo.Country}";
            }

            string version = _currentVersion?.ToString() ?? Application.ProductVersion;

            return await SW_WebService.Instance.CreateSessionId(version, ip, location, computerId);

        }

        /// <summary>
        /// Lets a registered user whose OTP is not configured yet start setup. The email must
        /// parse, exist on the server and not already have authentication configured. It then
        /// builds the matching setup control, parented to the form, clears the other one and
        /// switches panel. Each refusal marks the field and shows a message.
        /// </summary>
        private async Task SetupOTP(OTPType otpType)
        {
            try
            {
                _busyControl.Show();

                string email = this.ucTextLoginEmail.Text;

                if (!IsValidEmail(email))
                {
                    ucTextLoginEmail.IsError = true;
                    ShowMessage("Email address invalid", true);
                    return;
                }

                UserExists exists = null;
                try
                {
                    exists = await SW_WebService.Instance.UserExists(email);
                }
                catch (Exception ex)
                {
                    swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _busyControl.Close();
                    return;
                }

                if (exists == null || !exists.Exists)
                {
                    ucTextLoginEmail.IsError = true;
                    ShowMessage("This email address is not registered yet", isError: true);
                    // The unregistered email is copied into the sign-up box, ready if the user
                    // switches to Register.
                    this.ucTextSignUpEmail.Text = email;
                    _busyControl.Close();
                    return;
                }

                if (exists.AuthenticationConfigured == true)
                {
                    ShowMessage("Authentication already setup", true);
                    _busyControl.Close();
                    return;
                }

                switch (otpType)
                {
                    case OTPType.GA:
                        {
                            _ucSetupYubikey = null;

                            _ucSetupGA = new ucSetupGA(email, true)
                            {
                                Parent = this
                            };
                            SwitchToPanel(PanelType.GA);
                        }
                        break;
                    case OTPType.YB:
                        {
                            _ucSetupGA = null;

                            _ucSetupYubikey = new ucSetupYubikey(true)
                            {
                                Parent = this
                            };
                            SwitchToPanel(PanelType.YB);
                        }
                        break;
                }

            }
            finally
            {
                _busyControl.Close();
            }
        }

        private async void miSetupOTP_GA_Click(object sender, EventArgs e)
        {
            try
            {
                await SetupOTP(OTPType.GA);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "miSetupOTP_GA_Click");
            }
        }

        private async void miSetupOTP_Yubikey_Click(object sender, EventArgs e)
        {
            try
            {
                await SetupOTP(OTPType.YB);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "miSetupOTP_Yubikey_Click");
            }
        }

        /// <summary>
        /// Hides any old message and dispatches on visibility in this order: login, sign-up, then
        /// the GA or YB setup control that is currently assigned. Exceptions are logged so that
        /// they do not escape this async void handler.
        /// </summary>
        private async void btnSubmit_Click(object sender, EventArgs e)
        {
            try
            {
                this.lblError.Visible = false;

                if (pnlLogin.Visible)
                {
                    await Submit_LogIn();
                }
                else if (pnlSignUp.Visible)
                {
                    await Submit_SignUp();
                }
                else if (_ucSetupGA != null)
                {
                    await Submit_OTP(OTPType.GA);
                }
                else if (_ucSetupYubikey != null)
                {
                    await Submit_OTP(OTPType.YB);
                }
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "btnSubmit_Click");
            }
        }

        /// <summary>
        /// Checks again that the user exists and has no authentication configured, and silently
        /// does nothing otherwise. It then asks the active setup control to finish setup. On
        /// success it returns to login with a green confirmation. Any exception, including a
        /// failure inside the setup control, shows the connection-error box.
        /// </summary>
        private async Task Submit_OTP(OTPType otpType)
        {
            try
            {
                string email = ucTextLoginEmail.Text;

                UserExists exists = null;

                _busyControl.Show();

                _busyControl.BringToFront();

                exists = await SW_WebService.Instance.UserExists(email);

                if (exists == null || exists.Exists == false)
                {
                    return;
                }

                if (exists.AuthenticationConfigured == true)
                {
                    return;
                }

                bool success = false;

                switch (otpType)
                {
                    case OTPType.GA:
                        if (this._ucSetupGA != null)
                        {
                            if (await this._ucSetupGA.SetupGA())
                            {
                                success = true;
                            }
                        }

                        break;
                    case OTPType.YB:
                        if (this._ucSetupYubikey != null)
                        {
                            if (await this._ucSetupYubikey.SetupYubikey(email))
                            {
                                success = true;
                            }
                        }

                        break;
                }

                if (success)
                {
                    string setupMethod = otpType == OTPType.GA ? "Google Authenticator" : "Yubikey";
                    this.SwitchToPanel(PanelType.Login);
                    ShowMessage("Authentication with " + setupMethod + " set up", false);
                }

                return;
            }
            catch (Exception ex)
            {
                swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                _busyControl.Close();
            }
        }

        private void lblCantLogIn_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                swMessageBox.Show("Please send an email to support@helpdesk.example with your query.", "Login", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "lblCantLogIn_LinkClicked");
            }
        }

        /// <summary>
        /// Red text for errors, dark green for information. This does not marshal to the UI thread;
        /// ShowErrorAndDisable and ClearErrorAndEnable do that before calling it.
        /// </summary>
        private void ShowMessage(string message, bool isError)
        {
            lblError.ForeColor = isError ? Color.Firebrick : Color.DarkGreen;
            lblError.Visible = true;
            lblError.Text = message;
        }

        /// <summary>
        /// The timer is disposed first so that no tick runs against a form being torn down. The
        /// online-status handler is removed so the monitor stops calling into this form.
        /// base.Dispose is marshalled to the UI thread because disposal may start on another
        /// thread.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            DisposeTimer();

            OnlineMonitor.Instance.OnlineStatusChanged -= Instance_OnlineStatusChanged;

            if (disposing && (components != null))
            {
                components.Dispose();
            }


            //Always run this on the UI thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => base.Dispose(disposing)));
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        private void lblDecimalSeparator_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                using (var frm = new frmWindowsRegionInfo())
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "lblDecimalSeparator_LinkClicked");
            }
        }

        /// <summary>
        /// Retries the version check until it has succeeded, then re-measures the clock offset,
        /// because the user may change the PC time while the window is open. Finally it re-checks
        /// scaling. The finally block re-arms the timer for 5 s whether or not the tick failed;
        /// after DisposeTimer the null field stops this.
        /// </summary>
        private async void StartupCheckTimer_Tick(object? state)
        {
            try
            {
                if (_minimumVersionCheckHasRun == false)
                {
                    await RunMinimumVersionCheck();

                }

                await GetTimeInformation();

                CheckScalingAndWindowsFontSizeIssues();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error("Get Time Information at login failed. " + ex.Message, "StartupCheckTimer_Tick");

            }
            finally
            {
                _startupCheckTimer?.Change(5000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// A new Form reports the default system font size, and it is compared with this form's
        /// 8-point font. The flag is set when the default is more than 1 pt larger. A default of 9
        /// gives 9 &gt; 9, which is false; a default of 10.5 gives true.
        /// </summary>
        private void CheckScalingAndWindowsFontSizeIssues()
        {
            //We can also check DPI and see if it's just the font size that is above 100% or whether the system scaling is what's going on.
            //https://stackoverflow.com/questions/3286175/how-do-i-convert-a-pixel-measurement-to-points-e-g-for-font-size-in-wpf

            //Detect heavy scaling using baseline (Segoe UI 9) vs current (this.Font.SizeInPoints)
            float standardFontSize = 0;
            using (Form tempForm = new Form())
            {
                standardFontSize = tempForm.Font.SizeInPoints; // Should be 9 in 100% scaling
            }

            _scalingOrFontsizeIssues = standardFontSize > (this.Font.SizeInPoints + 1);

            if (this.InvokeRequired)
            {
                this.Invoke(new Action(SetFormUIState));
            }
            else
            {
                SetFormUIState();
            }
        }

        /// <summary>
        /// Stores the signed offset and marks time acceptable when its absolute value is under the
        /// helper's threshold. For example, with a 5000 ms threshold, -4200 passes and 6100 fails.
        /// It then refreshes the UI on the UI thread.
        /// </summary>
        private async Task GetTimeInformation()
        {
            _milliSecondsDiff = await _timeHelper.GetMilliSecondsDifferenceBetweenSWOracleAndPC();

            _oracleTimeAcceptable = Math.Abs(_milliSecondsDiff) < (_timeHelper.AcceptibleTimeDifferenceMilliseconds);

            if (this.InvokeRequired)
            {
                this.Invoke(SetFormUIState);
            }
            else
            {
                SetFormUIState();
            }
        }

        private void SetTimeLabelText(string text, bool setLink)
        {
            if (llblTime.IsDisposed)
            {
                return;
            }

            if (llblTime == null)
            {
                return;
            }

            if (llblTime.InvokeRequired)
            {
                llblTime.Invoke(() => SetTimeLabelTextOnCorrectThread(text, setLink));
            }
            else
            {
                SetTimeLabelTextOnCorrectThread(text, setLink);
            }
        }

        /// <summary>
        /// The sync link covers the 4 characters starting 13 from the end. The out-of-sync text
        /// ends with "here to sync.", which is exactly 13 characters, so "here" becomes the link.
        /// Changing that sentence's ending moves the link.
        /// </summary>
        private void SetTimeLabelTextOnCorrectThread(string text, bool setLink)
        {
            llblTime.Text = text;

            if (setLink)
            {
                llblTime.ForeColor = Color.Firebrick;
                llblTime.LinkArea = new System.Windows.Forms.LinkArea(text.Length - 13, 4);
            }
            else
            {
                llblTime.ForeColor = Color.FromArgb(64, 64, 64);
                llblTime.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            }

            llblTime.Visible = true;
        }

        /// <summary>
        /// Tries to shift the system clock by the measured offset. If that fails, it offers to open
        /// the Windows date and time settings. Either way it measures again, so the label and the
        /// login options update.
        /// </summary>
        private async void llblTime_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                llblTime.LinkVisited = true;

                if (!_timeHelper.SetPCDateTimeUsingDiff(_milliSecondsDiff))
                {
                    if (swMessageBox.Show("Sandwich could not adjust your System time automatically.\r\n\r\nYou need to run Sandwich as Administrator (Right Click -> 'Run as Administrator') for it to adjust your System time automatically.\r\n\r\nWould you like to manually adjust the time using Windows Settings?", "Adjust Time", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        Process.Start(new ProcessStartInfo("ms-settings:dateandtime") { UseShellExecute = true });
                    }
                }

                await GetTimeInformation();
            }
            catch (Exception ex)
            {
                MITEVEX.Engine.Logging.Loggers.Instance?.LoggerSync?.Error(ex, "llblTime_LinkClicked");
            }
        }

        /// <summary>
        /// The field is nulled so that the re-arm call in the tick's finally block becomes a no-op.
        /// </summary>
        private void DisposeTimer()
        {
            _startupCheckTimer?.Dispose();
            _startupCheckTimer = null;
        }

        private void lblTermsOfService_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                using (var Frm = new frmTermsOfService(isViewOnly: true))
                {
                    Frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "lblTermsOfService_LinkClicked");
            }
        }

        /// <summary>
        /// Hiding hides both input panels, the buttons and any OTP setup control. Showing does its
        /// work only when the previous call hid the options. It then re-enables inputs, restores
        /// the remembered panel, repeats the session-expired notice and focuses email or OTP.
        /// Repeated show calls from the 5 s timer therefore do not move focus each time. Off the UI
        /// thread, it calls itself again through Invoke.
        /// </summary>
        private void HideLoginOptions(bool hide)
        {

            _loginOptionsHidden = hide;

            if (this.InvokeRequired)
            {

                this.Invoke(() =>
                {
                    HideLoginOptions(hide);
                });

                return;
            }

            if (hide)
            {
                pnlLogin.Visible = false;
                pnlSignUp.Visible = false;
                pnlButtons.Visible = false;

                if (this._ucSetupGA != null)
                    this._ucSetupGA.Visible = false;

                if (this._ucSetupYubikey != null)
                    this._ucSetupYubikey.Visible = false;


            }
            else if (_lastLoginOptionsHidden)
            {
                ClearErrorAndEnable();

                pnlButtons.Visible = true;
                SwitchToPanel(_currentlySelectedPanelType);

                if (_isReAuthentication)
                {
                    this.ShowMessage("Session expired. Please log in again", false);
                }

                if (this.ucTextLoginEmail.Text == "" || ucTextLoginEmail.IsError)
                {
                    InvokeFocusControl(this.ucTextLoginEmail);
                }
                else
                {
                    InvokeFocusControl(this.ucTextOTP);
                }

            }

            _lastLoginOptionsHidden = hide;
        }

        /// <summary>
        /// Returns true if the required verson is met or the update is carried out otherwise returns false.
        /// </summary>
        /// <returns></returns>
        private async Task<bool> MeetsMinimumVersion()
        {
            var logger = Loggers.Instance.LoggerSync;

            if (_currentVersion == null)
            {
                logger?.Error("Could not get current version from Squirrel or Application.ProductVersion.", "MeetsMinimumVersion");
                return false;

            }

            var config = "MinimumVersion";

            var minimumVersionString = await SW_WebService.Instance.GetConfigValue(config);

            var minimumVersion = new SemanticVersion(minimumVersionString);

            if (minimumVersion > _currentVersion)
            {
                bool updatedSuccessfully = false;

                //Minimum version not met. Try update.
                using (frmCheckForUpdates frm = new frmCheckForUpdates(startUpdate: true))
                {
                    updatedSuccessfully = (frm.ShowDialog() == DialogResult.OK);
                }

                return updatedSuccessfully;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Shows the error in red, disables both input panels and both buttons, and brings the
        /// message label to the front. Off the UI thread, it calls itself again through Invoke.
        /// </summary>
        private void ShowErrorAndDisable(string error)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() => ShowErrorAndDisable(error));
                return;
            }

            ShowMessage(error, true);
            pnlSignUp.Enabled = false;
            pnlLogin.Enabled = false;
            btnSubmit.Enabled = false;
            btnSwitchPanel.Enabled = false;

            lblError.BringToFront();
        }

        /// <summary>
        /// Reverses ShowErrorAndDisable. During a re-login, the green session-expired notice is put
        /// back so that clearing errors does not remove it.
        /// </summary>
        private void ClearErrorAndEnable()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(() => ClearErrorAndEnable());
                return;
            }

            lblError.Text = "";
            lblError.Visible = false;
            pnlSignUp.Enabled = true;
            pnlLogin.Enabled = true;
            btnSubmit.Enabled = true;
            btnSwitchPanel.Enabled = true;

            if (_isReAuthentication)
            {
                this.ShowMessage("Session expired. Please log in again", false);
            }
        }

        /// <summary>
        /// The link is removed while the lookup runs so it cannot be clicked twice. GetIpInfo then
        /// restores it or hides the label.
        /// </summary>
        private async void swLLIP_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                llblIP.LinkArea = new LinkArea(0, 0);
                llblIP.Text = "Refreshing IP info...";
                await GetIpInfo();

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "swLLIP_LinkClicked");
            }
        }

        private void lblError_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Explains the font-size warning in a message box. The action passed to the box opens a
        /// help page through shell execute, which uses the default browser.
        /// </summary>
        private void lblScaleIssue_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string message = "";
            message += "It appears that your system's font size exceeds 100%.";
            message += "\r\n\r\n";
            message += "This may impact the display and functionality of Sandwich, an information-dense product optimized for 100% scaling and font size.";
            message += "\r\n\r\n";
            message += "For the best experience, consider adjusting to optimal settings.";
            message += "\r\n";
            message += "Click [here] for guidance";
            Action action = () =>
            {
                ProcessStartInfo psi = new ProcessStartInfo
                {
                    UseShellExecute = true,
                    FileName = "https://support.microsoft.com/en-us/windows/change-the-size-of-text-in-windows-1d5830c3-eee3-8eaa-836b-abcc37d99b9a"
                };
                Process.Start(psi);
            };

            swMessageBox.Show(message, action, "System Scaling and Fontsize", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
