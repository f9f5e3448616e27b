/*
 * Holds a shared DesignMode flag that starts true when the class first loads.
 */
namespace Sandwich.Theming
{
    public static class ThemingGlobals
    {
        static ThemingGlobals()
        {
            DesignMode = true;
        }

        public static bool DesignMode { get; set; }
    }
}
