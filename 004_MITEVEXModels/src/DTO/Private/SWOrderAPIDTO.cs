  /*
   * Holds one order's data as a serializable record whose 46 properties travel in JSON under the
   * short keys "a1" to "a46" and are otherwise plain get/set values with no validation. Value
   * semantics are hand-written: PrintMembers, GetHashCode, Equals and the copy constructor each
   * walk the same list of properties in the same order after delegating to the CCUserRecord base.
   * A property added to the type must therefore be added to all four to keep printing, hashing,
   * equality and copying consistent. GetDTO and any with-expression both go through the copy
   * constructor, while the public parameterless constructor serves plain construction and
   * deserialization.
   */
  using MITEVEX.Models.DTO;
  using MITEVEX.Models.EngineModels;
  using MITEVEX.Models.Interfaces;
  using MITEVEX.WebService.Models;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Text;
  using System.Text.Json;
  using System.Text.Json.Serialization;

  namespace MITEVEX.Models.DTO.Private;

  /// <summary>
  /// Being a record, instances compare by value through the Equals and GetHashCode below rather
  /// than by reference. The class is not sealed, so a derived record can extend PrintMembers and
  /// the copy constructor in turn.
  /// </summary>
  public record SWOrderAPIDTO : CCUserRecord, ISWOrderAPI, IGetDTO<SWOrderAPIDTO>
  {
    /// <summary>
    /// The JSON key, not the property name, is what appears on the wire. Renaming the property
    /// keeps the format, while changing "a1" breaks any reader expecting it. Each key must stay
    /// distinct within the type, since System.Text.Json throws when two properties map to one name.
    /// </summary>
    [JsonPropertyName("a1")]
    public string AccountName { get; set; }

    /// <summary>
    /// A null value prints as nothing in PrintMembers and hashes as zero through
    /// EqualityComparer&lt;string&gt;.Default.
    /// </summary>
    [JsonPropertyName("a2")]
    public string? ApiKeyUniqueId { get; set; }

    /// <summary>
    /// Typed as object, so when System.Text.Json reads it back the value arrives as a JsonElement
    /// rather than its original type, and equality then depends on that element's own Equals.
    /// </summary>
    [JsonPropertyName("a3")]
    public object Tag { get; set; }

    /// <summary>
    /// Compared and hashed by value; no range is enforced, so zero or negative values are accepted.
    /// </summary>
    [JsonPropertyName("a4")]
    public int UniqueId { get; set; }

    /// <summary>
    /// Compared ordinally and case-sensitively by string.Equals, so "ab" and "AB" make two records
    /// unequal.
    /// </summary>
    [JsonPropertyName("a5")]
    public string Id { get; set; }


    /// <summary>
    /// A plain string with no format check; null and empty are both allowed and are distinct for
    /// Equals.
    /// </summary>
    [JsonPropertyName("a6")]
    public string ClientOrderId { get; set; }

    /// <summary>
    /// Left unset, it stays Guid.Empty both after construction and after deserializing a payload
    /// without "a7".
    /// </summary>
    [JsonPropertyName("a7")]
    public Guid SourceGuid { get; set; }

    /// <summary>
    /// With default System.Text.Json options an enum is written as its underlying integer, so
    /// renumbering the enum's members changes what stored payloads mean.
    /// </summary>
    [JsonPropertyName("a8")]
    public OrderCreationSource OrderCreationSource { get; set; }

    [JsonPropertyName("a9")]
    public string SymbolSW { get; set; }

    [JsonPropertyName("a10")]
    public PositionSide PositionSide { get; set; }

    /// <summary>
    /// Initialised to true, so both new SWOrderAPIDTO() and a JSON payload lacking "a11" yield
    /// true. Only an explicit false in the payload or a setter call turns it off, and the copy
    /// constructor overwrites it with the source's value.
    /// </summary>
    [JsonPropertyName("a11")]
    public bool CanAmendOrder { get; set; } = true;

    [JsonPropertyName("a12")]
    public string UserCurrency { get; set; }


    /// <summary>
    /// Three states: null, true and false. Nullable.Equals treats two nulls as equal and null as
    /// unequal to false, and PrintMembers prints null as an empty value.
    /// </summary>
    [JsonPropertyName("a13")]
    public bool? ExecutionAlgoOrder { get; set; }

    [JsonPropertyName("a14")]
    public bool? BotOrder { get; set; }

    #region analysis-disable once ConvertToAutoPropertyWithPrivateSetter

    /// <summary>
    /// Non-nullable, so it is 0 when absent from JSON. Decimal equality is by numeric value, so
    /// 1.0m and 1.00m compare equal even though PrintMembers prints them differently.
    /// </summary>
    [JsonPropertyName("a15")]
    public decimal QuantityExchange { get; set; }
    #endregion analysis-disable once ConvertToAutoPropertyWithPrivateSetter

    [JsonPropertyName("a16")]
    public BuySell BuySell { get; set; }

    [JsonPropertyName("a17")]
    public OrderSide OrderSide { get; set; } 

    [JsonPropertyName("a18")]
    public string QuantityExchangeUnit { get; set; }

    /// <summary>
    /// Null means no price set; PrintMembers then writes "Price = , " with nothing between.
    /// </summary>
    [JsonPropertyName("a19")]
    public decimal? Price { get; set; }

    /// <summary>
    /// Kept alongside the OrderState enum, and nothing in this type ties the two together. Both are
    /// serialized, printed and compared independently, so a mismatch between them makes otherwise
    /// identical instances unequal.
    /// </summary>
    [JsonPropertyName("a20")]
    public string OrderStateString { get; set; }

    /// <summary>
    /// Stands in the same relationship to the TimeInForce enum as OrderStateString does to
    /// OrderState.
    /// </summary>
    [JsonPropertyName("a21")]
    public string TimeInForceString { get; set; }

    #region analysis-disable once ConvertToAutoPropertyWithPrivateSetter

    [JsonPropertyName("a22")]
    public OrderType OrderType { get; set; }

    /// <summary>
    /// The only value ToString returns.
    /// </summary>
    [JsonPropertyName("a23")]
    public OrderState OrderState { get; set; }

    /// <summary>
    /// DateTime equality compares ticks and ignores Kind, so a UTC value and a Local value with the
    /// same ticks count as equal here. When absent from JSON it stays DateTime.MinValue.
    /// </summary>
    [JsonPropertyName("a24")]
    public DateTime LastUpdateTimeUTC { get; set; }

    [JsonPropertyName("a25")]
    public DateTime LastReconTimeUTC { get; set; }

    /// <summary>
    /// Nullable, unlike the other timestamps, which default to DateTime.MinValue when unset.
    /// </summary>
    [JsonPropertyName("a26")]
    public DateTime? OrderCompletionTimeSWUTC { get; set; }

    [JsonPropertyName("a27")]
    public DateTime TimeReceivedAsReportedByExchange { get; set; }

    [JsonPropertyName("a28")]
    public DateTime ExchangeOrPOCOCreationTimeUTC { get; set; }

    /// <summary>
    /// A plain counter with no bound enforced here; its int hash is the value itself.
    /// </summary>
    [JsonPropertyName("a29")]
    public int NumberOfRefreshAttempts { get; set; }

    [JsonPropertyName("a30")]
    public TimeInForce TimeInForce { get; set; }

    [JsonPropertyName("a31")]
    public bool PostOnly { get; set; }
    #endregion analysis-disable once ConvertToAutoPropertyWithPrivateSetter

    #region analysis-disable once ConvertToAutoPropertyWithPrivateSetter

    [JsonPropertyName("a32")]
    public bool ReduceOnly { get; set; }

    /// <summary>
    /// Nullable, so null (not reported) stays distinct from a reported zero in both equality and
    /// printing: "FilledQuantity = " versus "FilledQuantity = 0".
    /// </summary>
    [JsonPropertyName("a33")]
    public decimal? FilledQuantity { get; set; }

    [JsonPropertyName("a34")]
    public decimal? FilledQuantityQuote { get; set; }

    [JsonPropertyName("a35")]
    public decimal? FilledQuantityUserCurrency { get; set; }

    [JsonPropertyName("a36")]
    public decimal? AveragePrice { get; set; }

    #endregion analysis-disable once ConvertToAutoPropertyWithPrivateSetter

    [JsonPropertyName("a37")]
    public string ExchangeFeeCurrency { get; set; }

    /// <summary>
    /// Non-nullable, unlike the other fee fields, so a missing fee reads as 0 and cannot be told
    /// apart from a real zero.
    /// </summary>
    [JsonPropertyName("a38")]
    public decimal ExchangeFee { get; set; }

    /// <summary>
    /// Null marks an unset value here, distinct from 0 in Equals and in PrintMembers.
    /// </summary>
    [JsonPropertyName("a39")]
    public decimal? FeesQuoteCurrency { get; set; }

    [JsonPropertyName("a40")]
    public decimal? FeesBaseCurrency { get; set; }

    [JsonPropertyName("a41")]
    public decimal? FeesUserCurrency { get; set; }

    [JsonPropertyName("a42")]
    public decimal? TriggerPrice { get; set; }

    /// <summary>
    /// Non-nullable enum; when "a43" is absent it takes the enum's zero value.
    /// </summary>
    [JsonPropertyName("a43")]
    public TriggerReferencePrice TriggerReferencePrice { get; set; }

    [JsonPropertyName("a44")]
    public decimal? TriggerOffsetPrice { get; set; }

    /// <summary>
    /// Stored independently of TriggerOffsetPrice; nothing in this type prevents both or neither
    /// being set.
    /// </summary>
    [JsonPropertyName("a45")]
    public decimal? TriggerOffsetPercentage { get; set; }

    /// <summary>
    /// Last member in every walk; PrintMembers writes it without a trailing separator.
    /// </summary>
    [JsonPropertyName("a46")]
    public bool IsActive { get; set; }

    /// <summary>
    /// `this with {}` runs the copy constructor through the record's virtual clone. The result is a
    /// new instance of the same runtime type, equal to this one under Equals but a different
    /// reference. Reference-typed members such as Tag are shared, not duplicated, and the empty
    /// initializer changes no member.
    /// </summary>
    public SWOrderAPIDTO GetDTO()
          => this with
          {

          };

    /// <summary>
    /// Replaces the record's generated ToString, so interpolating or logging an instance yields
    /// only the OrderState enum member's name, not the list PrintMembers builds. A value outside
    /// the enum's defined members prints as its number.
    /// </summary>
    public override string ToString()
          => $"{OrderState}";


    /// <summary>
    /// Follows the record PrintMembers contract: it appends "Name = value" pairs without braces or
    /// type name and returns true when anything was written. A derived record uses that result to
    /// decide whether to add its own ", " first. Output depends on the current culture, because
    /// decimals and DateTimes are formatted with parameterless ToString.
    /// </summary>
    protected override bool PrintMembers(StringBuilder builder)
    {

      // The base writes its members first. A separator is needed only when the base reports having
      // written some; otherwise the output would start with ", ".
      if (base.PrintMembers(builder))
      {
        builder.Append(", ");

      }

      // Strings are appended directly, and StringBuilder.Append with a null string appends
      // nothing, so a null AccountName renders as "AccountName = , ".
      builder.Append(nameof(AccountName));
      builder.Append(" = ");
      builder.Append(this.AccountName);
      builder.Append(", ");


      builder.Append(nameof(ApiKeyUniqueId));
      builder.Append(" = ");
      builder.Append(this.ApiKeyUniqueId);
      builder.Append(", ");


      // Append(object) formats Tag through its own ToString; a null Tag adds nothing.
      builder.Append(nameof(Tag));
      builder.Append(" = ");
      builder.Append(this.Tag);
      builder.Append(", ");


      builder.Append(nameof(UniqueId));
      builder.Append(" = ");
      builder.Append(this.UniqueId.ToString());
      builder.Append(", ");


      builder.Append(nameof(Id));
      builder.Append(" = ");
      builder.Append(this.Id);
      builder.Append(", ");


      builder.Append(nameof(ClientOrderId));
      builder.Append(" = ");
      builder.Append(this.ClientOrderId);
      builder.Append(", ");


      builder.Append(nameof(SourceGuid));
      builder.Append(" = ");
      builder.Append(this.SourceGuid.ToString());
      builder.Append(", ");


      builder.Append(nameof(OrderCreationSource));
      builder.Append(" = ");
      builder.Append(this.OrderCreationSource.ToString());
      builder.Append(", ");


      builder.Append(nameof(SymbolSW));
      builder.Append(" = ");
      builder.Append(this.SymbolSW);
      builder.Append(", ");


      builder.Append(nameof(PositionSide));
      builder.Append(" = ");
      builder.Append(this.PositionSide.ToString());
      builder.Append(", ");


      builder.Append(nameof(CanAmendOrder));
      builder.Append(" = ");
      builder.Append(this.CanAmendOrder.ToString());
      builder.Append(", ");


      builder.Append(nameof(UserCurrency));
      builder.Append(" = ");
      builder.Append(this.UserCurrency);
      builder.Append(", ");


      // Nullable<T>.ToString returns an empty string when there is no value, so null flags and
      // amounts print as "Name = " with nothing after it, just like null strings.
      builder.Append(nameof(ExecutionAlgoOrder));
      builder.Append(" = ");
      builder.Append(this.ExecutionAlgoOrder.ToString());
      builder.Append(", ");


      builder.Append(nameof(BotOrder));
      builder.Append(" = ");
      builder.Append(this.BotOrder.ToString());
      builder.Append(", ");


      builder.Append(nameof(QuantityExchange));
      builder.Append(" = ");
      builder.Append(this.QuantityExchange.ToString());
      builder.Append(", ");


      builder.Append(nameof(BuySell));
      builder.Append(" = ");
      builder.Append(this.BuySell.ToString());
      builder.Append(", ");


      builder.Append(nameof(OrderSide));
      builder.Append(" = ");
      builder.Append(this.OrderSide.ToString());
      builder.Append(", ");


      builder.Append(nameof(QuantityExchangeUnit));
      builder.Append(" = ");
      builder.Append(this.QuantityExchangeUnit);
      builder.Append(", ");


      builder.Append(nameof(Price));
      builder.Append(" = ");
      builder.Append(this.Price.ToString());
      builder.Append(", ");


      builder.Append(nameof(OrderStateString));
      builder.Append(" = ");
      builder.Append(this.OrderStateString);
      builder.Append(", ");


      builder.Append(nameof(TimeInForceString));
      builder.Append(" = ");
      builder.Append(this.TimeInForceString);
      builder.Append(", ");


      builder.Append(nameof(OrderType));
      builder.Append(" = ");
      builder.Append(this.OrderType.ToString());
      builder.Append(", ");


      builder.Append(nameof(OrderState));
      builder.Append(" = ");
      builder.Append(this.OrderState.ToString());
      builder.Append(", ");


      builder.Append(nameof(LastUpdateTimeUTC));
      builder.Append(" = ");
      // Uses the current culture's default date format, so the same instant prints differently on
      // machines with different regional settings.
      builder.Append(this.LastUpdateTimeUTC.ToString());
      builder.Append(", ");


      builder.Append(nameof(LastReconTimeUTC));
      builder.Append(" = ");
      builder.Append(this.LastReconTimeUTC.ToString());
      builder.Append(", ");


      builder.Append(nameof(OrderCompletionTimeSWUTC));
      builder.Append(" = ");
      builder.Append(this.OrderCompletionTimeSWUTC.ToString());
      builder.Append(", ");


      builder.Append(nameof(TimeReceivedAsReportedByExchange));
      builder.Append(" = ");
      builder.Append(this.TimeReceivedAsReportedByExchange.ToString());
      builder.Append(", ");


      builder.Append(nameof(ExchangeOrPOCOCreationTimeUTC));
      builder.Append(" = ");
      builder.Append(this.ExchangeOrPOCOCreationTimeUTC.ToString());
      builder.Append(", ");


      builder.Append(nameof(NumberOfRefreshAttempts));
      builder.Append(" = ");
      builder.Append(this.NumberOfRefreshAttempts.ToString());
      builder.Append(", ");


      builder.Append(nameof(TimeInForce));
      builder.Append(" = ");
      builder.Append(this.TimeInForce.ToString());
      builder.Append(", ");


      builder.Append(nameof(PostOnly));
      builder.Append(" = ");
      builder.Append(this.PostOnly.ToString());
      builder.Append(", ");


      builder.Append(nameof(ReduceOnly));
      builder.Append(" = ");
      builder.Append(this.ReduceOnly.ToString());
      builder.Append(", ");


      builder.Append(nameof(FilledQuantity));
      builder.Append(" = ");
      builder.Append(this.FilledQuantity.ToString());
      builder.Append(", ");


      builder.Append(nameof(FilledQuantityQuote));
      builder.Append(" = ");
      builder.Append(this.FilledQuantityQuote.ToString());
      builder.Append(", ");


      builder.Append(nameof(FilledQuantityUserCurrency));
      builder.Append(" = ");
      builder.Append(this.FilledQuantityUserCurrency.ToString());
      builder.Append(", ");


      builder.Append(nameof(AveragePrice));
      builder.Append(" = ");
      builder.Append(this.AveragePrice.ToString());
      builder.Append(", ");


      builder.Append(nameof(ExchangeFeeCurrency));
      builder.Append(" = ");
      builder.Append(this.ExchangeFeeCurrency);
      builder.Append(", ");


      builder.Append(nameof(ExchangeFee));
      builder.Append(" = ");
      builder.Append(this.ExchangeFee.ToString());
      builder.Append(", ");


      builder.Append(nameof(FeesQuoteCurrency));
      builder.Append(" = ");
      builder.Append(this.FeesQuoteCurrency.ToString());
      builder.Append(", ");


      builder.Append(nameof(FeesBaseCurrency));
      builder.Append(" = ");
      builder.Append(this.FeesBaseCurrency.ToString());
      builder.Append(", ");


      builder.Append(nameof(FeesUserCurrency));
      builder.Append(" = ");
      builder.Append(this.FeesUserCurrency.ToString());
      builder.Append(", ");


      builder.Append(nameof(TriggerPrice));
      builder.Append(" = ");
      builder.Append(this.TriggerPrice.ToString());
      builder.Append(", ");


      builder.Append(nameof(TriggerReferencePrice));
      builder.Append(" = ");
      builder.Append(this.TriggerReferencePrice.ToString());
      builder.Append(", ");


      builder.Append(nameof(TriggerOffsetPrice));
      builder.Append(" = ");
      builder.Append(this.TriggerOffsetPrice.ToString());
      builder.Append(", ");


      builder.Append(nameof(TriggerOffsetPercentage));
      builder.Append(" = ");
      builder.Append(this.TriggerOffsetPercentage.ToString());
      builder.Append(", ");


      // The final member gets no trailing ", ", leaving the separator decision to any caller that
      // appends after it.
      builder.Append(nameof(IsActive));
      builder.Append(" = ");
      builder.Append(this.IsActive.ToString());

      // Returns true unconditionally, since this method always writes at least the AccountName
      // pair.
      return true;
    }


    /// <summary>
    /// Combines the base hash with each member, in the same order and over the same members as
    /// Equals, so equal instances hash alike. Every settable member feeds the hash, so an instance
    /// changed while it sits in a HashSet or as a Dictionary key can no longer be found there.
    /// </summary>
    public override int GetHashCode()
    {
      // Starting from the base hash folds in whatever the CCUserRecord part contributes before any
      // member of this type.
      int hashCode = base.GetHashCode();
      // Each step multiplies by a fixed constant and adds the member's hash, wrapping on overflow
      // in C#'s default unchecked context. For example, a running hash of 1 and an AccountName
      // hash of 7 give 1 * -1521134295 + 7 = -1521134288. Null strings contribute 0.
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(AccountName);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ApiKeyUniqueId);
      // Uses the Tag object's own GetHashCode, so hashing stays consistent with object.Equals in
      // Equals only as far as the Tag's type keeps those two consistent.
      hashCode = hashCode * -1521134295 + EqualityComparer<object>.Default.GetHashCode(Tag);
      hashCode = hashCode * -1521134295 + EqualityComparer<int>.Default.GetHashCode(UniqueId);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Id);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ClientOrderId);
      hashCode = hashCode * -1521134295 + EqualityComparer<Guid>.Default.GetHashCode(SourceGuid);
      hashCode = hashCode * -1521134295 + EqualityComparer<OrderCreationSource>.Default.GetHashCode(OrderCreationSource);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SymbolSW);
      hashCode = hashCode * -1521134295 + EqualityComparer<PositionSide>.Default.GetHashCode(PositionSide);
      hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(CanAmendOrder);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(UserCurrency);
      hashCode = hashCode * -1521134295 + EqualityComparer<bool?>.Default.GetHashCode(ExecutionAlgoOrder);
      hashCode = hashCode * -1521134295 + EqualityComparer<bool?>.Default.GetHashCode(BotOrder);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal>.Default.GetHashCode(QuantityExchange);
      hashCode = hashCode * -1521134295 + EqualityComparer<BuySell>.Default.GetHashCode(BuySell);
      hashCode = hashCode * -1521134295 + EqualityComparer<OrderSide>.Default.GetHashCode(OrderSide);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(QuantityExchangeUnit);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(Price);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(OrderStateString);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TimeInForceString);
      hashCode = hashCode * -1521134295 + EqualityComparer<OrderType>.Default.GetHashCode(OrderType);
      hashCode = hashCode * -1521134295 + EqualityComparer<OrderState>.Default.GetHashCode(OrderState);
      hashCode = hashCode * -1521134295 + EqualityComparer<DateTime>.Default.GetHashCode(LastUpdateTimeUTC);
      hashCode = hashCode * -1521134295 + EqualityComparer<DateTime>.Default.GetHashCode(LastReconTimeUTC);
      hashCode = hashCode * -1521134295 + EqualityComparer<DateTime?>.Default.GetHashCode(OrderCompletionTimeSWUTC);
      hashCode = hashCode * -1521134295 + EqualityComparer<DateTime>.Default.GetHashCode(TimeReceivedAsReportedByExchange);
      hashCode = hashCode * -1521134295 + EqualityComparer<DateTime>.Default.GetHashCode(ExchangeOrPOCOCreationTimeUTC);
      // These two lines call GetHashCode directly instead of through EqualityComparer; for an int
      // and an enum the result is the same.
      hashCode = hashCode * -1521134295 + NumberOfRefreshAttempts.GetHashCode();
      hashCode = hashCode * -1521134295 + TimeInForce.GetHashCode();
      hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(PostOnly);
      hashCode = hashCode * -1521134295 + EqualityComparer<bool>.Default.GetHashCode(ReduceOnly);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(FilledQuantity);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(FilledQuantityQuote);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(FilledQuantityUserCurrency);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(AveragePrice);
      hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ExchangeFeeCurrency);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal>.Default.GetHashCode(ExchangeFee);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(FeesQuoteCurrency);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(FeesBaseCurrency);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(FeesUserCurrency);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(TriggerPrice);
      hashCode = hashCode * -1521134295 + EqualityComparer<TriggerReferencePrice>.Default.GetHashCode(TriggerReferencePrice);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(TriggerOffsetPrice);
      hashCode = hashCode * -1521134295 + EqualityComparer<decimal?>.Default.GetHashCode(TriggerOffsetPercentage);
      hashCode = hashCode * -1521134295 + IsActive.GetHashCode();
      // String hashes are randomized per process in .NET, so this value must not be persisted or
      // compared across runs.
      return hashCode;
    }

    /// <summary>
    /// Checks reference identity first, then base equality, then each member in turn, stopping at
    /// the first difference. The other instance's members are read only after base.Equals succeeds,
    /// so a null argument has to be rejected by that base comparison. Strings compare ordinally,
    /// Nullable.Equals treats two nulls as equal, and DateTime compares ticks only.
    /// </summary>
    public virtual bool Equals(SWOrderAPIDTO? other)
      => ReferenceEquals(this, other) 
      || (base.Equals(other) 
      && string.Equals(this.AccountName, other.AccountName) 
      && string.Equals(this.ApiKeyUniqueId, other.ApiKeyUniqueId) 
      && object.Equals(this.Tag, other.Tag) 
      && int.Equals(this.UniqueId, other.UniqueId) 
      && string.Equals(this.Id, other.Id) 
      && string.Equals(this.ClientOrderId, other.ClientOrderId) 
      && Guid.Equals(this.SourceGuid, other.SourceGuid) 
      && OrderCreationSource.Equals(this.OrderCreationSource, other.OrderCreationSource) 
      && string.Equals(this.SymbolSW, other.SymbolSW) 
      && PositionSide.Equals(this.PositionSide, other.PositionSide) 
      && bool.Equals(this.CanAmendOrder, other.CanAmendOrder) 
      && string.Equals(this.UserCurrency, other.UserCurrency) 
      && Nullable.Equals(this.ExecutionAlgoOrder, other.ExecutionAlgoOrder) 
      && Nullable.Equals(this.BotOrder, other.BotOrder) 
      && decimal.Equals(this.QuantityExchange, other.QuantityExchange) 
      && BuySell.Equals(this.BuySell, other.BuySell) 
      && OrderSide.Equals(this.OrderSide, other.OrderSide) 
      && string.Equals(this.QuantityExchangeUnit, other.QuantityExchangeUnit) 
      && Nullable.Equals(this.Price, other.Price) 
      && string.Equals(this.OrderStateString, other.OrderStateString) 
      && string.Equals(this.TimeInForceString, other.TimeInForceString) 
      && OrderType.Equals(this.OrderType, other.OrderType) 
      && OrderState.Equals(this.OrderState, other.OrderState) 
      && DateTime.Equals(this.LastUpdateTimeUTC, other.LastUpdateTimeUTC) 
      && DateTime.Equals(this.LastReconTimeUTC, other.LastReconTimeUTC) 
      && Nullable.Equals(this.OrderCompletionTimeSWUTC, other.OrderCompletionTimeSWUTC) 
      && DateTime.Equals(this.TimeReceivedAsReportedByExchange, other.TimeReceivedAsReportedByExchange) 
      && DateTime.Equals(this.ExchangeOrPOCOCreationTimeUTC, other.ExchangeOrPOCOCreationTimeUTC) 
      && int.Equals(this.NumberOfRefreshAttempts, other.NumberOfRefreshAttempts) 
      && TimeInForce.Equals(this.TimeInForce, other.TimeInForce) 
      && bool.Equals(this.PostOnly, other.PostOnly) 
      && bool.Equals(this.ReduceOnly, other.ReduceOnly) 
      && Nullable.Equals(this.FilledQuantity, other.FilledQuantity) 
      && Nullable.Equals(this.FilledQuantityQuote, other.FilledQuantityQuote) 
      && Nullable.Equals(this.FilledQuantityUserCurrency, other.FilledQuantityUserCurrency) 
      && Nullable.Equals(this.AveragePrice, other.AveragePrice) 
      && string.Equals(this.ExchangeFeeCurrency, other.ExchangeFeeCurrency) 
      && decimal.Equals(this.ExchangeFee, other.ExchangeFee) 
      && Nullable.Equals(this.FeesQuoteCurrency, other.FeesQuoteCurrency) 
      && Nullable.Equals(this.FeesBaseCurrency, other.FeesBaseCurrency) 
      && Nullable.Equals(this.FeesUserCurrency, other.FeesUserCurrency) 
      && Nullable.Equals(this.TriggerPrice, other.TriggerPrice) 
      && TriggerReferencePrice.Equals(this.TriggerReferencePrice, other.TriggerReferencePrice) 
      && Nullable.Equals(this.TriggerOffsetPrice, other.TriggerOffsetPrice) 
      && Nullable.Equals(this.TriggerOffsetPercentage, other.TriggerOffsetPercentage) 
      && bool.Equals(this.IsActive, other.IsActive));


    /// <summary>
    /// With-expressions, and so GetDTO, use this to build the copy: the base part is copied first,
    /// then each member is assigned from original. It replaces the compiler-generated copy
    /// constructor, so a member not listed here keeps its initial value in copies.
    /// </summary>
    protected SWOrderAPIDTO(SWOrderAPIDTO original) : base(original)
    {
      // CanAmendOrder's initializer has already run before this body, and its value is replaced by
      // the original's below like every other member.
      this.AccountName = original.AccountName;
      this.ApiKeyUniqueId = original.ApiKeyUniqueId;
      // Shares the reference, so mutating the Tag object through one instance is visible through
      // the other.
      this.Tag = original.Tag;
      this.UniqueId = original.UniqueId;
      this.Id = original.Id;
      this.ClientOrderId = original.ClientOrderId;
      this.SourceGuid = original.SourceGuid;
      this.OrderCreationSource = original.OrderCreationSource;
      this.SymbolSW = original.SymbolSW;
      this.PositionSide = original.PositionSide;
      this.CanAmendOrder = original.CanAmendOrder;
      this.UserCurrency = original.UserCurrency;
      this.ExecutionAlgoOrder = original.ExecutionAlgoOrder;
      this.BotOrder = original.BotOrder;
      this.QuantityExchange = original.QuantityExchange;
      this.BuySell = original.BuySell;
      this.OrderSide = original.OrderSide;
      this.QuantityExchangeUnit = original.QuantityExchangeUnit;
      this.Price = original.Price;
      this.OrderStateString = original.OrderStateString;
      this.TimeInForceString = original.TimeInForceString;
      this.OrderType = original.OrderType;
      this.OrderState = original.OrderState;
      this.LastUpdateTimeUTC = original.LastUpdateTimeUTC;
      this.LastReconTimeUTC = original.LastReconTimeUTC;
      this.OrderCompletionTimeSWUTC = original.OrderCompletionTimeSWUTC;
      this.TimeReceivedAsReportedByExchange = original.TimeReceivedAsReportedByExchange;
      this.ExchangeOrPOCOCreationTimeUTC = original.ExchangeOrPOCOCreationTimeUTC;
      this.NumberOfRefreshAttempts = original.NumberOfRefreshAttempts;
      this.TimeInForce = original.TimeInForce;
      this.PostOnly = original.PostOnly;
      this.ReduceOnly = original.ReduceOnly;
      this.FilledQuantity = original.FilledQuantity;
      this.FilledQuantityQuote = original.FilledQuantityQuote;
      this.FilledQuantityUserCurrency = original.FilledQuantityUserCurrency;
      this.AveragePrice = original.AveragePrice;
      this.ExchangeFeeCurrency = original.ExchangeFeeCurrency;
      this.ExchangeFee = original.ExchangeFee;
      this.FeesQuoteCurrency = original.FeesQuoteCurrency;
      this.FeesBaseCurrency = original.FeesBaseCurrency;
      this.FeesUserCurrency = original.FeesUserCurrency;
      this.TriggerPrice = original.TriggerPrice;
      this.TriggerReferencePrice = original.TriggerReferencePrice;
      this.TriggerOffsetPrice = original.TriggerOffsetPrice;
      this.TriggerOffsetPercentage = original.TriggerOffsetPercentage;
      this.IsActive = original.IsActive;
    }

    /// <summary>
    /// Chains to the base parameterless constructor after the property initializers run, leaving
    /// every member at its default except CanAmendOrder, which starts true. Because the copy
    /// constructor is declared explicitly, this is what keeps a public parameterless constructor
    /// available to callers and to System.Text.Json.
    /// </summary>
    public SWOrderAPIDTO() : base()
    {

    }
  }
