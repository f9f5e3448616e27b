using Sandwich.PortfolioManager.Forms.Automation;
using Sandwich.Tests.Utilities;
using Xunit;

namespace Sandwich.Tests.Automations;

public class AddActionFormTests
{
    public AddActionFormTests() => TestEngine.InitializeProgramServices();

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
}
