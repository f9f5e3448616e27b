namespace MITEVEX.WebService.Models;

/// <summary>
/// Display of the coins that billing payments are made in.
/// </summary>
public static class AlfaCoinHelpers
{
    /// <summary>
    /// The coin code as the billing screens show it: trimmed and in upper case, "" for none.
    /// </summary>
    public static string GetDisplayString(this string currency) => currency?.Trim().ToUpperInvariant() ?? "";
}
