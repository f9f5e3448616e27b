using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private
{
    public record ApiKeyFullDTO : ApiKeyExcludingPublicAndSecret
    {
        private string _guid;

        public string GUID
        {
            // Generated on first read and kept afterwards. A with copy taken before any read gets
            // its own, different GUID; after a read the copy carries the same one.
            get { return _guid ??= Guid.NewGuid().ToString(); }
            set { _guid = value; }
        }
        public string Id { get; set; }
        public string Secret { get; set; }
        public string ThirdEntry { get; set; }
    }

    /// <summary>
    /// Holds neither Id nor Secret; ApiKeyFullDTO adds those.
    /// </summary>
    public record ApiKeyExcludingPublicAndSecret : ApiKeyDTO
    {
        public long UserID { get; set; }
        public string Email { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? Expiry { get; set; }
        public string Permissions { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Starts empty rather than null, and with copies share this same list instance.
        /// </summary>
        public List<string> Groups { get; set; } = new List<string>();
        public bool? Valid { get; set; }
        public string ValidationError { get;set; }
        public bool LastLoaded { get; set; } = false;
    }


    public record ApiKeyDTO
    {
        /// <summary>
        /// descriptor for the exchange these ApiKeys can use (binance, bitmex etc)
        /// This is an enum, not a string
        /// </summary>
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite Site { get; set; }
        /// <summary>
        /// UniqueID of the account that created this ApiKey. 
        /// </summary>
        public string AccountName { get; set; } = "";
        public virtual string UniqueId { get; set; } = "";
        public string Description { get; set; }
        /// <summary>
        /// Just the local server....for now....would only be present
        /// </summary>
        public string ServerIpAddress { get; set; }
    }
}
