/*
 * The mixed-case names alias the uppercase ones, so Get and GET are both 0.
 */
namespace MITEVEX.Models.EngineModels
{
    public enum HttpMethod
    {
        GET,
        POST,
        PUT,
        DELETE,
        Get = GET,
        Post = POST,
        Put = PUT,
        Delete = DELETE
    }
}
