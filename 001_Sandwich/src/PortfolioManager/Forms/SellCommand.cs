/*
 * Registers the sell command name and sends execution to the inherited BuySell action, the same
 * action BuyCommand uses.
 */
using Sandwich.PortfolioManager;
using Sandwich.PortfolioManager.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    public class SellCommand : OrderCommand
    {
        public override CommandName CMDName { get; } = CommandName.sell;

        public SellCommand(IOutputWindow outputWindow) : base(outputWindow) { }

        protected override Func<string[], Task> CommandAction => BuySell;
    }
}
