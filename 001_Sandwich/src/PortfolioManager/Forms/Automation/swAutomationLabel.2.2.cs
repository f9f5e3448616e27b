/*
 * Typed layer over the automation label: the constructor and EditLabel store the display object,
 * have the subclass fill its columns, then recompute the layout.
 */
namespace Sandwich.PortfolioManager.Forms.Automation
{
    public abstract class swAutomationLabel<T> : swAutomationLabel
    {
        protected abstract void UpdateColumns(T display);

        //call on constructor
        protected swAutomationLabel(T display)
        {
            Update(display);
        }

        public void EditLabel(T display)
        {
            Update(display);
        }

        private void Update(T display)
        {
            DataObject = display;
            UpdateColumns(display);
            // Runs after UpdateColumns so the layout covers the items just filled.
            SetRectangles();
        }

        public T DataItem => (T)this.DataObject;
    }
}
