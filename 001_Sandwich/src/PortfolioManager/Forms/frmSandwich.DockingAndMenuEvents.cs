/*
 * Manages the main window's docked forms and menu commands. On startup, LoadFormsFromConfig
 * replays the saved dock XML. If that load fails, it swaps in a freshly built DockPanel so
 * LoadFormsFromDefault can fill an empty panel from _dockingFormDefaults. Every docking form is
 * built by CreateDockingForm, which also wires the icon and key handlers. On close, the form tears
 * down its subscriptions and timers, then SaveFormLayout records window placement and serializes
 * the panel back into the working layout.
 */
using MITEVEX.Engine.UserInterface;
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.Theming;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using static Sandwich.Forms.TaskManager.frmTaskManager;
using static Sandwich.Forms.TaskManager.Insights.ucTaskManagerInsights;

namespace Sandwich.PortfolioManager.Forms
{
	public partial class frmSandwich : Form, IEngineRequiredUserInterface
	{
		/// <summary>
		/// Restores docked windows from the XML stored in the working layout's PanelDockConfig. It
		/// returns true only when that XML was present and loaded; false means either no saved
		/// layout or a failed load.
		/// </summary>
		private async Task<bool> LoadFormsFromConfig()
		{
			try
			{
				// A null working layout and a blank config string both skip loading, so a first
				// run with no saved layout returns false without touching the panel.
				if (!String.IsNullOrWhiteSpace(ApplicationLayoutManager.Instance.WorkingApplicationLayout?.PanelDockConfig))
				{
					var stream = new MemoryStream(Encoding.UTF8.GetBytes(ApplicationLayoutManager.Instance.WorkingApplicationLayout.PanelDockConfig));
					// The XML is decoded as UTF-8, matching GetDockPanelLayout, which saves with
					// the same encoding; _deserializeDockContent maps each persisted entry to a
					// form instance.
					dockPanel1.LoadFromXml(stream, _deserializeDockContent);

					return true;
				}

				return false;
			}
			catch (Exception ex)
			{
				await WinFormsServiceProvider.Logger.Error(ex, nameof(LoadFormsFromConfig));

				// A failed load can leave the panel partly filled, so it is detached and replaced
				// by a new DockPanel with the same settings, leaving an empty panel for any later
				// load.
				this.Controls.Remove(dockPanel1);

				this.dockPanel1 = new WeifenLuo.WinFormsUI.Docking.DockPanel();
				this.dockPanel1.DefaultFloatWindowSize = new System.Drawing.Size(900, 300);
				this.dockPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
				this.dockPanel1.DockLeftPortion = 0.15D;
				this.dockPanel1.Location = new System.Drawing.Point(0, 70);
				this.dockPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
				this.dockPanel1.Name = "dockPanel1";
				this.dockPanel1.ShowAutoHideContentOnHover = false;
				this.dockPanel1.ShowDocumentIcon = true;
				this.dockPanel1.Size = new System.Drawing.Size(1149, 443);
				this.dockPanel1.TabIndex = 2;

				// The theme was applied to the old instance, so the replacement needs it set
				// again.
				ThemeManager.SetupWFTheme(this.dockPanel1);

				this.Controls.Add(this.dockPanel1);
				// WinForms docks controls in reverse z-order, so bringing the Fill panel to the
				// front makes it take only the space left by edge-docked siblings.
				this.dockPanel1.BringToFront();

				// Returns false even after recovering, so the caller sees the same result as when
				// no layout was saved.
				return false;
			}
		}

		/// <summary>
		/// Builds the default window set from _dockingFormDefaults in list order, placing only the
		/// forms marked ShowFormOnInitialShow.
		/// </summary>
		private async Task LoadFormsFromDefault()
		{
			DockContent frmFeedback = null;
			DockContent frmTradeDMA = null;

			DockContent frmBalances = null;

			foreach (var componentDefault in _dockingFormDefaults)
			{
				try
				{
					// Forms are created through CreateDockingForm rather than directly, so each
					// one gets the dock-state and key handlers.
					var frm = CreateDockingForm(componentDefault.FormType);
					if (frm != null && !frm.IsDisposed)
					{
						// A form whose DockPanel is still null has not been placed yet and needs a
						// dock state; one already attached only needs showing.
						if (frm.DockPanel == null)
						{
							if (!componentDefault.ShowFormOnInitialShow)
							{
								continue; // not visible and we don't pop etc
							}
							else
							{
								// Show must run on the panel's UI thread; off that thread the call
								// is queued with BeginInvoke, so the form may appear after this
								// loop has moved on.
								if (!dockPanel1.InvokeRequired)
								{
									frm.Show(dockPanel1, componentDefault.DockingState);
								}
								else
								{
									BeginInvoke(() =>
									{
										frm.Show(dockPanel1, componentDefault.DockingState);
									});
								}
							}

							// These three references are kept so the forms can be shown again
							// after the loop, putting them on top of any other tabs sharing their
							// pane.
							if (frm is frmSWBalances)
								frmBalances = frm;

							if (frm is frmSWTradeDMA)
								frmTradeDMA = frm;

							if (frm is frmPMFeedback)
								frmFeedback = frm;
						}
						else
						{
							frm.Show();
						}
					}
				}
				catch (Exception ex)
				{
					// A failure in one form is logged and the loop continues, so one bad form does
					// not stop the remaining defaults.
					await WinFormsServiceProvider.Logger.Error(ex, nameof(LoadFormsFromDefault));
				}
			}

			// Showing again makes these the visible tabs; the trade form takes priority over
			// balances, which is only shown when no trade form was placed.
			if (frmFeedback != null)
				frmFeedback.Show();

			if (frmTradeDMA != null)
				frmTradeDMA.Show();
			else if (frmBalances != null)
				frmBalances.Show();
		}

		/// <summary>
		/// Checks that all four corners of the form lie on some screen; a form spanning two
		/// monitors still passes when each corner falls on one of them.
		/// </summary>
		private bool IsFormFullyVisible(Form form)
		{
			int top = form.Top;
			int left = form.Left;
			int bottom = form.Bottom;
			int right = form.Right;

			// A maximized window's bounds reach past the screen edge, so the corners are pulled in
			// by 8 pixels; e.g. Left = -8 becomes 0, which lies on a screen starting at 0.
			if (form.WindowState == FormWindowState.Maximized)
			{
				top += 8;
				left += 8;
				bottom -= 8;
				right -= 8;
			}

			return IsPointVisibleOnAScreen(new Point(left, top))
				&& IsPointVisibleOnAScreen(new Point(right, top))
				&& IsPointVisibleOnAScreen(new Point(left, bottom))
				&& IsPointVisibleOnAScreen(new Point(right, bottom));
		}

		private bool IsPointVisibleOnAScreen(Point point)
		{
			foreach (Screen screen in Screen.AllScreens)
			{
				// The test is inclusive on every edge, so a point exactly on Bounds.Right or
				// Bounds.Bottom, one pixel past the last visible pixel, still counts as visible.
				if (point.X <= screen.Bounds.Right && point.X >= screen.Bounds.Left
					&& point.Y >= screen.Bounds.Top && point.Y <= screen.Bounds.Bottom)
				{
					return true;
				}
			}

			// Reached when no screen contains the point, including when Screen.AllScreens is
			// empty.
			return false;
		}

		/// <summary>
		/// Handles closing of the main window: asks for confirmation, unsubscribes events, stops
		/// timers, saves layout and settings, stops the API and sends a shutdown alert.
		/// </summary>
		private async void frmSandwich_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				// When ContinueToCloseApplication returns false, setting e.Cancel asks WinForms to
				// keep the form open.
				if (!await ContinueToCloseApplication())
				{
					e.Cancel = true;
				}

				// Unsubscribing stops online-status, fill and algo callbacks from reaching a form
				// that is being torn down.
				WinFormsServiceProvider.OnlineMonitor.SubscribeToOnlineStatusChanged(SWSubscribeType.UnSubscribe, Instance_OnlineStatusChanged);
				WinFormsServiceProvider.SWFunnel.SubscribeToFills(SWSubscribeType.UnSubscribe, OnFills);

				// Each timer and stopwatch is stopped or disposed and then set to null, so a
				// second run through this handler finds them null and skips them.
				_priority1Timer?.Dispose();
				_priority1Timer = null;

				_stopwatch1?.Stop();
				_stopwatch1 = null;

				_priority3Timer?.Stop();
				_priority3Timer?.Dispose();
				_priority3Timer = null;

				_stopwatch3?.Stop();
				_stopwatch3 = null;

				WinFormsServiceProvider.ExecutionAlgoManager.SubscribeToAlgoTradeFeedbackNotifications(SWSubscribeType.UnSubscribe, AlgoEventAction);

				// SaveFormLayout runs only when the layout manager's SaveLayout flag is set, and
				// it also closes the forms marked CloseOnExit.
				if (ApplicationLayoutManager.Instance.SaveLayout)
				{
					SaveFormLayout();
				}

				// SafeShutDown is set and persisted before the API stop and the alert, which are
				// the steps most likely to wait or fail.
				UserSettings.Instance.SafeShutDown = true;
				UserSettings.Instance.Save();

				WinFormsServiceProvider.APISpietkop?.StopAPIIfItIsSet();

				var telegramBot = WinFormsServiceProvider.SWTelegramBot;
				if (telegramBot != null)
					await telegramBot.SendAlert("Sandwich is shutting down.");
			}
			catch (Exception ex)
			{
				// The inner catch keeps a failing logger from throwing out of an async void
				// handler, where the exception would have no caller to catch it; the same pattern
				// is used in the handlers below.
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(frmSandwich_FormClosing));
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// Serializes the dock panel to XML through a memory stream and returns it as a UTF-8
		/// string, the form LoadFormsFromConfig reads back.
		/// </summary>
		private string GetDockPanelLayout()
		{
			string layout = "";

			using (var stream = new MemoryStream())
			{
				dockPanel1.SaveAsXml(stream, Encoding.UTF8);

				layout = Encoding.UTF8.GetString(stream.ToArray());
			}

			return layout;
		}

		/// <summary>
		/// Combines the dock XML with a FormLayout from each docked content that implements
		/// IFormLayout; other contents are recorded only in the dock XML.
		/// </summary>
		private ApplicationLayout GetApplicationLayout()
		{
			var layoutConfig = new ApplicationLayout();

			layoutConfig.PanelDockConfig = GetDockPanelLayout();

			layoutConfig.FormLayouts = new List<FormLayout>();

			foreach (var dockContent in dockPanel1.Contents)
			{
				if (dockContent is IFormLayout trackablePositionForm)
				{
					layoutConfig.FormLayouts.Add(trackablePositionForm.GetFormLayout());
				}
			}

			return layoutConfig;
		}

		/// <summary>
		/// Stores the window placement in user settings, closes the forms marked CloseOnExit, and
		/// then saves the current application layout.
		/// </summary>
		private void SaveFormLayout()
		{
			// Location and Size describe the maximized or minimized state, so RestoreBounds is
			// stored instead; e.g. an 800x600 window that is then maximized stores 800x600 with
			// WindowMaximised true.
			if (WindowState == FormWindowState.Maximized)
			{
				UserSettings.Instance.WindowLocation = RestoreBounds.Location;
				UserSettings.Instance.WindowSize = RestoreBounds.Size;
				UserSettings.Instance.WindowMaximised = true;
				UserSettings.Instance.WindowMinimised = false;
			}
			else if (WindowState == FormWindowState.Normal)
			{
				UserSettings.Instance.WindowLocation = Location;
				UserSettings.Instance.WindowSize = Size;
				UserSettings.Instance.WindowMaximised = false;
				UserSettings.Instance.WindowMinimised = false;
			}
			else
			{
				UserSettings.Instance.WindowLocation = RestoreBounds.Location;
				UserSettings.Instance.WindowSize = RestoreBounds.Size;
				UserSettings.Instance.WindowMaximised = false;
				UserSettings.Instance.WindowMinimised = true;
			}


			UserSettings.Instance.Save();

			// Forms are collected first and closed afterwards, so dockPanel1.Contents is not
			// changed while it is being enumerated.
			var form2Close = new List<Form>();
			foreach (var dockContent in dockPanel1.Contents)
			{
				Form form = dockContent?.DockHandler?.Form;
				if (form != null)
				{
					// Matching is by exact runtime type, so a subclass of a default form type
					// finds no entry and stays open.
					var defaultForm = _dockingFormDefaults.Where(d => d.FormType == form.GetType()).FirstOrDefault();
					if (defaultForm != null && defaultForm.CloseOnExit)
					{
						form2Close.Add(form);
					}
				}
			}

			// These forms close before GetApplicationLayout runs, so they are absent from the
			// saved layout and are not restored on the next start.
			form2Close.ForEach((form) =>
			{
				form.Close();
			});

			// The frmApiKeyManager entry is taken from the stored layout and added unless the
			// working layout already has an entry with that FormName.
			var apiKeyLayout = ApplicationLayoutManager.Instance.GetFormLayout("frmApiKeyManager");
			var workingLayout = GetApplicationLayout();
			if (!workingLayout.FormLayouts.Any(x => x.FormName == apiKeyLayout.FormName))
				workingLayout.FormLayouts.Add(apiKeyLayout);

			ApplicationLayoutManager.Instance.SaveWorkingLayout(workingLayout);
		}

		public WeifenLuo.WinFormsUI.Docking.DockPanel GetMainDockPanel()
		{
			return dockPanel1;
		}

		/// <summary>
		/// Activates the first open document of the first type found, in the order balances,
		/// positions, orders, exposures. Each type gets its own pass, so the priority follows that
		/// type order rather than tab order.
		/// </summary>
		public void ActivateBalancesOrPositionsOrOrdersPanel()
		{
			foreach (WeifenLuo.WinFormsUI.Docking.IDockContent doc in dockPanel1.Documents)
			{
				var t = doc.DockHandler.Form.GetType();
				if (t == typeof(frmSWBalances))
				{
					doc.DockHandler.Activate();
					return;
				}
			}

			foreach (WeifenLuo.WinFormsUI.Docking.IDockContent doc in dockPanel1.Documents)
			{
				var t = doc.DockHandler.Form.GetType();
				if (t == typeof(frmSWPositions))
				{
					doc.DockHandler.Activate();
					return;
				}
			}

			foreach (WeifenLuo.WinFormsUI.Docking.IDockContent doc in dockPanel1.Documents)
			{
				var t = doc.DockHandler.Form.GetType();
				if (t == typeof(frmSWOrders))
				{
					doc.DockHandler.Activate();
					return;
				}
			}

			foreach (WeifenLuo.WinFormsUI.Docking.IDockContent doc in dockPanel1.Documents)
			{
				var t = doc.DockHandler.Form.GetType();
				if (t == typeof(frmSWExposures))
				{
					doc.DockHandler.Activate();
					return;
				}
			}

			foreach (WeifenLuo.WinFormsUI.Docking.IDockContent doc in dockPanel1.Documents)
			{
				var t = doc.DockHandler.Form.GetType();
				if (t == typeof(frmSWExposures))
				{
					doc.DockHandler.Activate();
					return;
				}
			}
		}

		/// <summary>
		/// Creates the form through its parameterless constructor, as the persistence callback also
		/// needs, and attaches the handlers every docked form shares.
		/// </summary>
		private DockContent CreateDockingForm(Type formType)
		{
			// Create the new form in exactly the same way as WeifenLuo did with GetContentFromPersistString.
			DockContent dockContent = (DockContent)Activator.CreateInstance(formType);
			// Because the handler is wrapped in a lambda, it cannot be detached with -= and stays
			// attached for the form's lifetime.
			dockContent.DockStateChanged += (sender, e) => Form_DockStateChanged(sender, e);

			// KeyPreview makes frm_KeyDown receive keys before the focused child control handles
			// them.
			dockContent.KeyPreview = true;
			dockContent.KeyDown += frm_KeyDown;

			return dockContent;
		}


		/// <summary>
		/// Refreshes a form's tab and window icon whenever it is docked, floated or hidden.
		/// </summary>
		private async void Form_DockStateChanged(object sender, EventArgs e)
		{
			try
			{
				DockContent dc = sender as DockContent;
				if (dc is null)
					return;

				SetDockContentIconStatus(dc);
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(Form_DockStateChanged));
				}
				catch (Exception) { }
			}
		}

		private void SetDockContentIconStatus(DockContent dc)
		{
			// When called off the UI thread, the method re-enters itself through Invoke, which
			// blocks until the UI thread has run it.
			if (this.InvokeRequired)
			{
				this.Invoke(() =>
				{
					this.SetDockContentIconStatus(dc);
				});
				return;
			}

			// Hidden contents keep their current icon until they next become visible.
			if (dc.DockState == DockState.Hidden)
				return;

			Icon blankIcon = Properties.Resources.BlankIcon;

			var icon = blankIcon;
			bool showIcon = false;

			// Floating forms always get the default form icon. Docked forms use their own tab icon
			// if they implement IIconProvider; otherwise they get the blank icon with ShowIcon
			// false.
			if (dc.DockState == DockState.Float)
			{
				icon = Statics.DefaultFormIcon;
				showIcon = true;
			}
			else if (dc is Theming.IIconProvider iconProvider)
			{
				icon = iconProvider.GetTabIcon();
				showIcon = true;
			}

			// A provider that returns null gets the blank icon while ShowIcon stays true, so the
			// tab keeps an empty icon slot.
			if (icon == null || !showIcon)
				dc.Icon = blankIcon;
			else
				dc.Icon = icon;

			dc.ShowIcon = showIcon;

			// also update the TopLevelFloatingWindow, so it doesn't only update upon dock/undock change
			if (dc.TopLevelControl is FloatWindow floatWindow)
			{
				// The main form's own icon is never replaced here.
				if (ReferenceEquals(floatWindow, this))
					return;

				floatWindow.Icon = icon;
			}
		}

		private async void ExchangeApps_ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Form feedbackWindow = null;
				// Clicking the multi-account item throws NotImplementedException, which the catch
				// below logs.
				if (sender == bitMEXMultiAccountToolStripMenuItem)
				{
					throw new NotImplementedException("No longer supported!");
				}

				if (feedbackWindow.Visible == false)
				{
					feedbackWindow.Show();
				}
				else
				{
					if (feedbackWindow.WindowState == FormWindowState.Minimized)
					{
						feedbackWindow.WindowState = FormWindowState.Normal;
					}
					feedbackWindow.BringToFront();
					feedbackWindow.Focus();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(ExchangeApps_ToolStripMenuItem_Click));
				}
				catch (Exception) { }
			}
		}



		#region Menu System Events

		private async void miComponent_Click(object sender, EventArgs e)
		{
			try
			{
				ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
				// Looks up the defaults entry that owns the clicked item; clicks with no matching
				// entry do nothing, and SingleOrDefault throws, and is logged, if two entries
				// share one item.
				var componentDefault = _dockingFormDefaults.SingleOrDefault(x => x.MenuItem == menuItem);

				if (componentDefault != null)
					await CreateOrShowWindow(componentDefault);
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miComponent_Click));
				}
				catch (Exception) { }
			}
		}

		private async void miComponent_RightTextClick(object sender, EventArgs e)
		{
			try
			{
				ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
				var componentDefault = _dockingFormDefaults.SingleOrDefault(x => x.MenuItem == menuItem);

				// The open instance is found by exact form type among the panel's contents; two
				// open instances of the same type make SingleOrDefault throw, and the click is
				// only logged.
				var existingContent = dockPanel1.Contents.SingleOrDefault(x => x.DockHandler?.Form?.GetType() == componentDefault.FormType) as DockContent;
				if (existingContent != null && !existingContent.IsDisposed)
				{
					existingContent.Close();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miComponent_RightTextClick));
				}
				catch (Exception) { }
			}
		}

		private async void securityToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// The dialog is modal, and the using block disposes it once it closes.
				using (var frm = new SupportTools.Authentication.Forms.frmResetOTP(WinFormsServiceProvider.CredentialsManager.SignedInUser))
				{
					frm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(securityToolStripMenuItem_Click));
				}
				catch (Exception) { }
			}
		}

		private async void logoutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Logout closes the main form, so it passes through frmSandwich_FormClosing with
				// its confirmation and teardown.
				if (swMessageBox.Show("Are you sure?", "Confirm Logout", MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.OK)
				{
					this.Close();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(logoutToolStripMenuItem_Click));
				}
				catch (Exception) { }
			}
		}

		private async void miCheckForUpdates_Click(object sender, EventArgs e)
		{
			try
			{
				// SaveFormLayout is passed as a callback so the layout can be saved from inside
				// the update dialog.
				using (var frm = new SupportTools.CheckForUpdates.frmCheckForUpdates(this.SaveFormLayout, false))
				{
					frm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(miCheckForUpdates_Click));
				}
				catch (Exception) { }
			}
		}

		private async void miReleaseNotes_Click(object sender, EventArgs e)
		{
			try
			{
				Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = Statics.ReleaseNotesURL });
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(miReleaseNotes_Click));
				}
				catch (Exception) { }
			}
		}

		private async void miUserSettings_Click(object sender, EventArgs e)
		{
			try
			{
				using (var frm = new frmUserSettings(WinFormsServiceProvider.CredentialsManager.SignedInUser))
				{
					frm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(miUserSettings_Click));
				}
				catch (Exception) { }
			}
		}

		private async void miSendLogs_Click(object sender, EventArgs e)
		{
			try
			{
				using (var frm = new frmSendLogs(false))
				{
					frm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(miSendLogs_Click));
				}
				catch (Exception) { }
			}
		}

		private async void miReportsHistoricalTrades_Click(object sender, EventArgs e)
		{
			try
			{
				// The historical trades window is modeless and reused: one instance is kept in
				// _frmHistoricalTrades and created again only after it is disposed.
				if (_frmHistoricalTrades == null || _frmHistoricalTrades.IsDisposed)
				{
					_frmHistoricalTrades = new Debugging.frmHistoricalTransactions();
				}
				if (_frmHistoricalTrades.WindowState == FormWindowState.Minimized)
				{
					_frmHistoricalTrades.Restore();
				}
				_frmHistoricalTrades.BringToFront();
				_frmHistoricalTrades.Show();
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(miReportsHistoricalTrades_Click));
				}
				catch (Exception) { }
			}
		}

		private async void miAbout_Click(object sender, EventArgs e)
		{
			try
			{
				using (frmAbout frmAbout = new frmAbout())
				{
					// The testing menu is shown only when the About dialog closes with a result
					// other than Cancel and the signed-in user holds Permission.Testing; it is
					// never hidden again here.
					if (frmAbout.ShowDialog() == DialogResult.Cancel)
					{
						return;
					}

					if (WinFormsServiceProvider.CredentialsManager.SignedInUser != null &&
						WinFormsServiceProvider.CredentialsManager.SignedInUser.Permissions.Contains(Permission.Testing))
					{
						this.miTesting.Visible = true;
					}
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(miAbout_Click));
				}
				catch (Exception) { }
			}
		}

        private async void miSystem_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                // Both layout submenus are rebuilt each time the System menu opens, before the
                // shared UpdateMenusOnDropDownOpening refresh.
                UpdateLayoutsSection(this.miSaveLayout, miAppLayoutSave_Click, "");
                UpdateLayoutsSection(this.miLoadLayout, miAppLayoutChange_Click, "del");

				UpdateMenusOnDropDownOpening();
			}
            catch (Exception ex)
            {
				try
				{
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miSystem_DropDownOpening));
				}
                catch (Exception) { }
			}
        }

		private async void miTrade_DropDownOpening(object sender, EventArgs e)
		{
			try
			{
				// The Trade and Portfolio menus run the same refresh, so the menu state is
				// recomputed whenever any of these three menus opens.
				UpdateMenusOnDropDownOpening();
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miTrade_DropDownOpening));
				}
				catch (Exception) { }
			}
		}

		private async void miPortfolio_DropDownOpening(object sender, EventArgs e)
		{
			try
			{
				UpdateMenusOnDropDownOpening();
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miPortfolio_DropDownOpening));
				}
				catch (Exception) { }
			}
		}



		private async void runDiagnosticToolToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				// Both diagnostic items open the task manager, one on the diagnostics view and one
				// on the internet health insight view.
				await this.OpenTaskManager(TaskManagerView.Diagnostics);
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(runDiagnosticToolToolStripMenuItem_Click));
				}
				catch (Exception)
				{
				}
			}
		}

		private async void showInternetHealthToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				await this.OpenTaskManager(TaskManagerInsightView.InternetHealth);
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(showInternetHealthToolStripMenuItem_Click));
				}
				catch (Exception) { }
			}
		}

		#endregion
		#region Menu Support Events

		private async void miFeatureRequest_Click(object sender, EventArgs e)
		{
			try
			{
				using (var frm = new SupportTools.Emails.Forms.frmFeatureRequest(WinFormsServiceProvider.CredentialsManager.SignedInUser))
				{
					frm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(miFeatureRequest_Click));
				}
				catch (Exception) { }
			}
		}

		private async void viewHelpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				Process.Start(new ProcessStartInfo { UseShellExecute = true, FileName = "https://www.helpdesk-portal.example/faqs" });
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex, nameof(viewHelpToolStripMenuItem_Click));
				}
				catch (Exception) { }
			}
		}

		/// <summary>
		/// Maps a persisted string back to a form by comparing it with each default's full type
		/// name; unknown names return null, and two defaults with one type make SingleOrDefault
		/// throw.
		/// </summary>
		private IDockContent GetContentFromPersistString(string persistString)
		{
			var componentDefaults = _dockingFormDefaults.SingleOrDefault(x => x.FormType.ToString() == persistString);
			if (componentDefaults != null)
			{
				// Going through CreateDockingForm gives restored forms the same handlers as forms
				// created from the defaults.
				return CreateDockingForm(componentDefaults.FormType);
			}

			return null;
		}

		#endregion
	}
}
