/*
 * Theme enumerations: the theme resource categories, the icon and loading-animation slots, the
 * style options, and the choice of a Light, Dark or Custom theme.
 */
namespace Sandwich.Theming
{
    public enum ThemeType
    {
        AppColours,
        WL,
        Icons
    }

    public enum ThemeIconTypes
    {
        TabIcon,
        MenuStripEnabled,
        MenuStripDisabled,
        ButtonOption1Enabled,
        ButtonOption1Disabled,
        ButtonOption1Pressed,
        ButtonOption2Enabled,
        ButtonOption2Disabled,
        ButtonOption2Pressed,
        SandwichLogoOption1,
        SandwichLogoOption2,
        SandwichLogoTextOption1,
        SandwichLogoTextOption2,
        SWMessageBox,
    }

    public enum ThemeGifTypes
    {
        LoadingOption1_32,
        LoadingOption1_128,
        LoadingOption2_18,
        LoadingOption3_18,
        LoadingOption4_32,
        LoadingOption5_16,
    }

    public enum ThemeStyleOption
    {
        /// <summary>
        /// Members are numbered implicitly from 0 in declaration order, so StyleOptionTaskManager
        /// is 6.
        /// </summary>
        StyleOptionOne,
        StyleOptionTwo,
        StyleOptionThree,
        StyleOptionFour,
        StyleOptionFive,
        StyleOptionSix,
        StyleOptionTaskManager
    }

    public enum Theme
    {
        /// <summary>
        /// Light is first, so an unset Theme defaults to Light.
        /// </summary>
        Light,
        Dark,
        Custom
    }
}
