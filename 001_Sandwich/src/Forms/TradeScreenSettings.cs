/*
 * Keeps the trade screen's list of favourite instruments and logs a per-exchange summary after
 * every change. FavouriteSymbol copies the identifying fields of an instrument and keeps the
 * instrument itself. A favourite is identified by SymbolSW together with ExchangeName. Adding and
 * removing go through that key, and UpdateFavouritesTo swaps in a whole list at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MITEVEX.Engine.Exchanges;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Logging;
using MITEVEX.Models.DTO.Public;

namespace Sandwich.Forms
{
    public class FavouriteSymbol
    {
        public string BaseCurrency { get; set; }

        public string SymbolSW { get; set; }

        public string SymbolExchange { get; set; }

        public ExchangeName ExchangeName { get; set; }

        public ExchangeSite ExchangeSite { get; set; }

        public SWInstrumentDTO Instrument { get; set; }
        public FavouriteSymbol() { }
        /// <summary>
        /// Copies the instrument's fields so they can be read without going through Instrument.
        /// </summary>
        public FavouriteSymbol(SWInstrumentDTO instrument)
        {
            Instrument = instrument;
            BaseCurrency = instrument.BaseCurrency;
            SymbolSW = instrument.SymbolSW;
            SymbolExchange = instrument.SymbolExchange;
            ExchangeName = instrument.ExchangeName;
            ExchangeSite = instrument.ExchangeSite;
        }
    }

    public class TradeScreenSettings
    {
        /// <summary>
        /// Returns the live internal list, so callers see later additions and removals.
        /// </summary>
        public IReadOnlyList<FavouriteSymbol> Favourites { get { return _favourites; } } 
        public void AddFavourite(SWInstrumentDTO instrument)
        {
            // Duplicates are silently ignored: the same SymbolSW on a different exchange counts as
            // a new favourite, but the same pair does not.
            if (!_favourites.Exists((x) => x.SymbolSW == instrument.SymbolSW && x.ExchangeName == instrument.ExchangeName))
            {
                FavouriteSymbol favouriteSymbol = new FavouriteSymbol(instrument);
                _favourites.Add(favouriteSymbol);
                LogWatchListItems();
            }
        }

        internal void UpdateFavouritesTo(List<FavouriteSymbol> favourites) 
        {
            // Stores the caller's list itself, without checking it for duplicate keys. Later
            // changes the caller makes to that list show up here.
            _favourites = favourites;
            LogWatchListItems();
        }

        public void RemoveFavourite(string symbolSW, ExchangeName exchangeName)
        {
            // SingleOrDefault assumes at most one entry per symbol and exchange pair, which
            // AddFavourite keeps. A missing pair is a no-op and produces no log entry.
            FavouriteSymbol favouriteSymbol = _favourites.SingleOrDefault((x) => x.ExchangeName == exchangeName && x.SymbolSW == symbolSW);
            if (favouriteSymbol != null)
            {
                _favourites.Remove(favouriteSymbol);
                LogWatchListItems();
            }
        }

        private List<FavouriteSymbol> _favourites { get; set; } = new List<FavouriteSymbol>();

        private void LogWatchListItems()
        {
            string log = $"Favourites updated, total count: {_favourites.Count}";

            // Entries are grouped by exchange and ordered by the enum's text. For example, three
            // favourites split two and one across two exchanges give a total line of 3, then one
            // tab-indented line per exchange with 2 and 1.
            foreach (var grp in _favourites.GroupBy(x => x.ExchangeName).OrderBy(x=> x.Key.ToString()))
            {
                log += $"{Environment.NewLine}\t\t{grp.Key}: {grp.Count()}";
            }

            Sandwich.ServiceProviders.WinFormsServiceProvider.Logger.Debug(log);
        }
    }
}
