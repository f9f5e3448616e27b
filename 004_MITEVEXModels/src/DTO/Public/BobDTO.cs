/*
 * Describes one exchange site entry by id, with the enum fields also exposed as strings computed
 * from the current enum values on each read.
 */
namespace MITEVEX.Models.DTO.Public
{
    using MITEVEX.WebService.Models;

    public class BobDTO
    {
        // Properties
        public int Id { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public string ExchangeNameString => this.ExchangeName.ToString();
        public ExchangeSite ExchangeSite { get; set; }
        public string ExchangeSiteString => this.ExchangeSite.ToString();
        public bool Initialised { get; set; }
    }
}
