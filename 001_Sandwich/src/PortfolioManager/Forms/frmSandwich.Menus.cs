using MITEVEX.Engine.UserInterface;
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

    private async void miGenerateAPIKeysClick(object sender, EventArgs e)
    {
        try
        {
            new frmGenerateAPIKeys().Show(this);
        }
        catch (Exception ex)
        {
            try { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miGenerateAPIKeysClick)); } catch (Exception) { }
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
}
