/*
 * Refreshes the hedge-mode (dual-side position) flags for USDT-margined and coin-margined futures,
 * and passes options subscription calls to helper methods. Each market is queried only while its
 * authentication has not failed before. An authentication error code logs a warning once and sets
 * a flag so later calls skip that market. Any other exchange error is rethrown, ending the call at
 * that point. When either flag changes value, the instruments from Bob.GetSWInstruments() are sent
 * as added or updated, so account instruments reflect the new mode.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Binance;
using MITEVEX.Models.DTO.Public;
using MITEVEX.Models.EngineModels;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System.Threading.Channels;

namespace MITEVEX.Engine.Exchanges.Binance
{
    public partial class BinanceSWExchange : SWExchangeBase
    {
        private async Task UpdateHedgeMode()
        {
            bool positionModeChanged = false;

            // After an earlier authentication failure this query is skipped on every later call;
            // the flag is never reset here.
            if (!_usdtMarginedFuturesAuthenticationFailed)
            {
                try
                {
                    var ca = await BinancePrivateExchange.GetCurrentUSDTMarginedPositionMode();

                    if (USDTMarginedInHedgeMode != ca.DualSidePosition)
                    {
                        positionModeChanged = true;

                        USDTMarginedInHedgeMode = ca.DualSidePosition;
                    }
                }
                catch(ExchangeException e)
                {
                    // Only error codes listed in _authenticationErrors turn off further queries
                    // for this market.
                    if (_authenticationErrors.Contains(e.ExchangeError.ExchangeErrorCode))
                    {
                        await Logger.LogWarningMessageOnce($"The API key you used to connect to {BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for USDT Margined Futures trading.");

                        _usdtMarginedFuturesAuthenticationFailed = true;
                    }
                    else 
                    {
                        // Rethrowing here means the coin-margined query is not made during this
                        // call.
                        throw;
                    }
                }
            }

            if (!_coinMarginedFuturesAuthenticationFailed)
            {
                try
                {
                    var cb = await BinancePrivateExchange.GetCurrentCoinMarginedPositionMode();

                    if (CoinMarginedInHedgeMode != cb.DualSidePosition)
                    {
                        positionModeChanged = true;

                        CoinMarginedInHedgeMode = cb.DualSidePosition;
                    }
                }
                catch(ExchangeException e)
                {
                    if (_authenticationErrors.Contains(e.ExchangeError.ExchangeErrorCode))
                    {
                        await Logger.LogWarningMessageOnce($"The API key you used to connect to {BinancePrivateExchange.ExchangeName} is either not permissioned for this IP address, or for Coin Margined Futures trading.");

                        _coinMarginedFuturesAuthenticationFailed = true;
                    }
                    else 
                    {
                        throw;
                    }
                }
            }

            // For example, if the USDT flag goes from false to true and the coin flag stays the
            // same, exactly one instruments update is sent.
            if (positionModeChanged)
            {
                var instrumentsNotification = new SWInstrumentsNotification();

                instrumentsNotification.AddedOrUpdated = Bob.GetSWInstruments();

                await UpdateAccountInstruments(instrumentsNotification);
            }
        }

        public async Task SubscribeToOptionsUserData(SWSubscribeType subscribeType)
        {
            // Subscribing to options user data delegates to
            // ImportOptionsOrdersAndParseIntoSWOrders with the same subscribe type.
            await ImportOptionsOrdersAndParseIntoSWOrders(subscribeType);
        }

        public async Task SubscribeToOptionsPrivateData(SWSubscribeType subscribeType)
        {
            // Delegates to SubscribeToOptionsUserDataUpdates with the same subscribe type.
            await SubscribeToOptionsUserDataUpdates(subscribeType);
        }
    }
}
