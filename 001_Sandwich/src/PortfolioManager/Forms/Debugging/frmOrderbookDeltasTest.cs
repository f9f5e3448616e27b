/*
 * Runs a debug window that subscribes to full order-book delta updates for one instrument and
 * shows them in the order-book control. The user fills the account, instrument and interval combo
 * boxes in that order, because each handler reads state set by the one before it. The subscribe
 * button then builds a local order book, switches the DMA change helper to the instrument and
 * registers UpdateOrderbookCallback. Each callback either bootstraps the local book from a full
 * snapshot or applies deltas to it, checks a snapshot against the update checksum and pushes that
 * snapshot to the control. _lastSubscription is shared by the callback, the currency-change
 * handler, unsubscribe and closing, and tracks the current subscription.
 */
namespace Sandwich.PortfolioManager.Forms.Debugging
{
    using Sandwich.PortfolioManager.Forms.TradeDMA;
    using Sandwich.ServiceProviders;
    using Sandwich.Theming;
    using MITEVEX.Models.DTO.Public;
    using MITEVEX.Models.EngineModels;
    using MITEVEX.Models.Interfaces;
    using MITEVEX.Core.Utilities;
    using MITEVEX.Utilities;
    using MITEVEX.Engine.Components.Orderbooks;
    using MITEVEX.Engine.Time;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Linq;
    using System.Threading.Tasks;

    public partial class frmOrderbookDeltasTest : Form
    {
        /// <summary>
        /// Set by the account, instrument and interval combo handlers and read when subscribing.
        /// _selectedUpdateFrequency keeps the enum's default value until an interval is picked, and
        /// that value is what btnSubscribe_Click passes on.
        /// </summary>
        ISWExchange _selectedAccount;
        SWInstrumentDTO _selectedInstrument;
        OrderbookUpdateFrequency _selectedUpdateFrequency;

        /// <summary>
        /// Recreated on every subscribe click; its SelectedInstrument is what the order-book
        /// control is switched to.
        /// </summary>
        SWChangeHelperDMA _changeHelper;

        /// <summary>
        /// Null until the first subscribe. The currency-change handler reads its Frequency, and the
        /// callback reads its CurrencyType to decide whether the local book must be rebuilt.
        /// </summary>
        SWOrderBookDeltasSubscription _lastSubscription;

        /// <summary>
        /// Rebuilt on each subscribe click, and inside the callback whenever its CurrencyType no
        /// longer matches the last subscription's.
        /// </summary>
        OrderBookBase _orderbook;
        public frmOrderbookDeltasTest()
        {
            // InitializeComponent assigns the designer's Ats settings, so the theme colours and
            // renderer below must come after it or they would be overwritten.
            InitializeComponent();
            ucOrderBook1.Clear();
            ucOrderBook1.Ats.Renderer = new OrderbookRenderer();

            ucOrderBook1.Ats.DotColor = ThemeColors.OB_DotColor;
            ucOrderBook1.Ats.GroupBtnBorderColor = ThemeColors.OB_GroupBtnBorderColor;
            ucOrderBook1.Ats.GroupBtnDownColor = ThemeColors.OB_GroupBtnDownColor;
            ucOrderBook1.Ats.GroupBtnFontColor = ThemeColors.OB_GroupBtnFontColor;
            ucOrderBook1.Ats.GroupBtnHoverColor = ThemeColors.OB_GroupBtnHoverColor;
            ucOrderBook1.Ats.HeaderBackColor = ThemeColors.OB_HeaderBackColor;
            ucOrderBook1.Ats.HeaderForeColor = ThemeColors.OB_HeaderForeColor;
            ucOrderBook1.Ats.HoverBackColor = ThemeColors.OB_HoverBackColor;
            ucOrderBook1.Ats.LoadingImage = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption1_128);
            ucOrderBook1.Ats.MidColor = ThemeColors.OB_MidColor;
            ucOrderBook1.Ats.MouseDownColor = ThemeColors.OB_MouseDownColor;
            ucOrderBook1.Ats.RowColor1 = ThemeColors.OB_RowColor1;
            ucOrderBook1.Ats.RowColor2 = ThemeColors.OB_RowColor2;
            ucOrderBook1.Ats.SpreadFontColor = ThemeColors.OB_SpreadFontColor;
            ucOrderBook1.Ats.TextBuyColor = ThemeColors.OB_TextBuyColor;
            ucOrderBook1.Ats.TextSellColor = ThemeColors.OB_TextSellColor;
            ucOrderBook1.Ats.TextTotalColor = ThemeColors.OB_TextTotalColor;
            ucOrderBook1.Ats.TextQtyColor = ThemeColors.OB_TextQtyColor;
            ucOrderBook1.Ats.TitleBarColor = ThemeColors.OB_TitleBarColor;
            // Reuses the group-button hover colour rather than a colour of its own.
            ucOrderBook1.Ats.ViewMouseOverColor = ThemeColors.OB_GroupBtnHoverColor;

            // A quantity-currency change in the control triggers a resubscription in the new
            // currency.
            ucOrderBook1.OnQtyCurrencyChanged += UcOrderBook1_OnQtyCurrencyChanged;
        }

        private void frmOrderbookDeltasTest_Load(object sender, EventArgs e)
        {
            List<ISWExchange> exchanges = WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();

            cbAccounts.Items.Clear();
            foreach (ISWExchange item in exchanges)
            {
                cbAccounts.Items.Add(item);
            }

            cbInterval.Items.Clear();
            // Only these two frequencies can be chosen, so the cast in
            // cbInterval_SelectedValueChanged sees one of them.
            cbInterval.Items.AddRange(new object[] { OrderbookUpdateFrequency.OneHundredMilliseconds, OrderbookUpdateFrequency.RealTime });
        }

        private void cbAccounts_SelectedValueChanged(object sender, EventArgs e)
        {
            _selectedAccount = (ISWExchange)cbAccounts.SelectedItem;

            // The instrument list is reloaded from the chosen account every time the account
            // changes.
            List<SWInstrumentDTO> instruments = _selectedAccount.IBob.GetSWInstruments();

            cbInstrument.Items.Clear();
            cbInstrument.Items.AddRange(instruments.ToArray());
        }

        private void cbInstrument_SelectedIndexChanged(object sender, EventArgs e)
        {
            _selectedInstrument = (SWInstrumentDTO)cbInstrument.SelectedItem;
        }

        private async void UcOrderBook1_OnQtyCurrencyChanged(object sender, OrderBookQtyCurrencyChangedEventArgs e)
        {
            try
            {
                // With no instrument chosen the handler does nothing. Otherwise the new
                // subscription keeps the previous frequency, or RealTime when nothing has been
                // subscribed yet.
                if (_selectedInstrument != null)
                {
                    SWOrderBookDeltasSubscription orderbookSubscription = new SWOrderBookDeltasSubscription(UpdateOrderbookCallback, _selectedInstrument, e.SelectedCurrencyType, _lastSubscription?.Frequency ?? OrderbookUpdateFrequency.RealTime);

                    // The new subscription is registered before the old one is removed, so the
                    // instrument is not left unsubscribed between the two calls. _lastSubscription
                    // changes only after both calls succeed, so if either throws it keeps the old
                    // value.
                    await _selectedAccount.IBob.SubscribeToSWFullOrderBookDeltas(SWSubscribeType.Subscribe, _selectedInstrument.SymbolSW, orderbookSubscription);

                    if (_lastSubscription != null)
                    {
                        await _selectedAccount.IBob.SubscribeToSWFullOrderBookDeltas(SWSubscribeType.UnSubscribe, _selectedInstrument.SymbolSW, _lastSubscription);
                    }

                    _lastSubscription = orderbookSubscription;
                }
            }
            catch (Exception ex)
            {
                // An exception escaping an async void handler is rethrown on the UI
                // synchronisation context, so the logging call is guarded as well.
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UcOrderBook1_OnQtyCurrencyChanged));
                }
                catch (Exception)
                {
                    //let it drop, we are in exception handling for an exception handler, just silenty ignore from here
                }
            }
        }

        private async void btnSubscribe_Click(object sender, EventArgs e)
        {
            try
            {
                // The book starts in the instrument's default quantity currency. Its construction
                // runs before the change helper and the instrument refresh.
                _orderbook = new DoublyLinkedListDictionaryOrderBook(_selectedAccount.IBob.Id, _selectedAccount.IBob.ExchangeName, _selectedAccount.IBob.ExchangeSite, _selectedInstrument.SymbolExchange, _selectedInstrument.ExchangeInstrumentKind, _selectedInstrument.SymbolSW, _selectedInstrument.DefaultQuantityCurrencyType, false, RefreshListOrderBook, WinFormsServiceProvider.Logger);

                _changeHelper = new SWChangeHelperDMA();
                _changeHelper.Initialise();
                await _changeHelper.Change(_selectedAccount, _selectedInstrument, _selectedAccount.SWExchangeInfo.KeyDTO.ExchangeName);

                // Replaces _selectedInstrument with the account's copy under the same SymbolSW.
                // The subscription, currency and step-size reads below use that copy.
                _selectedAccount.IBob.TryGetSWInstrument(_selectedInstrument.SymbolSW, out _selectedInstrument);

                // The instrument's default quantity currency type is cast to the order-book enum,
                // and the frequency comes from the interval combo.
                SWOrderBookDeltasSubscription orderbookSubscription = new SWOrderBookDeltasSubscription(UpdateOrderbookCallback, _selectedInstrument, (OrderbookQuantityCurrencyType)_selectedInstrument.DefaultQuantityCurrencyType, _selectedUpdateFrequency);

                await _selectedAccount.IBob.SubscribeToSWFullOrderBookDeltas(SWSubscribeType.Subscribe, orderbookSubscription.SymbolSW, orderbookSubscription);
                
                // Recorded before the UI updates so that a later currency change, unsubscribe or
                // form close can find it.
                _lastSubscription = orderbookSubscription;

                await ucOrderBook1.SelectNewInstrument(_changeHelper.SelectedInstrument);
                
                ucOrderBook1.Ats.PriceCurrency = _selectedInstrument.QuoteCurrency;
                ucOrderBook1.Ats.QtyDecimals = NumberUtils.GetDecimals(_selectedInstrument.QuantityStepSize);
                ucOrderBook1.Ats.PriceDecimals = NumberUtils.GetDecimals(_selectedInstrument.PriceStepSize);
                ucOrderBook1.Ats.PriceIncrement = _selectedInstrument.PriceStepSize;

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnSubscribe_Click));
                }
                catch (Exception)
                {
                    //let it drop, we are in exception handling for an exception handler, just silenty ignore from here
                }
            }
        }

        private async Task UpdateOrderbookCallback(SWOrderBookUpdate update)
        {
            try
            {
                // One timestamp per update, shared by every delete and insert that the update
                // causes.
                DateTime utcTime = SWDateTime.UTCNow;

                // After a currency change, the handler has replaced _lastSubscription with one in
                // another currency. The first callback after that rebuilds the book in that
                // currency, passing true instead of false.
                if(_orderbook.CurrencyType != _lastSubscription.CurrencyType)
                {
                    _orderbook = new DoublyLinkedListDictionaryOrderBook(_selectedAccount.IBob.Id, _selectedAccount.IBob.ExchangeName, _selectedAccount.IBob.ExchangeSite, _selectedInstrument.SymbolExchange, _selectedInstrument.ExchangeInstrumentKind, _selectedInstrument.SymbolSW, _lastSubscription.CurrencyType, true, RefreshListOrderBook, WinFormsServiceProvider.Logger);
                }
                
                // Update carries deltas; any other type is treated as a full snapshot and replaces
                // the book's contents.
                if (update.OBUpdateType == OrderbookUpdateType.Update)
                {
                    if(!_orderbook.StateValid)
                    {
                        //Requested new bootstrap, dont process delta
                        await TryBootstrapOrderBook();
                    }
                    else
                    {
                        await ProcessBidsAndOffers(update.Bids, update.Offers, utcTime);
                    }
                }
                else
                {
                    await _orderbook.BootstrapOrderBookFromFullSnapShot(update.Bids, update.Offers, utcTime);
                }

                OrderBookSnapshot obs = await _orderbook.GetOrderBookSnapshot();

                if(obs is null)
                {
                    obs = await TryGetOrderBookSnapshot();
                }

                //null indicates locks could not be locked
                if(obs is not null)
                {
                    // The checksum sent with the update is compared against the local snapshot.
                    bool validState = ExchangeUtils.CheckSWOrderBookStateValid(obs, update.Checksum);

                    if (!validState)
                    {
                        await TryBootstrapOrderBook();
                    }
                }

                UpdateUI(obs);
            }
            catch (Exception ex)
            {
                 // Unlike the form's event handlers, a logging failure here is not caught and ends
                 // the returned task as faulted.
                 await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(UpdateOrderbookCallback));
            }
        }

        private async Task TryBootstrapOrderBook()
        {
            throw new NotImplementedException("Removing methods from IBob that should not be exposed");
        }

        private async Task ProcessBidsAndOffers(List<OrderBookEntry> bids, List<OrderBookEntry> offers, DateTime time)
        {
            // A size of zero marks a level to remove. Within one update all removals run first,
            // bids before offers, then all inserts and updates. For example, a bid list holding
            // one size-0 entry and one size-5 entry gives one DeleteBid followed by one
            // InsertOrUpdateBid. Each Where is lazy and reads its list again when its loop runs.
            var nonLiveBids = bids.Where(b => b.Size == 0);
            foreach (OrderBookEntry bid in nonLiveBids)
            {
                await _orderbook.DeleteBid(bid, time);
            }

            var nonLiveOffers = offers.Where(b => b.Size == 0);
            foreach (var offer in nonLiveOffers)
            {
                await _orderbook.DeleteOffer(offer, time);
            }

            // Every entry with a non-zero size goes to InsertOrUpdate, whether or not its level is
            // already in the book.
            var nonLiveBidsUpdates = bids.Where(b => b.Size != 0);
            foreach (OrderBookEntry bid in nonLiveBidsUpdates)
            {
                await _orderbook.InsertOrUpdateBid(bid, time);
            }

            var nonLiveOffersUpdates = offers.Where(b => b.Size != 0);
            foreach (var offer in nonLiveOffersUpdates)
            {
                await _orderbook.InsertOrUpdateOffer(offer, time);
            }
        }

        private async Task<OrderBookSnapshot> TryGetOrderBookSnapshot()
        {
            throw new NotImplementedException("Removing methods from IBob that should not be exposed");
        }

        private void UpdateUI(OrderBookSnapshot obs)
        {
            // The callback can arrive off the UI thread. Invoke runs the control update on the UI
            // thread and waits until it finishes.
            if (this.InvokeRequired)
            {
                this.Invoke(() => ucOrderBook1.SetOrderBookSnapshot(obs));
            }
            else
            {
                ucOrderBook1.SetOrderBookSnapshot(obs);
            }
        }

        private void cbInterval_SelectedValueChanged(object sender, EventArgs e)
        {
            // SelectedItem holds one of the two frequencies added in Load.
            _selectedUpdateFrequency = (OrderbookUpdateFrequency)cbInterval.SelectedItem;
        }

        private void btnUnsubscribe_Click(object sender, EventArgs e)
        {
            // Removes the subscription recorded last, which may be the one created by a currency
            // change rather than by the subscribe button.
            _selectedAccount.IBob.SubscribeToSWFullOrderBookDeltas(SWSubscribeType.UnSubscribe, _lastSubscription.SymbolSW, _lastSubscription);
        }

        private async Task RefreshListOrderBook(UniqueExchangeSymbol ues)
        {
            throw new NotImplementedException("Removing methods from IBob that should not be exposed");
        }

        private void frmOrderbookDeltasTest_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The form unsubscribes only if something was subscribed. Any exception is
                // swallowed so that closing goes ahead.
                if (_lastSubscription is not null)
                {
                    _selectedAccount.IBob.SubscribeToSWFullOrderBookDeltas(SWSubscribeType.UnSubscribe, _lastSubscription.SymbolSW, _lastSubscription);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
