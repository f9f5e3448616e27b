/*
 * Builds the user-facing description of a HotKey. DuplicateWindow has fixed text. Every other
 * value puts its enum name, passed through SeparateStringOnCapitalLetters, into a fixed navigation
 * sentence.
 */
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Extensions;

namespace Sandwich.Forms
{
    public static class HotKeyExtensions
    {

        public static string GetDescription(this HotKey hotKey)
        {
            switch(hotKey)
            {
                case HotKey.DuplicateWindow:
                    return $"Use hot key combination to open a new window of the currently active window (Only applies to windows that support multiple instances)";

                default:
                    return $"Use hot key combination to navigate to {hotKey.ToString().SeparateStringOnCapitalLetters()}";
            }
        }
    }
}
