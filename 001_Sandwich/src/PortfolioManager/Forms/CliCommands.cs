/*
 * Implements console-style commands as an abstract Command base with help, clear and account
 * subclasses. A caller passes RunCommand the input split into items, with item 0 being the command
 * word. RunCommand either prints the syntax when a help switch follows, or awaits the subclass's
 * CommandAction, and it moves State through Running to CompletedSuccessfully, Failed or Cancelled.
 * Each command works through the IOutputWindow given to its constructor, which supplies text
 * output, registered commands, key input and the selected account. The clear and account commands
 * also share the static TableHelper.OutputsByType: clear empties it, and account reads it to
 * resolve row numbers.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms
{
#region Commands

    public abstract class Command : IComparable<Command>
    {
        protected IOutputWindow _outputWindow;

        [CliTablePropertyFormat(HideFromOutput = false, Header = "Command")]
        public abstract CommandName CMDName { get; }

        [CliTablePropertyFormat(HideFromOutput = false)]
        public abstract string Desciption { get; }

        [CliTablePropertyFormat(HideFromOutput = false, Header = "Syntax", MaxWidth = -1)]
        public abstract string CommandSyntaxMessage { get; }
        public abstract string CommandSyntaxDetails { get; }
        public abstract string CommandExample { get; }

        public virtual List<string> CommandAliases { get; } = new List<string>();

        protected abstract Func<string[], Task> CommandAction { get; }

        private List<string> HelpSwitches { get { return new List<string> { "help", "/?", "-help", "--help", "-?", "--?", "-h", "--h" }; } }

        /// <summary>
        /// Derived property initializers run before this constructor body. The subclass's own
        /// CMDName and alias list therefore already exist here, and the primary name is appended to
        /// them, so HelpCommand ends up answering to "help" as well as its four switches.
        /// </summary>
        public Command(IOutputWindow outputWindow)
        {
            _outputWindow = outputWindow;
            this.CommandAliases.Add(this.CMDName.ToString());
        }

        public CommandState State { get; set; }
        
        public virtual string? UseStatement { get { return null; } }

        /// <summary>
        /// Exceptions are rethrown after State is set, so the caller still sees the failure. A
        /// Cancelled state set during the action is never overwritten by success or failure.
        /// </summary>
        public async Task RunCommand(string[] cmdItems)
        {
            try
            {
                this.State = CommandState.Running;

                // Help is shown only for exactly two items whose second is a switch and whose
                // first is not. For example, "acc --help" prints the account syntax. "help -h"
                // runs PrintHelp instead, because "help" is itself in HelpSwitches.
                if (cmdItems.Length == 2 && HelpSwitches.Contains(cmdItems[1]) && !HelpSwitches.Contains(cmdItems[0])) // Help is requested
                {
                    _outputWindow.AppendText(this.CommandSyntaxMessage, true);
                }
                else // Help is not requested
                {
                    await this.CommandAction(cmdItems);
                }

                if (this.State != CommandState.Cancelled)
                    this.State = CommandState.CompletedSuccessfully;
            }
            catch (Exception)
            {
                if(this.State != CommandState.Cancelled)
                    this.State = CommandState.Failed;
                throw;
            }
        }

        /// <summary>
        /// Always throws. Callers rely on this to stop before reading arguments that are not there,
        /// as SelectAccount does with cmd[1].
        /// </summary>
        protected void RaiseSyntaxException(string usageMessage)
        {
            throw new Exception($"Incorrect syntax. Expected syntax:{Environment.NewLine}\t{usageMessage}");
        }

        /// <summary>
        /// Returns at once when the confirmation setting is off. Otherwise it polls the window
        /// every 100 ms until Y, N or a cancel is seen. Anything but Y throws cancelMessage, which
        /// aborts the calling command through RunCommand's catch.
        /// </summary>
        protected async Task RunConfirmationCheck(string prompt, string cancelMessage)
        {
            if (!Sandwich.Forms.UserSettings.Instance.CliRequireConfirmation)
                return;

            _outputWindow.CommandWaitingForUserInput = true;

            _outputWindow.AppendText($"{prompt} (y/n)", true);

            var confirmed = false;
            while (true)
            {
                await Task.Delay(100);

                // A Y or N key clears the waiting flag, which lets the checks below pick the
                // answer.
                if (_outputWindow.LastKeyDownKeyValue == ((char)Keys.N) ||
                    _outputWindow.LastKeyDownKeyValue == ((char)Keys.Y))
                    _outputWindow.CommandWaitingForUserInput = false;

                // Cancel is checked before the key, so a cancel wins even if Y was the last key
                // pressed.
                if (_outputWindow.CommandWaitingForUserInput && !_outputWindow.CancelOpperationTriggered)
                    continue;
                else if (_outputWindow.CancelOpperationTriggered)
                {
                    _outputWindow.CommandWaitingForUserInput = false;
                    break;
                }
                else if (_outputWindow.LastKeyDownKeyValue == ((char)Keys.Y))
                {
                    confirmed = true;
                    break;
                }
                else if (_outputWindow.LastKeyDownKeyValue == ((char)Keys.N))
                {
                    confirmed = false;
                    break;
                }
                else
                {
                    // The flag was cleared without a Y or N key, so waiting is switched back on
                    // and polling resumes.
                    _outputWindow.CommandWaitingForUserInput = true;
                    continue;
                }
            }

            if (!confirmed)
                throw new Exception(cancelMessage);
        }

        public virtual void CancelCommand()
        {
            this.State = CommandState.Cancelled;
        }

        internal virtual Task<AutoCompleteResult> AutoComplete(string[] itemsInCmd)
        {
            return Task.FromResult(new AutoCompleteResult());
        }

        /// <summary>
        /// Orders commands by CMDName alone, so sorted command lists follow the command names.
        /// </summary>
        public int CompareTo(Command? other)
        {
            return this.CMDName.CompareTo(other == null ? null : other.CMDName);
        }

        public override string ToString()
        {
            return this.CMDName.ToString();
        }

        /// <summary>
        /// Keeps the options that start with baseString, ignoring case. It then grows the display
        /// text one character at a time, taking each character from the first match, while every
        /// match still shares the longer prefix. The loop ends once a proposed character is
        /// rejected or the first match is used up.
        /// </summary>
        public static AutoCompleteResult GetAutoCompleteResult(string baseString, IEnumerable<string> options, char sectionCompleteChar = ' ')
        {
            var matches = options.Where(x => x.ToLower().StartsWith(baseString.ToLower()));
            if (matches.Count() == 0)
                return new AutoCompleteResult();

            var result = new AutoCompleteResult { CommandToDisplay = baseString, Options = matches };
            var proposed = result.CommandToDisplay;
            // Example: "ac" with matches account, accounts and acc. "acc" is shared by all three
            // and accepted, but "acco" is not, so the loop ends with "acc" and no trailing space
            // because three options remain.
            while (result.CommandToDisplay == proposed && matches.First().Length > result.CommandToDisplay.Length)
            {
                proposed = result.CommandToDisplay + matches.First()[result.CommandToDisplay.Length];
                if (matches.Count(x => x.ToLower().StartsWith(proposed.ToLower())) == matches.Count())
                    result.CommandToDisplay = proposed;
            }

            // Text containing a space is quoted so the completed value stays one item. The section
            // character is added after the closing quote.
            if (result.CommandToDisplay.Contains(' '))
                result.CommandToDisplay = $"\"{result.CommandToDisplay}\"";

            // With a single match, for example "cl" grown to "clear", the separator is appended so
            // the user can type the next item straight away.
            if (result.Options.Count() == 1)
                result.CommandToDisplay += sectionCompleteChar;

            return result;
        }
    }

    public class HelpCommand : Command
    {
        public override CommandName CMDName { get; } = CommandName.help;
        public override List<string> CommandAliases { get; } = new List<string>
        {
            "/?", "-help", "-?", "-h"
        };

        public HelpCommand(IOutputWindow outputWindow) : base(outputWindow)
        {

        }

        public override string Desciption { get { return "Print help to the command window"; } }
        public override string CommandSyntaxMessage { get { return $"{this.CMDName} [ command ]"; } }
        public override string CommandSyntaxDetails { get { return $"{"command",15} :: name of a command to get further details on"; } }
        public override string CommandExample { get { 
                return $"{this.CMDName,15} :: prints general help information{Environment.NewLine}" +
                $"{this.CMDName + " buy",15} :: prints detailed information about the buy command"; } }

        internal override Task<AutoCompleteResult> AutoComplete(string[] itemsInCmd)
        {
            // Only the second item is completed, against every registered command's primary name.
            // The "help " prefix is put back so the whole line can be shown.
            if(itemsInCmd.Length == 2)
            {
                var result = GetAutoCompleteResult(itemsInCmd[1], _outputWindow.RegisteredCommands.Select(x => x.ToString()));
                if (result.CommandToDisplay != null)
                    result.CommandToDisplay = $"{CMDName} " + result.CommandToDisplay;
                return Task.FromResult(result);
            }

            return Task.FromResult(new AutoCompleteResult());
        }

        protected override Func<string[], Task> CommandAction => PrintHelp;

        /// <summary>
        /// The argument is compared with each alias in lowercase while cmd[1] itself is not
        /// lowercased, so "help BUY" falls through to the full table. Single throws if two
        /// registered commands share the alias.
        /// </summary>
        private async Task PrintHelp(string[] cmd)
        {
            if (cmd.Length == 2 &&
                _outputWindow.RegisteredCommands.Any(x => x.CommandAliases.Any(y => y.ToLower() == cmd[1])))
            {
                Command commandHelpBeingRequested = _outputWindow.RegisteredCommands.Single(x => x.CommandAliases.Any(a => a.ToLower() == cmd[1]));

                var outputText = $"Description:{Environment.NewLine}\t{commandHelpBeingRequested.Desciption}";
                outputText += $"{Environment.NewLine}Syntax:{Environment.NewLine}\t{commandHelpBeingRequested.CommandSyntaxMessage}";
                // The Parameters section is left out for commands with blank details, such as
                // clear.
                if (!string.IsNullOrWhiteSpace(commandHelpBeingRequested.CommandSyntaxDetails))
                    outputText += $"{Environment.NewLine}Parameters:{Environment.NewLine}{commandHelpBeingRequested.CommandSyntaxDetails}";
                outputText += $"{Environment.NewLine}Example:{Environment.NewLine}{commandHelpBeingRequested.CommandExample}";
                _outputWindow.AppendText(outputText, true);
            }
            else
            {
                // With no argument or an unknown name, all registered commands are printed as a
                // table.
                await TableHelper.PrintTableOutput(_outputWindow, _outputWindow.RegisteredCommands.ToList(), false);
            }
        }
    }

    public class ClearCommand : Command
    {
        public override CommandName CMDName { get; } = CommandName.clear;
        public override List<string> CommandAliases { get; } = new List<string>
        {
            "clr"
        };
        public override string Desciption { get { return "Clear the command window"; } }
        public override string CommandSyntaxMessage { get { return $"{this.CMDName}"; } }
        public override string CommandSyntaxDetails { get { return $""; } }
        public override string CommandExample { get { 
                return $"{this.CMDName,15} :: clears the command window{Environment.NewLine}" +
                $"{"clr",15} :: a short-hand that clears the command window"; } }

        public ClearCommand(IOutputWindow outputWindow) : base(outputWindow)
        {

        }

        protected override Func<string[], Task> CommandAction => ClearOutput;

        /// <summary>
        /// Clearing OutputsByType as well as the text means row numbers from earlier tables, as in
        /// "acc 2", no longer resolve after a clear.
        /// </summary>
        private async Task ClearOutput(string[] cmd)
        {
            _outputWindow.ResetCLRText();
            TableHelper.OutputsByType.Clear();
        }
    }

    public class AccountCommand : Command
    {
        public override string? UseStatement { get { return "account"; } }
        public override CommandName CMDName { get; } = CommandName.account;
        public override List<string> CommandAliases { get; } = new List<string>
        {
            "acc"
        };

        public AccountCommand(IOutputWindow outputWindow) : base(outputWindow)
        {

        }

        public override string Desciption { get { return "Select an account to trade on"; } }
        public override string CommandSyntaxMessage { get { return $"{this.CMDName}( rowID | accountId | accountName )"; } }
        public override string CommandSyntaxDetails { get { return $"{"accountId",15} :: the guid linked to the account. This will be tested first{Environment.NewLine}" +
                    $"{"accountName",15} :: the name of the account. Only valid if there are no duplicates"; } }
        public override string CommandExample {
            get
            {
                return $"{this.CMDName + " myAcc1",15} :: Marks myAcc1 as the selected account{Environment.NewLine}" +
                $"{"acc myAcc2",15} :: Marks myAcc2 as the selected account{Environment.NewLine}" +
                $"{"acc 2",15} :: If the accounts command has been run, account on row 2 of that output will be marked as the selected account";
            }
        }

        /// <summary>
        /// Completion is tried on account names first. If no name matches, or the first name only
        /// matched without regard to case, ids are offered instead.
        /// </summary>
        internal override Task<AutoCompleteResult> AutoComplete(string[] itemsInCmd)
        {
            if(itemsInCmd.Length == 2)
            {
                var opts = CliDataProvider.Instance.FindAccounts(FilterType.StartsWith, itemsInCmd[1]);
                var searchOptions = opts.Select(x => x.Name);

                if (searchOptions.Count() == 0 || !searchOptions.First().StartsWith(itemsInCmd[1]))
                    searchOptions = opts.Select(x => x.Id);

                var result = GetAutoCompleteResult(itemsInCmd[1], searchOptions);
                if (result.CommandToDisplay != null)
                    result.CommandToDisplay = $"{CMDName} " + result.CommandToDisplay;
                return Task.FromResult(result);
            }

            return Task.FromResult(new AutoCompleteResult());
        }

        protected override Func<string[], Task> CommandAction => SelectAccount;

        private async Task SelectAccount(string[] cmd)
        {
            // Anything other than the command plus one argument is a syntax error.
            if (cmd.Length != 2)
                RaiseSyntaxException(this.CommandSyntaxMessage);

            var acc = cmd[1];
            // A numeric argument counts as a row number only while an account table is still held
            // from earlier output. Otherwise the text, numeric or not, goes to FindAccount
            // unchanged.
            if (TableHelper.OutputsByType.ContainsKey(typeof(CliAccount)) && int.TryParse(cmd[1], out var rowid))
            {
                if(TableHelper.OutputsByType[typeof(CliAccount)][rowid] is CliAccount cliAcc)
                    acc = cliAcc.Id.ToString();
            }

            _outputWindow.SelectedAccount = CliDataProvider.Instance.FindAccount(acc);
            // Any instrument chosen under the previous account is dropped whenever an account is
            // selected.
            _outputWindow.SelectedInstrument = null;
        }
    }

#endregion Commands
}
