/*
 * Keeps a grid row's copy of an exchange position in step with fresh SWPosition snapshots and
 * supplies the values shown on grouped rows. Update copies each field that differs from the
 * incoming snapshot and records the changed field names in LastUpdatedProperties. If anything
 * changed, it also stamps UpdateDateTime, so a caller can see what changed in the last refresh and
 * when. Contains decides which row a new snapshot belongs to, and it does so by identity fields,
 * not by instance. AggregateValuesForSingleProperty gives a group's value for one column: a sum
 * where the rows share the column's currency or unit, otherwise a value common to every row,
 * otherwise null.
 */
using MITEVEX.Engine.Currencies;
using MITEVEX.Engine.Exchanges;
using System.ComponentModel;
using System.Reflection;

namespace Sandwich.PortfolioManager.Forms
{
    public class DisplayPosition : SWPosition, CustomControls.AdvancedDataGridView.IAggregator<DisplayPosition>, CustomControls.AdvancedDataGridView.IDisplayObject<SWPosition>, CustomControls.AdvancedDataGridView.IDisplayObject
    {
        /// <summary>
        /// Local row identity, drawn fresh for each instance. It is separate from the position's
        /// own Id, which Update overwrites from the snapshot, and nothing in this class ever
        /// changes it.
        /// </summary>
        public Guid ID { get; } = Guid.NewGuid();

        /// <summary>
        /// Names of the fields changed by the most recent Update only, since Update clears the list
        /// before comparing. When anything changed, it ends with UpdateDateTime. Each name comes
        /// from nameof, so it matches the property name exactly.
        /// </summary>
        public List<string> LastUpdatedProperties { get; } = new List<string>();

        /// <summary>
        /// Local wall-clock time of the last Update that changed at least one tracked field. It is
        /// first set when the instance is built, so a row never updated shows its construction
        /// time.
        /// </summary>
        public DateTime UpdateDateTime { get; set; } = DateTime.Now;

        public DisplayPosition() : base()
        {
        }

        /// <summary>
        /// Builds an empty row and fills it from the snapshot through Update. After construction,
        /// LastUpdatedProperties lists the fields whose snapshot values differed from the base
        /// defaults and passed the null guards.
        /// </summary>
        public DisplayPosition(SWPosition position) : this()
        {
            Update(position);
        }

        /// <summary>
        /// Computed on every read from the stored fields and never stored itself. For that reason
        /// Update never lists it in LastUpdatedProperties, even when its value moves.
        /// </summary>
        public decimal? AbsoluteEntryQuantityInCurrentUserCurrency
        {
            get
            {
                return this.GetAbsoluteEntryQuantityInCurrentUserCurrency();
            }
        }

        /// <summary>
        /// Like the property above, this is derived on each read from the current fields, such as
        /// the mark and liquidation prices. It gets no change tracking of its own.
        /// </summary>
        public decimal? AbsoluteLiquidationPercentageFromMark
        {
            get
            {
                return this.GetAbsoluteLiquidationPercentageFromMark();
            }
        }

        /// <summary>
        /// Update neither copies nor resets this flag, so it keeps whatever the caller last set
        /// across refreshes.
        /// </summary>
        public bool IsBeingTraded { get; set; } = false;

        public MITEVEX.Engine.Exchanges.BuySell BuySell
        {
            get
            {
                // The side comes only from the sign of QuantityExchange: -3 gives SELL and 5 gives
                // BUY. A zero quantity also gives BUY because of the >= test.
                return this.QuantityExchange >= 0 ? BuySell.BUY : BuySell.SELL;
            }
        }

        /// <summary>
        /// Matches a snapshot to this row by InstrumentKind, SymbolExchange and Id together. Two
        /// snapshots with the same Id but a different symbol or kind therefore count as different
        /// rows. The snapshot must not be null, because its members are read directly.
        /// </summary>
        public bool Contains(SWPosition sw_object)
        {
            return true &&
                this.InstrumentKind == sw_object.InstrumentKind &&
                this.SymbolExchange == sw_object.SymbolExchange &&
                this.Id == sw_object.Id
                ;
        }

        /// <summary>
        /// Raises PropertyChanged for one name if anything is subscribed; with no subscribers,
        /// nothing happens. Update never calls this, so callers that want change events must raise
        /// them from LastUpdatedProperties.
        /// </summary>
        public void RaisePropertyChange(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Compares the snapshot with this row field by field, copies each difference and records
        /// its name. The snapshot must not be null. The order of the checks sets the order of names
        /// in LastUpdatedProperties.
        /// </summary>
        public void Update(SWPosition s)
        {
            // The list is cleared first, so after the call it describes only this snapshot and not
            // changes left over from earlier refreshes.
            LastUpdatedProperties.Clear();

            // Fields compared without a null guard, such as ExchangeName, ExchangeSite,
            // InstrumentKind and QuantityExchange, are always taken from the snapshot when they
            // differ. Any value the snapshot carries, null included, replaces the stored one.
            if (this.ExchangeName != s.ExchangeName)
            {
                this.ExchangeName = s.ExchangeName;
                this.LastUpdatedProperties.Add(nameof(ExchangeName));
            }

            if (this.ExchangeSite != s.ExchangeSite)
            {
                this.ExchangeSite = s.ExchangeSite;
                this.LastUpdatedProperties.Add(nameof(ExchangeSite));
            }

            // Null-guarded fields keep their current value when the snapshot has null. A partial
            // snapshot therefore cannot blank out a field that was filled earlier, and a field,
            // once set, can never be cleared back to null through Update.
            if (s.AccountName != null && this.AccountName != s.AccountName)
            {
                this.AccountName = s.AccountName;
                this.LastUpdatedProperties.Add(nameof(AccountName));
            }

            if (s.ApiKeyUniqueId != null && this.ApiKeyUniqueId != s.ApiKeyUniqueId)
            {
                this.ApiKeyUniqueId = s.ApiKeyUniqueId;
                this.LastUpdatedProperties.Add(nameof(ApiKeyUniqueId));
            }

            if (s.Tag != null && this.Tag != s.Tag)
            {
                this.Tag = s.Tag;
                this.LastUpdatedProperties.Add(nameof(Tag));
            }

            if (s.Id != null && this.Id != s.Id)
            {
                this.Id = s.Id;
                this.LastUpdatedProperties.Add(nameof(Id));
            }

            if (this.ExchangeInstrumentKind != s.ExchangeInstrumentKind)
            {
                this.ExchangeInstrumentKind = s.ExchangeInstrumentKind;
                this.LastUpdatedProperties.Add(nameof(ExchangeInstrumentKind));
            }

            if (s.SymbolExchange != null && this.SymbolExchange != s.SymbolExchange)
            {
                this.SymbolExchange = s.SymbolExchange;
                this.LastUpdatedProperties.Add(nameof(SymbolExchange));
            }

            if (s.SymbolSW != null && this.SymbolSW != s.SymbolSW)
            {
                this.SymbolSW = s.SymbolSW;
                this.LastUpdatedProperties.Add(nameof(SymbolSW));
            }

            if (this.InstrumentKind != s.InstrumentKind)
            {
                this.InstrumentKind = s.InstrumentKind;
                this.LastUpdatedProperties.Add(nameof(InstrumentKind));
            }

            if (s.BaseCurrency != null && this.BaseCurrency != s.BaseCurrency)
            {
                this.BaseCurrency = s.BaseCurrency;
                this.LastUpdatedProperties.Add(nameof(BaseCurrency));
            }

            if (s.QuoteCurrency != null && this.QuoteCurrency != s.QuoteCurrency)
            {
                this.QuoteCurrency = s.QuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(QuoteCurrency));
            }

            if (s.UserCurrency != null && this.UserCurrency != s.UserCurrency)
            {
                this.UserCurrency = s.UserCurrency;
                this.LastUpdatedProperties.Add(nameof(UserCurrency));
            }

            if (s.SettlementCurrency != null && this.SettlementCurrency != s.SettlementCurrency)
            {
                this.SettlementCurrency = s.SettlementCurrency;
                this.LastUpdatedProperties.Add(nameof(SettlementCurrency));
            }

            if (this.PositionSide != s.PositionSide)
            {
                this.PositionSide = s.PositionSide;
                this.LastUpdatedProperties.Add(nameof(PositionSide));
            }

            if (this.CanCloseAtMarket != s.CanCloseAtMarket)
            {
                this.CanCloseAtMarket = s.CanCloseAtMarket;
                this.LastUpdatedProperties.Add(nameof(CanCloseAtMarket));
            }

            // A change here also changes the derived BuySell. BuySell is not recorded itself, so
            // only QuantityExchange appears in the list.
            if (this.QuantityExchange != s.QuantityExchange)
            {
                this.QuantityExchange = s.QuantityExchange;
                this.LastUpdatedProperties.Add(nameof(QuantityExchange));
            }

            if (s.QuantityExchangeUnit != null && this.QuantityExchangeUnit != s.QuantityExchangeUnit)
            {
                this.QuantityExchangeUnit = s.QuantityExchangeUnit;
                this.LastUpdatedProperties.Add(nameof(QuantityExchangeUnit));
            }

            if (this.EntryQuantityBaseCurrency != s.EntryQuantityBaseCurrency)
            {
                this.EntryQuantityBaseCurrency = s.EntryQuantityBaseCurrency;
                this.LastUpdatedProperties.Add(nameof(EntryQuantityBaseCurrency));
            }

            if (this.EntryQuantityQuoteCurrency != s.EntryQuantityQuoteCurrency)
            {
                this.EntryQuantityQuoteCurrency = s.EntryQuantityQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(EntryQuantityQuoteCurrency));
            }

            // Like the other null-guarded figures, a snapshot with no user-currency entry quantity
            // leaves the earlier figure in place. It does not reset the figure to zero or to null.
            if (s.EntryQuantityInCurrentUserCurrency != null && this.EntryQuantityInCurrentUserCurrency != s.EntryQuantityInCurrentUserCurrency)
            {
                this.EntryQuantityInCurrentUserCurrency = s.EntryQuantityInCurrentUserCurrency;
                this.LastUpdatedProperties.Add(nameof(EntryQuantityInCurrentUserCurrency));
            }

            if (s.ExposureCurrency != null && this.ExposureCurrency != s.ExposureCurrency)
            {
                this.ExposureCurrency = s.ExposureCurrency;
                this.LastUpdatedProperties.Add(nameof(ExposureCurrency));
            }

            if (s.ExposureBaseCurrency != null && this.ExposureBaseCurrency != s.ExposureBaseCurrency)
            {
                this.ExposureBaseCurrency = s.ExposureBaseCurrency;
                this.LastUpdatedProperties.Add(nameof(ExposureBaseCurrency));
            }

            if (s.ExposureQuoteCurrency != null && this.ExposureQuoteCurrency != s.ExposureQuoteCurrency)
            {
                this.ExposureQuoteCurrency = s.ExposureQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(ExposureQuoteCurrency));
            }

            if (s.ExposureUserCurrency != null && this.ExposureUserCurrency != s.ExposureUserCurrency)
            {
                this.ExposureUserCurrency = s.ExposureUserCurrency;
                this.LastUpdatedProperties.Add(nameof(ExposureUserCurrency));
            }

            if (this.Multiplier != s.Multiplier)
            {
                this.Multiplier = s.Multiplier;
                this.LastUpdatedProperties.Add(nameof(Multiplier));
            }

            if (this.Delta != s.Delta)
            {
                this.Delta = s.Delta;
                this.LastUpdatedProperties.Add(nameof(Delta));
            }

            if (s.ExpiryDateTime != null && this.ExpiryDateTime != s.ExpiryDateTime)
            {
                this.ExpiryDateTime = s.ExpiryDateTime;
                this.LastUpdatedProperties.Add(nameof(ExpiryDateTime));
            }

            if (this.MarginMode != s.MarginMode)
            {
                this.MarginMode = s.MarginMode;
                this.LastUpdatedProperties.Add(nameof(MarginMode));
            }

            if (s.Leverage != null && this.Leverage != s.Leverage)
            {
                this.Leverage = s.Leverage;
                this.LastUpdatedProperties.Add(nameof(Leverage));
            }

            if (this.EntryPriceQuoteCurrency != s.EntryPriceQuoteCurrency)
            {
                this.EntryPriceQuoteCurrency = s.EntryPriceQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(EntryPriceQuoteCurrency));
            }

            if (s.BreakEvenPriceQuoteCurrency != null && this.BreakEvenPriceQuoteCurrency != s.BreakEvenPriceQuoteCurrency)
            {
                this.BreakEvenPriceQuoteCurrency = s.BreakEvenPriceQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(BreakEvenPriceQuoteCurrency));
            }

            if (s.MarkPriceQuoteCurrency != null && this.MarkPriceQuoteCurrency != s.MarkPriceQuoteCurrency)
            {
                this.MarkPriceQuoteCurrency = s.MarkPriceQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(MarkPriceQuoteCurrency));
            }

            if (s.LastPriceQuoteCurrency != null && this.LastPriceQuoteCurrency != s.LastPriceQuoteCurrency)
            {
                this.LastPriceQuoteCurrency = s.LastPriceQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(LastPriceQuoteCurrency));
            }

            if (s.LiquidationPriceQuoteCurrency != null && this.LiquidationPriceQuoteCurrency != s.LiquidationPriceQuoteCurrency)
            {
                this.LiquidationPriceQuoteCurrency = s.LiquidationPriceQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(LiquidationPriceQuoteCurrency));
            }

            if (s.UnrealisedPnLQuoteCurrency != null && this.UnrealisedPnLQuoteCurrency != s.UnrealisedPnLQuoteCurrency)
            {
                this.UnrealisedPnLQuoteCurrency = s.UnrealisedPnLQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(UnrealisedPnLQuoteCurrency));
            }

            if (s.UnrealisedPnLBaseCurrency != null && this.UnrealisedPnLBaseCurrency != s.UnrealisedPnLBaseCurrency)
            {
                this.UnrealisedPnLBaseCurrency = s.UnrealisedPnLBaseCurrency;
                this.LastUpdatedProperties.Add(nameof(UnrealisedPnLBaseCurrency));
            }

            if (s.UnrealisedPnLUserCurrency != null && this.UnrealisedPnLUserCurrency != s.UnrealisedPnLUserCurrency)
            {
                this.UnrealisedPnLUserCurrency = s.UnrealisedPnLUserCurrency;
                this.LastUpdatedProperties.Add(nameof(UnrealisedPnLUserCurrency));
            }

            if (s.UnrealisedPnLSettlementCurrency != null && this.UnrealisedPnLSettlementCurrency != s.UnrealisedPnLSettlementCurrency)
            {
                this.UnrealisedPnLSettlementCurrency = s.UnrealisedPnLSettlementCurrency;
                this.LastUpdatedProperties.Add(nameof(UnrealisedPnLSettlementCurrency));
            }

            if (s.RealisedPnLQuoteCurrency != null && this.RealisedPnLQuoteCurrency != s.RealisedPnLQuoteCurrency)
            {
                this.RealisedPnLQuoteCurrency = s.RealisedPnLQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(RealisedPnLQuoteCurrency));
            }

            if (s.RealisedPnLBaseCurrency != null && this.RealisedPnLBaseCurrency != s.RealisedPnLBaseCurrency)
            {
                this.RealisedPnLBaseCurrency = s.RealisedPnLBaseCurrency;
                this.LastUpdatedProperties.Add(nameof(RealisedPnLBaseCurrency));
            }

            if (s.RealisedPnLUserCurrency != null && this.RealisedPnLUserCurrency != s.RealisedPnLUserCurrency)
            {
                this.RealisedPnLUserCurrency = s.RealisedPnLUserCurrency;
                this.LastUpdatedProperties.Add(nameof(RealisedPnLUserCurrency));
            }

            if (s.RealisedPnLSettlementCurrency != null && this.RealisedPnLSettlementCurrency != s.RealisedPnLSettlementCurrency)
            {
                this.RealisedPnLSettlementCurrency = s.RealisedPnLSettlementCurrency;
                this.LastUpdatedProperties.Add(nameof(RealisedPnLSettlementCurrency));
            }

            if (s.TotalPnLQuoteCurrency != null && this.TotalPnLQuoteCurrency != s.TotalPnLQuoteCurrency)
            {
                this.TotalPnLQuoteCurrency = s.TotalPnLQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(TotalPnLQuoteCurrency));
            }

            if (s.TotalPnLBaseCurrency != null && this.TotalPnLBaseCurrency != s.TotalPnLBaseCurrency)
            {
                this.TotalPnLBaseCurrency = s.TotalPnLBaseCurrency;
                this.LastUpdatedProperties.Add(nameof(TotalPnLBaseCurrency));
            }

            if (s.TotalPnLUserCurrency != null && this.TotalPnLUserCurrency != s.TotalPnLUserCurrency)
            {
                this.TotalPnLUserCurrency = s.TotalPnLUserCurrency;
                this.LastUpdatedProperties.Add(nameof(TotalPnLUserCurrency));
            }

            if (s.TotalPnLSettlementCurrency != null && this.TotalPnLSettlementCurrency != s.TotalPnLSettlementCurrency)
            {
                this.TotalPnLSettlementCurrency = s.TotalPnLSettlementCurrency;
                this.LastUpdatedProperties.Add(nameof(TotalPnLSettlementCurrency));
            }

            if (s.MarginInitialQuoteCurrency != null && this.MarginInitialQuoteCurrency != s.MarginInitialQuoteCurrency)
            {
                this.MarginInitialQuoteCurrency = s.MarginInitialQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginInitialQuoteCurrency));
            }

            if (s.MarginInitialBaseCurrency != null && this.MarginInitialBaseCurrency != s.MarginInitialBaseCurrency)
            {
                this.MarginInitialBaseCurrency = s.MarginInitialBaseCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginInitialBaseCurrency));
            }

            if (s.MarginInitialUserCurrency != null && this.MarginInitialUserCurrency != s.MarginInitialUserCurrency)
            {
                this.MarginInitialUserCurrency = s.MarginInitialUserCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginInitialUserCurrency));
            }

            if (s.MarginInitialSettlementCurrency != null && this.MarginInitialSettlementCurrency != s.MarginInitialSettlementCurrency)
            {
                this.MarginInitialSettlementCurrency = s.MarginInitialSettlementCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginInitialSettlementCurrency));
            }

            if (s.MarginMaintenanceQuoteCurrency != null && this.MarginMaintenanceQuoteCurrency != s.MarginMaintenanceQuoteCurrency)
            {
                this.MarginMaintenanceQuoteCurrency = s.MarginMaintenanceQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginMaintenanceQuoteCurrency));
            }

            if (s.MarginMaintenanceBaseCurrency != null && this.MarginMaintenanceBaseCurrency != s.MarginMaintenanceBaseCurrency)
            {
                this.MarginMaintenanceBaseCurrency = s.MarginMaintenanceBaseCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginMaintenanceBaseCurrency));
            }

            if (s.MarginMaintenanceUserCurrency != null && this.MarginMaintenanceUserCurrency != s.MarginMaintenanceUserCurrency)
            {
                this.MarginMaintenanceUserCurrency = s.MarginMaintenanceUserCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginMaintenanceUserCurrency));
            }

            if (s.MarginMaintenanceSettlementCurrency != null && this.MarginMaintenanceSettlementCurrency != s.MarginMaintenanceSettlementCurrency)
            {
                this.MarginMaintenanceSettlementCurrency = s.MarginMaintenanceSettlementCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginMaintenanceSettlementCurrency));
            }

            if (s.MarginTotalQuoteCurrency != null && this.MarginTotalQuoteCurrency != s.MarginTotalQuoteCurrency)
            {
                this.MarginTotalQuoteCurrency = s.MarginTotalQuoteCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginTotalQuoteCurrency));
            }

            if (s.MarginTotalBaseCurrency != null && this.MarginTotalBaseCurrency != s.MarginTotalBaseCurrency)
            {
                this.MarginTotalBaseCurrency = s.MarginTotalBaseCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginTotalBaseCurrency));
            }

            if (s.MarginTotalUserCurrency != null && this.MarginTotalUserCurrency != s.MarginTotalUserCurrency)
            {
                this.MarginTotalUserCurrency = s.MarginTotalUserCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginTotalUserCurrency));
            }

            if (s.MarginTotalSettlementCurrency != null && this.MarginTotalSettlementCurrency != s.MarginTotalSettlementCurrency)
            {
                this.MarginTotalSettlementCurrency = s.MarginTotalSettlementCurrency;
                this.LastUpdatedProperties.Add(nameof(MarginTotalSettlementCurrency));
            }

            // The time is stamped only when at least one tracked field changed. An identical
            // snapshot leaves UpdateDateTime and an empty LastUpdatedProperties as they were.
            if (this.LastUpdatedProperties.Count > 0)
            {
                this.UpdateDateTime = DateTime.Now;
                this.LastUpdatedProperties.Add(nameof(UpdateDateTime));
            }

            // CurrencyConversions is copied after the timestamp step and is never added to
            // LastUpdatedProperties. A snapshot that differs only here refreshes the conversions
            // without counting as an update.
            if (this.CurrencyConversions != s.CurrencyConversions)
            {
                this.CurrencyConversions = s.CurrencyConversions;
            }
        }

        /// <summary>
        /// Returns the value for a grouped row in one column, taken from the member rows in values.
        /// Boxed sums come back where the rows share the column's currency or unit, and null means
        /// the value is left blank. Each case that breaks out of the switch falls through to the
        /// final return null.
        /// </summary>
        public object AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayPosition> values)
        {
            switch (property.Name)
            {
                // Base-currency totals are summed only when every row has the same BaseCurrency,
                // judged by that type's equality. Mixed currencies give null, because adding
                // amounts in different currencies has no meaning.
                case nameof(MarginInitialBaseCurrency):
                    // With an empty values list, Distinct yields zero entries, not one. Every
                    // currency-checked case therefore returns null for an empty group.
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        // GetValueOrDefault counts a missing figure as zero. For example, two rows
                        // in one base currency holding 1.5 and null give 1.5, not null.
                        return values.Sum(x => x.MarginInitialBaseCurrency.GetValueOrDefault());
                    }

                    break;

                case nameof(MarginMaintenanceBaseCurrency):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.MarginMaintenanceBaseCurrency.GetValueOrDefault());
                    }
                    break;

                case nameof(MarginTotalBaseCurrency):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.MarginTotalBaseCurrency.GetValueOrDefault());
                    }

                    break;

                case nameof(MarginInitialQuoteCurrency):
                    if (values.Select(x => x.QuoteCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.MarginInitialQuoteCurrency.GetValueOrDefault());
                    }

                    break;

                case nameof(MarginMaintenanceQuoteCurrency):
                    if (values.Select(x => x.QuoteCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.MarginMaintenanceQuoteCurrency.GetValueOrDefault());
                    }

                    break;

                case nameof(MarginTotalQuoteCurrency):
                    if (values.Select(x => x.QuoteCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.MarginTotalQuoteCurrency.GetValueOrDefault());
                    }
                    break;


                case nameof(MarginInitialSettlementCurrency):
                    if (values.Select(x => x.SettlementCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.MarginInitialSettlementCurrency.GetValueOrDefault());
                    }

                    break;

                case nameof(MarginMaintenanceSettlementCurrency):
                    if (values.Select(x => x.SettlementCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.MarginMaintenanceSettlementCurrency.GetValueOrDefault());
                    }
                    break;

                case nameof(MarginTotalSettlementCurrency):
                    if (values.Select(x => x.SettlementCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.MarginTotalSettlementCurrency.GetValueOrDefault());
                    }

                    break;

                // User-currency columns are summed with no currency check. An empty group gives 0
                // here, whereas the currency-checked columns give null.
                case nameof(MarginInitialUserCurrency):
                    return values.Sum(x => x.MarginInitialUserCurrency.GetValueOrDefault());

                case nameof(MarginMaintenanceUserCurrency):
                    return values.Sum(x => x.MarginMaintenanceUserCurrency.GetValueOrDefault());

                case nameof(MarginTotalUserCurrency):
                    return values.Sum(x => x.MarginTotalUserCurrency.GetValueOrDefault());

                case nameof(UnrealisedPnLBaseCurrency):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.UnrealisedPnLBaseCurrency.GetValueOrDefault());
                    }
                    break;

                case nameof(RealisedPnLBaseCurrency):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.RealisedPnLBaseCurrency.GetValueOrDefault());
                    }
                    break;

                case nameof(TotalPnLBaseCurrency):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.TotalPnLBaseCurrency.GetValueOrDefault());
                    }
                    break;



                case nameof(UnrealisedPnLQuoteCurrency):
                    if (values.Select(x => x.QuoteCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.UnrealisedPnLQuoteCurrency.GetValueOrDefault());
                    }
                    break;

                case nameof(RealisedPnLQuoteCurrency):
                    if (values.Select(x => x.QuoteCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.RealisedPnLQuoteCurrency.GetValueOrDefault());
                    }
                    break;

                case nameof(TotalPnLQuoteCurrency):
                    if (values.Select(x => x.QuoteCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.TotalPnLQuoteCurrency.GetValueOrDefault());
                    }
                    break;


                case nameof(UnrealisedPnLSettlementCurrency):
                    if (values.Select(x => x.SettlementCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.UnrealisedPnLSettlementCurrency.GetValueOrDefault());
                    }
                    break;

                case nameof(RealisedPnLSettlementCurrency):
                    if (values.Select(x => x.SettlementCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.RealisedPnLSettlementCurrency.GetValueOrDefault());
                    }
                    break;

                case nameof(TotalPnLSettlementCurrency):
                    if (values.Select(x => x.SettlementCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.TotalPnLSettlementCurrency.GetValueOrDefault());
                    }
                    break;



                case nameof(UnrealisedPnLUserCurrency):
                    return values.Sum(x => x.UnrealisedPnLUserCurrency.GetValueOrDefault());

                case nameof(RealisedPnLUserCurrency):
                    return values.Sum(x => x.RealisedPnLUserCurrency.GetValueOrDefault());

                case nameof(TotalPnLUserCurrency):
                    return values.Sum(x => x.TotalPnLUserCurrency.GetValueOrDefault());

                // Quantities are added only when all rows report the same QuantityExchangeUnit.
                // For example, 2 and -5 in the same unit give -3, while rows in two different
                // units give null.
                case nameof(QuantityExchange):
                    if (values.Select(x => x.QuantityExchangeUnit).Distinct().Count() == 1)
                    {
                        // For units other than the literal "cont", a shared unit is enough to add
                        // the quantities.
                        if (values.First().QuantityExchangeUnit != "cont")
                        {
                            return values.Sum(x => x.QuantityExchange);
                        }
                        else
                        {
                            // When the unit is "cont", the rows must also share SymbolSW, so
                            // contract counts are added only within a single instrument. Two
                            // instruments that both count in "cont" give null.
                            if (values.Select(x => x.SymbolSW).Distinct().Count() == 1)
                            {
                                return values.Sum(x => x.QuantityExchange);
                            }
                        }

                    }
                    break;

                // Entry quantities follow the same currency rule as the margin and PnL columns.
                // Unlike those columns, they are summed directly without GetValueOrDefault.
                case nameof(EntryQuantityBaseCurrency):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.EntryQuantityBaseCurrency);
                    }
                    break;

                case nameof(EntryQuantityQuoteCurrency):
                    if (values.Select(x => x.QuoteCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.EntryQuantityQuoteCurrency);
                    }
                    break;

                // The user-currency entry quantity is summed with no currency check, and missing
                // values count as zero.
                case nameof(EntryQuantityInCurrentUserCurrency):
                    return values.Sum(x => x.EntryQuantityInCurrentUserCurrency.GetValueOrDefault());


                case nameof(UpdateDateTime):
                    // Can't currently aggregate datetime values
                    return null;

                default:
                    // Any other string, bool or enum column shows its value only when every row
                    // agrees. For example, rows that all share one ExchangeName show that name,
                    // and mixed names show blank. Other types, such as numbers outside the cases
                    // above, always give null.
                    if (property.PropertyType == typeof(string) || property.PropertyType == typeof(bool) || property.PropertyType.IsEnum)
                    {
                        // Reads the column from each row through reflection. Distinct then relies
                        // on the boxed values' own equality, so string and enum values are
                        // compared by content rather than by reference.
                        var distinctValues = values.Select(x => property.GetValue(x)).Distinct().ToList();
                        if (distinctValues.Count == 1)
                        {
                            // Exactly one distinct value remains here, so Single cannot throw. An
                            // empty group never gets this far, since it gives zero distinct
                            // values.
                            return distinctValues.Single();
                        }
                    }
                    break;
            }

            // This is the shared fallback for every case that could not build a meaningful value:
            // mixed currencies, mixed units, mixed symbols, disagreeing text, or a column type
            // with no rule.
            return null;
        }



        /// <summary>
        /// This is raised only through RaisePropertyChange. Neither Update nor the aggregation code
        /// raises it on its own.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertiesChanged(List<PropertyInfo> updatedProperties)
        {
        }
    }
}
