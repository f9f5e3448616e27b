/*
 * Base order request shared by the market, limit and slippage-limit variants, carrying a signed
 * quantity, a side and related flags. The two AddOrderCreationSource overloads turn an
 * execution-algo name or a bot name into an OrderCreationSource and pass it to the overload
 * inherited from OrderBase. System.Text.Json goes through SWPlaceOrderJsonConverter, which writes
 * and reads a type discriminator so the concrete subclass survives a round trip.
 */
using Newtonsoft.Json;
using System.Text.Json.Serialization;
using System;
using MITEVEX.WebService.Models;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.EngineModels.Algos.Bots;

namespace MITEVEX.Models.EngineModels
{
    [System.Text.Json.Serialization.JsonConverter(typeof(SWPlaceOrderJsonConverter))]
    public class SWPlaceOrder : OrderBase
    {
        public string ClientOrderId { get; set; }
        public string SymbolSW { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Derived from the sign alone: negative is Sell, and zero or positive is Buy; it does not
        /// depend on OrderSide.
        /// </summary>
        public BuySell BuySell => Quantity < decimal.Zero ? BuySell.Sell : BuySell.Buy;
        public OrderSide OrderSide { get; set; }
        public MarginMode MarginMode { get; set; }
        public bool ReduceOnly { get; set; }

        /// <summary>
        /// Stays Guid.Empty until a caller assigns a source.
        /// </summary>
        public Guid SourceGuid { get; set; } = Guid.Empty;
        public SWSyncHelper SyncHelper { get; set; }
        /// <summary>
        /// Each listed algo maps to the creation source of the same name; Unknown and any unlisted
        /// value fall back to None.
        /// </summary>
        public void AddOrderCreationSource(ExecutionAlgoName algoName)
        {
            switch (algoName)
            {
                case ExecutionAlgoName.AdaptiveChase:
                    AddOrderCreationSource(OrderCreationSource.AdaptiveChase);
                    break;
                case ExecutionAlgoName.Iceberg:
                    AddOrderCreationSource(OrderCreationSource.Iceberg);
                    break;
                case ExecutionAlgoName.LimitChase:
                    AddOrderCreationSource(OrderCreationSource.LimitChase);
                    break;
                case ExecutionAlgoName.POV:
                    AddOrderCreationSource(OrderCreationSource.POV);
                    break;
                case ExecutionAlgoName.Scale:
                    AddOrderCreationSource(OrderCreationSource.Scale);
                    break;
                case ExecutionAlgoName.SmartTWAP:
                    AddOrderCreationSource(OrderCreationSource.SmartTWAP);
                    break;
                case ExecutionAlgoName.Swarm:
                    AddOrderCreationSource(OrderCreationSource.Swarm);
                    break;
                case ExecutionAlgoName.TheBusyBastard:
                    AddOrderCreationSource(OrderCreationSource.TheBusyBastard);
                    break;
                case ExecutionAlgoName.TimeSlice:
                    AddOrderCreationSource(OrderCreationSource.TimeSlice);
                    break;
                case ExecutionAlgoName.WickCatcher:
                    AddOrderCreationSource(OrderCreationSource.WickCatcher);
                    break;
                case ExecutionAlgoName.Unknown:
                    AddOrderCreationSource(OrderCreationSource.None);
                    break;
                default:
                    AddOrderCreationSource(OrderCreationSource.None);
                    break;
            }
        }
        /// <summary>
        /// Only Spreader has a source of its own; every other bot name, including Unknown, records
        /// None.
        /// </summary>
        public void AddOrderCreationSource(BotName botName)
        {
            switch (botName)
            {
                case BotName.Spreader:
                    AddOrderCreationSource(OrderCreationSource.Spreader);
                    break;
                case BotName.Unknown:
                    AddOrderCreationSource(OrderCreationSource.None);
                    break;
                default:
                    AddOrderCreationSource(OrderCreationSource.None);
                    break;
            }
        }
        /// <summary>
        /// Subclasses override this; the base returns ToString, which this class does not override.
        /// </summary>
        public virtual string DisplayString()
        {
            return ToString();
        }
    }
}
