/*
 * Defines the buy and sell commands, which differ only in CMDName. Both run the BuySell handler
 * inherited from OrderCommand with the parsed arguments.
 */
namespace Sandwich.PortfolioManager.Forms;

public class BuyCommand : OrderCommand
{
    public override CommandName CMDName { get; } = CommandName.buy;

    public BuyCommand(IOutputWindow outputWindow) : base(outputWindow) { }

    protected override Func<string[], Task> CommandAction => BuySell;
}
public class SellCommand : OrderCommand
{
    public override CommandName CMDName { get; } = CommandName.sell;

    public SellCommand(IOutputWindow outputWindow) : base(outputWindow) { }

    protected override Func<string[], Task> CommandAction => BuySell;
}
