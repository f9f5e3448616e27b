/*
 * Defines the abstract trade action, a System.Text.Json converter that chooses the concrete
 * subclass, and the parameters used to update an action. Reading parses the value into a
 * JsonDocument and reads the numeric ActionType property. It then deserialises the raw text as one
 * of four subclasses. Writing serialises by runtime type, so subclass properties are included.
 * UpdateTradeActionParameters turns a buy or sell choice into an order side and a signed volume.
 */
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.UIModels
{
    [JsonConverter(typeof(TradeActionConverter))]
    public abstract class TradeAction
    {
        public AccountInstrumentDTO? AccountInstrument { get; protected set; }
        public ExchangeName ExchangeName { get; protected set; }
        public ApiKeyDTO? ApiKeyDTO { get; protected set; }
        public abstract TradeActionType ActionType { get; }
        public abstract BuySell BuySell { get; }
        public abstract OrderSide OrderSide { get; }
        public abstract decimal OrderVolume { get; }
        public abstract bool ReduceOnly { get; }
        public abstract string? SymbolSW { get; }
        public abstract string Type { get; }

        /// <summary>
        /// Always throws, so any string interpolation or concatenation of a trade action fails at
        /// run time.
        /// </summary>
        public override string ToString() => throw new Exception("This method should not be used, please use extension method ToDisplayString() instead. This is in MITEVEX.Utilities.ExtensionMethods.ToDisplayString");
        public abstract void Update(UpdateTradeActionParameters updateTradeAction);
    }

    public class TradeActionConverter : JsonConverter<TradeAction>
    {
        public override TradeAction? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using JsonDocument jsonDocument = JsonDocument.ParseValue(ref reader);
            JsonElement root = jsonDocument.RootElement;
            // The property name must be exactly ActionType and hold a JSON number. GetProperty
            // throws when the property is absent, and GetInt32 throws when the value is a string.
            JsonElement type = root.GetProperty(nameof(TradeAction.ActionType));
            int actionType = type.GetInt32();
            return actionType switch
            {
                (int)TradeActionType.AlgoTradeAction => JsonSerializer.Deserialize<AlgoTradeAction>(jsonDocument.RootElement.GetRawText(), options),
                (int)TradeActionType.ClosePositionAlgoTradeAction => JsonSerializer.Deserialize<ClosePositionAlgoTradeAction>(jsonDocument.RootElement.GetRawText(), options),
                (int)TradeActionType.ClosePositionPlaceOrderTradeAction => JsonSerializer.Deserialize<ClosePositionPlaceOrderTradeAction>(jsonDocument.RootElement.GetRawText(), options),
                (int)TradeActionType.PlaceOrderTradeAction => JsonSerializer.Deserialize<PlaceOrderTradeAction>(jsonDocument.RootElement.GetRawText(), options),
                _ => throw new JsonException("Unknown TradeAction"),
            };
        }

        /// <summary>
        /// Passing value.GetType() instead of TradeAction makes the serialiser write the subclass's
        /// own properties.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, TradeAction value, JsonSerializerOptions options)
            => JsonSerializer.Serialize(writer, value, value.GetType(), options);
    }

    public class UpdateTradeActionParameters
    {
        public UpdateTradeActionParameters(BuySell buySell, decimal orderVolume, bool isReduceOnly, bool isHedgeMode)
        {
            BuySell = buySell;
            OrderVolume = orderVolume;
            IsReduceOnly = isReduceOnly;
            IsHedgeMode = isHedgeMode;
        }

        public BuySell BuySell { get; private set; }
        public decimal OrderVolume { get; private set; }
        public bool IsReduceOnly { get; private set; }
        public bool IsHedgeMode { get; private set; }

        /// <summary>
        /// Outside hedge mode, only Buy and Sell are produced and IsReduceOnly is ignored. In hedge
        /// mode, reduce-only Buy gives CloseShort and Sell gives CloseLong, while non-reduce-only
        /// Buy gives OpenLong and Sell gives OpenShort. Any BuySell value other than Buy is treated
        /// as a sell.
        /// </summary>
        public OrderSide GetOrderSide()
        {
            if (!IsHedgeMode)
            {
                if (BuySell == BuySell.Buy)
                {
                    return OrderSide.Buy;
                }

                return OrderSide.Sell;
            }

            //hedge mode.
            if (IsReduceOnly)
            {
                if (BuySell == BuySell.Buy)
                {
                    return OrderSide.CloseShort;
                }

                return OrderSide.CloseLong;
            }

            if (BuySell == BuySell.Buy)
            {
                return OrderSide.OpenLong;
            }

            return OrderSide.OpenShort;
        }

        /// <summary>
        /// Buys stay positive and anything else is negated; for example, Sell with volume 2.5 gives
        /// -2.5.
        /// </summary>
        public decimal GetOrderVolumeBasedOnBuySell() => (BuySell == BuySell.Buy ? 1 : -1) * OrderVolume;
    }
}
