using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Exchanges
{
    /// <summary>
    /// Replies that could not be deserialized, kept per API key so they can be shown and reported.
    /// </summary>
    public class JsonErrors : IJsonErrors
    {
        private readonly SWConcDictionary<string, List<JsonError>> _errors = new();

        public void AddError(string apiKeyUniqueId, string json, Exception ex, QueryParameters qp)
        {
            var list = _errors.GetOrAdd(apiKeyUniqueId ?? "", _ => new List<JsonError>());
            lock (list)
                list.Add(new JsonError(qp?.ToLite(), json, ex));
        }

        public List<JsonError> GetJsonErrors(string apiKeyUniqueId)
        {
            if (!_errors.TryGetValue(apiKeyUniqueId ?? "", out var list))
                return new List<JsonError>();
            lock (list)
                return list.ToList();
        }
    }
}
