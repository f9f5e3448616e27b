using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Automations;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.Tests.Exchanges;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Automations;

public class AutomationStationTests
{
    public AutomationStationTests() => TestEngine.InitializeProgramServices();

    [Fact]
    public Task The_add_action_dialog_opens_at_least_its_minimum_size() => UiThread.Run(() =>
    {
        // As the automation editor opens it.
        using var form = new frmAddAction(null, frmAddAction.AddActionType.Add);
        form.Show();
        var size = form.Size;
        // Closing takes its position and balance subscriptions back.
        form.Close();

        Assert.True(size.Width >= form.MinimumSize.Width && size.Height >= form.MinimumSize.Height, size.ToString());
        return Task.CompletedTask;
    });

    private static async Task<AutomationWorker> TimeTriggered(AutomationManager manager, string name) =>
        (AutomationWorker)await manager.CreateAutomation(new AutomationParameters
        {
            Name = name,
            Repetition = AutomationRepetition.OnceOnly,
            ConditionParameters = [new TimeConditionParameters { ConditionTimeUtc = DateTime.UtcNow.AddDays(1) }]
        });

    [Fact]
    public async Task The_side_panel_follows_the_selected_automation_and_its_state_and_leaves_the_ui_thread_free()
    {
        var manager = TestEngine.Services.GetRequiredService<AutomationManager>();
        var worker = await TimeTriggered(manager, "selected");
        var other = await TimeTriggered(manager, "selected next");
        Form form = null!;
        ucAutomationInsight insight = null!;
        var display = new AutomationWorker_Display();
        var otherDisplay = new AutomationWorker_Display();
        try
        {
            await UiThread.Run(async () =>
            {
                // As the station shows it: the side panel of a shown form takes the selected row's worker.
                insight = new ucAutomationInsight();
                form = new Form();
                form.Controls.Add(insight);
                form.Show();
                display.Initialize(worker);
                otherDisplay.Initialize(other);
                await insight.SetAutomationWorker(display);
            });
            // The panel takes a selection through its buffer, on another thread.
            await Task.Delay(1000);

            // Started, the automation's button changes at the station's next refresh, on the UI thread.
            Assert.True(await manager.StartAutomation(worker.AutomationModel.Id));
            await UiThread.Run(() => { display.Update(worker); return Task.CompletedTask; });
            var next = UiThread.Run(() => insight.SetAutomationWorker(otherDisplay));
            Assert.Same(next, await Task.WhenAny(next, Task.Delay(TimeSpan.FromSeconds(20))));
            await Task.Delay(1000);

            // The detail now holds the other automation alone: its name and its one condition.
            await UiThread.Run(() =>
            {
                var detail = VenueTestHelpers.Field<ucAutomationDetail>(insight, "ucAutomationDetail1");
                Assert.Equal("selected next", VenueTestHelpers.Field<ucAutomationHeader>(detail, "_header").AutomationName);
                Assert.Single(VenueTestHelpers.Field<System.Collections.IDictionary>(VenueTestHelpers.Field<ucAddDisplayItem>(detail, "_conditions"), "_labels"));
                return Task.CompletedTask;
            });
        }
        finally
        {
            // A running automation would make closing the tests' main window ask first.
            await manager.StopAndRemoveAutomation(worker.AutomationModel);
            await manager.StopAndRemoveAutomation(other.AutomationModel);
            var closed = UiThread.Run(() => { form?.Close(); return Task.CompletedTask; });
            await Task.WhenAny(closed, Task.Delay(TimeSpan.FromSeconds(20)));
        }
    }
}
