/*
 * Bybit version of the margin view-model. It chooses the margin field by instrument kind and
 * truncates it to MarginIncreaseDecimals. It rounds the liquidation price to the instrument's
 * price-step decimals, or to the price's own decimals when the step is absent.
 */
using log4net;
using Sandwich.ServiceProviders;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.HelperForms;
internal class AdjustMargin_Bybit : AdjustMargin_Base
{

    #region Constructor
    public AdjustMargin_Bybit(ISWExchange account, SWPositionDTO position, Form frm)
        : base(account, position, frm)
    {
        // Only Bybit accounts are accepted; any other exchange throws.
        if (account.SWExchangeInfo.KeyDTO.ExchangeName != ExchangeName.Bybit)
        {
            throw new Exception("Incorrect exchange account for sellected margin transfer. Bybit account required");
        }
    }
    #endregion

    public async override Task Refresh()
    {

        // USDT perpetuals take quote-currency margin and inverse perpetuals take
        // settlement-currency margin; any other kind keeps the previous CurrentMargin_Value.
        if (Position.ExchangeInstrumentKind == ExchangeInstrumentKind.USDTPerpetual)
        {
            CurrentMargin_Value = Position.MarginTotalQuoteCurrency.GetValueOrDefault();
        }
        else if (Position.ExchangeInstrumentKind == ExchangeInstrumentKind.InversePerpetual)
        {
            CurrentMargin_Value = Position.MarginTotalSettlementCurrency.GetValueOrDefault();
        }

        // Truncates rather than rounds: with 1 decimal the factor is 10, so 12.39 becomes 123.9,
        // then 123, then 12.3. Left as is, the N1 format in CurrentMargin_String would round it up
        // to 12.4.
        var factor = (decimal)Math.Pow(10, MarginIncreaseDecimals);
        CurrentMargin_Value = Math.Truncate(CurrentMargin_Value * factor) / factor;

        CurrentMargin_Currency = Position.SettlementCurrency;
        Max_Currency = Position.SettlementCurrency;
        Liquidation_Currency = Position.QuoteCurrency;
        IncreaseDecrease = IncreaseDecrease;
        // Takes the first instrument whose SymbolExchange matches the position; only its
        // PriceStepSize is used.
        var instrumentDTO = (await WinFormsServiceProvider.SubWay.GetBob(SWExchange.SWExchangeInfo.KeyDTO.ExchangeName, SWExchange.SWExchangeInfo.KeyDTO.Site, true)).GetSWInstruments().Where(x => x.SymbolExchange == Position.SymbolExchange).FirstOrDefault();

        // since Position.LiquidationPriceQuoteCurrency dont contain QuoteCurrency, PriceStepSize is gotten from the instrument data instead.
        var decimals = instrumentDTO.PriceStepSize.HasValue
            ? NumberUtils.GetDecimals(instrumentDTO.PriceStepSize)
            : NumberUtils.GetDecimals(Position.LiquidationPriceQuoteCurrency.GetValueOrDefault())
            ;
        // Without a step size, the decimals come from the liquidation price itself. A missing
        // liquidation price is shown as 0.
        Liquidation_Value = Convert.ToDecimal(Position.LiquidationPriceQuoteCurrency.GetValueOrDefault().ToString($"N{decimals}"));
        // The maximums are copied from the position unchanged; null means no limit is shown.
        Max_Increase = Position.MaxMarginIncrease;
        Max_Decrease = Position.MaxMarginDecrease;
    }
}
