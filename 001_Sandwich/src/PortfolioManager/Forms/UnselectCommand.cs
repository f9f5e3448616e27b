/*
 * Moves the selection back one level. It drops the instrument if one is selected, and otherwise
 * drops the account. It can also be run through a single-backslash alias.
 */
#nullable enable

using Sandwich.Forms;

namespace Sandwich.PortfolioManager.Forms
{
	public class UnselectCommand : Command
	{
		public override CommandName CMDName => CommandName.unselect;
		/// <summary>
		/// The verbatim string holds exactly one backslash character.
		/// </summary>
		public override List<string> CommandAliases { get; } = new List<string> { @"\" };

		public UnselectCommand(IOutputWindow outputWindow) : base(outputWindow)
		{

		}

		public override string Desciption => "Unselects the selected instrument, or if no instrument is selected unselects the selected account.";

		public override string CommandSyntaxMessage => $"{CMDName}";

		public override string CommandSyntaxDetails => "";

		public override string CommandExample => $"{$"{CMDName}", 15} :: If an instrement is selected, it will be unselected but the selected account will remain selected" + Environment.NewLine +
			$"{$"{CMDName}", 15} :: If an account is selected but no instrement is selected, the account will be unselected" + Environment.NewLine +
			$"{$"{CMDName}", 15} :: If no account is selected nothing will happen";

		protected override Func<string[], Task> CommandAction => Unselect;
		private async Task Unselect(string[] cmd)
		{
			// The account stays selected while an instrument is. With both selected, two runs
			// clear the instrument first and then the account.
			if (_outputWindow.SelectedInstrument != null)
			{
				_outputWindow.SelectedInstrument = null;
			}
			else
			{
				// With no instrument selected, the account is set to null even when it is already
				// null, which changes nothing.
				_outputWindow.SelectedAccount = null;
			}
		}
	}
}
