/*
 * Gives a hot key's description: DuplicateWindow has its own fixed text, and every other value
 * reads as navigating to its enum name, split on capital letters by StringUtils.
 */
using Sandwich.Forms;
using MITEVEX.Core.Utilities;
using MITEVEX.Models.UIModels.PositionHelperModels;

namespace Sandwich.Forms;

public static class HotKeyExtensions
{
    public static string GetDescription(this HotKey hotKey)
    {
        switch (hotKey)
        {
            case HotKey.DuplicateWindow:
                return "Use hot key combination to open a new window of the currently active window (Only applies to windows that support multiple instances)";
            default:
                return "Use hot key combination to navigate to " + StringUtils.SeparateOnCapitalLetters(hotKey);
        }
    }
}
