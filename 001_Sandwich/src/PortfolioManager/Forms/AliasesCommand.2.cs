/*
 * Implements the aliases console command: it reads the aliases registered on the output window and
 * prints them as a table, taking no arguments and changing no state.
 */
namespace Sandwich.PortfolioManager.Forms;

public class AliasesCommand : Command
{
    public override CommandName CMDName { get; } = CommandName.aliases;

    public AliasesCommand(IOutputWindow outputWindow) : base(outputWindow) { }

    public override string Desciption => "Lists all the known aliases";
    public override string CommandSyntaxMessage => $"{CMDName} ";

    public override string CommandSyntaxDetails => "";
    public override string CommandExample =>
        $"{CMDName,15} :: Lists all the aliases the user has registered";

    protected override Func<string[], Task> CommandAction => GetAliasesString;

    private async Task GetAliasesString(string[] cmd)
    {
        // The arguments are ignored, and ToList copies the alias collection into a new list before
        // it is passed to the table printer with false as its third argument.
        await TableHelper.PrintTableOutput(_outputWindow,
            _outputWindow.RegisteredAliases.ToList(), false);
    }
}
