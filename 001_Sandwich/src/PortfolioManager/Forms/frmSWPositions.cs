/*
 * Hosts a dockable positions table with a filter sidebar, two summed unrealised PnL labels and two
 * drop-down close menus. Each close menu item carries a CloseType tag, and its percent sub-items
 * carry the action that, when clicked, goes to the table with the shared selected percentage. A
 * buffer on the DOM_Positions display list keeps the window title's position count current, and
 * grid changes and settings changes refresh the PnL labels. The saved layout is read on Load, and
 * written on theme change and on closing. The _loaded and _themeChangedBeforeLoad flags decide
 * whether a layout comes from the live grid or from the stored copy.
 */
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.CustomControls.AdvancedDataGridView;
using Sandwich.Forms;
using Sandwich.Properties;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Models;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSWPositions : DockContent, IIconProvider, IFormLayout
    {
        /// <summary>
        /// Set at the start of Load; until then GetFormLayout returns the stored layout instead of
        /// reading the grid.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Set when a theme change arrives before Load. GetFormLayout then reads the live grid, and
        /// SetFormLayout skips restoring display settings once and clears the flag.
        /// </summary>
        private bool _themeChangedBeforeLoad;
        /// <summary>
        /// Fraction of each position to close, shared by both menus; 1m means the whole position.
        /// It overwrites ClosePercentage on every clicked action.
        /// </summary>
        private decimal _selectedPercentage = 1m;
        /// <summary>
        /// Null until the constructor subscribes to the DOM_Positions display list; FormClosing
        /// uses it to unsubscribe.
        /// </summary>
        private Guid? _domPositionsBufferId = null;


        public frmSWPositions()
        {
            InitializeComponent();
            CreateOrUpdateClosePositionMenuItems();
            CreateOrUpdateCloseWithAutomationMenuItems();
            // The CloseType tags are read back from a clicked percent item's OwnerItem, so each
            // top-level item in both menus needs one.
            miCloseAll.Tag = miCloseAllWithAutomation.Tag = CloseType.All;
            miCloseSelected.Tag = miCloseSelectedWithAutomation.Tag = CloseType.Selected;
            miCloseBuys.Tag = miCloseLongsWithAutomation.Tag = CloseType.Buys;
            miCloseSells.Tag = miCloseShortsWithAutomation.Tag = CloseType.Sells;
            // Buttons and menus are tagged with each other so that the shared click, paint and
            // visibility handlers can find their partner without knowing which pair fired.
            btnClose.Tag = cmsClose;
            btnCloseWithAutomations.Tag = cmsCloseWithAutomation;
            cmsClose.Tag = btnClose;
            cmsCloseWithAutomation.Tag = btnCloseWithAutomations;

            ThemeCMS.ApplyToolstripTheme(cmsClose, ThemeStyleOption.StyleOptionOne);
            ThemeCMS.ApplyToolstripTheme(cmsCloseWithAutomation, ThemeStyleOption.StyleOptionOne);
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            swTableComponentContainer1.SetAtsTheme();
            swPositionsMainPositionsTable.DataGrid.DataGridChanged += DataGrid_DataGridChanged;
            // Display list updates can arrive off the UI thread; Instance_DisplayListUpdated
            // marshals the title change itself.
            _domPositionsBufferId = DOM_Positions.Instance.CreateBufferAndSubscribeToDisplayListUpdated(Instance_DisplayListUpdated, nameof(DOM_Positions) + $"-{nameof(frmSWPositions)}");
        }
        /// <summary>
        /// Shared by every percentage radio button in both menus; the button's Tag must be a boxed
        /// decimal, otherwise the click is ignored.
        /// </summary>
        private async void PerecentageRbtn_Click(object sender, EventArgs e)
        {
            try
            {
                RadioButton? rbtn = sender as RadioButton;
                if (rbtn == null)
                    return;
                decimal percent;
                if (rbtn.Tag is not null and decimal)
                    percent = (decimal)rbtn.Tag;
                else
                    return;
                _selectedPercentage = percent;
                // Moves focus to the radio button's grandparent, away from the radio button
                // itself.
                rbtn?.Parent?.Parent?.Focus();
                // Both menus show the same percentage, so both are updated even though only one
                // was clicked.
                UpdateOnClosePercentageChange(cmsClose);
                UpdateOnClosePercentageChange(cmsCloseWithAutomation);
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(PerecentageRbtn_Click)); } catch (Exception) { } }
        }
        /// <summary>
        /// Checks the radio button that matches _selectedPercentage on each close-type item and
        /// sets its hover text. "P0" formats 0.25m as a whole-number percent, 25 with the culture's
        /// percent sign.
        /// </summary>
        private void UpdateOnClosePercentageChange(ContextMenuStrip cms)
        {
            foreach (ToolStripMenuItem closeType in cms.Items)
            {
                ClosePositionMenuItemUtils.SelectCorrectRbtnBasedOnPercent(closeType, _selectedPercentage);
                ClosePositionMenuItemUtils.SetHoverRightText(closeType, _selectedPercentage.ToString("P0"));
            }
        }
        /// <summary>
        /// Attaches the percent options to each close-type item, with miCloseAt_Click for a close
        /// and PerecentageRbtn_Click for a percentage choice; it runs again whenever user settings
        /// change.
        /// </summary>
        private void CreateOrUpdateClosePositionMenuItems()
        {
            foreach (swToolStripMenuItem closeType in cmsClose.Items)
            {
                ClosePositionMenuItemUtils.AddClosePositionOptionsToMenuItem(closeType, miCloseAt_Click, PerecentageRbtn_Click, this._selectedPercentage);
                ClosePositionMenuItemUtils.SetHoverRightText(closeType, _selectedPercentage.ToString("P0"));
            }
        }

        /// <summary>
        /// Same as the plain close menu, but percent clicks go to miCloseAtWithAutomation_Click.
        /// </summary>
        private void CreateOrUpdateCloseWithAutomationMenuItems()
        {
            foreach (swToolStripMenuItem closeType in cmsCloseWithAutomation.Items)
            {
                ClosePositionMenuItemUtils.AddClosePositionOptionsToMenuItem(closeType, miCloseAtWithAutomation_Click, PerecentageRbtn_Click, this._selectedPercentage);
                ClosePositionMenuItemUtils.SetHoverRightText(closeType, _selectedPercentage.ToString("P0"));
            }
        }
        /// <summary>
        /// The count is read on the calling thread; only the title change is marshalled to the UI
        /// thread. For example, 3 positions give "Positions (3)", and 0 gives plain "Positions".
        /// </summary>
        private Task Instance_DisplayListUpdated(MITEVEX.Models.SubscriptionModels.EmptyBufferType a)
        {
            var count = DOM_Positions.Instance.GetDisplayList().Count;
            Action action = () =>
            {
                // Update the title with the count
                if(count > 0)
                    this.Text = $"Positions ({count})";
                else
                    this.Text = $"Positions";
            };
            
            
            if (this.InvokeRequired)
            {
                // Invoke blocks until the UI thread runs the title change, so the returned task is
                // already complete.
                this.Invoke(action);
            }
            else
            {
                action.Invoke();
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Opens the user settings dialog on the algo defaults view modally, and disposes it when
        /// it closes.
        /// </summary>
        private async void MiAddNew_Click(object sender, EventArgs e)
        {
            try
            {
                using (var f = new frmUserSettings(WinFormsServiceProvider.CredentialsManager.SignedInUser, UserSettingsView.AlgoDefaults))
                {
                    f.ShowDialog();
                }
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(MiAddNew_Click)); } catch (Exception) { } }
        }
        /// <summary>
        /// After Load, saves the current grid layout so the theme change does not lose it; then
        /// rethemes both drop-down menus.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object? sender, EventArgs e)
        {
            try
            {
                // Save layout; before Load the grid still holds the designer's, so Load restores the stored one
                if (!_loaded)
                    _themeChangedBeforeLoad = true;
                else
                    ApplicationLayoutManager.Instance.SaveFormLayout(GetFormLayout());

                ThemeCMS.ApplyToolstripTheme(cmsClose, ThemeStyleOption.StyleOptionOne);
                ThemeCMS.ApplyToolstripTheme(cmsCloseWithAutomation, ThemeStyleOption.StyleOptionOne);
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(ThemeColors_ThemeChanged)); } catch (Exception) { } }
        }

        public Icon GetTabIcon()
        {
            return Utils.IconFromImage(Resources.Positions_Green_12);
        }
        /// <summary>
        /// _loaded is set before the layout is restored so that any later GetFormLayout reads the
        /// live grid. The settings handler is attached only after the restore.
        /// </summary>
        private async void frmSWPositions_Load(object sender, EventArgs e)
        {
            try
            {
                _loaded = true;
                swTableComponentContainer1.DoLayout();
                // Restores the columns, display settings and filters saved under this form's Name,
                // falling back to the default template inside SetFormLayout.
                await SetFormLayout(ApplicationLayoutManager.Instance.GetFormLayout(this.Name));
                UserSettings.Instance.OnSettingsChanged += Instance_OnSettingsChanged;
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmSWPositions_Load)); } catch (Exception) { } }
        }
        /// <summary>
        /// UpdateLabels marshals its own label writes, so only the menu rebuild is wrapped in
        /// Invoke here.
        /// </summary>
        private async void Instance_OnSettingsChanged(object? sender, EventArgs e)
        {
            try
            {
                UpdateLabels();
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() =>
                    {
                        CreateOrUpdateClosePositionMenuItems();
                        CreateOrUpdateCloseWithAutomationMenuItems();
                    }));
                }
                else
                {
                    CreateOrUpdateClosePositionMenuItems();
                    CreateOrUpdateCloseWithAutomationMenuItems();
                }
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(Instance_OnSettingsChanged)); } catch (Exception) { } }
        }
        /// <summary>
        /// Any grid change, including a change of selection, can alter the selected PnL, so both
        /// labels are recomputed.
        /// </summary>
        private async void DataGrid_DataGridChanged(object? sender, swDataGridEventArgs e)
        {
            try
            {
                UpdateLabels();
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(DataGrid_DataGridChanged)); } catch (Exception) { } }
        }
        /// <summary>
        /// A panel's splitter is hidden while the panel is collapsed and shown while it is
        /// expanded. Panels whose Splitter is null (position size, liquidation, expiry and side)
        /// have nothing to toggle.
        /// </summary>
        private async void swCollapsablePanel_Collapsed(object sender, EventArgs e)
        {
            try
            {
                swCollapsablePanel panel = (swCollapsablePanel)sender;
                if (panel.Splitter != null)
                {
                    panel.Splitter.Visible = !panel.IsCollapsed;
                }
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(swCollapsablePanel_Collapsed)); } catch (Exception) { } }
        }
        /// <summary>
        /// The sender is a percent sub-item; its OwnerItem is the Selected, Longs, Shorts or All
        /// item whose tag holds the CloseType. A missing link or tag ends the click silently.
        /// </summary>
        private async void miCloseAt_Click(object sender, EventArgs e)
        {
            try
            {
                // Determine which CloseType was clicked (Either Selected, Long, Short or All)
                if (sender is not ToolStripMenuItem closePercentClicked)
                    return;
                if (closePercentClicked.OwnerItem is not ToolStripMenuItem closeTypeClicked)
                    return;

                CloseType closeType;
                if(closeTypeClicked.Tag is not null and CloseType)
                    closeType = (CloseType)closeTypeClicked.Tag;
                else
                    return;

                // Grab the close config from the percent clicked
                if (closePercentClicked.Tag is not ClosePositionAction closePositionConfig)
                    return;

                // The action stored in the sub-item's Tag is changed in place, so it keeps the
                // last percentage applied to it.
                closePositionConfig.ClosePercentage = this._selectedPercentage;

                await swPositionsMainPositionsTable.ClosePositions(closeType, closePositionConfig);
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miCloseAt_Click)); } catch (Exception) { } }
        }

        /// <summary>
        /// Same tag lookup as miCloseAt_Click; only the final table call differs, closing positions
        /// together with their automations.
        /// </summary>
        private async void miCloseAtWithAutomation_Click(object sender, EventArgs e)
        {
            try
            {
                // Determine which CloseType was clicked (Either Selected, Long, Short or All)
                if (sender is not ToolStripMenuItem closePercentClicked)
                    return;
                if (closePercentClicked.OwnerItem is not ToolStripMenuItem closeTypeClicked)
                    return;

                CloseType closeType;
                if (closeTypeClicked.Tag is not null and CloseType)
                    closeType = (CloseType)closeTypeClicked.Tag;
                else
                    return;

                // Grab the close config from the percent clicked
                if (closePercentClicked.Tag is not ClosePositionAction closePositionConfig)
                    return;
                closePositionConfig.ClosePercentage = this._selectedPercentage;

                await swPositionsMainPositionsTable.ClosePositionsWithAutomations(closeType, closePositionConfig);
            }
            catch (Exception ex)
            {
                try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(miCloseAtWithAutomation_Click)); } catch (Exception) { }
            }
        }

        /// <summary>
        /// Sums unrealised PnL with null counted as zero: the total over the whole DOM_Positions
        /// display list, the selected sum over the table's selected rows. The sign is written
        /// separately from the "N2" absolute value, so -1234.567 becomes "-1,234.57" in an
        /// invariant-like culture, followed by the user's base currency.
        /// </summary>
        private void UpdateLabels()
        {
            List<DisplayPosition> visibleItems = DOM_Positions.Instance.GetDisplayList();
            decimal totalUPnL = visibleItems.Sum(x => x.UnrealisedPnLUserCurrency ?? 0m);
            string totalSign = Math.Sign(totalUPnL) < 0 ? "-" : "";
            decimal selectedUPnL = swPositionsMainPositionsTable.SelectedPositions.Sum(x => x.UnrealisedPnLUserCurrency ?? 0m);
            string selectedSign = Math.Sign(selectedUPnL) < 0 ? "-" : "";

            // The sums are computed on the calling thread; only the label writes are marshalled.
            Action action = () =>
            {
                lblTotalUPnL.Text = "Total UPnL ≈ " + totalSign + Math.Abs(totalUPnL).ToString("N2") + " " + UserSettings.Instance.UserBaseCurrency;
                lblSelectedUPnL.Text = "Selected UPnL ≈ " + selectedSign + Math.Abs(selectedUPnL).ToString("N2") + " " + UserSettings.Instance.UserBaseCurrency;
            };
            if (this.InvokeRequired)
            {
                this.Invoke(action);
            }
            else
            {
                action.Invoke();
            }
        }
        public void SaveFormLayoutConfig()
        {
            if (!_loaded)
                return;
        }
        /// <summary>
        /// Before Load, and without an earlier theme change, returns the stored layout unchanged so
        /// that closing early does not overwrite it with the designer's columns. Otherwise builds
        /// one grid settings entry from the live columns, display settings and filters.
        /// </summary>
        public FormLayout GetFormLayout()
        {
            if (!_loaded && !_themeChangedBeforeLoad)
                return ApplicationLayoutManager.Instance.GetFormLayout(this.Name);
            FormLayout layout = new FormLayout();
            layout.FormName = this.Name;
            layout.FormLayoutConfigs = new List<FormLayoutConfig>
            {
                new DataGridViewSettings()
                {
                    DataGridName = swPositionsMainPositionsTable.Name,
                    DisplayColumns = swPositionsMainPositionsTable.DisplayColumns.ToList(),
                    DisplaySettings = swPositionsMainPositionsTable.DataGrid.DisplaySettings,
                    Filters = swFilterCollectionPanel1.GetFilters()
                }
            };
            return layout;
        }
        /// <summary>
        /// Only a DataGridViewSettings entry whose name matches the positions table is applied;
        /// other entries are ignored.
        /// </summary>
        public async Task SetFormLayout(FormLayout layout)
        {
            try
            {
                var layouts = layout.FormLayoutConfigs;
                bool columnsLoaded = false;
                foreach (var v in layouts)
                {
                    if (v.LayoutConfigType == FormLayoutConfigType.DataGridViewSettings)
                    {
                        DataGridViewSettings? dataGridViewSetting = v as DataGridViewSettings;
                        if (dataGridViewSetting != null)
                        {
                            if (dataGridViewSetting.DataGridName == this.swPositionsMainPositionsTable.Name)
                            {
                                await swPositionsMainPositionsTable.DataGrid.UpdateDisplayColumnsFrom(dataGridViewSetting.DisplayColumns);
                                columnsLoaded = true;
                                // After a theme change before Load, the stored display settings
                                // are not reapplied, and the flag is cleared so that later calls
                                // behave normally.
                                if (!_themeChangedBeforeLoad)
                                    await swPositionsMainPositionsTable.DataGrid.SetDisplaySettings(dataGridViewSetting.DisplaySettings);
                                this._themeChangedBeforeLoad = false;
                                if (dataGridViewSetting.Filters != null)
                                    swFilterCollectionPanel1.SetFilters(dataGridViewSetting.Filters);
                            }
                        }
                    }
                }
                // With no matching saved entry, the columns come from the embedded JSON templates,
                // and only when exactly one "Default" template exists for this grid; otherwise the
                // designer's columns stay.
                if (!columnsLoaded)
                {
                    List<AdvancedGridViewTemplate>? templates = JsonConvert.DeserializeObject<List<AdvancedGridViewTemplate>>(AdvancedGridViewTemplate.Json);
                    if (templates != null && templates.Count(x => x.DataGridName == this.swPositionsMainPositionsTable.DataGrid.Name && x.TemplateName == "Default") == 1)
                    {
                        AdvancedGridViewTemplate t = templates.Single(x => x.DataGridName == this.swPositionsMainPositionsTable.DataGrid.Name && x.TemplateName == "Default");
                        await swPositionsMainPositionsTable.DataGrid.UpdateDisplayColumnsFrom(t.DisplayColumns);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so Load continues with whatever parts were
                // already applied.
                await WinFormsServiceProvider.Logger.Error(ex, nameof(SetFormLayout));
            }
        }
        /// <summary>
        /// Draws a one-pixel silver line across the splitter's vertical middle; for a splitter 3
        /// pixels high, 3 / 2 puts the line at y = 1.
        /// </summary>
        private async void splitterPositionSize_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Splitter splitter)
                    return;
                var g = e.Graphics;
                Rectangle clientRectangle = new Rectangle(0, 0, splitter.Width, splitter.Height);
                g.DrawLine(new Pen(ThemeColors.Silver), new Point(0, clientRectangle.Height / 2), new Point(clientRectangle.Width, clientRectangle.Height / 2));
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(splitterPositionSize_Paint)); } catch (Exception) { } }
        }

        /// <summary>
        /// Detaches from the display list buffer, settings and theme events before saving the
        /// layout, so that no handler reaches the closing form afterwards.
        /// </summary>
        private async void frmSWPositions_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if(this._domPositionsBufferId != null)
                    DOM_Positions.Instance.UnSubscribeToAutomationReadyStateChanged(this._domPositionsBufferId!.Value);
                UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
                ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
                // Goes through GetFormLayout, so a form closed before Load saves back the stored
                // layout unchanged.
                FormLayout layout = GetFormLayout();
                ApplicationLayoutManager.Instance.SaveFormLayout(layout);
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(frmSWPositions_FormClosing)); } catch (Exception) { } }
        }
        /// <summary>
        /// Shared by both close buttons; opens the tagged menu just below the button's bottom-left
        /// corner, in screen coordinates.
        /// </summary>
        private async void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                if (sender is not Button button)
                    return;
                if (button.Tag is not ContextMenuStrip cms)
                    return;

                Point location = button.PointToScreen(new Point(0, button.Height));
                cms.Show(location);
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnClose_Click)); } catch (Exception) { } }
        }
        /// <summary>
        /// Draws a border around the button only while its menu is open. Subtracting 1 from width
        /// and height keeps the right and bottom edges inside the client area.
        /// </summary>
        private async void btnClose_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (sender is not Button button)
                    return;
                if (button.Tag is not ContextMenuStrip cms)
                    return;
                if (cms.Visible == false)
                    return;
                e.Graphics.DrawRectangle(new Pen(ThemeColors.CMS_MenuBorder), new Rectangle(0, 0, button.Width - 1, button.Height - 1));
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(btnClose_Paint)); } catch (Exception) { } }
        }

        /// <summary>
        /// Repaints the partner button whenever its menu opens or closes, so that btnClose_Paint
        /// adds or removes the border.
        /// </summary>
        private async void cmsClose_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (sender is not ContextMenuStrip cms)
                    return;
                if (cms.Tag is not Button button)
                    return;
                button.Invalidate();
            }catch (Exception ex) { try
                { await WinFormsServiceProvider.Logger.Error_UI(ex, nameof(cmsClose_VisibleChanged)); } catch (Exception) { } }
        }
    }
}
