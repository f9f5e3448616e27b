/*
 * Implements the balances command, which lists coin balances filtered by account and coin and
 * offers tab completion for both arguments. ListBalances picks the account scope from the argument
 * count and the keyword global. It fetches balances from the shared data provider with an
 * exact-match filter, sorts them and prints a table. AutoComplete uses the same provider with a
 * starts-with filter, completing account names first and coins after them, and rebuilds the whole
 * command line for display.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms
{
    public class BalancesCommand : Command
    {
        public override CommandName CMDName
        {
            get { return CommandName.balances; }
        }

        public override List<string> CommandAliases { get; } = new List<string>() { "bal" };

        public BalancesCommand(IOutputWindow outputWindow) : base(outputWindow) { }

        public override string Desciption => "List balances";
        public override string CommandSyntaxMessage => $"{CMDName} [account | coin]";
        public override string CommandSyntaxDetails =>
            $"{"account",20} :: specifies the account for which to list balances" + System.Environment.NewLine +
            $"{"coin",20} :: specifies the coin to filter on";
        public override string CommandExample =>
            $"{CMDName,20} :: Lists all the balances on the selected account (or accross all accounts if no account selected)" + System.Environment.NewLine +
            $"{$"{CMDName} myAcc1",20} :: Lists all the balances on myAcc1" + System.Environment.NewLine +
            $"{$"{CMDName} BTC",20} :: Lists all BTC balances on the selected account (or all accounts if no account is selected)" + System.Environment.NewLine +
            $"{$"{CMDName} global",20} :: Lists all the balances on all loaded accounts";

        internal override async Task<AutoCompleteResult> AutoComplete(string[] itemsInCmd)
        {
            // With one typed argument, account names are offered first. Coins on the selected
            // account are offered only when no account name starts with the text, so an account
            // prefix hides matching coins.
            if (itemsInCmd.Length == 2)
            {
                var autoCompleteOptions = CliDataProvider.Instance.FindAccounts(FilterType.StartsWith, itemsInCmd[1]).Select(x => x.Name).ToList();
                if (autoCompleteOptions.Count == 0)
                {
                    //auto complete to a balance
                    autoCompleteOptions = (await CliDataProvider.Instance.FindBalances(FilterType.StartsWith, _outputWindow.SelectedAccount, itemsInCmd[1])).Select(x => x.Coin).Distinct().ToList();
                }
                var result = GetAutoCompleteResult(itemsInCmd[1], autoCompleteOptions);
                if(result.CommandToDisplay != null)
                {
                    // The completion covers only the argument, so the command word is put back in
                    // front to form the line shown to the user.
                    result.CommandToDisplay = $"{CMDName} " + result.CommandToDisplay;
                }
                return result;
            }
            else if (itemsInCmd.Length == 3 && CliDataProvider.Instance.TryFindAccount(itemsInCmd[1], out var account))
            {
                // Distinct keeps each coin once when several balances carry the same coin.
                var autoCompleteOptions = (await CliDataProvider.Instance.FindBalances(FilterType.StartsWith, account, itemsInCmd[2])).Select(x => x.Coin).Distinct().ToList();
                var result = GetAutoCompleteResult(itemsInCmd[2], autoCompleteOptions);
                if (result.CommandToDisplay != null)
                {
                    string account2 = string.Empty;
                    // An account name containing a space is wrapped in quotes so the displayed
                    // line keeps it as one token. For example, account my acc with coin prefix BT
                    // becomes balances "my acc" followed by the completed coin.
                    if (itemsInCmd[1].Contains(' '))
                    {
                        account2 += '\"' + itemsInCmd[1] + '\"';
                    }
                    else
                    {
                        account2 += itemsInCmd[1];
                    }
                    result.CommandToDisplay = $"{CMDName} {account2} " + result.CommandToDisplay;
                }
                return result;
            }
            else
            {
                // Any other shape, such as three tokens whose first argument is not a known
                // account, gives an empty result.
                return new AutoCompleteResult();
            }
        }

        protected override System.Func<string[], System.Threading.Tasks.Task> CommandAction => ListBalances;

        private async Task ListBalances(string[] cmd)
        {
            var balances = new List<CliBalance>();
            if (cmd.Length == 1)
            {
                balances.AddRange(await CliDataProvider.Instance.FindBalances(FilterType.Equals, _outputWindow.SelectedAccount, ""));
            }
            else if (cmd.Length == 2 && cmd[1] == "global")
            {
                balances.AddRange(await CliDataProvider.Instance.FindBalances(FilterType.Equals, null, ""));
            }
            else if (cmd.Length == 2 && CliDataProvider.Instance.TryFindAccount(cmd[1], out var account))
            {
                balances.AddRange(await CliDataProvider.Instance.FindBalances(FilterType.Equals, account, ""));
            }
            else if (cmd.Length == 2)
            {
                balances.AddRange(await CliDataProvider.Instance.FindBalances(FilterType.Equals, _outputWindow.SelectedAccount, cmd[1]));
            }
            else if (cmd.Length == 3 && cmd[1] == "global")
            {
                balances.AddRange(await CliDataProvider.Instance.FindBalances(FilterType.Equals, null, cmd[2]));
            }
            else if(cmd.Length == 3)
            {
                var acc = CliDataProvider.Instance.FindAccount(cmd[1]);
                balances.AddRange(await CliDataProvider.Instance.FindBalances(FilterType.Equals, acc, cmd[2]));
            }
            else
            {
                RaiseSyntaxException(CommandSyntaxMessage);
            }

            balances.Sort();
            await TableHelper.PrintTableOutput(_outputWindow, balances);
        }
    }
}
