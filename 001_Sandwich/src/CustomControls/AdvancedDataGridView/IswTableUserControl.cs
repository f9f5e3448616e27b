using System.Threading.Tasks;
using Sandwich.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// SetDataGridViewSettings gives no default for skipDisplaySettings, so every caller must state
    /// whether display settings are applied. It returns a Task, so callers must await it before
    /// reading the grid's settings.
    /// </summary>
    public interface IswTableUserControl
    {
        /// <summary>
        /// Gets the <see cref="IswTable"/> contained in this User Control. 
        /// </summary>
        IswTable Table { get; }

        /// <summary>
        /// Should give the ability to treat the class as its top-level References as well
        /// The <see cref="System.Windows.Forms.Control"/> can now be accessed directly 
        /// (similar to how it would work if the Class was inheriting from Forms.UserControl instead of implementing IswTableUserControl)
        /// </summary>
        System.Windows.Forms.Control Control { get; }

        /// <summary>
        /// Fetch Grid configuration as a <see cref="DataGridViewSettings"/>
        /// </summary>
        /// <returns></returns>
        DataGridViewSettings GetDataGridViewSettings();

        /// <summary>
        /// Set Grid configuration from a <see cref="DataGridViewSettings"/>
        /// </summary>
        /// <returns></returns>
        Task SetDataGridViewSettings(DataGridViewSettings dataGridViewSetting , bool skipDisplaySettings ); 
    }
}
