/*
 * Wraps a position DTO as a grid row that can also stand for a group of positions. A row is built
 * by copying a DTO and then applying Update. Later DTOs for the same position, matched with
 * Contains, go through Update, which stamps UpdateDateTime again. For grouped rows,
 * AggregateValuesForSingleProperty is called once per column with the group's rows. It returns
 * either a combined value or null when the rows have no meaningful common value. PropertyChanged
 * fires only when a caller invokes RaisePropertyChange.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Sandwich.CustomControls.AdvancedDataGridView;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.DTO.Public;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Because this is a record, generated equality compares every instance field, including _ID,
    /// the list reference and the timestamp, so two rows built from the same DTO still compare
    /// unequal.
    /// </summary>
    public record DisplayPosition : SWPositionDTO, IAggregator<DisplayPosition>, IDisplayObject<SWPositionDTO>, IDisplayObject
    {
        #region Fields

        /// <summary>
        /// Per-row key, separate from the position's own Id. A record with-expression copies this
        /// field, so such a copy shares the ID of its source.
        /// </summary>
        private readonly Guid _ID = Guid.NewGuid();
        /// <summary>
        /// Handed out by reference through LastUpdatedProperties. Nothing in this type fills or
        /// clears it, so its contents belong to whichever caller writes to it.
        /// </summary>
        private readonly List<string> _lastUpdatedProperties = [];

        /// <summary>
        /// Set at construction and reset on each Update, so it holds the time the latest DTO was
        /// applied here.
        /// </summary>
        private DateTime _updateDateTime = DateTime.Now;

        private bool _isBeingTraded = false;
        
        #endregion
        
        #region Constructors

        public DisplayPosition() { }

        /// <summary>
        /// Starts as a copy of the position (Update copies only the settable ISWPosition members, so
        /// the get-only exchange and instrument fields come from here), then goes through Update, so
        /// the timestamp and currency conversions are set from the start.
        /// </summary>
        public DisplayPosition(SWPositionDTO position) : base(position) => Update(position);

        #endregion
        
        #region Public Properties

        public Guid ID => _ID;
        public List<string> LastUpdatedProperties => _lastUpdatedProperties;
        public DateTime UpdateDateTime { get => _updateDateTime; set => _updateDateTime = value; }

        public bool IsBeingTraded { get => _isBeingTraded; set => _isBeingTraded = value; }

        /// <summary>
        /// Zero counts as a buy: a quantity of -5 gives Sell, while 0 and 5 both give Buy.
        /// </summary>
        public BuySell BuySell => QuantityExchange >= 0 ? BuySell.Buy : BuySell.Sell;
        
        #endregion

        #region Public Methods

        /// <summary>
        /// The leading true lets each condition start with &amp;&amp;. Exchange name is not
        /// compared, so positions that differ only there still match. A null argument throws when
        /// its members are read.
        /// </summary>
        public bool Contains(SWPositionDTO sw_object) => true
            && InstrumentKind == sw_object.InstrumentKind
            && SymbolExchange == sw_object.SymbolExchange
            && Id == sw_object.Id;
            
        /// <summary>
        /// The null-conditional call does nothing when no handler is attached. The name is passed
        /// on unchecked, so a wrong name simply refreshes nothing.
        /// </summary>
        public void RaisePropertyChange(string propName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));


        public void Update(SWPositionDTO s)
        {
            // Stamped before the copy, so it records when the update was applied here, not when
            // the DTO was produced. Update itself raises no PropertyChanged.
            UpdateDateTime = DateTime.Now;
            // The explicit cast picks the extension overload that takes ISWPosition.
            SWModelsDTOPrivateExtensions.Update(this, (ISWPosition) s);
            
            // update the currency conversion if there is a new value
            if (CurrencyConversions != s.CurrencyConversions)
                CurrencyConversions = s.CurrencyConversions;
        }

        #endregion
        
        #region Implement IDisplayable

        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Combines one column across the rows of a group. Amounts in base, quote or settlement
        /// currency are summed only when every row shares that currency. User-currency amounts are
        /// summed with no check. Missing amounts count as 0. Strings, bools and enums are shown
        /// only when all rows agree. Anything else yields null, which leaves the group cell blank.
        /// With an empty list, every currency check and the default branch give null, while the
        /// user-currency sums give 0.
        /// </summary>
        public object? AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayPosition> values)
        {
            switch (property.Name)
            {
                // Example: two EUR rows with 100 and null give 100, while an EUR row and a USD row
                // give null, because their sum would mix currencies.
                case nameof(MarginInitialBaseCurrency):
                    // can only sum values if they have the same base currency
                    return values.Select(x => x.BaseCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.MarginInitialBaseCurrency ?? 0)
                        : null;

                case nameof(MarginMaintenanceBaseCurrency):
                    return values.Select(x => x.BaseCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.MarginMaintenanceBaseCurrency ?? 0)
                        : null;

                case nameof(MarginTotalBaseCurrency):
                    return values.Select(x => x.BaseCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.MarginTotalBaseCurrency ?? 0)
                        : null;

                case nameof(MarginInitialQuoteCurrency):
                    return values.Select(x => x.QuoteCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.MarginInitialQuoteCurrency ?? 0)
                        : null;

                case nameof(MarginMaintenanceQuoteCurrency):
                    return values.Select(x => x.QuoteCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.MarginMaintenanceQuoteCurrency ?? 0)
                        : null;

                case nameof(MarginTotalQuoteCurrency):
                    return values.Select(x => x.QuoteCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.MarginTotalQuoteCurrency ?? 0)
                        : null;

                case nameof(MarginInitialSettlementCurrency):
                    return values.Select(x => x.SettlementCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.MarginInitialSettlementCurrency ?? 0)
                        : null;

                case nameof(MarginMaintenanceSettlementCurrency):
                    return values.Select(x => x.SettlementCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.MarginMaintenanceSettlementCurrency ?? 0)
                        : null;

                case nameof(MarginTotalSettlementCurrency):
                    return values.Select(x => x.SettlementCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.MarginTotalSettlementCurrency ?? 0)
                        : null;

                // Summed with no currency check, so these cases return a number even for an empty
                // group.
                case nameof(MarginInitialUserCurrency):
                    return values.Sum(x => x.MarginInitialUserCurrency ?? 0);
                case nameof(MarginMaintenanceUserCurrency):
                    return values.Sum(x => x.MarginMaintenanceUserCurrency ?? 0);
                case nameof(MarginTotalUserCurrency):
                    return values.Sum(x => x.MarginTotalUserCurrency ?? 0);

                case nameof(UnrealisedPnLBaseCurrency):
                    return values.Select(x => x.BaseCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.UnrealisedPnLBaseCurrency ?? 0)
                        : null;
                case nameof(RealisedPnLBaseCurrency):
                    return values.Select(x => x.BaseCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.RealisedPnLBaseCurrency ?? 0)
                        : null;
                case nameof(TotalPnLBaseCurrency):
                    return values.Select(x => x.BaseCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.TotalPnLBaseCurrency ?? 0)
                        : null;

                case nameof(UnrealisedPnLQuoteCurrency):
                    return values.Select(x => x.QuoteCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.UnrealisedPnLQuoteCurrency ?? 0)
                        : null;

                case nameof(RealisedPnLQuoteCurrency):
                    return values.Select(x => x.QuoteCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.RealisedPnLQuoteCurrency ?? 0)
                        : null;

                case nameof(TotalPnLQuoteCurrency):
                    return values.Select(x => x.QuoteCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.TotalPnLQuoteCurrency ?? 0)
                        : null;

                case nameof(UnrealisedPnLSettlementCurrency):
                    return values.Select(x => x.SettlementCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.UnrealisedPnLSettlementCurrency ?? 0)
                        : null;

                case nameof(RealisedPnLSettlementCurrency):
                    return values.Select(x => x.SettlementCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.RealisedPnLSettlementCurrency ?? 0)
                        : null;

                case nameof(TotalPnLSettlementCurrency):
                    return values.Select(x => x.SettlementCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.TotalPnLSettlementCurrency ?? 0)
                        : null;

                case nameof(UnrealisedPnLUserCurrency):
                    return values.Sum(x => x.UnrealisedPnLUserCurrency ?? 0);
                case nameof(RealisedPnLUserCurrency):
                    return values.Sum(x => x.RealisedPnLUserCurrency ?? 0);
                case nameof(TotalPnLUserCurrency):
                    return values.Sum(x => x.TotalPnLUserCurrency ?? 0);

                // Needs one shared unit. If that unit is "cont", all rows must also share
                // SymbolSW. Example: 3 cont and 2 cont of one symbol give 5, while the same
                // quantities on two symbols give null. First() is reached only when a unit was
                // found, so the list is not empty there.
                case nameof(QuantityExchange):
                    return values.Select(x => x.QuantityExchangeUnit).Distinct().Count() == 1
                        ? values.First().QuantityExchangeUnit != "cont" || values.Select(x => x.SymbolSW).Distinct().Count() == 1
                            ? values.Sum(x => x.QuantityExchange)
                            : null
                        : null;

                // Entry quantities use the same currency gate as margin and PnL, but are summed
                // without the ?? 0 fallback.
                case nameof(EntryQuantityBaseCurrency):
                    return values.Select(x => x.BaseCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.EntryQuantityBaseCurrency)
                        : null;
                case nameof(EntryQuantityQuoteCurrency):
                    return values.Select(x => x.QuoteCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.EntryQuantityQuoteCurrency)
                        : null;
                // User-currency entry and current values are summed unconditionally, like the
                // other user-currency columns.
                case nameof(EntryQuantityInCurrentUserCurrency):
                    return values.Sum(x => x.EntryQuantityInCurrentUserCurrency ?? 0);
                case nameof(CurrentValueUserCurrency):
                    return values.Sum(x => x.CurrentValueUserCurrency ?? 0);

                // Base and quote exposures are summed only when the currencies match, like the
                // margin and PnL cases.
                case nameof(ExposureBaseCurrency):
                    return values.Select(x => x.BaseCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.ExposureBaseCurrency ?? 0)
                        : null;
                case nameof(ExposureQuoteCurrency):
                    return values.Select(x => x.QuoteCurrency).Distinct().Count() == 1
                        ? values.Sum(x => x.ExposureQuoteCurrency ?? 0)
                        : null;
                case nameof(ExposureUserCurrency):
                    return values.Sum(x => x.ExposureUserCurrency ?? 0);

                // Group rows never show an update time.
                case nameof(UpdateDateTime):
                    return null;

                default:
                    // Only types whose values can be shown as a shared label are compared.
                    // Numbers, dates and other types not named above drop through to the final
                    // null.
                    if (property.PropertyType == typeof(string)
                        || property.PropertyType == typeof(bool)
                        || property.PropertyType.IsEnum)
                    {
                        // Distinct works on boxed values with their own Equals, so equal strings
                        // or equal enum members collapse to one entry. Nulls also collapse.
                        // Example: "BTC", "BTC" gives "BTC", while "BTC", "ETH" gives null.
                        var values_ = values
                            .Select(x => property.GetValue(x))
                            .Distinct()
                            .ToList();

                        return values_.Count == 1
                            ? values_.Single()
                            : null;
                    }
                    break;
            }

            // Reached by the default branch for any property type that is not string, bool or
            // enum.
            return null;
        }

        public void RaisePropertiesChanged(List<PropertyInfo> updatedProperties)
        {
        }
        
        #endregion

        #region Overrides

        /// <summary>
        /// Example: symbol ABC on exchange XYZ with quantity 2.5 in unit cont gives "ABC on XYZ 2.5
        /// cont".
        /// </summary>
        public override string? ToString() => $"{SymbolExchange} on {ExchangeName} {QuantityExchange} {QuantityExchangeUnit}";

        #endregion
    }
}
