/*
 * Captures an HTTP request's time, endpoint, parameters, headers, method, authentication flag and
 * post body.
 */
namespace MITEVEX.Models.EngineModels;

public record QueryParametersLite(DateTime RequestTimeUTC, string EndPoint, Dictionary<string, string> Parameters, Dictionary<string, string> Headers, HttpMethod Method, bool PerformAuthentication, string JsonToPost)
{
	/// <summary>
	/// Each positional parameter is re-declared with a setter, which makes the values mutable after
	/// construction instead of init-only.
	/// </summary>
	public DateTime RequestTimeUTC { get; set; } = RequestTimeUTC;
	
   	public string EndPoint { get; set; } = EndPoint;
   	
    public Dictionary<string, string> Parameters { get; set; } = Parameters;
    
    public Dictionary<string, string> Headers { get; set; } = Headers;

    public HttpMethod    Method    { get; set; } = Method;
    
    public bool PerformAuthentication { get; set; } = PerformAuthentication;

    public string JsonToPost { get; set; } = JsonToPost;
}
