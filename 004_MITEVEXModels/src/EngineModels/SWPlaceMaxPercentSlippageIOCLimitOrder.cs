/*
 * Order request for an immediate-or-cancel limit bounded by a maximum slippage percentage; the
 * time in force is fixed at IOC and post-only is fixed at false.
 */
using Newtonsoft.Json;
using MITEVEX.Core.Utilities;
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels
{
    public class SWPlaceMaxPercentSlippageIOCLimitOrder : SWPlaceOrder
    {
        public decimal MaxSlippageInPercent { get; set; }
        public SWPlaceMaxPercentSlippageIOCLimitOrder()
        { }
        /// <summary>
        /// Both are getter-only, so nothing can set them and they always read IOC and false.
        /// </summary>
        public TimeInForce TimeInForce { get { return TimeInForce.IOC; } }
        public bool PostOnly { get { return false; } }

        public override string DisplayString()
        {
            return ToString();
        }

        public override string ToString()
        {
            var decimals = NumberUtils.GetDecimals(Quantity);

            var symbFormat = $"N{decimals}";

            var toRet = "";
            if (OrderSide == OrderSide.Buy)
            {
                toRet += " " + BuySell.ToString();
            }
            else
            {
                toRet += " " + OrderSide.ToString();
            }
            toRet += " " + Math.Abs(Quantity).ToString(symbFormat);
            toRet += " " + SymbolSW;

            // The slippage is formatted with the same N precision as the quantity, not with a
            // precision of its own.
            toRet += " Max slippage: " + MaxSlippageInPercent.ToString(symbFormat) + ".";
            toRet += " TIF: " + TimeInForce.ToString() + ".";
            // PostOnly is always false here, so this line never adds text.
            if (PostOnly) toRet += " Post Only.";

            if (!string.IsNullOrEmpty(ClientOrderId))
            {
                toRet += " ClientOrderId " + ClientOrderId + ".";
            }

            return toRet;
        }
    }
}
