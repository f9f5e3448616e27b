/*
 * Record pairing an exchange with the UTC time its ban ends.
 */
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Private;

public record IPBannedDTO
{
    public DateTime     BannedUntilUTC  { get; set; }
    public ExchangeName ExchangeName    { get; set; }
}
