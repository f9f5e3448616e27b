using System.Threading.Tasks;

namespace Sandwich.Forms
{
    /// <summary>
    /// Interface to save/retrieve User-Layout Settings for a particular <see cref="HelperForms.ChildForm"/>
    /// </summary>
    public interface IFormLayout
    {
        /// <summary>
        /// User-Layout Settings used to restore a User-Session on PM-Restart / AppClose 
        /// </summary>
        /// <returns></returns>
        FormLayout GetFormLayout();

        /// <summary>
        /// User-Layout Settings used to restore a User-Session on PM-Restart / AppClose 
        /// </summary>
        /// <param name="layout"></param>
        Task SetFormLayout(FormLayout layout);

        /// <summary>
        /// Save <see cref="IFormLayout"/> data to a config file 
        /// </summary>
        void SaveFormLayoutConfig();
    }

    /// <summary>
    /// Enum to specify which type of form layout this is.
    /// </summary>
    public enum FormLayoutConfigType
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps stored numbers stable. None matches
        /// default(FormLayoutConfigType).
        /// </summary>
        None = 0,
        DMASelection = 1,
        WidgetLayout = 2,
        DataGridViewSettings = 3,
        OrderBookSettings = 4,
        DOMTraderSettings = 5
    }
}
