/*
 * Runs a three-tab theme editor in which each tab keeps its own file path in edit and works on a
 * different store. The first tab edits a JSON dictionary of named app colours in a grid and
 * applies it through ThemeColors.SetTheme. The second edits the docking-panel palette of the main
 * window's VS2015 theme in a property grid, and the third edits per-type icon colours held by
 * ThemeIcons. The constructor switches the app to the custom theme, then fills each tab from the
 * location ThemeManager records as the custom startup file. Grid edits go into a DataTable, which
 * saving turns back into the dictionary, and "Mark as custom" hands the current path to
 * ThemeManager.
 */
using System.Data;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Sandwich.PortfolioManager.Forms;
using WeifenLuo.WinFormsUI.Docking;
using WeifenLuo.WinFormsUI.ThemeVS2015;
using Sandwich.Forms;

namespace Sandwich.Theming
{
    public partial class frmTheme : Form
    {
        /// <summary>
        /// Path of the docking-palette file in edit. It starts empty and is replaced by the startup
        /// file, a loaded file or a Save As target.
        /// </summary>
        private string _wlFileInEditMode = string.Empty;
        /// <summary>
        /// Dictionary last read from an app theme file, plus any ThemeColors entries it lacked.
        /// CellFormatting uses its keys to decide whether a reference names a known colour, so it
        /// must be set before the grid is bound.
        /// </summary>
        private Dictionary<string, FileColor>? _loadedFileColors = null;
        /// <summary>
        /// Maps each lower-cased property name to its exact spelling, so a typed reference is
        /// matched without regard to case and stored in its canonical form.
        /// </summary>
        private Dictionary<string, string>? _propertyNameMap = null;
        /// <summary>
        /// The app and icon paths start null; the form-state methods test them with IsNullOrEmpty
        /// before falling back to ThemeManager's stored locations.
        /// </summary>
        private string _appFileInEditMode;
        private string _iconFileInEditMode;
        public frmTheme()
        {
            InitializeComponent();

            // When another theme is active, the app is switched to the custom theme so that edits
            // made here affect what is on screen.
            if (UserSettings.Instance.SelectedTheme != Theme.Custom)
            {
                MessageBox.Show("Changing to custom theme. This will not persist on app close.");
                ThemeManager.LoadTheme(Theme.Custom);
            }
                

            // Runs after InitializeComponent, so the labels, grid and buttons these methods fill
            // already exist.
            SetAppFormState();
            SetWLFormState();
            SetIconFormState();
        }

        /// <summary>
        /// Loads ThemeManager's custom app theme file into the grid only when no file is in edit
        /// yet. If that file is missing, the grid stays empty and the label blank.
        /// </summary>
        private void SetAppFormState()
        {
            if (String.IsNullOrEmpty(_appFileInEditMode))
            {
                if (File.Exists(ThemeManager.CustomAppThemeFileLocation))
                {
                    LoadAppColorsFile(ThemeManager.CustomAppThemeFileLocation);
                }
            }

            lblAppFileInEditValue.Text = _appFileInEditMode;
        }

        /// <summary>
        /// Loads a chosen .theme file into the grid and applies it at once. SetTheme reads
        /// _appFileInEditMode, which LoadAppColorsFile sets only on success, so a file that fails
        /// to load reapplies the one already in edit.
        /// </summary>
        private void btnAppLoadFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Theme files (*.theme)|*.theme";
            var result = openFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                LoadAppColorsFile(openFileDialog.FileName);
                ThemeColors.SetTheme(_appFileInEditMode);
            }
        }

        /// <summary>
        /// Parses the file as a dictionary of FileColor, adds any read-only Color properties of
        /// ThemeColors it lacks, and binds a DataTable built from it to the grid. Any exception,
        /// such as a repeated lower-cased name in the map, is shown in a message box; fields
        /// assigned before the failure keep their new values.
        /// </summary>
        private void LoadAppColorsFile(string file)
        {
            try
            {
                if (!File.Exists(file))
                    return;

                string content = File.ReadAllText(file);

                Dictionary<string, FileColor>? loadedObj = JsonConvert.DeserializeObject<Dictionary<string, FileColor>>(content);
                if (loadedObj != null)
                {
                    _appFileInEditMode = file;
                    // The column names match the grid columns' DataPropertyName values.
                    // ColorString is bound to no column and exists only so the search filter can
                    // match colour text.
                    DataTable dataTable = new DataTable();
                    dataTable.Columns.Add("Category", typeof(string));
                    dataTable.Columns.Add("PropName", typeof(string));
                    dataTable.Columns.Add("Color", typeof(Color));
                    dataTable.Columns.Add("RefProp", typeof(string));
                    dataTable.Columns.Add("Description", typeof(string));
                    dataTable.Columns.Add("ColorString", typeof(string));

                    lblAppFileInEditValue.Text = _appFileInEditMode;

                    _loadedFileColors = loadedObj;
                    // Must follow the assignment above, since it adds entries into
                    // _loadedFileColors.
                    AddNewPropertiesNotInFile();
                    // Rebuilt on every load so the map lists exactly the names of the current
                    // file.
                    _propertyNameMap = new Dictionary<string, string>();
                    foreach (var item in _loadedFileColors)
                    {
                        // Row values come from each FileColor rather than the dictionary key, so
                        // the Name field decides PropName.
                        dataTable.Rows.Add(item.Value.Category, item.Value.Name, item.Value.Color, item.Value.ReferenceName, item.Value.Description, JsonConvert.SerializeObject(item.Value.Color));
                        _propertyNameMap.Add(item.Value.Name.ToLower(), item.Value.Name);
                    }

                    BindingSource bindingSource = new BindingSource();
                    bindingSource.DataSource = dataTable;

                    // With AutoGenerateColumns off, only the designer's columns appear; the
                    // unbound Color column is painted by CellFormatting.
                    dataGridView1.AutoGenerateColumns = false;
                    dataGridView1.DataSource = bindingSource;
                }
                else
                {
                    MessageBox.Show($"Could not load {file} to type Dictionary<string, FileColor>");
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Adds an entry for each public static Color property of ThemeColors that has no setter
        /// and whose name is not yet a key. New entries carry Category "New" and Color.Empty;
        /// existing entries are left unchanged. Requires _loadedFileColors to be non-null.
        /// </summary>
        private void AddNewPropertiesNotInFile()
        {
            var allProps = typeof(ThemeColors).GetProperties(BindingFlags.Public | BindingFlags.Static);
            foreach (var prop in allProps)
            {
                if (prop.PropertyType == typeof(Color))
                {
                    if (!prop.CanWrite)
                    {
                        if (!_loadedFileColors.ContainsKey(prop.Name))
                        {
                            _loadedFileColors.Add(prop.Name, new FileColor
                            {
                                Category = "New",
                                Color = Color.Empty,
                                Description = "Please add description",
                                Name = prop.Name,
                                ReferenceName = ""
                            });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Points the edit path at the chosen file and reuses the Save handler, which writes and
        /// applies it. On cancel nothing changes.
        /// </summary>
        private void btnAppSaveFileAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Theme files (*.theme)|*.theme";
            var result = saveFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                _appFileInEditMode = saveFileDialog.FileName;
                btnAppSaveFile_Click(sender, e);
                lblAppFileInEditValue.Text = _appFileInEditMode;
            }
        }

        /// <summary>
        /// Rebuilds the dictionary from the bound DataTable, writes it as indented JSON to the file
        /// in edit, then applies it. DBNull colours are saved as Color.Empty. Rows are read from
        /// the table rather than the view, so an active search filter does not drop entries.
        /// </summary>
        private void btnAppSaveFile_Click(object sender, EventArgs e)
        {
            var dataSource = dataGridView1.DataSource as BindingSource;
            if (dataSource is BindingSource bindingSource)
            {
                if (bindingSource.DataSource is DataTable dataTable)
                {
                    List<FileColor> items = new List<FileColor>();
                    foreach (DataRow row in dataTable.Rows)
                    {
                        items.Add(new FileColor
                        {
                            Name = $"{row["PropName"]}",
                            Color = row["Color"] == DBNull.Value ? Color.Empty : (Color)row["Color"],
                            ReferenceName = $"{row["RefProp"]}",
                            Category = $"{row["Category"]}",
                            Description = $"{row["Description"]}"
                        });
                    }

                    Dictionary<string, FileColor> dic = new Dictionary<string, FileColor>();
                    // Dictionary.Add throws on a repeated PropName, so names must stay unique; the
                    // name column is read-only in the grid.
                    items.ForEach(x => dic.Add(x.Name, x));

                    string output = JsonConvert.SerializeObject(dic, Formatting.Indented);
                    File.WriteAllText(_appFileInEditMode, output);

                    ThemeColors.SetTheme(_appFileInEditMode);
                }
            }
        }

        /// <summary>
        /// Passes the path in edit, as it stands, to ThemeManager as the custom app theme file.
        /// </summary>
        private void btnAppMarkForStartup_Click(object sender, EventArgs e)
        {
            ThemeManager.SetCustomAppThemeFileLocation(_appFileInEditMode);
        }

        /// <summary>
        /// After any cell edit, this resolves a changed reference to its canonical name and rejects
        /// unknown names and chains. It then refreshes the row's ColorString so searches see the
        /// current colour.
        /// </summary>
        private void dataGridView1_CellEndEdit(object? sender, DataGridViewCellEventArgs e)
        {
            var header = dataGridView1.Columns[e.ColumnIndex].HeaderText;
            var dataRow = ((DataRowView)dataGridView1.Rows[e.RowIndex].DataBoundItem).Row;
            if (header == "Ref PropName")
            {
                // Lower-casing makes the lookup case-insensitive. For example, typing a name in
                // any mix of cases stores it as spelled in the loaded file.
                string? val = dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().ToLower();
                if (_propertyNameMap == null)
                    return;
                if (!String.IsNullOrEmpty(val) && !_propertyNameMap.ContainsKey(val))
                {
                    MessageBox.Show("Property Doesn't exit");
                    dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
                }
                else
                {
                    // An empty entry clears the reference; otherwise the canonical spelling
                    // replaces what was typed.
                    string propVal = String.IsNullOrEmpty(val) ? "" : _propertyNameMap[val];
                    dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = propVal;
                    if (dataGridView1.DataSource is BindingSource dataSource)
                    {
                        if (dataSource.DataSource is DataTable dataTable && propVal != "")
                        {
                            // Scans every row, not just the edited one. Wherever row A refers to B
                            // and B itself refers to C, it shows "A -> B -> C" and clears the
                            // edited cell, which keeps references one level deep.
                            foreach (DataRow row in dataTable.Rows)
                            {
                                string primaryPropName = row["PropName"].ToString();
                                string refPropName = row["RefProp"].ToString();
                                if (refPropName != "")
                                {
                                    foreach (DataRow r in dataTable.Rows)
                                    {
                                        if (r["PropName"].ToString() == refPropName && r["RefProp"].ToString() != "")
                                        {
                                            MessageBox.Show($"Double referencing not allow.\r\n{primaryPropName} -> {refPropName} -> {r["RefProp"].ToString()}");
                                            dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = "";
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value = propVal;
                        }
                    }
                }
            }

            // Runs for every edited column, so a changed colour is searchable at once. Invalidate
            // repaints all swatches, since other rows may refer to this one.
            dataRow["ColorString"] = dataRow["Color"] == DBNull.Value ? "" : JsonConvert.SerializeObject((Color)dataRow["Color"]);
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// Paints the unbound Color column and greys the RGB text of rows that use a reference.
        /// Exceptions are shown in a message box instead of being thrown from the paint path.
        /// </summary>
        private void dataGridView1_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Index -1 is the header row, which has no bound item.
                if (e.RowIndex == -1)
                    return;
                var header = dataGridView1.Columns[e.ColumnIndex].HeaderText;
                var dataRow = ((DataRowView)dataGridView1.Rows[e.RowIndex].DataBoundItem).Row;
                Color rowColor = dataRow["Color"] == DBNull.Value ? Color.Empty : (Color)dataRow["Color"];
                string refProp = (string)dataRow["RefProp"];
                string propName = (string)dataRow["PropName"];
                var dataSource = dataGridView1.DataSource as BindingSource;
                if (dataSource is not BindingSource dataSource1)
                    return;
                if ((dataSource1.DataSource is not DataTable dataTable))
                    return;


                // Linear search by exact PropName; an unknown name or a DBNull colour yields
                // Color.Empty.
                var findValue = new Func<string, Color>((string name) =>
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        if (row["PropName"].ToString() == name)
                        {
                            return row["Color"] == DBNull.Value ? Color.Empty : (Color)row["Color"];
                        }
                    }
                    return Color.Empty;
                });
                    
                if (header == "Color")
                {
                    // A reference is used only if it is a key of the loaded dictionary. For
                    // example, a row with RefProp "X", where X is a key, shows X's colour, while
                    // an empty or unknown RefProp shows the row's own colour.
                    var val = _loadedFileColors.ContainsKey(refProp) ? findValue(refProp) : rowColor;
                    // An empty colour shows text instead of a swatch: "Empty" where the row or its
                    // reference is literally named Empty, and "Error" otherwise.
                    if (!val.IsEmpty)
                    {
                        e.CellStyle.BackColor = val;
                        e.CellStyle.SelectionBackColor = e.CellStyle.BackColor;
                    }
                    else if (refProp == "Empty" || propName == "Empty")
                    {
                        e.Value = "Empty";
                    }
                    else
                    {
                        e.Value = "Error";
                    }
                }

                if (header == "RGB")
                {
                    // Grey text marks an RGB value that is overridden by the referenced colour.
                    if (!String.IsNullOrEmpty(refProp))
                    {
                        e.CellStyle.ForeColor = Color.Gray;
                        e.CellStyle.SelectionForeColor = e.CellStyle.ForeColor;
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.ToString());
            }
        }

        /// <summary>
        /// Clearing the box raises TextChanged, which removes the filter.
        /// </summary>
        private void btnAppClearSearch_Click(object sender, EventArgs e)
        {
            textBox1.Text = "";
        }

        /// <summary>
        /// Filters the bound view across all text columns, including ColorString; an empty box
        /// removes the filter.
        /// </summary>
        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            var dataSource = dataGridView1.DataSource as BindingSource;
            if (dataSource is not BindingSource bindingSource || bindingSource.DataSource is not DataTable)
                return;

            if (textBox1.Text == "")
            {
                bindingSource.RemoveFilter();
            }
            else
            {
                // The text is escaped before it is embedded in the RowFilter expression.
                string search = EscapeFilterValue(textBox1.Text);
                bindingSource.Filter = $"PropName like '%{search}%' OR " +
                    $"ColorString like '%{search}%' OR " +
                    $"Description like '%{search}%' OR " +
                    $"Category like '%{search}%' OR " +
                    $"RefProp like '%{search}%'";
            }

        }

        /// <summary>
        /// Escapes text for a DataView LIKE pattern. The characters *, %, [ and ] are wrapped in
        /// brackets so they match literally, and a single quote is doubled so it cannot end the
        /// string literal. For example, "50%'s" becomes "50[%]''s".
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            StringBuilder builder = new StringBuilder();
            foreach (char c in value)
            {
                if (c == '*' || c == '%' || c == '[' || c == ']')
                    builder.Append('[').Append(c).Append(']');
                else if (c == '\'')
                    builder.Append("''");
                else
                    builder.Append(c);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Evaluated on every access. It returns the main dock panel's theme when that is a
        /// VS2015SandwichLightGreenTheme, and otherwise a new default instance, so without one each
        /// use sees a different object and changes do not carry over.
        /// </summary>
        private VS2015SandwichLightGreenTheme _wlTheme => frmSandwich.RunningInstance == null ? new VS2015SandwichLightGreenTheme() : (frmSandwich.RunningInstance.GetMainDockPanel()?.Theme as VS2015SandwichLightGreenTheme ?? new VS2015SandwichLightGreenTheme());

        /// <summary>
        /// Picks the custom startup palette file if none is in edit. The file is parsed only as a
        /// check; the property grid shows the running theme's palette, not the parsed one.
        /// </summary>
        private void SetWLFormState()
        {
            if (String.IsNullOrEmpty(_wlFileInEditMode))
            {
                if(File.Exists(ThemeManager.CustomWLThemeFileLocation))
                {
                    _wlFileInEditMode = ThemeManager.CustomWLThemeFileLocation;
                }
            }

            lblWLFileInEditValue.Text = _wlFileInEditMode;

            if (!File.Exists(_wlFileInEditMode))
                return;

            string content = File.ReadAllText(_wlFileInEditMode);

            DockPanelColorPalette? loadedObj = ThemeManager.ReadWLPalette(content);
            if (loadedObj != null)
            {
                pgWlProperties.SelectedObject = _wlTheme.ColorPalette;
                frmSandwich.RunningInstance.Refresh();

            }
        }

        /// <summary>
        /// Loads a JSON palette into the running theme and the grid. The path and label change only
        /// when parsing succeeds.
        /// </summary>
        private void btnWlLoadFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Json files (*.json)|*.json";
            var result = openFileDialog.ShowDialog();
            if(result == DialogResult.OK)
            {
                string content = File.ReadAllText(openFileDialog.FileName);

                DockPanelColorPalette? loadedObj = ThemeManager.ReadWLPalette(content);
                if(loadedObj != null)
                {
                    _wlTheme.SetPalette(loadedObj);
                    pgWlProperties.SelectedObject = _wlTheme.ColorPalette;
                    frmSandwich.RunningInstance.Refresh();
                    _wlFileInEditMode = openFileDialog.FileName;
                    lblWLFileInEditValue.Text = _wlFileInEditMode;
                }
                else
                {
                    MessageBox.Show($"Could not load {openFileDialog} to type DockPanelColorPalette");
                }
            }
        }

        /// <summary>
        /// Passes the palette edited through the property grid back through SetPalette, then
        /// repaints the main window and its dock panel.
        /// </summary>
        private void btnWlApply_Click(object sender, EventArgs e)
        {
            _wlTheme.SetPalette(_wlTheme.ColorPalette);
            
            frmSandwich.RunningInstance.Invalidate();
            frmSandwich.RunningInstance.GetMainDockPanel().Refresh();
        }

        /// <summary>
        /// Copies the palette of a freshly constructed theme into the running one, then rebinds the
        /// grid so it shows the defaults.
        /// </summary>
        private void btnWlResetDefaults_Click(object sender, EventArgs e)
        {
            VS2015SandwichLightGreenTheme theme = new VS2015SandwichLightGreenTheme();
            _wlTheme.SetPalette(theme.ColorPalette);
            pgWlProperties.SelectedObject = _wlTheme.ColorPalette;
            frmSandwich.RunningInstance.Refresh();
        }

        /// <summary>
        /// If no file exists at the path in edit, including an empty path, this falls through to
        /// Save As.
        /// </summary>
        private void btnWlSave_Click(object sender, EventArgs e)
        {
            if (!File.Exists(_wlFileInEditMode))
            {
                btnWlSaveAs_Click(sender, e);
                return;
            }

            // Written as unindented JSON, unlike the app theme file.
            File.WriteAllText(_wlFileInEditMode, JsonConvert.SerializeObject(_wlTheme.ColorPalette));
        }

        /// <summary>
        /// The label is refreshed even after a cancel, when the path is unchanged.
        /// </summary>
        private void btnWlSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Json files (*.json)|*.json";
            var result = saveFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                _wlFileInEditMode = saveFileDialog.FileName;
                File.WriteAllText(_wlFileInEditMode, JsonConvert.SerializeObject(_wlTheme.ColorPalette));
            }

            lblWLFileInEditValue.Text = _wlFileInEditMode;
        }

        /// <summary>
        /// Only an existing file can be marked as the startup palette.
        /// </summary>
        private void btnWlMarkForStartup_Click(object sender, EventArgs e)
        {
            if (!File.Exists(_wlFileInEditMode))
                return;

            ThemeManager.SetCustomWLThemeFileLocation(_wlFileInEditMode);
        }

        /// <summary>
        /// Picks the custom startup icon file if none is in edit, then paints each colour button
        /// with its icon type's current colour from ThemeIcons.
        /// </summary>
        private void SetIconFormState()
        {
            if (String.IsNullOrEmpty(_iconFileInEditMode))
            {
                if (File.Exists(ThemeManager.CustomIconThemeFileLocation))
                {
                    _iconFileInEditMode = ThemeManager.CustomIconThemeFileLocation;
                }
            }

            lblIconsFileValue.Text = _iconFileInEditMode;

            SetColor(btnSetTabIcon, ThemeIcons.GetColor(ThemeIconTypes.TabIcon));
            SetColor(btnMenuStripEnabled, ThemeIcons.GetColor(ThemeIconTypes.MenuStripEnabled));
            SetColor(btnMenuStripDisabled, ThemeIcons.GetColor(ThemeIconTypes.MenuStripDisabled));
            SetColor(btnButtonOption1Enabled, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Enabled));
            SetColor(btnButtonOption1Disabled, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption1Disabled));
            SetColor(btnButtonOption2Enabled, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption2Enabled));
            SetColor(btnButtonOption2Disabled, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption2Disabled));
            SetColor(btnButtonOption2Pressed, ThemeIcons.GetColor(ThemeIconTypes.ButtonOption2Pressed));
            SetColor(btnSandwichLogoOption1, ThemeIcons.GetColor(ThemeIconTypes.SandwichLogoOption1));
            SetColor(btnSandwichLogoOption2, ThemeIcons.GetColor(ThemeIconTypes.SandwichLogoOption2));
            SetColor(btnSandwichLogoTextOption1, ThemeIcons.GetColor(ThemeIconTypes.SandwichLogoTextOption1));
            SetColor(btnSandwichLogoTextOption2, ThemeIcons.GetColor(ThemeIconTypes.SandwichLogoTextOption2));
            SetColor(btnSWMessageBoxIcon, ThemeIcons.GetColor(ThemeIconTypes.SWMessageBox));
        }

        /// <summary>
        /// An empty colour leaves the button's current BackColor, so a type with no colour keeps
        /// its default look or an earlier value.
        /// </summary>
        private void SetColor(Button btn, Color color)
        {
            if(!color.IsEmpty)
                btn.BackColor = color;
        }

        /// <summary>
        /// ThemeIcons.SetColours reports success. Only then does the path change and the buttons
        /// get repainted from the new colours.
        /// </summary>
        private void btnIconLoad_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Json files (*.json)|*.json";
            var result = openFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                var success = ThemeIcons.SetColours(openFileDialog.FileName);
                if (success)
                {
                    _iconFileInEditMode = openFileDialog.FileName;
                    SetIconFormState();
                    frmSandwich.RunningInstance.Refresh();
                }
                else
                {
                    MessageBox.Show($"Could not load {openFileDialog} to type IconColors");
                }
            }

        }

        /// <summary>
        /// As with the palette tab, a missing file or empty path falls through to Save As.
        /// </summary>
        private void btnIconSave_Click(object sender, EventArgs e)
        {
            if (!File.Exists(_iconFileInEditMode))
            {
                btnIconSaveAs_Click(sender, e);
                return;
            }
            // Saves the colours ThemeIcons holds now, including any changed through the colour
            // buttons.
            ThemeIcons.SaveAs(_iconFileInEditMode);
        }

        private void btnIconSaveAs_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Json files (*.json)|*.json";
            var result = saveFileDialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                _iconFileInEditMode = saveFileDialog.FileName;
                ThemeIcons.SaveAs(_iconFileInEditMode);

            }

            lblIconsFileValue.Text = _iconFileInEditMode;
        }

        /// <summary>
        /// One Click handler serves all thirteen colour buttons; the sender is matched by reference
        /// to choose the icon type.
        /// </summary>
        private void btnSetIconColor(object sender, EventArgs e)
        {
            if (sender == btnSetTabIcon)
                ApplyColour(btnSetTabIcon, ThemeIconTypes.TabIcon);
            if (sender == btnMenuStripEnabled)
                ApplyColour(btnMenuStripEnabled, ThemeIconTypes.MenuStripEnabled);
            if (sender == btnMenuStripDisabled)
                ApplyColour(btnMenuStripDisabled, ThemeIconTypes.MenuStripDisabled);
            if (sender == btnButtonOption1Enabled)
                ApplyColour(btnButtonOption1Enabled, ThemeIconTypes.ButtonOption1Enabled);
            if (sender == btnButtonOption1Disabled)
                ApplyColour(btnButtonOption1Disabled, ThemeIconTypes.ButtonOption1Disabled);
            if (sender == btnButtonOption2Enabled)
                ApplyColour(btnButtonOption2Enabled, ThemeIconTypes.ButtonOption2Enabled);
            if (sender == btnButtonOption2Disabled)
                ApplyColour(btnButtonOption2Disabled, ThemeIconTypes.ButtonOption2Disabled);
            if (sender == btnButtonOption2Pressed)
                ApplyColour(btnButtonOption2Pressed, ThemeIconTypes.ButtonOption2Pressed);
            if (sender == btnSandwichLogoOption1)
                ApplyColour(btnSandwichLogoOption1, ThemeIconTypes.SandwichLogoOption1);
            if (sender == btnSandwichLogoOption2)
                ApplyColour(btnSandwichLogoOption2, ThemeIconTypes.SandwichLogoOption2);
            if (sender == btnSandwichLogoTextOption1)
                ApplyColour(btnSandwichLogoTextOption1, ThemeIconTypes.SandwichLogoTextOption1);
            if (sender == btnSandwichLogoTextOption2)
                ApplyColour(btnSandwichLogoTextOption2, ThemeIconTypes.SandwichLogoTextOption2);
            if (sender == btnSWMessageBoxIcon)
                ApplyColour(btnSWMessageBoxIcon, ThemeIconTypes.SWMessageBox);
        }

        /// <summary>
        /// colorDialog1 is shared, so it opens on the last colour chosen in this form. On OK the
        /// button shows the colour and ThemeIcons is updated in memory; nothing is written to disk
        /// until a save.
        /// </summary>
        private void ApplyColour(Button btnSender, ThemeIconTypes iconColorsToSet)
        {
            var result = colorDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                btnSender.BackColor = colorDialog1.Color;
                ThemeIcons.SetIconColorColour(iconColorsToSet, colorDialog1.Color);
            }
        }

        /// <summary>
        /// Passes the icon path in edit, as it stands, to ThemeManager.
        /// </summary>
        private void btnIconMarkForCustom_Click(object sender, EventArgs e)
        {
            ThemeManager.SetCustomIconThemeFileLocation(_iconFileInEditMode);
        }

        /// <summary>
        /// Writes a copy of a chosen .theme file in which each line holding a "Color" key is
        /// replaced. The file is edited as text, not parsed.
        /// </summary>
        private void btnMakeRandom_Click(object sender, EventArgs e)
        {
            try
            {
                // 1. Select base .theme file
                string selectedFilePath = "";

                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.Title = "Select base .theme file";
                    ofd.Filter = "Sandwich Theme Files (*.theme)|*.theme";

                    if (ofd.ShowDialog() != DialogResult.OK)
                        return;   // user canceled

                    selectedFilePath = ofd.FileName;
                }

                // 2. Load file content
                string[] lines = System.IO.File.ReadAllLines(selectedFilePath);

                // 3. Randomize all "Color" RGB values
                Random rnd = new Random();

                for (int i = 0; i < lines.Length; i++)
                {
                    if (lines[i].Contains("\"Color\""))
                    {
                        // The whole line is replaced with four-space indentation and a trailing
                        // comma, so the output stays valid JSON only where Color is not the last
                        // property of its object. Each component comes from Next(0, 255), whose
                        // upper bound is exclusive, giving values from 0 to 254.
                        lines[i] = $"    \"Color\": \"{rnd.Next(0, 255)}, {rnd.Next(0, 255)}, {rnd.Next(0, 255)}\",";
                    }
                }

                // 4. Save to user-selected output path
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Title = "Save random color theme file as";
                    sfd.Filter = "Sandwich Theme Files (*.theme)|*.theme";

                    if (sfd.ShowDialog() != DialogResult.OK)
                        return;   // user canceled

                    // The new file is neither loaded nor applied; it has to be opened with Load
                    // File.
                    System.IO.File.WriteAllLines(sfd.FileName, lines);
                }
            }
            catch (Exception ex)
            {
                // Any failure in reading or writing lands here.
                MessageBox.Show($"Nothing saved. Error: {ex}");
            }
        }
    }
}
