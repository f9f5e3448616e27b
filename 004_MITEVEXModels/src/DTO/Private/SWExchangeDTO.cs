/*
 * Pairs an API key's identity fields with an initialised flag and string forms of its exchange
 * name and site.
 */
namespace MITEVEX.Models.DTO.Private
{
    public record SWExchangeDTO : ApiKeyDTO
    { 
        public bool Initialised { get; set; } = false;

        public string ExchangeNameString => ExchangeName.ToString();
        public string ExchangeSiteString => Site.ToString();

        /// <summary>
        /// Copies only five key fields; any other inherited members keep their defaults.
        /// </summary>
        public static SWExchangeDTO Create(ApiKeyDTO apiKey, bool initialized)
        {
            return new SWExchangeDTO()
            {
                ExchangeName = apiKey.ExchangeName,
                Site = apiKey.Site,
                AccountName = apiKey.AccountName,
                UniqueId = apiKey.UniqueId,
                Description = apiKey.Description,
                Initialised = initialized,
            };
        }
    }
}
