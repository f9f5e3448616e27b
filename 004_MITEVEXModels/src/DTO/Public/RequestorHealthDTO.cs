namespace MITEVEX.Models.DTO.Public;
/// <summary>
/// DTO used for calculating health of an HttpRequestor thread
/// </summary>
public record RequestorHealthDTO
{
    public string HttpRequestorId { get; set; }
    public int Load { get; set; }
    public int RequestsPerMinute { get; set; }

    /// <summary>
    /// Arguments are stored unchecked, so zero or negative load and rate pass through.
    /// </summary>
    public RequestorHealthDTO(string id, int load, int rpm)
    {
        HttpRequestorId = id;
        Load = load;
        RequestsPerMinute = rpm;
    }
}
