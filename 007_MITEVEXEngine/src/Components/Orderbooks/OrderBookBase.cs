/*
 * Defines the state and operations shared by exchange order books: identity fields, depth, last
 * commit time and a validity flag, plus a one-slot semaphore and the two price comparers that
 * subclasses use to sort. Every book starts with StateValid false, so a subclass such as
 * LoggingOrderBook accepts incremental updates only after a snapshot bootstrap sets it true.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;


namespace MITEVEX.Engine.Components.Orderbooks
{
    public abstract class OrderBookBase
    {
        public int BobId { get; protected set; }
        public ExchangeName ExchangeName { get; protected set; }
        public ExchangeSite ExchangeSite { get; protected set; }
        public string SymbolExchange { get; protected set; } //SymbolExchange in database is case sensitive
        public ExchangeInstrumentKind ExchangeInstrumentKind { get; protected set; }
        public string SymbolSW { get; set; }
        /// <summary>
        /// In LoggingOrderBook, this is the level count of the deeper side.
        /// </summary>
        public int OrderBookSize { get; protected set; }
        public CurrencyType CurrencyType { get; protected set; }
        public bool AllowDeleteThatIsNotInOrderBook { get; protected set; }
        /// <summary>
        /// In LoggingOrderBook, this is taken from the incoming message's timestamp, not the local
        /// clock.
        /// </summary>
        public DateTime DateTimeUTC { get; protected set; } //Commit Time
        public bool StateValid { get; protected set; }

        protected Func<UniqueExchangeSymbol, Task> _methodToRefreshOrderbook;
        /// <summary>
        /// Used as an async lock with one holder at a time, so book changes stay serialized across
        /// awaits, which a lock statement cannot span.
        /// </summary>
        protected SemaphoreSlim _sem = new(1, 1);
        /// <summary>
        /// One comparer instance of each kind is shared by all sorts in the book; both place
        /// unpriced entries last.
        /// </summary>
        protected AscendingOrderBookEntryComparer _asc = new();
        protected DescendingOrderBookEntryComparer _desc = new();
        protected ILogger Logger;

        public OrderBookBase(int bobId, ExchangeName exchangeName, ExchangeSite exchangeSite, string symbolExchange, ExchangeInstrumentKind exchangeInstrumentKind, string symbolSW, CurrencyType currencyType, bool allowDeleteThatIsNotInOrderBook, Func<UniqueExchangeSymbol, Task> methodToRefreshOrderbook, ILogger logger)
        {
            BobId = bobId;
            ExchangeName = exchangeName;
            ExchangeSite = exchangeSite;
            SymbolExchange = symbolExchange;
            ExchangeInstrumentKind = exchangeInstrumentKind;
            SymbolSW = symbolSW;
            CurrencyType = currencyType;
            _methodToRefreshOrderbook = methodToRefreshOrderbook;
            AllowDeleteThatIsNotInOrderBook = allowDeleteThatIsNotInOrderBook;
            StateValid = false;
            Logger = logger;
        }

        public abstract Task<bool> BootstrapOrderBookFromFullSnapShot(List<OrderBookEntry> bids, List<OrderBookEntry> offers, DateTime dateTimeUTC);
        public abstract Task<bool> UpdateBid(OrderBookEntry entry, DateTime dateTimeUTC);
        public abstract Task<bool> UpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC);
        public abstract Task<bool> InsertBid(OrderBookEntry newEntry, DateTime dateTimeUTC);
        public abstract Task<bool> InsertOffer(OrderBookEntry newEntry, DateTime dateTimeUTC);
        public abstract Task<bool> InsertOrUpdateBid(OrderBookEntry entry, DateTime dateTimeUTC);
        public abstract Task<bool> InsertOrUpdateOffer(OrderBookEntry entry, DateTime dateTimeUTC);
        public abstract Task<bool> DeleteBid(OrderBookEntry entry, DateTime dateTimeUTC);
        public abstract Task<bool> DeleteOffer(OrderBookEntry entry, DateTime dateTimeUTC);
        /// <summary>
        /// LoggingOrderBook awaits this and then returns false while still holding _sem, which its
        /// finally blocks release.
        /// </summary>
        public abstract Task SetStateInvalidAndRefreshOrderBook(string reason);
        public abstract Task<OrderBookSnapshot> GetOrderBookSnapshot();
    }
}
