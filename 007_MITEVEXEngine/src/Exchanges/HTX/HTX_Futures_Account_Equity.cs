using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.HTX
{
    /// <summary>
    /// One equity row of a futures account, one per contract symbol, delivered as a list to
    /// subscribers of futures account equity updates. Properties bind to the exchange's snake_case
    /// keys through JsonPropertyName, so renaming a property is harmless but changing an attribute
    /// string stops that field from filling.
    /// </summary>
    public class HTX_Futures_Account_Equity
    {
      // margin_balance	Y	Numeric	Margin balance of the current cross isolated margin account, unit USDT
      //margin_static	Y	Numeric	Static margin of the current cross isolated margin account, unit USDT
      //margin_position	Y	Numeric	Position margin of the current cross isolated margin account, unit USDT
      //margin_frozen	Y	Numeric	Frozen margin of the current cross isolated margin account, unit USDT
      //margin_available	Y	Numeric	Equity available for isolated position margin and lending for cross margin of the current cross isolated margin account, unit USDT
      //profit_real	Y	Numeric	Realized profit and loss of the current cross isolated margin account, unit USDT
      //profit_unreal	Y	Numeric	Unrealized profit and loss of the current cross isolated margin account (fair value for cross margin), unit USDT
      //risk_rate	Y	Numeric	Current cross isolated margin account risk rate (null when there is no position)
      //liquidation_price_(deprecated)	Y	Numeric	Estimated liquidation price of current position of current cross isolated margin account(user warning line) N/A if the price goes to 0 or positive infinity
      //withdraw_available	Y	Numeric	Currently available cross isolated margin account margin, unit USDT
      //lever_rate	Y	Numeric	Current account leverage adjustment factor, only for the current cross isolated margin account
      //adjust_factor	Y	Numeric	Current account ladder margin adjustment factor, currently only used for cross mode, unit USDT
      //symbol	Y	String	contract symbol。BTC
      //liquidation_price	Y	Numeric	estimated liquidation price

      [JsonPropertyName("symbol")]
      public string Symbol { get; set; }

      /// <summary>
      /// Amounts are decimal so the exchange's decimal figures keep their exact digits instead of
      /// picking up binary floating point rounding.
      /// </summary>
      [JsonPropertyName("margin_balance")]
      public decimal Margin_Balance { get; set; }

      [JsonPropertyName("margin_static")]
      public decimal Margin_Static { get; set; }

      [JsonPropertyName("margin_position")]
      public decimal Margin_Position { get; set; }

      [JsonPropertyName("margin_frozen")]
      public decimal Margin_Frozen { get; set; }

      [JsonPropertyName("margin_available")]
      public decimal Margin_Available { get; set; }

      [JsonPropertyName("profit_real")]
      public decimal Profit_Real { get; set; }

      [JsonPropertyName("profit_unreal")]
      public decimal Profit_Unreal { get; set; }

      /// <summary>
      /// Reads as 0 when the exchange sends null because there is no open position.
      /// </summary>
      [JsonPropertyName("risk_rate")]
      [JsonConverter(typeof(NullAsZeroDecimalConverter))]
      public decimal Risk_Rate { get; set; }

      private sealed class NullAsZeroDecimalConverter : JsonConverter<decimal>
      {
        public override decimal Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
          => reader.TokenType == JsonTokenType.Null ? 0m : JsonSerializer.Deserialize<decimal>(ref reader, options);

        public override void Write(Utf8JsonWriter writer, decimal value, JsonSerializerOptions options)
          => writer.WriteNumberValue(value);
      }

      /// <summary>
      /// Binds to the current "liquidation_price" key, not the deprecated entry listed above.
      /// </summary>
      [JsonPropertyName("liquidation_price")]
      public decimal Liquidation_Price { get; set; }

      [JsonPropertyName("withdraw_available")]
      public decimal Withdraw_Available { get; set; }

      [JsonPropertyName("lever_rate")]
      public decimal Lever_Rate { get; set; }

      [JsonPropertyName("adjust_factor")]
      public decimal Adjust_Factor { get; set; }
    }
}
