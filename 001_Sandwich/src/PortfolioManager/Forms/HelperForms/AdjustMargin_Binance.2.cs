/*
 * Binance version of the margin-adjustment helper built on AdjustMargin_Base. The constructor
 * accepts only Binance accounts. MarginIncreaseDecimals sets the precision for margin amounts.
 * Refresh does nothing without both an account and a position. Otherwise it copies the margin,
 * currency and limit values from the position, then downloads the exchange's instruments so it can
 * round the liquidation price to the matching instrument's price-step precision.
 */
using MITEVEX.Engine.ExceptionHandling;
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
    internal class AdjustMargin_Binance : AdjustMargin_Base, IDisposable
    {
        public AdjustMargin_Binance(SandwichManager_Account account, SWPosition position, Form frm) : base(account, position, frm)
        {
            // The exchange is checked when the helper is built, so a mismatched account fails
            // before any margin value is loaded.
            if (account.ExchangeName != MITEVEX.WebService.Models.ExchangeName.Binance)
            {
                throw new Exception("Incorrect exchange account for sellected margin transfer. Binance account required");
            }
        }

        public override int MarginIncreaseDecimals()
        {
            // Quanto perpetuals use 2 decimals and UnTraded perpetuals use 4. A null position or
            // any other kind falls back to 2.
            if (Position != null)
            {
                if (Position.ExchangeInstrumentKind == MITEVEX.WebService.Models.ExchangeInstrumentKind.Binance_PerpetualFuture_Quanto)
                {
                    return 2;
                }
                else if (Position.ExchangeInstrumentKind == MITEVEX.WebService.Models.ExchangeInstrumentKind.Binance_PerpetualFuture_UnTraded)
                {
                    return 4;
                }
            }

            return 2;
        }

        public async override Task Refresh()
        {
            if (Account == null) return;
            if (Position == null) return;

            // A missing total margin becomes 0 through GetValueOrDefault.
            this.CurrentMargin_Value = this.Position.MarginTotalSettlementCurrency.GetValueOrDefault();
            this.CurrentMargin_Currency = this.Position.SettlementCurrency;
            this.Max_Currency = this.Position.SettlementCurrency;
            this.Liquidation_Currency = this.Position.QuoteCurrency;
            this.IncreaseDecrease = this.IncreaseDecrease;

            // forceDownload is true, so each refresh asks for current instrument data rather than
            // an earlier copy.
            var swBob = await SubWay.Instance.GetBob(Account.ExchangeName, Account.Site, forceDownload: true);

            // The instrument is matched to the position by exchange symbol, and the first match is
            // used.
            var instrument = swBob.GetSWInstruments().Where(x => x.SymbolExchange == this.Position.SymbolExchange).FirstOrDefault();
            var stepSizeDecimals = NumberUtils.GetDecimals(instrument.PriceStepSize);

            // The "N" format rounds to stepSizeDecimals places before converting back to decimal.
            // For example, with 2 places 1234.567 becomes 1234.57. A missing liquidation price
            // gives 0.
            this.Liquidation_Value = Convert.ToDecimal(this.Position.LiquidationPriceQuoteCurrency.GetValueOrDefault().ToString($"N{stepSizeDecimals}"));
            this.Max_Increase = this.Position.MaxMarginIncrease;
            this.Max_Decrease = this.Position.MaxMarginDecrease;
        }
    }
}
