/*
 * Implements the orders command. It turns up to three arguments into an account, a symbol and an
 * order filter, reports what it will search, then fetches the matching orders from
 * CliDataProvider, sorts them and prints them as a table. With no arguments it uses the Open
 * filter with the selected account and instrument. Each argument is interpreted by trying
 * candidates in a fixed order: global and all, then an OrderState name, then a known account name,
 * and last a symbol.
 */
using MITEVEX.Engine.Exchanges;

namespace Sandwich.PortfolioManager.Forms;

public class OrdersCommand : Command
{
    public override CommandName CMDName { get; } = CommandName.orders;

    public OrdersCommand(IOutputWindow outputWindow) : base(outputWindow) { }

    public override string Desciption => "Lists all open orders (or use switches to list all orders)";
    public override string CommandSyntaxMessage => $"{CMDName} " +
        "[ global | account ] [ instrument ] [ filter ]";

    public override string CommandSyntaxDetails =>
        $"{"global | account",20} :: Optional. " +
            "If blank, selected account, if there is one selected, will be searched. " +
            $"If global is specified, all loaded accounts will be searched" +
        $"{NewLine}{"instrument",20} :: Optional. " +
            $"If blank, selected instrument, if there is one selected, will be filtered on." +
        $"{NewLine}{"filter",20} :: Optional. [ open (default) | Completed | state ]" +
        $"{NewLine}{"",20} :: if there is an account with the same name as an instrument's symbol, " +
            "the filter will be applied on the account";
    public override string CommandExample =>
        $"{CMDName,20} :: Lists all open orders on the selected account and instrument. If no " +
            "instrument, all orders on selected account. If no account selected, " +
            "all orders across all loaded accounts" +
        $"{NewLine}{$"{CMDName} global",20} :: Lists all orders on all loaded accounts" +
        $"{NewLine}{$"{CMDName} myAcc1",20} :: Lists all orders on myAcc1" +
        $"{NewLine}{$"{CMDName} *USD",20} :: Lists all orders for symbol ending in USD on selected account" +
        $"{NewLine}{$"{CMDName} myAcc1 *USD",20} :: Lists all orders for symbol ending in USD on myAcc1" +
        $"{NewLine}{$"{CMDName} global *USD",20} :: Lists all orders for symbol ending in USD across all loaded accounts" +
        $"{NewLine}{$"{CMDName} completed",20} :: Lists all orders for filter Completed on selected account" +
        $"{NewLine}{$"{CMDName} myAcc1 completed",20} :: Lists all orders for filter Completed on myAcc1" +
        $"{NewLine}{$"{CMDName} global completed",20} :: Lists all orders for filter Completed across all loaded accounts";

    protected override Func<string[], Task> CommandAction => ListOrders;

    protected async Task ListOrders(string[] cmd)
    {
        // These are the defaults: the Open filter, a null account, a null symbol and an empty
        // filter value. The null values are passed straight to FindOrders.
        var filter = OrdersFilter.Open;
        CliAccount? cliAccount = null;
        string? symbolSW = null;
        var filterValue = "";

        if (cmd.Length == 1)
        {
            filter = OrdersFilter.Open;
            if (_outputWindow.SelectedAccount != null)
                cliAccount = _outputWindow.SelectedAccount;
            if (_outputWindow.SelectedInstrument != null)
                symbolSW = _outputWindow.SelectedInstrument.SymbolSW;
        }
        else if (cmd.Length == 2)
        {
            // With one argument, the selected account is kept unless the argument is global, and a
            // matching account name replaces it. For example, "orders completed" parses as an
            // OrderState and gives the State filter on the selected account, while "orders *USD"
            // falls through and becomes the symbol.
            if (cmd[1] != "global" && _outputWindow.SelectedAccount != null)
                cliAccount = _outputWindow.SelectedAccount;

            if (cmd[1] == "all")
                filter = OrdersFilter.None;
            else if (Enum.TryParse(cmd[1], true, out OrderState state))
            {
                filter = OrdersFilter.State;
                filterValue = cmd[1];
            }
            else if (CliDataProvider.Instance.TryFindAccount(cmd[1], out var foundAccount))
                cliAccount = foundAccount;
            else if (cmd[1] != "global")
                symbolSW = cmd[1];
        }
        else if (cmd.Length == 3)
        {
            // With two arguments, if the first is neither global nor a known account, it is taken
            // as a symbol on the selected account and the second must be an OrderState, as in
            // "orders BTCUSD open". Otherwise the second argument is all, a state, or else a
            // symbol.
            if (cmd[1] != "global"
                && CliDataProvider.Instance.TryFindAccount(cmd[1], out cliAccount) == false)
            {
                cliAccount = _outputWindow.SelectedAccount;
                symbolSW = cmd[1];
                if (!Enum.TryParse(cmd[2], true, out OrderState state))
                    throw new Exception(cmd[2] + " is not a valid OrderState");
                filter = OrdersFilter.State;
                filterValue = cmd[2];
            }
            else if (CliDataProvider.Instance.TryFindAccount(cmd[1], out cliAccount)
                || cmd[1] == "global")
            {
                if (cmd[2] == "all")
                    filter = OrdersFilter.None;
                else if (!Enum.TryParse(cmd[2], true, out OrderState state))
                    symbolSW = cmd[2];
                else
                {
                    filter = OrdersFilter.State;
                    filterValue = cmd[2];
                }
            }
        }
        else if (cmd.Length == 4)
        {
            // Three arguments are read as account-or-global, then symbol, then a required
            // OrderState. An unknown account is an error, and global leaves the account null.
            if (cmd[1] != "global"
                && CliDataProvider.Instance.TryFindAccount(cmd[1], out cliAccount) == false)
                throw new Exception("Could not find account " + cmd[1]);

            symbolSW = cmd[2];
            if (!Enum.TryParse(cmd[3], true, out OrderState state))
                throw new Exception(cmd[3] + " is not a valid OrderState");
            filter = OrdersFilter.State;
            filterValue = cmd[3];
        }
        else
        {
            // Longer inputs go to RaiseSyntaxException with the syntax line.
            RaiseSyntaxException(CommandSyntaxMessage);
        }
        // The summary lists only the parts that are set. For example: "Searching for orders on
        // account: myAcc1 and an order filter of State with a filter value of: completed".
        var messageResult = "Searching for orders";
        if (cliAccount != null)
        {
            messageResult += " on account: " + cliAccount.Name;
        }
        if (!string.IsNullOrWhiteSpace(symbolSW))
        {
            messageResult += " with symbolSW: " + symbolSW;
        }
        messageResult += $" and an order filter of {filter}";
        if (!string.IsNullOrEmpty(filterValue))
        {
            messageResult += " with a filter value of: " + filterValue;
        }

        _outputWindow.AppendText(NewLine + messageResult + NewLine);
        var orders = CliDataProvider.Instance.FindOrders(cliAccount, symbolSW, filter, filterValue);
        var showTip = true;
        // The orders are sorted in place by their default ordering before printing.
        orders.Sort();
        await TableHelper.PrintTableOutput(_outputWindow, orders, showTip);
        // The tip about cancelling by RowID or OrderID follows the table unless the command was
        // cancelled while it printed.
        if (showTip && State != CommandState.Cancelled)
        {
            _outputWindow.AppendText("Tip: type 'cancel' followed by " +
                "either the RowID or the OrderID to cancel an order");
        }
    }
}
