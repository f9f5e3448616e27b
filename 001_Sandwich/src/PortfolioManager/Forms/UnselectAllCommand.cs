/*
 * Clears both the selected instrument and the selected account in one step. The command can also
 * be run through a double-backslash alias.
 */
#nullable enable

using Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms
{
	public class UnselectAllCommand : Command
	{
		public override CommandName CMDName => CommandName.unselectAll;
		/// <summary>
		/// The verbatim string holds two backslash characters, so this alias differs from the
		/// single-backslash alias of unselect.
		/// </summary>
		public override List<string> CommandAliases { get; } = new List<string> { @"\\" };

		public UnselectAllCommand(IOutputWindow outputWindow) : base(outputWindow)
		{

		}

		public override string Desciption => "Unselects the selected instrument and account.";

		public override string CommandSyntaxMessage => $"{CMDName}";

		public override string CommandSyntaxDetails => "";

		public override string CommandExample => $"{$"{CMDName}", 15} :: If an instrument is selected, both the selected account and selected instrument will be unselected" + Environment.NewLine +
			$"{$"{CMDName}", 15} :: If an account is selected but no instrument is selected, the account will be unselected" + Environment.NewLine +
			$"{$"{CMDName}", 15} :: If no account is selected nothing will happen";

		protected override Func<string[], Task> CommandAction => UnselectAll;
		private async Task UnselectAll(string[] cmd)
		{
			// Both values are set to null whatever was selected before. With nothing selected, the
			// command therefore changes nothing.
			_outputWindow.SelectedInstrument = null;
			_outputWindow.SelectedAccount = null;
		}
	}
}
