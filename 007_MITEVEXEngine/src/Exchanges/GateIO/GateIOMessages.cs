using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.GateIO
{
    /// <summary>
    /// Envelope of every message of the v4 socket: {"time", "time_ms", "channel", "event", "result"}.
    /// </summary>
    public class GateIOSocketMessage
    {
        [JsonPropertyName("time")]
        public long Time { get; set; }

        [JsonPropertyName("time_ms")]
        public long TimeMs { get; set; }

        [JsonPropertyName("channel")]
        public string Channel { get; set; }

        [JsonPropertyName("event")]
        public string Event { get; set; }

        [JsonPropertyName("error")]
        public object Error { get; set; }
    }

    public class GateIOSocketDataMessage<T> : GateIOSocketMessage
    {
        [JsonPropertyName("result")]
        public T Result { get; set; }
    }

    /// <summary>
    /// spot.tickers result. Fields a message leaves out stay null.
    /// </summary>
    public class GateIOTicker
    {
        [JsonPropertyName("currency_pair")]
        public string CurrencyPair { get; set; }

        [JsonPropertyName("last")]
        public decimal? Last { get; set; }

        [JsonPropertyName("lowest_ask")]
        public decimal? LowestAsk { get; set; }

        [JsonPropertyName("highest_bid")]
        public decimal? HighestBid { get; set; }

        [JsonPropertyName("change_percentage")]
        public decimal? ChangePercentage { get; set; }

        [JsonPropertyName("base_volume")]
        public decimal? BaseVolume { get; set; }

        [JsonPropertyName("quote_volume")]
        public decimal? QuoteVolume { get; set; }

        [JsonPropertyName("high_24h")]
        public decimal? High24h { get; set; }

        [JsonPropertyName("low_24h")]
        public decimal? Low24h { get; set; }
    }

    /// <summary>
    /// spot.trades result.
    /// </summary>
    public class GateIOTrade
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }

        [JsonPropertyName("create_time_ms")]
        public decimal CreateTimeMs { get; set; }

        /// <summary>
        /// Milliseconds, without the fraction create_time_ms carries.
        /// </summary>
        [JsonIgnore]
        public long CreateTime => (long)CreateTimeMs;

        [JsonPropertyName("side")]
        public string Side { get; set; }

        [JsonPropertyName("currency_pair")]
        public string CurrencyPair { get; set; }

        [JsonPropertyName("amount")]
        public decimal? Amount { get; set; }

        [JsonPropertyName("price")]
        public decimal? Price { get; set; }
    }

    /// <summary>
    /// spot.order_book_update result: levels [price, size] changed between update ids U and u; size 0 removes the level.
    /// </summary>
    public class GateIOOrderBookUpdate
    {
        [JsonPropertyName("t")]
        public long UpdateTimeMs { get; set; }

        [JsonPropertyName("s")]
        public string CurrencyPair { get; set; }

        [JsonPropertyName("U")]
        public long FirstUpdateOrderbookId { get; set; }

        [JsonPropertyName("u")]
        public long LastUpdateOrderbookId { get; set; }

        [JsonPropertyName("b")]
        public List<List<decimal>> Bids { get; set; } = new List<List<decimal>>();

        [JsonPropertyName("a")]
        public List<List<decimal>> Asks { get; set; } = new List<List<decimal>>();
    }

    /// <summary>
    /// GET /spot/order_book with with_id=true; the pair is set by the caller.
    /// </summary>
    public class GateIOOrderBookSnapshot
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }

        [JsonPropertyName("current")]
        public long Current { get; set; }

        [JsonPropertyName("update")]
        public long Update { get; set; }

        [JsonIgnore]
        public string CurrencyPair { get; set; }

        [JsonPropertyName("bids")]
        public List<List<decimal>> Bids { get; set; } = new List<List<decimal>>();

        [JsonPropertyName("asks")]
        public List<List<decimal>> Asks { get; set; } = new List<List<decimal>>();
    }

    /// <summary>
    /// Reads and writes an enum, or a nullable one, by the EnumMember value of its members.
    /// </summary>
    public class EnumConverter<T> : JsonConverterFactory where T : struct, Enum
    {
        public override bool CanConvert(Type typeToConvert) => typeToConvert == typeof(T) || Nullable.GetUnderlyingType(typeToConvert) == typeof(T);

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
            => typeToConvert == typeof(T) ? new ValueConverter() : new NullableValueConverter();

        private static readonly Dictionary<string, T> _byName = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static)
            .ToDictionary(f => f.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? f.Name, f => (T)f.GetValue(null), StringComparer.OrdinalIgnoreCase);

        private static T Read(string value)
        {
            if (_byName.TryGetValue(value, out T result)) return result;
            throw new JsonException($"Unknown {typeof(T).Name} value '{value}'");
        }

        private static string Name(T value) => _byName.First(p => p.Value.Equals(value)).Key;

        private class ValueConverter : JsonConverter<T>
        {
            public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) => EnumConverter<T>.Read(reader.GetString());
            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options) => writer.WriteStringValue(Name(value));
        }

        private class NullableValueConverter : JsonConverter<T?>
        {
            public override bool HandleNull => true;
            public override T? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
                => reader.TokenType == JsonTokenType.Null ? null : EnumConverter<T>.Read(reader.GetString());
            public override void Write(Utf8JsonWriter writer, T? value, JsonSerializerOptions options)
            {
                if (value.HasValue) writer.WriteStringValue(Name(value.Value));
                else writer.WriteNullValue();
            }
        }
    }
}
