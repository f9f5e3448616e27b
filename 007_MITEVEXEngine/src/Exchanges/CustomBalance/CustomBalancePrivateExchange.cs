/*
 * Keeps a user-entered list of CustomBalance entries as JSON on the API key and pushes it to
 * subscribed callbacks. SetBalances serialises the list, saves it through KeyFileManager, updates
 * the in-memory key, then notifies every subscriber. GetBalances reads the list back from the key.
 * API key validation always reports valid.
 */
using ConcurrentCollections;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.ServicePackages;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Engine.Exchanges.CustomBalance
{
    using CustomBalance = MITEVEX.Models.EngineModels.CustomBalance;

    public class CustomBalancePrivateExchange : PrivateExchangeBase
    {
        private readonly KeyFileManager _keyFileManager;
        /// <summary>
        /// The callbacks are the keys, so a delegate that is already subscribed is not added a
        /// second time.
        /// </summary>
        private readonly SWConcDictionary<Func<List<CustomBalance>, Task>, bool> _balanceSubscribers = new();

        public CustomBalancePrivateExchange(Bob bob, HttpRequestorBase requestor, ExchangeServicePackage exchangeServicePackage, SubWay subWay, KeyFileManager keyFileManager, SWFunnel sWFunnel)
               : base(bob, requestor, exchangeServicePackage, subWay, sWFunnel)
        {
            _keyFileManager = keyFileManager;
        }

        public override async Task Init()
        {
            await Requestor.Init();
        }

        public async Task SubscribeToBalances(SWSubscribeType subscribeType, Func<List<CustomBalance>, Task> callBack)
        {
            if (subscribeType == SWSubscribeType.Subscribe)
            {
                // Current balances are pushed only when the callback is newly added, so
                // subscribing the same callback again triggers no push.
                if (_balanceSubscribers.TryAdd(callBack, true))
                {
                    await UpdateBalances();
                }
            }
            else
            {
                _balanceSubscribers.TryRemove(callBack, out var _);
            }
        }

        private async Task UpdateBalances()
        {
            try
            {
                var balances = GetBalances();
                // Takes a snapshot of the subscriber keys, so callbacks added or removed during
                // notification do not affect this round; failures are logged rather than thrown.
                await NotifyChanges<CustomBalance>(_balanceSubscribers.Keys.ToList(), balances);
            }
            catch (Exception ex)
            {
                await Logger.Error(ex, nameof(UpdateBalances));
            }
        }

        public List<CustomBalance> GetBalances()
        {
            // Missing or empty JSON gives an empty list, and so does JSON that deserialises to
            // null.
            if (string.IsNullOrEmpty(Requestor.Key.CustomBalances))
            {
                return new List<CustomBalance>();
            }
            var balances = SWSerializer.Deserialize<List<CustomBalance>>(Requestor.Key.CustomBalances);
            return balances ?? new List<CustomBalance>();
        }

        public async Task SetBalances(List<CustomBalance> balances)
        {
            var balancesJson = SWSerializer.Serialize(balances);
            // The list is saved to the key file before the in-memory copy changes, so a failed
            // save throws and GetBalances keeps returning the old list.
            await _keyFileManager.SaveKeyCustomBalances(Requestor.Key.Id, balancesJson);
            Requestor.Key.CustomBalances = balancesJson;
            await UpdateBalances();
        }

        internal override Task<SWApiKeyValidationResultInfo> ValidateApiKey(ValidationParameters validationParameter)
        {
            return Task.FromResult(new SWApiKeyValidationResultInfo() { Valid = true });
        }

    }
}
