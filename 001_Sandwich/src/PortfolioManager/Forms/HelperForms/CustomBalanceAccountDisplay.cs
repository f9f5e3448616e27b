/*
 * Wraps an optional API key for display, showing its account name or "All", and carries a dirty
 * flag the caller can set.
 */
using MITEVEX.Engine.Credentials;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public class CustomBalanceAccountDisplay
    {
        public CustomBalanceAccountDisplay(ApiKey? apiKey = null)
        {
            this.ApiKey = apiKey;
        }

        /// <summary>
        /// A null key, or a key whose AccountName is null, both yield "All".
        /// </summary>
        public string DisplayName => this.ApiKey?.AccountName ?? "All";

        public bool IsDirty { get; set; } = false;

        public ApiKey? ApiKey { get; private set; } = null;

        /// <summary>
        /// String conversion returns the same text as DisplayName.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }
    }
}
