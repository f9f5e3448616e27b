using Sandwich.Theming;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    /// <summary>
    /// Holds a table with its swTableController, swTableHeader and swFilterCollectionPanel, and
    /// lays them out: the controller (and its splitter) on the left, the header above the table,
    /// the table filling the rest.
    /// </summary>
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class swTableComponentContainer : Panel
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TableProperties Ats { get; set; } = new TableProperties();

        /// <summary>Takes the table controller's colours from the current theme.</summary>
        public void SetAtsTheme()
        {
            Ats.ActionItemBackColor = ThemeColors.TL_ActionItemBarBackColor;
            Ats.SplitterBodyColor = ThemeColors.TL_SplitterBackColor;
            Ats.SplitterHeaderColor = ThemeColors.TL_SplitterHeaderBackColor;
        }

        public void DoLayout()
        {
            swTableController controller = Controls.OfType<swTableController>().FirstOrDefault();
            swTableHeader header = Controls.OfType<swTableHeader>().FirstOrDefault();
            Control table = Controls.OfType<Control>().FirstOrDefault(c => c is IswTable);

            SuspendLayout();
            if (header != null)
            {
                header.Dock = DockStyle.Top;
                header.Height = Ats.HeaderHeight;
            }
            if (table != null)
                table.Dock = DockStyle.Fill;
            if (controller != null)
            {
                controller.Dock = DockStyle.Left;
                controller.Table = table as IswTable;
                controller.FilterControl = Controls.OfType<swFilterCollectionPanel>().FirstOrDefault();
                controller.SetUp(Ats);

                // Docking runs from the back of the z-order: the controller, its splitter, the
                // header, then the table fills what is left.
                controller.SendToBack();
                Splitter splitter = Controls.OfType<Splitter>().FirstOrDefault();
                if (splitter != null)
                {
                    splitter.Dock = DockStyle.Left;
                    Controls.SetChildIndex(splitter, Controls.Count - 2);
                }
                if (header != null)
                    Controls.SetChildIndex(header, Controls.Count - (splitter != null ? 3 : 2));
            }
            table?.BringToFront();
            ResumeLayout(true);
        }
    }
}
