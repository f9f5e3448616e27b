/*
 * Market order request with no price fields; its text form gives the side, the absolute quantity,
 * the symbol and an optional client id.
 */
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels
{
    public class SWPlaceMarketOrder : SWPlaceOrder
    {
        [JsonConstructor]
        public SWPlaceMarketOrder()
        {
        }

        public override string DisplayString()
        {
            return ToString();
        }

        /// <summary>
        /// Unlike the limit variant, the side comes straight from OrderSide and the quantity uses
        /// default formatting; the output starts with a space.
        /// </summary>
        public override string ToString()
        {
            var toRet = "";
            toRet += " " + OrderSide.ToString();
            toRet += " " + Math.Abs(Quantity).ToString();
            toRet += " " + SymbolSW + " at Market.";

            if (!string.IsNullOrEmpty(ClientOrderId))
            {
                toRet += " ClientOrderId " + ClientOrderId + ".";
            }

            return toRet;
        }
    }
}
