/*
 * Implements the available command, which reports the balance free for trading on one instrument
 * of the selected account. GetAvailable requires a selected account. It resolves the instrument
 * from the argument as a symbol, then as a row of the last printed instrument table, falling back
 * to the selected instrument. The result becomes the new selected instrument. It then asks the
 * account's exchange object, looked up by account Id, for the available balance and prints one or
 * two currency lines.
 */
using log4net;
using MITEVEX.Engine.Exchanges;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Sandwich.PortfolioManager.Forms
{
    public class AvailableCommand : Command
    {
        public override CommandName CMDName
        {
            get { return CommandName.available; }
        }

        public override List<string> CommandAliases { get; } = new List<string>() { "avail" };
        public AvailableCommand(IOutputWindow outputWindow) : base(outputWindow) { }
        public override string Desciption => "Your available balance for a particular instrument";
        public override string CommandSyntaxMessage => $"{CMDName} ( rowID | instrumentSymbol )";
        public override string CommandSyntaxDetails =>
            $"{"instrumentSymbol",20} :: the exchange symbol of the instrument";
        public override string CommandExample =>
            $"{CMDName,20} :: Outputs the available balance(s)/collateral for the selected instrument" + Environment.NewLine +
            $"{$"{CMDName} ETHUSD",20} ::  Outputs the available balance(s)/collateral for ETHUSD on the selected account" + Environment.NewLine +
            $"{$"{CMDName} 2",20} ::  If the instruments command has been run, outputs the available balance(s)/collateral for instrument on row 2 on the selected account";

        protected override Func<string[], Task> CommandAction => GetAvailable;

        private async Task GetAvailable(string[] cmd)
        {
            // At most one argument is allowed; with none, the selected instrument is reported.
            if (cmd.Length > 2) { RaiseSyntaxException(CommandSyntaxMessage); }

            if(this._outputWindow.SelectedAccount is null)
            {
                throw new Exception($"Must select an account, use the accounts command to see loaded accounts or the account command to select one." + Environment.NewLine + CommandSyntaxMessage);
            }

            CliInstrument inst = null;
            if (cmd.Length < 2)
            {
                // With no argument, the selected instrument is used.
                inst = _outputWindow.SelectedInstrument;                
            }
            else if (!CliDataProvider.Instance.TryFindInstrument(_outputWindow.SelectedAccount, cmd[1], out inst))
            {
                // When the argument is not found as an instrument on the selected account, the
                // selected instrument is used unless the argument matches a row ID.
                inst = _outputWindow.SelectedInstrument;
                // try to find by rowID - assume the intrument is in the list most recently printed
                if (TableHelper.OutputsByType.ContainsKey(typeof(CliInstrument)))
                {
                    // A numeric argument such as 2 is read as a row ID in the most recently
                    // printed instrument table, taken from TableHelper's per-type record of
                    // printed outputs.
                    if (int.TryParse(cmd[1], out int rowID))
                    {
                        var inst2 = TableHelper.OutputsByType[typeof(CliInstrument)][rowID] as CliInstrument;
                        if (inst2 != null)
                        {
                            // A row is accepted only when its exchange matches the selected
                            // account's exchange; otherwise the previously selected instrument
                            // stays in place.
                            if (_outputWindow.SelectedAccount?.ExchangeName == inst2.ExchangeName)
                            {
                                inst = inst2;
                            }
                        }
                    }
                }
            }

            // inst is still null here when nothing is selected and either no argument was given or
            // the argument matched no symbol and no usable row.
            if (inst is null)
            {
                throw new Exception($"Must select an instrument or pass and instrument into the avail command, use the instruments command to see available instruments or the instrument command to select one." + Environment.NewLine + CommandSyntaxMessage);
            }
            // The tree has no instrument command, so the instrument named here becomes the selected
            // one that buy and sell trade.
            _outputWindow.SelectedInstrument = inst;

            // The exchange handle is fetched by the selected account's Id; if the lookup fails,
            // the user is asked to reload the account.
            if (!Sandwich.ServiceProviders.WinFormsServiceProvider.SubWay.TryGetSWExchange(this._outputWindow.SelectedAccount.Id, out MITEVEX.Models.Interfaces.ISWExchange swExchange))
                throw new Exception("Unable to find SWExchange. Please reload account and try again.");
            var availableToTrade = await swExchange.GetAvailableBalanceForTrading(inst.SymbolSW);
            var availStr = $"Available balance on {inst.SymbolSW}:{Environment.NewLine}{availableToTrade.AvailableBalance1} {availableToTrade.AvailableBalance1Currency}" ;
            // A second line is added only when the second currency name is non-blank; otherwise
            // the output is the header plus one balance line.
            if (!string.IsNullOrWhiteSpace(availableToTrade.AvailableBalance2Currency)) { availStr += $"{Environment.NewLine}{availableToTrade.AvailableBalance2} {availableToTrade.AvailableBalance2Currency}"; }

            _outputWindow.AppendText(availStr, true);
        }
    }
}
