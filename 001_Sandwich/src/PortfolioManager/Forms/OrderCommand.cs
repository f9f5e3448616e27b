using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using Sandwich.ServiceProviders;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms
{
    /// <summary>
    /// Places an order for the selected instrument on the selected account: a limit order when a
    /// price is given, a market order otherwise. The side comes from the command's name.
    /// </summary>
    public abstract class OrderCommand : Command
    {
        protected OrderCommand(IOutputWindow outputWindow) : base(outputWindow) { }

        public override string Desciption => $"Places a {CMDName} order on the selected account and instrument";
        public override string CommandSyntaxMessage => $"{CMDName} quantity [ price ]";
        public override string CommandSyntaxDetails =>
            $"{"quantity",15} :: the order quantity in the instrument's exchange units{Environment.NewLine}" +
            $"{"price",15} :: the limit price; without it the order is placed at market";
        public override string CommandExample =>
            $"{$"{CMDName} 0.5 25000",15} :: Places a limit order for 0.5 at 25000{Environment.NewLine}" +
            $"{$"{CMDName} 0.5",15} :: Places a market order for 0.5";

        protected async Task BuySell(string[] cmd)
        {
            if (cmd.Length < 2 || cmd.Length > 3)
                RaiseSyntaxException(CommandSyntaxMessage);

            var account = _outputWindow.SelectedAccount;
            var instrument = _outputWindow.SelectedInstrument;
            if (account == null || instrument == null)
                throw new Exception("Select an account (account) and an instrument (available) first");

            if (!decimal.TryParse(cmd[1], NumberStyles.Number, CultureInfo.InvariantCulture, out var quantity) || quantity <= 0)
                throw new Exception($"{cmd[1]} is not a valid quantity");

            decimal? price = null;
            if (cmd.Length == 3)
            {
                if (!decimal.TryParse(cmd[2], NumberStyles.Number, CultureInfo.InvariantCulture, out var limitPrice) || limitPrice <= 0)
                    throw new Exception($"{cmd[2]} is not a valid price");
                price = limitPrice;
            }

            if (!WinFormsServiceProvider.SubWay.TryGetSWExchange(account.Id, out ISWExchange exchange))
                throw new Exception("Unable to find the account's exchange. Please reload the account and try again.");

            SWPlaceOrder order = price == null ? new SWPlaceMarketOrder() : new SWPlaceLimitOrder { Price = price.Value };
            order.SymbolSW = instrument.SymbolSW;
            order.Quantity = CMDName == CommandName.buy ? quantity : -quantity;
            order.OrderSide = CMDName == CommandName.buy ? OrderSide.Buy : OrderSide.Sell;
            order.AddOrderCreationSource(OrderCreationSource.Cli);

            var description = $"{CMDName} {quantity} {instrument.SymbolSW} " + (price == null ? "at market" : $"at {price}");
            await RunConfirmationCheck($"Are you sure you want to {description} on {account.Name}", "Operation cancelled");

            _outputWindow.StartLongRunningTask("Placing order");
            var feedback = await exchange.PlaceOrder(order);
            await _outputWindow.StopLongRunningTask();

            if (feedback.TradeState == TradeState.Failed)
                throw new Exception($"Order rejected: {feedback.ErrorMessage}");
            _outputWindow.AppendText($"Order placed: {description}", true);
        }
    }
}
