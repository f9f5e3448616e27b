/*
 * Wraps an exchange instrument and a favourite symbol as display objects for a watch list.
 * DisplayInstrumnet hides the inherited instrument identity properties with ones that read through
 * to a wrapped SWInstrument, and orders instances by exchange symbol. DisplayWatchListItem copies
 * the identifying fields of a FavouriteSymbol, builds a DisplayInstrumnet over the same
 * instrument, and adds nullable market-data fields. Its aggregation method reduces one property
 * across a group of items to a single value when they all agree.
 */
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Models;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms
{
    public class DisplayInstrumnet : SWInstrument, IComparable
    {
        /// <summary>
        /// Source for every hidden property below; because they are declared with new, code holding
        /// the object as SWInstrument still reads the base class values, not these.
        /// </summary>
        private  SWInstrument _instrumnet;

        public DisplayInstrumnet(SWInstrument instrumnet)
        {
            _instrumnet = instrumnet;
        }

        public new ExchangeName ExchangeName => _instrumnet.ExchangeName;
        public new ExchangeSite ExchangeSite => _instrumnet.ExchangeSite;
        public new string SymbolExchange => _instrumnet.SymbolExchange;
        public new string SymbolSW => _instrumnet.SymbolSW;
        public new ExchangeInstrumentKind ExchangeInstrumentKind => _instrumnet.ExchangeInstrumentKind;
        public new InstrumentKind InstrumentKind => _instrumnet.InstrumentKind;
        public new InstrumentKindSW InstrumentKindSW => _instrumnet.InstrumentKindSW;

        /// <summary>
        /// A null argument sorts before this instance, and a non-DisplayInstrumnet argument throws;
        /// otherwise the order is a culture-sensitive string comparison of SymbolExchange.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }

            DisplayInstrumnet other = obj as DisplayInstrumnet;
            if (other == null)
            {
                throw new ArgumentException("Object is not of type DisplayInstrumnet");
            }

            return SymbolExchange.CompareTo(other.SymbolExchange);
        }
    }
    public class DisplayWatchListItem : FavouriteSymbol, IAggregator<DisplayWatchListItem>, IDisplayObject<FavouriteSymbol>, IDisplayObject
    {
        public Guid ID { get; } = Guid.NewGuid();
        public List<string> LastUpdatedProperties { get; } = new List<string>();
        public int CustomOrderIndex { get; set; }
        public DateTime UpdateDateTime { get; set; } = DateTime.Now;

        public new string QuoteCurrency => Instrument.QuoteCurrency;

        private DisplayInstrumnet _displayInstrumnet;

        public DisplayInstrumnet DisplayInstrumnet => _displayInstrumnet;


        public bool Fav { get; set; } = true;

        /// <summary>
        /// Items built this way have no DisplayInstrumnet, so that property returns null for them.
        /// </summary>
        public DisplayWatchListItem() { }
        public DisplayWatchListItem(FavouriteSymbol favouriteSymbol) 
        {
            this.BaseCurrency = favouriteSymbol.BaseCurrency;
            this.SymbolSW = favouriteSymbol.SymbolSW;
            this.SymbolExchange = favouriteSymbol.SymbolExchange;
            this.ExchangeName = favouriteSymbol.ExchangeName;
            this.ExchangeSite = favouriteSymbol.ExchangeSite;
            this.Instrument = favouriteSymbol.Instrument;
            // Gives the item a view of the same instrument that can be ordered by exchange symbol
            // through CompareTo.
            _displayInstrumnet = new DisplayInstrumnet(favouriteSymbol.Instrument);
        }
        public new InstrumentKind InstrumentKind => Instrument.InstrumentKind;

        public decimal? LastPrice { get; set; }
        public decimal? MarkPrice { get; set; }
        public decimal? IndexPrice { get; set; }
        public decimal? PreviousLastPrice { get; set; }
        public decimal? Change24Hr { get; set; }
        public string Volume24HrCurrency { get; set; }
        public decimal? Volume24Hr { get; set; }
        public decimal? Volume24HrUser { get; set; }
        /// <summary>
        /// Read from the settings singleton on each access, so it follows changes to the user's
        /// base currency.
        /// </summary>
        public string UserCurrency => UserSettings.Instance.UserBaseCurrency;
        public decimal? FundingRate { get; set; }
        public decimal? High24Hr { get; set; }
        public decimal? Low24Hr { get; set; }
        public decimal? OpenInterest { get; set; }
        public string OpenInterestCurrency { get; set; }
        public DateTime? FundingTime { get; set; }
        public decimal? PredictedFundingRate { get; set; }
        public DateTime? PredictedFundingTime { get; set; }
        public dynamic Trade { get; set; }
        public void Update(FavouriteSymbol s)
        {
        }

        /// <summary>
        /// Only string, bool and enum properties are combined; the result is their common value
        /// when every item agrees, otherwise null. For example, ExchangeName values A, A, A give A,
        /// while A, B give null. Decimal properties such as LastPrice always give null, and so does
        /// an empty list.
        /// </summary>
        public dynamic AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayWatchListItem> values)
        {
            if (property.PropertyType == typeof(string)
                || property.PropertyType == typeof(bool)
                || property.PropertyType.IsEnum)
            {
                // Distinct compares the boxed values by value equality, so equal strings, bools or
                // enum members collapse into one entry.
                var tempresultset = values.Select(x => property.GetValue(x)).Distinct().ToList();
                if (tempresultset.Count == 1)
                {
                    return tempresultset.Single();
                }
            }

            return null;
        }
    }
}
