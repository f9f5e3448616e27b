using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.Forms;
using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using Sandwich.Theming;
using Sandwich.CustomControls;
using System.Linq.Expressions;
using Sandwich.Properties;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Billing;
using MITEVEX.Models.DTO.System;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Pipeline = SW.Threading.Communication.Pipeline;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSandwich : Form
    {
        private async void Instance_MinimumAmountDueUSDChanged(object sender, MinimumAmountDueUSDCheckEventArgs e)
        {
            await UpdateMinPaymentDueBanner();
        }

        private void Instance_OnIPBanned(object sender, IPBannedInfo e)
        {
            try
            {
                // The blank bracketed span is paired with a no-op action so that the link and
                // action counts match.
                Utils.CreatePopUpNotification(new PopUpNotification($"IP Banned on {e.ExchangeName} until {e.BannedUntilUTC} UTC [ ]", new Action[] { () => { } })
                {
                    PopUpType = PopUpType.RateLimitIPBanned,
                    BackColor = Color.Red,
                    TextForeColour = Color.White,
                    FontStyle = FontStyle.Bold,
                    LinkColour = Color.Blue,
                    Image = Resources.Warn,
                    CloseAfterLinkClick = false,
                }, pnlPopUp);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnIPBanned");
            }
        }

        private void Instance_OnRateLimitsRunningLow(object sender, RateLimitSnapshot e)
        {
            try
            {
                // Records or refreshes the last time this exchange reported low rates. The timer
                // uses this time to expire the banner.
                if (!_ratesLow.ContainsKey(e.ExchangeName)) { _ratesLow.Add(e.ExchangeName, DateTime.Now); }
                _ratesLow[e.ExchangeName] = DateTime.Now;

                Utils.CreatePopUpNotification(new PopUpNotification($"{e.ExchangeName} ->  !!RATE LIMITS Running LOW!!    See [more...]",
                new Action[] { () => { RateLimitLowExplanation(); } })
                {
                    PopUpType = PopUpType.RateLimitWarning,
                    BackColor = Color.Orange,
                    TextForeColour = Color.Black,
                    FontStyle = FontStyle.Bold,
                    LinkColour = Color.Blue,
                    Image = Resources.Warn,
                    CloseAfterLinkClick = false,
                }, pnlPopUp);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnRateLimitsRunningLow");
            }
        }

        private void Instance_OnRateLimitsExceeded(object sender, List<RateLimitSnapshot> e)
        {
            try
            {
                // An empty list is ignored. Only the first snapshot's exchange is tracked and
                // named in the banner.
                var firstOne = e.FirstOrDefault();
                if (firstOne == null) { return; }

                if (!_ratesExceeded.ContainsKey(firstOne.ExchangeName)) { _ratesExceeded.Add(firstOne.ExchangeName, DateTime.Now); }
                _ratesExceeded[firstOne.ExchangeName] = DateTime.Now;

                Utils.CreatePopUpNotification(new PopUpNotification($"{firstOne.ExchangeName} ->  !!RATE LIMITS EXCEEDED!!    See [more...]",
                new Action[] { () => { RateLimitLowExplanation(); } })
                {
                    PopUpType = PopUpType.RateLimitExceeded,
                    BackColor = Color.Red,
                    TextForeColour = Color.White,
                    FontStyle = FontStyle.Bold,
                    LinkColour = Color.Blue,
                    Image = Resources.Warn,
                    CloseAfterLinkClick = false,
                }, pnlPopUp);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnRateLimitsExceeded");
            }
        }

        private void AttachFormEvents()
        {
            try
            {
                foreach (DockContent dc in dockPanel1.Contents)
                {
                    dc.Shown += Dc_Shown;

                    // Only trade windows report instrument changes to this form.
                    if (dc?.DockHandler?.Form is frmSWTradeDMA tradeFrm)
                    {
                        tradeFrm.SelectedInstrumentChanged += FrmSandwich_SelectedInstrumentChanged;
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(AttachFormEvents));
            }
        }

        private bool LoadFormsFromConfig()
        {
            try
            {
                // A missing or whitespace layout returns false without touching the panel.
                if (!string.IsNullOrWhiteSpace(ApplicationLayoutManager.Instance.WorkingApplicationLayout?.PanelDockConfig))
                {
                    MemoryStream memoryStream = new MemoryStream(Encoding.UTF8.GetBytes(ApplicationLayoutManager.Instance.WorkingApplicationLayout.PanelDockConfig));
                    dockPanel1.LoadFromXml(memoryStream, _deserializeDockContent);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(LoadFormsFromConfig));

                // On a failed load the panel may be partly filled. It is discarded and rebuilt
                // with the designer settings, then false is returned, as when no layout is saved.
                this.Controls.Remove(this.dockPanel1);

                this.dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();

                dockPanel1.DefaultFloatWindowSize = new System.Drawing.Size(900, 300);
                dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
                dockPanel1.DockLeftPortion = 0.15D;
                dockPanel1.HideButtonWindowList = true;
                dockPanel1.Location = new System.Drawing.Point(0, 70);
                dockPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
                dockPanel1.Name = "dockPanel1";
                dockPanel1.ShowAutoHideContentOnHover = false;
                dockPanel1.ShowDocumentIcon = true;
                dockPanel1.Size = new System.Drawing.Size(1149, 443);
                dockPanel1.TabIndex = 2;
                ThemeManager.SetupWFTheme(dockPanel1);
                this.Controls.Add(this.dockPanel1);
                // Brought to front so the fill-docked panel lays out inside the other docked
                // controls.
                this.dockPanel1.BringToFront();

                return false;
            }

        }

        private void LoadFormsFromDefault()
        {

            DockContent? preExchangeForm = null;
            DockContent? tradeDMAForm = null;
            DockContent? balanceForm = null;

            foreach (DockingFormDefault componentDefault in _dockingFormDefaults)
            {
                DockContent? frm = null;
                try
                {
                    frm = CreateDockingForm(componentDefault.FormType);
                    if (frm != null && !frm.IsDisposed)
                    {
                        {
                            // A form that already belongs to a panel is only shown again.
                            if (frm.DockPanel == null)
                            {
                                if (componentDefault.ShowFormOnInitialShow)
                                {
                                    // When called off the UI thread, the form is shown through
                                    // BeginInvoke, which queues the call and does not wait.
                                    if (this.dockPanel1.InvokeRequired)
                                    {
                                        this.BeginInvoke(new Action(() =>
                                        {
                                            frm.Show(this.dockPanel1, componentDefault.DockingState);
                                        }));
                                    }
                                    else
                                    {
                                        frm.Show(this.dockPanel1, componentDefault.DockingState);
                                    }

                                    if (frm is frmSWBalances)
                                        balanceForm = frm;

                                    if (frm is frmSWTradeDMA)
                                        tradeDMAForm = frm;

                                    if (frm is frmPMFeedback)
                                        preExchangeForm = frm;
                                }
                            }
                            else
                            {
                                frm.Show();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error(ex, nameof(LoadFormsFromDefault));
                }
            }

            // These are shown last so that the feedback form and then the trade form (or balances,
            // if there is no trade form) end up in front.
            if (preExchangeForm != null)
                preExchangeForm.Show();

            if (tradeDMAForm != null)
                tradeDMAForm.Show();
            else if (balanceForm != null)
                balanceForm.Show();
        }

        private bool IsFormFullyVisible(Form f)
        {
            var top = f.Top;
            var left = f.Left;
            var bottom = f.Bottom;
            var right = f.Right;

            // A maximised window reaches about 8 px past the screen edges. The corners are moved
            // inward by that amount so they still land on the screen.
            if (f.WindowState == FormWindowState.Maximized)
            {
                top = top + 8;
                left = left + 8;
                bottom = bottom - 8;
                right = right - 8;
            }

            // Each corner must lie on some screen, but the corners may lie on different monitors.
            return IsPointVisibleOnAScreen(new Point(left, top))
                    && IsPointVisibleOnAScreen(new Point(right, top))
                    && IsPointVisibleOnAScreen(new Point(left, bottom))
                    && IsPointVisibleOnAScreen(new Point(right, bottom));
        }

        private bool IsPointVisibleOnAScreen(Point p)
        {
            foreach (Screen s in Screen.AllScreens)
            {
                if (p.X <= s.Bounds.Right)
                {
                    if (p.X >= s.Bounds.Left)
                    {
                        if (p.Y >= s.Bounds.Top)
                        {
                            if (p.Y <= s.Bounds.Bottom)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        private DockContent CreateDockingForm(Type formType)
        {
            // The form type must have a parameterless constructor and derive from DockContent, or
            // this throws.
            DockContent dc = (DockContent)Activator.CreateInstance(formType);

            dc.DockStateChanged += Form_DockStateChanged;

            // KeyPreview lets frm_KeyDown see keys before the form's child controls.
            dc.KeyPreview = true;
            dc.KeyDown += frm_KeyDown;

            return dc;
        }

        void Form_DockStateChanged(object? sender, EventArgs e)
        {
            try
            {

                DockContent? dc = sender as DockContent;

                if (dc == null) { return; }



                SetDockContentIconStatus(dc);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(Form_DockStateChanged));
            }
        }

        void SetDockContentIconStatus(DockContent dc)
        {
            // Re-enters on the UI thread and returns, so the icon update always runs on the UI
            // thread.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() =>
                {
                    SetDockContentIconStatus(dc);
                }));
                return;
            }

            // Hidden contents keep their current icon.
            if (dc.DockState == DockState.Hidden) { return; }

            Icon defaultIcon = Resources.BlankIcon;
            Icon barIcon = defaultIcon;
            bool showIcon = false;


            // A floating window shows the application icon. A docked content shows its provider's
            // tab icon if it has one, and otherwise the blank icon with the icon hidden.
            if (dc.DockState == DockState.Float)
            {
                barIcon = Statics.DefaultFormIcon;
                showIcon = true;
            }
            else if (dc is IIconProvider iconProvider)
            {
                barIcon = iconProvider.GetTabIcon();
                showIcon = true;
            }

            // A provider that returns null falls back to the blank icon.
            if (barIcon == null || !showIcon)
            {
                dc.Icon = defaultIcon;
            }
            else
            {
                dc.Icon = barIcon;
            }

            dc.ShowIcon = showIcon;

            FloatWindow? fw = dc.TopLevelControl as FloatWindow;

            if (fw != null)
            {
                if (ReferenceEquals(fw, this)) { return; }

                fw.Icon = barIcon;

                if (barIcon == null || !showIcon)
                {
                    fw.DefaultIcon = defaultIcon;
                }
                else
                {
                    fw.DefaultIcon = barIcon;
                }

                // The float window's own icon and caption are kept in step with its content.
                fw.DefaultText = "Sandwich";
            }



        }

        public DockPanel GetMainDockPanel()
        {
            return dockPanel1;
        }

        /// <summary>
        /// Activates the first document found in this priority order: balances, positions, orders,
        /// exposures. Only documents are searched, not floating or side-docked contents.
        /// </summary>
        public void ActivateBalancesOrPositionsOrOrdersPanel()
        {
            foreach (var doc in dockPanel1.Documents)
            {
                if (doc.DockHandler.Form.GetType() == typeof(frmSWBalances))
                {
                    doc.DockHandler.Activate();
                    return;
                }
                ;
            }

            foreach (var doc in dockPanel1.Documents)
            {
                if (doc.DockHandler.Form.GetType() == typeof(frmSWPositions))
                {
                    doc.DockHandler.Activate();
                    return;
                }
                ;
            }

            foreach (var doc in dockPanel1.Documents)
            {
                if (doc.DockHandler.Form.GetType() == typeof(frmSWOrders))
                {
                    doc.DockHandler.Activate();
                    return;
                }
                ;
            }

            foreach (var doc in dockPanel1.Documents)
            {
                if (doc.DockHandler.Form.GetType() == typeof(frmSWExposures))
                {
                    doc.DockHandler.Activate();
                    return;
                }
            }

            foreach (var doc in dockPanel1.Documents)
            {
                if (doc.DockHandler.Form.GetType() == typeof(frmSWExposures))
                {
                    doc.DockHandler.Activate();
                    return;
                }
            }
        }

        private IDockContent? GetContentFromPersistString(string persistString)
        {
            // The persist string is matched against the form type's full name. An unknown name
            // returns null, and that content is left out of the restored layout.
            var res = _dockingFormDefaults.SingleOrDefault(x => x.FormType.ToString() == persistString);
            if (res != null)
            {
                return CreateDockingForm(res.FormType);

            }

            return null;

        }

        #region Save layout for next time

        private string GetDockPanelLayout()
        {
            string dockPanelLayoutAsString = "";
            using (MemoryStream memoryStream = new MemoryStream())
            {
                // Saved as UTF-8 so the text round-trips through the UTF-8 decode in
                // LoadFormsFromConfig.
                dockPanel1.SaveAsXml(memoryStream, Encoding.UTF8);
                dockPanelLayoutAsString = Encoding.UTF8.GetString(memoryStream.ToArray());
            }

            return dockPanelLayoutAsString;
        }

        private ApplicationLayout GetApplicationLayout()
        {
            ApplicationLayout layout = new ApplicationLayout();
            layout.PanelDockConfig = GetDockPanelLayout();
            layout.FormLayouts = new List<FormLayout>();

            foreach (IDockContent item in dockPanel1.Contents)
            {
                // Only contents that implement IFormLayout add a per-form layout. The others are
                // covered only by the dock XML.
                if (item is IFormLayout formLayoutProvider)
                {
                    layout.FormLayouts.Add(formLayoutProvider.GetFormLayout());
                }
            }

            return layout;
        }
        #endregion
    }
}
