namespace Sandwich.Theming
{
    partial class frmTheme
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnAppLoadFile = new Button();
            dataGridView1 = new DataGridView();
            Column5 = new DataGridViewTextBoxColumn();
            Column1 = new DataGridViewTextBoxColumn();
            Column2 = new DataGridViewTextBoxColumn();
            Column4 = new DataGridViewTextBoxColumn();
            Column3 = new DataGridViewTextBoxColumn();
            Column6 = new DataGridViewTextBoxColumn();
            btnAppSaveFileAs = new Button();
            btnAppSaveFile = new Button();
            lblAppFileInEditText = new Label();
            lblAppFileInEditValue = new Label();
            textBox1 = new TextBox();
            btnAppClearSearch = new Button();
            label3 = new Label();
            tabControl1 = new TabControl();
            tabPage1 = new TabPage();
            pnlSearch = new Panel();
            pnlAppButton = new Panel();
            btnAppMarkForStartup = new Button();
            pnlHeader = new Panel();
            tabPage2 = new TabPage();
            pgWlProperties = new PropertyGrid();
            pnlWlButtons = new Panel();
            btnWlMarkForStartup = new Button();
            btnWlSaveAs = new Button();
            btnWlSave = new Button();
            btnWlResetDefaults = new Button();
            btnWlApply = new Button();
            btnWlLoadFile = new Button();
            pnlTop = new Panel();
            lblWLFileInEditValue = new Label();
            lblWLFileInEditText = new Label();
            tabPage3 = new TabPage();
            pnlColorButtons = new Panel();
            btnSWMessageBoxIcon = new Button();
            btnSandwichLogoTextOption2 = new Button();
            btnSandwichLogoTextOption1 = new Button();
            btnSandwichLogoOption2 = new Button();
            btnSandwichLogoOption1 = new Button();
            btnButtonOption2Pressed = new Button();
            btnButtonOption2Disabled = new Button();
            btnButtonOption2Enabled = new Button();
            btnButtonOption1Disabled = new Button();
            btnButtonOption1Enabled = new Button();
            btnMenuStripDisabled = new Button();
            btnMenuStripEnabled = new Button();
            btnSetTabIcon = new Button();
            pnlIconsHeader = new Panel();
            lblIconsFileValue = new Label();
            lblIconsFileLabel = new Label();
            pnlFileButtons = new Panel();
            btnIconMarkForCustom = new Button();
            btnIconSaveAs = new Button();
            btnIconSave = new Button();
            btnIconLoad = new Button();
            colorDialog1 = new ColorDialog();
            btnMakeRandom = new Button();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            pnlSearch.SuspendLayout();
            pnlAppButton.SuspendLayout();
            pnlHeader.SuspendLayout();
            tabPage2.SuspendLayout();
            pnlWlButtons.SuspendLayout();
            pnlTop.SuspendLayout();
            tabPage3.SuspendLayout();
            pnlColorButtons.SuspendLayout();
            pnlIconsHeader.SuspendLayout();
            pnlFileButtons.SuspendLayout();
            SuspendLayout();
            // 
            // btnAppLoadFile
            // 
            btnAppLoadFile.Dock = DockStyle.Top;
            btnAppLoadFile.Location = new Point(0, 0);
            btnAppLoadFile.Margin = new Padding(4, 3, 4, 10);
            btnAppLoadFile.Name = "btnAppLoadFile";
            btnAppLoadFile.Size = new Size(200, 27);
            btnAppLoadFile.TabIndex = 2;
            btnAppLoadFile.Text = "Load File";
            btnAppLoadFile.UseVisualStyleBackColor = true;
            btnAppLoadFile.Click += btnAppLoadFile_Click;
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new DataGridViewColumn[] { Column5, Column1, Column2, Column4, Column3, Column6 });
            dataGridView1.Dock = DockStyle.Fill;
            dataGridView1.Location = new Point(200, 66);
            dataGridView1.Margin = new Padding(4, 3, 4, 3);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.RowTemplate.Height = 25;
            dataGridView1.Size = new Size(921, 508);
            dataGridView1.TabIndex = 3;
            dataGridView1.CellEndEdit += dataGridView1_CellEndEdit;
            dataGridView1.CellFormatting += dataGridView1_CellFormatting;
            // 
            // Column5
            // 
            Column5.DataPropertyName = "Category";
            Column5.HeaderText = "Category";
            Column5.Name = "Column5";
            Column5.Width = 150;
            // 
            // Column1
            // 
            Column1.DataPropertyName = "PropName";
            Column1.HeaderText = "PropName";
            Column1.Name = "Column1";
            Column1.ReadOnly = true;
            Column1.Width = 200;
            // 
            // Column2
            // 
            Column2.DataPropertyName = "Color";
            Column2.HeaderText = "RGB";
            Column2.Name = "Column2";
            // 
            // Column4
            // 
            Column4.HeaderText = "Color";
            Column4.Name = "Column4";
            Column4.Width = 50;
            // 
            // Column3
            // 
            Column3.DataPropertyName = "RefProp";
            Column3.HeaderText = "Ref PropName";
            Column3.Name = "Column3";
            Column3.Width = 200;
            // 
            // Column6
            // 
            Column6.DataPropertyName = "Description";
            Column6.HeaderText = "Description";
            Column6.Name = "Column6";
            Column6.Width = 200;
            // 
            // btnAppSaveFileAs
            // 
            btnAppSaveFileAs.Dock = DockStyle.Top;
            btnAppSaveFileAs.Location = new Point(0, 54);
            btnAppSaveFileAs.Margin = new Padding(4, 3, 4, 10);
            btnAppSaveFileAs.Name = "btnAppSaveFileAs";
            btnAppSaveFileAs.Size = new Size(200, 27);
            btnAppSaveFileAs.TabIndex = 4;
            btnAppSaveFileAs.Text = "Save File As and apply";
            btnAppSaveFileAs.UseVisualStyleBackColor = true;
            btnAppSaveFileAs.Click += btnAppSaveFileAs_Click;
            // 
            // btnAppSaveFile
            // 
            btnAppSaveFile.Dock = DockStyle.Top;
            btnAppSaveFile.Location = new Point(0, 27);
            btnAppSaveFile.Margin = new Padding(4, 3, 4, 10);
            btnAppSaveFile.Name = "btnAppSaveFile";
            btnAppSaveFile.Size = new Size(200, 27);
            btnAppSaveFile.TabIndex = 5;
            btnAppSaveFile.Text = "Save File and apply";
            btnAppSaveFile.UseVisualStyleBackColor = true;
            btnAppSaveFile.Click += btnAppSaveFile_Click;
            // 
            // lblAppFileInEditText
            // 
            lblAppFileInEditText.AutoSize = true;
            lblAppFileInEditText.Location = new Point(8, 7);
            lblAppFileInEditText.Margin = new Padding(4, 0, 4, 0);
            lblAppFileInEditText.Name = "lblAppFileInEditText";
            lblAppFileInEditText.Size = new Size(64, 15);
            lblAppFileInEditText.TabIndex = 6;
            lblAppFileInEditText.Text = "File in Edit:";
            // 
            // lblAppFileInEditValue
            // 
            lblAppFileInEditValue.AutoSize = true;
            lblAppFileInEditValue.Location = new Point(80, 7);
            lblAppFileInEditValue.Margin = new Padding(4, 0, 4, 0);
            lblAppFileInEditValue.Name = "lblAppFileInEditValue";
            lblAppFileInEditValue.Size = new Size(34, 15);
            lblAppFileInEditValue.TabIndex = 7;
            lblAppFileInEditValue.Text = "none";
            // 
            // textBox1
            // 
            textBox1.Location = new Point(62, 7);
            textBox1.Margin = new Padding(4, 3, 4, 3);
            textBox1.Name = "textBox1";
            textBox1.Size = new Size(372, 23);
            textBox1.TabIndex = 8;
            textBox1.TextChanged += textBox1_TextChanged;
            // 
            // btnAppClearSearch
            // 
            btnAppClearSearch.Location = new Point(442, 5);
            btnAppClearSearch.Margin = new Padding(4, 3, 4, 3);
            btnAppClearSearch.Name = "btnAppClearSearch";
            btnAppClearSearch.Size = new Size(75, 25);
            btnAppClearSearch.TabIndex = 9;
            btnAppClearSearch.Text = "Clear";
            btnAppClearSearch.UseVisualStyleBackColor = true;
            btnAppClearSearch.Click += btnAppClearSearch_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(9, 10);
            label3.Margin = new Padding(4, 0, 4, 0);
            label3.Name = "label3";
            label3.Size = new Size(45, 15);
            label3.TabIndex = 10;
            label3.Text = "Search:";
            // 
            // tabControl1
            // 
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Dock = DockStyle.Fill;
            tabControl1.Location = new Point(0, 0);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new Size(1129, 602);
            tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(dataGridView1);
            tabPage1.Controls.Add(pnlSearch);
            tabPage1.Controls.Add(pnlAppButton);
            tabPage1.Controls.Add(pnlHeader);
            tabPage1.Location = new Point(4, 24);
            tabPage1.Name = "tabPage1";
            tabPage1.Size = new Size(1121, 574);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "SW Theme";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // pnlSearch
            // 
            pnlSearch.Controls.Add(textBox1);
            pnlSearch.Controls.Add(label3);
            pnlSearch.Controls.Add(btnAppClearSearch);
            pnlSearch.Dock = DockStyle.Top;
            pnlSearch.Location = new Point(200, 29);
            pnlSearch.Name = "pnlSearch";
            pnlSearch.Size = new Size(921, 37);
            pnlSearch.TabIndex = 11;
            // 
            // pnlAppButton
            // 
            pnlAppButton.Controls.Add(btnMakeRandom);
            pnlAppButton.Controls.Add(btnAppMarkForStartup);
            pnlAppButton.Controls.Add(btnAppSaveFileAs);
            pnlAppButton.Controls.Add(btnAppSaveFile);
            pnlAppButton.Controls.Add(btnAppLoadFile);
            pnlAppButton.Dock = DockStyle.Left;
            pnlAppButton.Location = new Point(0, 29);
            pnlAppButton.Name = "pnlAppButton";
            pnlAppButton.Size = new Size(200, 545);
            pnlAppButton.TabIndex = 13;
            // 
            // btnAppMarkForStartup
            // 
            btnAppMarkForStartup.Dock = DockStyle.Top;
            btnAppMarkForStartup.Location = new Point(0, 81);
            btnAppMarkForStartup.Margin = new Padding(4, 3, 4, 10);
            btnAppMarkForStartup.Name = "btnAppMarkForStartup";
            btnAppMarkForStartup.Size = new Size(200, 27);
            btnAppMarkForStartup.TabIndex = 8;
            btnAppMarkForStartup.Text = "Mark as custom";
            btnAppMarkForStartup.UseVisualStyleBackColor = true;
            btnAppMarkForStartup.Click += btnAppMarkForStartup_Click;
            // 
            // pnlHeader
            // 
            pnlHeader.Controls.Add(lblAppFileInEditValue);
            pnlHeader.Controls.Add(lblAppFileInEditText);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new Size(1121, 29);
            pnlHeader.TabIndex = 12;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(pgWlProperties);
            tabPage2.Controls.Add(pnlWlButtons);
            tabPage2.Controls.Add(pnlTop);
            tabPage2.Location = new Point(4, 24);
            tabPage2.Name = "tabPage2";
            tabPage2.Size = new Size(1121, 574);
            tabPage2.TabIndex = 0;
            tabPage2.Text = "WeifenLuo Theme";
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // pgWlProperties
            // 
            pgWlProperties.Dock = DockStyle.Fill;
            pgWlProperties.Location = new Point(200, 38);
            pgWlProperties.Name = "pgWlProperties";
            pgWlProperties.Size = new Size(921, 536);
            pgWlProperties.TabIndex = 0;
            // 
            // pnlWlButtons
            // 
            pnlWlButtons.Controls.Add(btnWlMarkForStartup);
            pnlWlButtons.Controls.Add(btnWlSaveAs);
            pnlWlButtons.Controls.Add(btnWlSave);
            pnlWlButtons.Controls.Add(btnWlResetDefaults);
            pnlWlButtons.Controls.Add(btnWlApply);
            pnlWlButtons.Controls.Add(btnWlLoadFile);
            pnlWlButtons.Dock = DockStyle.Left;
            pnlWlButtons.Location = new Point(0, 38);
            pnlWlButtons.Name = "pnlWlButtons";
            pnlWlButtons.Size = new Size(200, 536);
            pnlWlButtons.TabIndex = 6;
            // 
            // btnWlMarkForStartup
            // 
            btnWlMarkForStartup.Dock = DockStyle.Top;
            btnWlMarkForStartup.Location = new Point(0, 135);
            btnWlMarkForStartup.Margin = new Padding(4, 3, 4, 10);
            btnWlMarkForStartup.Name = "btnWlMarkForStartup";
            btnWlMarkForStartup.Size = new Size(200, 27);
            btnWlMarkForStartup.TabIndex = 7;
            btnWlMarkForStartup.Text = "Mark as custom";
            btnWlMarkForStartup.UseVisualStyleBackColor = true;
            btnWlMarkForStartup.Click += btnWlMarkForStartup_Click;
            // 
            // btnWlSaveAs
            // 
            btnWlSaveAs.Dock = DockStyle.Top;
            btnWlSaveAs.Location = new Point(0, 108);
            btnWlSaveAs.Margin = new Padding(4, 3, 4, 10);
            btnWlSaveAs.Name = "btnWlSaveAs";
            btnWlSaveAs.Size = new Size(200, 27);
            btnWlSaveAs.TabIndex = 6;
            btnWlSaveAs.Text = "Save File As...";
            btnWlSaveAs.UseVisualStyleBackColor = true;
            btnWlSaveAs.Click += btnWlSaveAs_Click;
            // 
            // btnWlSave
            // 
            btnWlSave.Dock = DockStyle.Top;
            btnWlSave.Location = new Point(0, 81);
            btnWlSave.Margin = new Padding(4, 3, 4, 10);
            btnWlSave.Name = "btnWlSave";
            btnWlSave.Size = new Size(200, 27);
            btnWlSave.TabIndex = 2;
            btnWlSave.Text = "Save File";
            btnWlSave.UseVisualStyleBackColor = true;
            btnWlSave.Click += btnWlSave_Click;
            // 
            // btnWlResetDefaults
            // 
            btnWlResetDefaults.Dock = DockStyle.Top;
            btnWlResetDefaults.Location = new Point(0, 54);
            btnWlResetDefaults.Margin = new Padding(4, 3, 4, 10);
            btnWlResetDefaults.Name = "btnWlResetDefaults";
            btnWlResetDefaults.Size = new Size(200, 27);
            btnWlResetDefaults.TabIndex = 4;
            btnWlResetDefaults.Text = "Reset to default";
            btnWlResetDefaults.UseVisualStyleBackColor = true;
            btnWlResetDefaults.Click += btnWlResetDefaults_Click;
            // 
            // btnWlApply
            // 
            btnWlApply.Dock = DockStyle.Top;
            btnWlApply.Location = new Point(0, 27);
            btnWlApply.Margin = new Padding(4, 3, 4, 10);
            btnWlApply.Name = "btnWlApply";
            btnWlApply.Size = new Size(200, 27);
            btnWlApply.TabIndex = 5;
            btnWlApply.Text = "Apply";
            btnWlApply.UseVisualStyleBackColor = true;
            btnWlApply.Click += btnWlApply_Click;
            // 
            // btnWlLoadFile
            // 
            btnWlLoadFile.Dock = DockStyle.Top;
            btnWlLoadFile.Location = new Point(0, 0);
            btnWlLoadFile.Margin = new Padding(4, 3, 4, 10);
            btnWlLoadFile.Name = "btnWlLoadFile";
            btnWlLoadFile.Size = new Size(200, 27);
            btnWlLoadFile.TabIndex = 3;
            btnWlLoadFile.Text = "Load File";
            btnWlLoadFile.UseVisualStyleBackColor = true;
            btnWlLoadFile.Click += btnWlLoadFile_Click;
            // 
            // pnlTop
            // 
            pnlTop.Controls.Add(lblWLFileInEditValue);
            pnlTop.Controls.Add(lblWLFileInEditText);
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Location = new Point(0, 0);
            pnlTop.Name = "pnlTop";
            pnlTop.Size = new Size(1121, 38);
            pnlTop.TabIndex = 7;
            // 
            // lblWLFileInEditValue
            // 
            lblWLFileInEditValue.AutoSize = true;
            lblWLFileInEditValue.Location = new Point(76, 11);
            lblWLFileInEditValue.Margin = new Padding(4, 0, 4, 0);
            lblWLFileInEditValue.Name = "lblWLFileInEditValue";
            lblWLFileInEditValue.Size = new Size(34, 15);
            lblWLFileInEditValue.TabIndex = 9;
            lblWLFileInEditValue.Text = "none";
            // 
            // lblWLFileInEditText
            // 
            lblWLFileInEditText.AutoSize = true;
            lblWLFileInEditText.Location = new Point(4, 11);
            lblWLFileInEditText.Margin = new Padding(4, 0, 4, 0);
            lblWLFileInEditText.Name = "lblWLFileInEditText";
            lblWLFileInEditText.Size = new Size(64, 15);
            lblWLFileInEditText.TabIndex = 8;
            lblWLFileInEditText.Text = "File in Edit:";
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(pnlColorButtons);
            tabPage3.Controls.Add(pnlIconsHeader);
            tabPage3.Controls.Add(pnlFileButtons);
            tabPage3.Location = new Point(4, 24);
            tabPage3.Name = "tabPage3";
            tabPage3.Size = new Size(1121, 574);
            tabPage3.TabIndex = 1;
            tabPage3.Text = "Icons";
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // pnlColorButtons
            // 
            pnlColorButtons.Controls.Add(btnSWMessageBoxIcon);
            pnlColorButtons.Controls.Add(btnSandwichLogoTextOption2);
            pnlColorButtons.Controls.Add(btnSandwichLogoTextOption1);
            pnlColorButtons.Controls.Add(btnSandwichLogoOption2);
            pnlColorButtons.Controls.Add(btnSandwichLogoOption1);
            pnlColorButtons.Controls.Add(btnButtonOption2Pressed);
            pnlColorButtons.Controls.Add(btnButtonOption2Disabled);
            pnlColorButtons.Controls.Add(btnButtonOption2Enabled);
            pnlColorButtons.Controls.Add(btnButtonOption1Disabled);
            pnlColorButtons.Controls.Add(btnButtonOption1Enabled);
            pnlColorButtons.Controls.Add(btnMenuStripDisabled);
            pnlColorButtons.Controls.Add(btnMenuStripEnabled);
            pnlColorButtons.Controls.Add(btnSetTabIcon);
            pnlColorButtons.Dock = DockStyle.Left;
            pnlColorButtons.Location = new Point(200, 38);
            pnlColorButtons.Name = "pnlColorButtons";
            pnlColorButtons.Size = new Size(200, 536);
            pnlColorButtons.TabIndex = 25;
            // 
            // btnSWMessageBoxIcon
            // 
            btnSWMessageBoxIcon.Dock = DockStyle.Top;
            btnSWMessageBoxIcon.Location = new Point(0, 324);
            btnSWMessageBoxIcon.Name = "btnSWMessageBoxIcon";
            btnSWMessageBoxIcon.Size = new Size(200, 27);
            btnSWMessageBoxIcon.TabIndex = 22;
            btnSWMessageBoxIcon.Text = "SWMessageBoxIcon";
            btnSWMessageBoxIcon.UseVisualStyleBackColor = true;
            btnSWMessageBoxIcon.Click += btnSetIconColor;
            // 
            // btnSandwichLogoTextOption2
            // 
            btnSandwichLogoTextOption2.Dock = DockStyle.Top;
            btnSandwichLogoTextOption2.Location = new Point(0, 297);
            btnSandwichLogoTextOption2.Name = "btnSandwichLogoTextOption2";
            btnSandwichLogoTextOption2.Size = new Size(200, 27);
            btnSandwichLogoTextOption2.TabIndex = 20;
            btnSandwichLogoTextOption2.Text = "SandwichLogoTextOption2";
            btnSandwichLogoTextOption2.UseVisualStyleBackColor = true;
            btnSandwichLogoTextOption2.Click += btnSetIconColor;
            // 
            // btnSandwichLogoTextOption1
            // 
            btnSandwichLogoTextOption1.Dock = DockStyle.Top;
            btnSandwichLogoTextOption1.Location = new Point(0, 270);
            btnSandwichLogoTextOption1.Name = "btnSandwichLogoTextOption1";
            btnSandwichLogoTextOption1.Size = new Size(200, 27);
            btnSandwichLogoTextOption1.TabIndex = 19;
            btnSandwichLogoTextOption1.Text = "SandwichLogoTextOption1";
            btnSandwichLogoTextOption1.UseVisualStyleBackColor = true;
            btnSandwichLogoTextOption1.Click += btnSetIconColor;
            // 
            // btnSandwichLogoOption2
            // 
            btnSandwichLogoOption2.Dock = DockStyle.Top;
            btnSandwichLogoOption2.Location = new Point(0, 243);
            btnSandwichLogoOption2.Name = "btnSandwichLogoOption2";
            btnSandwichLogoOption2.Size = new Size(200, 27);
            btnSandwichLogoOption2.TabIndex = 18;
            btnSandwichLogoOption2.Text = "SandwichLogoOption2";
            btnSandwichLogoOption2.UseVisualStyleBackColor = true;
            btnSandwichLogoOption2.Click += btnSetIconColor;
            // 
            // btnSandwichLogoOption1
            // 
            btnSandwichLogoOption1.Dock = DockStyle.Top;
            btnSandwichLogoOption1.Location = new Point(0, 216);
            btnSandwichLogoOption1.Name = "btnSandwichLogoOption1";
            btnSandwichLogoOption1.Size = new Size(200, 27);
            btnSandwichLogoOption1.TabIndex = 17;
            btnSandwichLogoOption1.Text = "SandwichLogoOption1";
            btnSandwichLogoOption1.UseVisualStyleBackColor = true;
            btnSandwichLogoOption1.Click += btnSetIconColor;
            // 
            // btnButtonOption2Pressed
            // 
            btnButtonOption2Pressed.Dock = DockStyle.Top;
            btnButtonOption2Pressed.Location = new Point(0, 189);
            btnButtonOption2Pressed.Name = "btnButtonOption2Pressed";
            btnButtonOption2Pressed.Size = new Size(200, 27);
            btnButtonOption2Pressed.TabIndex = 21;
            btnButtonOption2Pressed.Text = "ButtonOption2Pressed";
            btnButtonOption2Pressed.UseVisualStyleBackColor = true;
            btnButtonOption2Pressed.Click += btnSetIconColor;
            // 
            // btnButtonOption2Disabled
            // 
            btnButtonOption2Disabled.Dock = DockStyle.Top;
            btnButtonOption2Disabled.Location = new Point(0, 162);
            btnButtonOption2Disabled.Name = "btnButtonOption2Disabled";
            btnButtonOption2Disabled.Size = new Size(200, 27);
            btnButtonOption2Disabled.TabIndex = 16;
            btnButtonOption2Disabled.Text = "ButtonOption2Disabled";
            btnButtonOption2Disabled.UseVisualStyleBackColor = true;
            btnButtonOption2Disabled.Click += btnSetIconColor;
            // 
            // btnButtonOption2Enabled
            // 
            btnButtonOption2Enabled.Dock = DockStyle.Top;
            btnButtonOption2Enabled.Location = new Point(0, 135);
            btnButtonOption2Enabled.Name = "btnButtonOption2Enabled";
            btnButtonOption2Enabled.Size = new Size(200, 27);
            btnButtonOption2Enabled.TabIndex = 14;
            btnButtonOption2Enabled.Text = "ButtonOption2Enabled";
            btnButtonOption2Enabled.UseVisualStyleBackColor = true;
            btnButtonOption2Enabled.Click += btnSetIconColor;
            // 
            // btnButtonOption1Disabled
            // 
            btnButtonOption1Disabled.Dock = DockStyle.Top;
            btnButtonOption1Disabled.Location = new Point(0, 108);
            btnButtonOption1Disabled.Name = "btnButtonOption1Disabled";
            btnButtonOption1Disabled.Size = new Size(200, 27);
            btnButtonOption1Disabled.TabIndex = 15;
            btnButtonOption1Disabled.Text = "ButtonOption1Disabled";
            btnButtonOption1Disabled.UseVisualStyleBackColor = true;
            btnButtonOption1Disabled.Click += btnSetIconColor;
            // 
            // btnButtonOption1Enabled
            // 
            btnButtonOption1Enabled.Dock = DockStyle.Top;
            btnButtonOption1Enabled.Location = new Point(0, 81);
            btnButtonOption1Enabled.Name = "btnButtonOption1Enabled";
            btnButtonOption1Enabled.Size = new Size(200, 27);
            btnButtonOption1Enabled.TabIndex = 13;
            btnButtonOption1Enabled.Text = "ButtonOption1Enabled";
            btnButtonOption1Enabled.UseVisualStyleBackColor = true;
            btnButtonOption1Enabled.Click += btnSetIconColor;
            // 
            // btnMenuStripDisabled
            // 
            btnMenuStripDisabled.Dock = DockStyle.Top;
            btnMenuStripDisabled.Location = new Point(0, 54);
            btnMenuStripDisabled.Name = "btnMenuStripDisabled";
            btnMenuStripDisabled.Size = new Size(200, 27);
            btnMenuStripDisabled.TabIndex = 12;
            btnMenuStripDisabled.Text = "MenuStripDisabled";
            btnMenuStripDisabled.UseVisualStyleBackColor = true;
            btnMenuStripDisabled.Click += btnSetIconColor;
            // 
            // btnMenuStripEnabled
            // 
            btnMenuStripEnabled.Dock = DockStyle.Top;
            btnMenuStripEnabled.Location = new Point(0, 27);
            btnMenuStripEnabled.Name = "btnMenuStripEnabled";
            btnMenuStripEnabled.Size = new Size(200, 27);
            btnMenuStripEnabled.TabIndex = 11;
            btnMenuStripEnabled.Text = "MenuStripEnabled";
            btnMenuStripEnabled.UseVisualStyleBackColor = true;
            btnMenuStripEnabled.Click += btnSetIconColor;
            // 
            // btnSetTabIcon
            // 
            btnSetTabIcon.Dock = DockStyle.Top;
            btnSetTabIcon.Location = new Point(0, 0);
            btnSetTabIcon.Name = "btnSetTabIcon";
            btnSetTabIcon.Size = new Size(200, 27);
            btnSetTabIcon.TabIndex = 10;
            btnSetTabIcon.Text = "TabIcon";
            btnSetTabIcon.UseVisualStyleBackColor = true;
            btnSetTabIcon.Click += btnSetIconColor;
            // 
            // pnlIconsHeader
            // 
            pnlIconsHeader.Controls.Add(lblIconsFileValue);
            pnlIconsHeader.Controls.Add(lblIconsFileLabel);
            pnlIconsHeader.Dock = DockStyle.Top;
            pnlIconsHeader.Location = new Point(200, 0);
            pnlIconsHeader.Name = "pnlIconsHeader";
            pnlIconsHeader.Size = new Size(921, 38);
            pnlIconsHeader.TabIndex = 23;
            // 
            // lblIconsFileValue
            // 
            lblIconsFileValue.AutoSize = true;
            lblIconsFileValue.Location = new Point(76, 11);
            lblIconsFileValue.Margin = new Padding(4, 0, 4, 0);
            lblIconsFileValue.Name = "lblIconsFileValue";
            lblIconsFileValue.Size = new Size(34, 15);
            lblIconsFileValue.TabIndex = 9;
            lblIconsFileValue.Text = "none";
            // 
            // lblIconsFileLabel
            // 
            lblIconsFileLabel.AutoSize = true;
            lblIconsFileLabel.Location = new Point(4, 11);
            lblIconsFileLabel.Margin = new Padding(4, 0, 4, 0);
            lblIconsFileLabel.Name = "lblIconsFileLabel";
            lblIconsFileLabel.Size = new Size(64, 15);
            lblIconsFileLabel.TabIndex = 8;
            lblIconsFileLabel.Text = "File in Edit:";
            // 
            // pnlFileButtons
            // 
            pnlFileButtons.Controls.Add(btnIconMarkForCustom);
            pnlFileButtons.Controls.Add(btnIconSaveAs);
            pnlFileButtons.Controls.Add(btnIconSave);
            pnlFileButtons.Controls.Add(btnIconLoad);
            pnlFileButtons.Dock = DockStyle.Left;
            pnlFileButtons.Location = new Point(0, 0);
            pnlFileButtons.Name = "pnlFileButtons";
            pnlFileButtons.Size = new Size(200, 574);
            pnlFileButtons.TabIndex = 24;
            // 
            // btnIconMarkForCustom
            // 
            btnIconMarkForCustom.Dock = DockStyle.Top;
            btnIconMarkForCustom.Location = new Point(0, 81);
            btnIconMarkForCustom.Margin = new Padding(4, 3, 4, 10);
            btnIconMarkForCustom.Name = "btnIconMarkForCustom";
            btnIconMarkForCustom.Size = new Size(200, 27);
            btnIconMarkForCustom.TabIndex = 20;
            btnIconMarkForCustom.Text = "Mark as custom";
            btnIconMarkForCustom.UseVisualStyleBackColor = true;
            btnIconMarkForCustom.Click += btnIconMarkForCustom_Click;
            // 
            // btnIconSaveAs
            // 
            btnIconSaveAs.Dock = DockStyle.Top;
            btnIconSaveAs.Location = new Point(0, 54);
            btnIconSaveAs.Margin = new Padding(4, 3, 4, 10);
            btnIconSaveAs.Name = "btnIconSaveAs";
            btnIconSaveAs.Size = new Size(200, 27);
            btnIconSaveAs.TabIndex = 19;
            btnIconSaveAs.Text = "Save File As and update";
            btnIconSaveAs.UseVisualStyleBackColor = true;
            btnIconSaveAs.Click += btnIconSaveAs_Click;
            // 
            // btnIconSave
            // 
            btnIconSave.Dock = DockStyle.Top;
            btnIconSave.Location = new Point(0, 27);
            btnIconSave.Margin = new Padding(4, 3, 4, 10);
            btnIconSave.Name = "btnIconSave";
            btnIconSave.Size = new Size(200, 27);
            btnIconSave.TabIndex = 17;
            btnIconSave.Text = "Save File and update";
            btnIconSave.UseVisualStyleBackColor = true;
            btnIconSave.Click += btnIconSave_Click;
            // 
            // btnIconLoad
            // 
            btnIconLoad.Dock = DockStyle.Top;
            btnIconLoad.Location = new Point(0, 0);
            btnIconLoad.Margin = new Padding(4, 3, 4, 10);
            btnIconLoad.Name = "btnIconLoad";
            btnIconLoad.Size = new Size(200, 27);
            btnIconLoad.TabIndex = 18;
            btnIconLoad.Text = "Load File";
            btnIconLoad.UseVisualStyleBackColor = true;
            btnIconLoad.Click += btnIconLoad_Click;
            // 
            // btnMakeRandom
            // 
            btnMakeRandom.Dock = DockStyle.Top;
            btnMakeRandom.Location = new Point(0, 108);
            btnMakeRandom.Margin = new Padding(4, 3, 4, 10);
            btnMakeRandom.Name = "btnMakeRandom";
            btnMakeRandom.Size = new Size(200, 27);
            btnMakeRandom.TabIndex = 9;
            btnMakeRandom.Text = "Make Random Color File";
            btnMakeRandom.UseVisualStyleBackColor = true;
            btnMakeRandom.Click += btnMakeRandom_Click;
            // 
            // frmTheme
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1129, 602);
            Controls.Add(tabControl1);
            Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            Margin = new Padding(4, 3, 4, 3);
            Name = "frmTheme";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "frmTheme";
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            pnlSearch.ResumeLayout(false);
            pnlSearch.PerformLayout();
            pnlAppButton.ResumeLayout(false);
            pnlHeader.ResumeLayout(false);
            pnlHeader.PerformLayout();
            tabPage2.ResumeLayout(false);
            pnlWlButtons.ResumeLayout(false);
            pnlTop.ResumeLayout(false);
            pnlTop.PerformLayout();
            tabPage3.ResumeLayout(false);
            pnlColorButtons.ResumeLayout(false);
            pnlIconsHeader.ResumeLayout(false);
            pnlIconsHeader.PerformLayout();
            pnlFileButtons.ResumeLayout(false);
            ResumeLayout(false);
        }

        private Button btnAppLoadFile;
        private DataGridView dataGridView1;
        private Button btnAppSaveFileAs;
        private Button btnAppSaveFile;
        private DataGridViewTextBoxColumn Column5;
        private DataGridViewTextBoxColumn Column1;
        private DataGridViewTextBoxColumn Column2;
        private DataGridViewTextBoxColumn Column4;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn Column6;
        private Label lblAppFileInEditText;
        private Label lblAppFileInEditValue;
        private TextBox textBox1;
        private Button btnAppClearSearch;
        private Label label3;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private Panel pnlSearch;
        private Panel pnlHeader;
        private Panel pnlWlButtons;
        private Button btnWlApply;
        private Button btnWlSave;
        private Button btnWlResetDefaults;
        private Button btnWlLoadFile;
        private PropertyGrid pgWlProperties;
        private Panel pnlTop;
        private Label lblWLFileInEditValue;
        private Label lblWLFileInEditText;
        private Button btnWlSaveAs;
        private Button btnWlMarkForStartup;
        private TabPage tabPage3;
        private ColorDialog colorDialog1;
        private Button btnButtonOption2Disabled;
        private Button btnSetTabIcon;
        private Button btnButtonOption1Disabled;
        private Button btnButtonOption2Enabled;
        private Button btnButtonOption1Enabled;
        private Button btnMenuStripDisabled;
        private Button btnMenuStripEnabled;
        private Panel pnlColorButtons;
        private Panel pnlIconsHeader;
        private Label lblIconsFileValue;
        private Label lblIconsFileLabel;
        private Panel pnlFileButtons;
        private Button btnIconMarkForCustom;
        private Button btnIconSaveAs;
        private Button btnIconSave;
        private Button btnIconLoad;
        private Button btnSandwichLogoTextOption2;
        private Button btnSandwichLogoTextOption1;
        private Button btnSandwichLogoOption2;
        private Button btnSandwichLogoOption1;
        private Panel pnlAppButton;
        private Button btnAppMarkForStartup;
        private Button btnButtonOption2Pressed;
        private Button btnSWMessageBoxIcon;
        private Button btnMakeRandom;
    }
}
