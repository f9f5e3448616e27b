/*
 * Adds price and trade-metadata feeds, plus tracking of the leg's own exchange position, to a base
 * leg used by the spreader bot. The latest price, metadata and position are cached in fields by
 * their feed handlers. When the cached position changes or disappears, or the predicted funding
 * time moves, a refresh runs under the feedback semaphore. The refresh recomputes UPnL, then
 * profit, then the funding times, and then notifies listeners. UPnL uses the first available of
 * these prices: the order-book mid, then the price feed's last, mark or index price, then the
 * position's mark price.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Engine.Algos.Bots.Models.Legs;
using MITEVEX.Engine.Algos.Bots.Spreader.Models.Legs;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.UtilitiesModels;

namespace MITEVEX.Engine.Algos.Bots.Spreader
{
    public abstract class SpreaderBotLeg : BotLeg
    {
        protected SWPriceDTO _swPrice;
        protected SWTradeMetadatumDTO _swTradeMetadatum;
        protected SWPositionDTO _position;

        /// <summary>
        /// Casts on every access, so a parent that is not a SpreaderBot throws InvalidCastException
        /// here. The feedback accessor below behaves the same way.
        /// </summary>
        protected SpreaderBot _parentSpreaderBot => (SpreaderBot)_parentBot;
        private SpreaderBotLegFeedback _spreaderBotLegFeedback => (SpreaderBotLegFeedback)_botLegFeedback;

        protected SpreaderBotLeg(IClock clock,
            BotServicePackage botsServicePackage,
            Bot parentBot,
            BotLegParameterDTO parameter) : base(clock, botsServicePackage, parentBot, parameter)
        {
        }

        /// <summary>
        /// Always throws. Completion for this leg type must be judged by the bot, so callers that
        /// loop over legs generically must not call it.
        /// </summary>
        public override bool IsCompleted()
        {
            throw new Exception("For the Spreader bot, this needs to be determined by the bot by inspecting IsFinishedBuying() and IsFinishedSelling(). Do not call this method for the Spreader bot.");
        }

        internal override async Task StartPublicSubscriptions()
        {
            await base.StartPublicSubscriptions();

            // Runs after the base subscriptions and uses the leg instrument's symbol. The same
            // handler delegates are passed when unsubscribing below.
            await _swExchange.Bob.SubscribeToSWPrices(SWSubscribeType.Subscribe, AccountInstrument.SymbolSW, OnSWPrice);
            await _swExchange.Bob.SubscribeToSWTradeMetadata(SWSubscribeType.Subscribe, AccountInstrument.SymbolSW, OnSWTradeMetadatum);
        }

        internal override async Task StopPublicSubscriptions()
        {
            await base.StopPublicSubscriptions();

            await _swExchange.Bob.SubscribeToSWPrices(SWSubscribeType.UnSubscribe, AccountInstrument.SymbolSW, OnSWPrice);
            await _swExchange.Bob.SubscribeToSWTradeMetadata(SWSubscribeType.UnSubscribe, AccountInstrument.SymbolSW, OnSWTradeMetadatum);
        }

        protected override async Task OnPositionsDeltas(SWPositionNotification notification)
        {
            try
            {
                // A deletion matching the cached position's UniqueId clears it and refreshes
                // feedback. It then returns without reading AddedOrUpdated in the same
                // notification.
                if (notification.Deleted.Count > 0 && _position != null && notification.Deleted.Any(p => p.UniqueId == _position.UniqueId))
                {
                    _position = null;

                    await PerformSpreaderBotLegFeedbackUpdate();

                    return;
                }

                // Takes only the first added or updated entry whose symbol equals the parameter
                // symbol and ignores all others.
                var positionUpdate = notification.AddedOrUpdated.Where(x => x.SymbolSW == Params.SymbolSW).FirstOrDefault();

                if (positionUpdate == null)
                {
                    return;
                }

                // Skips the refresh when the same position, as judged by ==, arrives again.
                if (_position == positionUpdate)
                {
                    return;
                }

                _position = positionUpdate;

                await PerformSpreaderBotLegFeedbackUpdate();
            }
            catch (Exception e)
            {
                try
                {
                    if (_parentBot != null)
                    {
                        await _parentBot.HandleExceptionInMainCodePath(e);
                    }
                }
                // Don't loop infinitely. Don't log.
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Only caches the price and triggers no refresh. A new price affects UPnL only at the next
        /// refresh, which here is started by a position or funding-time change.
        /// </summary>
        protected virtual Task OnSWPrice(SWPriceDTO swPrice)
        {
            _swPrice = swPrice;

            return Task.CompletedTask;
        }

        protected virtual async Task OnSWTradeMetadatum(SWTradeMetadatumDTO swTradeMetadatum)
        {
            if (_swTradeMetadatum != swTradeMetadatum)
            {
                _swTradeMetadatum = swTradeMetadatum;
            }

            // The refresh runs only when the predicted funding time differs from the one already
            // stored in feedback.
            if (swTradeMetadatum.PredictedFundingTimeUTC != _spreaderBotLegFeedback.FundingDateTimeUTC)
            {
                await PerformSpreaderBotLegFeedbackUpdate();
            }
        }

        /// <summary>
        /// The semaphore serialises refreshes from the position and metadata handlers. Profit is
        /// updated after UPnL, and listeners are notified last so they see all three updates. The
        /// finally block releases the semaphore even when a step throws.
        /// </summary>
        private async Task PerformSpreaderBotLegFeedbackUpdate()
        {
            await _botLegFeedbackSemaphore.WaitAsync();

            try
            {
                await UpdateBotLegFeedbackUPnL();

                UpdateProfitOnBotLegFeedback();

                UpdateFundingDateTime();

                await NotifyBotLegFeedbackUpdated();
            }
            finally
            {
                _botLegFeedbackSemaphore.Release();
            }
        }

        protected override async Task UpdateBotLegFeedbackUPnL()
        {
            decimal? markPrice = null;

            // The snapshot is copied to a local so the count checks and the price reads all use
            // the same object. For example, a bid of 100 and an offer of 102 give a mid of 101.
            var ob = _orderBookSnapshot;

            if (ob != null && ob.Bids.Count > 0 && ob.Offers.Count > 0)
            {
                if (ob.Bids[0].Price != null && ob.Offers[0].Price != null)
                {
                    markPrice = (ob.Bids[0].Price!.Value + ob.Offers[0].Price!.Value) / 2m;
                    _botLegFeedback.PriceUsedForUPnLSource = "OB Mid";
                }
            }

            SWPriceDTO swPrice = _swPrice;

            if (markPrice == null && swPrice != null)
            {
                if (swPrice.LastPrice != null)
                {
                    markPrice = swPrice.LastPrice!.Value;
                    _botLegFeedback.PriceUsedForUPnLSource = "SWPrice.LastPrice";
                }
                else if (swPrice.MarkPrice != null)
                {
                    markPrice = swPrice.MarkPrice!.Value;
                    _botLegFeedback.PriceUsedForUPnLSource = "SWPrice.MarkPrice";
                }
                else if (swPrice.IndexPrice != null)
                {
                    markPrice = swPrice.IndexPrice!.Value;
                    _botLegFeedback.PriceUsedForUPnLSource = "SWPrice.IndexPrice";
                }
            }

            if (markPrice == null)
            {
                // The fallback to the position requires a non-zero quantity. Only on this path is
                // the position's own UPnL copied; when an earlier source supplied the price, the
                // previous from-position value is left as it was.
                if (_position != null && _position.MarkPriceQuoteCurrency != null && _position.QuantityExchange != 0m)
                {
                    markPrice = _position.MarkPriceQuoteCurrency;
                    _botLegFeedback.PriceUsedForUPnLSource = "SWPosition.MarkPriceQuoteCurrency";
                    _botLegFeedback.UPnLQuoteCurrencyGrossOfFeesFromPosition = _position.UnrealisedPnLQuoteCurrency;
                }
                else
                {
                    _botLegFeedback.UPnLQuoteCurrencyGrossOfFeesFromPosition = null;
                }
            }

            if (markPrice == null)
            {
                // With no price at all, UPnL and its source are cleared, but PriceUsedForUPnL
                // keeps whatever value it had before.
                _botLegFeedback.UPnLQuoteCurrencyGrossOfFees = null;
                _botLegFeedback.PriceUsedForUPnLSource = string.Empty;
            }
            else
            {
                _botLegFeedback.PriceUsedForUPnL = markPrice;

                // A multiplier applies only to contract-quoted instruments that define one. For
                // example, mark 101, entry 100, 5 contracts and multiplier 10 give (101 - 100) * 5
                // * 10 = 50 in quote currency.
                decimal multiplier = 1m;

                if (AccountInstrument.DefaultQuantityCurrencyType == CurrencyType.Contracts)
                {
                    if (AccountInstrument.Multiplier != null)
                    {
                        multiplier = (decimal)AccountInstrument.Multiplier!;
                    }
                }

                _botLegFeedback.UPnLQuoteCurrencyGrossOfFees = (markPrice - _botLegFeedback.NetPositionAverageEntryPrice) * _botLegFeedback.NetPositionSizeDefaultCurrency * multiplier;
            }

            // Conversion to the user currency fixed when the leg was created runs even when UPnL
            // is null, and whatever value comes back is stored.
            CurrencyConversion res = await _botServicePackage.TheCurrencyConverter.ConvertCurrency(AccountInstrument.QuoteCurrency,
                _botLegInfo.UserCurrencyAtCreation, _botLegFeedback.UPnLQuoteCurrencyGrossOfFees, AccountInstrument.ExchangeName, AccountInstrument.ExchangeSite, 0);

            _botLegFeedback.UPnLUserCurrencyGrossOfFees = res.ReturnedValue;
        }

        private void UpdateFundingDateTime()
        {
            var swTradeMetadatum = _swTradeMetadatum;

            if (swTradeMetadatum != null)
            {
                // The old funding time is kept in PreviousFundingDateTimeUTC before being
                // overwritten. A null predicted time leaves both values unchanged.
                if (swTradeMetadatum.PredictedFundingTimeUTC != null && swTradeMetadatum.PredictedFundingTimeUTC != _spreaderBotLegFeedback.FundingDateTimeUTC)
                {
                    _spreaderBotLegFeedback.PreviousFundingDateTimeUTC = _spreaderBotLegFeedback.FundingDateTimeUTC;
                    _spreaderBotLegFeedback.FundingDateTimeUTC = swTradeMetadatum.PredictedFundingTimeUTC!.Value;
                }
            }
        }
    }
}
