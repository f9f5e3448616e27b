/*
 * Binance version of the margin view-model. Refresh copies the settlement-currency margin, the
 * maximums and the liquidation price from the position. It rounds the liquidation price to the
 * decimals of the instrument's price step.
 */
using log4net;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.HelperForms;
internal class AdjustMargin_Binance : AdjustMargin_Base
{

    #region Constructor
    public AdjustMargin_Binance(ISWExchange account, SWPositionDTO position, Form frm)
        : base(account, position, frm)
    {
        // Only Binance accounts are accepted; any other exchange throws.
        if (account.SWExchangeInfo.KeyDTO.ExchangeName != ExchangeName.Binance)
            throw new Exception("Incorrect exchange account for sellected margin transfer. Binance account required");
    }
    #endregion

    public async override Task Refresh()
    {

        // Both references are null after Dispose, so a late feed update does nothing.
        if (SWExchange == null)
            return;

        // DTO hasn't been supplied
        if (Position == null)
            return;

        CurrentMargin_Value = Position.MarginTotalSettlementCurrency.GetValueOrDefault();
        CurrentMargin_Currency = Position.SettlementCurrency;
        Max_Currency = Position.SettlementCurrency;
        Liquidation_Currency = Position.QuoteCurrency;
        IncreaseDecrease = IncreaseDecrease;
        // Loads the exchange's instrument list and takes the first instrument whose SymbolExchange
        // matches the position; its price step sets the display decimals.
        var priceStepSize = (await WinFormsServiceProvider.SubWay.GetBob(SWExchange.SWExchangeInfo.KeyDTO.ExchangeName, SWExchange.SWExchangeInfo.KeyDTO.Site, true)).GetSWInstruments().Where(x => x.SymbolExchange == Position.SymbolExchange).FirstOrDefault().PriceStepSize;
        var decimals = NumberUtils.GetDecimals(priceStepSize);

        var liquidation = Position.LiquidationPriceQuoteCurrency.GetValueOrDefault();
        // Formatting to N{decimals} and parsing back stores an already rounded value; if the step
        // gives 2 decimals, 123.4567 becomes 123.46. A missing price is stored as 0.
        Liquidation_Value = Convert.ToDecimal(liquidation.ToString($"N{decimals}"));
        Max_Increase = Position.MaxMarginIncrease;
        Max_Decrease = Position.MaxMarginDecrease;
    }
}
