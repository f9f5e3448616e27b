/*
 * Stages of loading an exchange, from queued through loading to done, error or partial.
 */
namespace MITEVEX.Models.EngineModels;

public enum SWExchangeLoadingStatus
{
    None,
    Queued,
    Initialising,
    Loading,
    Done,
    Error,
    PartiallyLoaded
}
