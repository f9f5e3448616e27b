/*
 * Binds a callback to order book delta updates for one instrument, currency type and update
 * frequency, and rejects unsupported currency types when it is constructed. Equals compares the
 * callback delegate, currency type, frequency and symbol. The hash uses only the callback and
 * currency type, which still gives equal subscriptions equal hashes.
 */
using MITEVEX.Models.DTO.Public;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.EngineModels;

public class SWOrderBookDeltasSubscription
{
    public Func<SWOrderBookUpdate, Task> CallBack { get; private set; }
    public string SymbolSW { get; private set; }
	public OrderbookUpdateFrequency Frequency { get; private set; }
    public CurrencyType CurrencyType { get; private set; }
    public bool HasSentSnapshot { get; set; }

    public SWOrderBookDeltasSubscription(Func<SWOrderBookUpdate, Task> callBack, ISWInstrument swi, OrderbookQuantityCurrencyType currencyType, OrderbookUpdateFrequency updateFrequency = OrderbookUpdateFrequency.OneSecond)
	{
		CallBack = callBack;
		CurrencyType = (CurrencyType)currencyType;
        // Validation runs before Frequency and SymbolSW are set, so an override of
        // ValidateCurrencyType sees them unset.
        ValidateCurrencyType(swi);
		Frequency = updateFrequency;
		SymbolSW = swi.SymbolSW;
	}
	
	public override bool Equals(object? obj)
	{
		return obj is SWOrderBookDeltasSubscription subscription &&
			   EqualityComparer<Func<SWOrderBookUpdate, Task>>.Default.Equals(CallBack, subscription.CallBack) &&
			   CurrencyType == subscription.CurrencyType &&
			   Frequency == subscription.Frequency &&
			   SymbolSW == subscription.SymbolSW;
	}

	public override int GetHashCode()
	{
		int hashCode = 473382076;
		hashCode = hashCode * -1521134295 + EqualityComparer<Func<SWOrderBookUpdate, Task>>.Default.GetHashCode(CallBack);
		hashCode = hashCode * -1521134295 + CurrencyType.GetHashCode();
		return hashCode;
	}
	
	protected virtual void ValidateCurrencyType(ISWInstrument swi)
	{
		// The check passes when the type equals the instrument's default. Otherwise only
		// BaseCurrency, QuoteCurrency, UserCurrency or Contracts are accepted, and any other type
		// throws.
		if (CurrencyType != swi.DefaultQuantityCurrencyType) 
		{
			if (CurrencyType != MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency
				&& CurrencyType != MITEVEX.Models.EngineModels.CurrencyType.QuoteCurrency
				&& CurrencyType != MITEVEX.Models.EngineModels.CurrencyType.UserCurrency
				&& CurrencyType != MITEVEX.Models.EngineModels.CurrencyType.Contracts
				)
			{
				throw new Exception("The only valid CurrencyTypes for OrderBook delta subscriptions are BaseCurrency, QuoteCurrency, UserCurrency and Contracts.");
			}
		}
	}	
}
