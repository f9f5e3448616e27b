/*
 * Turns exchange orders into grid rows. A DisplayOrder is itself an SWOrder that copies fields
 * from incoming orders, records which fields changed and can merge its values with other rows.
 * Update does the core work: it compares each field with the incoming order, copies only the
 * differences, lists their names in LastUpdatedProperties and stamps UpdateDateTime when anything
 * changed. RaisePropertiesChanged widens a changed-property list to cover dependent columns, and
 * AggregateValuesForSingleProperty gives the value a grouped row shows. CancelOrder sends a cancel
 * through the order's loaded account.
 */
using MITEVEX.Engine.Exchanges;

namespace Sandwich.PortfolioManager.Forms;

public class DisplayOrder : MITEVEX.Engine.Exchanges.SWOrder, Sandwich.CustomControls.AdvancedDataGridView.IAggregator<DisplayOrder>, Sandwich.CustomControls.AdvancedDataGridView.IDisplayObject<MITEVEX.Engine.Exchanges.SWOrder>, Sandwich.CustomControls.AdvancedDataGridView.IDisplayObject
{
	/// <summary>
	/// A new value is made for each instance, so two rows for the same order still have distinct
	/// IDs.
	/// </summary>
	public Guid ID { get; } = Guid.NewGuid();

	/// <summary>
	/// Holds only the names changed by the most recent Update call, plus UpdateDateTime whenever
	/// that list is non-empty.
	/// </summary>
	public List<string> LastUpdatedProperties { get; } = new List<string>();

	public DateTime UpdateDateTime { get; set; } = DateTime.Now;

	public DisplayOrder()
	{
	}

	/// <summary>
	/// A null order leaves every inherited field at its default. Otherwise the first Update copies
	/// and reports every field that differs from its default.
	/// </summary>
	public DisplayOrder(MITEVEX.Engine.Exchanges.SWOrder swOrder)
		: this()
	{
		if (swOrder != null)
		{
			Update(swOrder);
		}
	}

	/// <summary>
	/// A completed order is one that IsActive reports as not active. Update uses this to
	/// acknowledge the order automatically.
	/// </summary>
	public bool IsCompleted { get { return !this.IsActive(); } }

	public bool Acknowledged { get; set; }

	public bool IsCleared { get; set; }

	private bool _waitingForExchange = false;
	public bool WaitingForExchange
	{
		get { return _waitingForExchange; }
		set
		{
			_waitingForExchange = value;

			List<System.Reflection.PropertyInfo> updatePropertyInfos = new List<System.Reflection.PropertyInfo>();
			updatePropertyInfos.Add(typeof(DisplayOrder).GetProperty(nameof(Cancel))!);
			updatePropertyInfos.Add(typeof(DisplayOrder).GetProperty(nameof(Price))!);
			updatePropertyInfos.Add(typeof(DisplayOrder).GetProperty(nameof(QuantityExchange))!);
		}
	}

	public object? Cancel { get; set; }

	public async Task CancelOrder()
	{
		// Set before the account lookups, so it stays true even when a lookup throws.
		WaitingForExchange = true;
		// Both this check and the SWExchange check throw an exception that reaches the caller,
		// with a message asking the user to reload the account.
		if (!SandwichManager.Instance.TryGetLoadedAccount(ApiKeyUniqueId, out SandwichManager_Account? account))
		{
			throw new Exception("Unable to find account. Please reload account and try again.");
		}

		if (account?.SWExchange == null)
		{
			throw new Exception("Unable to find SWExchange. Please reload account and try again.");
		}

		// The cancel identifies the order by account id and order id, and marks Strategy as its
		// source.
		await account.SWExchange.CancelOrder(new SWCancelOrder() { ApiKeyUniqueId = ApiKeyUniqueId, OrderId = Id, OrderActionSource = OrderActionSource.Strategy });
	}

	/// <summary>
	/// Changes the list it is given in place by adding dependent properties. For example, a list
	/// that holds only OrderState comes back also holding Cancel, Price and QuantityExchange.
	/// </summary>
	public void RaisePropertiesChanged(List<System.Reflection.PropertyInfo> updatedProperties)
	{
		// the price is always derived from OrderType/OrderState so trigger the change if it these are changed
		if (updatedProperties.Count(x => x.Name == nameof(OrderState)) > 0)
		{
			updatedProperties.Add(typeof(DisplayOrder).GetProperty(nameof(Cancel))!);
			updatedProperties.Add(typeof(DisplayOrder).GetProperty(nameof(Price))!);
			updatedProperties.Add(typeof(DisplayOrder).GetProperty(nameof(QuantityExchange))!);
		}

		// OrderSide is added whenever UserCurrency, PositionSide or BuySell is in the list.
		if (updatedProperties.Count(x => x != null && (x.Name == nameof(UserCurrency) || x.Name == nameof(PositionSide) || x.Name == nameof(BuySell))) > 0)
		{
			updatedProperties.Add(typeof(DisplayOrder).GetProperty(nameof(OrderSide))!);
		}
	}

	/// <summary>
	/// Matches on the order Id alone, without the account id that DOM_Orders also puts in its key.
	/// </summary>
	public bool Contains(SWOrder sw_object)
	{
		return Id == sw_object.Id;
	}

	public void Update(MITEVEX.Engine.Exchanges.SWOrder s)
	{
		// Cleared first, so the list reports only the changes made by this call.
		LastUpdatedProperties.Clear();

		if (ExchangeName != s.ExchangeName)
		{
			ExchangeName = s.ExchangeName;
			LastUpdatedProperties.Add(nameof(ExchangeName));
		}

		if (ExchangeSite != s.ExchangeSite)
		{
			ExchangeSite = s.ExchangeSite;
			LastUpdatedProperties.Add(nameof(ExchangeSite));
		}

		// Fields guarded by a null check skip a null incoming value, so a null never wipes a value
		// already held. Unguarded fields, such as ExchangeName, are copied whenever they differ.
		if (s.AccountName != null && AccountName != s.AccountName)
		{
			AccountName = s.AccountName;
			LastUpdatedProperties.Add(nameof(AccountName));
		}

		if (s.ApiKeyUniqueId != null && ApiKeyUniqueId != s.ApiKeyUniqueId)
		{
			ApiKeyUniqueId = s.ApiKeyUniqueId;
			LastUpdatedProperties.Add(nameof(ApiKeyUniqueId));
		}

		if (s.Tag is not null && Tag != s.Tag)
		{
			Tag = s.Tag;
			LastUpdatedProperties.Add(nameof(Tag));
		}
		if (s.Id != null && Id != s.Id)
		{
			Id = s.Id;
			LastUpdatedProperties.Add(nameof(Id));
		}
		if (s.ClientOrderId != null && ClientOrderId != s.ClientOrderId)
		{
			ClientOrderId = s.ClientOrderId;
			LastUpdatedProperties.Add(nameof(ClientOrderId));
		}
		if (s.SymbolExchange != null && SymbolExchange != s.SymbolExchange)
		{
			SymbolExchange = s.SymbolExchange;
			LastUpdatedProperties.Add(nameof(SymbolExchange));
		}

		if (s.SymbolSW != null && SymbolSW != s.SymbolSW)
		{
			SymbolSW = s.SymbolSW;
			LastUpdatedProperties.Add(nameof(SymbolSW));
		}

		if (PositionSide != s.PositionSide)
		{
			PositionSide = s.PositionSide;
			LastUpdatedProperties.Add(nameof(PositionSide));
		}

		if (InstrumentKind != s.InstrumentKind)
		{
			InstrumentKind = s.InstrumentKind;
			LastUpdatedProperties.Add(nameof(InstrumentKind));
		}

		if (ExchangeInstrumentKind != s.ExchangeInstrumentKind)
		{
			ExchangeInstrumentKind = s.ExchangeInstrumentKind;
			LastUpdatedProperties.Add(nameof(ExchangeInstrumentKind));
		}

		if (CanAmendOrder != s.CanAmendOrder)
		{
			CanAmendOrder = s.CanAmendOrder;
			LastUpdatedProperties.Add(nameof(CanAmendOrder));
		}

		if (s.BaseCurrency != null && BaseCurrency != s.BaseCurrency)
		{
			BaseCurrency = s.BaseCurrency;
			LastUpdatedProperties.Add(nameof(BaseCurrency));
		}

		if (s.QuoteCurrency != null && QuoteCurrency != s.QuoteCurrency)
		{
			QuoteCurrency = s.QuoteCurrency;
			LastUpdatedProperties.Add(nameof(QuoteCurrency));
		}

		if (s.UserCurrency != null && UserCurrency != s.UserCurrency)
		{
			UserCurrency = s.UserCurrency;
			LastUpdatedProperties.Add(nameof(UserCurrency));
		}

		// Quantity is set through UpdateQuantity rather than by assignment. Its flag is true only
		// when the incoming BuySell is BUY.
		if (QuantityExchange != s.QuantityExchange)
		{
			UpdateQuantity(s.BuySell == MITEVEX.Engine.Exchanges.BuySell.BUY, s.QuantityExchange);
			LastUpdatedProperties.Add(nameof(QuantityExchange));
		}

		if (s.QuantityExchangeUnit != null && QuantityExchangeUnit != s.QuantityExchangeUnit)
		{
			QuantityExchangeUnit = s.QuantityExchangeUnit;
			LastUpdatedProperties.Add(nameof(QuantityExchangeUnit));
		}

		if (s.Price is not null && Price != s.Price)
		{
			Price = s.Price;
			LastUpdatedProperties.Add(nameof(Price));
		}

		if (s.OrderStateString != null && OrderStateString != s.OrderStateString)
		{
			OrderStateString = s.OrderStateString;
			LastUpdatedProperties.Add(nameof(OrderStateString));
		}

		if (LastReconTimeUTC != s.LastReconTimeUTC)
		{
			LastReconTimeUTC = s.LastReconTimeUTC;
			LastUpdatedProperties.Add(nameof(LastReconTimeUTC));
		}

		if (s.TimeInForceString != null && TimeInForceString != s.TimeInForceString)
		{
			TimeInForceString = s.TimeInForceString;
			LastUpdatedProperties.Add(nameof(TimeInForceString));
		}

		if (OrderType != s.OrderType)
		{
			OrderType = s.OrderType;
			LastUpdatedProperties.Add(nameof(OrderType));
		}

		if (OrderState != s.OrderState)
		{
			OrderState = s.OrderState;
			LastUpdatedProperties.Add(nameof(OrderState));
		}

		if (TimeInForce != s.TimeInForce)
		{
			TimeInForce = s.TimeInForce;
			LastUpdatedProperties.Add(nameof(TimeInForce));
		}

		if (PostOnly != s.PostOnly)
		{
			PostOnly = s.PostOnly;
			LastUpdatedProperties.Add(nameof(PostOnly));
		}

		if (ReduceOnly != s.ReduceOnly)
		{
			ReduceOnly = s.ReduceOnly;
			LastUpdatedProperties.Add(nameof(ReduceOnly));
		}

		// Filled quantities go through their own update methods, with the same BUY flag as the
		// quantity.
		if (s.FilledQuantity is not null && FilledQuantity != s.FilledQuantity)
		{
			UpdateFilledQuantity(s.BuySell == MITEVEX.Engine.Exchanges.BuySell.BUY, s.FilledQuantity);
			LastUpdatedProperties.Add(nameof(FilledQuantity));
		}

		if (s.FilledQuantityQuote is not null && FilledQuantityQuote != s.FilledQuantityQuote)
		{
			UpdateFilledQuantityQuote(s.BuySell == MITEVEX.Engine.Exchanges.BuySell.BUY, s.FilledQuantityQuote);
			LastUpdatedProperties.Add(nameof(FilledQuantityQuote));
		}

		if (s.AveragePrice is not null && AveragePrice != s.AveragePrice)
		{
			// The cast to decimal comes after the null check, so it never sees null.
			UpdateAveragePrice((decimal)s.AveragePrice);
			LastUpdatedProperties.Add(nameof(AveragePrice));
		}

		if (s.FeesQuoteCurrency is not null && FeesQuoteCurrency != s.FeesQuoteCurrency)
		{
			FeesQuoteCurrency = s.FeesQuoteCurrency;
			LastUpdatedProperties.Add(nameof(FeesQuoteCurrency));
		}

		if (s.FeesBaseCurrency is not null && FeesBaseCurrency != s.FeesBaseCurrency)
		{
			FeesBaseCurrency = s.FeesBaseCurrency;
			LastUpdatedProperties.Add(nameof(FeesBaseCurrency));
		}

		if (s.FeesUserCurrency is not null && FeesUserCurrency != s.FeesUserCurrency)
		{
			FeesUserCurrency = s.FeesUserCurrency;
			LastUpdatedProperties.Add(nameof(FeesUserCurrency));
		}

		if (s.TriggerPrice is not null && TriggerPrice != s.TriggerPrice)
		{
			TriggerPrice = s.TriggerPrice;
			LastUpdatedProperties.Add(nameof(TriggerPrice));
		}

		if (TriggerReferencePrice != s.TriggerReferencePrice)
		{
			TriggerReferencePrice = s.TriggerReferencePrice;
			LastUpdatedProperties.Add(nameof(TriggerReferencePrice));
		}

		if (s.TriggerOffsetPrice is not null && TriggerOffsetPrice != s.TriggerOffsetPrice)
		{
			TriggerOffsetPrice = s.TriggerOffsetPrice;
			LastUpdatedProperties.Add(nameof(TriggerOffsetPrice));
		}

		if (s.TriggerOffsetPercentage is not null && TriggerOffsetPercentage != s.TriggerOffsetPercentage)
		{
			TriggerOffsetPercentage = s.TriggerOffsetPercentage;
			LastUpdatedProperties.Add(nameof(TriggerOffsetPercentage));
		}

		if (s.ExecutionAlgoOrder is not null && ExecutionAlgoOrder != s.ExecutionAlgoOrder)
		{
			ExecutionAlgoOrder = s.ExecutionAlgoOrder;
			LastUpdatedProperties.Add(nameof(ExecutionAlgoOrder));
		}

		if (ExchangeOrPOCOCreationTimeUTC != s.ExchangeOrPOCOCreationTimeUTC)
		{
			ExchangeOrPOCOCreationTimeUTC = s.ExchangeOrPOCOCreationTimeUTC;
			LastUpdatedProperties.Add(nameof(ExchangeOrPOCOCreationTimeUTC));
		}

		// This applies only when the user setting AcknowledgedOrdersOnCompletion is on. The first
		// Update that finds the order completed marks it acknowledged, and nothing here clears
		// that mark.
		if (Sandwich.Forms.UserSettings.Instance.AcknowledgedOrdersOnCompletion && IsCompleted && !Acknowledged)
		{
			Acknowledged = true;
			LastUpdatedProperties.Add(nameof(Acknowledged));
		}

		// UpdateDateTime moves only when some other property changed, so an identical incoming
		// order leaves LastUpdatedProperties empty.
		if (LastUpdatedProperties.Count > 0)
		{
			UpdateDateTime = DateTime.Now;
			LastUpdatedProperties.Add(nameof(UpdateDateTime));
		}
	}

	/// <summary>
	/// Gives the value a grouped row shows in one column across the given rows, or null when there
	/// is no single value. An empty list gives null in every branch.
	/// </summary>
	public object? AggregateValuesForSingleProperty(System.Reflection.PropertyInfo property, List<DisplayOrder> values)
	{
		var propName = property.Name;
		switch (propName)
		{
			case nameof(QuantityExchange):
			{
				// Quantities are summed only when all rows share one unit. For example, 1 and 2 in
				// the same unit give 3, while two different units give null.
				var distinctDisplayUnits = values.Select(x => x.QuantityExchangeUnit).Distinct();
				if (distinctDisplayUnits.Count() == 1)
				{
					return values.Sum(x => x.QuantityExchange);
				}

				return null;
			}

			// These columns always return null for a group.
			case nameof(Price):
			case nameof(UpdateDateTime):
			case nameof(Id):
				return null;

			case nameof(ExecutionAlgoOrder):
			{
				// When all rows share a null value, the group shows "Unknown"; when the values
				// differ, the result is null.
				var singleValues = values.Select(property.GetValue).Distinct().ToList();
				if (singleValues.Count == 1)
				{
					return singleValues.Single() ?? "Unknown";
				}

				return null;
			}
		}

		// Other string, bool and enum columns show their common value when all rows agree. Columns
		// of any other type, such as numbers, give null.
		if (property.PropertyType == typeof(string) || property.PropertyType == typeof(bool) || property.PropertyType.IsEnum)
		{
			var singleValues = values.Select(property.GetValue).Distinct().ToList();
			if (singleValues.Count == 1)
			{
				return singleValues.Single();
			}
		}

		return null;
	}
}
