/*
 * Bybit version of the margin-adjustment helper built on AdjustMargin_Base. The constructor
 * accepts only Bybit accounts, and margin amounts always use 4 decimals. Refresh chooses the
 * current margin by instrument kind and truncates it to that precision. It then fills in
 * currencies and limits from the position and downloads the exchange's instruments to set the
 * decimals used when rounding the liquidation price.
 */
using Newtonsoft.Json;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    internal class AdjustMargin_Bybit : AdjustMargin_Base, IDisposable
    {
        public AdjustMargin_Bybit(SandwichManager_Account account, SWPosition position, Form frm) : base(account, position, frm)
        {
            if (account.ExchangeName != MITEVEX.WebService.Models.ExchangeName.Bybit)
            {
                throw new Exception("Incorrect exchange account for sellected margin transfer. Bybit account required");
            }
        }

        public override int MarginIncreaseDecimals()
        {
            return 4;
        }

        public async override Task Refresh()
        {
            // Inverse perpetuals take margin in the quote currency, while linear perpetuals take
            // it in the settlement currency. Any other kind leaves CurrentMargin_Value as it
            // already was.
            if (this.Position.ExchangeInstrumentKind == MITEVEX.WebService.Models.ExchangeInstrumentKind.Bybit_InversPerpetualFuture)
            {
                this.CurrentMargin_Value = this.Position.MarginTotalQuoteCurrency.GetValueOrDefault();
            }
            else if (this.Position.ExchangeInstrumentKind == MITEVEX.WebService.Models.ExchangeInstrumentKind.Bybit_PerpetualFuture)
            {
                this.CurrentMargin_Value = this.Position.MarginTotalSettlementCurrency.GetValueOrDefault();
            }

            // ToZero cuts off the extra digits instead of rounding up. For example, 0.123456
            // becomes 0.1234, and -0.123456 becomes -0.1234.
            this.CurrentMargin_Value = Math.Round(this.CurrentMargin_Value, this.MarginIncreaseDecimals(), MidpointRounding.ToZero);
            this.CurrentMargin_Currency = this.Position.SettlementCurrency;
            this.Max_Currency = this.Position.SettlementCurrency;
            this.Liquidation_Currency = this.Position.QuoteCurrency;
            this.IncreaseDecrease = this.IncreaseDecrease;

            // The instrument list is downloaded again on every refresh because forceDownload is
            // true.
            var swBob = await SubWay.Instance.GetBob(Account.ExchangeName, Account.Site, forceDownload: true);
            var instrument = swBob.GetSWInstruments().Where(x => x.SymbolExchange == this.Position.SymbolExchange).FirstOrDefault();

            int stepSizeDecimals;
            // Some instruments have no price step. In that case the decimals come from the
            // liquidation price itself, so its own precision is kept.
            if (instrument.PriceStepSize.HasValue)
            {
                stepSizeDecimals = NumberUtils.GetDecimals(instrument.PriceStepSize);
            }
            else
            {
                stepSizeDecimals = NumberUtils.GetDecimals(this.Position.LiquidationPriceQuoteCurrency);
            }

            // The value is formatted with "N" to stepSizeDecimals places and parsed back, which
            // rounds it. For example, at 1 place 25.46 becomes 25.5. A missing liquidation price
            // becomes 0.
            this.Liquidation_Value = Convert.ToDecimal(this.Position.LiquidationPriceQuoteCurrency.GetValueOrDefault().ToString($"N{stepSizeDecimals}"));
            this.Max_Increase = this.Position.MaxMarginIncrease;
            this.Max_Decrease = this.Position.MaxMarginDecrease;
        }
    }
}
