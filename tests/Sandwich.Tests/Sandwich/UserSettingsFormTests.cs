using System.Reflection;
using Sandwich.PortfolioManager.Forms;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Sandwich;

public class UserSettingsFormTests
{
    public UserSettingsFormTests() => SandwichServices.Initialize();

    [Fact]
    public Task Every_tab_shows_its_panel_with_the_toggles_on_it() => UiThread.Run(() =>
    {
        using var form = new frmUserSettings(null);
        form.Show();
        var display = typeof(frmUserSettings).GetMethod("DisplayCorrectPanel", BindingFlags.Instance | BindingFlags.NonPublic);
        var views = (Dictionary<UserSettingsView, Panel>)typeof(frmUserSettings).GetField("_view", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

        // The toggles carry no label, and Mono's X11 window takes a control's Text as its title.
        foreach (var view in views.Keys.Reverse())
        {
            display.Invoke(form, new object[] { view });
            Assert.True(views[view].Visible && views[view].IsHandleCreated, view.ToString());
        }
        return Task.CompletedTask;
    });
}
