namespace Sandwich.SupportTools.ApiKeys.Forms
{

    /// <summary>
    /// Set is declared first, so default(PasswordFormType) is Set.
    /// </summary>
    public enum PasswordFormType
    {
        Set,
        Edit,
        Remove
    }
}
