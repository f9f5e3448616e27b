using Sandwich.PortfolioManager;

namespace Sandwich.PortfolioManager.Forms
{
    public class CancelOrderCommand : Command
    {
        public override CommandName CMDName { get; } = CommandName.cancel;

        public CancelOrderCommand(IOutputWindow outputWindow) : base(outputWindow) { }

        /// <summary>
        /// Set an associated description for the command
        /// </summary>
        public override string Desciption { get => $"Cancels an order (or all orders using all switch)"; }

        /// <summary>
        /// Replacement message so that its descriptive and useful
        /// </summary>
        public override string CommandSyntaxMessage { get => $"{CMDName} (rowID | orderId | all)"; }

        /// <summary>
        /// The message for this command
        /// </summary>
        public override string CommandSyntaxDetails { get => $"{"orderId",15} :: The guid associated with an order or the word all"; }

        /// <summary>
        /// The TEXT within the message for as an example
        /// </summary>
        public override string CommandExample
        {
            get => $"{$"{CMDName} 884b5e",15} :: Cancels the order with OrderID 884b5e{Environment.NewLine}" +
                   $"{$"{CMDName} all",15} :: Cancels all open orders{Environment.NewLine}" +
                   $"{$"{CMDName} 4",15} :: If the orders command has been run, order on row 4 of that output will be canceled";
        }

        /// <summary>
        /// Id like this commands AutoComplete to match up against the account's order ids
        /// </summary>
        /// <param name="itemsInCmd">Parameters already entered</param>
        /// <returns>An AutoCompleteResult object</returns>
        internal override async Task<AutoCompleteResult> AutoComplete(string[] itemsInCmd)
        {
            // Completion applies only to the second word. It offers open orders on the selected
            // account and instrument whose OrderId starts with what has been typed, and the prefix
            // match is case-sensitive.
            if (itemsInCmd.Length == 2)
            {
                var orders = CliDataProvider.Instance.FindOrders(_outputWindow.SelectedAccount, _outputWindow.SelectedInstrument?.SymbolSW, OrdersFilter.Open, "").Where(x => x.OrderId.StartsWith(itemsInCmd[1]));
                var acResult = GetAutoCompleteResult(itemsInCmd[1], orders.Select(x => x.OrderId), ' ');
                // The command name is put back in front so the whole line is displayed, not just
                // the order ID.
                acResult.CommandToDisplay = $"{CMDName} {acResult.CommandToDisplay}";
                return acResult;
            }

            return new AutoCompleteResult();
        }

        /// <summary>
        /// Specify an action for the command to execute
        /// </summary>
        protected override Func<string[], Task> CommandAction => CancelOrder;

        /// <summary>
        /// This method will cancel an order
        /// </summary>
        /// <param name="cmd">The command to process</param>
        protected async Task CancelOrder(string[] cmd)
        {
            CliAccount? cliAccount = _outputWindow.SelectedAccount;
            string orderId = string.Empty;

            // First check that its 2 (i.e. not the catch all command)
            if (cmd.Length != 2)
                throw new Exception(CommandSyntaxMessage);

            // See if all switch present
            if (cmd[1] == "all")
            {
                // "all" covers only open orders on the selected account and instrument, not every
                // loaded account.
                List<CliOrder> ordersToCancel = CliDataProvider.Instance.FindOrders(_outputWindow.SelectedAccount, _outputWindow.SelectedInstrument?.SymbolSW, OrdersFilter.Open, "");
                // Check the user wants to do this
                await RunConfirmationCheck($"Are you sure you want to cancel {ordersToCancel.Count} orders", "Operation cancelled");

                _outputWindow.StartLongRunningTask("Cancelling orders");

                int affectedOrders = 0;

                foreach (CliOrder order in ordersToCancel)
                {
                    // Stops part-way if the command is cancelled. Orders already cancelled stay
                    // cancelled, and no count is printed.
                    if (State == CommandState.Cancelled)
                        return;

                    // Only orders that are still active are cancelled and counted, so the total
                    // can be lower than the number confirmed.
                    if (order.IsActive)
                    {
                        await order.CancelOrder();
                        affectedOrders += 1;
                    }
                }

                await _outputWindow.StopLongRunningTask();

                if (affectedOrders > 0)
                {
                    _outputWindow.AppendText($"{affectedOrders} orders cancelled", true);
                }
                else
                {
                    _outputWindow.AppendText("There are no open orders to cancel", true);
                }

                return;
            }

            // A number is read as a row ID only once an orders table has been printed. Otherwise,
            // or when the row holds no CliOrder, the text is used as an order ID.
            if (TableHelper.OutputsByType.ContainsKey(typeof(CliOrder)) && int.TryParse(cmd[1], out int rowId))
            {
                // Need to return CliOrder ID
                var data = TableHelper.OutputsByType[typeof(CliOrder)][rowId] as CliOrder;
                if (data != null)
                {
                    orderId = data.OrderId;
                    // The order's own account replaces the selected one, so a row can be cancelled
                    // even when another account is selected.
                    cliAccount = CliDataProvider.Instance.FindAccount(data.ApiKeyUniqueId);
                }
                else
                {
                    orderId = cmd[1];
                }
            }
            else
            {
                orderId = cmd[1];
            }

            // orderId is empty only when the argument itself was empty.
            if (orderId == string.Empty)
                throw new Exception($"Cannot convert {cmd[1]} to order ID");

            // First need to find order ...
            List<CliOrder> orders = CliDataProvider.Instance.FindOrders(cliAccount, null, OrdersFilter.OrderId, orderId.ToString());

            // The lookup must match exactly one order. Zero or several matches throw before
            // anything is cancelled.
            if (orders.Count() == 0)
            {
                throw new Exception($"No order with ID {orderId}");
            }
            else if (orders.Count() > 1)
            {
                throw new Exception($"More than 1 matching order with ID {orderId}");
            }

            // Only an active order triggers the confirmation prompt; an inactive one gets a
            // message and nothing is sent.
            if (orders.Single().IsActive)
            {
                // Check the user wants to do this
                await RunConfirmationCheck($"Are you sure you want to cancel 1 order on " + orders.Single().AccName, "Operation cancelled");

                _outputWindow.StartLongRunningTask("Cancelling order");

                await orders.Single().CancelOrder();

                await _outputWindow.StopLongRunningTask();

                // Confirm the order has been cancelled
                _outputWindow.AppendText("Order cancelled", true);
            }
            else
            {
                _outputWindow.AppendText("Cannot cancel an order that is not open.", true);
            }
        }
    }
}
