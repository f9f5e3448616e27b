/*
 * Implements the accounts command, which takes no arguments. It wraps the data provider's loaded
 * accounts as CLI rows, sorts them and prints them as a table, then appends a hint about selecting
 * an account by row ID or name.
 */
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms
{
    public class AccountsCommand : Command
    {
        public override string UseStatement
        {
            get { return "account"; }
        }

        public override CommandName CMDName { get; } = CommandName.accounts;

        public AccountsCommand(IOutputWindow outputWindow) : base(outputWindow) { }

        public override string Desciption => "List the loaded accounts";
        public override string CommandSyntaxMessage => $"{CMDName}";
        public override string CommandSyntaxDetails => "";
        public override string CommandExample =>

            $"{CMDName,15} :: Lists all the loaded accounts";

        protected override System.Func<string[], System.Threading.Tasks.Task> CommandAction => ListAccounts;

        private async Task ListAccounts(string[] cmd)
        {
            // cmd holds the command word followed by its arguments, so any extra token is a syntax
            // error.
            if (cmd.Length != 1)
            {
                RaiseSyntaxException(CommandSyntaxMessage);
            }

            bool showTip = true;

            var listToPrint = CliAccount.CreateCliAccounts(CliDataProvider.Instance.GetLoadedAccounts());
            listToPrint.Sort();
            await TableHelper.PrintTableOutput(_outputWindow, listToPrint, true);

            // The tip is left out once the command's state is Cancelled, so a cancelled listing
            // ends on the table output alone.
            if (showTip && this.State != CommandState.Cancelled)
            { _outputWindow.AppendText("Tip: type 'use' followed by either the RowID or the account name to select an account", true); }
        }
    }
}
