using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using Sandwich.ServiceProviders;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// The CLI's view of the loaded accounts and of the order and balance rows the portfolio
    /// screens show. Names are compared without case; '*' in a symbol matches any text.
    /// </summary>
    public class CliDataProvider
    {
        public static CliDataProvider Instance { get; } = new CliDataProvider();

        private CliDataProvider() { }

        public List<ISWExchange> GetLoadedAccounts() => WinFormsServiceProvider.SubWay.GetLoadedSWExchanges();

        public List<CliAccount> FindAccounts(FilterType filterType, string text) =>
            CliAccount.CreateCliAccounts(GetLoadedAccounts())
                .Where(x => Matches(x.Name, filterType, text) || Matches(x.Id, filterType, text))
                .ToList();

        /// <summary>
        /// The account id is tried first, then the name. A name shared by several accounts throws
        /// DuplicateResultException, an unknown one throws too.
        /// </summary>
        public CliAccount FindAccount(string idOrName)
        {
            var accounts = CliAccount.CreateCliAccounts(GetLoadedAccounts());
            var byId = accounts.FirstOrDefault(x => string.Equals(x.Id, idOrName, StringComparison.OrdinalIgnoreCase));
            if (byId != null)
                return byId;

            var byName = accounts.Where(x => string.Equals(x.Name, idOrName, StringComparison.OrdinalIgnoreCase)).ToList();
            if (byName.Count > 1)
                throw new DuplicateResultException($"More than 1 account is named {idOrName}, use its ID instead", byName);
            if (byName.Count == 0)
                throw new Exception($"Could not find account {idOrName}");
            return byName[0];
        }

        public bool TryFindAccount(string idOrName, out CliAccount account)
        {
            try
            {
                account = FindAccount(idOrName);
                return true;
            }
            catch (Exception)
            {
                account = null;
                return false;
            }
        }

        /// <summary>
        /// A null account searches every loaded account. The coin is matched against the coin
        /// shown in the balances table; an empty coin matches all.
        /// </summary>
        public Task<IEnumerable<CliBalance>> FindBalances(FilterType filterType, CliAccount account, string coin)
        {
            var balances = CliBalance.CreateBalances(DOM_Balances.Instance.GetDisplayList())
                .Where(x => account == null || x.ApiKeyUniqueId == account.Id)
                .Where(x => string.IsNullOrEmpty(coin) || Matches(x.Coin, filterType, coin));
            return Task.FromResult<IEnumerable<CliBalance>>(balances.ToList());
        }

        /// <summary>
        /// A null account searches every loaded account, a null or empty symbol every instrument.
        /// An OrderId filter matches ids that start with the value, so a shortened id works.
        /// </summary>
        public List<CliOrder> FindOrders(CliAccount account, string symbolSW, OrdersFilter filter, string filterValue)
        {
            return CliOrder.CreateCliOrders(DOM_Orders.Instance.GetDisplayList())
                .Where(x => account == null || x.ApiKeyUniqueId == account.Id)
                .Where(x => string.IsNullOrEmpty(symbolSW) || SymbolMatches(x.SymbolSW, symbolSW))
                .Where(x => filter switch
                {
                    OrdersFilter.Open => !x.IsCompleted,
                    OrdersFilter.Completed => x.IsCompleted,
                    OrdersFilter.State => string.Equals(x.OrderState.ToString(), filterValue, StringComparison.OrdinalIgnoreCase),
                    OrdersFilter.OrderId => x.OrderId?.StartsWith(filterValue ?? string.Empty, StringComparison.OrdinalIgnoreCase) ?? false,
                    _ => true,
                })
                .ToList();
        }

        public bool TryFindInstrument(CliAccount account, string symbolSW, out CliInstrument instrument)
        {
            instrument = null;
            var swExchange = account == null ? null : GetLoadedAccounts().FirstOrDefault(x => x.SWExchangeInfo.KeyDTO.UniqueId == account.Id);
            if (swExchange == null || !swExchange.TryGetAccountInstrument(symbolSW, out var accountInstrument) || accountInstrument == null)
                return false;

            instrument = accountInstrument.As<CliInstrument>();
            return instrument != null;
        }

        private static bool Matches(string value, FilterType filterType, string text)
        {
            if (value == null)
                return false;
            text ??= string.Empty;
            return filterType switch
            {
                FilterType.Equals => value.Equals(text, StringComparison.OrdinalIgnoreCase),
                FilterType.Contains => value.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0,
                FilterType.StartsWith => value.StartsWith(text, StringComparison.OrdinalIgnoreCase),
                FilterType.EndsWith => value.EndsWith(text, StringComparison.OrdinalIgnoreCase),
                _ => true,
            };
        }

        private static bool SymbolMatches(string symbol, string pattern) =>
            symbol != null && Regex.IsMatch(symbol, "^" + Regex.Escape(pattern).Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase);
    }
}
