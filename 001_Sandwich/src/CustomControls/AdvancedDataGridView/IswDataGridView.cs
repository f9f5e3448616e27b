/*
 * Contract for the advanced grid. It exposes filters, display columns and display settings as
 * bindable or replaceable state. It raises events when the selection, the data or the column
 * template changes. It offers asynchronous methods to reprocess data, apply a column list, and set
 * or reset display settings.
 */
using Sandwich.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System;

namespace Sandwich.CustomControls.AdvancedDataGridView
{
    public interface IswDataGridView
    {
        // properties
        string Name { get; }
        GridDisplaySettings DisplaySettings { get; }
        BindingList<FilterBy> Filters { get; }
        BindingList<DisplayColumn> DisplayColumns { get; }
        bool UpdateGridOnBindingListChange { get; set; }
        bool UseMinimalContextMenu { get; set; }
        bool AllowUserSelection { get; set; }
        bool AllowUserToResizeColumns { get; set; }
        bool CollapseGroupsOnCreation  { get; set; } 

        // events
        event EventHandler SelectionChanged;
        event EventHandler<swDataGridEventArgs> DataGridChanged;
        event EventHandler ColumnTemplateChanged;

        // methods
        Task ProcessUpdate(bool updateDisplayList = true, bool updateDisplayColumns = true, bool updateMemoryTable = true);
        Task UpdateDisplayColumnsFrom(List<DisplayColumn> displayColumnsWorkingList);
        void AutoSizeAllColumns();
        void ShowColumnPicker();
        void CopyAllToClipBoard();
        Task SetDisplaySettings(GridDisplaySettings displaySettings);
        Task ResetDisplaySettings();
        /// <summary>
        /// PointToClient and GetCellDisplayRectangle match the signatures of the WinForms Control
        /// and DataGridView methods, so a class derived from DataGridView meets them with its
        /// inherited members.
        /// </summary>
        Point PointToClient(Point p);
        Rectangle GetCellDisplayRectangle(int columnIndex, int rowIndex, bool cutOverflow);
    }
}
