/*
 * Removes a registered alias by its key, saves the change to the user settings and offers key
 * completion as the user types.
 */
#nullable enable

using Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms
{
	public class UnaliasCommand : Command
	{
		public override CommandName CMDName => CommandName.unalias;

		public UnaliasCommand(IOutputWindow outputWindow) : base(outputWindow)
		{

		}

		public override string Desciption => "Deletes an alias";

		public override string CommandSyntaxMessage => $"{CMDName} ( key )";

		public override string CommandSyntaxDetails => $"{"key", 15} :: The key that represents the alias to be removed";

		public override string CommandExample => $"{$"{CMDName} ins", 15} :: Deregisters a previously registered alias with the key ins";

		internal override async Task<AutoCompleteResult> AutoComplete(string[] itemsInCmd)
		{
			// Completion applies only while the key is the second token. Any other token count
			// gets an empty result.
			if (itemsInCmd.Length == 2)
			{
				var itemResult = GetAutoCompleteResult(itemsInCmd[1], _outputWindow.RegisteredAliases.Select(x => x.Key), ' ');

				if (itemResult.CommandToDisplay != null)
				{
					// Puts the command name in front so the suggestion shows the whole command.
					// For example, the key ins becomes "unalias ins".
					itemResult.CommandToDisplay = $"{CMDName} {itemResult.CommandToDisplay}";
				}

				return itemResult;
			}
			else
			{
				return new AutoCompleteResult();
			}
		}

		protected override Func<string[], Task> CommandAction => RemoveAlias;

		private async Task RemoveAlias(string[] cmd)
		{
			if (cmd.Length != 2)
			{
				RaiseSyntaxException(CommandSyntaxMessage);
			}

			string alias = cmd[1];

			// Checking first means an unknown key raises an error instead of quietly removing
			// nothing.
			if (!_outputWindow.RegisteredAliases.Any(x => x.Key == alias))
			{
				throw new Exception($"Alias {alias} does not exist");
			}

			_outputWindow.RegisteredAliases.RemoveWhere(x => x.Key == alias);
			// The removal is saved through the shared settings instance before it is confirmed to
			// the user.
			UserSettings.Instance.Save();
			_outputWindow.AppendText($"Alias {alias} removed", true);
		}
	}
}
