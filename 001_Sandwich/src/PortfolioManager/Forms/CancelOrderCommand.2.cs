/*
 * Implements the cancel command, which cancels one order chosen by row number or order ID, or
 * every open order on the selected account and instrument when given all. AutoComplete offers the
 * IDs of open orders that match a typed prefix. A row number is resolved against the rows
 * TableHelper holds for CliOrder output, and that order's own account replaces the selected one.
 * Each path asks for confirmation before cancelling and wraps the work in a long-running task on
 * the output window.
 */
using MITEVEX.Engine.Exchanges;

namespace Sandwich.PortfolioManager.Forms;

public class CancelOrderCommand : Command
{
    public override CommandName CMDName { get; } = CommandName.cancel;
    public CancelOrderCommand(IOutputWindow outputWindow) : base(outputWindow) { }

    public override string Desciption =>
        "Cancels an order (or all orders using all switch)";
    public override string CommandSyntaxMessage => $"{CMDName} (rowID | orderId | all)";
    public override string CommandSyntaxDetails => $"{"orderId",15} :: The guid associated with an order or the word all";

    public override string CommandExample =>
        $"{$"{CMDName} 884b5e",15} :: Cancels the order with OrderID 884b5e" +
        NewLine +
        $"{$"{CMDName} all",15} :: Cancels all open orders" +
         NewLine +
        $"{$"{CMDName} 4",15} :: If the orders command has been run, order on row 4 of that output will be canceled";

    /// <summary>
    /// Only the second token is completed. Given "cancel 88", it lists open orders on the selected
    /// account and instrument whose IDs start with 88, then puts the command name back in front so
    /// the whole command is displayed. Any other token count returns an empty result.
    /// </summary>
    internal override async Task<AutoCompleteResult> AutoComplete(string[] itemsInCmd)
    {
        if (itemsInCmd.Length == 2)
        {
            var orders = CliDataProvider.Instance.FindOrders(_outputWindow.SelectedAccount,
                    _outputWindow.SelectedInstrument?.SymbolSW, OrdersFilter.Open)
                .Where(x => x.OrderId.StartsWith(itemsInCmd[1]));
            var acr = GetAutoCompleteResult(itemsInCmd[1], orders.Select(x => x.OrderId));
            acr.CommandToDisplay = $"{CMDName} {acr.CommandToDisplay}";
            return acr;
        }
        return new();
    }


    protected override Func<string[], Task> CommandAction => CancelOrder;


    protected async Task CancelOrder(string[] cmd)
    {
        var cliAccount = _outputWindow.SelectedAccount;
        var orderId = string.Empty;
        if (cmd.Length != 2)
            throw new Exception(CommandSyntaxMessage);

        if (cmd[1] == "all")
        {
            var ordersToCancel = CliDataProvider.Instance.FindOrders(_outputWindow.SelectedAccount,
                    _outputWindow.SelectedInstrument?.SymbolSW, OrdersFilter.Open);
            await RunConfirmationCheck($"Are you sure you want to cancel {ordersToCancel.Count} orders",
                "Operation cancelled");
            _outputWindow.StartLongRunningTask("Cancelling orders");
            int affectedOrders = 0;
            // State is checked before each order so a cancelled command stops partway. Only orders
            // that are still active are cancelled and counted, and any others in the list are
            // skipped without a message.
            foreach (var order in ordersToCancel)
            {
                if (State == CommandState.Cancelled)
                    return;
                if (order.IsActive())
                {
                    await order.CancelOrder();
                    affectedOrders++;
                }
            }
            await _outputWindow.StopLongRunningTask();
            if (affectedOrders > 0)
                _outputWindow.AppendText($"{affectedOrders} orders cancelled");
            else
                _outputWindow.AppendText("There are no open orders to cancel");
            return;
        }

        // The argument counts as a row index only if CliOrder rows are recorded and it parses as
        // an integer. Otherwise the text itself is used as the order ID, so "cancel 4" with no
        // recorded rows searches for an order whose ID is 4.
        if (TableHelper.OutputsByType.ContainsKey(typeof(CliOrder)) &&
            int.TryParse(cmd[1], out var rowIndex) &&
            TableHelper.OutputsByType[typeof(CliOrder)][rowIndex] is CliOrder cliOrder)
        {
            orderId = cliOrder.OrderId;
            cliAccount = CliDataProvider.Instance.FindAccount(cliOrder.ApiKeyUniqueId);
        }
        else
            orderId = cmd[1];
        if (orderId == string.Empty)
            throw new Exception("Cannot convert " + cmd[1] + " to order ID");

        // The ID lookup is made on the resolved account with no instrument filter, and it must
        // match exactly one order or an exception is thrown.
        var orders = CliDataProvider.Instance.FindOrders(cliAccount, null,
            OrdersFilter.OrderId, orderId.ToString());
        if (orders.Count() == 0)
            throw new Exception("No order with ID " + orderId);
        if (orders.Count() > 1)
            throw new Exception("More than 1 matching order with ID " + orderId);

        if (orders.Single().IsActive())
        {
            await RunConfirmationCheck($"Are you sure you want to cancel 1 order on " +
                $"{orders.Single().AccName}", "Operation cancelled");
            _outputWindow.StartLongRunningTask("Cancelling order");
            await orders.Single().CancelOrder();
            await _outputWindow.StopLongRunningTask();
            _outputWindow.AppendText($"Order cancelled");
        }
        else
        {
            _outputWindow.AppendText($"Cannot cancel an order that is not open.");
        }
    }

}
