/*
 * Registers the buy command name and sends execution to the inherited BuySell action, the same
 * action SellCommand uses.
 */
using Sandwich.PortfolioManager;
using Sandwich.PortfolioManager.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    public class BuyCommand : OrderCommand
    {
        public override CommandName CMDName { get; } = CommandName.buy;

        public BuyCommand(IOutputWindow outputWindow) : base(outputWindow) { }

        protected override Func<string[], Task> CommandAction => BuySell;
    }
}
