/*
 * Keeps a live, de-duplicated set of balance rows for a data grid and hands it to the base display
 * manager. Balance lists reach a buffer either from SandwichManager's OnBalances event or from
 * PostSimData, and the buffer passes them to UpdateBalances. UpdateBalances keys each row by a
 * hash of its identifying fields. It updates existing DisplayBalance objects in place, adds new
 * ones, drops ones no longer reported, then publishes the list. DisplayBalance records which
 * properties each Update changed and computes per-column summaries when rows are grouped. The
 * first PostSimData call detaches the live event, so from then on only simulated lists reach the
 * buffer.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms
{
    public class DOM_Balances : CustomControls.AdvancedDataGridView.DisplayObjectManager<MITEVEX.Engine.Exchanges.SWBalance, DisplayBalance>
    {

        /// <summary>
        /// Created with UpdateBalances as its handler; both the live event handler and PostSimData
        /// enqueue into it, so every list reaches the grid through this one path.
        /// </summary>
        private MITEVEX.Engine.Exchanges.SWBuffer<List<MITEVEX.Engine.Exchanges.SWBalance>> _domBuffer;

        private static DOM_Balances? _instance = null;

        /// <summary>
        /// Set only by InitialiseSim; PostSimData checks it so the live event is detached just
        /// once.
        /// </summary>
        private bool _simInitialised;

        /// <summary>
        /// Taken on every read of Instance, not only the first, so concurrent first reads cannot
        /// construct two instances.
        /// </summary>
        private static SemaphoreSlim _creationSemaphore = new(1);
        /// <summary>
        /// Any exception during creation yields null instead of propagating, so callers must
        /// null-check. The constructor catches its own errors, so a failed setup still returns an
        /// instance.
        /// </summary>
        public static DOM_Balances? Instance
        {
            get
            {
                _creationSemaphore.Wait();
                try
                {
                    if (_instance == null)
                    {
                        _instance = new();
                    }
                    return _instance;
                }
                catch (Exception)
                {
                    return null;
                }
                finally
                {
                    _creationSemaphore.Release();
                }
            }
        }

        /// <summary>
        /// Maps CreateHash values to the row objects currently shown; it is read and written only
        /// in UpdateBalances.
        /// </summary>
        Dictionary<int, DisplayBalance> _displayBalances = new();

        /// <summary>
        /// The buffer is created before subscribing, so an event arriving right away has somewhere
        /// to go. The current snapshot is then enqueued so the grid fills without waiting for the
        /// first event. Errors are logged and not rethrown.
        /// </summary>
        DOM_Balances()
        {
            try
            {
                _domBuffer = BufferManager.Instance.CreateLastItemBuffer<List<SWBalance>>(UpdateBalances, 0, "DOM_BalancesBuffer", null);

                SandwichManager.Instance.OnBalances += Instance_OnBalances;

                var currentData = SandwichManager.Instance.GetBalances();
                _domBuffer.Enqueue(currentData);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, ".ctor");
            }
        }
        /// <summary>
        /// An async void handler cannot pass exceptions back to the event raiser, so a failed
        /// enqueue is caught and logged here.
        /// </summary>
        private async void Instance_OnBalances(object? sender, MITEVEX.Engine.Exchanges.BalanceEventArgs e)
        {
            try
            {
                await _domBuffer.Enqueue(e.Balances);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, "Instance_OnBalances");
            }
        }

        /// <summary>
        /// Reconciles the stored rows with a full new list by mark and sweep. For example, with
        /// stored keys {A, B} and incoming rows A and C, A is updated, C is added, and B is
        /// removed. A balance is kept only if its NAV is non-zero or its Available is non-null and
        /// non-zero. So NAV 0 with Available null is dropped, NAV 0 with Available 5 is kept, and a
        /// previously shown row that now fails the filter is removed.
        /// </summary>
        private Task UpdateBalances(List<MITEVEX.Engine.Exchanges.SWBalance> newBalances)
        {
            try
            {
                // Every stored key starts marked for removal; each key seen in the new list is
                // unmarked below.
                var idsToRemove = _displayBalances.Keys.ToHashSet();

                foreach (var newBalance in newBalances.Where(x => x.BaseCurrency_NAV != 0 || (x.BaseCurrency_Available != null && x.BaseCurrency_Available != 0)).ToList())
                {
                    // A failure on one balance is logged and the others still run. If Update
                    // throws after the hash is computed, the key stays marked and that row is
                    // removed in the sweep.
                    try
                    {
                        var hash = CreateHash(newBalance);
                        if (!_displayBalances.ContainsKey(hash))
                        {
                            var display = new DisplayBalance(newBalance);
                            _displayBalances.Add(hash, display  );
                        }
                        else
                        {
                            // Updated in place, so the same DisplayBalance object, and its ID,
                            // lasts across refreshes while its identifying fields are unchanged.
                            _displayBalances[hash].Update(newBalance);
                        }

                        idsToRemove.Remove(hash);
                    }
                    catch (Exception ex)
                    {
                        Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.Error_Red);
                    }
                }

                // Anything not seen in this list, or filtered out above, leaves the display.
                foreach (var hash in idsToRemove)
                {
                    _displayBalances.Remove(hash);
                }

                // The list is set before listeners are told it changed, so a handler of the update
                // event reads the new rows.
                SetDisplayList(_displayBalances.Values.ToList());
                RaiseDisplayListUpdated(this);

                // All the work is synchronous; the Task return only fits the buffer's handler
                // signature.
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                // If the failure happens before SetDisplayList, no list is published for this
                // batch and the stored rows may be partly updated.
                Loggers.Instance?.LoggerSync?.AppFeedback(ex.Message, LoggerLevel.Error_Red);
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// The first call detaches the live event and waits before the data is enqueued. After
        /// that, only data posted here reaches UpdateBalances.
        /// </summary>
        internal async Task PostSimData(List<SWBalance> data)
        {
            if(!_simInitialised)
            {
                await InitialiseSim();
            }

            await _domBuffer.Enqueue(data);
        }
        /// <summary>
        /// Joins eleven identifying fields with '|' and hashes the string; null fields become empty
        /// text. Amounts are left out, so a value change updates the same row rather than adding
        /// one. Balances that agree on all eleven fields share one row. string.GetHashCode is not
        /// stable across process runs in .NET Core, so these keys mean something only within the
        /// running process.
        /// </summary>
        private int CreateHash(SWBalance swBalance)
        {
            return $"{swBalance.ApiKeyUniqueId}|{swBalance.ExchangeInstrumentKind}|{swBalance.ExchangeBalanceKey}|{swBalance.CoinGeckoId}|{swBalance.CoinGeckoName}|{swBalance.CoinGeckoSymbol}|{swBalance.Location}|{swBalance.Protocol}|{swBalance.Network}|{swBalance.BaseCurrency}|{swBalance.TokenId}".GetHashCode();
        }
       
        /// <summary>
        /// Unsubscribes first, then holds the first simulated post back by 500 ms before the flag
        /// is set.
        /// </summary>
        private async Task InitialiseSim()
        {
            SandwichManager.Instance.OnBalances -= Instance_OnBalances;

            await Task.Delay(500); 

            _simInitialised = true;
        }
    }

    /// <summary>
    /// Grid row for one holding: an SWBalance copy that adds a stable ID, change tracking and
    /// summary values for grouped rows.
    /// </summary>
    public class DisplayBalance : MITEVEX.Engine.Exchanges.SWBalance, CustomControls.AdvancedDataGridView.IAggregator<DisplayBalance>
    {
        /// <summary>
        /// Assigned once per object, so it stays the same through any number of Update calls.
        /// </summary>
        public Guid ID { get; } = Guid.NewGuid();

        /// <summary>
        /// Cleared at the start of each Update, so it lists only the properties changed by the most
        /// recent call.
        /// </summary>
        public List<string> LastUpdatedProperties { get; } = new();
        public DateTime UpdateDateTime { get; set; } = DateTime.Now;
        
        public DisplayBalance() : base()
        {
        }
        public DisplayBalance(MITEVEX.Engine.Exchanges.SWBalance balance) : base()
        {
            Update(balance);
        }

        /// <summary>
        /// For a ZapperFI wallet, the network is appended, e.g. BaseCurrency "ETH" and Network
        /// "arbitrum" give "ETH (arbitrum)". Otherwise a non-empty CoinGeckoSymbol wins over
        /// BaseCurrency.
        /// </summary>
        public string BaseCurrencyToDisplay
        {
            get
            {
                if(this.ExchangeName == MITEVEX.WebService.Models.ExchangeName.ZapperFI && this.ExchangeInstrumentKind == MITEVEX.WebService.Models.ExchangeInstrumentKind.Wallet)
                {
                    return this.BaseCurrency + " (" + this.Network + ")";
                }
                else if(string.IsNullOrEmpty(this.CoinGeckoSymbol))
                {
                    return this.BaseCurrency;
                }
                else
                {
                    return this.CoinGeckoSymbol;
                }                
            }
        }
        /// <summary>
        /// ZapperFI wallets show the app name after the kind, e.g. "Wallet: " followed by AppName;
        /// every other row shows just the enum name.
        /// </summary>
        public string ExchangeInstrumentKindToDisplay
        {
            get
            {
                if (this.ExchangeName == MITEVEX.WebService.Models.ExchangeName.ZapperFI && this.ExchangeInstrumentKind == MITEVEX.WebService.Models.ExchangeInstrumentKind.Wallet)
                {
                    return $"{this.ExchangeInstrumentKind}: {this.AppName}";
                }
                else
                {
                    return this.ExchangeInstrumentKind.ToString();
                }
            }
        }

        /// <summary>
        /// Checks whether the given balance identifies the same holding as this one
        /// </summary>
        /// <param name="sw_object"></param>
        /// <returns></returns>
        public bool Contains(SWBalance sw_object)
        {
            // Compares the same fields as CreateHash except ApiKeyUniqueId. Once result is false,
            // the "result &&" short-circuits, so the remaining comparisons are not evaluated.
            var result = true;

            result &= result && this.ExchangeInstrumentKind == sw_object.ExchangeInstrumentKind;
            result &= result && this.ExchangeBalanceKey == sw_object.ExchangeBalanceKey;
            result &= result && this.CoinGeckoId == sw_object.CoinGeckoId;
            result &= result && this.CoinGeckoName == sw_object.CoinGeckoName;
            result &= result && this.CoinGeckoSymbol == sw_object.CoinGeckoSymbol;
            result &= result && this.Location == sw_object.Location;
            result &= result && this.Protocol == sw_object.Protocol;
            result &= result && this.Network == sw_object.Network;
            result &= result && this.BaseCurrency == sw_object.BaseCurrency;
            result &= result && this.TokenId == sw_object.TokenId;

            return result;
        }

        /// <summary>
        /// Copies each differing field and records its name. For the nullable and reference fields
        /// guarded by a null/HasValue check, an incoming null never overwrites a stored value: a
        /// stored Tag "x" with an incoming null Tag stays "x" and is not listed. ExchangeName,
        /// ExchangeSite, ExchangeInstrumentKind, BaseCurrency_WalletBalance, BaseCurrency_UPnl and
        /// BaseCurrency_NAV have no such guard and are copied whenever they differ.
        /// </summary>
        public void Update(SWBalance s)
        {
            LastUpdatedProperties.Clear();

            if (this.ExchangeName != s.ExchangeName)
            {
                this.ExchangeName = s.ExchangeName;
                LastUpdatedProperties.Add(nameof(ExchangeName));
            }
            if (this.ExchangeSite != s.ExchangeSite)
            {
                this.ExchangeSite = s.ExchangeSite;
                LastUpdatedProperties.Add(nameof(ExchangeSite));
            }
            if (s.AccountName != null && this.AccountName != s.AccountName)
            {
                this.AccountName = s.AccountName;
                LastUpdatedProperties.Add(nameof(AccountName));
            }
            if (s.ApiKeyUniqueId != null && this.ApiKeyUniqueId != s.ApiKeyUniqueId)
            {
                this.ApiKeyUniqueId = s.ApiKeyUniqueId;
                LastUpdatedProperties.Add(nameof(ApiKeyUniqueId));
            }
            if (this.ExchangeInstrumentKind != s.ExchangeInstrumentKind)
            {
                this.ExchangeInstrumentKind = s.ExchangeInstrumentKind;
                LastUpdatedProperties.Add(nameof(ExchangeInstrumentKind));
            }
            if (s.BaseCurrency != null && this.BaseCurrency != s.BaseCurrency)
            {
                this.BaseCurrency = s.BaseCurrency;
                LastUpdatedProperties.Add(nameof(BaseCurrency));
            }
            if (this.BaseCurrency_WalletBalance != s.BaseCurrency_WalletBalance)
            {
                this.BaseCurrency_WalletBalance = s.BaseCurrency_WalletBalance;
                LastUpdatedProperties.Add(nameof(BaseCurrency_WalletBalance));
            }
            if (this.BaseCurrency_UPnl != s.BaseCurrency_UPnl)
            {
                this.BaseCurrency_UPnl = s.BaseCurrency_UPnl;
                LastUpdatedProperties.Add(nameof(BaseCurrency_UPnl));
            }
            if (this.BaseCurrency_NAV != s.BaseCurrency_NAV)
            {
                this.BaseCurrency_NAV = s.BaseCurrency_NAV;
                LastUpdatedProperties.Add(nameof(BaseCurrency_NAV));
            }
            if (s.BaseCurrency_Available.HasValue && this.BaseCurrency_Available != s.BaseCurrency_Available)
            {
                this.BaseCurrency_Available = s.BaseCurrency_Available;
                LastUpdatedProperties.Add(nameof(BaseCurrency_Available));
            }
            if (s.BaseCurrency_InitialMargin.HasValue && this.BaseCurrency_InitialMargin != s.BaseCurrency_InitialMargin)
            {
                this.BaseCurrency_InitialMargin = s.BaseCurrency_InitialMargin;
                LastUpdatedProperties.Add(nameof(BaseCurrency_InitialMargin));
            }
            if (s.BaseCurrency_VariationMargin.HasValue && this.BaseCurrency_VariationMargin != s.BaseCurrency_VariationMargin)
            {
                this.BaseCurrency_VariationMargin = s.BaseCurrency_VariationMargin;
                LastUpdatedProperties.Add(nameof(BaseCurrency_VariationMargin));
            }
            if (s.BaseCurrency_RPnl.HasValue && this.BaseCurrency_RPnl != s.BaseCurrency_RPnl)
            {
                this.BaseCurrency_RPnl = s.BaseCurrency_RPnl;
                LastUpdatedProperties.Add(nameof(BaseCurrency_RPnl));
            }
            if (s.BaseCurrency_TotalPnl.HasValue && this.BaseCurrency_TotalPnl != s.BaseCurrency_TotalPnl)
            {
                this.BaseCurrency_TotalPnl = s.BaseCurrency_TotalPnl;
                LastUpdatedProperties.Add(nameof(BaseCurrency_TotalPnl));
            }
            if (s.BTC_UPnl.HasValue && this.BTC_UPnl != s.BTC_UPnl)
            {
                this.BTC_UPnl = s.BTC_UPnl;
                LastUpdatedProperties.Add(nameof(BTC_UPnl));
            }
            if (s.BTC_NAV.HasValue && this.BTC_NAV != s.BTC_NAV)
            {
                this.BTC_NAV = s.BTC_NAV;
                LastUpdatedProperties.Add(nameof(BTC_NAV));
            }
            if (s.UserCurrency != null && this.UserCurrency != s.UserCurrency)
            {
                this.UserCurrency = s.UserCurrency;
                LastUpdatedProperties.Add(nameof(UserCurrency));
            }
            if (s.UserCurrency_WalletBalance.HasValue && this.UserCurrency_WalletBalance != s.UserCurrency_WalletBalance)
            {
                this.UserCurrency_WalletBalance = s.UserCurrency_WalletBalance;
                LastUpdatedProperties.Add(nameof(UserCurrency_WalletBalance));
            }
            if (s.UserCurrency_UPnl.HasValue && this.UserCurrency_UPnl != s.UserCurrency_UPnl)
            {
                this.UserCurrency_UPnl = s.UserCurrency_UPnl;
                LastUpdatedProperties.Add(nameof(UserCurrency_UPnl));
            }
            if (s.UserCurrency_NAV.HasValue && this.UserCurrency_NAV != s.UserCurrency_NAV)
            {
                this.UserCurrency_NAV = s.UserCurrency_NAV;
                LastUpdatedProperties.Add(nameof(UserCurrency_NAV));
            }
            if (s.Tag != null && this.Tag != s.Tag)
            {
                this.Tag = s.Tag;
                LastUpdatedProperties.Add(nameof(Tag));
            }
            if (s.USD_NAV.HasValue && this.USD_NAV != s.USD_NAV)
            {
                this.USD_NAV = s.USD_NAV;
                LastUpdatedProperties.Add(nameof(USD_NAV));
            }
            if (s.Location != null && this.Location != s.Location)
            {
                this.Location = s.Location;
                LastUpdatedProperties.Add(nameof(Location));
            }
            if (s.CoinGeckoId != null && this.CoinGeckoId != s.CoinGeckoId)
            {
                this.CoinGeckoId = s.CoinGeckoId;
                LastUpdatedProperties.Add(nameof(CoinGeckoId));
            }
            if (s.CoinGeckoSymbol != null && this.CoinGeckoSymbol != s.CoinGeckoSymbol)
            {
                this.CoinGeckoSymbol = s.CoinGeckoSymbol;
                LastUpdatedProperties.Add(nameof(CoinGeckoSymbol));
            }
            if (s.CoinGeckoName != null && this.CoinGeckoName != s.CoinGeckoName)
            {
                this.CoinGeckoName = s.CoinGeckoName;
                LastUpdatedProperties.Add(nameof(CoinGeckoName));
            }
            if (s.Protocol != null && this.Protocol != s.Protocol)
            {
                this.Protocol = s.Protocol;
                LastUpdatedProperties.Add(nameof(Protocol));
            }
            if (s.Network != null && this.Network != s.Network)
            {
                this.Network = s.Network;
                LastUpdatedProperties.Add(nameof(Network));
            }
            if (s.ExchangeBalanceKey != null && this.ExchangeBalanceKey != s.ExchangeBalanceKey)
            {
                this.ExchangeBalanceKey = s.ExchangeBalanceKey;
                LastUpdatedProperties.Add(nameof(ExchangeBalanceKey));
            }
            if (s.AppName != null && this.AppName != s.AppName)
            {
                this.AppName = s.AppName;
                LastUpdatedProperties.Add(nameof(AppName));
            }
            if (s.TokenId != null && this.TokenId != s.TokenId)
            {
                this.TokenId = s.TokenId;
                LastUpdatedProperties.Add(nameof(TokenId));
            }
            if (s.ZapperLastUpdated.HasValue && this.ZapperLastUpdated != s.ZapperLastUpdated)
            {
                this.ZapperLastUpdated = s.ZapperLastUpdated;
                LastUpdatedProperties.Add(nameof(ZapperLastUpdated));
            }

            // The timestamp moves only when at least one field changed, and it is listed as
            // changed itself so its cell refreshes too.
            if(LastUpdatedProperties.Count > 0)
            {
                UpdateDateTime = DateTime.Now;
                LastUpdatedProperties.Add(nameof(UpdateDateTime));
            }

            // Swapped by reference after the change check, so it never appears in
            // LastUpdatedProperties and never moves UpdateDateTime.
            if (!object.ReferenceEquals(this.CurrencyConversions, s.CurrencyConversions))
            {
                this.CurrencyConversions = s.CurrencyConversions;
            }
        }

        /// <summary>
        /// Returns the summary value for one column across grouped rows, or null for no summary.
        /// Base-currency amounts are summed only when all rows share one BaseCurrency. Two BTC rows
        /// with NAV 1.5 and 0.5 give 2.0, while a BTC row and an ETH row give null. An empty list
        /// also gives null here, because its distinct count is zero.
        /// </summary>
        public object AggregateValuesForSingleProperty(PropertyInfo property, List<DisplayBalance> values)
        {
            switch (property.Name)
            {
                // aggregates
                case nameof(BaseCurrency_WalletBalance):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.BaseCurrency_WalletBalance);
                    }
                    else
                    {
                        return null;
                    }
                case nameof(BaseCurrency_NAV):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.BaseCurrency_NAV);
                    }
                    else
                    {
                        return null;
                    }
                case nameof(BaseCurrency_UPnl):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.BaseCurrency_UPnl);
                    }
                    else
                    {
                        return null;
                    }
                case nameof(BaseCurrency_RPnl):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        // Missing values count as zero, so a group of rows with RPnl 3, null and 2
                        // sums to 5.
                        return values.Sum(x => x.BaseCurrency_RPnl.GetValueOrDefault());
                    }
                    else
                    {
                        return null;
                    }
                case nameof(BaseCurrency_TotalPnl):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.BaseCurrency_TotalPnl.GetValueOrDefault());
                    }
                    else
                    {
                        return null;
                    }

                // User-currency and BTC amounts are summed regardless of BaseCurrency, with nulls
                // as zero; an empty group sums to 0.
                case nameof(UserCurrency_WalletBalance):
                    return values.Sum(x => x.UserCurrency_WalletBalance.GetValueOrDefault());

                case nameof(UserCurrency_NAV):
                    return values.Sum(x => x.UserCurrency_NAV.GetValueOrDefault());

                case nameof(UserCurrency_UPnl):
                    return values.Sum(x => x.UserCurrency_UPnl.GetValueOrDefault());

                case nameof(BTC_NAV):
                    return values.Sum(x => x.BTC_NAV.GetValueOrDefault());

                case nameof(BTC_UPnl):
                    return values.Sum(x => x.BTC_UPnl.GetValueOrDefault());

                case nameof(BaseCurrency_Available):
                    if (values.Select(x => x.BaseCurrency).Distinct().Count() == 1)
                    {
                        return values.Sum(x => x.BaseCurrency_Available.GetValueOrDefault());
                    }
                    else
                    {
                        return null;
                    }

                // Timestamps are never summarised; a grouped row shows no update time.
                case nameof(UpdateDateTime):
                    return null;

                default:
                    // get a summary string if possible
                    if (property.PropertyType == typeof(string) || property.PropertyType == typeof(bool) || property.PropertyType.IsEnum)
                    {
                        var valObjects = values.Select(x => property.GetValue(x)).Distinct().ToList();

                        if (valObjects.Count == 1)
                        {
                            return valObjects.Single();
                        }
                    }
                    break;
            }

            return null;
        }
    }
}
