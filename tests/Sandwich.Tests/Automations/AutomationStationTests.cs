using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Automations;
using MITEVEX.Models.EngineModels.Automations;
using MITEVEX.Models.EngineModels.Automations.Conditions;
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

    [Fact]
    public Task A_condition_added_after_one_is_removed_is_listed_and_kept_last() => UiThread.Run(() =>
    {
        // As the automation editor lists conditions: three, the middle one removed, then one more added.
        using var list = new ucAddDisplayItem();
        var conditions = Enumerable.Range(1, 4).Select(i => new AutomationCondition_Display(new TimeBasedConditionModel
        {
            Name = "at " + i,
            Parameters = new TimeConditionParameters { ConditionTimeUtc = DateTime.UtcNow.AddDays(i) }
        })).ToList();
        list.BulkAddConditions(conditions.Take(3));
        var middle = VenueTestHelpers.Field<System.Collections.IDictionary>(list, "_labels").Values.Cast<swAutomationLabel>().Single(x => x.DataObject == conditions[1]);
        VenueTestHelpers.Invoke(list, "Lbl_RemoveItem", middle, EventArgs.Empty);
        list.AddCondition(conditions[3]);

        Assert.Equal(new object[] { conditions[0], conditions[2], conditions[3] }, list.GetItems());
        var rows = list.GetItems().Select(item => VenueTestHelpers.Field<System.Collections.IDictionary>(list, "_labels").Values.Cast<swAutomationLabel>().Single(x => x.DataObject == item))
            .Select(x => VenueTestHelpers.Field<TableLayoutPanel>(list, "tableLayoutPanel1").GetCellPosition(x).Row);
        Assert.Equal(new[] { 0, 2, 4 }, rows);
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
    public async Task Delete_is_offered_again_for_a_loaded_automation_after_the_menu_opened_on_one_still_loading()
    {
        var manager = TestEngine.Services.GetRequiredService<AutomationManager>();
        var worker = await TimeTriggered(manager, "deletable");
        try
        {
            await UiThread.Run(() =>
            {
                // As the station lists them: a row whose worker has not loaded yet, and a loaded one.
                using var station = new frmAutomationStation();
                var loading = new AutomationWorker_Display();
                var loaded = new AutomationWorker_Display();
                loaded.Initialize(worker);
                var rows = VenueTestHelpers.Field<System.ComponentModel.IBindingList>(station, "_displayWorkerModels");
                rows.Add(loading);
                rows.Add(loaded);
                var grid = VenueTestHelpers.Field<DataGridView>(station, "dgvAutomationStation");
                grid.BindingContext = new BindingContext();
                var delete = VenueTestHelpers.Field<ToolStripItem>(station, "miRemove");

                grid.Rows[0].Selected = true;
                VenueTestHelpers.Invoke(station, "cmsOptions_Opening", station, new System.ComponentModel.CancelEventArgs());
                Assert.False(delete.Enabled);
                grid.Rows[1].Selected = true;
                VenueTestHelpers.Invoke(station, "cmsOptions_Opening", station, new System.ComponentModel.CancelEventArgs());
                Assert.True(delete.Enabled);
                return Task.CompletedTask;
            });
        }
        finally
        {
            await manager.StopAndRemoveAutomation(worker.AutomationModel);
        }
    }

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
