/*
 * Read view of a data source's identity and public-data stability. Only the REST and socket
 * stability flags are settable; PublicDataIsStable and its change time are read-only here.
 */
using System;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public;

public interface IBobInfo
{
    public int Id { get; }
    public ExchangeName ExchangeName { get; }
    public ExchangeSite ExchangeSite { get; }
    public bool PublicDataIsStable { get; }
    public bool PublicRestDataIsStable { get; set; }
    public bool PublicSocketDataIsStable { get; set; }
    public DateTime PublicDataStabilityChangedUTC { get; }
}
