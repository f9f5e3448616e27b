/*
 * Hosts a watch-list grid inside a themed table container whose header holds an add-item button
 * and a hidden alerts button, and exposes that grid through IswTableUserControl. The constructor
 * builds the designer layout, applies the container theme and layout, sets the back colour and
 * subscribes to the static theme-changed event, which Dispose removes again. On Load the grid
 * takes its column setup from the "Default" template in AdvancedGridViewTemplate.Json.
 * SetAsMinimalView instead forces a compact five-column layout whose text formatters and
 * cell-style delegates are the methods below. GetDataGridViewSettings and SetDataGridViewSettings
 * save and restore columns and display settings, keyed by the control's Name.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using MITEVEX.Engine.Models.Public;
using MITEVEX.Utilities;


namespace Sandwich.PortfolioManager.Forms
{
    public partial class ucWatchList : UserControl, IswTableUserControl
    {
        /// <summary>
        /// Hidden from the property grid and from designer serialization, so no fixed colour is
        /// written into the designer file; SetColors supplies the value from the theme at run time.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor { get => base.BackColor; set => base.BackColor = value; }
        
        /// <summary>
        /// Only the header strip is shown or hidden; the table itself stays visible either way.
        /// </summary>
        public bool ShowTableHeader
        {
            get => swTableHeader1.Visible;
            set => swTableHeader1.Visible = value;
        }

        

        /// <summary>
        /// Returns the watch-list grid itself; SetAsMinimalView reaches the grid and its columns
        /// through this property.
        /// </summary>
        public IswTable Table
        {
            get => swWatchListTable1;
        }

        public Control Control 
        { 
            get => this;
        }

        /// <summary>
        /// Walks the control tree depth-first and never descends into the table. Every other
        /// control is hidden except the container, which must stay visible because it holds the
        /// table. With this layout the header, its contents panel and both buttons end up hidden.
        /// </summary>
        private void HideAllButTable(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control != swWatchListTable1)
                {
                    HideAllButTable(control.Controls);

                    if(control != this.swTableComponentContainer1)
                    {
                        control.Visible = false;
                    }
                }
            }
        }

        public ucWatchList()
        {
            // Must run first because it creates the container that the next two calls theme and
            // lay out.
            InitializeComponent();

            this.swTableComponentContainer1.SetAtsTheme();
            this.swTableComponentContainer1.DoLayout();

            SetColors();
            // ThemeColors.ThemeChanged is static, so it holds a reference to this control until
            // Dispose unsubscribes.
            ThemeColors.ThemeChanged += this.ThemeColors_ThemeChanged;
        }

        private void SetColors()
        {
            this.BackColor = ThemeColors.DGV_BackColor;
        }

        /// <summary>
        /// Exceptions are logged rather than thrown back into the event, so they cannot stop later
        /// handlers of the multicast event from running.
        /// </summary>
        private void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        public void SetAsMinimalView()
        {
            this.Table.DataGrid.AllowUserSelection = false;
            this.Table.DataGrid.UseMinimalContextMenu = true;

            this.Table.DataGrid.DisplaySettings.ColumnHeaderHeight = 20;
            this.Table.DataGrid.DisplaySettings.RowHeight = 24;
            // Change notifications are switched off while many column properties are edited, and
            // switched back on at the end of the method.
            this.Table.DisplayColumns.RaiseListChangedEvents = false;

            // Positions 0 to 4 go to the five shown columns. Every other column is hidden and
            // numbered from 5 upward in enumeration order, so the third unmatched column gets
            // index 7.
            int columnIndex = 5;
            foreach (DisplayColumn column in this.Table.DisplayColumns)
            {
                // Columns are identified by comparing their bound PropertyInfo with the
                // DisplayWatchListItem property, not by header text.
                if (column.DataBoundProperty == typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.ExchangeName)))
                {
                    column.AllowUserToChangeVisibility = false;
                    column.IsVisible = true;
                    column.HideColumnHeader = true;
                    column.ColumnHeader = "a";
                    column.ColumnWidth = 24;
                    // The exchange column keeps a narrow cell but FormatAllAsBlank supplies its
                    // text, and its header is hidden.
                    column.FormatCellValueText = CustomDataGridViewCommon.FormatAllAsBlank;
                    column.ColumnIndex = 0;
                    column.AllowUserToChangeVisibility = false;

                }
                else if (column.DataBoundProperty == typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.DisplayInstrumnet)))
                {
                    column.AllowUserToChangeVisibility = false;
                    column.IsVisible = true;
                    column.ColumnHeader = "Symbol ";
                    column.ColumnWidth = 100;
                    column.ColumnIndex = 1;
                    column.AllowUserToChangeVisibility = false;
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                }
                else if (column.DataBoundProperty == typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.LastPrice)))
                {
                    column.IsVisible = true;
                    column.ColumnHeader = "Last Px";
                    column.ColumnFormatting_SelectedFormat = ColumnFormatting.RemoveTrailingZeros;
                    column.ColumnIndex = 2;
                    column.ColumnWidth = 65;
                    // Colour comes from FormatLastPrice, which compares with the previous price;
                    // the text comes from FormatLastPriceText, which rounds to the instrument's
                    // price step.
                    column.ConditionalCellStyle = this.FormatLastPrice;
                    column.FormatCellValueText = this.FormatLastPriceText;
                    column.Suffixes.Clear();
                    column.AllowUserToChangeVisibility = false;
                }
                else if (column.DataBoundProperty == typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Change24Hr)))
                {
                    column.IsVisible = true;
                    column.ColumnHeader = "24H";
                    // The standard "P2" format multiplies by 100 and shows two decimals, so 0.0123
                    // appears as 1.23 % in the current culture.
                    column.DefaultFormat = "P2";
                    column.ColumnFormatting_SelectedFormat = ColumnFormatting.None;
                    column.ColumnIndex = 3;
                    column.ColumnWidth = 65;
                    column.ConditionalCellStyle = this.FormatChange24Hr;
                    column.Suffixes.Clear();
                    column.AllowUserToChangeVisibility = false;
                }
                else if (column.DataBoundProperty == typeof(DisplayWatchListItem).GetProperty(nameof(DisplayWatchListItem.Volume24HrUserCurrency)))
                {
                    column.IsVisible = true;
                    column.ColumnHeader = "Vol.";
                    column.ColumnIndex = 4;
                    column.ColumnWidth = 60;
                    column.ConditionalCellStyle = this.FormatAsSmall;
                    column.FormatCellValueText = FormatVol24Hr;
                    column.Suffixes.Clear();
                    column.AllowUserToChangeVisibility = false; 
                }
                else
                {
                    column.IsVisible = false;
                    column.ColumnIndex = columnIndex;
                    column.AllowUserToChangeVisibility = false;
                    columnIndex++;
                }
            }

            this.Table.DisplayColumns.RaiseListChangedEvents = true; 
        }

        /// <summary>
        /// Only a decimal display value is shortened with NumberUtils.AbbreviateNumber. A null row,
        /// or a display value of any other type, is returned unchanged.
        /// </summary>
        public object? FormatVol24Hr(
                    object? dataRow,
                    object? value,
                    object? displayValue,
                    object? formatCellValueSelectedOption)
        {
            if (dataRow == null)
            {
                return displayValue;
            }

            decimal volume;

            if (displayValue is decimal theValue)
            {
                volume = theValue;
            }
            else
            {
                return displayValue;
            }

            return MITEVEX.Core.Utilities.NumberUtils.AbbreviateNumber(volume);
        }

        /// <summary>
        /// Rounding needs both a watch-list row and a decimal display value; when either is missing
        /// the display value is returned unchanged.
        /// </summary>
        public object? FormatLastPriceText(
                    object? dataRow,
                    object? value, 
                    object? displayValue, 
                    object? formatCellValueSelectedOption)
        {
            if (dataRow == null)
            {
                return displayValue;
            }

            // The rounding needs the row's instrument, so a row that is not a
            // DisplayWatchListItem row is shown as it came in.
            if (dataRow is not DisplayRow<DisplayWatchListItem> { Row: DisplayWatchListItem theInstrument })
            {
                return displayValue;
            }

            decimal lastPx;

            if (displayValue is decimal theValue)
            {
                lastPx = theValue;
            }
            else
            {
                return displayValue;
            }


            // Rounding uses the instrument's price step and rounds away from zero, so the number
            // of decimals follows the instrument rather than the column's own format.
            return InstrumentHelper.RoundPriceStepSizeAwayFromZero(theInstrument.DisplayInstrumnet, lastPx);
        }

        /// <summary>
        /// Returns a new style copied from the incoming one, so the grid's shared style object is
        /// left unchanged. The font becomes 8.25 pt Segoe UI Semibold but keeps the original style
        /// flags such as bold or italic. Any exception is logged and the original style is
        /// returned.
        /// </summary>
        private DataGridViewCellStyle FormatAsSmall(object rowValue, object? cellValue, DataGridViewCellStyle? cellStyle)
        {
            try
            {
                if (rowValue == null) { return cellStyle; }

                var newStyle = new DataGridViewCellStyle(cellStyle);

                newStyle.Font = new Font("Segoe UI Semibold", 8.25F, cellStyle.Font.Style);

                return newStyle;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(FormatAsSmall));
                return cellStyle;
            }
        }

        /// <summary>
        /// The row value is tested directly as DisplayWatchListItem. A negative change gets the
        /// negative colour and a positive change the positive colour. A change of exactly zero only
        /// gets the smaller font from FormatAsSmall.
        /// </summary>
        private DataGridViewCellStyle FormatChange24Hr(object rowValue, object? cellValue, DataGridViewCellStyle? cellStyle)
        {
            try
            {
                if (rowValue is not DisplayWatchListItem valuationParameter)
                {
                    return cellStyle;
                }

                var newStyle = this.FormatAsSmall(rowValue, cellValue, cellStyle);

                if (valuationParameter.Change24Hr < 0)
                {
                    newStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                    newStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityNegative;
                }
                else if (valuationParameter.Change24Hr > 0)
                {
                    newStyle.ForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                    newStyle.SelectionForeColor = ThemeColors.DGV_ForeColorQuantityPositive;
                }

                return newStyle;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(FormatChange24Hr));
                return cellStyle;
            }
        }

        /// <summary>
        /// Both LastPrice and PreviousLastPrice must have values, or only the smaller font is
        /// applied. An unchanged price counts as positive: 100 against 100 is shown in the positive
        /// colour, and 99.5 against 100 in the negative colour.
        /// </summary>
        private DataGridViewCellStyle FormatLastPrice(object rowValue, object? cellValue, DataGridViewCellStyle? cellStyle)
        {
            if (rowValue is not DisplayWatchListItem valuationParameter) { return cellStyle; }

            var newStyle = this.FormatAsSmall(rowValue, cellValue, cellStyle);

            if (!valuationParameter.LastPrice.HasValue)
            {
                return newStyle;
            }
            if (!valuationParameter.PreviousLastPrice.HasValue)
            {
                return newStyle;
            }

            if (valuationParameter.LastPrice.Value >= valuationParameter.PreviousLastPrice.Value)
            {
                newStyle.ForeColor = Theming.ThemeColors.DGV_ForeColorQuantityPositive;
                newStyle.SelectionForeColor = Theming.ThemeColors.DGV_ForeColorQuantityPositive;
            }
            else
            {
                newStyle.ForeColor = Theming.ThemeColors.DGV_ForeColorQuantityNegative;
                newStyle.SelectionForeColor = Theming.ThemeColors.DGV_ForeColorQuantityNegative;
            }

            return newStyle;
        }

        /// <summary>
        /// The control's Name becomes the key that SetDataGridViewSettings checks later; the
        /// columns are taken as a new list built from the current display columns.
        /// </summary>
        public DataGridViewSettings GetDataGridViewSettings()
        {
            return new()
            {
                DataGridName = this.Name,
                DisplayColumns = this.swWatchListTable1.DisplayColumns.ToList() ,
                DisplaySettings = this.swWatchListTable1.DataGrid.DisplaySettings
            };
        }

        /// <summary>
        /// Settings saved under another DataGridName are ignored. When the name matches, columns
        /// are always applied first, and display settings follow only when skipDisplaySettings is
        /// false.
        /// </summary>
        public async Task SetDataGridViewSettings(DataGridViewSettings dataGridViewSetting, bool skipDisplaySettings)
        {
            if (dataGridViewSetting.DataGridName == this.Name)
            {
                await this.swWatchListTable1.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                
                if (!skipDisplaySettings)
                {
                    await this.swWatchListTable1.DataGrid.SetDisplaySettings(dataGridViewSetting.DisplaySettings);
                }
            }
        }

        /// <summary>
        /// This is an async void event handler, so every exception is caught and logged here; an
        /// exception escaping it would be rethrown on the UI thread.
        /// </summary>
        private async void ucWatchList_Load(object sender, EventArgs e)
        {
            try
            {
                var templates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);

                // The lookup uses the inner DataGrid's Name, not this control's Name. Exactly one
                // "Default" entry must match, so zero or duplicate matches leave the columns as
                // designed.
                if (templates == null || templates.Count(x => x.DataGridName == this.swWatchListTable1.DataGrid.Name && x.TemplateName == "Default") != 1) { return; }

                var template = templates.Single(x => x.DataGridName == this.swWatchListTable1.DataGrid.Name && x.TemplateName == "Default");

                await this.swWatchListTable1.DataGrid.UpdateDisplayColumnsFrom(template.DisplayColumns);

            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ucWatchList_Load));
            }
        }

        /// <summary>
        /// The theme subscription is removed whether or not disposing is true, so the static event
        /// no longer holds this control once it is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            ThemeColors.ThemeChanged -= this.ThemeColors_ThemeChanged;

            base.Dispose(disposing);
        }

        private void btnAlerts_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The dialog is shown modally and disposed by the using declaration once ShowDialog
        /// returns. Any error while creating or showing it is logged.
        /// </summary>
        private void btnAddItem_Click(object sender, EventArgs e)
        {
            try
            {
                using var frm = new HelperForms.frmAddWatchlistItem();

                frm.ShowDialog();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnAddItem_Click));
            }
        }
    }
}
