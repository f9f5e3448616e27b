/*
 * Plain order ticket contract: it builds an order for a side or returns an error message, and it
 * reports its trade confirmation kind.
 */
using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public interface IDefaultTrading : ITradingBase, IDMASelection
    {
        bool GetOrder(OrderSide side, out SWPlaceOrder order, out string errorMessage);
        TradeConfirmationKind PlacementKind { get; }
    }
}
