using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Exchanges.Bybit;

/// <summary>
/// What a Bybit key may do and which wallets its account has: a classic account holds SPOT,
/// CONTRACT and FUND wallets, a unified trading account UNIFIED and FUND.
/// </summary>
public class BybitAccountConfig
{
    private readonly BybitPrivateExchange _bybitPrivateExchange;

    public BybitAccountConfig(BybitPrivateExchange bybitPrivateExchange)
    {
        _bybitPrivateExchange = bybitPrivateExchange;
    }

    /// <summary>
    /// Bybit error codes for an invalid key, a key without the permission or a request from an IP
    /// the key does not allow.
    /// </summary>
    public List<string> AuthenticationErrors { get; } = new List<string> { "10003", "10004", "10005", "10010", "33004" };

    public bool IsUnifiedAccount1 { get; private set; }
    public bool IsUnifiedAccount2 { get; private set; }
    public bool IsClassicAccount => !IsUnifiedAccount1 && !IsUnifiedAccount2;

    public bool HasSpotTradingPermissions { get; set; }
    public bool HasContractOrderPermissions { get; set; }
    public bool HasContractPositionPermissions { get; set; }
    public bool IsAuthorisedForAccountTransfers { get; set; }
    public bool IsAuthorisedForInternalTransfers { get; set; }

    /// <summary>
    /// The kind under which the CONTRACT wallet's balances are kept.
    /// </summary>
    public ExchangeInstrumentKind ContractWalletKind => ExchangeInstrumentKind.LinearDerivative;

    public Dictionary<string, ExchangeInstrumentKind> BybitCategoryToEikMapping { get; } = new()
    {
        { "spot", ExchangeInstrumentKind.Spot },
        { "linear", ExchangeInstrumentKind.LinearDerivative },
        { "inverse", ExchangeInstrumentKind.InverseDerivative },
    };

    public Dictionary<Bybit_AccountType, ExchangeInstrumentKind> ClassicBybitAccountTypeToEikMapping { get; } = new()
    {
        { Bybit_AccountType.SPOT, ExchangeInstrumentKind.Spot },
        { Bybit_AccountType.CONTRACT, ExchangeInstrumentKind.LinearDerivative },
        { Bybit_AccountType.FUND, ExchangeInstrumentKind.Funding },
    };

    public Dictionary<Bybit_AccountType, ExchangeInstrumentKind> UnifiedBybitAccountTypeToEikMapping { get; } = new()
    {
        { Bybit_AccountType.UNIFIED, ExchangeInstrumentKind.Unified },
        { Bybit_AccountType.FUND, ExchangeInstrumentKind.Funding },
    };

    /// <summary>
    /// Coins that may move from the first wallet to the second, as the exchange reports them.
    /// </summary>
    public Dictionary<(Bybit_AccountType, Bybit_AccountType), HashSet<string>> TransferableAccountsAndCoins { get; } = new();

    /// <summary>
    /// Reads the account kind and the key's permissions that the private exchange loaded.
    /// </summary>
    public void SetPermissions()
    {
        IsUnifiedAccount1 = _bybitPrivateExchange.IsUnifiedTradingAccount1;
        IsUnifiedAccount2 = _bybitPrivateExchange.IsUnifiedTradingAccount2;

        var permissions = _bybitPrivateExchange.Permissions;
        HasSpotTradingPermissions = permissions?.Spot?.Count > 0;
        HasContractOrderPermissions = permissions?.ContractTrade?.Contains("Order") == true || permissions?.Derivatives?.Count > 0;
        HasContractPositionPermissions = permissions?.ContractTrade?.Contains("Position") == true || permissions?.Derivatives?.Count > 0;
        IsAuthorisedForInternalTransfers = permissions?.Wallet?.Contains("AccountTransfer") == true;
        IsAuthorisedForAccountTransfers = permissions?.Wallet?.Contains("SubMemberTransfer") == true || permissions?.Wallet?.Contains("SubMemberTransferList") == true;
    }

    public Dictionary<Bybit_AccountType, ExchangeInstrumentKind> GetAccountTypeToEikMapping(bool isUnified)
    {
        return isUnified ? UnifiedBybitAccountTypeToEikMapping : ClassicBybitAccountTypeToEikMapping;
    }

    public bool TryGetExchangeInstrumentKind(Bybit_AccountType accountType, bool isUnified, out ExchangeInstrumentKind exchangeInstrumentKind)
    {
        return GetAccountTypeToEikMapping(isUnified).TryGetValue(accountType, out exchangeInstrumentKind);
    }

    public bool TryGetAccountType(ExchangeInstrumentKind exchangeInstrumentKind, bool isUnified, out Bybit_AccountType accountType)
    {
        foreach (var kvp in GetAccountTypeToEikMapping(isUnified))
        {
            if (kvp.Value == exchangeInstrumentKind)
            {
                accountType = kvp.Key;
                return true;
            }
        }
        accountType = default;
        return false;
    }

    public bool TryGetMainAccountType(ExchangeInstrumentKind exchangeInstrumentKind, out Bybit_AccountType accountType)
    {
        return TryGetAccountType(exchangeInstrumentKind, !IsClassicAccount, out accountType);
    }

    public bool TryGetTransferAccountTypes(ExchangeInstrumentKind fromKind, ExchangeInstrumentKind toKind, out Bybit_AccountType fromAccountType, out Bybit_AccountType toAccountType)
    {
        toAccountType = default;
        return TryGetMainAccountType(fromKind, out fromAccountType) && TryGetMainAccountType(toKind, out toAccountType);
    }

    /// <summary>
    /// Every ordered pair of this account's wallets, as instrument kinds.
    /// </summary>
    public List<(ExchangeInstrumentKind, ExchangeInstrumentKind)> GetPermissibleTransfers()
    {
        var kinds = GetAccountTypeToEikMapping(!IsClassicAccount).Values.ToList();
        return kinds.SelectMany(from => kinds.Where(to => to != from).Select(to => (from, to))).ToList();
    }
}
