/*
 * Holds the saved layout options of one DOM trader window, plus a store of per-instrument
 * overrides for lot size and price grouping. DOMInstrumentSettings stores an override only when it
 * differs from the instrument's own step size. Setting a value equal to that default deletes any
 * stored override, and lookups fall back to the step size, then to 1.0. Overrides are keyed by
 * exchange name and symbol together.
 */
using Sandwich.Forms;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;

namespace Sandwich.PortfolioManager.Forms.DOMTrader
{
    /// <summary>
    /// Options saved as a form layout config; LayoutConfigType tells the layout store which kind of
    /// config this is.
    /// </summary>
    public class DOMTraderSettings : FormLayoutConfig
    {
        public override FormLayoutConfigType LayoutConfigType => FormLayoutConfigType.DOMTraderSettings;

        public string DOMTraderName { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite Site { get; set; }
        public string SymbolSW { get; set; }
        public bool LockToMidPrice { get; set; } = false;
        public decimal GroupingIncrement { get; set; }
        public bool AbbreviateQuantities { get; set; } = false;
        public bool ShowQuantitiesInLotSize { get; set; } = false;
        public bool ShowVolumeColumns { get; set; } = false;
        public bool ShowVWAP { get; set; } = false;
        public int UpdateSpeedMilliseconds { get; set; } = 100;
        /// <summary>
        /// Same default as DOMVolumeHelper.VolumeProfilePeriodMinutes.
        /// </summary>
        public int VolumeProfilePeriodMinutes { get; set; } = 1;
        public DOMScaleDistribution ScaleDistribution { get; set; }
        public bool ShowAlgoOrders { get; set; } = true;
    }

    public class DOMInstrumentSettings
    {
        /// <summary>
        /// Read-only views exposing only the stored overrides, not the instrument defaults.
        /// </summary>
        public IReadOnlyDictionary<string, decimal> InstrumentLotSizes => _instrumentLotSizes;
        public IReadOnlyDictionary<string, decimal> InstrumentGrouping => _instrumentGrouping;

        private Dictionary<string, decimal> _instrumentLotSizes = new Dictionary<string, decimal>();
        private Dictionary<string, decimal> _instrumentGrouping = new Dictionary<string, decimal>();

        /// <summary>
        /// Returns 1.0 for a null instrument, the stored override if there is one, otherwise
        /// QuantityStepSize, or 1.0 when that is null.
        /// </summary>
        public decimal GetInstrumentLotSize(SWInstrumentDTO instrument)
        {
            if (instrument == null)
                return 1.0m;

            string key = GetKey(instrument.ExchangeName, instrument.SymbolSW);
            if (!_instrumentLotSizes.TryGetValue(key, out decimal lotSize))
                return instrument.QuantityStepSize ?? 1.0m; //use the trading site default

            return lotSize;
        }

        /// <summary>
        /// Null instruments and non-positive sizes are ignored. Example with step size 0.001:
        /// setting 0.01 stores an override, and setting 0.001 later removes it; setting 0.001 with
        /// no override stored changes nothing.
        /// </summary>
        public void SetInstrumentLotSize(SWInstrumentDTO instrument, decimal lotSize)
        {
            if (instrument == null)
                return;

            if (lotSize <= 0)
                return;

            string key = GetKey(instrument.ExchangeName, instrument.SymbolSW);

            decimal originalLotSize = instrument.QuantityStepSize ?? 1.0m;
            if (_instrumentLotSizes.ContainsKey(key))
            {
                if (lotSize == originalLotSize)
                {
                    _instrumentLotSizes.Remove(key);
                    return;
                }

                _instrumentLotSizes[key] = lotSize;
                return;
            }

            if (lotSize != originalLotSize)
                _instrumentLotSizes.Add(key, lotSize);
        }

        /// <summary>
        /// Same lookup as GetInstrumentLotSize, but it falls back to PriceStepSize.
        /// </summary>
        public decimal GetInstrumentGroupingSize(SWInstrumentDTO instrument)
        {
            if (instrument == null)
                return 1.0m;

            string key = GetKey(instrument.ExchangeName, instrument.SymbolSW);
            if (!_instrumentGrouping.TryGetValue(key, out decimal groupSize))
                return instrument.PriceStepSize ?? 1.0m; //use the trading site default

            return groupSize;
        }

        /// <summary>
        /// Same rules as SetInstrumentLotSize, measured against PriceStepSize.
        /// </summary>
        public void SetInstrumentGroupingSize(SWInstrumentDTO instrument, decimal groupingSize)
        {
            if (instrument == null)
                return;

            if (groupingSize <= 0)
                return;

            string key = GetKey(instrument.ExchangeName, instrument.SymbolSW);

            decimal originalGroupSize = instrument.PriceStepSize ?? 1.0m;
            if (_instrumentGrouping.ContainsKey(key))
            {
                if (groupingSize == originalGroupSize)
                {
                    _instrumentGrouping.Remove(key);
                    return;
                }

                _instrumentGrouping[key] = groupingSize;
                return;
            }

            if (groupingSize != originalGroupSize)
                _instrumentGrouping.Add(key, groupingSize);
        }

        /// <summary>
        /// The enum name and the symbol are joined with '|', so the same symbol on different
        /// exchanges gets separate keys.
        /// </summary>
        private string GetKey(ExchangeName exchangeName, string symbolSW)
        {
            return $"{exchangeName}|{symbolSW}";
        }
    }
}
