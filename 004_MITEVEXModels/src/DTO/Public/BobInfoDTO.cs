/*
 * Records whether public data for an exchange site is stable, overall and separately for REST and
 * socket data, and when that stability last changed.
 */
namespace MITEVEX.Models.DTO.Public
{
    using System;
    using MITEVEX.WebService.Models;

    public record BobInfoDTO : IBobInfo
    {
        // Constructors
        public BobInfoDTO()
        {
            // Until they are set, every flag reads stable and the change time is the earliest
            // DateTime value.
            this.PublicDataIsStable = true;
            this.PublicRestDataIsStable = true;
            this.PublicSocketDataIsStable = true;
            this.PublicDataStabilityChangedUTC = DateTime.MinValue;
        }

        // Properties
        public int Id { get; set; }
        public ExchangeName ExchangeName { get; set; }
        public ExchangeSite ExchangeSite { get; set; }

        public bool PublicDataIsStable { get; set; }
        public bool PublicRestDataIsStable { get; set; }
        public bool PublicSocketDataIsStable { get; set; }
        public DateTime PublicDataStabilityChangedUTC { get; set; }
    }
}
