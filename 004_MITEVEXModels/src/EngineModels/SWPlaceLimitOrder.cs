/*
 * Describes a limit order request with a price, a time in force, a post-only flag and an optional
 * UTC expiry, and renders it as one readable sentence.
 */
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels
{
    public class SWPlaceLimitOrder : SWPlaceOrder
    {
        [JsonConstructor]
        public SWPlaceLimitOrder()
        {
        }
        public decimal Price { get; set; }
        public TimeInForce TimeInForce { get; set; }
        public bool PostOnly { get; set; }
        public DateTime? ExpiryDateTimeUTC { get; set; }

        public override string DisplayString()
        {
            return ToString();
        }
        public override string ToString()
        {
            // Quantity is shown in N format, using the precision that NumberUtils.GetDecimals
            // returns, so the number includes group separators.
            var decimalsQ = Core.Utilities.NumberUtils.GetDecimals(Quantity);

            var symbFormatQ = $"N{decimalsQ}";

            var toRet = "";
            // For Buy, the side word comes from the sign of the quantity, so OrderSide Buy with
            // Quantity -2 prints " Sell 2"; other sides print OrderSide itself.
            if (OrderSide == OrderSide.Buy)
            {
                toRet += " " + BuySell.ToString();
            }
            else
            {
                toRet += " " + OrderSide.ToString();
            }
            toRet += " " + Math.Abs(Quantity).ToString(symbFormatQ);
            toRet += " " + SymbolSW;

            toRet += " at " + Price.ToString() + ".";
            toRet += " TIF: " + TimeInForce.ToString() + ".";
            if (PostOnly) toRet += " Post Only.";

            if (!string.IsNullOrEmpty(ClientOrderId))
            {
                toRet += " ClientOrderId " + ClientOrderId + ".";
            }
            return toRet;
        }
    }
}
