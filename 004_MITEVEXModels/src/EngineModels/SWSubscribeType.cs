/*
 * Picks whether a Subscribe... call adds or removes the given callback.
 */
namespace MITEVEX.Models.EngineModels;

public enum SWSubscribeType
{
    Subscribe,
    UnSubscribe
}
