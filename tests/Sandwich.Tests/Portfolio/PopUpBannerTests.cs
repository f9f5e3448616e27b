using System.Reflection;
using System.Windows.Forms;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Xunit;
using Utils = Sandwich.Forms.Utils;

namespace Sandwich.Tests.Portfolio;

public class PopUpBannerTests
{
    [Fact]
    public void Main_window_banner_links_each_bracketed_part_to_its_callback_and_keeps_one_banner_per_type()
    {
        var panel = new Panel { Visible = false };
        int clicked = 0;
        Utils.CreatePopUpNotification(new PopUpNotification("Binance -> RATE LIMITS LOW See [more...]", () => clicked++) { PopUpType = PopUpType.RateLimitWarning, CloseAfterLinkClick = true }, panel);
        Utils.CreatePopUpNotification(new PopUpNotification("Binance -> RATE LIMITS LOW again [more...]", () => clicked++) { PopUpType = PopUpType.RateLimitWarning, CloseAfterLinkClick = true }, panel);
        Utils.CreatePopUpNotification(new PopUpNotification("Payment due") { PopUpType = PopUpType.PaymentDue }, panel);

        Assert.Equal(2, panel.Controls.Count);
        var label = panel.Controls[0].Controls.OfType<LinkLabel>().Single();
        Assert.Equal("Binance -> RATE LIMITS LOW again more...", label.Text);
        var link = Assert.Single(label.Links.Cast<LinkLabel.Link>());
        Assert.Equal("more...", label.Text.Substring(link.Start, link.Length));

        typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(label, new object[] { new LinkLabelLinkClickedEventArgs(link) });
        Assert.Equal(1, clicked);
        Assert.Single(panel.Controls);

        Utils.RemovePopUpNotification(PopUpType.PaymentDue, panel);
        Assert.Empty(panel.Controls);
        Assert.False(panel.Visible);
    }
}
