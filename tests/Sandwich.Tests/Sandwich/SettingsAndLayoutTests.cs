using System.Reflection;
using Sandwich.Forms;
using Sandwich.PortfolioManager.Forms.DOMTrader;
using Xunit;

namespace Sandwich.Tests.Sandwich;

/// <summary>
/// The user settings file and the layouts kept in it, saved and read back as on the next start.
/// </summary>
public class SettingsAndLayoutTests
{
    public SettingsAndLayoutTests() => SandwichServices.Initialize();

    // The next start of the program reads the settings file afresh.
    private static void Restart()
    {
        typeof(UserSettings).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(ApplicationLayoutManager).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    [Fact]
    public void UserSettings_Saved_AreReadBackOnTheNextStart()
    {
        UserSettings.Instance.HotKeysEnabled = false;
        UserSettings.Instance.TradingViewCandleInterval = "240";
        UserSettings.Instance.Save();

        Restart();

        Assert.False(UserSettings.Instance.HotKeysEnabled);
        Assert.Equal("240", UserSettings.Instance.TradingViewCandleInterval);
    }

    [Fact]
    public void Layout_SavedAsTemplate_IsRestoredAfterTheNextStart()
    {
        var manager = ApplicationLayoutManager.Instance;
        manager.SaveFormLayout(new FormLayout
        {
            FormName = "frmSWTradeDMA",
            FormLayoutConfigs =
            {
                new DataGridViewSettings { DataGridName = "dgvPositions" },
                new DOMTraderSettings { SymbolSW = "BTC-USDT" },
            },
        });
        manager.SaveTemplate("Trading", new ApplicationLayout
        {
            PanelDockConfig = "<DockPanel />",
            FormLayouts = manager.WorkingApplicationLayout.FormLayouts.ToList(),
        });
        manager.RestoreApplicationLayoutDefaults();

        Restart();
        manager = ApplicationLayoutManager.Instance;
        Assert.Empty(manager.WorkingApplicationLayout.FormLayouts);
        Assert.True(manager.LoadApplicationLayoutTemplate("Trading"));

        Assert.Equal("<DockPanel />", manager.WorkingApplicationLayout.PanelDockConfig);
        var configs = manager.GetFormLayout("frmSWTradeDMA").FormLayoutConfigs;
        Assert.Equal("dgvPositions", Assert.IsType<DataGridViewSettings>(configs[0]).DataGridName);
        Assert.Equal("BTC-USDT", Assert.IsType<DOMTraderSettings>(configs[1]).SymbolSW);
    }

    [Fact]
    public void Layout_ChangedAfterLoadingATemplate_LeavesTheTemplateAsSaved()
    {
        var manager = ApplicationLayoutManager.Instance;
        manager.SaveTemplate("Orders", new ApplicationLayout
        {
            FormLayouts = { new FormLayout { FormName = "frmSWOrders" } },
        });
        Assert.True(manager.LoadApplicationLayoutTemplate("Orders"));
        manager.SaveFormLayout(new FormLayout { FormName = "frmCli" });

        Restart();
        var template = UserSettings.Instance.AvailableApplicationLayoutTemplates.Single(x => x.Name == "Orders");
        Assert.Equal(new[] { "frmSWOrders" }, template.FormLayouts.Select(x => x.FormName));
    }

    [Fact]
    public void Layout_OfAFormSavedAfterTheWorkingLayout_IsReadBackOnTheNextStart()
    {
        var manager = ApplicationLayoutManager.Instance;
        // At exit the main window saves the whole working layout, then other forms still closing save theirs.
        manager.SaveWorkingLayout(new ApplicationLayout { PanelDockConfig = "<DockPanel />" });
        manager.SaveFormLayout(new FormLayout { FormName = "frmApiKeyManager" });

        Restart();
        Assert.Equal(new[] { "frmApiKeyManager" }, ApplicationLayoutManager.Instance.WorkingApplicationLayout.FormLayouts.Select(x => x.FormName));
    }
}
