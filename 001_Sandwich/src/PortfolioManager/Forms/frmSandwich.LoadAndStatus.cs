/*
 * Backs part of the main trading window: a combined health light built from the status menu items
 * of every monitor that is not muted, shortcut hints on the menu, a close confirmation, and a
 * panel of banner pop-ups for payments due, IP bans and rate limits. Rate-limit handlers stamp
 * each exchange into _ratesLow or _ratesExceeded with DateTime.Now, and RatesTimer_Tick prunes
 * stale stamps and removes a banner once its dictionary empties, so both sides must use the same
 * clock. frmSandwich_Load runs the startup sequence: window placement, dock layout, event wiring,
 * then background checks and startup banners. Banners live in pnlPopUp and are found again for
 * removal by their PopUpType.
 */
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using SkiaSharp;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Nannies;
using MITEVEX.Engine.Services;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.Interfaces.Automations;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService;
using MITEVEX.WebService.Models;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Net.Http;
using System.Net.Http.Json;
using System.Reflection;
using System.Security.Policy;
using System.Text.Json;
using System.Web;
using WeifenLuo.WinFormsUI.Docking;
using Sandwich.PortfolioManager.Forms.HelperForms;
using static Sandwich.CustomControls.swStatusLightToolStripMenuItem;
using static Sandwich.Theming.ThemeCMS;
using static Sandwich.ServiceProviders.WinFormsServiceProvider;
using static MITEVEX.Models.Interfaces.Algos.Execution.ISessionAlgo;
using static System.Windows.Forms.AxHost;
using static System.Windows.Forms.LinkLabel;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : Form, IEngineRequiredUserInterface
    {

        /// <summary>
        /// Rebuilds the aggregate light from scratch on each call. Only items whose monitor is not
        /// muted take part, so muting a monitor drops its item from both the colour and the text
        /// list.
        /// </summary>
        private void PopulateOverallHealth()
        {
            List<swStatusLightToolStripMenuItem> items = new List<swStatusLightToolStripMenuItem>();
            if (!WinFormsServiceProvider.RateLimitNanny.IsMuted())
            {
                items.Add(miTMRateLimits);
            }
            if (!WinFormsServiceProvider.BuffersNanny.IsMuted())
            {
                items.Add(miTMBuffers);
            }
            if (!WinFormsServiceProvider.SystemStatusNanny.IsMuted())
            {
                items.Add(miTMSystem);
            }
            if (!WinFormsServiceProvider.TimeSyncNanny.IsMuted())
            {
                items.Add(miTMTimeSync);
            }
            if (!WinFormsServiceProvider.InternetHealthNanny.IsMuted())
            {
                items.Add(miTMInternet);
            }
            if (!WinFormsServiceProvider.SecurityNanny.IsMuted())
            {
                items.Add(miTMSecurity);
            }
            // StatusTextItems is cleared first so texts from an earlier call cannot linger after a
            // monitor recovers or is muted.
            _overallHealth.DisplayIndex = 0;
            _overallHealth.StatusTextItems.Clear();
            // Any on an empty list is false, so when every monitor is muted the light falls back
            // to Unknown.
            if (!items.Any(status => status.Status > NannyStatusLevel.Unknown))
            {
                _overallHealth.Status = NannyStatusLevel.Unknown;
                _overallHealth.DisplayIndex = 0;
            }
            else
            {
                // If any item is above Warning, only those items feed the light and text.
                // Otherwise every item above Unknown does.
                List<swStatusLightToolStripMenuItem> errorItems = items.FindAll(item => item.Status > NannyStatusLevel.Warning);
                if (errorItems.IsNullOrEmpty())
                {
                    // Status is overwritten on each pass, so it ends as the level of the last
                    // matching item in list order. For example, if the buffers and internet items
                    // both qualify, the internet item's level is kept because it was added later.
                    foreach (swStatusLightToolStripMenuItem status in items.FindAll(item => item.Status > NannyStatusLevel.Unknown))
                    {
                        // The Contains check keeps a text from appearing twice when two items
                        // share the same caption.
                        if (!_overallHealth.StatusTextItems.Contains(status.Text))
                        {
                            _overallHealth.StatusTextItems.Add(status.Text);
                        }
                        _overallHealth.Status = status.Status;
                    }
                }
                else
                {
                    foreach (swStatusLightToolStripMenuItem error in errorItems)
                    {
                        if (!_overallHealth.StatusTextItems.Contains(error.Text))
                        {
                            _overallHealth.StatusTextItems.Add(error.Text);
                        }
                        _overallHealth.Status = error.Status;
                    }
                }
            }
            // Only the repaint is marshalled. InvokeRequired is true when the caller is on a
            // thread other than the one that created the form, and Invalidate then runs through
            // Invoke.
            if (InvokeRequired)
            {
                Invoke(() =>
                {
                    miOnlineStatus.Invalidate();
                });
            }
            else
            {
                miOnlineStatus.Invalidate();
            }
        }
        /// <summary>
        /// Ignores the DTO's content and recomputes the whole light from the menu items. Any
        /// exception is logged rather than passed back to the raiser.
        /// </summary>
        private async Task HelicopterMom_StatusChanged(StatusChangedDTO<HelicopterMomStatus> dto)
        {
            try
            {
                PopulateOverallHealth();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Error(ex);
            }
        }
        /// <summary>
        /// Only sets the shortcut text shown beside each menu item. It does not register the key
        /// itself.
        /// </summary>
        private void SetHotKeys()
        {
            Dictionary<Keys, HotKey> allHotkeys = Statics.AppWideHotkeys;

            Action<HotKey, ToolStripMenuItem> updateMIWithHotkeyString = (hotKey, mi) =>
            {
                // Reverse lookup of the key mapped to the hotkey. If no entry matches,
                // FirstOrDefault yields a default pair whose Key is Keys.None, so the text reads
                // "Ctrl+None". If Keys.K maps to HotKey.Keys, miManageKeys shows "Ctrl+K".
                Keys key = allHotkeys.FirstOrDefault(x => x.Value == hotKey).Key;
                string displayString = "Ctrl+" + key.ToString();
                mi.ShortcutKeyDisplayString = displayString;
            };

            updateMIWithHotkeyString.Invoke(HotKey.Keys, miManageKeys);
            updateMIWithHotkeyString.Invoke(HotKey.PortfolioDashboard, miPortfolioDashboard);
            updateMIWithHotkeyString.Invoke(HotKey.Exposures, miExposures);
            updateMIWithHotkeyString.Invoke(HotKey.Balances, miBalances);
            updateMIWithHotkeyString.Invoke(HotKey.Positions, miPositions);
            updateMIWithHotkeyString.Invoke(HotKey.Orders, miOrders);
            updateMIWithHotkeyString.Invoke(HotKey.DMA, miDMA);
            updateMIWithHotkeyString.Invoke(HotKey.DOM, miDOMTrader);
            updateMIWithHotkeyString.Invoke(HotKey.CLI, miCli);
            updateMIWithHotkeyString.Invoke(HotKey.AlgoManager, miAlgos);
            updateMIWithHotkeyString.Invoke(HotKey.AutomationStation, miAutomations);
            updateMIWithHotkeyString.Invoke(HotKey.Watchlist, miWatchList);
        }

        /// <summary>
        /// Returns true straight away when nothing is running. Otherwise it asks the user with a
        /// modal Yes/No box. It contains no await, so it completes synchronously on the caller's
        /// thread.
        /// </summary>
        public static async Task<bool> ContinueToCloseApplication()
        {
            // Counts only algos whose state is Running, and only automation workers that report
            // active monitoring.
            var algoCount = WinFormsServiceProvider.ExecutionAlgoManager.GetSessionAlgos().Where(x => x.GetAlgoInfo().State == AlgorithmState.Running).Count();
            var autosCount = WinFormsServiceProvider.AutomationManager.AutomationsWorkers.Where(x => x.IsActivelyMonitoring()).Count();

            string message = "";
            bool isMessage = false;

            // The algo line is assigned with = and the automation line is appended with +=, so
            // with 2 algos and 0 automations the box shows only the algo line plus the closing
            // question.
            if (algoCount > 0)
            {
                message = $"There are {algoCount} algos still running." + Environment.NewLine + Environment.NewLine;
                isMessage = true;
            }

            if (autosCount > 0)
            {
                message += $"There are {autosCount} automations still running." + Environment.NewLine + Environment.NewLine;
                isMessage = true;
            }

            message += "These will stop running if you close Sandwich." + Environment.NewLine + Environment.NewLine;
            message += "Are you sure you want to close Sandwich?";

            // The message is assembled before this check, but it is only shown when at least one
            // count was above zero.
            if (!isMessage)
            {
                return true;
            }

            DialogResult result = swMessageBox.Show(message, "Sandwich Closing", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            if (result == DialogResult.Yes)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reacts to a change in the amount due by rebuilding the payment banner. Failures go to
        /// the UI error log.
        /// </summary>
        private async Task Instance_MinimumAmountDueUSDChanged()
        {
            try
            {
                await UpdateMinPaymentDueBanner();
            }
            catch (Exception ex)
            {
                await Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Chooses one of three banners, or removes the banner when nothing is due. Every value is
        /// read from Cashier at call time.
        /// </summary>
        private async Task UpdateMinPaymentDueBanner()
        {
            if (Cashier.MinimumAmountDueUSD == 0)
            {
                // A zero amount removes any existing PaymentDue banner and stops here, so no
                // standing check is made.
                Sandwich.Forms.Utils.RemovePopUpNotification(PopUpType.PaymentDue, pnlPopUp);
                return;
            }

            // All billing links reuse the billing menu's click handler, so they open the same
            // account screen as the menu.
            void openBilling() => miBillingAccountToolStripMenuItem_Click(miBillingAccountToolStripMenuItem, EventArgs.Empty);

            // From the 15th of the month onward (now.Day >= 15), a due balance gets the stronger
            // warning with a deadline. Before that, it gets the informational banner.
            int dayOfMonthBillsAreDueByExcl = 15;
            // Day and month are taken in UTC, so around midnight the branch chosen can differ from
            // the user's local date.
            DateTime now = DateTime.UtcNow;
            DateTime firstOfMonth = new DateTime(now.Year, now.Month, 1);
            DateTime firstOfNextMonth = new DateTime(now.Year, now.Month, 1).AddMonths(1);

            // Defaults to true, so if the standing check throws, the failure is logged at debug
            // level and the user sees the normal banner rather than the lockout one.
            bool accountInGoodStanding = true;
            try
            {
                accountInGoodStanding = await WinFormsServiceProvider.Cashier.IsAccountInGoodStanding();
            }
            catch (Exception ex)
            {
                await WinFormsServiceProvider.Logger.Debug($"Error checking if account is in good standing: {ex.Message}");
            }

            PopUpNotification popUpNotification;
            if (!accountInGoodStanding)
            {
                // Here the deadline shown is the first of the current month, which has already
                // passed, so the days remaining is fixed at 0.
                int daysLeft = 0;
                popUpNotification = new PopUpNotification($"Your balance due as at {firstOfMonth.ToString("MMM yyyy")} is [${Cashier.MinimumAmountDueUSD}]. Please settle it on your [Billing Account]. " +
                    $"To avoid getting locked out of Sandwich, please settle by {firstOfMonth.ToString("dd-MMM")}. [({daysLeft} days remaining)]", new Action[] { openBilling, openBilling, null });
                popUpNotification.ShowCloseButton = false; // Disable the X button
                popUpNotification.BackColor = Color.FromArgb(253, 183, 87); // Set background color
                popUpNotification.Image = Properties.Resources.Warn; // Set the image to be shown on the left of the text

            }
            else if (now.Day >= dayOfMonthBillsAreDueByExcl)
            {
                // Whole days to the first of next month, with the partial day truncated. At 10:00
                // UTC on the 20th of a 31-day month the gap is 11 days 14 hours, so the banner
                // shows 11.
                int daysLeft = (firstOfNextMonth - now).Days;
                if (daysLeft < 0)
                    daysLeft = 0;
                popUpNotification = new PopUpNotification($"Your balance due as at {firstOfMonth.ToString("MMM yyyy")} is [${Cashier.MinimumAmountDueUSD}]. Please settle it on your [Billing Account]. " +
                                                          $"To avoid getting locked out of Sandwich, please settle by {firstOfNextMonth.ToString("dd-MMM")}. [({daysLeft} days remaining)]", new Action[] { openBilling, openBilling, null });
                popUpNotification.ShowCloseButton = false; // Disable the X button
                popUpNotification.BackColor = Color.FromArgb(253, 183, 87); // Set background color
                popUpNotification.Image = Properties.Resources.Warn; // Set the image to be shown on the left of the text
            }
            else
            {                                        
                // This informational banner has two bracketed segments and two actions.
                // ShowCloseButton is left at its default, unlike the two warning branches.
                popUpNotification = new PopUpNotification($"Thanks for choosing Sandwich! Your balance due as at {firstOfMonth.ToString("MMM yyyy")} is [${Cashier.MinimumAmountDueUSD}]. Please settle it on your [Billing Account]. ", new Action[] { openBilling, openBilling });
                popUpNotification.BackColor = Color.FromArgb(253, 183, 87); // Set background color
                popUpNotification.Image = Properties.Resources.Info; // Set the image to be shown on the left of the text
            }

            // Tagging the banner as PaymentDue is what lets the zero-amount path above find and
            // remove it.
            popUpNotification.PopUpType = PopUpType.PaymentDue;
            popUpNotification.LinkColour = Color.FromArgb(0, 0, 171);
            popUpNotification.TextForeColour = Color.Black;
            popUpNotification.CloseAfterLinkClick = false;

            Sandwich.Forms.Utils.CreatePopUpNotification(popUpNotification, pnlPopUp);
        }

        /// <summary>
        /// Shows a red banner naming the exchange and the UTC time the ban ends. The "[ ]" segment
        /// gets a no-op action, so clicking it does nothing.
        /// </summary>
        private async Task Instance_OnIPBanned(IPBannedDTO e)
        {
            try
            {
                Sandwich.Forms.Utils.CreatePopUpNotification(new HelperForms.PopUpNotification($"IP Banned on {e.ExchangeName} until {e.BannedUntilUTC} UTC [ ]", new Action[] { () => { } })
                {
                    PopUpType = PopUpType.RateLimitIPBanned,
                    BackColor = Color.Red,
                    TextForeColour = Color.White,
                    FontStyle = FontStyle.Bold,
                    LinkColour = Color.Blue,
                    Image = Sandwich.Properties.Resources.Warn,
                    CloseAfterLinkClick = false
                }, pnlPopUp);
            }
            catch (Exception ex)
            {
                await Logger.Error_UI(ex);
            }
        }

        /// <summary>
        /// Timer handler that expires rate-limit banners. Because it is async void, every
        /// exception, including one from logging, is caught here so none reaches the message loop.
        /// </summary>
        private async void RatesTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                Action<PopUpType, Dictionary<ExchangeName, DateTime>> removeOldItems = (popUpType, ratesDic) =>
                {
                    // Only the two rate-limit banner types are handled, and each is paired with
                    // its own timestamp dictionary below.
                    if (!(popUpType == PopUpType.RateLimitWarning || popUpType == PopUpType.RateLimitExceeded))
                    {
                        return;
                    }
                    // An already empty dictionary returns early, so a banner is removed only on
                    // the tick where its last entry expires.
                    if (ratesDic.Count == 0)
                    {
                        return;
                    }
                    //remove old items
                    foreach (ExchangeName exchange in ratesDic.Where(x => x.Value < DateTime.Now.AddSeconds(-20)).Select(x => x.Key).ToList())
                    {
                        ratesDic.Remove(exchange);
                    }

                    // The banner goes only when no exchange remains, so one still-active exchange
                    // keeps the shared banner up.
                    if (ratesDic.Count == 0)
                    {
                        Sandwich.Forms.Utils.RemovePopUpNotification(popUpType, pnlPopUp);
                    }
                };

                removeOldItems.Invoke(PopUpType.RateLimitWarning, _ratesLow);
                removeOldItems.Invoke(PopUpType.RateLimitExceeded, _ratesExceeded);
            }
            catch ( Exception ex )
            {
                try
                {
                    await Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Each event refreshes the exchange's timestamp, which keeps the warning banner alive
        /// while events keep arriving within the 20-second window the timer enforces.
        /// </summary>
        private async Task Instance_OnRateLimitsRunningLow(RateLimitSnapshotDTO e)
        {
            try
            {
                //keep track of which exchanges are low
                if (!_ratesLow.ContainsKey(e.ExchangeName))
                {
                    _ratesLow.Add(e.ExchangeName, DateTime.Now);
                }
                // Runs for both new and existing keys, so after the Add above it simply rewrites
                // the same timestamp.
                _ratesLow[e.ExchangeName] = DateTime.Now;

                // The single action is bound to the "more..." link and opens the explanation box
                // built from _ratesLow.
                Sandwich.Forms.Utils.CreatePopUpNotification(new HelperForms.PopUpNotification($"{e.ExchangeName} ->  !!RATE LIMITS Running LOW!!    See [       more...]", new Action[] { RateLimitLowExplanation })
                {
                    PopUpType = PopUpType.RateLimitWarning,
                    BackColor = Color.Orange,
                    TextForeColour = Color.Black,
                    FontStyle = FontStyle.Bold,
                    LinkColour = Color.Blue,
                    Image = Sandwich.Properties.Resources.Warn,
                    CloseAfterLinkClick = false
                }, pnlPopUp);
            }
            catch ( Exception ex )
            {
                await Logger.Error_UI(ex);
            }
        }

        private async Task Instance_OnRateLimitsExceeded(List<RateLimitSnapshotDTO> e)
        {
            try
            {
                // Only the first snapshot in the list is used. An empty list returns without
                // recording anything or showing a banner.
                RateLimitSnapshotDTO rateLimit = e.FirstOrDefault();

                if (rateLimit == null)
                {
                    return;
                }

                if (!_ratesExceeded.ContainsKey(rateLimit.ExchangeName))
                {
                    _ratesExceeded.Add(rateLimit.ExchangeName, DateTime.Now);
                }
                _ratesExceeded[rateLimit.ExchangeName] = DateTime.Now;

                // The exceeded banner reuses the low-rates explanation, whose message lists only
                // the exchanges held in _ratesLow.
                Sandwich.Forms.Utils.CreatePopUpNotification(new HelperForms.PopUpNotification($"{rateLimit.ExchangeName} ->  !!RATE LIMITS EXCEEDED!!    See [more...]", new Action[] { RateLimitLowExplanation })
                {
                    PopUpType = PopUpType.RateLimitExceeded,
                    BackColor = Color.Red,
                    TextForeColour = Color.White,
                    FontStyle = FontStyle.Bold,
                    LinkColour = Color.Blue,
                    Image = Sandwich.Properties.Resources.Warn,
                    CloseAfterLinkClick = false
                }, pnlPopUp);     
            }
            catch ( Exception ex )
            {
                await Logger.Error_UI(ex);
            }
        }
        /// <summary>
        /// Lists every exchange currently in _ratesLow. Its two bracketed lines pair in order with
        /// the two FAQ actions below.
        /// </summary>
        private void RateLimitLowExplanation()
        {
            string message = "Rates are running very low on the below exchange(s).\n\n";
            foreach(KeyValuePair<ExchangeName, DateTime> kvp in _ratesLow)
            {
                message += $"    - {kvp.Key}\n";
            }
            message += $"\nExcess rest calls are being queued to try and avoid rate limiting.\n\n";
            message += $"[What can I do to avoid being rate limited?]\n";
            message += $"[What are rate limits and why am I getting warnings about them?]";

            // Opens the URL with the shell so the default browser handles it. As an async lambda
            // it runs fire-and-forget, so errors are logged and logging failures are swallowed.
            Action<string> showFaq = async (url) => 
            { 
                try
                {
                    Process.Start(new ProcessStartInfo() { UseShellExecute = true, FileName = url});
                }
                catch ( Exception ex)
                {
                    try
                    {
                        await Logger.Error(ex, nameof(RateLimitLowExplanation));
                    }
                    catch (Exception)
                    {

                    }
                }
            };

            Action[] actions = new Action[] {
                () => showFaq(Statics.FaqRates_HowToAvoid),
                () => showFaq(Statics.FaqRates_WhatAreThey)
            };

            swMessageBox.Show(message, actions, "Rates running low", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// Enabling clears the label. Disabling writes "(under construction)" into both the
        /// shortcut text and the Tag of the algo detail grid item.
        /// </summary>
        private void EnableAlgos(bool enable)
        {
            miAlgoDetailGrid.Enabled = enable;
            string tag = enable ? "" : "(under construction)";
            miAlgoDetailGrid.ShortcutKeyDisplayString = tag;
            miAlgoDetailGrid.Tag = tag;
        }

        /// <summary>
        /// Reapplies the toolstrip theme to the main menu and repaints the form. Any error,
        /// including a logging failure, is swallowed so this async void handler cannot crash.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                ThemeCMS.ApplyToolstripTheme(menuStrip1, ThemeStyleOption.StyleOptionTwo);
                Refresh();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error_UI(ex);
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Sets the default icon, and appends "_RC" to the title only when the release-candidate
        /// flag is set.
        /// </summary>
        private void ResetIconAndTextInDebug()
        {
            this.Icon = Statics.DefaultFormIcon;
            if (BuildConfigStatics.IsRC)
                this.Text = this.Text + "_RC";
        }
        private void AddVersionNumber()
        {
            // Reads the file version of the running assembly and appends it to the current title
            // after " - v.".
            FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
            this.Text = this.Text + " - v." + versionInfo.FileVersion;
        }

        /// <summary>
        /// Sets the initial size and centres the form before any saved placement is applied.
        /// </summary>
        private void InitForm()
        {
            Width = 1500;
            Height = 950;
            CenterToScreen();

            // DockPanel Suite calls this delegate with each saved persist string to recreate the
            // matching content when a layout is loaded.
            _deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);
        }
        /// <summary>
        /// Startup order: window placement, dock layout, initial online status, event wiring,
        /// background checks, startup banners, then subscriptions. Any failure stops the remaining
        /// steps and is logged.
        /// </summary>
        private async void frmSandwich_Load(object sender, EventArgs e)
        {
            try
            {
                // Base Initialization
                pnlPopUp.Visible = false;
                // Apply user's saved window state
                if (Sandwich.Forms.UserSettings.Instance.WindowMaximised)
                {
                    // Location and Size are set around the maximise so they become the restore
                    // bounds used when the user un-maximises.
                    this.Location = Sandwich.Forms.UserSettings.Instance.WindowLocation;
                    this.WindowState = FormWindowState.Maximized;
                    this.Size = Sandwich.Forms.UserSettings.Instance.WindowSize; // This is the restored size if you unmaximize the window
                }
                else if (Sandwich.Forms.UserSettings.Instance.WindowMinimised)
                {
                    //Windows OS seems to reset a minimised window location to (X,Y) = (-31982, -31982) meaning that when Sandwich is re-opened it's not visible.
                    //The workaround is to simply maximise the Sandwich instance, then immediately change the size and location of the window to what it was before it was minimised. 
                    this.Location = Sandwich.Forms.UserSettings.Instance.WindowLocation;
                    // A window saved as minimised reopens maximised with its saved bounds, so it
                    // is not restored to an off-screen position.
                    this.WindowState = FormWindowState.Maximized;
                    this.Size = Sandwich.Forms.UserSettings.Instance.WindowSize;
                }
                else if (Sandwich.Forms.UserSettings.Instance.WindowSize != new Size(0, 0))
                {
                    // Saved normal placement is used only when a size was stored. A 0x0 size means
                    // nothing was saved and drops to the maximised default.
                    this.WindowState = FormWindowState.Normal;
                    this.Location = Sandwich.Forms.UserSettings.Instance.WindowLocation;
                    this.Size = Sandwich.Forms.UserSettings.Instance.WindowSize;

                    // its possible that portfolio screen device has been changed since last opening so forms may be outside of visible space
                    // if so make the main window maximised to ensure we can use sandwich
                    if (!IsFormFullyVisible(this))
                    {
                        // Falls back to maximised when the saved bounds are not fully on any
                        // current screen.
                        this.WindowState = FormWindowState.Maximized;
                    }
                }
                else
                {
                    this.WindowState = FormWindowState.Maximized;
                }

                // The default layout is loaded only when loading the saved configuration reports
                // failure.
                if (!await LoadFormsFromConfig())
                {
                    await LoadFormsFromDefault();
                }
                // Pushes the last known online state once at startup so the status item is correct
                // before any change event arrives.
                await Instance_OnlineStatusChanged(new OnlineMonitorEventArgs(WinFormsServiceProvider.OnlineMonitor.OnlineAtLastCheck, false));
                await AttachFormEvents();

                //release build only
                if (!BuildConfigStatics.IsDebug)
                {
                    // Fire-and-forget update check, run only in non-debug builds. Its result and
                    // any fault are not observed here.
                    Task.Run(async () => { return await CheckForUpdatesAndDisplay(); });
                }

                if (BuildConfigStatics.IsDebug)
                {
                    miDebugging.Visible = true;
                }

                // The time-sync check runs in the background with its own logging, so it neither
                // delays startup nor reaches the outer catch.
                Task.Run(async () =>
                {
                    try
                    {
                        await CheckTimeSyncPopup();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            await Logger.Error(ex, nameof(frmSandwich_Load));
                        }
                        catch (Exception)
                        {
                            //eat buffer exceptions
                        }
                    }
                });

                //create a banner if Sandwich was not shut down safely last time
                if (!Sandwich.Forms.UserSettings.Instance.SafeShutDown)
                {
                    // The flag still holds the previous session's value at this point. False means
                    // that session did not record a safe shutdown.
                    await CreateAndDisplayUnsafeShutDownPopup();
                }
                CheckAndCreateDecimalPopUp();

                // Set the flag to false and save the value to our file
                Sandwich.Forms.UserSettings.Instance.SafeShutDown = false;
                // The flag is written false for this session, so the next launch skips the banner
                // only if it is set true again before then.
                Sandwich.Forms.UserSettings.Instance.Save();

                //set dark or light icons based on theme
                Theming.ThemeIcons.SetColours(true);//darkmode by default

                EnableAlgos(true);

                await CheckForAlgosWithOpenOrders();

                // Automation ready-state changes are delivered through a buffer that holds all
                // items, so each change reaches the handler.
                var autoBuffer = WinFormsServiceProvider.BufferManager.CreateAllItemsBuffer<AutomationWorkerReadyStateChangedParams>(AutomationManager_AutomationReadyStateChangedBufferAction, "frmSandwich|AutomationReadyStateChanged");
                WinFormsServiceProvider.AutomationManager.SubscribeToAutomationReadyStateChanged(autoBuffer);

                UpdateSunsetPopup();
            }
            catch (Exception ex)
            {
                try
                {
                    await Logger.Error(ex, nameof(frmSandwich_Load));
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Prompts only if some cached historical algo may have unfilled orders, is not archived
        /// and had not completed. The &amp;&amp; short-circuit means the box appears only in that
        /// case.
        /// </summary>
        private async Task CheckForAlgosWithOpenOrders()
        {
            if((await WinFormsServiceProvider.ExecutionAlgoManager.GetCachedHistoricalAlgos()).Any(x => x.MayHaveUnfilledOrders && !x.IsArchived && !x.Info.HadCompleted) &&
                swMessageBox.Show("It appears as though Sandwich closed while there was an algo running that had unfilled orders." + Environment.NewLine +
                    "Would you like to go to the Algo Manager to view/close any unwanted orders?", "Algo with open orders",MessageBoxButtons.YesNo,MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                await ShowAlgoManager(null);
            }
        }

        /// <summary>
        /// Acts only on floating dock content. Docked content and non-DockContent senders return
        /// early, so SetDockContentIconStatus also runs only for floating windows.
        /// </summary>
        private void Dc_Shown(object sender, EventArgs e)
        {
            DockContent dc = sender as DockContent;
            if (dc == null)
            {
                return;
            }

            if (dc?.DockHandler?.FloatPane?.FloatWindow == null)
            {
                return;
            }

            // A floating window that is not fully visible on screen is docked as a document so it
            // cannot be lost off-screen.
            if (!IsFormFullyVisible(dc.DockHandler.FloatPane.FloatWindow))
            {
                dc.DockState = DockState.Document;
            }
            SetDockContentIconStatus(dc);
        }
    }
}
