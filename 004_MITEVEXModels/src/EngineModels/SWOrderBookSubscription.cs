/*
 * Binds a callback to full order book snapshots in a chosen currency type, which is checked
 * against the instrument at construction. Two subscriptions are equal when both the delegate (the
 * same method and target) and the currency type match.
 */
using MITEVEX.Models.DTO.Public;

namespace MITEVEX.Models.EngineModels;

public class SWOrderBookSubscription
{
	public Func<OrderBookSnapshot, Task> CallBack { get; private set; }
	public CurrencyType CurrencyType { get; private set; }

    public SWOrderBookSubscription(Func<OrderBookSnapshot, Task> callBack, ISWInstrument swi, OrderbookQuantityCurrencyType currencyType)
	{
		CallBack = callBack;
		CurrencyType = (CurrencyType)currencyType;
		// Throws if the requested currency type is not allowed for this instrument, so an invalid
		// subscription is never returned.
		ValidateCurrencyType(swi);
	}

    public override bool Equals(object? obj)
    {
        return obj is SWOrderBookSubscription subscription && 
               EqualityComparer<Func<OrderBookSnapshot, Task>>.Default.Equals(CallBack, subscription.CallBack) &&
               CurrencyType == subscription.CurrencyType;
    }

    public override int GetHashCode()
    {
        int hashCode = 473382076;
        hashCode = hashCode * -1521134295 + EqualityComparer<Func<OrderBookSnapshot, Task>>.Default.GetHashCode(CallBack);
        hashCode = hashCode * -1521134295 + CurrencyType.GetHashCode();
        return hashCode;
    }

	protected virtual void ValidateCurrencyType(ISWInstrument swi)
	{
		// A type equal to the instrument's default is accepted even if it is not one of the four
		// listed types; any other type outside those four throws.
		if (CurrencyType != swi.DefaultQuantityCurrencyType) 
		{
			if (CurrencyType != MITEVEX.Models.EngineModels.CurrencyType.BaseCurrency
				&& CurrencyType != MITEVEX.Models.EngineModels.CurrencyType.QuoteCurrency
				&& CurrencyType != MITEVEX.Models.EngineModels.CurrencyType.UserCurrency
				&& CurrencyType != MITEVEX.Models.EngineModels.CurrencyType.Contracts
				)
			{
				throw new Exception("The only valid CurrencyTypes for OrderBook subscriptions are BaseCurrency, QuoteCurrency, UserCurrency and Contracts.");
			}
		}
	}	
}
