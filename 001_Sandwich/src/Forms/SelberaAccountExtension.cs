/*
 * Extends AccountInstrument for display. It adds a favourite flag, formatted quantity and value
 * limits, a 20x20 coin image and a readable instrument kind. Equality uses only exchange name,
 * site, instrument kind and exchange symbol. The update checks compare margin or hedge settings
 * with another snapshot of the same instrument.
 */
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using System.Drawing;

namespace Sandwich.Forms
{
    public class SWInstrument_Display : AccountInstrument
    {
        public bool IsFavourite { get; set; }

        /// <summary>
        /// Each string property reformats on every read, so it follows changes to the underlying
        /// number.
        /// </summary>
        public string MinQuantityString => FormatQuantity(MinQuantity);
        public string MaxQuantityString => FormatQuantity(MaxQuantity);
        public string QuantityStepSizeString => FormatQuantity(QuantityStepSize);
        public string PriceStepSizeString => FormatQuantity(PriceStepSize);
        public string MinValueString => FormatQuantity(MinValue);

        public Image CoinImage => ImageUtils.GetCoinImage(BaseCurrency, 20, 20);

        /// <summary>
        /// Two snapshots of the same market are equal even when leverage, hedge mode or the
        /// favourite flag differ, so Contains and IndexOf find an instrument by market alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            SWInstrument_Display instrument = obj as SWInstrument_Display;
            // Null, or an object of another type, is never equal.
            if (instrument == null)
                return false;

            if (instrument.ExchangeName != this.ExchangeName)
                return false;

            if (instrument.ExchangeSite != this.ExchangeSite)
                return false;

            if (instrument.ExchangeInstrumentKind != this.ExchangeInstrumentKind)
                return false;

            if (instrument.SymbolExchange != this.SymbolExchange)
                return false;

            return true;
        }

        /// <summary>
        /// True when the margin mode or either leverage differs. For example, the same mode with
        /// cross leverage 10 against 20 returns true. The argument must not be null.
        /// </summary>
        public bool MarginModeUpdateRequired(SWInstrument_Display instrument)
        {
            if (this.MarginMode != instrument.MarginMode)
                return true;

            if (this.CrossMarginLeverage != instrument.CrossMarginLeverage)
                return true;

            if (this.IsolatedMarginLeverage != instrument.IsolatedMarginLeverage)
                return true;

            return false;
        }

        public bool HedgeModeUpdateRequired(SWInstrument_Display instrument)
        {
            return this.HedgeMode != instrument.HedgeMode;
        }

        public string DisplayInstrumentKind => InstrumentKindSWExtension.DisplayString(InstrumentKindSW);

        /// <summary>
        /// Prints HedgeMode under the label "IsHedged".
        /// </summary>
        public override string ToString()
        {
            return SymbolExchange + ", " + "IsHedged: " + HedgeMode + ", " + InstrumentKindSW;
        }
    }


    public static class InstrumentKindSWExtension
    {
        /// <summary>
        /// Four swap kinds get fixed labels. Any other kind falls back to its enum name.
        /// </summary>
        public static string DisplayString(this InstrumentKindSW instrumentKindSW)
        {
            switch (instrumentKindSW)
            {
                case InstrumentKindSW.CpxSwap:
                    return "Coin-M Perp";
                case InstrumentKindSW.CpsSwap:
                    return "Coin-M Future";
                case InstrumentKindSW.UsdtpxSwap:
                    return "USDⓈ-M Perp";
                case InstrumentKindSW.UsdtpsSwap:
                    return "USDⓈ-M Future";
                default:
                    return instrumentKindSW.ToString();
            }
        }


    }
}
