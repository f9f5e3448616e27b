using Sandwich.Forms;
using Sandwich.Theming;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Sandwich.Tests.Sandwich;

/// <summary>
/// The theme files shipped in Resources/Themes, read as the main window reads them.
/// </summary>
public class ThemeTests
{
    public ThemeTests() => SandwichServices.Initialize();

    [Fact]
    public void MainDockPanel_TakesThePaletteOfTheSavedThemesFile()
    {
        UserSettings.Instance.SelectedTheme = Theme.Dark;
        using var dockPanel = new DockPanel();

        ThemeManager.SetupWFTheme(dockPanel);

        // The theme class's own palette is light; Dark.json's main window background is dark.
        Assert.True(dockPanel.Theme.ColorPalette.MainWindowActive.Background.GetBrightness() < 0.2f);
    }
}
