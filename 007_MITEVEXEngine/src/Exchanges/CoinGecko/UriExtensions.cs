namespace MITEVEX.Engine.Exchanges.CoinGecko
{
    internal static class UriExtensions
    {
        /// <summary>
        /// Returns the address with name=value appended to its query, both escaped.
        /// </summary>
        internal static Uri AddParameter(this Uri uri, string name, string value)
        {
            string separator = string.IsNullOrEmpty(uri.Query) ? "?" : "&";
            return new Uri(uri.AbsoluteUri + separator + Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(value ?? string.Empty));
        }
    }
}
