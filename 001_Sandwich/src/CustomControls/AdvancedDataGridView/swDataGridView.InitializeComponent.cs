using System.ComponentModel;
using System.Windows.Forms;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public partial class swDataGridView<T> : DataGridView, IswDataGridView where T : IDisplayObject, IAggregator<T>, new()
    {
        /// <summary>
        /// Builds the right-click menu that ShowContextMenu fills and shows, and wires the grid's
        /// data error handler.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            cmsRightClickMenu = new ContextMenuStrip(components);
            tmiCopyValue = new swToolStripMenuItem("Copy Value");
            tmiCopyBreak = new ToolStripSeparator();
            tmiShowPrefix = new swToolStripMenuItem("Show Prefix");
            tmiShowSuffix = new swToolStripMenuItem("Show Suffix");
            tmiShowAffixBreak = new ToolStripSeparator();
            tmiHideCurrentColumn = new swToolStripMenuItem("Hide Column");
            tmiColumnView = new swToolStripMenuItem("Column View");
            tmiPopupColumnPicker = new swToolStripMenuItem("Choose Columns...");
            tmiColumnFormat = new swToolStripMenuItem("Format Column");
            ((ISupportInitialize)this).BeginInit();
            SuspendLayout();

            cmsRightClickMenu.Items.AddRange(new ToolStripItem[]
            {
                tmiCopyValue, tmiCopyBreak, tmiShowPrefix, tmiShowSuffix, tmiShowAffixBreak,
                tmiHideCurrentColumn, tmiColumnView, tmiPopupColumnPicker, tmiColumnFormat
            });
            cmsRightClickMenu.Name = "cmsRightClickMenu";
            tmiCopyValue.Click += tmiCopyValue_Click;
            tmiHideCurrentColumn.Click += tmiHideCurrentColumn_Click;
            tmiColumnView.Click += tmiColumnView_Click;
            tmiPopupColumnPicker.Click += tmiPopupColumnPicker_Click;
            tmiColumnFormat.Click += tmiColumnFormat_Click;
            DataError += CustomDataGridView_DataError;

            ((ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }
    }
}
