/*
 * Reports which key and exchange changed load state, with fatal-error and still-loading flags.
 */
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Models.DTO.Private
{
    public record SWExchangeLoadProgressDTO(ApiKeyDTO ChangedApiKey, ISWExchange ChangedExchange, bool IsFatalError, bool IsLoading);
}
