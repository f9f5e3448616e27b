/*
 * Lists every AggressionLevel except Override in a new list, in Enum.GetValues order, so callers
 * may modify the list freely.
 */
using static MITEVEX.Models.EngineModels.Extensions;

namespace MITEVEX.Models.Enums;

public static class AggressionLevelExtensions
{
    public static List<AggressionLevel> GetNonOverideValues()
    {
        var all = Enum.GetValues(typeof(AggressionLevel)).Cast<AggressionLevel>().ToList();
        all.Remove(AggressionLevel.Override);

        return all;
    }
}
