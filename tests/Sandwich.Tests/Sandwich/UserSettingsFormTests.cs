using System.Reflection;
using MITEVEX.Models.DTO.Settings;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms.ClosePositionAlgoSettings;
using Sandwich.Tests.Exchanges;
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

    [Fact]
    public Task A_new_close_position_algo_is_added_from_the_Smart_TWAP_ticket_on_Create() => UiThread.Run(() =>
    {
        using var list = new swListBox();
        using var form = new frmAddOrEditClosePositionAlgo(list);
        form.Show();
        var footer = VenueTestHelpers.Field<swFormFooter>(form, "swFormFooter1");
        VenueTestHelpers.Field<swButton>(footer, "btnProceed").PerformClick();

        Assert.Equal(DialogResult.OK, form.DialogResult);
        var added = Assert.IsType<ClosePositionWithTWAPConfiguration>(Assert.Single(list.Items.Cast<DisplayClosingAlgo>()).Prms);
        Assert.Equal(("New SmartTWAP", 300, 0.05m), (added.DisplayName, added.TotalTimeSpanInSeconds, added.Deviation));
        return Task.CompletedTask;
    });
}
