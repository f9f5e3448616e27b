namespace Sandwich.PortfolioManager.Forms.Automation
{
    /// <summary>
    /// Holds a control's layout and painting while many children are added or removed.
    /// </summary>
    internal static class PaintUtils
    {
        public static void SetRedrawOff(Control control)
        {
            control.SuspendLayout();
        }

        public static void SetRedrawOn(Control control)
        {
            control.ResumeLayout(true);
        }

        public static void ForceRedraw(Control control)
        {
            control.Invalidate(true);
            control.Update();
        }
    }
}
