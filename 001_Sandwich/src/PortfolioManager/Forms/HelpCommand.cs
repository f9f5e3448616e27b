/*
 * Implements the help command. With no argument it prints a table of every registered command.
 * With one argument that matches an alias, it prints that command's description, syntax, optional
 * parameters and example. Autocomplete offers registered command names for the argument.
 */
namespace Sandwich.PortfolioManager.Forms;

public class HelpCommand : Command
{
    public override CommandName CMDName { get;} = CommandName.help;

    public override List<string> CommandAliases { get; } = new List<string> { "/?", "-help", "-?", "-h" };

    public HelpCommand(IOutputWindow outputWindow) : base(outputWindow)
    {
    }
    public override string Desciption
    {
        get
        {
            return "Print help to the command window";
        }
    }


    public override string CommandSyntaxMessage
    {
        get
        {
            return $"{CMDName} [ command ]";
        }
    }

    public override string CommandSyntaxDetails
    {
        get
        {
            // The placeholder name is right-aligned in 15 characters to line up with the example
            // column.
            return $"{"command",15} :: name of a command to get further details on";
        }
    }

    public override string CommandExample
    {
        get
        {
            return $"{CMDName,15} :: prints general help information" + Environment.NewLine +
                   $"{$"{CMDName} buy",15} :: prints detailed information about the buy command";
        }
    }

    /// <summary>
    /// Completes only when the input has exactly two tokens, the command and a partial command
    /// name. Any other token count returns an empty result.
    /// </summary>
    internal override async Task<AutoCompleteResult> AutoComplete(string[] itemsInCmd)
    {
        if (itemsInCmd.Length == 2)
        {
            var list = _outputWindow.RegisteredCommands.Select(x => x.ToString());  

            var result =  Command.GetAutoCompleteResult(itemsInCmd[1], list, ' ');
            if(result.CommandToDisplay != null)
            {
                // The completion covers only the argument, so the help command name is put back in
                // front to rebuild the full input line.
                result.CommandToDisplay = $"{CMDName} " + result.CommandToDisplay;
            }

            return result;
        }

        return new AutoCompleteResult {  };
    }

    protected override Func<string[], Task> CommandAction => PrintHelp;

    private async Task PrintHelp(string[] cmd)
    {
        // Aliases are lowercased but the argument is not, so an argument with capitals finds no
        // match and falls through to the table. Single then requires that exactly one command owns
        // the alias, and throws if two commands share it.
        if (cmd.Length == 2 && _outputWindow.RegisteredCommands.Any(x => x.CommandAliases.Any(y => y.ToLower() == cmd[1])))
        {
            var selectedCommand = _outputWindow.RegisteredCommands.Single(x => x.CommandAliases.Any(a => a.ToLower() == cmd[1]));

            string messageToSendToConsole = "Description:" + Environment.NewLine + "\t" + selectedCommand.Desciption;
            messageToSendToConsole += $"{Environment.NewLine}Syntax:" +
                                      $"{Environment.NewLine}\t{selectedCommand.CommandSyntaxMessage}";
            // The Parameters section is left out for commands whose details are blank.
            if (!string.IsNullOrWhiteSpace(selectedCommand.CommandSyntaxDetails))
            {
                messageToSendToConsole += Environment.NewLine + "Parameters:" + Environment.NewLine +
                                          selectedCommand.CommandSyntaxDetails;
            }

            messageToSendToConsole += Environment.NewLine +
                                      "Example:" + Environment.NewLine +
                                      selectedCommand.CommandExample;

            _outputWindow.AppendText(messageToSendToConsole, true);
        }
        else
        {
            // Used for no argument, too many arguments or an unknown name, and prints every
            // registered command as a table.
            await TableHelper.PrintTableOutput(_outputWindow, _outputWindow.RegisteredCommands.ToList(), false);
        }
    }
}
