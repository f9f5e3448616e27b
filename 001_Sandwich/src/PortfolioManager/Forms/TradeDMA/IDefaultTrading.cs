using MITEVEX.Models;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Utilities;
using MITEVEX.Models.EngineModels.Utilities.Exchanges;
using MITEVEX.Models.EngineModels.Utilities.Exchanges.SpreaderInst;
using MITEVEX.WebService.Models;
using MITEVEX.WebService.Models.SpreaderInst;
using Exchange_SWBundle = MITEVEX.Models.SW_ObjectBundle<MITEVEX.WebService.Models.SW_Exchange, MITEVEX.WebService.Models.SWExchangeMetaData>;

namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    public interface IDefaultTrading : ITradingBase, IDMASelection
    {
        /// <summary>
        /// On false, order is not usable and errorMessage explains why.
        /// </summary>
        bool GetOrder(OrderSide side, out SWPlaceOrder order, out string errorMessage);
        TradeConfirmationKind PlacementKind { get; }
    }
}
