using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.Debugging;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.ApiKeys.Forms;
using Sandwich.SupportTools.Utilities;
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
}
