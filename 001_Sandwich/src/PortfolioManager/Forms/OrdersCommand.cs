/*
 * Turns the optional tokens of the orders command into an account, a symbol and an order filter,
 * then fetches the matching orders, sorts them and prints them as a table. Each token's meaning
 * comes from its position and from trial: first the word all, then a case-insensitive OrderState
 * name, then an account lookup. Anything left over is treated as a symbol. In the shorter forms,
 * the selected account and instrument fill in whatever the tokens leave out.
 */
using Sandwich.PortfolioManager;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms
{
    public class OrdersCommand : Command
    {
        public override CommandName CMDName { get; } = CommandName.orders;

        public OrdersCommand(IOutputWindow outputWindow) : base(outputWindow) { }

        /// <summary>
        /// Set an associated description for the command
        /// </summary>
        public override string Desciption { get => "Lists all open orders (or use switches to list all orders)"; }

        /// <summary>
        /// Replacement message so that its descriptive and useful
        /// </summary>
        public override string CommandSyntaxMessage { get => $"{CMDName} [ global | account ] [ instrument ] [ filter ]"; }

        /// <summary>
        /// The message for this command
        /// </summary>
        public override string CommandSyntaxDetails
        {
            get => $"{"global | account",20} :: " +
            $"Optional. If blank, selected account, if there is one selected, will be searched. " +
            $"If global is specified, all loaded accounts will be searched{Environment.NewLine}" +
            $"{"instrument",20} :: " +
            $"Optional. If blank, selected instrument, if there is one selected, will be filtered on.{Environment.NewLine}" +
            $"{"filter",20} :: " +
            $"Optional. [ open (default) | Completed | state ]{Environment.NewLine}" +
            $"{"",20} :: if there is an account with the same name as an instrument's symbol, the filter will be applied on the account";
        }

        /// <summary>
        /// The TEXT within the message for as an example
        /// </summary>
        public override string CommandExample
        {
            get => $"{CMDName,20} :: Lists all open orders on the selected account and instrument. If no instrument, all orders on selected account. If no account selected, all orders across all loaded accounts{Environment.NewLine}" +
                   $"{$"{CMDName} global",20} :: Lists all orders on all loaded accounts{Environment.NewLine}" +
                   $"{$"{CMDName} myAcc1",20} :: Lists all orders on myAcc1{Environment.NewLine}" +
                   $"{$"{CMDName} *USD",20} :: Lists all orders for symbol ending in USD on selected account{Environment.NewLine}" +
                   $"{$"{CMDName} myAcc1 *USD",20} :: Lists all orders for symbol ending in USD on myAcc1{Environment.NewLine}" +
                   $"{$"{CMDName} global *USD",20} :: Lists all orders for symbol ending in USD across all loaded accounts{Environment.NewLine}" +
                   $"{$"{CMDName} completed",20} :: Lists all orders for filter Completed on selected account{Environment.NewLine}" +
                   $"{$"{CMDName} myAcc1 completed",20} :: Lists all orders for filter Completed on myAcc1{Environment.NewLine}" +
                   $"{$"{CMDName} global completed",20} :: Lists all orders for filter Completed across all loaded accounts";
        }

        /// <summary>
        /// Specify an action for the command to execute
        /// </summary>
        protected override Func<string[], Task> CommandAction => ListOrders;

        /// <summary>
        /// Gets orders based upon the supplied command
        /// </summary>
        /// <param name="cmd">The array of strings containing the command to process</param>
        protected async Task ListOrders(string[] cmd)
        {
            // Defaults are open orders, no account, no symbol and an empty filter value; each
            // branch below overrides only what its tokens set.
            OrdersFilter filter = OrdersFilter.Open;
            CliAccount? cliAccount = null;
            string? instSymbol = null;
            string strFilter = "";

            // With the bare command, the selected account and instrument are used, and either may
            // be null.
            if (cmd.Length == 1)
            {
                filter = OrdersFilter.Open;

                if (_outputWindow.SelectedAccount != null)
                    cliAccount = _outputWindow.SelectedAccount;

                if (_outputWindow.SelectedInstrument != null)
                    instSymbol = _outputWindow.SelectedInstrument.SymbolSW;
            }
            else if (cmd.Length == 2)
            {
                // Any token other than global starts from the selected account, which the branches
                // below may still replace.
                if (cmd[1] != "global" && _outputWindow.SelectedAccount != null)
                    cliAccount = _outputWindow.SelectedAccount;

                // all removes the filter (OrdersFilter.None) but keeps the account chosen above.
                if (cmd[1] == "all")
                {
                    filter = OrdersFilter.None;
                }
                // see if 1 is order state?
                else if (Enum.TryParse(cmd[1], true, out OrderState ordSate))
                {
                    // The state test runs before the account lookup, so an account named like an
                    // OrderState is read as a state. Enum.TryParse also accepts numeric text, so a
                    // number becomes a state filter too.
                    filter = OrdersFilter.State;
                    strFilter = cmd[1];
                }
                else if (!CliDataProvider.Instance.TryFindAccount(cmd[1], out cliAccount) && cmd[1] != "global")
                {
                    // TryFindAccount's out argument overwrites cliAccount every time it is
                    // evaluated, global included, so a failed lookup must put the selected account
                    // back here before the token is used as a symbol.
                    cliAccount = _outputWindow.SelectedAccount;
                    instSymbol = cmd[1];
                }
            }
            else if (cmd.Length == 3)
            {
                // When the first token is neither global nor an account, it becomes a symbol on
                // the selected account, and the second token must then be an OrderState or an
                // exception names it.
                if (cmd[1] != "global" && !CliDataProvider.Instance.TryFindAccount(cmd[1], out cliAccount))
                {
                    cliAccount = _outputWindow.SelectedAccount;
                    instSymbol = cmd[1];

                    if (!Enum.TryParse(cmd[2], true, out OrderState ordStat1))
                        throw new Exception(cmd[2] + " is not a valid OrderState");

                    filter = OrdersFilter.State;
                    strFilter = cmd[2];
                }
                else if (CliDataProvider.Instance.TryFindAccount(cmd[1], out cliAccount) || cmd[1] == "global")
                {
                    // The lookup is repeated in the else-if, so cliAccount again holds its out
                    // result. The second token is then all, a state, or otherwise a symbol, in
                    // which case the filter stays Open.
                    if (cmd[2] == "all")
                    {
                        filter = OrdersFilter.None;
                    }
                    else if (!Enum.TryParse(cmd[2], true, out OrderState ordStat2))
                    {
                        instSymbol = cmd[2];
                    }
                    else
                    {
                        filter = OrdersFilter.State;
                        strFilter = cmd[2];
                    }

                }
            }
            else if (cmd.Length == 4)
            {
                // The four-token form is fixed: account or global, then symbol, then a required
                // OrderState. An unknown account throws instead of falling back, and global leaves
                // cliAccount null because the lookup is short-circuited.
                if (cmd[1] != "global" && !CliDataProvider.Instance.TryFindAccount(cmd[1], out cliAccount))
                {
                    throw new Exception("Could not find account " + cmd[1]);
                }

                instSymbol = cmd[2];

                if (!Enum.TryParse(cmd[3], true, out OrderState ordStat))
                    throw new Exception(cmd[3] + " is not a valid OrderState");

                filter = OrdersFilter.State;
                strFilter = cmd[3];
            }
            else
            {
                // Zero tokens or more than four reach this call.
                RaiseSyntaxException(CommandSyntaxMessage);
            }

            // For example, orders myAcc1 *USD, where an account named myAcc1 exists, yields:
            // Searching for orders on account: myAcc1 with symbolSW: *USD and an order filter of
            // Open.
            string searchMessage = $"Searching for orders";
            if (cliAccount != null)
            {
                searchMessage += $" on account: {cliAccount.Name}";
            }
            if (!string.IsNullOrWhiteSpace(instSymbol))
            {
                searchMessage += $" with symbolSW: {instSymbol}";
            }

            searchMessage += $" and an order filter of {filter}";

            if (!string.IsNullOrEmpty(strFilter))
            {
                searchMessage += $" with a filter value of: {strFilter}";
            }

            _outputWindow.AppendText(Environment.NewLine + searchMessage + Environment.NewLine, true);

            List<CliOrder> ordersInScope = CliDataProvider.Instance.FindOrders(cliAccount, instSymbol, filter, strFilter);           

            bool showTip = true;

            // List.Sort uses CliOrder's default comparison, so the printed row numbers follow this
            // order.
            ordersInScope.Sort();

            await TableHelper.PrintTableOutput(_outputWindow, ordersInScope, true);

            // showTip is never set to false, so only a Cancelled command state suppresses the tip.
            if (showTip && State != CommandState.Cancelled)
            {
                _outputWindow.AppendText($"Tip: type 'cancel' followed by either the RowID or the OrderID to cancel an order", true);
            }
        }
    }
}
