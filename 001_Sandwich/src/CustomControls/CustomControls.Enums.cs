/*
 * Orientation choices and border-style choices for the custom controls.
 */
namespace Sandwich.CustomControls
{
    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public enum swBorderStyle
    {
        None,
        Line,
        Gradient,
        UnderLine
    }
}
