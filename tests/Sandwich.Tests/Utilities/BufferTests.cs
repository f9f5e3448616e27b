using MITEVEX.Utilities.Buffers;
using Sandwich.Forms.TaskManager.Nannies;
using Xunit;

namespace Sandwich.Tests.Utilities;

public class BufferTests
{
    private readonly IBufferManager _manager = new BufferManager(new TestLogger());

    private static async Task WaitFor(Func<bool> condition)
    {
        for (var i = 0; i < 500 && !condition(); i++)
            await Task.Delay(10);
        Assert.True(condition());
    }

    [Fact]
    public async Task Last_item_buffer_runs_only_the_newest_item_queued_while_the_handler_was_busy()
    {
        var handled = new List<int>();
        var gate = new TaskCompletionSource<bool>();
        var buffer = _manager.CreateLastItemBuffer<int>(async x =>
        {
            lock (handled) handled.Add(x);
            if (x == 1) await gate.Task;
        }, 0, "last");

        await buffer.Enqueue(1);
        await WaitFor(() => handled.Count == 1);
        await buffer.Enqueue(2);
        await buffer.Enqueue(3);
        await buffer.Enqueue(4);
        gate.SetResult(true);

        await WaitFor(() => handled.Count == 2);
        await Task.Delay(50);
        Assert.Equal(new[] { 1, 4 }, handled);
    }

    [Fact]
    public async Task Channel_per_key_buffer_keeps_keys_apart_and_a_busy_key_holds_no_other()
    {
        var handled = new List<string>();
        var gate = new TaskCompletionSource<bool>();
        var buffer = _manager.CreateChannelPerKeyBuffer<string>(async x =>
        {
            lock (handled) handled.Add(x);
            if (x == "A1") await gate.Task;
        }, 0, x => x.Substring(0, 1), "perKey");

        await buffer.Enqueue("A1");
        await WaitFor(() => handled.Count == 1);
        await buffer.Enqueue("A2");
        await buffer.Enqueue("A3");
        await buffer.Enqueue("B1");
        await WaitFor(() => handled.Contains("B1"));
        gate.SetResult(true);

        await WaitFor(() => handled.Contains("A3"));
        await Task.Delay(50);
        Assert.Equal(new[] { "A1", "A3" }, handled.Where(x => x[0] == 'A'));
    }

    [Fact]
    public async Task All_items_buffer_runs_every_item_in_order_except_filtered_ones_and_stops_once_disposed()
    {
        var handled = new List<int>();
        var buffer = _manager.CreateAllItemsBuffer<int>(x => { lock (handled) handled.Add(x); return Task.CompletedTask; }, "all", x => x % 3 == 0);

        for (var i = 1; i <= 7; i++)
            await buffer.Enqueue(i);
        await WaitFor(() => handled.Count == 5);
        Assert.Equal(new[] { 1, 2, 4, 5, 7 }, handled);

        Assert.True(_manager.DisposeOfBuffer(buffer));
        await buffer.Enqueue(8);
        await Task.Delay(50);
        Assert.Equal(5, handled.Count);
        Assert.DoesNotContain(_manager.GetBufferStatuses(), x => x.Name == "all");
    }

    [Fact]
    public async Task Straight_through_buffer_runs_the_handler_before_enqueue_returns()
    {
        var handled = new List<int>();
        var buffer = _manager.CreateStraightThroughBuffer<int>(x => { handled.Add(x); return Task.CompletedTask; }, "straight");

        await buffer.Enqueue(5);

        Assert.Equal(new[] { 5 }, handled);
    }

    [Fact]
    public async Task The_task_manager_row_of_a_buffer_set_to_discard_work_shows_it_and_leaves_the_status_alone()
    {
        _manager.CreateAllItemsBuffer<int>(_ => Task.CompletedTask, "discarding");
        await _manager.SetBufferDiscardWork("discarding", true);
        var status = _manager.GetBufferStatuses().Single(x => x.Name == "discarding");

        var row = new DisplayBufferStatus(status);

        Assert.True(row.DiscardWork);
        Assert.True(status.DiscardWork);
    }

    [Fact]
    public void Single_action_buffers_refuse_a_missing_handler_or_a_negative_delay()
    {
        Assert.Throws<ArgumentException>(() => _manager.CreateLastItemBuffer<int>(null, 0, "noHandler"));
        Assert.Throws<ArgumentException>(() => _manager.CreateAllItemsBuffer<int>(null, "noHandler"));
        Assert.Throws<ArgumentException>(() => _manager.CreateLastItemBuffer<int>(_ => Task.CompletedTask, -1, "negative"));
        Assert.Throws<ArgumentException>(() => _manager.CreateChannelPerKeyBuffer<int>(_ => Task.CompletedTask, -1, x => "k", "negative"));
    }
}
