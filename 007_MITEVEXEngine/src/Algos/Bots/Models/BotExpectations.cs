/*
 * Declares a class with no members; PersistedBot holds one as its BotExpectations property.
 */
namespace MITEVEX.Engine.Algos.Bots.Models
{
    public class BotExpectations
    {
    }
}
