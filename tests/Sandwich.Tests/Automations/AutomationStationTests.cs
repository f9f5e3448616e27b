using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Automations;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions.CreationParameters;
using Sandwich.PortfolioManager.Forms.Automation;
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

    [Fact]
    public async Task A_selected_automation_whose_state_changes_leaves_the_ui_thread_free()
    {
        var manager = TestEngine.Services.GetRequiredService<AutomationManager>();
        var worker = (AutomationWorker)await manager.CreateAutomation(new AutomationParameters
        {
            Name = "selected",
            Repetition = AutomationRepetition.OnceOnly,
            ConditionParameters = [new TimeConditionParameters { ConditionTimeUtc = DateTime.UtcNow.AddDays(1) }]
        });
        Form form = null!;
        var display = new AutomationWorker_Display();
        await UiThread.Run(async () =>
        {
            // As the station shows it: the side panel of a shown form takes the selected row's worker.
            var insight = new ucAutomationInsight();
            form = new Form();
            form.Controls.Add(insight);
            form.Show();
            display.Initialize(worker);
            await insight.SetAutomationWorker(display);
        });
        // The panel takes a selection through its buffer, on another thread.
        await Task.Delay(1000);

        // Started, the automation's button changes at the station's next refresh, on the UI thread.
        Assert.True(await manager.StartAutomation(worker.AutomationModel.Id));
        await UiThread.Run(() => { display.Update(worker); return Task.CompletedTask; });
        var next = UiThread.Run(() => { form.Close(); return Task.CompletedTask; });

        Assert.Same(next, await Task.WhenAny(next, Task.Delay(TimeSpan.FromSeconds(20))));
        // A running automation would make closing the tests' main window ask first.
        await manager.StopAndRemoveAutomation(worker.AutomationModel);
    }
}
