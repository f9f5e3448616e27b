/*
 * Runs a login and registration window. When first shown, it subscribes to online-status changes,
 * hides the inputs behind a busy overlay and runs the startup checks: public IP lookup, the
 * server's minimum version, and drift between the PC clock and the server's time source.
 * SetFormUIState then reads the shared flags those checks set and decides which message, time
 * label and inputs to show. A one-shot timer re-arms itself after each run, so the version, time
 * and font-scaling checks repeat about every five seconds without overlapping. The submit button
 * goes to login, sign-up or OTP setup depending on which view is showing; a full login authorizes
 * the device, enforces the terms of service, stores the user and sets DialogResult to OK. Many
 * helpers marshal themselves onto the UI thread because the timer and the online monitor call back
 * from other threads.
 */
using Microsoft.Extensions.DependencyInjection;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Forms.Authentication;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.SupportTools.CheckForUpdates;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using Squirrel;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.Time;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.SupportTools.Authentication.Forms
{
    public partial class frmAuthentication : Form
    {
        /// <summary>
        /// Win32 SendMessage import whose last argument is marshalled as a pointer to a UTF-16
        /// string.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, Int32 Msg, Int32 wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);
        /// <summary>
        /// The view that fills the main area; SwitchToPanel records the last value in
        /// _currentlySelectedPanelType, and HideLoginOptions replays it when the inputs reappear.
        /// </summary>
        private enum PanelType
        {
            Login,
            SignUp,
            /// <summary>
            /// GA and YB show the OTP setup user controls that SetupOTP creates at run time, not
            /// panels from the designer.
            /// </summary>
            GA,
            YB
        }
        /// <summary>
        /// The OTP method picked from the setup menu; SetupOTP and Submit_OTP switch on it to
        /// create or confirm the matching setup control.
        /// </summary>
        private enum OTPType
        {
            GA,
            YB
        }
        /// <summary>
        /// Application id sent to the server both for the terms-of-service check and for session
        /// creation.
        /// </summary>
        const int _sandwichAppId = 1;
        /// <summary>
        /// Assigned only after every login step succeeds (credentials, device authorization,
        /// terms), just before DialogResult becomes OK; otherwise it stays null.
        /// </summary>
        public SandwichUser? SignedInUser { get; private set; }

        private readonly ILogger _logger;
        private readonly SW_WebService _swWebService;
        private readonly CredentialsManager _credentialsManager;

        private EmailService _emailService;
        /// <summary>
        /// Set when the user cancels naming a new device or the device is blocked, so Submit_LogIn
        /// can tell these -1 results from failures and skip the connection-error box.
        /// </summary>
        private bool _deviceAuthorizationCancelled = false;
        /// <summary>
        /// Computer record matched or added during device authorization; its ComputerId later feeds
        /// the background session request.
        /// </summary>
        private MITEVEX.WebService.Models.Computer? _signedInComputer;
        /// <summary>
        /// A System.Threading timer whose callback runs on a thread-pool thread; each tick re-arms
        /// it only after finishing, so ticks never overlap.
        /// </summary>
        private System.Threading.Timer _startupCheckTimer;
        private TimeHelper _timeHelper;
        private readonly MITEVEX.Utilities.OnlineMonitor _onlineMonitor;
        private ucSetupGA _ucSetupGA;
        private ucSetupYubikey _ucSetupYubikey;
        /// <summary>
        /// Defaults to Login, the first enum member; read to copy the email between panels and to
        /// restore the last view when HideLoginOptions reveals the inputs.
        /// </summary>
        private PanelType _currentlySelectedPanelType;
        /// <summary>
        /// Comes from Squirrel, the assembly file version or ProductVersion, in that order;
        /// compared with the server minimum and sent with the terms and session requests.
        /// </summary>
        private SemanticVersion _currentVersion;
        /// <summary>
        /// Set by GetTimeInformation; while false the inputs stay hidden and RunStartupChecks
        /// queues another time query.
        /// </summary>
        private bool _oracleTimeAcceptable = false;
        /// <summary>
        /// Signed millisecond difference between server time and the PC clock, kept so the time
        /// link can shift the clock by exactly this amount.
        /// </summary>
        private long _milliSecondsDiff = 0;
        /// <summary>
        /// Lets SetFormUIState tell "never checked or server unreachable" apart from "checked and
        /// too old"; the next field holds the check's result.
        /// </summary>
        private bool _minimumVersionCheckHasRun = false;
        private bool _minimumVersionIsMet = false;
        /// <summary>
        /// While true, SetFormUIState leaves the busy overlay open, so the refresh each finished
        /// check triggers does not hide it before all pending work is done.
        /// </summary>
        private bool _waitingForLongRunningOperation = false;
        /// <summary>
        /// True when the form was built with relogin; registration and OTP setup are hidden and the
        /// session-expired notice is re-shown after every clear.
        /// </summary>
        private bool _isReAuthentication = false;
        /// <summary>
        /// Set by CheckScalingAndWindowsFontSizeIssues; shows the scaling warning and, while the
        /// inputs are visible, hides the time label.
        /// </summary>
        private bool _scalingOrFontsizeIssues = false;
        /// <summary>
        /// Mirrors the latest HideLoginOptions argument for SetFormUIState.
        /// </summary>
        private bool _loginOptionsHidden = false;
        /// <summary>
        /// True once the local clock passes the sunset date; switches the notice's wording and
        /// colour.
        /// </summary>
        private bool _isSandwichSunset = false;
        private ucBusy _busyControl;
        /// <summary>
        /// Single-slot gate, so the startup checks and a timer tick cannot run the minimum-version
        /// check, and its possible update dialog, at the same time.
        /// </summary>
        SemaphoreSlim minVersionCheck = new(1);
        /// <summary>
        /// Starts true so the first reveal of the inputs restores the view and focus; later reveals
        /// from each timer refresh find it false and skip that work.
        /// </summary>
        private bool _lastLoginOptionsHidden = true;

        /// <summary>
        /// Wires in the services, applies font and theme, shows the version in the title and starts
        /// on the login view; relogin true opens the form in re-authentication mode.
        /// </summary>
        public frmAuthentication(EmailService emailService,
            ILogger logger,
            OnlineMonitor onlineMonitor,
            TimeHelper timeHelper,
            SW_WebService swWebService,
            CredentialsManager credentialsManager,
            bool relogin = false)
        {
            _onlineMonitor = onlineMonitor;
            _timeHelper = timeHelper;
            _logger = logger;
            _swWebService = swWebService;
            _credentialsManager = credentialsManager;

            // The font is set before InitializeComponent and pushed to every child afterwards, so
            // all controls become 8pt Segoe UI, including the 9pt bold buttons from the designer;
            // this 8pt size is also the baseline for the scaling check.
            Font = new Font("Segoe UI", 8, FontStyle.Regular, GraphicsUnit.Point);
            InitializeComponent();
            SetFont(this);
            ThemeCMS.ApplyToolstripTheme(menuStrip1, ThemeStyleOption.StyleOptionThree);
            lblCopyWrite.Text = $"© {DateTime.Now.Year}, Northwind Labs LLC";

            SetColors();
            
            // Re-applies the colours whenever the application theme changes.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            Icon = Sandwich.Forms.Statics.DefaultFormIcon;

            lblRCWarning.Visible = false;
            // RC builds make the warning link visible in gold and swap in the RC logo.
            if (BuildConfigStatics.IsRC)
            {
                lblRCWarning.SetForeColor(Color.DarkGoldenrod);
                lblRCWarning.SetLinkColor(Color.DarkGoldenrod);
                lblRCWarning.Visible = true;
                picSandwichLogo.Image = Properties.Resources.SandwichRC_128x128;
            }

            // Replaces the designer's larger size with a narrower, taller outer window.
            Width = 460;
            Height = 636;

            // Pressing Enter in any field runs btnSubmit_Click.
            AcceptButton = btnSubmit;
            
            // Both email fields are pre-filled from the value Submit_LogIn saves after each
            // successful login.
            ucTextLoginEmail.Text = UserSettings.Instance.LastLoggedInUserEmail;
            ucTextSignUpEmail.Text = UserSettings.Instance.LastLoggedInUserEmail;

            _emailService = emailService;
            _isReAuthentication = relogin;
            // Records Login as the starting view; HideLoginOptions replays this choice once the
            // startup checks pass.
            SwitchToPanel(PanelType.Login);

            // Re-authentication offers only login: the register button and the OTP setup menu are
            // hidden.
            if (_isReAuthentication)
            {
                btnSwitchPanel.Visible = false;
                menuStrip1.Visible = false;
                ShowMessage("Session expired. Please log in again", false);
            }

            try
            {
                using UpdateManager mgr = new UpdateManager(Statics.UpdateURL, null);
                {
                    // Prefers the version Squirrel reports as installed and falls back to the
                    // executable's file version when Squirrel returns null.
                    _currentVersion = mgr.CurrentlyInstalledVersion() ?? new SemanticVersion(FileVersionInfo
                            .GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion);
                    if (_currentVersion != null)
                    {
                        Text += $" {_currentVersion}";
                    }
                }
            }
            catch(Exception ex)
            {
                // Reached when the update manager cannot be built or queried; the title and the
                // version checks then use Application.ProductVersion.
                LogError("Update.exe not found. The user may be running the app from another location, or have deleted the Update.exe file. Please ask them to reinstall the app. Their Squirrel updates will not work correctly.");
                string version = System.Windows.Forms.Application.ProductVersion;
                _currentVersion = new SemanticVersion(version);
                if(_currentVersion != null)
                {
                    Text += $" {_currentVersion}";
                }
            }
        }

        /// <summary>
        /// Assigns the form's font to the control, then recurses depth first into each nested
        /// child.
        /// </summary>
        private void SetFont(Control control)
        {
            control.Font = Font;
            foreach (object item in control.Controls)
            {
                if (item is Control child)
                {
                    SetFont(child);
                }
            }
        }

        /// <summary>
        /// Fire-and-forget log on a thread-pool task; logging failures are swallowed, so the caller
        /// neither waits nor fails.
        /// </summary>
        private void LogError(string message)
        {
            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    await _logger.Error(message, nameof(LogError));
                }
                catch (Exception ex)
                {
                   
                }
            });
        }

        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            SetColors();
        }

        /// <summary>
        /// The scale warning uses the theme's warning colour for its text and every link state, so
        /// it never changes colour on hover or click.
        /// </summary>
        private void SetColors()
        {

            llblScaleIssue.ForeColor = ThemeColors.WarningOrange;
            llblScaleIssue.LinkColor = ThemeColors.WarningOrange;
            llblScaleIssue.ActiveLinkColor = ThemeColors.WarningOrange;

            BackColor = ThemeColors.FRM_BackColor;

            ThemeIcons.SetColours(this.Controls, false);


        }

        /// <summary>
        /// async void Shown handler, so every failure is caught and logged here instead of reaching
        /// the message loop.
        /// </summary>
        private async void frmAuthentication_Shown(object? sender, EventArgs e)
        {
            try
            {
                // Subscribes before the checks run, so a connectivity change during startup
                // re-runs them; Submit_LogIn and Dispose unsubscribe.
                _onlineMonitor.SubscribeToOnlineStatusChanged(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, Instance_OnlineStatusChanged);
                // The inputs stay hidden until SetFormUIState confirms both the version and the
                // clock.
                HideLoginOptions(true);
                _busyControl = new ucBusy(this, "Loading...", true);
                _busyControl.Show();

                await RunStartupChecks();
                
                // The first periodic check fires 500 ms after startup; the callback then re-arms
                // itself 5000 ms after each run.
                _startupCheckTimer = new System.Threading.Timer(StartupCheckTimer_Tick);
                _startupCheckTimer.Change(500, Timeout.Infinite);
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error_UI(ex, nameof(frmAuthentication_Shown));
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                // Closes the overlay even when startup fails; SetFormUIState may already have
                // closed it.
                _busyControl.Close();
            }
        }

        /// <summary>
        /// Refreshes the IP label and the sunset flag; when online, it runs only the checks not yet
        /// satisfied, in parallel, and refreshes the UI once both finish.
        /// </summary>
        private async Task RunStartupChecks()
        {
            try
            {
                await GetIpInfo();
                // Compares local time, not server time, with the fixed sunset date.
                _isSandwichSunset = DateTime.Now > Sandwich.Forms.Statics.WinformsSunsetDate;
                // Offline: SetFormUIState shows the connection error, and
                // Instance_OnlineStatusChanged runs these checks again when the connection
                // returns.
                if (!_onlineMonitor.OnlineAtLastCheck)
                {
                    SetFormUIState();
                    return;
                }
                _busyControl.Show();
                _busyControl.BringToFront();
                List<Task> tasks = new List<Task>(); 
                // Keeps the overlay up through the SetFormUIState call each check makes when it
                // finishes.
                _waitingForLongRunningOperation = true;

                if (!_minimumVersionCheckHasRun)
                {
                    tasks.Add(RunMinimumVersionCheck());
                }
                if (!_oracleTimeAcceptable)
                {
                    tasks.Add(GetTimeInformation());
                }

                // When both checks already passed, the list is empty and nothing is awaited.
                if (!_minimumVersionCheckHasRun || !_oracleTimeAcceptable)
                {
                    await Task.WhenAll(tasks.ToArray());
                }
                _waitingForLongRunningOperation = false;
                SetFormUIState();
            }
            catch (Exception ex)
            {
                // The wait flag is cleared before the refresh, so a failed check still releases
                // the overlay.
                _waitingForLongRunningOperation = false;
                SetFormUIState();
                await _logger.Error_UI(ex, nameof(RunStartupChecks));
            }
        }

        /// <summary>
        /// Reads the shared flags in priority order: offline, version unchecked, version too old,
        /// clock out of sync, all clear. It sets the message, time label, overlay and input
        /// visibility; the first three cases return early.
        /// </summary>
        private void SetFormUIState()
        {
            // Called from the timer and the online monitor; BeginInvoke re-posts the call to the
            // UI thread without blocking the caller.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(SetFormUIState));
                return;    
            }
            if (!_onlineMonitor.OnlineAtLastCheck)
            {
                _busyControl.Close();
                SetTimeLabelText("", false);
                ShowErrorAndDisable("You are not connected to the internet. Please check your connection.");
                HideLoginOptions(true);
                llblScaleIssue.Visible = false;
                return;
            }

            // Online but still no version result: the server could not be reached, or the check
            // threw before setting its flag.
            if (!_minimumVersionCheckHasRun)
            {
                _busyControl.Close();
                SetTimeLabelText("", false);
                string error = "There was an error reaching the server, please contact support@vendor.example for help.";
                ShowErrorAndDisable(error);
                HideLoginOptions(true);
                return;
            }

            if (_minimumVersionCheckHasRun && !_minimumVersionIsMet)
            {
                _busyControl.Close();
                SetTimeLabelText("", false);
                string error = "Minimum version not met. Please restart to update." + Environment.NewLine + "Contact support@vendor.example for help.";
                ShowErrorAndDisable(error);
                HideLoginOptions(true);
                return;
            }

            // An out-of-sync clock hides the inputs but keeps the time link clickable for a fix;
            // there is no return, so the overlay and scaling logic below still run.
            if (!_oracleTimeAcceptable)
            {
                _busyControl.Close();
                HideLoginOptions(true);
                ClearErrorAndEnable();
                // Integer division truncates before Abs: a difference of -2500 ms becomes -2 and
                // is shown as "2s".
                SetTimeLabelText("PC UTC time is out of sync by about " + Math.Abs(_milliSecondsDiff / 1000) + "s. Please click here to sync.", true);
            }

            // Both gates passed: show the inputs and the sunset notice, red once the date has
            // passed and orange before it.
            if (_oracleTimeAcceptable && _minimumVersionIsMet)
            {
                HideLoginOptions(false);
                SetTimeLabelText("", false);
                var isAre = _isSandwichSunset ? "was" : "will be";
                string message = $"This version of Sandwich {isAre} sunset on {Statics.WinformsSunsetDate.ToString("dd/MM/yyyy")}. ";
                message += "The cross platform version is available for download.";
                llblSunset.Visible = true;
                llblScaleIssue.Visible = false;
                Color color = _isSandwichSunset ? Color.Firebrick : Color.Orange;
                ShowMessage(message, color);
                HideLoginOptions(false);
            }
            
            // The overlay is closed here only when no check or login is still running.
            if (!_waitingForLongRunningOperation)
            {
                _busyControl.Close();
            }

            // With a scaling issue, the time label is hidden only while the inputs show, so an
            // out-of-sync link stays reachable when the inputs are hidden.
            if (_scalingOrFontsizeIssues)
            {
                llblScaleIssue.Visible = true;
                if (!_loginOptionsHidden)
                    llblTime.Visible = false;
            }
            else
            {
                // The time label stays visible but empty when the clock is in sync.
                llblScaleIssue.Visible = false;
                llblTime.Visible = true;
            }
        }

        /// <summary>
        /// Succeeds at most once: the semaphore lets one caller in at a time, and the flag check
        /// inside sends a second waiter straight back. A failure is logged and rethrown with the
        /// flag still false, so the next timer tick tries again.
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
                // Invoke blocks until the UI reflects the result, and only then is the gate
                // released.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(SetFormUIState));
                }
                else
                {
                    SetFormUIState();
                }
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(RunMinimumVersionCheck));
                throw;
            }
            finally
            {
                minVersionCheck.Release();
            }
        }

        /// <summary>
        /// Online-monitor callback that may arrive on any thread; it re-invokes itself on the UI
        /// thread before touching controls.
        /// </summary>
        private async Task Instance_OnlineStatusChanged(OnlineMonitorEventArgs e)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(async () => {
                        Instance_OnlineStatusChanged(e);
                    }));
                    return;
                }

                // Coming back online clears the offline error and re-runs only the outstanding
                // checks; going offline shows the offline state.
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
                await _logger.Error(ex, nameof(Instance_OnlineStatusChanged));
            }
        }

        /// <summary>
        /// Looks up the public IP and location and shows them in llblIP with a trailing clickable
        /// character that re-runs the lookup; the label is hidden when the lookup fails.
        /// </summary>
        private async Task GetIpInfo()
        {
            try
            {
                var ip = await HardwareUtils.GetIpInfo();
                string ipDescription = "";
                // The delegate captures ipDescription as a variable, not a value, so it sees the
                // text assigned below even though the delegate is created first.
                var setControls = new MethodInvoker(() =>
                {
                    if (ipDescription != "")
                    {
                        ipDescription += "   \uE117";
                        llblIP.Text = ipDescription;
                        llblIP.ForeColor = Color.Firebrick;
                        // Only the last character, the one appended just above, becomes the link:
                        // for a text of length 40 the link starts at index 39 with length 1.
                        llblIP.LinkArea = new LinkArea(ipDescription.Length - 1, 1);
                        llblIP.Visible = true;
                    }
                    else
                    {
                        llblIP.Visible = false;
                    }
                });

                if (ip.Successful)
                {
                    ipDescription = $"IP: {ip.Ip} ({ip.City}, {ip.Country})";
                }

                // Invoke blocks until the label has been updated when this runs off the UI thread.
                if (llblIP.InvokeRequired)
                {
                    llblIP.Invoke(setControls);
                    return;
                }
                setControls();
                
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(GetIpInfo));
            }
        }

        /// <summary>
        /// Switches based on which panel is visible; from an OTP setup view both panels are hidden,
        /// so this returns to login.
        /// </summary>
        private async void btnSwitchPanel_Click(object? sender, EventArgs e)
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
                try
                {
                    await _logger.Error(ex, nameof(btnSwitchPanel_Click));
                }
                catch (Exception)
                {

                }
            }
        }

        private void SwitchToPanel(PanelType panelType)
        {
            // Every switch hides the message label, whatever branch runs.
            lblError.Visible = false;
            // The Login and SignUp branches act only when the target panel is hidden, so repeated
            // calls do not reset text or focus.
            if (panelType == PanelType.Login && !pnlLogin.Visible)
            {
                // Carries the email typed in the other panel across, so the user does not retype
                // it.
                if (_currentlySelectedPanelType == PanelType.SignUp)
                {
                    ucTextLoginEmail.Text = ucTextSignUpEmail.Text;
                }
                pnlMain.Visible = true;
                pnlMain.Dock = DockStyle.Fill;
                pnlLogin.Dock = DockStyle.Fill;
                pnlLogin.Visible = true;
                pnlLogin.BringToFront();
                pnlSignUp.Visible = false;

                // Leaving for login or sign-up disposes any OTP setup control that is showing.
                _ucSetupYubikey?.Dispose();
                _ucSetupGA?.Dispose();
                btnSubmit.Text = "Log In";
                btnSwitchPanel.Text = "Register";
                // Focus goes to the first field still needing input: email when it is blank,
                // otherwise the OTP.
                if (string.IsNullOrEmpty(ucTextLoginEmail.Text))
                {
                    ActiveControl = ucTextLoginEmail;
                }
                else
                {
                    ActiveControl = ucTextOTP;
                }
            }
            else if (panelType == PanelType.SignUp && !pnlSignUp.Visible)
            {
                if (_currentlySelectedPanelType == PanelType.Login)
                {
                    ucTextSignUpEmail.Text = ucTextLoginEmail.Text;
                }
                pnlMain.Visible = true;
                pnlMain.Dock = DockStyle.Fill;
                pnlSignUp.Dock = DockStyle.Fill;
                pnlSignUp.Visible = true;
                pnlSignUp.BringToFront();
                pnlLogin.Visible = false;

                _ucSetupYubikey?.Dispose();
                _ucSetupGA?.Dispose();
                btnSubmit.Text = "Register";
                btnSwitchPanel.Text = "Back to Login";
                if (string.IsNullOrEmpty(ucTextLoginEmail.Text))
                {
                    ActiveControl = ucTextSignUpEmail;
                }
                else
                {
                    ActiveControl = ucTextName;
                }   
            }
            else if (panelType == PanelType.YB)
            {
                // Requires that SetupOTP has just created and parented _ucSetupYubikey; this
                // branch dereferences it directly.
                _ucSetupYubikey.Dock = DockStyle.Fill;
                _ucSetupYubikey.Visible = true;
                _ucSetupYubikey.BringToFront();
                pnlLogin.Visible = false;
                pnlSignUp.Visible = false;
                _ucSetupGA?.Dispose();
                btnSubmit.Text = "Confirm Yubikey";
                btnSwitchPanel.Text = "Back to Login";
                ActiveControl = _ucSetupYubikey;
            }
            else if (panelType == PanelType.GA)
            {
                // Requires that SetupOTP has just created and parented _ucSetupGA.
                _ucSetupGA.Dock = DockStyle.Fill;
                _ucSetupGA.Visible = true;
                _ucSetupGA.BringToFront();
                pnlLogin.Visible = false;
                pnlSignUp.Visible = false;
                _ucSetupYubikey?.Dispose();
                btnSubmit.Text = "Confirm GA";
                btnSwitchPanel.Text = "Back to Login";
                ActiveControl = _ucSetupGA;
            }
            // Recorded even when a guarded branch above did nothing.
            _currentlySelectedPanelType = panelType;
        }

        bool IsValidEmail(string email)
        {
            try
            {
                MailAddress mailAddress = new MailAddress(email);
                return mailAddress.Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Validates the sign-up fields, checks with the server that the email is free and that any
        /// affiliate code exists, emails a verification code, and creates the account only if the
        /// verification dialog returns OK.
        /// </summary>
        private async Task Submit_SignUp()
        {
            string name = ucTextName.Text;
            string surname = ucTextSurname.Text;
            string email = ucTextSignUpEmail.Text;
            string affiliateCode = ucTextAffiliateCode.Text;

            // Checks run in order: email first, then name and surname; each failure marks the
            // field, focuses it and stops.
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

            // A null reply is treated below as "already registered", so sign-up cannot continue
            // without a clear answer from the server.
            UserExists? userExists = null;
            _busyControl.Show();

            try
            {
                userExists = await _swWebService.UserExists(email);
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(Submit_SignUp));
                swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                _busyControl.Close();
                return;
            }

            try
            {
                // The email is copied into the login field, so switching to login needs no
                // retyping.
                if (userExists == null || userExists.Exists)
                {
                    ucTextLoginEmail.Text = email;
                    ActiveControl = ucTextSignUpEmail;
                    ucTextSignUpEmail.IsError = true;
                    ShowMessage("This email address is already registered", true);
                    _busyControl.Close();
                    return;
                }
                else
                {
                    // The affiliate code is optional; it is checked with the server only when one
                    // was entered.
                    if (!string.IsNullOrEmpty(affiliateCode))
                    {
                        if (!await _swWebService.CheckAffiliateCodeStatus(affiliateCode))
                        {
                            ActiveControl = ucTextAffiliateCode;
                            ucTextAffiliateCode.IsError = true;
                            ShowMessage("The affiliate code does not exist", true);
                            _busyControl.Close();
                            return;
                        }
                    }
                }

                // The code and its expiry are generated locally, the code is emailed, and the same
                // pair goes to frmVerifyCode.
                var mailVerificationData = GetMailVerificationData();
                string verificationCode = mailVerificationData.Item1;
                DateTime validUntilTime = mailVerificationData.Item2;
                await SendVerificationEmail(email, name, verificationCode);

                using (frmVerifyCode form = new frmVerifyCode(email, name, verificationCode, validUntilTime, this))
                {
                    var dialogResult = form.ShowDialog(this);
                    if (dialogResult == DialogResult.OK)
                    {
                        // The account is created only after the verification dialog returns OK;
                        // the server may return null on failure.
                        SandwichUser? user = await _swWebService.CreateNewUser(email, name, surname, affiliateCode);
                        if (user == null)
                        {
                            swMessageBox.Show("Error creating account. Please contact support", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            swMessageBox.Show("Your account has been created and approved. Please setup your OTP to login.", "Email address verified", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            // A new account has no OTP yet, so the user goes back to login to set
                            // one up from the menu.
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
        /// GetInt32's upper bound is exclusive, so the code lies in 111111–999998 and always has
        /// six digits; it expires five minutes after the local time of the call.
        /// </summary>
        public Tuple<string, DateTime> GetMailVerificationData() 
        {
            int verificationCode = RandomNumberGenerator.GetInt32(111111, 999999);
            DateTime dateTime = DateTime.Now.AddMinutes(5);
            return new Tuple<string, DateTime>(
                verificationCode.ToString(),
                dateTime);
        }

        public async Task SendVerificationEmail(string emailAddress, string userName, string verificationCode)
        {
            await _emailService.SendVerificationEmail(emailAddress, userName, verificationCode);
        }

        /// <summary>
        /// Validates the email and OTP, calls the login service, authorizes this PC, enforces the
        /// required terms of service, then stores the user, saves the email and closes the dialog
        /// with OK. Any early return still passes through finally, which releases the overlay.
        /// </summary>
        private async Task Submit_LogIn()
        {
            try
            {
                string email = ucTextLoginEmail.Text;
                string oTP = ucTextOTP.Text;
                // The email is checked before the OTP; an empty OTP fails here without contacting
                // the server.
                if (!IsValidEmail(email))
                {
                    ucTextLoginEmail.IsError = true;
                    ShowMessage("Please enter a valid email address", true);
                    return;
                }
                else if (string.IsNullOrEmpty(oTP))
                {
                    ucTextOTP.IsError = true;
                    ShowMessage("OTP Required", true);
                    InvokeFocusControl(ucTextOTP, true);
                    return;
                }

                LoginResponse user = null;
                // Keeps the overlay up through the UI refreshes the background timer triggers
                // while login runs.
                _waitingForLongRunningOperation = true;
                _busyControl.Show();
                
                try
                {
                    var loginResult = await _swWebService.LogInUser(email, oTP);
                    user = loginResult;
                }
                catch (Exception _)
                {
                    swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if (user == null)
                {
                    swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                else if (!user.Success)
                {
                    // The server's message is shown as sent; only Email and OTP errors also mark
                    // and focus a field.
                    ShowMessage(user.ResponseMessage, true);

                    switch (user.Error)
                    {
                        case AuthenticationError.Email:
                            ucTextLoginEmail.IsError = true;
                            InvokeFocusControl(ucTextLoginEmail, true);
                            break;
                        case AuthenticationError.OTP:
                            ucTextOTP.IsError = true;
                            InvokeFocusControl(ucTextOTP, true);
                            break;
                    }
                    return;
                }

                await _logger.Debug("PC Auth - Start");
                // Returns the authorized ComputerId, or -1 when the device is not authorized, the
                // user cancelled, or a step failed.
                int authPc = await IsPCAuthorizedAsync(user);
                if (authPc == -1)
                {
                    ucTextOTP.Text = "";
                    ActiveControl = ucTextOTP;
                    // A cancellation or a blocked device has already been explained, so no
                    // connection error is added.
                    if (_deviceAuthorizationCancelled)
                    {
                        return;
                    }
                    swMessageBox.Show("Problem determining PC authorization. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                await _logger.Debug("PC Auth - End");

                // Asks whether the user accepted the terms required for this app id and installed
                // version.
                var termsOfServiceRes = await GetRelevantTermsOfServiceInfo();

                if (!termsOfServiceRes.IsRequiredVersionMet)
                {
                    // The heading depends on whether the user has signed any earlier agreement.
                    string verText = "End User Services Agreement";
                    bool provider = false;
                    if (termsOfServiceRes.LatestSigned != null)
                    {
                        verText = "Updated End User Services Agreement";
                        // The second argument to frmTermsOfService is true only when the latest
                        // signed agreement's version number is below 4; a first-time signer gets
                        // false.
                        provider = (termsOfServiceRes.LatestSigned.TermsOfServiceVersion.Version) < 4;
                    }
                    
                    using (PortfolioManager.Forms.HelperForms.frmTermsOfService frm = new PortfolioManager.Forms.HelperForms.frmTermsOfService(verText, provider))
                    {
                        var tsResult = frm.ShowDialog();
                        if (tsResult != DialogResult.OK)
                        {
                            ucTextOTP.Text = "";
                            return;
                        }
                        else
                        {
                            // The acceptance is recorded on the server; a false reply aborts the
                            // login and clears the OTP, so a fresh code is needed.
                            bool ackTerms = await _swWebService.AcknowledgeTermsOfService(termsOfServiceRes.RequiredVersion.Id);

                            if (!ackTerms)
                            {
                                await _logger.Error("Failed to acknowledge required terms of service", nameof(Submit_LogIn));
                                ucTextOTP.Text = "";
                                return;
                            }
                        }
                    }
                }

                // The authorized device id travels with the user object stored below.
                user.User.SingedInDeviceId = authPc;
                SignedInUser = user.User;

                _credentialsManager.SetSignedInUser(user.User);
                
                UserSettings.Instance.LastLoggedInUserEmail = user.User.Email;
                UserSettings.Instance.Save();
                
                // Setting DialogResult on a modally shown form closes it once this handler
                // returns, and the caller reads SignedInUser.
                DialogResult = DialogResult.OK;

                // Unsubscribes, so a connectivity change after login does not re-run the startup
                // checks on a closing form.
                _onlineMonitor.SubscribeToOnlineStatusChanged(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, Instance_OnlineStatusChanged);
                // Only a first login requests a session ID. It runs in the background, is stored
                // on SignedInUser when it arrives, and its failures are only logged.
                if (!_isReAuthentication)
                {
                    Task.Run(async () =>
                    {
                        try
                        {
                            SignedInUser.SessionId = await CreateSessionId(user.User, _signedInComputer.ComputerId);
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                await _logger.Error("Log login info failed. " + ex.Message, nameof(Submit_LogIn));
                            }
                            catch(Exception _)
                            {

                            }
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(Submit_LogIn));
            }
            finally
            {
                _waitingForLongRunningOperation = false;
                _busyControl.Close();
            }
        }

        /// <summary>
        /// Invoke runs the focus synchronously on the UI thread; all text is selected only when the
        /// control is a TextBox and selectText is true.
        /// </summary>
        private void InvokeFocusControl(Control control, bool selectText = true)
        {
            Invoke(async () =>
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
                    try
                    {
                        await _logger.Error_UI(ex, nameof(InvokeFocusControl));
                    }
                    catch (Exception _)
                    {

                    }
                }


            });

        }

        /// <summary>
        /// Matches or registers this PC against the user's devices, prompts for a name or for
        /// authorization when needed, and returns the ComputerId, or -1 when not usable.
        /// </summary>
        private async Task<int> IsPCAuthorizedAsync(LoginResponse user)
        {
            _deviceAuthorizationCancelled = false;

            try
            {
                await _logger.Debug("Starting auth async tasks");
                // Reads the current values of the hardware properties the server named in the
                // login response.
                List<HardwarePropertyValue> currentComputerPropVals = await HardwareUtils.GetCurrentPCPropertyValues(user.HardwareProperties);
                await _logger.Debug("finished auth async tasks");
                // A user with no devices gets this PC registered as "DefaultPC" without a prompt.
                if (user.Computers.Count == 0)
                {
                    _signedInComputer = await _swWebService.AddComputer(user.User.Email, "DefaultPC", currentComputerPropVals);
                }
                else
                {
                    await _logger.Debug("Running comparisons start");
                    // Otherwise the closest registered PC is chosen by hardware values; null means
                    // none matched.
                    _signedInComputer = await HardwareUtils.FindClosestMatchingPC(_swWebService, user.Computers, user.HardwareProperties, currentComputerPropVals);
                    await _logger.Debug("Running comparisons end");
                    if (_signedInComputer == null)
                    {
                        // The suggested name counts the devices already registered: with 2 it is
                        // "My PC 2".
                        string computerName = $"My PC {user.Computers.Count}";

                        using (frmInputBox frm = new frmInputBox())
                        {
                            frm.TextBoxIcon = "🖥️";
                            frm.Title = "Authorize new device";
                            frm.PlaceHolderText = "Enter a name for this device";
                            frm.Value = computerName;
                            var result = frm.ShowDialog();
                            if (result == DialogResult.OK)
                            {
                                computerName = frm.Value;
                            }
                            else
                            {
                                _deviceAuthorizationCancelled = true;
                                return -1;
                            }
                        }
                        await _logger.Debug("Adding new PC start");
                        _signedInComputer = await _swWebService.AddComputer(user.User.Email, computerName, currentComputerPropVals);
                        if (_signedInComputer == null)
                        {
                            return -1;
                        }
                        await _logger.Debug("Adding new PC end");
                    }

                    // An unauthorized device opens the authorization dialog; its result is not
                    // checked, and the return below reads _signedInComputer.IsAuthorized.
                    if (!_signedInComputer.IsAuthorized)
                    {
                        using (frmDeviceAuthorization frmDeviceAuthorization = new frmDeviceAuthorization(_signedInComputer, _emailService))
                        {
                            frmDeviceAuthorization.StartPosition = FormStartPosition.CenterParent;
                            frmDeviceAuthorization.ShowDialog();
                        }
                    }
                }

                // The blocked check covers every path, including a device registered just now.
                if (_signedInComputer.IsBlocked)
                {
                    swMessageBox.Show($"This device is blocked{Environment.NewLine}\nPlease contact support@vendor.example", "Device blocked");
                    _deviceAuthorizationCancelled = true;
                    return -1;
                }

                return _signedInComputer.IsAuthorized ? _signedInComputer.ComputerId : -1;
            }
            catch (Exception ex)
            {
                // Any exception gives -1 with the cancel flag false, so Submit_LogIn shows the
                // connection error.
                await _logger.Error(ex, nameof(IsPCAuthorizedAsync));
                return -1;
            }

        }

        /// <summary>
        /// The version is passed as its string form and re-parsed as a NuGetVersion for the server
        /// call.
        /// </summary>
        private async Task<CheckTermsOfServiceResponse> GetRelevantTermsOfServiceInfo() 
        {
            var result = await _swWebService.HasAcceptedRelevantTermsOfService(_sandwichAppId, NuGet.Versioning.NuGetVersion.Parse(_currentVersion.ToString()));
            return result;
        }

        /// <summary>
        /// Sends the IP and a "City, Country" location when the lookup succeeds and nulls
        /// otherwise; the version falls back to ProductVersion.
        /// </summary>
        private async Task<int> CreateSessionId(SandwichUser user, int computerId)
        {
            var ipInfo = await HardwareUtils.GetIpInfo();
            string? ip = null;
            string? location = null;
            if (ipInfo.Successful)
            {
                ip = ipInfo.Ip;
                location = ipInfo.City + ", " + ipInfo.Country;
            }
            string appVersion = _currentVersion?.ToString() ?? Application.ProductVersion;
            // Create session ID
            var sessionId = await _swWebService.CreateSessionId(_sandwichAppId, appVersion, ip, location, computerId);
            return sessionId;
        }

        /// <summary>
        /// Checks that the login email belongs to a registered user with no OTP configured yet,
        /// then creates the chosen setup control, parents it to the form and switches to its view.
        /// </summary>
        private async Task SetupOTP(OTPType otpType)
        {
            try
            {
                _busyControl.Show();
                string email = ucTextLoginEmail.Text;
                if (!IsValidEmail(email))
                {
                    ucTextLoginEmail.IsError = true;
                    ShowMessage("Email address invalid", true);
                    return;
                }

                UserExists userExists = null;
                try
                {
                    userExists = await _swWebService.UserExists(email);
                }
                catch (Exception _)
                {
                    swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _busyControl.Close();
                    return;
                }
                
                if (userExists == null || !userExists.Exists)
                {
                    ucTextLoginEmail.IsError = true;
                    ShowMessage("This email address is not registered yet", true);
                    ucTextSignUpEmail.Text = email;
                    _busyControl.Close();
                    return;
                }
                else if (userExists.AuthenticationConfigured)
                {
                    ShowMessage("Authentication already setup", true);
                    _busyControl.Close();
                    return;
                }

                switch (otpType)
                {
                    case OTPType.GA:
                        // Nulling the other setup field makes btnSubmit_Click, which tests GA
                        // before YB, go to the method just chosen.
                        _ucSetupYubikey = null;
                        _ucSetupGA = new ucSetupGA(email, true);
                        _ucSetupGA.Parent = this;
                        SwitchToPanel(PanelType.GA);
                        break;

                    case OTPType.YB:
                        _ucSetupGA = null;
                        _ucSetupYubikey = new ucSetupYubikey(true);
                        _ucSetupYubikey.Parent = this;
                        SwitchToPanel(PanelType.YB);
                        break;
                }
            }
            finally
            {
                _busyControl.Close();
            }
        }

        /// <summary>
        /// async void menu handler; failures are logged and never reach the message loop.
        /// </summary>
        private async void miSetupOTP_GA_Click(object? sender, EventArgs e)
        {
            try
            {
                await SetupOTP(OTPType.GA);
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, nameof(miSetupOTP_GA_Click));
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// async void menu handler; failures are logged and never reach the message loop.
        /// </summary>
        private async void miSetupOTP_Yubikey_Click(object? sender, EventArgs e)
        {
            try
            {
                await SetupOTP(OTPType.YB);
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, nameof(miSetupOTP_Yubikey_Click));
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Goes by what is showing: the login panel, then the sign-up panel, then whichever OTP
        /// setup field is non-null, GA first.
        /// </summary>
        private async void btnSubmit_Click(object? sender, EventArgs e)
        {
            try
            {
                lblError.Visible = false;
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
                try
                {
                    await _logger.Error(ex, nameof(btnSubmit_Click));
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Checks again that the user exists and has no OTP configured, and returns silently
        /// otherwise. It then asks the setup control to confirm; on success it returns to login
        /// with a green notice.
        /// </summary>
        private async Task Submit_OTP(OTPType otpType)
        {
            try
            {
                string email = ucTextLoginEmail.Text;
                UserExists userExists = null;
                _busyControl.Show();
                _busyControl.BringToFront();
                userExists = await _swWebService.UserExists(email);
                if (userExists == null || !userExists.Exists)
                {
                    return;
                }
                else if (userExists.AuthenticationConfigured)
                {
                    return;
                }

                bool success = false;
                switch (otpType)
                {
                    case OTPType.GA:
                        if (_ucSetupGA != null)
                        {
                            if (await _ucSetupGA.SetupGA())
                            {
                                success = true;
                            }
                        }
                        break;

                    case OTPType.YB:
                        if (_ucSetupYubikey != null)
                        {
                            if (await _ucSetupYubikey.SetupYubikey(email))
                            {
                                success = true;
                            }
                        }
                        break;
                }

                if (success)
                {
                    var method = otpType == OTPType.GA ? "Google Authenticator" : "Yubikey";
                    SwitchToPanel(PanelType.Login);
                    ShowMessage("Authentication with " + method + " set up", false);
                }
            }
            catch(Exception _)
            {
                // Any exception here, including one from a setup control, is reported as a
                // connection problem.
                swMessageBox.Show("Problem communicating with our server. Please check your internet connectivity and try again.", "Connection Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                _busyControl.Close();
            }
        }

        /// <summary>
        /// Shows a support notice; async only so a failure can be awaited into the logger.
        /// </summary>
        private async void lblCantLogIn_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                swMessageBox.Show("Please send an email to support@vendor.example with your query.", "Login", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, nameof(lblCantLogIn_LinkClicked));
                }
                catch (Exception)
                {

                }
            }   
        }

        /// <summary>
        /// Errors show in red, other messages in dark green.
        /// </summary>
        private void ShowMessage(string message, bool isError)
        {
            Color color = isError ? Color.Firebrick : Color.DarkGreen;
            ShowMessage(message, color);
        }

        /// <summary>
        /// Every notice on the form goes through this single label.
        /// </summary>
        private void ShowMessage(string message, Color color)
        {
            lblError.ForeColor = color;
            lblError.Visible = true;
            lblError.Text = message;
        }

        /// <summary>
        /// Stops the timer and unsubscribes from the online monitor before disposing components;
        /// base.Dispose is moved onto the UI thread when called from elsewhere.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DisposeTimer();
            _onlineMonitor.SubscribeToOnlineStatusChanged(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, Instance_OnlineStatusChanged);
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (InvokeRequired)
            {
                Invoke(() => base.Dispose(disposing));
                return;
            }
            
            base.Dispose(disposing);

        }

        /// <summary>
        /// Opens the Windows region info form modally; failures are logged.
        /// </summary>
        private async void lblDecimalSeparator_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                using (frmWindowsRegionInfo frm = new frmWindowsRegionInfo())
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, nameof(lblDecimalSeparator_LinkClicked));
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. It retries the version check until it succeeds,
        /// re-measures the clock on every tick, and re-checks font scaling.
        /// </summary>
        private async void StartupCheckTimer_Tick(object? state)
        {
            try
            {
                // Does nothing once the form is disposing or disposed.
                if (this?.Disposing != false || this.IsDisposed)
                {
                    return;
                }

                if (!_minimumVersionCheckHasRun)
                {
                    await RunMinimumVersionCheck();
                }
                // The clock is measured on every tick even when it was already in sync, so drift
                // that starts later still hides the inputs.
                await GetTimeInformation();

                CheckScalingAndWindowsFontSizeIssues();
            }
            catch(Exception ex)
            {
                try
                {
                    await _logger.Error("Get Time Information at login failed. " + ex.Message, nameof(StartupCheckTimer_Tick));
                }
                catch (Exception)
                {

                }
            }
            finally
            {
                // Re-arms one more shot 5 s after this tick finishes; after DisposeTimer the field
                // is null and nothing is re-armed.
                _startupCheckTimer?.Change(5000, Timeout.Infinite);
            }

        }

        /// <summary>
        /// Compares the default font of a fresh Form, which follows the system text size, with this
        /// form's 8pt font. The issue is flagged above 9pt: 8.25 gives no flag, 9.75 does.
        /// </summary>
        private void CheckScalingAndWindowsFontSizeIssues()
        {
            float size = 0;
            using (Form frm = new Form())
            {
                size = frm.Font.SizeInPoints;
            }

            _scalingOrFontsizeIssues = size > this.Font.SizeInPoints + 1;

            if (InvokeRequired)
            {
                Invoke(new Action(SetFormUIState));
                return;    
            }
            SetFormUIState();
        }

        /// <summary>
        /// The clock counts as in sync when the absolute difference is below the helper's
        /// tolerance: with 2000 ms, -1500 passes and 2500 fails.
        /// </summary>
        private async Task GetTimeInformation()
        {
            _milliSecondsDiff = await _timeHelper.GetMilliSecondsDifferenceBetweenSWOracleAndPC();
            _oracleTimeAcceptable = Math.Abs(_milliSecondsDiff) < _timeHelper.AcceptibleTimeDifferenceMilliseconds;
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(SetFormUIState));
                return;
            }

            SetFormUIState();
        }

        /// <summary>
        /// Returns when the label is already disposed; otherwise the update is marshalled,
        /// blocking, onto the label's thread.
        /// </summary>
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
                llblTime.Invoke(new Action(() =>
                {
                    SetTimeLabelTextOnCorrectThread(text, setLink);
                }));
            }
            else
            {
                SetTimeLabelTextOnCorrectThread(text, setLink);
            }
        }
        /// <summary>
        /// With setLink, the link covers 4 characters starting 13 from the end, which is "here" in
        /// "...Please click here to sync."; without it, the text turns grey and has no link.
        /// </summary>
        private void SetTimeLabelTextOnCorrectThread(string text, bool setLink)
        {
            llblTime.Text = text;
            if (setLink)
            {
                llblTime.ForeColor = Color.Firebrick;
                llblTime.LinkArea = new LinkArea(text.Length - 13, 4);
            }
            else
            {
                llblTime.ForeColor = Color.FromArgb(64, 64, 64);
                llblTime.LinkArea = new LinkArea(0, 0);
            }
            llblTime.Visible = true;
        }

        /// <summary>
        /// Tries to shift the PC clock by the stored difference, then re-measures so the label and
        /// inputs reflect the result.
        /// </summary>
        private async void llblTime_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                llblTime.LinkVisited = true;

                // When the clock cannot be changed, the user may open the Windows date and time
                // settings through the ms-settings URI.
                if (!TimeHelper.SetPCDateTimeUsingDiff(_milliSecondsDiff))
                {
                    if (swMessageBox.Show("Sandwich could not adjust your System time automatically.\r\n\r\nYou need to run Sandwich as Administrator (Right Click -> 'Run as Administrator') for it to adjust your System time automatically.\r\n\r\nWould you like to manually adjust the time using Windows Settings?", "Adjust Time", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                    {
                        Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = "ms-settings:dateandtime" });
                    }
                }
                await GetTimeInformation();
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, nameof(llblTime_LinkClicked));
                }
                catch (Exception)
                {

                }
            }
            
        }

        /// <summary>
        /// The field is nulled so the tick's ?.Change call is skipped after disposal.
        /// </summary>
        private void DisposeTimer()
        {
            if (_startupCheckTimer != null)
            {
                _startupCheckTimer.Dispose();
                _startupCheckTimer = null;
            }
        }

        /// <summary>
        /// Opens the terms form modally with its single-argument constructor; nothing is
        /// acknowledged to the server here.
        /// </summary>
        private async void lblTermsOfService_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                using (PortfolioManager.Forms.HelperForms.frmTermsOfService frm = new PortfolioManager.Forms.HelperForms.frmTermsOfService(true))
                {
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error(ex, nameof(lblTermsOfService_LinkClicked));
                }
                catch (Exception)
                {

                }
            }
            
        }

        /// <summary>
        /// Shows or hides every input, button and setup control; the inputs are rebuilt only on the
        /// change from hidden to shown.
        /// </summary>
        private void HideLoginOptions(bool hide)
        {
            // Recorded before marshalling, so SetFormUIState sees the new value at once.
            _loginOptionsHidden = hide;
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(()=>
                {
                    HideLoginOptions(hide);
                }));
                return;
            }


            // Hiding covers both panels, the button row and any OTP setup control.
            if (hide)
            {
                pnlLogin.Visible = false;
                pnlSignUp.Visible = false;
                pnlButtons.Visible = false;
                if (_ucSetupGA != null)
                {
                    _ucSetupGA.Visible = false;
                }
                if(_ucSetupYubikey != null)
                {
                    _ucSetupYubikey.Visible = false;
                }
            }
            else if (_lastLoginOptionsHidden)
            {
                // Runs only on the change from hidden to shown: re-enables inputs, shows the
                // buttons, replays the last view and re-applies the re-authentication notice.
                ClearErrorAndEnable();
                pnlButtons.Visible = true;
                SwitchToPanel(_currentlySelectedPanelType);
                if (_isReAuthentication)
                {
                    ShowMessage("Session expired. Please log in again", false);
                }
                // Focuses the email when it is empty or marked as an error, otherwise the OTP.
                if (ucTextLoginEmail.Text == "" || ucTextLoginEmail.IsError)
                {
                    InvokeFocusControl(ucTextLoginEmail);
                }
                else
                {
                    InvokeFocusControl(ucTextOTP);
                }
            }
            _lastLoginOptionsHidden = hide;

        }

        /// <summary>
        /// Returns false when no current version is known. When the server minimum is newer, it
        /// returns true only if the update dialog returns OK; otherwise it returns true.
        /// </summary>
        private async Task<bool> MeetsMinimumVersion()
        {
            var _logger = this._logger;
            if (_currentVersion == null)
            {
                if (_logger != null)
                {
                    await _logger.Error("Could not get current version from Squirrel or Application.ProductVersion.", nameof(MeetsMinimumVersion));
                }
                return false;
            }

            // RC builds read a separate configuration key for their minimum.
            var versionName = "MinimumVersion";
            if (BuildConfigStatics.IsRC)
            {
                versionName = "MinimumVersion-rc";
            }
            var minVersion = new SemanticVersion(await _swWebService.GetConfigValue(versionName));
            // For example, a minimum of 2.3.0 against an installed 2.2.5 opens the update form; an
            // equal or newer installed version returns true at once.
            if (minVersion > _currentVersion)
            {
                bool updateResult = false;
                using (frmCheckForUpdates frm = new frmCheckForUpdates(null, true))
                {
                    updateResult = frm.ShowDialog() == DialogResult.OK;
                }
                return updateResult;
            }
            return true;
        }

        /// <summary>
        /// Shows the error in red, disables both panels and both buttons, and brings the label to
        /// the front; it re-invokes itself on the UI thread when needed.
        /// </summary>
        private void ShowErrorAndDisable(string error)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(()=>
                {
                    ShowErrorAndDisable(error);
                }));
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
        /// Clears and hides the message and re-enables the inputs; in re-authentication mode the
        /// session-expired notice comes back right after the clear.
        /// </summary>
        private void ClearErrorAndEnable()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(()=>
                {
                    ClearErrorAndEnable();
                }));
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
                ShowMessage("Session expired. Please log in again", false);
            }
        }

        /// <summary>
        /// Removes the link and shows a progress text while the IP lookup runs again.
        /// </summary>
        private async void swLLIP_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                llblIP.LinkArea = new LinkArea(0, 0);
                llblIP.Text = "Refreshing IP info...";
                await GetIpInfo();
            }
            catch(Exception ex)
            {
                try
                {
                    await _logger.Error_UI(ex, nameof(swLLIP_LinkClicked));
                }
                catch (Exception)
                {

                }
            }
            
        }

        /// <summary>
        /// In RC builds only, a right-click with Shift and Alt held marks the minimum version as
        /// met and refreshes the UI; the cast failing on non-mouse events is ignored.
        /// </summary>
        private void lblError_Click(object sender, EventArgs e)
        {
            if (BuildConfigStatics.IsRC)
            {
                try
                {
                    bool rightButton = ((MouseEventArgs)e).Button == MouseButtons.Right;
                    bool shiftPressed = (ModifierKeys & Keys.Shift) == Keys.Shift;
                    bool altPressed = (ModifierKeys & Keys.Alt) == Keys.Alt;

                    if (rightButton && shiftPressed && altPressed)
                    {
                        // skip version check
                        _minimumVersionIsMet = true;
                        SetFormUIState();
                    }
                }
                catch (Exception _)
                {

                }
            }
        }

        /// <summary>
        /// Builds the warning text and passes one action that opens a Windows text-size help page
        /// through shell execute; swMessageBox gets that action along with the message containing
        /// "[here]".
        /// </summary>
        private void lblScaleIssue_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            string message = "";
            message += "It appears that your system's font size exceeds 100%.";
            message += "\r\n\r\n";
            message += "This may impact the display and functionality of Sandwich, an information-dense product optimized for 100% scaling and font size.";
            message += "\r\n\r\n";
            message += "For the best experience, consider adjusting to optimal settings.";
            message += "\r\n";
            message += "Click [here] for guidance";

            Action hyperlinkClickAction = () =>
            {
                Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = "https://support.microsoft.com/en-us/windows/change-the-size-of-text-in-windows-1d5830c3-eee3-8eaa-836b-abcc37d99b9a" });
            };

            swMessageBox.Show(message, new Action[] { hyperlinkClickAction }, "System Scaling and Fontsize", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        

        /// <summary>
        /// Opens the page about RC clients in the default browser through shell execute.
        /// </summary>
        private void lblRCWarning_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = "https://www.vendor.example/faqs/what-does-using-an-rc-client-mean" });
        }

        /// <summary>
        /// Opens the download page in the default browser; failures are logged.
        /// </summary>
        private async void llblSunset_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = "https://www.vendor.example/downloads-v2" });
            }
            catch (Exception ex)
            {
                try
                {
                    await _logger.Error_UI(ex, nameof(llblSunset_LinkClicked));
                }
                catch (Exception)
                {

                }
            }
        }
    }

}
