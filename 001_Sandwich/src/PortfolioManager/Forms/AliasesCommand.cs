using Sandwich.PortfolioManager;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms
{
    public class AliasesCommand : Command
    {
        public override CommandName CMDName { get; } = CommandName.aliases;

        public AliasesCommand(IOutputWindow outputWindow) : base(outputWindow) { }

        /// <summary>
        /// Set an associated description for the command
        /// </summary>
        public override string Desciption { get => "Lists all the known aliases"; }

        /// <summary>
        /// Replacement message so that its descriptive and useful
        /// </summary>
        public override string CommandSyntaxMessage { get => $"{CMDName} "; }

        /// <summary>
        /// The message for this command
        /// </summary>
        public override string CommandSyntaxDetails => "";

        /// <summary>
        /// The TEXT within the message for as an example
        /// </summary>
        public override string CommandExample
        {
            get => $"{CMDName,15} :: Lists all the aliases the user has registered";
        }

        /// <summary>
        /// Specify an action for the command to execute
        /// </summary>
        protected override Func<string[], Task> CommandAction => GetAliasesString;

        /// <summary>
        /// The arguments aren't read, so the output is the same whatever follows the command name.
        /// </summary>
        private async Task GetAliasesString(string[] cmd)
        {
            // The registered aliases are printed in the order they come, unsorted, unlike the
            // orders listing.
            await TableHelper.PrintTableOutput(_outputWindow, _outputWindow.RegisteredAliases.ToList(), false);
        }
    }
}
