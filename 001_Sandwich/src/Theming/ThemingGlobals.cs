/*
 * Holds a global DesignMode flag, set to true when the class first initializes.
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
