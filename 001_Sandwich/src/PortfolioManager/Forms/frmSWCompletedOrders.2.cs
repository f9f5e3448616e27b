/*
 * Shows completed orders that have not been cleared in a docked grid, with buttons to clear
 * selected or all of them and a checkbox that switches the table's order-source filter. The
 * constructor builds the controls, subscribes to the static theme event and adds two hidden grid
 * filters. The grid's columns, display settings and filters are saved through
 * ApplicationLayoutManager on close and on theme change, and restored on Load. The _loaded and
 * _themeChangedBeforeLoad flags decide whether GetFormLayout captures the live grid or returns the
 * stored layout unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;
using Sandwich.Theming;
using System.Linq;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using System.Threading.Tasks;
using Sandwich.Forms;
using MITEVEX.Engine.Logging;
using System.Collections.Generic;
using Newtonsoft.Json;
using UI_Prototypes.QuickFilters.Filters;

namespace Sandwich.PortfolioManager.Forms
{
    public class frmSWCompletedOrders : DockContent, IIconProvider, IFormLayout
    {
        /// <summary>
        /// Set to true at the start of Load. Until then, with _themeChangedBeforeLoad also false,
        /// GetFormLayout returns the stored layout, so a save made before Load writes back what was
        /// already stored instead of the grid's designer state.
        /// </summary>
        bool _loaded;
        /// <summary>
        /// When true, GetFormLayout captures live state even before Load. It also makes the next
        /// matching SetFormLayout skip applying the saved display settings, and that call then
        /// resets the flag to false.
        /// </summary>
        bool _themeChangedBeforeLoad;

        public frmSWCompletedOrders()
        {
            InitializeComponent();

            // ThemeChanged is a static event, so it holds a reference to this form until Dispose
            // unsubscribes.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            swTableComponentContainer1.SetAtsTheme();

            // Must run after InitializeComponent, because it reads the table's DisplayColumns and
            // sets the checkbox.
            AddFilters();
        }

        /// <summary>
        /// Persists the current layout whenever the theme changes. Before Load this saves the
        /// stored layout back unchanged, because of the guard in GetFormLayout.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                FormLayout formLayout = GetFormLayout();

                ApplicationLayoutManager.Instance.SaveFormLayout(formLayout);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(ThemeColors_ThemeChanged));
            }
        }

        public Icon GetTabIcon()
        {
            return Utils.IconFromImage(Properties.Resources.RecentOrders_Green);
        }

        private async void frmSWOrders_Load(object sender, EventArgs e)
        {
            try
            {
                // Set before the awaited restore, so any save during or after it captures the live
                // grid.
                _loaded = true;

                swTableComponentContainer1.DoLayout();

                // The saved layout is looked up by the form's Name, "frmSWCompletedOrders".
                await SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(this.Name));
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(frmSWOrders_Load));
            }
        }

        /// <summary>
        /// Adds two hidden equality filters, so the grid shows only rows with IsCompleted true and
        /// IsCleared false. SingleOrDefault gives a null column when no display column is bound to
        /// the property, and throws when several are. The checkbox is then aligned with
        /// OrderSourceFilter: NoFilter means checked. If this changes Checked, the CheckedChanged
        /// handler wired in InitializeComponent runs.
        /// </summary>
        private void AddFilters()
        {
            FilterBy orderSourceFilter = new FilterBy()
            {
                FilterByColumn = swCompletedOrdersMainCompletedOrdersTable.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.IsCompleted))),
                FilterOperator = FilterOperator.Equals,
                Value = true,
                HiddenFilter = true
            };

            swCompletedOrdersMainCompletedOrdersTable.DataGrid.Filters.Add(orderSourceFilter);

            FilterBy clearFilter = new FilterBy()
            {
                FilterByColumn = swCompletedOrdersMainCompletedOrdersTable.DataGrid.DisplayColumns.SingleOrDefault(x => x.DataBoundProperty == typeof(DisplayOrder).GetProperty(nameof(DisplayOrder.IsCleared))),
                FilterOperator = FilterOperator.Equals,
                Value = false,
                HiddenFilter = true
            };

            swCompletedOrdersMainCompletedOrdersTable.DataGrid.Filters.Add(clearFilter);

            if (swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator == FilterOperator.NoFilter)
            {
                swCBShowAlgoOrders.Checked = true;
            }
            else
            {
                swCBShowAlgoOrders.Checked = false;
            }
        }

        private void frmSWOrders_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                FormLayout layout = GetFormLayout();
                ApplicationLayoutManager.Instance.SaveFormLayout(layout);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(frmSWOrders_FormClosing));
            }
        }

        public void SaveFormLayoutConfig()
        {
        }

        /// <summary>
        /// Builds one DataGridViewSettings entry, named after the table, holding its columns,
        /// display settings and filters. The filter collection comes from the side panel, plus the
        /// table's OrderSourceFilter under the key "OrderSourceFilter".
        /// </summary>
        public FormLayout GetFormLayout()
        {
            if (!_loaded && !_themeChangedBeforeLoad)
            {
                return ApplicationLayoutManager.Instance.GetFormLayout(this.Name);
            }

            FormLayout formLayout = new FormLayout();
            formLayout.FormName = this.Name;
            formLayout.FormLayoutConfigs = new List<FormLayoutConfig>();

            var filters = this.swFilterCollectionPanel1.GetFilters();

            filters.Add(nameof(swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter), this.swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter);

            formLayout.FormLayoutConfigs.Add(new DataGridViewSettings()
            {
                DataGridName = this.swCompletedOrdersMainCompletedOrdersTable.Name,
                DisplayColumns = this.swCompletedOrdersMainCompletedOrdersTable.DisplayColumns.ToList(),
                DisplaySettings = this.swCompletedOrdersMainCompletedOrdersTable.DataGrid.DisplaySettings,
                Filters = filters
            });

            return formLayout;
        }

        /// <summary>
        /// Only a DataGridViewSettings entry whose DataGridName equals the table's Name is applied.
        /// The order is columns, then display settings, then side-panel filters, then the
        /// order-source operator and the checkbox. Any exception is logged and not rethrown, so
        /// Load always completes.
        /// </summary>
        public async Task SetFormLayout(FormLayout layout)
        {
            try
            {
                bool loaded = false;

                foreach (FormLayoutConfig formLayoutConfig in layout.FormLayoutConfigs)
                {
                    if (formLayoutConfig.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                    {
                        var dataGridViewSettings = formLayoutConfig as DataGridViewSettings;

                        if (dataGridViewSettings != null)
                        {
                            if (dataGridViewSettings.DataGridName == swCompletedOrdersMainCompletedOrdersTable.Name)
                            {
                                await swCompletedOrdersMainCompletedOrdersTable.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSettings.DisplayColumns);

                                loaded = true;

                                if (!_themeChangedBeforeLoad)
                                {
                                    await swCompletedOrdersMainCompletedOrdersTable.DataGrid.SetDisplaySettings(dataGridViewSettings.DisplaySettings);
                                }

                                // Cleared after the first matching entry, so later restores apply
                                // display settings normally.
                                _themeChangedBeforeLoad = false;

                                if (dataGridViewSettings.Filters != null)
                                {
                                    swFilterCollectionPanel1.SetFilters(dataGridViewSettings.Filters);

                                    // Only the saved FilterOperator is copied onto the existing
                                    // OrderSourceFilter object; the saved filter instance itself
                                    // is not attached.
                                    if (dataGridViewSettings.Filters.Any(x => x.Key == nameof(this.swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter)))
                                    {
                                        swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator = dataGridViewSettings.Filters.Single(x => x.Key == nameof(this.swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter)).Value.FilterOperator;

                                        if (this.swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator == FilterOperator.NoFilter)
                                        {
                                            swCBShowAlgoOrders.Checked = true;
                                        }
                                        else
                                        {
                                            swCBShowAlgoOrders.Checked = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Fallback when no saved entry matched. The built-in template JSON is parsed, and
                // columns come from the template named "Default" whose DataGridName equals the
                // grid's DataGrid.Name. This happens only when exactly one such template exists;
                // zero or duplicates leave the designer columns in place.
                if (!loaded)
                {
                    List<AdvancedGridViewTemplate> oTemplates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);

                    if (oTemplates != null)
                    {
                        if (oTemplates.Count(x => x.DataGridName == swCompletedOrdersMainCompletedOrdersTable.DataGrid.Name && x.TemplateName == "Default") == 1)
                        {
                            var template = oTemplates.Single(x => x.DataGridName == swCompletedOrdersMainCompletedOrdersTable.DataGrid.Name && x.TemplateName == "Default");

                            await swCompletedOrdersMainCompletedOrdersTable.DataGrid.UpdateDisplayColumnsFrom(template.DisplayColumns);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(SetFormLayout));
            }
        }

        /// <summary>
        /// This is an async void handler, so the try/catch here is the only place its exceptions
        /// are handled.
        /// </summary>
        private async void btnClearSelected_Click(object sender, EventArgs e)
        {
            try
            {
                await swCompletedOrdersMainCompletedOrdersTable.ClearCompletedOrders(ClearCompletedOrderType.Selected);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnClearSelected_Click));
            }
        }

        private async void btnClearAll_Click(object sender, EventArgs e)
        {
            try
            {
                await swCompletedOrdersMainCompletedOrdersTable.ClearCompletedOrders(ClearCompletedOrderType.All);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(btnClearAll_Click));
            }
        }

        /// <summary>
        /// Checked sets the operator to NoFilter, so rows of every source are shown. Unchecked sets
        /// it to NotEquals. The operator is assigned only when it differs.
        /// </summary>
        private async void swCBShowAlgoOrders_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if(swCBShowAlgoOrders.Checked)
                {
                    if(swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator != FilterOperator.NoFilter)
                    {
                        swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator = FilterOperator.NoFilter;                        
                    }
                }
                else
                {
                    if (swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator != FilterOperator.NotEquals)
                    {
                        swCompletedOrdersMainCompletedOrdersTable.OrderSourceFilter.FilterOperator = FilterOperator.NotEquals;
                    }
                }
                // The grid is reprocessed on every toggle, even when the operator was already the
                // target value.
                await swCompletedOrdersMainCompletedOrdersTable.DataGrid.ProcessUpdate(true, false, true);
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex, nameof(swCBShowAlgoOrders_CheckedChanged));
            }
        }

        /// <summary>
        /// Removing the static ThemeChanged handler is what lets the form be collected after
        /// disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree. The table, header, controller and filter panel go into
        /// swTableComponentContainer1, which fills the form. The header holds the checkbox and the
        /// two buttons, docked left. The filter panel stacks Accounts, Base Currency and Side
        /// panels docked top, with splitters between them. Last-added controls dock first, so
        /// Accounts sits at y=0 (height 100), splitter1 at 100, Base Currency at 103 (height 142),
        /// splitter2 at 245 and Side at 248. Click and CheckedChanged handlers are wired here, so
        /// they exist before AddFilters runs.
        /// </summary>
        private void InitializeComponent()
        {
            TableProperties tableProperties1 = new TableProperties();
            this.swTableController1 = new swTableController();
            this.swCompletedOrdersMainCompletedOrdersTable = new swOrdersTable();
            this.swTableHeader1 = new swTableHeader();
            this.btnClearAll = new swButton();
            this.btnClearSelected = new swButton();
            this.swCBShowAlgoOrders = new swCheckBox();
            this.swTableComponentContainer1 = new swTableComponentContainer();
            this.swFilterCollectionPanel1 = new swFilterCollectionPanel();
            this.swSidePanel = new swCollapsablePanel();
            this.swFilterSide1 = new swFilterSide();
            this.splitter2 = new Splitter();
            this.swCollapsablePanel4 = new swCollapsablePanel();
            this.swFilterCoin1 = new swFilterCoin();
            this.splitter1 = new Splitter();
            this.swCollapsablePanel1 = new swCollapsablePanel();
            this.swFilterAccount1 = new swFilterAccount();
            this.swTableHeader1.ContentsPanel.SuspendLayout();
            this.swTableHeader1.SuspendLayout();
            this.swTableComponentContainer1.SuspendLayout();
            this.swFilterCollectionPanel1.ContentsPanel.SuspendLayout();
            this.swFilterCollectionPanel1.SuspendLayout();
            this.swSidePanel.ContentsPanel.SuspendLayout();
            this.swSidePanel.SuspendLayout();
            this.swCollapsablePanel4.ContentsPanel.SuspendLayout();
            this.swCollapsablePanel4.SuspendLayout();
            this.swCollapsablePanel1.ContentsPanel.SuspendLayout();
            this.swCollapsablePanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // swTableController1
            // 
            this.swTableController1.ContentsPanel.Dock = DockStyle.Fill;
            this.swTableController1.ContentsPanel.Enabled = true;
            this.swTableController1.ContentsPanel.Location = new Point(0, 45);
            this.swTableController1.ContentsPanel.Name = "ContentsPanel";
            this.swTableController1.ContentsPanel.Size = new Size(40, 329);
            this.swTableController1.ContentsPanel.TabIndex = 2;
            this.swTableController1.Location = new Point(12, 22);
            this.swTableController1.Name = "swTableController1";
            this.swTableController1.Size = new Size(183, 374);
            this.swTableController1.TabIndex = 0;
            // 
            // swCompletedOrdersMainCompletedOrdersTable
            // 
            this.swCompletedOrdersMainCompletedOrdersTable.ColumnHeaderHeight = -1;
            this.swCompletedOrdersMainCompletedOrdersTable.Location = new Point(220, 119);
            this.swCompletedOrdersMainCompletedOrdersTable.Name = "swCompletedOrdersMainCompletedOrdersTable";
            this.swCompletedOrdersMainCompletedOrdersTable.RowHeight = -1;
            this.swCompletedOrdersMainCompletedOrdersTable.ShowCancelColumn = false;
            this.swCompletedOrdersMainCompletedOrdersTable.ShowCountOnGroupTitles = true;
            this.swCompletedOrdersMainCompletedOrdersTable.ShowGroupLinesHorizontal = true;
            this.swCompletedOrdersMainCompletedOrdersTable.ShowGroupLinesVertical = true;
            this.swCompletedOrdersMainCompletedOrdersTable.Size = new Size(235, 171);
            this.swCompletedOrdersMainCompletedOrdersTable.TabIndex = 1;
            // 
            // swTableHeader1
            // 
            this.swTableHeader1.BackColor = Color.FromArgb(37, 86, 95);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnClearAll);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnClearSelected);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.swCBShowAlgoOrders);
            this.swTableHeader1.ContentsPanel.Dock = DockStyle.Fill;
            this.swTableHeader1.ContentsPanel.Enabled = true;
            this.swTableHeader1.ContentsPanel.Location = new Point(312, 0);
            this.swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            this.swTableHeader1.ContentsPanel.Size = new Size(681, 45);
            this.swTableHeader1.ContentsPanel.TabIndex = 2;
            this.swTableHeader1.GroupBoxBorderColor = Color.Silver;
            this.swTableHeader1.GroupBoxPadding = 5;
            this.swTableHeader1.Location = new Point(220, 22);
            this.swTableHeader1.Name = "swTableHeader1";
            this.swTableHeader1.Size = new Size(993, 45);
            this.swTableHeader1.TabIndex = 2;
            // 
            // btnClearAll
            // 
            this.btnClearAll.BackColor = Color.FromArgb(37, 86, 95);
            this.btnClearAll.Dock = DockStyle.Left;
            this.btnClearAll.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            this.btnClearAll.FlatStyle = FlatStyle.Flat;
            this.btnClearAll.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnClearAll.FontStyle = FontStyle.Regular;
            this.btnClearAll.Image = Properties.Resources.Bin_White;
            this.btnClearAll.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnClearAll.ImageDisabled = null;
            this.btnClearAll.Location = new Point(261, 0);
            this.btnClearAll.Margin = new Padding(4, 3, 4, 3);
            this.btnClearAll.Name = "btnClearAll";
            this.btnClearAll.Padding = new Padding(10, 0, 0, 0);
            this.btnClearAll.ShowBorder = false;
            this.btnClearAll.Size = new Size(90, 45);
            this.btnClearAll.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnClearAll.TabIndex = 15;
            this.btnClearAll.Text = "Clear All";
            this.btnClearAll.TextAlign = ContentAlignment.MiddleLeft;
            this.btnClearAll.UseVisualStyleBackColor = false;
            this.btnClearAll.Click += new EventHandler(this.btnClearAll_Click);
            // 
            // btnClearSelected
            // 
            this.btnClearSelected.BackColor = Color.FromArgb(37, 86, 95);
            this.btnClearSelected.Dock = DockStyle.Left;
            this.btnClearSelected.FlatAppearance.BorderColor = Color.FromArgb(37, 86, 95);
            this.btnClearSelected.FlatStyle = FlatStyle.Flat;
            this.btnClearSelected.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.btnClearSelected.FontStyle = FontStyle.Regular;
            this.btnClearSelected.Image = Properties.Resources.Bin_White;
            this.btnClearSelected.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnClearSelected.ImageDisabled = null;
            this.btnClearSelected.Location = new Point(144, 0);
            this.btnClearSelected.Margin = new Padding(4, 3, 4, 3);
            this.btnClearSelected.Name = "btnClearSelected";
            this.btnClearSelected.Padding = new Padding(10, 0, 0, 0);
            this.btnClearSelected.ShowBorder = false;
            this.btnClearSelected.Size = new Size(117, 45);
            this.btnClearSelected.Style = ThemeStyleOption.StyleOptionTwo;
            this.btnClearSelected.TabIndex = 14;
            this.btnClearSelected.Text = "Clear Selected";
            this.btnClearSelected.TextAlign = ContentAlignment.MiddleLeft;
            this.btnClearSelected.UseVisualStyleBackColor = false;
            this.btnClearSelected.Click += new EventHandler(this.btnClearSelected_Click);
            // 
            // swCBShowAlgoOrders
            // 
            this.swCBShowAlgoOrders.Appearance = Appearance.Button;
            this.swCBShowAlgoOrders.BoldFontOnCheck = false;
            this.swCBShowAlgoOrders.CheckBoxText = "Show Algo Orders";
            this.swCBShowAlgoOrders.CheckStyle = swCheckBox.Style.Tick;
            this.swCBShowAlgoOrders.Dock = DockStyle.Left;
            this.swCBShowAlgoOrders.FlatAppearance.BorderSize = 0;
            this.swCBShowAlgoOrders.FlatAppearance.CheckedBackColor = Color.FromArgb(37, 86, 95);
            this.swCBShowAlgoOrders.FlatAppearance.MouseDownBackColor = Color.FromArgb(37, 86, 95);
            this.swCBShowAlgoOrders.FlatStyle = FlatStyle.Flat;
            this.swCBShowAlgoOrders.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point);
            this.swCBShowAlgoOrders.HalfChecked = false;
            this.swCBShowAlgoOrders.LightColorFont = true;
            this.swCBShowAlgoOrders.Location = new Point(0, 0);
            this.swCBShowAlgoOrders.Margin = new Padding(4, 3, 4, 3);
            this.swCBShowAlgoOrders.Name = "swCBShowAlgoOrders";
            this.swCBShowAlgoOrders.Padding = new Padding(10, 0, 0, 0);
            this.swCBShowAlgoOrders.Size = new Size(144, 45);
            this.swCBShowAlgoOrders.TabIndex = 19;
            this.swCBShowAlgoOrders.TextAlign = ContentAlignment.MiddleCenter;
            this.swCBShowAlgoOrders.UseVisualStyleBackColor = false;
            this.swCBShowAlgoOrders.CheckedChanged += new EventHandler(this.swCBShowAlgoOrders_CheckedChanged);
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = Color.LightGray;
            tableProperties1.ActionItemFont = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
            tableProperties1.ActionItemForeColor = Color.FromArgb(37, 86, 95);
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = Color.FromArgb(230, 230, 230);
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = Color.FromArgb(37, 86, 95);
            tableProperties1.HeaderFont = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
            tableProperties1.HeaderForeColor = Color.White;
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = "Toolbox";
            tableProperties1.SplitterBodyColor = Color.LightGray;
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = Color.FromArgb(30, 71, 79);
            tableProperties1.SplitterMinSize = 250;
            this.swTableComponentContainer1.Ats = tableProperties1;
            this.swTableComponentContainer1.Controls.Add(this.swFilterCollectionPanel1);
            this.swTableComponentContainer1.Controls.Add(this.swTableHeader1);
            this.swTableComponentContainer1.Controls.Add(this.swCompletedOrdersMainCompletedOrdersTable);
            this.swTableComponentContainer1.Controls.Add(this.swTableController1);
            this.swTableComponentContainer1.Dock = DockStyle.Fill;
            this.swTableComponentContainer1.Location = new Point(0, 0);
            this.swTableComponentContainer1.Name = "swTableComponentContainer1";
            this.swTableComponentContainer1.Size = new Size(1202, 571);
            this.swTableComponentContainer1.TabIndex = 3;
            // 
            // swFilterCollectionPanel1
            // 
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swSidePanel);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.splitter2);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swCollapsablePanel4);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.splitter1);
            this.swFilterCollectionPanel1.ContentsPanel.Controls.Add(this.swCollapsablePanel1);
            this.swFilterCollectionPanel1.ContentsPanel.Dock = DockStyle.Fill;
            this.swFilterCollectionPanel1.ContentsPanel.Enabled = true;
            this.swFilterCollectionPanel1.ContentsPanel.Location = new Point(0, 26);
            this.swFilterCollectionPanel1.ContentsPanel.Name = "ContentsPanel";
            this.swFilterCollectionPanel1.ContentsPanel.Size = new Size(241, 385);
            this.swFilterCollectionPanel1.ContentsPanel.TabIndex = 1;
            this.swFilterCollectionPanel1.HeaderHeight = 26;
            this.swFilterCollectionPanel1.Location = new Point(557, 119);
            this.swFilterCollectionPanel1.Name = "swFilterCollectionPanel1";
            this.swFilterCollectionPanel1.Size = new Size(241, 411);
            this.swFilterCollectionPanel1.TabIndex = 20;
            // 
            // swSidePanel
            // 
            this.swSidePanel.ContentsPanel.Controls.Add(this.swFilterSide1);
            this.swSidePanel.ContentsPanel.Dock = DockStyle.Fill;
            this.swSidePanel.ContentsPanel.Enabled = true;
            this.swSidePanel.ContentsPanel.ForeColor = SystemColors.ControlText;
            this.swSidePanel.ContentsPanel.Location = new Point(0, 26);
            this.swSidePanel.ContentsPanel.Margin = new Padding(4, 3, 4, 3);
            this.swSidePanel.ContentsPanel.Name = "ContentsPanel";
            this.swSidePanel.ContentsPanel.Size = new Size(241, 51);
            this.swSidePanel.ContentsPanel.TabIndex = 2;
            this.swSidePanel.Dock = DockStyle.Top;
            this.swSidePanel.IsCollapsed = true;
            this.swSidePanel.Location = new Point(0, 248);
            this.swSidePanel.Margin = new Padding(4, 3, 4, 3);
            this.swSidePanel.Name = "swSidePanel";
            this.swSidePanel.Padding = new Padding(0, 1, 0, 0);
            this.swSidePanel.Size = new Size(241, 77);
            this.swSidePanel.Splitter = null;
            this.swSidePanel.T_HeaderClearButtonFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.swSidePanel.T_HeaderExpandCollapseFont = new Font("Segoe UI Symbol", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.swSidePanel.T_HeaderTitleFont = new Font("Segoe UI Semibold", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.swSidePanel.TabIndex = 7;
            this.swSidePanel.Title = "Side";
            // 
            // swFilterSide1
            // 
            this.swFilterSide1.Dock = DockStyle.Fill;
            this.swFilterSide1.Location = new Point(0, 0);
            this.swFilterSide1.Margin = new Padding(4, 3, 4, 3);
            this.swFilterSide1.Name = "swFilterSide1";
            this.swFilterSide1.Padding = new Padding(10, 0, 0, 0);
            this.swFilterSide1.QuantityExchangePropName = "QuantityExchange";
            this.swFilterSide1.Size = new Size(241, 51);
            this.swFilterSide1.TabIndex = 0;
            // 
            // splitter2
            // 
            this.splitter2.Dock = DockStyle.Top;
            this.splitter2.Location = new Point(0, 245);
            this.splitter2.Name = "splitter2";
            this.splitter2.Padding = new Padding(10, 0, 10, 0);
            this.splitter2.Size = new Size(241, 3);
            this.splitter2.TabIndex = 5;
            this.splitter2.TabStop = false;
            // 
            // swCollapsablePanel4
            // 
            this.swCollapsablePanel4.ContentsPanel.Controls.Add(this.swFilterCoin1);
            this.swCollapsablePanel4.ContentsPanel.Dock = DockStyle.Fill;
            this.swCollapsablePanel4.ContentsPanel.Enabled = true;
            this.swCollapsablePanel4.ContentsPanel.ForeColor = SystemColors.ControlText;
            this.swCollapsablePanel4.ContentsPanel.Location = new Point(0, 26);
            this.swCollapsablePanel4.ContentsPanel.Name = "ContentsPanel";
            this.swCollapsablePanel4.ContentsPanel.Size = new Size(241, 116);
            this.swCollapsablePanel4.ContentsPanel.TabIndex = 2;
            this.swCollapsablePanel4.Dock = DockStyle.Top;
            this.swCollapsablePanel4.IsCollapsed = true;
            this.swCollapsablePanel4.Location = new Point(0, 103);
            this.swCollapsablePanel4.Name = "swCollapsablePanel4";
            this.swCollapsablePanel4.Padding = new Padding(0, 1, 0, 0);
            this.swCollapsablePanel4.Size = new Size(241, 142);
            this.swCollapsablePanel4.Splitter = this.splitter2;
            this.swCollapsablePanel4.T_HeaderClearButtonFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.swCollapsablePanel4.T_HeaderExpandCollapseFont = new Font("Segoe UI Symbol", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.swCollapsablePanel4.T_HeaderTitleFont = new Font("Segoe UI Semibold", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.swCollapsablePanel4.TabIndex = 3;
            this.swCollapsablePanel4.Title = "Base Currency";
            // 
            // swFilterCoin1
            // 
            this.swFilterCoin1.CategoryPropertyName = "";
            this.swFilterCoin1.DataPropertyName = "BaseCurrency";
            this.swFilterCoin1.Dock = DockStyle.Fill;
            this.swFilterCoin1.Location = new Point(0, 0);
            this.swFilterCoin1.Name = "swFilterCoin1";
            this.swFilterCoin1.Padding = new Padding(10, 0, 0, 0);
            this.swFilterCoin1.Size = new Size(241, 116);
            this.swFilterCoin1.SortPropertyName = "QuantityExchange";
            this.swFilterCoin1.TabIndex = 0;
            // 
            // splitter1
            // 
            this.splitter1.Dock = DockStyle.Top;
            this.splitter1.Location = new Point(0, 100);
            this.splitter1.Name = "splitter1";
            this.splitter1.Padding = new Padding(10, 0, 10, 0);
            this.splitter1.Size = new Size(241, 3);
            this.splitter1.TabIndex = 4;
            this.splitter1.TabStop = false;
            // 
            // swCollapsablePanel1
            // 
            this.swCollapsablePanel1.ContentsPanel.Controls.Add(this.swFilterAccount1);
            this.swCollapsablePanel1.ContentsPanel.Dock = DockStyle.Fill;
            this.swCollapsablePanel1.ContentsPanel.Enabled = true;
            this.swCollapsablePanel1.ContentsPanel.ForeColor = SystemColors.ControlText;
            this.swCollapsablePanel1.ContentsPanel.Location = new Point(0, 26);
            this.swCollapsablePanel1.ContentsPanel.Name = "ContentsPanel";
            this.swCollapsablePanel1.ContentsPanel.Size = new Size(241, 74);
            this.swCollapsablePanel1.ContentsPanel.TabIndex = 2;
            this.swCollapsablePanel1.Dock = DockStyle.Top;
            this.swCollapsablePanel1.IsCollapsed = true;
            this.swCollapsablePanel1.Location = new Point(0, 0);
            this.swCollapsablePanel1.Name = "swCollapsablePanel1";
            this.swCollapsablePanel1.Padding = new Padding(0, 1, 0, 0);
            this.swCollapsablePanel1.Size = new Size(241, 100);
            this.swCollapsablePanel1.Splitter = this.splitter1;
            this.swCollapsablePanel1.T_HeaderClearButtonFont = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.swCollapsablePanel1.T_HeaderExpandCollapseFont = new Font("Segoe UI Symbol", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.swCollapsablePanel1.T_HeaderTitleFont = new Font("Segoe UI Semibold", 10F, FontStyle.Regular, GraphicsUnit.Point);
            this.swCollapsablePanel1.TabIndex = 0;
            this.swCollapsablePanel1.Title = "Accounts";
            // 
            // swFilterAccount1
            // 
            this.swFilterAccount1.AccountDataPropertyName = "AccountName";
            this.swFilterAccount1.Dock = DockStyle.Fill;
            this.swFilterAccount1.ExchangeDataPropertyName = "ExchangeName";
            this.swFilterAccount1.KeyDataPropertyName = "ApiKeyUniqueId";
            this.swFilterAccount1.Location = new Point(0, 0);
            this.swFilterAccount1.Name = "swFilterAccount1";
            this.swFilterAccount1.Padding = new Padding(10, 0, 0, 0);
            this.swFilterAccount1.Size = new Size(241, 74);
            this.swFilterAccount1.TabIndex = 0;
            // 
            // frmSWCompletedOrders
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1202, 571);
            this.Controls.Add(this.swTableComponentContainer1);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.Name = "frmSWCompletedOrders";
            this.Text = "Completed Orders";
            this.FormClosing += new FormClosingEventHandler(this.frmSWOrders_FormClosing);
            this.Load += new EventHandler(this.frmSWOrders_Load);
            this.swTableHeader1.ContentsPanel.ResumeLayout(false);
            this.swTableHeader1.ResumeLayout(false);
            this.swTableHeader1.PerformLayout();
            this.swTableComponentContainer1.ResumeLayout(false);
            this.swFilterCollectionPanel1.ContentsPanel.ResumeLayout(false);
            this.swFilterCollectionPanel1.ResumeLayout(false);
            this.swSidePanel.ContentsPanel.ResumeLayout(false);
            this.swSidePanel.ResumeLayout(false);
            this.swCollapsablePanel4.ContentsPanel.ResumeLayout(false);
            this.swCollapsablePanel4.ResumeLayout(false);
            this.swCollapsablePanel1.ContentsPanel.ResumeLayout(false);
            this.swCollapsablePanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private IContainer components;
        private swTableController swTableController1;
        /// <summary>
        /// The grid that every method reads or changes: its hidden filters, OrderSourceFilter,
        /// columns and the clear actions.
        /// </summary>
        private swOrdersTable swCompletedOrdersMainCompletedOrdersTable;
        private swTableHeader swTableHeader1;
        private swTableComponentContainer swTableComponentContainer1;
        private swButton btnClearSelected;
        private swFilterCollectionPanel swFilterCollectionPanel1;
        private Splitter splitter2;
        private swCollapsablePanel swCollapsablePanel4;
        private swFilterCoin swFilterCoin1;
        private Splitter splitter1;
        private swCollapsablePanel swCollapsablePanel1;
        private swFilterAccount swFilterAccount1;
        private swButton btnClearAll;
        private swCollapsablePanel swSidePanel;
        private swFilterSide swFilterSide1;
        /// <summary>
        /// Its checked state mirrors OrderSourceFilter; it is set in AddFilters and SetFormLayout,
        /// and read back in its CheckedChanged handler.
        /// </summary>
        private swCheckBox swCBShowAlgoOrders;
    }
}
