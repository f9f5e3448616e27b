using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.OKX
{
    public enum OKXAccountMode
    {
    }
    public enum OKXInstrumentType
    {
    }
    public enum OKXRateLimitRule
    {
    }
}
