using MITEVEX.Engine.UserInterface;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Utilities;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.UtilitiesModels;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Forms.ToastNotifications;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.PortfolioManager.Forms.Debugging;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.ApiKeys.Forms;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmSandwich
{
    /// <summary>
    /// Rebuilds the layout items below the section's separator, one per saved layout template.
    /// A right text on the items lets its click delete that template.
    /// </summary>
    private void UpdateLayoutsSection(ToolStripMenuItem section, EventHandler onClick, string rightText)
    {
        var separator = section.DropDownItems.OfType<ToolStripSeparator>().First();
        while (section.DropDownItems.Count > section.DropDownItems.IndexOf(separator) + 1)
            section.DropDownItems.RemoveAt(section.DropDownItems.Count - 1);

        foreach (var name in ApplicationLayoutManager.Instance.GetAvailableLayoutNames())
        {
            var item = new swToolStripMenuItem { Text = name, RightText = string.IsNullOrEmpty(rightText) ? null : rightText };
            item.Click += onClick;
            if (!string.IsNullOrEmpty(rightText))
                item.RightTextClick += miAppLayoutDelete_Click;
            section.DropDownItems.Add(item);
        }
    }

    /// <summary>
    /// Checks each window's menu item while that window is open.
    /// </summary>
    private void UpdateMenusOnDropDownOpening()
    {
        foreach (var componentDefault in _dockingFormDefaults)
        {
            componentDefault.MenuItem.Checked = dockPanel1.Contents.Any(x => x.DockHandler?.Form?.GetType() == componentDefault.FormType);
        }
    }

    /// <summary>
    /// "Save As..." asks for a name; a saved layout's item saves over that layout.
    /// </summary>
    private async void miAppLayoutSave_Click(object sender, EventArgs e)
    {
        try
        {
            string name = ((ToolStripItem)sender).Text;
            if (sender == miAppLayoutSaveAs)
            {
                using var frm = new frmInputBox { Title = "Save Layout As", PlaceHolderText = "Layout name" };
                if (frm.ShowDialog(this) != DialogResult.OK || string.IsNullOrWhiteSpace(frm.Value))
                    return;
                name = frm.Value.Trim();
            }

            ApplicationLayoutManager.Instance.SaveTemplate(name, GetApplicationLayout());
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miAppLayoutSave_Click)); } catch (Exception) { }
        }
    }

    private async void miAppLayoutChange_Click(object sender, EventArgs e)
    {
        try
        {
            if (ApplicationLayoutManager.Instance.LoadApplicationLayoutTemplate(((ToolStripItem)sender).Text))
                await ReloadDockedForms();
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miAppLayoutChange_Click)); } catch (Exception) { }
        }
    }

    private async void miAppLayoutDelete_Click(object sender, EventArgs e)
    {
        try
        {
            var name = ((ToolStripItem)sender).Text;
            if (swMessageBox.Show($"Delete the layout \"{name}\"?", "Delete Layout", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                ApplicationLayoutManager.Instance.DeleteTemplate(name);
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miAppLayoutDelete_Click)); } catch (Exception) { }
        }
    }

    private async void miAppLayoutResetDefaults_Click(object sender, EventArgs e)
    {
        try
        {
            ApplicationLayoutManager.Instance.RestoreApplicationLayoutDefaults();
            await ReloadDockedForms();
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miAppLayoutResetDefaults_Click)); } catch (Exception) { }
        }
    }

    /// <summary>
    /// Closes the docked windows and opens them again from the working layout, or the defaults
    /// when it holds none.
    /// </summary>
    private async Task ReloadDockedForms()
    {
        foreach (var content in dockPanel1.Contents.OfType<DockContent>().ToList())
            content.Close();

        if (!await LoadFormsFromConfig())
            await LoadFormsFromDefault();
    }

    private void miSettings_Click(object sender, EventArgs e) => miUserSettings_Click(sender, e);

    private async void miRiskManager_Click(object sender, EventArgs e)
    {
        try
        {
            new frmRiskManager().Show(this);
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miRiskManager_Click)); } catch (Exception) { }
        }
    }

    private async void miManageKeys_Click(object sender, EventArgs e)
    {
        try
        {
            using var frm = new frmApiKeyManager();
            frm.ShowDialog(this);
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miManageKeys_Click)); } catch (Exception) { }
        }
    }

    private async void miTransfer_Click(object sender, EventArgs e)
    {
        try
        {
            using var frm = new frmWalletTransfer();
            frm.ShowDialog(this);
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miTransfer_Click)); } catch (Exception) { }
        }
    }

    private async void mi_SubAccountTransferClick(object sender, EventArgs e)
    {
        try
        {
            using var frm = new frmWalletTransfer(true);
            frm.ShowDialog(this);
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(mi_SubAccountTransferClick)); } catch (Exception) { }
        }
    }

    /// <summary>
    /// Shows the algo manager window (see _dockingFormDefaults).
    /// </summary>
    public Task ShowAlgoManager(ISessionAlgo? algo = null) => ShowDefaultWindow(typeof(frmSWAlgoManager));

    private Task ShowAutomationStation() => ShowDefaultWindow(typeof(frmAutomationStation));

    private Task TradeDOM() => ShowDefaultWindow(typeof(frmDOMTraderDMA));

    private Task ShowDefaultWindow(Type formType) => CreateOrShowWindow(_dockingFormDefaults.First(x => x.FormType == formType));

    /// <summary>
    /// Opens another trade window laid out like the given layout when there is one. A floating one
    /// opens at the given location and size.
    /// </summary>
    public async Task<DockContent> CreateNewDMAWindow(FormLayout? layout = null, DockState? dockState = null, Point? location = null, Size? size = null)
    {
        var defaults = _dockingFormDefaults.First(x => x.FormType == typeof(frmSWTradeDMA));
        var dma = (frmSWTradeDMA)CreateDockingForm(typeof(frmSWTradeDMA));
        if (layout != null)
            await dma.SetFormLayout(layout);
        if (dockState == DockState.Float && location != null)
            dma.Show(dockPanel1, new Rectangle(location.Value, size ?? dma.Size));
        else
            dma.Show(dockPanel1, dockState ?? defaults.DockingState);
        _lastShownDMAwindow = dma;
        return dma;
    }

    /// <summary>
    /// Opens another DOM window laid out like the given layout. A floating one opens at the given
    /// location and size.
    /// </summary>
    public async Task<DockContent> CreateNewDOMWindow(FormLayout? layout = null, DockState? dockState = null, Point? location = null, Size? size = null)
    {
        var defaults = _dockingFormDefaults.First(x => x.FormType == typeof(frmDOMTraderDMA));
        var dom = (frmDOMTraderDMA)CreateDockingForm(typeof(frmDOMTraderDMA));
        if (layout != null)
            await dom.SetFormLayout(layout);
        if (dockState == DockState.Float && location != null)
            dom.Show(dockPanel1, new Rectangle(location.Value, size ?? dom.Size));
        else
            dom.Show(dockPanel1, dockState ?? defaults.DockingState);
        _lastShownDOMWindow = dom;
        return dom;
    }

    private async void miNewDOMWindow_Click(object sender, EventArgs e)
    {
        try
        {
            await CreateNewDOMWindow();
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miNewDOMWindow_Click)); } catch (Exception) { }
        }
    }

    /// <summary>
    /// Warns, after an algo is created, that it runs while the connection is not online.
    /// </summary>
    public void CreateAndShowAlgoOnlineStatusToast(OnlineStatus status)
    {
        if (status == OnlineStatus.Online)
            return;
        ToastManager.Instance.ShowToast($"The internet connection is {status}: the algo may not reach the exchange.", ToastType.Warning);
    }

    /// <summary>
    /// Keeps the connection state; a change after start-up is told as a toast.
    /// </summary>
    private async Task Instance_OnlineStatusChanged(OnlineMonitorEventArgs e)
    {
        var previous = _onlineStatus;
        _onlineStatus = e.Status;
        if (previous != e.Status && previous != OnlineStatus.Loading)
            await ShowToast($"The internet connection is {e.Status}.", e.Status == OnlineStatus.Online ? ToastType.Info : ToastType.Warning);
    }

    /// <summary>
    /// Shows the placements an algo reports as failed, one toast each.
    /// </summary>
    private async Task AlgoEventAction(AlgoOrderPlacementFeedback e)
    {
        foreach (var feedback in e.TradeFeedback.Where(x => !string.IsNullOrEmpty(x.ErrorMessage)))
            await ShowToast(feedback.DisplayString, ToastType.Error);
    }

    /// <summary>
    /// Reads the update feed. A newer release gets the update banner, whose link opens the update
    /// dialog. Returns whether one was found.
    /// </summary>
    private async Task<bool> CheckForUpdatesAndDisplay()
    {
        Squirrel.UpdateInfo info;
        using (var manager = new Squirrel.UpdateManager(Statics.UpdateURL))
            info = await manager.CheckForUpdate();

        if (info?.FutureReleaseEntry == null || (info.CurrentlyInstalledVersion != null && info.CurrentlyInstalledVersion.Version >= info.FutureReleaseEntry.Version))
            return false;

        Sandwich.Forms.Utils.CreatePopUpNotification(new PopUpNotification($"Sandwich {info.FutureReleaseEntry.Version} is available. [Update now]", () => miCheckForUpdates_Click(miCheckForUpdates, EventArgs.Empty))
        {
            PopUpType = PopUpType.CheckForUpdate,
            LinkColour = Color.Blue,
            CloseAfterLinkClick = true
        }, pnlPopUp);
        return true;
    }

    /// <summary>
    /// Measures this PC's clock against the time oracle. Beyond the acceptable difference the
    /// banner says so, with a link to the Task Manager's time sync view; within it the banner goes.
    /// </summary>
    private async Task CheckTimeSyncPopup()
    {
        await WinFormsServiceProvider.TimeSyncNanny.GetSyncTimeDifference();
        var difference = WinFormsServiceProvider.TimeSyncNanny.SyncTimeDifference;
        if (Math.Abs(difference) <= WinFormsServiceProvider.TimeHelper.AcceptibleTimeDifferenceMilliseconds)
        {
            Sandwich.Forms.Utils.RemovePopUpNotification(PopUpType.TimeSync, pnlPopUp);
            return;
        }

        Sandwich.Forms.Utils.CreatePopUpNotification(new PopUpNotification($"This PC's clock is {difference} ms off. Please sync it with an internet time server. [Time Sync]",
            () => _ = OpenTaskManager(Sandwich.Forms.TaskManager.Insights.ucTaskManagerInsights.TaskManagerInsightView.TimeSync))
        {
            PopUpType = PopUpType.TimeSync,
            BackColor = Color.Orange,
            LinkColour = Color.Blue,
            Image = Properties.Resources.Warn
        }, pnlPopUp);
    }

    private Task CreateAndDisplayUnsafeShutDownPopup()
    {
        Sandwich.Forms.Utils.CreatePopUpNotification(new PopUpNotification("Sandwich was not shut down safely last time. [Send Logs]", () => miSendLogs_Click(miSendLogs, EventArgs.Empty))
        {
            PopUpType = PopUpType.UnsafeShutdown,
            LinkColour = Color.Blue,
            CloseAfterLinkClick = true
        }, pnlPopUp);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Sandwich reads numbers with "." as the decimal separator: any other one set in Windows gets
    /// the banner, with a link to the region help.
    /// </summary>
    private void CheckAndCreateDecimalPopUp()
    {
        var separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        if (separator == ".")
        {
            Sandwich.Forms.Utils.RemovePopUpNotification(PopUpType.DecimalFormat, pnlPopUp);
            return;
        }

        Sandwich.Forms.Utils.CreatePopUpNotification(new PopUpNotification($"\"{separator}\" is set as the decimal separator; Sandwich requires \".\". [Region settings]",
            () => new Sandwich.SupportTools.Authentication.Forms.frmWindowsRegionInfo().ShowDialog(this))
        {
            PopUpType = PopUpType.DecimalFormat,
            BackColor = Color.Orange,
            LinkColour = Color.Blue,
            Image = Properties.Resources.Warn
        }, pnlPopUp);
    }

    private void _decimalFormatTimer_Tick(object? sender, EventArgs e) => CheckAndCreateDecimalPopUp();

    /// <summary>
    /// The banner counts down the days to the sunset date of this Windows version.
    /// </summary>
    private void UpdateSunsetPopup()
    {
        var daysLeft = Math.Max(0, (Statics.WinformsSunsetDate - DateTime.Now).Days);
        Sandwich.Forms.Utils.CreatePopUpNotification(new PopUpNotification($"This version of Sandwich is retired on {Statics.WinformsSunsetDate:dd-MMM-yyyy} ({daysLeft} days remaining).")
        {
            PopUpType = PopUpType.SunsetWinforms,
            BackColor = Color.Orange,
            Image = Properties.Resources.Warn
        }, pnlPopUp);
    }

    private void _sunsetTimer_Tick(object? sender, EventArgs e) => UpdateSunsetPopup();

    private async void SleepHelper_ComputerWokeUpAfterSleep(object? sender, EventArgs e)
    {
        try
        {
            await ShowParallelsAfterSleepControl();
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(SleepHelper_ComputerWokeUpAfterSleep)); } catch (Exception) { }
        }
    }

    /// <summary>
    /// The trade window whose instrument changed becomes the last shown one.
    /// </summary>
    private void FrmSandwich_SelectedInstrumentChanged(object? sender, EventArgs e)
    {
        if (sender is frmSWTradeDMA dma)
            _lastShownDMAwindow = dma;
    }

    /// <summary>
    /// Draws the overall health: its light, and the status text at DisplayIndex.
    /// </summary>
    private void miOnlineStatus_Paint(object? sender, PaintEventArgs e)
    {
        var light = new Rectangle(10, (miOnlineStatus.Height - 12) / 2, 12, 12);
        e.Graphics.FillEllipse(new SolidBrush(_overallHealth.Status.GetStatusColor()), light);
        var text = _overallHealth.StatusTextItems.ElementAtOrDefault(_overallHealth.DisplayIndex) ?? "";
        TextRenderer.DrawText(e.Graphics, text, miOnlineStatus.Font, new Rectangle(light.Right + 4, 0, miOnlineStatus.Width - light.Right - 4, miOnlineStatus.Height), miOnlineStatus.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
    }
}
