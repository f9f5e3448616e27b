/*
 * Adds display values to the account instrument record: quantity and price strings from
 * NumberUtils.FormatQuantity, a favourite flag, a 16x16 coin image for the base currency and the
 * instrument-kind text. It also checks whether another instance's margin or hedge settings differ
 * from this one.
 */
using System.Drawing;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using Sandwich.Theming;

namespace Sandwich.Forms;

public record SWInstrument_Display : AccountInstrumentDTO
{
    public string MinQuantityString => NumberUtils.FormatQuantity(MinQuantity);
    public string QuantityStepSizeString => NumberUtils.FormatQuantity(QuantityStepSize);
    public string PriceStepSizeString => NumberUtils.FormatQuantity(PriceStepSize);

    public string MinValueString => NumberUtils.FormatQuantity(MinValue);

    /// <summary>
    /// As a field of a record, this flag takes part in the generated value equality, so two
    /// instruments that differ only in favourite status compare unequal.
    /// </summary>
    bool _isFavourite;
    public bool IsFavourite
    {
        get => _isFavourite;
        set => _isFavourite = value;
    }
    public Image CoinImage => ImageUtils.GetCoinImage(BaseCurrency, 16, 16);

    public bool MarginModeUpdateRequired(SWInstrument_Display instrument) =>
        MarginMode != instrument.MarginMode ||
        CrossMarginLeverage != instrument.CrossMarginLeverage ||
        IsolatedMarginLeverage != instrument.IsolatedMarginLeverage;

    public bool HedgeModeUpdateRequired(SWInstrument_Display instrument) => HedgeMode != instrument.HedgeMode;

    public string DisplayInstrumentKind => this.GetInstrumentKindSW().ToDisplayString();
    public override string ToString() => $"{SymbolExchange}, IsHedged: {HedgeMode}, {this.GetInstrumentKindSW()}";
}
