/*
 * Describes a pending trade as one object so that callers can read its instrument, account,
 * exchange, side, volume and type without knowing how the trade will be executed. The abstract
 * base stores the instrument, account and exchange, and builds a one-line summary in ToString.
 * Each subclass answers the side, volume and type questions from the object it wraps.
 * AlgoTradeAction reads them from execution algo parameters, and PlaceOrderTradeAction reads them
 * from a single place-order request.
 */
using Sandwich.Forms;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using System;

namespace Sandwich.PortfolioManager.Forms.TradeDMA.Tickets
{
    public abstract class TradeAction
    {
        public SWInstrument Instrument { get; protected set; }

        public ExchangeName ExchangeName { get; protected set; }
        public SandwichManager_Account Account { get; protected set; }
        public abstract BuySell BuySell { get; }
        public abstract OrderSide OrderSide { get; }
        public abstract decimal OrderVolume { get; }
        public abstract string Type { get; }

        public override string ToString()
        {
            // The volume goes through Math.Abs, so a volume of -1500 is formatted as 1500 and the
            // direction comes only from BuySell. A null Instrument leaves the symbol and currency
            // blank instead of throwing.
            return $"{Instrument?.SymbolExchange} {Type} {BuySell} {NumberUtils.ToNiceNumber((decimal?)Math.Abs(OrderVolume))} {Instrument?.DefaultQuantityCurrency}";
        }
    }

    public class AlgoTradeAction : TradeAction
    {
        /// <summary>
        /// Takes the instrument and account from the parameters themselves. ExchangeName keeps its
        /// default value when the parameters carry no account.
        /// </summary>
        public AlgoTradeAction(ExecutionAlgoName algoName, ExecutionAlgoParameters parameters)
        {
            Instrument = parameters.AccountInstrument;
            Account = parameters.Account;
            if (parameters.Account != null)
                this.ExchangeName = parameters.Account.ExchangeName;
            Parameters = parameters;
            AlgoName = algoName;
        }

        /// <summary>
        /// Uses the account and instrument passed in, even if the parameters hold different ones,
        /// so the two can diverge.
        /// </summary>
        public AlgoTradeAction(ExecutionAlgoName algoName, ExecutionAlgoParameters parameters, SandwichManager_Account account, SWInstrument instrument)
        {
            Instrument = instrument;
            Account = account;
            if (account != null)
                this.ExchangeName = account.ExchangeName;
            Parameters = parameters;
            AlgoName = algoName;
        }

        public ExecutionAlgoName AlgoName { get; private set; }
        public ExecutionAlgoParameters Parameters { get; private set; }

        /// <summary>
        /// Read live from Parameters on every access, so later edits to the parameters show up
        /// here. Access throws NullReferenceException if Parameters is null.
        /// </summary>
        public override BuySell BuySell
        {
            get { return Parameters.BuySell; }
        }

        public override OrderSide OrderSide
        {
            get { return Parameters.OrderSide; }
        }

        public override decimal OrderVolume
        {
            get { return Parameters.TotalOrderQuantity; }
        }

        public override string Type
        {
            get
            {
                // The type text is the algo enum member's name, passed through
                // Utils.SeparateStringOnCapitalLetters.
                return Utils.SeparateStringOnCapitalLetters(AlgoName.ToString());
            }
        }
    }

    public class PlaceOrderTradeAction : TradeAction
    {
        public PlaceOrderTradeAction(SandwichManager_Account account, SWInstrument instrument, SWPlaceOrder order)
        {
            this.Account = account;
            if (account != null)
                this.ExchangeName = account.ExchangeName;
            Instrument = instrument;
            Order = order;
        }

        public TradeConfirmationKind TradeConfirmationKind { get; set; }

        public override BuySell BuySell
        {
            get { return Order.BuySell; }
        }

        public override OrderSide OrderSide
        {
            get { return Order.OrderSide; }
        }

        public SWPlaceOrder Order { get; private set; }

        public override decimal OrderVolume
        {
            get { return Order.Quantity; }
        }

        public override string Type
        {
            get
            {
                // Anything that is not an SWPlaceLimitOrder, including a null Order, reports
                // "Market".
                if (Order is SWPlaceLimitOrder)
                    return "Limit";
                else
                    return "Market";
            }
        }
    }
}
