/*
 * Defines three console commands and an exception type that carries a collection of duplicates.
 * One command deletes a registered alias, and two clear the current instrument or account
 * selection. Each command subclass supplies its name, help text and a CommandAction delegate. Each
 * delegate reads or changes state held by the IOutputWindow given to the base constructor: the
 * alias set and the selected instrument and account.
 */
using Sandwich.Forms;
using System.Collections;

namespace Sandwich.PortfolioManager.Forms;




/// <summary>
/// Removes one alias key from the output window's registered aliases, then saves user settings so
/// the change persists.
/// </summary>
public class UnaliasCommand : Command
{
    public override CommandName CMDName => CommandName.unalias;

    public UnaliasCommand(IOutputWindow outputWindow)
        : base(outputWindow)
    {
    }

    #region Public Properties
    public override string Desciption => "Deletes an alias";

    public override string CommandSyntaxMessage => $"{CMDName} ( key )";

    public override string CommandSyntaxDetails => $"{"key",15} :: The key that represents the alias to be removed";

    public override string CommandExample => $"{$"{CMDName} ins",15} :: Deregisters a previously registered alias with the key ins";

    /// <summary>
    /// Completes only when the line holds exactly the command plus one partial key; for "unalias
    /// in", itemsInCmd[1] is "in" and is matched against the registered alias keys.
    /// </summary>
    internal override async Task<AutoCompleteResult> AutoComplete(string[] itemsInCmd)
    {
        var aliases = _outputWindow.RegisteredAliases.Select(x => x.Key);

        if (itemsInCmd.Length == 2)
        {
            var autoCompleteResult = GetAutoCompleteResult(itemsInCmd[1], aliases, ' ');

            // The completion covers only the key, so the command name is put back in front to show
            // the whole line, e.g. "unalias ins".
            if (autoCompleteResult.CommandToDisplay != null)
                autoCompleteResult.CommandToDisplay = $"{CMDName} " + autoCompleteResult.CommandToDisplay;

            return autoCompleteResult;
        }
        else
            return new AutoCompleteResult();
    }
    #endregion Public Properties




    #region Protected Properties

    protected override Func<string[], Task> CommandAction => RemoveAlias;

    #endregion Protected Properties



    #region Private Methods

    /// <summary>
    /// Expects cmd to be [command name, key].
    /// </summary>
    private async Task RemoveAlias(string[] cmd)
    {
        if (cmd.Length != 2)
        {
            RaiseSyntaxException(CommandSyntaxMessage);
        }

        var alias = cmd[1];
        // Keys are compared with ordinary string equality, so the match is case-sensitive; an
        // unknown key fails here before anything is removed.
        if (!_outputWindow.RegisteredAliases.Any(x => x.Key == alias))
        {
            throw new Exception($"Alias {alias} does not exist");
        }

        // RemoveWhere drops every entry whose key matches, not just the first one found.
        _outputWindow.RegisteredAliases.RemoveWhere(x => x.Key == alias);

        // Settings are saved after the removal and before the confirmation message, so the message
        // only appears once the save call has returned.
        UserSettings.Instance.Save();
        _outputWindow.AppendText($"Alias {alias} removed", newline: true);
    }
    #endregion Private Methods
}

/// <summary>
/// Backs out one selection level; its alias is a single backslash, since "\\" is an escaped
/// backslash.
/// </summary>
public class UnselectCommand : Command
{
    public override CommandName CMDName => CommandName.unselect;

    public override List<string> CommandAliases { get; } = ["\\"];

    public UnselectCommand(IOutputWindow outputWindow)
        : base(outputWindow)
    {
    }

    #region Public Properties

    public override string Desciption => "Unselects the selected instrument, or if no instrument is selected unselects the selected account.";

    public override string CommandSyntaxMessage => $"{CMDName}";

    public override string CommandSyntaxDetails => "";

    public override string CommandExample
    {
        get
        {
            return
                $"{CMDName,15} :: If an instrement is selected, it will be unselected but the selected account will remain selected" + Environment.NewLine +
                $"{CMDName,15} :: If an account is selected but no instrement is selected, the account will be unselected" + Environment.NewLine +
                $"{CMDName,15} :: If no account is selected nothing will happen";
        }
    }
    #endregion Public Properties




    #region Protected Properties

    protected override Func<string[], Task> CommandAction => Unselect;

    #endregion Protected Properties




    #region Private Methods

    /// <summary>
    /// The instrument is cleared first when one is set; otherwise the account is cleared. With both
    /// selected, the first call clears the instrument and a second call clears the account.
    /// </summary>
    private async Task Unselect(string[] cmd)
    {
        if (_outputWindow.SelectedInstrument != null)
            _outputWindow.SelectedInstrument = null;
        else
            _outputWindow.SelectedAccount = null;
    }
    #endregion Private Methods
}

public class UnselectAllCommand : Command
{
    public override CommandName CMDName => CommandName.unselectAll;

    /// <summary>
    /// The alias is two backslashes, one per escaped pair, matching a double step of the
    /// single-backslash unselect.
    /// </summary>
    public override List<string> CommandAliases { get; } = ["\\\\"];

    public UnselectAllCommand(IOutputWindow outputWindow)
        : base(outputWindow)
    {
    }

    #region Public Properties

    public override string Desciption => "Unselects the selected instrument and account.";

    public override string CommandSyntaxMessage => $"{CMDName}";

    public override string CommandSyntaxDetails => "";

    public override string CommandExample
    {
        get
        {
            return
                $"{CMDName,15} :: If an instrument is selected, both the selected account and selected instrument will be unselected" + Environment.NewLine +
                $"{CMDName,15} :: If an account is selected but no instrument is selected, the account will be unselected" + Environment.NewLine +
                $"{CMDName,15} :: If no account is selected nothing will happen";
        }
    }
    #endregion Public Properties




    #region Protected Properties

    protected override Func<string[], Task> CommandAction => UnselectAll;

    #endregion Protected Properties




    #region Private Methods

    /// <summary>
    /// Clears both selections in one call, whatever is currently set.
    /// </summary>
    private async Task UnselectAll(string[] cmd)
    {
        _outputWindow.SelectedInstrument = null;
        _outputWindow.SelectedAccount = null;
    }
    #endregion Private Methods
}

/// <summary>
/// Carries the offending items alongside the message so a caller can list them.
/// </summary>
public class DuplicateResultException(string message, ICollection duplicates) : Exception(message)
{
    public ICollection Duplicates { get; } = duplicates;
}
