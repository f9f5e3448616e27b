/*
 * Typed base for automation labels that stores a T as DataObject, lets the subclass fill its
 * columns from it, then re-lays out and repaints, on construction and on every EditLabel call.
 */
namespace Sandwich.PortfolioManager.Forms.Automation
{
    public abstract class swAutomationLabel<T> : swAutomationLabel
    {
        public T? DataItem => (T?)DataObject;
        protected swAutomationLabel(T display) : base()
        {
            Update(display);
        }

        public void EditLabel(T display)
        {
            Update(display);
        }
        void Update(T display)
        {
            DataObject = display;
            UpdateColumns(display);
            SetRectangles();
            Invalidate();
        }

        protected abstract void UpdateColumns(T display);
    }
}
