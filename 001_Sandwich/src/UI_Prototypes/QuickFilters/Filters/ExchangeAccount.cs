/*
 * Holds an exchange account's exchange name, account name and key, displayed by account name and
 * compared by value.
 */
namespace UI_Prototypes.QuickFilters.Filters
{
    public class ExchangeAccount
    {
        public string ExchangeName { get; set; } = "";
        public string AccountName { get; set; } = "";
        public string Key { get; set; } = "";
        public override string ToString() => AccountName ?? "";

        /// <summary>
        /// Equal only when all three strings match exactly, with case counted.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is ExchangeAccount))
                return false;

            var account = obj as ExchangeAccount;

            return ExchangeName == account.ExchangeName && AccountName == account.AccountName && Key == account.Key;
        }
    }
}
