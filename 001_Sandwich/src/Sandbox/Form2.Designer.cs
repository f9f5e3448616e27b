namespace Sandwich.Sandbox
{
    partial class Form2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form2));
            pnlNoKeyFile = new System.Windows.Forms.Panel();
            button3 = new System.Windows.Forms.Button();
            ucCustomButton6 = new Sandwich.CustomControls.swButton();
            button2 = new System.Windows.Forms.Button();
            ucCustomButton5 = new Sandwich.CustomControls.swButton();
            ucCustomCheckListBox3 = new Sandwich.CustomControls.swCheckListBox();
            ucCustomDateTimePicker1 = new Sandwich.CustomControls.swDateTimePicker();
            ucCustomDateTimePicker2 = new Sandwich.CustomControls.swDateTimePicker();
            ucCustomCheckListBox2 = new Sandwich.CustomControls.swCheckListBox();
            ucCustomCheckBox4 = new Sandwich.CustomControls.swCheckBox();
            ucCustomCheckBox3 = new Sandwich.CustomControls.swCheckBox();
            ucCustomCheckBox2 = new Sandwich.CustomControls.swCheckBox();
            ucCustomTextBox3 = new Sandwich.CustomControls.swTextBox();
            ucCustomLinkLabel2 = new Sandwich.CustomControls.swLinkLabel();
            panel3 = new System.Windows.Forms.Panel();
            ucCustomLinkLabel1 = new Sandwich.CustomControls.swLinkLabel();
            linkLabel1 = new System.Windows.Forms.LinkLabel();
            listBox1 = new System.Windows.Forms.ListBox();
            ucCustomCheckListBox1 = new Sandwich.CustomControls.swCheckListBox();
            checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            ucFormFooter1 = new Sandwich.CustomControls.swFormFooter();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ucCustomButton4 = new Sandwich.CustomControls.swButton();
            ucCustomButton3 = new Sandwich.CustomControls.swButton();
            panel2 = new System.Windows.Forms.Panel();
            ucCustomTextBox2 = new Sandwich.CustomControls.swTextBox();
            ucCustomTextBox1 = new Sandwich.CustomControls.swTextBox();
            ucPassphrase = new Sandwich.CustomControls.swTextBox();
            ucKeySecret = new Sandwich.CustomControls.swTextBox();
            ucKeyID = new Sandwich.CustomControls.swTextBox();
            ucAccountName = new Sandwich.CustomControls.swTextBox();
            ucCustomButton2 = new Sandwich.CustomControls.swButton();
            ucCustomDropDownMenu2 = new Sandwich.CustomControls.swDropDownMenu();
            button1 = new System.Windows.Forms.Button();
            panel1 = new System.Windows.Forms.Panel();
            ucCustomRadioButton2 = new Sandwich.CustomControls.swRadioButton();
            ucCustomRadioButton1 = new Sandwich.CustomControls.swRadioButton();
            ucCustomLabel6 = new Sandwich.CustomControls.swLabel();
            ucCustomLabel5 = new Sandwich.CustomControls.swLabel();
            ucCustomLabel4 = new Sandwich.CustomControls.swLabel();
            ucCustomLabel3 = new Sandwich.CustomControls.swLabel();
            ucCustomLabel2 = new Sandwich.CustomControls.swLabel();
            ucCustomLabel1 = new Sandwich.CustomControls.swLabel();
            ucCustomButton1 = new Sandwich.CustomControls.swButton();
            ucCustomCheckBox1 = new Sandwich.CustomControls.swCheckBox();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            Column2 = new System.Windows.Forms.DataGridViewLinkColumn();
            Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ucCustomDropDownMenu1 = new Sandwich.CustomControls.swDropDownMenu();
            menuStrip1 = new System.Windows.Forms.MenuStrip();
            testCloseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ucCustomToolStripMenuItem2 = new Sandwich.CustomControls.swToolStripMenuItem();
            ucCustomToolStripMenuItem3 = new Sandwich.CustomControls.swToolStripMenuItem();
            ucCustomToolStripMenuItem4 = new Sandwich.CustomControls.swToolStripMenuItem();
            ucCustomToolStripMenuItem1 = new Sandwich.CustomControls.swToolStripMenuItem();
            testIconToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            ucCustomToolStripMenuItem5 = new Sandwich.CustomControls.swToolStripMenuItem();
            ucCustomToolStripMenuItem6 = new Sandwich.CustomControls.swToolStripMenuItem();
            ucCustomToolStripMenuItem7 = new Sandwich.CustomControls.swToolStripMenuItem();
            testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            ucCustomToolStripMenuItem8 = new Sandwich.CustomControls.swToolStripMenuItem();
            ucCustomToolStripMenuItem9 = new Sandwich.CustomControls.swToolStripMenuItem();
            ucCustomToolStripMenuItem10 = new Sandwich.CustomControls.swToolStripMenuItem();
            ucCustomToolStripMenuItem11 = new Sandwich.CustomControls.swToolStripMenuItem();
            anotherTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            portfolioDashboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            balancesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            dMAToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            deleteItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            swDropDownMenu1 = new Sandwich.CustomControls.swDropDownMenu();
            pnlNoKeyFile.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            menuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // pnlNoKeyFile
            // 
            pnlNoKeyFile.AutoScroll = true;
            pnlNoKeyFile.AutoSize = true;
            pnlNoKeyFile.Controls.Add(swDropDownMenu1);
            pnlNoKeyFile.Controls.Add(button3);
            pnlNoKeyFile.Controls.Add(ucCustomButton6);
            pnlNoKeyFile.Controls.Add(button2);
            pnlNoKeyFile.Controls.Add(ucCustomButton5);
            pnlNoKeyFile.Controls.Add(ucCustomCheckListBox3);
            pnlNoKeyFile.Controls.Add(ucCustomDateTimePicker1);
            pnlNoKeyFile.Controls.Add(ucCustomDateTimePicker2);
            pnlNoKeyFile.Controls.Add(ucCustomCheckListBox2);
            pnlNoKeyFile.Controls.Add(ucCustomCheckBox4);
            pnlNoKeyFile.Controls.Add(ucCustomCheckBox3);
            pnlNoKeyFile.Controls.Add(ucCustomCheckBox2);
            pnlNoKeyFile.Controls.Add(ucCustomTextBox3);
            pnlNoKeyFile.Controls.Add(ucCustomLinkLabel2);
            pnlNoKeyFile.Controls.Add(panel3);
            pnlNoKeyFile.Controls.Add(ucCustomLinkLabel1);
            pnlNoKeyFile.Controls.Add(linkLabel1);
            pnlNoKeyFile.Controls.Add(listBox1);
            pnlNoKeyFile.Controls.Add(ucCustomCheckListBox1);
            pnlNoKeyFile.Controls.Add(checkedListBox1);
            pnlNoKeyFile.Controls.Add(ucFormFooter1);
            pnlNoKeyFile.Controls.Add(tableLayoutPanel1);
            pnlNoKeyFile.Controls.Add(panel2);
            pnlNoKeyFile.Controls.Add(ucCustomButton2);
            pnlNoKeyFile.Controls.Add(ucCustomDropDownMenu2);
            pnlNoKeyFile.Controls.Add(button1);
            pnlNoKeyFile.Controls.Add(panel1);
            pnlNoKeyFile.Controls.Add(ucCustomLabel6);
            pnlNoKeyFile.Controls.Add(ucCustomLabel5);
            pnlNoKeyFile.Controls.Add(ucCustomLabel4);
            pnlNoKeyFile.Controls.Add(ucCustomLabel3);
            pnlNoKeyFile.Controls.Add(ucCustomLabel2);
            pnlNoKeyFile.Controls.Add(ucCustomLabel1);
            pnlNoKeyFile.Controls.Add(ucCustomButton1);
            pnlNoKeyFile.Controls.Add(ucCustomCheckBox1);
            pnlNoKeyFile.Controls.Add(dataGridView1);
            pnlNoKeyFile.Controls.Add(ucCustomDropDownMenu1);
            pnlNoKeyFile.Controls.Add(menuStrip1);
            pnlNoKeyFile.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlNoKeyFile.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            pnlNoKeyFile.Location = new System.Drawing.Point(0, 0);
            pnlNoKeyFile.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            pnlNoKeyFile.Name = "pnlNoKeyFile";
            pnlNoKeyFile.Size = new System.Drawing.Size(1851, 943);
            pnlNoKeyFile.TabIndex = 122;
            // 
            // button3
            // 
            button3.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            button3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button3.ForeColor = System.Drawing.Color.White;
            button3.Image = (System.Drawing.Image)resources.GetObject("button3.Image");
            button3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button3.Location = new System.Drawing.Point(362, 288);
            button3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            button3.Name = "button3";
            button3.Size = new System.Drawing.Size(128, 65);
            button3.TabIndex = 60;
            button3.Text = "button3";
            button3.UseVisualStyleBackColor = false;
            // 
            // ucCustomButton6
            // 
            ucCustomButton6.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            ucCustomButton6.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            ucCustomButton6.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomButton6.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomButton6.FontStyle = System.Drawing.FontStyle.Regular;
            ucCustomButton6.Image = (System.Drawing.Image)resources.GetObject("ucCustomButton6.Image");
            ucCustomButton6.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucCustomButton6.ImageDisabled = null;
            ucCustomButton6.Location = new System.Drawing.Point(240, 147);
            ucCustomButton6.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomButton6.Name = "ucCustomButton6";
            ucCustomButton6.ShowBorder = true;
            ucCustomButton6.Size = new System.Drawing.Size(206, 45);
            ucCustomButton6.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucCustomButton6.TabIndex = 59;
            ucCustomButton6.Text = "ucCustomButton6";
            ucCustomButton6.UseVisualStyleBackColor = false;
            // 
            // button2
            // 
            button2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button2.ForeColor = System.Drawing.Color.FromArgb(37, 86, 95);
            button2.Image = (System.Drawing.Image)resources.GetObject("button2.Image");
            button2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            button2.Location = new System.Drawing.Point(362, 360);
            button2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(128, 65);
            button2.TabIndex = 58;
            button2.Text = "button2";
            button2.UseVisualStyleBackColor = true;
            // 
            // ucCustomButton5
            // 
            ucCustomButton5.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            ucCustomButton5.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            ucCustomButton5.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomButton5.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomButton5.FontStyle = System.Drawing.FontStyle.Regular;
            ucCustomButton5.Image = (System.Drawing.Image)resources.GetObject("ucCustomButton5.Image");
            ucCustomButton5.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            ucCustomButton5.ImageDisabled = null;
            ucCustomButton5.Location = new System.Drawing.Point(496, 82);
            ucCustomButton5.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomButton5.Name = "ucCustomButton5";
            ucCustomButton5.ShowBorder = true;
            ucCustomButton5.Size = new System.Drawing.Size(192, 52);
            ucCustomButton5.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucCustomButton5.TabIndex = 56;
            ucCustomButton5.Text = "ucCustomButton5";
            ucCustomButton5.UseVisualStyleBackColor = false;
            ucCustomButton5.Click += ucCustomButton5_Click;
            // 
            // ucCustomCheckListBox3
            // 
            ucCustomCheckListBox3.BorderStyle = System.Windows.Forms.BorderStyle.None;
            ucCustomCheckListBox3.FormattingEnabled = true;
            ucCustomCheckListBox3.Items.AddRange(new object[] { "Test 1", "Test 2", "Test 3", "Test 4" });
            ucCustomCheckListBox3.Location = new System.Drawing.Point(1113, 185);
            ucCustomCheckListBox3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomCheckListBox3.MultiColumn = true;
            ucCustomCheckListBox3.Name = "ucCustomCheckListBox3";
            ucCustomCheckListBox3.ShowBorder = false;
            ucCustomCheckListBox3.Size = new System.Drawing.Size(578, 18);
            ucCustomCheckListBox3.TabIndex = 55;
            // 
            // ucCustomDateTimePicker1
            // 
            ucCustomDateTimePicker1.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            ucCustomDateTimePicker1.BorderTickness = 1;
            ucCustomDateTimePicker1.CustomFormat = "dd-MM-yyyy";
            ucCustomDateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            ucCustomDateTimePicker1.Location = new System.Drawing.Point(93, 299);
            ucCustomDateTimePicker1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomDateTimePicker1.MinimumSize = new System.Drawing.Size(116, 35);
            ucCustomDateTimePicker1.Name = "ucCustomDateTimePicker1";
            ucCustomDateTimePicker1.ShowTextWhenDisabled = true;
            ucCustomDateTimePicker1.Size = new System.Drawing.Size(233, 35);
            ucCustomDateTimePicker1.TabIndex = 54;
            // 
            // ucCustomDateTimePicker2
            // 
            ucCustomDateTimePicker2.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            ucCustomDateTimePicker2.BorderTickness = 1;
            ucCustomDateTimePicker2.CustomFormat = "dd-MM-yyyy";
            ucCustomDateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            ucCustomDateTimePicker2.Location = new System.Drawing.Point(93, 358);
            ucCustomDateTimePicker2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomDateTimePicker2.MinimumSize = new System.Drawing.Size(116, 35);
            ucCustomDateTimePicker2.Name = "ucCustomDateTimePicker2";
            ucCustomDateTimePicker2.ShowTextWhenDisabled = true;
            ucCustomDateTimePicker2.Size = new System.Drawing.Size(233, 35);
            ucCustomDateTimePicker2.TabIndex = 53;
            // 
            // ucCustomCheckListBox2
            // 
            ucCustomCheckListBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            ucCustomCheckListBox2.FormattingEnabled = true;
            ucCustomCheckListBox2.Items.AddRange(new object[] { "Test 1", "Test 2", "Test 3", "Test 4" });
            ucCustomCheckListBox2.Location = new System.Drawing.Point(1113, 220);
            ucCustomCheckListBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomCheckListBox2.MultiColumn = true;
            ucCustomCheckListBox2.Name = "ucCustomCheckListBox2";
            ucCustomCheckListBox2.ShowBorder = true;
            ucCustomCheckListBox2.Size = new System.Drawing.Size(578, 18);
            ucCustomCheckListBox2.TabIndex = 52;
            // 
            // ucCustomCheckBox4
            // 
            ucCustomCheckBox4.Appearance = System.Windows.Forms.Appearance.Button;
            ucCustomCheckBox4.BoldFontOnCheck = false;
            ucCustomCheckBox4.CheckBoxText = "Remove Other Text";
            ucCustomCheckBox4.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            ucCustomCheckBox4.FlatAppearance.BorderSize = 0;
            ucCustomCheckBox4.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            ucCustomCheckBox4.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            ucCustomCheckBox4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomCheckBox4.HalfChecked = false;
            ucCustomCheckBox4.LightColorFont = false;
            ucCustomCheckBox4.Location = new System.Drawing.Point(1113, 118);
            ucCustomCheckBox4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomCheckBox4.Name = "ucCustomCheckBox4";
            ucCustomCheckBox4.Size = new System.Drawing.Size(177, 27);
            ucCustomCheckBox4.TabIndex = 50;
            ucCustomCheckBox4.UseVisualStyleBackColor = false;
            // 
            // ucCustomCheckBox3
            // 
            ucCustomCheckBox3.Appearance = System.Windows.Forms.Appearance.Button;
            ucCustomCheckBox3.BoldFontOnCheck = false;
            ucCustomCheckBox3.CheckBoxText = "Remove Other Text";
            ucCustomCheckBox3.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            ucCustomCheckBox3.FlatAppearance.BorderSize = 0;
            ucCustomCheckBox3.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            ucCustomCheckBox3.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            ucCustomCheckBox3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomCheckBox3.HalfChecked = false;
            ucCustomCheckBox3.LightColorFont = false;
            ucCustomCheckBox3.Location = new System.Drawing.Point(906, 155);
            ucCustomCheckBox3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomCheckBox3.Name = "ucCustomCheckBox3";
            ucCustomCheckBox3.Size = new System.Drawing.Size(177, 100);
            ucCustomCheckBox3.TabIndex = 49;
            ucCustomCheckBox3.UseVisualStyleBackColor = false;
            // 
            // ucCustomCheckBox2
            // 
            ucCustomCheckBox2.Appearance = System.Windows.Forms.Appearance.Button;
            ucCustomCheckBox2.BoldFontOnCheck = false;
            ucCustomCheckBox2.CheckBoxText = "Remove Other Text";
            ucCustomCheckBox2.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            ucCustomCheckBox2.FlatAppearance.BorderSize = 0;
            ucCustomCheckBox2.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            ucCustomCheckBox2.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            ucCustomCheckBox2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomCheckBox2.HalfChecked = false;
            ucCustomCheckBox2.LightColorFont = false;
            ucCustomCheckBox2.Location = new System.Drawing.Point(906, 118);
            ucCustomCheckBox2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomCheckBox2.Name = "ucCustomCheckBox2";
            ucCustomCheckBox2.Size = new System.Drawing.Size(177, 27);
            ucCustomCheckBox2.TabIndex = 48;
            ucCustomCheckBox2.UseVisualStyleBackColor = false;
            // 
            // ucCustomTextBox3
            // 
            ucCustomTextBox3.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            ucCustomTextBox3.Icon = "💎";
            ucCustomTextBox3.IsError = false;
            ucCustomTextBox3.Location = new System.Drawing.Point(569, 160);
            ucCustomTextBox3.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucCustomTextBox3.MultiLine = true;
            ucCustomTextBox3.Name = "ucCustomTextBox3";
            ucCustomTextBox3.Padding = new System.Windows.Forms.Padding(8, 8, 1, 1);
            ucCustomTextBox3.PlaceHolderText = "Placeholder";
            ucCustomTextBox3.ReadOnly = false;
            ucCustomTextBox3.ScrollBars = System.Windows.Forms.ScrollBars.None;
            ucCustomTextBox3.ShowFocusColor = true;
            ucCustomTextBox3.ShowIcon = false;
            ucCustomTextBox3.ShowPlaceHolderText = false;
            ucCustomTextBox3.ShowTextAbove = false;
            ucCustomTextBox3.ShowTextWhenDisabled = false;
            ucCustomTextBox3.Size = new System.Drawing.Size(234, 59);
            ucCustomTextBox3.TabIndex = 47;
            ucCustomTextBox3.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            ucCustomTextBox3.UsePasswordChar = false;
            // 
            // ucCustomLinkLabel2
            // 
            ucCustomLinkLabel2.AutoSize = true;
            ucCustomLinkLabel2.DisabledLinkColor = System.Drawing.Color.Gray;
            ucCustomLinkLabel2.HideInPrivacyMode = false;
            ucCustomLinkLabel2.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            ucCustomLinkLabel2.Location = new System.Drawing.Point(318, 107);
            ucCustomLinkLabel2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLinkLabel2.Name = "ucCustomLinkLabel2";
            ucCustomLinkLabel2.PrivacyModeReplacementText = "***";
            ucCustomLinkLabel2.Size = new System.Drawing.Size(118, 15);
            ucCustomLinkLabel2.TabIndex = 46;
            ucCustomLinkLabel2.TabStop = true;
            ucCustomLinkLabel2.Text = "ucCustomLinkLabel2";
            // 
            // panel3
            // 
            panel3.BackColor = System.Drawing.Color.Gray;
            panel3.Location = new System.Drawing.Point(89, 612);
            panel3.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel3.Name = "panel3";
            panel3.Size = new System.Drawing.Size(276, 175);
            panel3.TabIndex = 45;
            // 
            // ucCustomLinkLabel1
            // 
            ucCustomLinkLabel1.AutoSize = true;
            ucCustomLinkLabel1.DisabledLinkColor = System.Drawing.Color.Gray;
            ucCustomLinkLabel1.HideInPrivacyMode = false;
            ucCustomLinkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            ucCustomLinkLabel1.Location = new System.Drawing.Point(318, 75);
            ucCustomLinkLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLinkLabel1.Name = "ucCustomLinkLabel1";
            ucCustomLinkLabel1.PrivacyModeReplacementText = "***";
            ucCustomLinkLabel1.Size = new System.Drawing.Size(118, 15);
            ucCustomLinkLabel1.TabIndex = 44;
            ucCustomLinkLabel1.TabStop = true;
            ucCustomLinkLabel1.Text = "ucCustomLinkLabel1";
            // 
            // linkLabel1
            // 
            linkLabel1.AutoSize = true;
            linkLabel1.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            linkLabel1.Location = new System.Drawing.Point(399, 140);
            linkLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new System.Drawing.Size(60, 15);
            linkLabel1.TabIndex = 43;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "linkLabel1";
            // 
            // listBox1
            // 
            listBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            listBox1.ForeColor = System.Drawing.Color.Red;
            listBox1.FormattingEnabled = true;
            listBox1.ItemHeight = 15;
            listBox1.Location = new System.Drawing.Point(881, 632);
            listBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            listBox1.Name = "listBox1";
            listBox1.Size = new System.Drawing.Size(140, 77);
            listBox1.TabIndex = 42;
            // 
            // ucCustomCheckListBox1
            // 
            ucCustomCheckListBox1.CheckOnClick = true;
            ucCustomCheckListBox1.FormattingEnabled = true;
            ucCustomCheckListBox1.Location = new System.Drawing.Point(1078, 390);
            ucCustomCheckListBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomCheckListBox1.Name = "ucCustomCheckListBox1";
            ucCustomCheckListBox1.ShowBorder = false;
            ucCustomCheckListBox1.Size = new System.Drawing.Size(212, 130);
            ucCustomCheckListBox1.TabIndex = 41;
            // 
            // checkedListBox1
            // 
            checkedListBox1.BackColor = System.Drawing.Color.White;
            checkedListBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            checkedListBox1.CheckOnClick = true;
            checkedListBox1.ForeColor = System.Drawing.Color.FromArgb(37, 86, 95);
            checkedListBox1.FormattingEnabled = true;
            checkedListBox1.Location = new System.Drawing.Point(925, 342);
            checkedListBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            checkedListBox1.Name = "checkedListBox1";
            checkedListBox1.Size = new System.Drawing.Size(202, 36);
            checkedListBox1.TabIndex = 40;
            // 
            // ucFormFooter1
            // 
            ucFormFooter1.AcceptButtonEnabled = true;
            ucFormFooter1.AcceptButtonText = "Proceed";
            ucFormFooter1.BackColor = System.Drawing.Color.White;
            ucFormFooter1.CancelButtonEnabled = true;
            ucFormFooter1.CancelButtonText = "Cancel";
            ucFormFooter1.Location = new System.Drawing.Point(402, 572);
            ucFormFooter1.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucFormFooter1.Name = "ucFormFooter1";
            ucFormFooter1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
            ucFormFooter1.ShowSideBorders = false;
            ucFormFooter1.ShowTopBorder = true;
            ucFormFooter1.Size = new System.Drawing.Size(579, 53);
            ucFormFooter1.TabIndex = 39;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.BackColor = System.Drawing.Color.Red;
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            tableLayoutPanel1.Controls.Add(ucCustomButton4, 1, 0);
            tableLayoutPanel1.Controls.Add(ucCustomButton3, 0, 0);
            tableLayoutPanel1.Location = new System.Drawing.Point(240, 688);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 1;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 53F));
            tableLayoutPanel1.Size = new System.Drawing.Size(448, 53);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // ucCustomButton4
            // 
            ucCustomButton4.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            ucCustomButton4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomButton4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomButton4.FontStyle = System.Drawing.FontStyle.Regular;
            ucCustomButton4.Image = null;
            ucCustomButton4.ImageDisabled = null;
            ucCustomButton4.Location = new System.Drawing.Point(228, 3);
            ucCustomButton4.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomButton4.Name = "ucCustomButton4";
            ucCustomButton4.ShowBorder = true;
            ucCustomButton4.Size = new System.Drawing.Size(88, 27);
            ucCustomButton4.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucCustomButton4.TabIndex = 1;
            ucCustomButton4.Text = "ucCustomButton4";
            ucCustomButton4.UseVisualStyleBackColor = true;
            // 
            // ucCustomButton3
            // 
            ucCustomButton3.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
            ucCustomButton3.Dock = System.Windows.Forms.DockStyle.Fill;
            ucCustomButton3.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            ucCustomButton3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomButton3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomButton3.FontStyle = System.Drawing.FontStyle.Regular;
            ucCustomButton3.Image = null;
            ucCustomButton3.ImageDisabled = null;
            ucCustomButton3.Location = new System.Drawing.Point(0, 0);
            ucCustomButton3.Margin = new System.Windows.Forms.Padding(0);
            ucCustomButton3.Name = "ucCustomButton3";
            ucCustomButton3.ShowBorder = true;
            ucCustomButton3.Size = new System.Drawing.Size(224, 53);
            ucCustomButton3.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucCustomButton3.TabIndex = 0;
            ucCustomButton3.Text = "ucCustomButton3";
            ucCustomButton3.UseVisualStyleBackColor = false;
            // 
            // panel2
            // 
            panel2.Controls.Add(ucCustomTextBox2);
            panel2.Controls.Add(ucCustomTextBox1);
            panel2.Controls.Add(ucPassphrase);
            panel2.Controls.Add(ucKeySecret);
            panel2.Controls.Add(ucKeyID);
            panel2.Controls.Add(ucAccountName);
            panel2.Location = new System.Drawing.Point(533, 246);
            panel2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(355, 317);
            panel2.TabIndex = 37;
            // 
            // ucCustomTextBox2
            // 
            ucCustomTextBox2.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            ucCustomTextBox2.Dock = System.Windows.Forms.DockStyle.Top;
            ucCustomTextBox2.Icon = "🎟️";
            ucCustomTextBox2.IsError = false;
            ucCustomTextBox2.Location = new System.Drawing.Point(0, 205);
            ucCustomTextBox2.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucCustomTextBox2.MultiLine = false;
            ucCustomTextBox2.Name = "ucCustomTextBox2";
            ucCustomTextBox2.Padding = new System.Windows.Forms.Padding(36, 16, 8, 3);
            ucCustomTextBox2.PlaceHolderText = "Passphrase";
            ucCustomTextBox2.ReadOnly = false;
            ucCustomTextBox2.ScrollBars = System.Windows.Forms.ScrollBars.None;
            ucCustomTextBox2.ShowFocusColor = true;
            ucCustomTextBox2.ShowIcon = true;
            ucCustomTextBox2.ShowPlaceHolderText = true;
            ucCustomTextBox2.ShowTextAbove = false;
            ucCustomTextBox2.ShowTextWhenDisabled = false;
            ucCustomTextBox2.Size = new System.Drawing.Size(355, 35);
            ucCustomTextBox2.TabIndex = 48;
            ucCustomTextBox2.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            ucCustomTextBox2.UsePasswordChar = false;
            // 
            // ucCustomTextBox1
            // 
            ucCustomTextBox1.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            ucCustomTextBox1.Dock = System.Windows.Forms.DockStyle.Top;
            ucCustomTextBox1.Icon = "D";
            ucCustomTextBox1.IsError = false;
            ucCustomTextBox1.Location = new System.Drawing.Point(0, 140);
            ucCustomTextBox1.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucCustomTextBox1.MultiLine = true;
            ucCustomTextBox1.Name = "ucCustomTextBox1";
            ucCustomTextBox1.Padding = new System.Windows.Forms.Padding(36, 16, 8, 3);
            ucCustomTextBox1.PlaceHolderText = "Description";
            ucCustomTextBox1.ReadOnly = false;
            ucCustomTextBox1.ScrollBars = System.Windows.Forms.ScrollBars.None;
            ucCustomTextBox1.ShowFocusColor = true;
            ucCustomTextBox1.ShowIcon = true;
            ucCustomTextBox1.ShowPlaceHolderText = true;
            ucCustomTextBox1.ShowTextAbove = true;
            ucCustomTextBox1.ShowTextWhenDisabled = false;
            ucCustomTextBox1.Size = new System.Drawing.Size(355, 65);
            ucCustomTextBox1.TabIndex = 48;
            ucCustomTextBox1.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            ucCustomTextBox1.UsePasswordChar = false;
            // 
            // ucPassphrase
            // 
            ucPassphrase.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            ucPassphrase.Dock = System.Windows.Forms.DockStyle.Top;
            ucPassphrase.Icon = "🔒";
            ucPassphrase.IsError = false;
            ucPassphrase.Location = new System.Drawing.Point(0, 105);
            ucPassphrase.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucPassphrase.MultiLine = false;
            ucPassphrase.Name = "ucPassphrase";
            ucPassphrase.Padding = new System.Windows.Forms.Padding(36, 16, 8, 3);
            ucPassphrase.PlaceHolderText = "Passphrase";
            ucPassphrase.ReadOnly = false;
            ucPassphrase.ScrollBars = System.Windows.Forms.ScrollBars.None;
            ucPassphrase.ShowFocusColor = true;
            ucPassphrase.ShowIcon = true;
            ucPassphrase.ShowPlaceHolderText = true;
            ucPassphrase.ShowTextAbove = true;
            ucPassphrase.ShowTextWhenDisabled = false;
            ucPassphrase.Size = new System.Drawing.Size(355, 35);
            ucPassphrase.TabIndex = 47;
            ucPassphrase.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            ucPassphrase.UsePasswordChar = false;
            // 
            // ucKeySecret
            // 
            ucKeySecret.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            ucKeySecret.Dock = System.Windows.Forms.DockStyle.Top;
            ucKeySecret.Icon = "🔑";
            ucKeySecret.IsError = false;
            ucKeySecret.Location = new System.Drawing.Point(0, 70);
            ucKeySecret.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucKeySecret.MultiLine = false;
            ucKeySecret.Name = "ucKeySecret";
            ucKeySecret.Padding = new System.Windows.Forms.Padding(36, 16, 8, 3);
            ucKeySecret.PlaceHolderText = "Key Secret";
            ucKeySecret.ReadOnly = false;
            ucKeySecret.ScrollBars = System.Windows.Forms.ScrollBars.None;
            ucKeySecret.ShowFocusColor = true;
            ucKeySecret.ShowIcon = true;
            ucKeySecret.ShowPlaceHolderText = true;
            ucKeySecret.ShowTextAbove = true;
            ucKeySecret.ShowTextWhenDisabled = false;
            ucKeySecret.Size = new System.Drawing.Size(355, 35);
            ucKeySecret.TabIndex = 46;
            ucKeySecret.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            ucKeySecret.UsePasswordChar = false;
            // 
            // ucKeyID
            // 
            ucKeyID.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            ucKeyID.Dock = System.Windows.Forms.DockStyle.Top;
            ucKeyID.Icon = "🔑";
            ucKeyID.IsError = false;
            ucKeyID.Location = new System.Drawing.Point(0, 35);
            ucKeyID.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucKeyID.MultiLine = false;
            ucKeyID.Name = "ucKeyID";
            ucKeyID.Padding = new System.Windows.Forms.Padding(36, 16, 8, 3);
            ucKeyID.PlaceHolderText = "Key ID";
            ucKeyID.ReadOnly = false;
            ucKeyID.ScrollBars = System.Windows.Forms.ScrollBars.None;
            ucKeyID.ShowFocusColor = true;
            ucKeyID.ShowIcon = true;
            ucKeyID.ShowPlaceHolderText = true;
            ucKeyID.ShowTextAbove = true;
            ucKeyID.ShowTextWhenDisabled = false;
            ucKeyID.Size = new System.Drawing.Size(355, 35);
            ucKeyID.TabIndex = 45;
            ucKeyID.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            ucKeyID.UsePasswordChar = false;
            // 
            // ucAccountName
            // 
            ucAccountName.BorderStyle = Sandwich.CustomControls.swBorderStyle.UnderLine;
            ucAccountName.Dock = System.Windows.Forms.DockStyle.Top;
            ucAccountName.Icon = "👤";
            ucAccountName.IsError = false;
            ucAccountName.Location = new System.Drawing.Point(0, 0);
            ucAccountName.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            ucAccountName.MultiLine = false;
            ucAccountName.Name = "ucAccountName";
            ucAccountName.Padding = new System.Windows.Forms.Padding(36, 16, 8, 3);
            ucAccountName.PlaceHolderText = "Account Name";
            ucAccountName.ReadOnly = false;
            ucAccountName.ScrollBars = System.Windows.Forms.ScrollBars.None;
            ucAccountName.ShowFocusColor = true;
            ucAccountName.ShowIcon = true;
            ucAccountName.ShowPlaceHolderText = true;
            ucAccountName.ShowTextAbove = true;
            ucAccountName.ShowTextWhenDisabled = false;
            ucAccountName.Size = new System.Drawing.Size(355, 35);
            ucAccountName.TabIndex = 44;
            ucAccountName.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            ucAccountName.UsePasswordChar = false;
            // 
            // ucCustomButton2
            // 
            ucCustomButton2.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            ucCustomButton2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomButton2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomButton2.FontStyle = System.Drawing.FontStyle.Regular;
            ucCustomButton2.Image = (System.Drawing.Image)resources.GetObject("ucCustomButton2.Image");
            ucCustomButton2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            ucCustomButton2.ImageDisabled = null;
            ucCustomButton2.Location = new System.Drawing.Point(303, 220);
            ucCustomButton2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomButton2.Name = "ucCustomButton2";
            ucCustomButton2.ShowBorder = true;
            ucCustomButton2.Size = new System.Drawing.Size(206, 45);
            ucCustomButton2.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucCustomButton2.TabIndex = 36;
            ucCustomButton2.Text = "ucCustomButton2";
            ucCustomButton2.UseVisualStyleBackColor = false;
            ucCustomButton2.Click += ucCustomButton2_Click;
            // 
            // ucCustomDropDownMenu2
            // 
            ucCustomDropDownMenu2.AllowEmptyDropDownOpen = false;
            ucCustomDropDownMenu2.AllowSingleItemDrop = true;
            ucCustomDropDownMenu2.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            ucCustomDropDownMenu2.DisplayMember = null;
            ucCustomDropDownMenu2.DropDownOpen = false;
            ucCustomDropDownMenu2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomDropDownMenu2.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            ucCustomDropDownMenu2.HasSubItems = false;
            ucCustomDropDownMenu2.HighlightSelectedItem = true;
            ucCustomDropDownMenu2.IsError = false;
            ucCustomDropDownMenu2.IsSelected = false;
            ucCustomDropDownMenu2.Location = new System.Drawing.Point(940, 284);
            ucCustomDropDownMenu2.Margin = new System.Windows.Forms.Padding(0);
            ucCustomDropDownMenu2.Name = "ucCustomDropDownMenu2";
            ucCustomDropDownMenu2.Renderer = null;
            ucCustomDropDownMenu2.SelectedItem = null;
            ucCustomDropDownMenu2.Size = new System.Drawing.Size(229, 42);
            ucCustomDropDownMenu2.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucCustomDropDownMenu2.TabIndex = 35;
            ucCustomDropDownMenu2.UseVisualStyleBackColor = false;
            // 
            // button1
            // 
            button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            button1.ForeColor = System.Drawing.Color.Red;
            button1.Location = new System.Drawing.Point(71, 436);
            button1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(88, 27);
            button1.TabIndex = 30;
            button1.Text = "button1";
            button1.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            panel1.Controls.Add(ucCustomRadioButton2);
            panel1.Controls.Add(ucCustomRadioButton1);
            panel1.Location = new System.Drawing.Point(71, 486);
            panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(439, 59);
            panel1.TabIndex = 28;
            // 
            // ucCustomRadioButton2
            // 
            ucCustomRadioButton2.Appearance = System.Windows.Forms.Appearance.Button;
            ucCustomRadioButton2.AutoSize = true;
            ucCustomRadioButton2.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            ucCustomRadioButton2.FontBold = false;
            ucCustomRadioButton2.FontSize = 9F;
            ucCustomRadioButton2.Location = new System.Drawing.Point(142, 18);
            ucCustomRadioButton2.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomRadioButton2.MinimumSize = new System.Drawing.Size(0, 24);
            ucCustomRadioButton2.Name = "ucCustomRadioButton2";
            ucCustomRadioButton2.OverrideTheme = true;
            ucCustomRadioButton2.Size = new System.Drawing.Size(46, 25);
            ucCustomRadioButton2.TabIndex = 0;
            ucCustomRadioButton2.TabStop = true;
            ucCustomRadioButton2.Text = "Test 1";
            ucCustomRadioButton2.UseVisualStyleBackColor = true;
            // 
            // ucCustomRadioButton1
            // 
            ucCustomRadioButton1.Appearance = System.Windows.Forms.Appearance.Button;
            ucCustomRadioButton1.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
            ucCustomRadioButton1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(0, 192, 192);
            ucCustomRadioButton1.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Aqua;
            ucCustomRadioButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomRadioButton1.FontBold = false;
            ucCustomRadioButton1.FontSize = 9F;
            ucCustomRadioButton1.Location = new System.Drawing.Point(217, 18);
            ucCustomRadioButton1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomRadioButton1.MinimumSize = new System.Drawing.Size(0, 24);
            ucCustomRadioButton1.Name = "ucCustomRadioButton1";
            ucCustomRadioButton1.OverrideTheme = true;
            ucCustomRadioButton1.Size = new System.Drawing.Size(168, 29);
            ucCustomRadioButton1.TabIndex = 0;
            ucCustomRadioButton1.TabStop = true;
            ucCustomRadioButton1.Text = "Test 2";
            ucCustomRadioButton1.UseVisualStyleBackColor = true;
            // 
            // ucCustomLabel6
            // 
            ucCustomLabel6.AutoSize = true;
            ucCustomLabel6.Font = new System.Drawing.Font("Segoe UI", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomLabel6.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel6.HideInPrivacyMode = false;
            ucCustomLabel6.LabelType = Sandwich.CustomControls.swLabel.Type.SubText;
            ucCustomLabel6.Location = new System.Drawing.Point(69, 185);
            ucCustomLabel6.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel6.Name = "ucCustomLabel6";
            ucCustomLabel6.PrivacyModeReplacementText = "***";
            ucCustomLabel6.Size = new System.Drawing.Size(42, 12);
            ucCustomLabel6.TabIndex = 15;
            ucCustomLabel6.Text = "Sub Text";
            ucCustomLabel6.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel5
            // 
            ucCustomLabel5.AutoSize = true;
            ucCustomLabel5.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomLabel5.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel5.HideInPrivacyMode = false;
            ucCustomLabel5.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
            ucCustomLabel5.Location = new System.Drawing.Point(68, 160);
            ucCustomLabel5.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel5.Name = "ucCustomLabel5";
            ucCustomLabel5.PrivacyModeReplacementText = "***";
            ucCustomLabel5.Size = new System.Drawing.Size(57, 15);
            ucCustomLabel5.TabIndex = 14;
            ucCustomLabel5.Text = "Plain Text";
            ucCustomLabel5.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel4
            // 
            ucCustomLabel4.AutoSize = true;
            ucCustomLabel4.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomLabel4.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel4.HideInPrivacyMode = false;
            ucCustomLabel4.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
            ucCustomLabel4.Location = new System.Drawing.Point(66, 132);
            ucCustomLabel4.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel4.Name = "ucCustomLabel4";
            ucCustomLabel4.PrivacyModeReplacementText = "***";
            ucCustomLabel4.Size = new System.Drawing.Size(95, 21);
            ucCustomLabel4.TabIndex = 13;
            ucCustomLabel4.Text = "SubHeading";
            ucCustomLabel4.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel3
            // 
            ucCustomLabel3.AutoSize = true;
            ucCustomLabel3.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomLabel3.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel3.HideInPrivacyMode = false;
            ucCustomLabel3.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            ucCustomLabel3.Location = new System.Drawing.Point(65, 98);
            ucCustomLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel3.Name = "ucCustomLabel3";
            ucCustomLabel3.PrivacyModeReplacementText = "***";
            ucCustomLabel3.Size = new System.Drawing.Size(83, 25);
            ucCustomLabel3.TabIndex = 12;
            ucCustomLabel3.Text = "Heading";
            ucCustomLabel3.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel2
            // 
            ucCustomLabel2.AutoSize = true;
            ucCustomLabel2.Font = new System.Drawing.Font("Segoe UI", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomLabel2.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel2.HideInPrivacyMode = false;
            ucCustomLabel2.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            ucCustomLabel2.Location = new System.Drawing.Point(63, 51);
            ucCustomLabel2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel2.Name = "ucCustomLabel2";
            ucCustomLabel2.PrivacyModeReplacementText = "***";
            ucCustomLabel2.Size = new System.Drawing.Size(68, 37);
            ucCustomLabel2.TabIndex = 11;
            ucCustomLabel2.Text = "Title";
            ucCustomLabel2.WidgetLabelFontSize = 15F;
            // 
            // ucCustomLabel1
            // 
            ucCustomLabel1.Dock = System.Windows.Forms.DockStyle.Top;
            ucCustomLabel1.Font = new System.Drawing.Font("Segoe UI", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            ucCustomLabel1.HideInPrivacyMode = false;
            ucCustomLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            ucCustomLabel1.Location = new System.Drawing.Point(0, 24);
            ucCustomLabel1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            ucCustomLabel1.Name = "ucCustomLabel1";
            ucCustomLabel1.PrivacyModeReplacementText = "***";
            ucCustomLabel1.Size = new System.Drawing.Size(1851, 43);
            ucCustomLabel1.TabIndex = 10;
            ucCustomLabel1.Text = "ucCustomLabel1";
            ucCustomLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            ucCustomLabel1.WidgetLabelFontSize = 15F;
            // 
            // ucCustomButton1
            // 
            ucCustomButton1.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            ucCustomButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomButton1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucCustomButton1.FontStyle = System.Drawing.FontStyle.Regular;
            ucCustomButton1.Image = null;
            ucCustomButton1.ImageDisabled = null;
            ucCustomButton1.Location = new System.Drawing.Point(71, 222);
            ucCustomButton1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomButton1.Name = "ucCustomButton1";
            ucCustomButton1.ShowBorder = true;
            ucCustomButton1.Size = new System.Drawing.Size(183, 46);
            ucCustomButton1.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucCustomButton1.TabIndex = 9;
            ucCustomButton1.Text = "ucCustomButton1";
            ucCustomButton1.UseVisualStyleBackColor = true;
            ucCustomButton1.Click += ucCustomButton1_Click;
            // 
            // ucCustomCheckBox1
            // 
            ucCustomCheckBox1.Appearance = System.Windows.Forms.Appearance.Button;
            ucCustomCheckBox1.BoldFontOnCheck = false;
            ucCustomCheckBox1.CheckBoxText = "Remove Other Text";
            ucCustomCheckBox1.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Tick;
            ucCustomCheckBox1.FlatAppearance.BorderSize = 0;
            ucCustomCheckBox1.FlatAppearance.CheckedBackColor = System.Drawing.Color.White;
            ucCustomCheckBox1.FlatAppearance.MouseDownBackColor = System.Drawing.Color.White;
            ucCustomCheckBox1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomCheckBox1.HalfChecked = false;
            ucCustomCheckBox1.LightColorFont = false;
            ucCustomCheckBox1.Location = new System.Drawing.Point(906, 46);
            ucCustomCheckBox1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucCustomCheckBox1.Name = "ucCustomCheckBox1";
            ucCustomCheckBox1.Size = new System.Drawing.Size(177, 66);
            ucCustomCheckBox1.TabIndex = 8;
            ucCustomCheckBox1.UseVisualStyleBackColor = false;
            // 
            // dataGridView1
            // 
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Column2, Column1 });
            dataGridView1.Dock = System.Windows.Forms.DockStyle.Bottom;
            dataGridView1.Location = new System.Drawing.Point(0, 810);
            dataGridView1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            dataGridView1.Name = "dataGridView1";
            dataGridView1.Size = new System.Drawing.Size(1851, 133);
            dataGridView1.TabIndex = 5;
            dataGridView1.CellContentClick += dataGridView1_CellContentClick;
            // 
            // Column2
            // 
            Column2.DataPropertyName = "Link";
            Column2.HeaderText = "Column2";
            Column2.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            Column2.LinkColor = System.Drawing.Color.FromArgb(37, 86, 95);
            Column2.Name = "Column2";
            Column2.VisitedLinkColor = System.Drawing.Color.FromArgb(37, 86, 95);
            // 
            // Column1
            // 
            Column1.DataPropertyName = "Value";
            Column1.HeaderText = "Column1";
            Column1.Name = "Column1";
            // 
            // ucCustomDropDownMenu1
            // 
            ucCustomDropDownMenu1.AllowEmptyDropDownOpen = false;
            ucCustomDropDownMenu1.AllowSingleItemDrop = true;
            ucCustomDropDownMenu1.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            ucCustomDropDownMenu1.DisplayMember = null;
            ucCustomDropDownMenu1.DropDownOpen = false;
            ucCustomDropDownMenu1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            ucCustomDropDownMenu1.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            ucCustomDropDownMenu1.HasSubItems = false;
            ucCustomDropDownMenu1.HighlightSelectedItem = true;
            ucCustomDropDownMenu1.IsError = false;
            ucCustomDropDownMenu1.IsSelected = false;
            ucCustomDropDownMenu1.Location = new System.Drawing.Point(629, 98);
            ucCustomDropDownMenu1.Margin = new System.Windows.Forms.Padding(0);
            ucCustomDropDownMenu1.Name = "ucCustomDropDownMenu1";
            ucCustomDropDownMenu1.Renderer = null;
            ucCustomDropDownMenu1.SelectedItem = null;
            ucCustomDropDownMenu1.Size = new System.Drawing.Size(196, 36);
            ucCustomDropDownMenu1.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            ucCustomDropDownMenu1.TabIndex = 3;
            ucCustomDropDownMenu1.UseVisualStyleBackColor = false;
            // 
            // menuStrip1
            // 
            menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { testCloseToolStripMenuItem, testIconToolStripMenuItem, toolStripMenuItem1, anotherTestToolStripMenuItem });
            menuStrip1.Location = new System.Drawing.Point(0, 0);
            menuStrip1.Name = "menuStrip1";
            menuStrip1.Padding = new System.Windows.Forms.Padding(7, 2, 0, 2);
            menuStrip1.Size = new System.Drawing.Size(1851, 24);
            menuStrip1.TabIndex = 57;
            menuStrip1.Text = "menuStrip1";
            // 
            // testCloseToolStripMenuItem
            // 
            testCloseToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { ucCustomToolStripMenuItem2, ucCustomToolStripMenuItem3, ucCustomToolStripMenuItem4, ucCustomToolStripMenuItem1 });
            testCloseToolStripMenuItem.Name = "testCloseToolStripMenuItem";
            testCloseToolStripMenuItem.Size = new System.Drawing.Size(71, 20);
            testCloseToolStripMenuItem.Text = "Test Close";
            // 
            // ucCustomToolStripMenuItem2
            // 
            ucCustomToolStripMenuItem2.CentreImage = false;
            ucCustomToolStripMenuItem2.Checked = true;
            ucCustomToolStripMenuItem2.CheckState = System.Windows.Forms.CheckState.Checked;
            ucCustomToolStripMenuItem2.Image = null;
            ucCustomToolStripMenuItem2.ImageDisabled = null;
            ucCustomToolStripMenuItem2.Name = "ucCustomToolStripMenuItem2";
            ucCustomToolStripMenuItem2.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem2.RightText = "✓";
            ucCustomToolStripMenuItem2.RightTextSelected = "✕";
            ucCustomToolStripMenuItem2.Size = new System.Drawing.Size(110, 30);
            ucCustomToolStripMenuItem2.Text = "DMA 1";
            ucCustomToolStripMenuItem2.RightTextClick += ucCustomToolStripMenuItem2_RightTextClick;
            ucCustomToolStripMenuItem2.Click += ucCustomToolStripMenuItem2_Click;
            // 
            // ucCustomToolStripMenuItem3
            // 
            ucCustomToolStripMenuItem3.CentreImage = false;
            ucCustomToolStripMenuItem3.Checked = true;
            ucCustomToolStripMenuItem3.CheckState = System.Windows.Forms.CheckState.Checked;
            ucCustomToolStripMenuItem3.Image = null;
            ucCustomToolStripMenuItem3.ImageDisabled = null;
            ucCustomToolStripMenuItem3.Name = "ucCustomToolStripMenuItem3";
            ucCustomToolStripMenuItem3.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem3.RightText = "✓";
            ucCustomToolStripMenuItem3.RightTextSelected = "✕";
            ucCustomToolStripMenuItem3.Size = new System.Drawing.Size(110, 30);
            ucCustomToolStripMenuItem3.Text = "DMA 2";
            // 
            // ucCustomToolStripMenuItem4
            // 
            ucCustomToolStripMenuItem4.CentreImage = false;
            ucCustomToolStripMenuItem4.Image = null;
            ucCustomToolStripMenuItem4.ImageDisabled = null;
            ucCustomToolStripMenuItem4.Name = "ucCustomToolStripMenuItem4";
            ucCustomToolStripMenuItem4.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem4.RightText = "✓";
            ucCustomToolStripMenuItem4.RightTextSelected = "✕";
            ucCustomToolStripMenuItem4.Size = new System.Drawing.Size(110, 30);
            ucCustomToolStripMenuItem4.Text = "DMA 3";
            ucCustomToolStripMenuItem4.RightTextClick += ucCustomToolStripMenuItem2_RightTextClick;
            ucCustomToolStripMenuItem4.Click += ucCustomToolStripMenuItem2_Click;
            // 
            // ucCustomToolStripMenuItem1
            // 
            ucCustomToolStripMenuItem1.CentreImage = false;
            ucCustomToolStripMenuItem1.Checked = true;
            ucCustomToolStripMenuItem1.CheckState = System.Windows.Forms.CheckState.Checked;
            ucCustomToolStripMenuItem1.Image = null;
            ucCustomToolStripMenuItem1.ImageDisabled = null;
            ucCustomToolStripMenuItem1.Name = "ucCustomToolStripMenuItem1";
            ucCustomToolStripMenuItem1.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem1.RightText = "";
            ucCustomToolStripMenuItem1.RightTextSelected = "";
            ucCustomToolStripMenuItem1.Size = new System.Drawing.Size(110, 30);
            ucCustomToolStripMenuItem1.Text = "DMA 4";
            ucCustomToolStripMenuItem1.RightTextClick += ucCustomToolStripMenuItem2_RightTextClick;
            ucCustomToolStripMenuItem1.Click += ucCustomToolStripMenuItem2_Click;
            // 
            // testIconToolStripMenuItem
            // 
            testIconToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { ucCustomToolStripMenuItem5, ucCustomToolStripMenuItem6, ucCustomToolStripMenuItem7, testToolStripMenuItem });
            testIconToolStripMenuItem.Name = "testIconToolStripMenuItem";
            testIconToolStripMenuItem.Size = new System.Drawing.Size(85, 20);
            testIconToolStripMenuItem.Text = "Test Big Icon";
            // 
            // ucCustomToolStripMenuItem5
            // 
            ucCustomToolStripMenuItem5.CentreImage = false;
            ucCustomToolStripMenuItem5.Image = (System.Drawing.Image)resources.GetObject("ucCustomToolStripMenuItem5.Image");
            ucCustomToolStripMenuItem5.ImageDisabled = null;
            ucCustomToolStripMenuItem5.Name = "ucCustomToolStripMenuItem5";
            ucCustomToolStripMenuItem5.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem5.RightText = null;
            ucCustomToolStripMenuItem5.RightTextSelected = null;
            ucCustomToolStripMenuItem5.Size = new System.Drawing.Size(180, 30);
            ucCustomToolStripMenuItem5.Text = "Portfolio Dashboard";
            // 
            // ucCustomToolStripMenuItem6
            // 
            ucCustomToolStripMenuItem6.CentreImage = false;
            ucCustomToolStripMenuItem6.Image = (System.Drawing.Image)resources.GetObject("ucCustomToolStripMenuItem6.Image");
            ucCustomToolStripMenuItem6.ImageDisabled = null;
            ucCustomToolStripMenuItem6.Name = "ucCustomToolStripMenuItem6";
            ucCustomToolStripMenuItem6.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem6.RightText = null;
            ucCustomToolStripMenuItem6.RightTextSelected = null;
            ucCustomToolStripMenuItem6.Size = new System.Drawing.Size(180, 30);
            ucCustomToolStripMenuItem6.Text = "DMA";
            // 
            // ucCustomToolStripMenuItem7
            // 
            ucCustomToolStripMenuItem7.CentreImage = false;
            ucCustomToolStripMenuItem7.Image = (System.Drawing.Image)resources.GetObject("ucCustomToolStripMenuItem7.Image");
            ucCustomToolStripMenuItem7.ImageDisabled = null;
            ucCustomToolStripMenuItem7.Name = "ucCustomToolStripMenuItem7";
            ucCustomToolStripMenuItem7.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem7.RightText = null;
            ucCustomToolStripMenuItem7.RightTextSelected = null;
            ucCustomToolStripMenuItem7.Size = new System.Drawing.Size(180, 30);
            ucCustomToolStripMenuItem7.Text = "Balances";
            // 
            // testToolStripMenuItem
            // 
            testToolStripMenuItem.Name = "testToolStripMenuItem";
            testToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            testToolStripMenuItem.Text = "test";
            // 
            // toolStripMenuItem1
            // 
            toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { ucCustomToolStripMenuItem8, ucCustomToolStripMenuItem9, ucCustomToolStripMenuItem10, ucCustomToolStripMenuItem11 });
            toolStripMenuItem1.Name = "toolStripMenuItem1";
            toolStripMenuItem1.Size = new System.Drawing.Size(65, 20);
            toolStripMenuItem1.Text = "Test Icon";
            // 
            // ucCustomToolStripMenuItem8
            // 
            ucCustomToolStripMenuItem8.CentreImage = false;
            ucCustomToolStripMenuItem8.Image = (System.Drawing.Image)resources.GetObject("ucCustomToolStripMenuItem8.Image");
            ucCustomToolStripMenuItem8.ImageDisabled = null;
            ucCustomToolStripMenuItem8.Name = "ucCustomToolStripMenuItem8";
            ucCustomToolStripMenuItem8.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem8.RightText = null;
            ucCustomToolStripMenuItem8.RightTextSelected = null;
            ucCustomToolStripMenuItem8.Size = new System.Drawing.Size(242, 30);
            ucCustomToolStripMenuItem8.Text = "ucCustomToolStripMenuItem8";
            // 
            // ucCustomToolStripMenuItem9
            // 
            ucCustomToolStripMenuItem9.CentreImage = false;
            ucCustomToolStripMenuItem9.Image = (System.Drawing.Image)resources.GetObject("ucCustomToolStripMenuItem9.Image");
            ucCustomToolStripMenuItem9.ImageDisabled = null;
            ucCustomToolStripMenuItem9.Name = "ucCustomToolStripMenuItem9";
            ucCustomToolStripMenuItem9.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem9.RightText = null;
            ucCustomToolStripMenuItem9.RightTextSelected = null;
            ucCustomToolStripMenuItem9.Size = new System.Drawing.Size(242, 30);
            ucCustomToolStripMenuItem9.Text = "ucCustomToolStripMenuItem9";
            // 
            // ucCustomToolStripMenuItem10
            // 
            ucCustomToolStripMenuItem10.CentreImage = false;
            ucCustomToolStripMenuItem10.Image = (System.Drawing.Image)resources.GetObject("ucCustomToolStripMenuItem10.Image");
            ucCustomToolStripMenuItem10.ImageDisabled = (System.Drawing.Image)resources.GetObject("ucCustomToolStripMenuItem10.ImageDisabled");
            ucCustomToolStripMenuItem10.Name = "ucCustomToolStripMenuItem10";
            ucCustomToolStripMenuItem10.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem10.RightText = null;
            ucCustomToolStripMenuItem10.RightTextSelected = null;
            ucCustomToolStripMenuItem10.Size = new System.Drawing.Size(242, 30);
            ucCustomToolStripMenuItem10.Text = "ucCustomToolStripMenuItem10";
            // 
            // ucCustomToolStripMenuItem11
            // 
            ucCustomToolStripMenuItem11.CentreImage = false;
            ucCustomToolStripMenuItem11.Image = (System.Drawing.Image)resources.GetObject("ucCustomToolStripMenuItem11.Image");
            ucCustomToolStripMenuItem11.ImageDisabled = (System.Drawing.Image)resources.GetObject("ucCustomToolStripMenuItem11.ImageDisabled");
            ucCustomToolStripMenuItem11.Name = "ucCustomToolStripMenuItem11";
            ucCustomToolStripMenuItem11.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
            ucCustomToolStripMenuItem11.RightText = null;
            ucCustomToolStripMenuItem11.RightTextSelected = null;
            ucCustomToolStripMenuItem11.Size = new System.Drawing.Size(242, 30);
            ucCustomToolStripMenuItem11.Text = "ucCustomToolStripMenuItem11";
            // 
            // anotherTestToolStripMenuItem
            // 
            anotherTestToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { portfolioDashboardToolStripMenuItem, balancesToolStripMenuItem, dMAToolStripMenuItem, deleteItemToolStripMenuItem });
            anotherTestToolStripMenuItem.Name = "anotherTestToolStripMenuItem";
            anotherTestToolStripMenuItem.Size = new System.Drawing.Size(85, 20);
            anotherTestToolStripMenuItem.Text = "Another Test";
            // 
            // portfolioDashboardToolStripMenuItem
            // 
            portfolioDashboardToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("portfolioDashboardToolStripMenuItem.Image");
            portfolioDashboardToolStripMenuItem.Name = "portfolioDashboardToolStripMenuItem";
            portfolioDashboardToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            portfolioDashboardToolStripMenuItem.Text = "Portfolio Dashboard";
            // 
            // balancesToolStripMenuItem
            // 
            balancesToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("balancesToolStripMenuItem.Image");
            balancesToolStripMenuItem.Name = "balancesToolStripMenuItem";
            balancesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            balancesToolStripMenuItem.Text = "Balances";
            // 
            // dMAToolStripMenuItem
            // 
            dMAToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("dMAToolStripMenuItem.Image");
            dMAToolStripMenuItem.Name = "dMAToolStripMenuItem";
            dMAToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            dMAToolStripMenuItem.Text = "DMA";
            // 
            // deleteItemToolStripMenuItem
            // 
            deleteItemToolStripMenuItem.Image = (System.Drawing.Image)resources.GetObject("deleteItemToolStripMenuItem.Image");
            deleteItemToolStripMenuItem.Name = "deleteItemToolStripMenuItem";
            deleteItemToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
            deleteItemToolStripMenuItem.Text = "Delete Item";
            // 
            // swDropDownMenu1
            // 
            swDropDownMenu1.AllowEmptyDropDownOpen = false;
            swDropDownMenu1.AllowSingleItemDrop = true;
            swDropDownMenu1.BorderStyle = Sandwich.CustomControls.swBorderStyle.Line;
            swDropDownMenu1.DisplayMember = null;
            swDropDownMenu1.DropDownOpen = false;
            swDropDownMenu1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            swDropDownMenu1.ForeColor = System.Drawing.Color.FromArgb(230, 230, 230);
            swDropDownMenu1.HasSubItems = false;
            swDropDownMenu1.HighlightSelectedItem = true;
            swDropDownMenu1.IsError = false;
            swDropDownMenu1.IsSelected = false;
            swDropDownMenu1.Location = new System.Drawing.Point(1313, 667);
            swDropDownMenu1.Name = "swDropDownMenu1";
            swDropDownMenu1.Renderer = null;
            swDropDownMenu1.SelectedItem = null;
            swDropDownMenu1.Size = new System.Drawing.Size(128, 42);
            swDropDownMenu1.StyleOption = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            swDropDownMenu1.TabIndex = 61;
            swDropDownMenu1.Text = "swDropDownMenu1";
            swDropDownMenu1.UseVisualStyleBackColor = false;
            // 
            // Form2
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(1851, 943);
            Controls.Add(pnlNoKeyFile);
            MainMenuStrip = menuStrip1;
            Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            Name = "Form2";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Form2";
            pnlNoKeyFile.ResumeLayout(false);
            pnlNoKeyFile.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            menuStrip1.ResumeLayout(false);
            menuStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Panel pnlNoKeyFile;
        private CustomControls.swDropDownMenu ucCustomDropDownMenu1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewLinkColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private CustomControls.swCheckBox ucCustomCheckBox1;
        private CustomControls.swButton ucCustomButton1;
        private CustomControls.swLabel ucCustomLabel1;
        private CustomControls.swLabel ucCustomLabel3;
        private CustomControls.swLabel ucCustomLabel2;
        private CustomControls.swLabel ucCustomLabel6;
        private CustomControls.swLabel ucCustomLabel5;
        private CustomControls.swLabel ucCustomLabel4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button1;
        private CustomControls.swDropDownMenu ucCustomDropDownMenu2;
        private CustomControls.swButton ucCustomButton2;
        private System.Windows.Forms.Panel panel2;
        private CustomControls.swTextBox ucPassphrase;
        private CustomControls.swTextBox ucKeySecret;
        private CustomControls.swTextBox ucKeyID;
        private CustomControls.swTextBox ucAccountName;
        private CustomControls.swTextBox ucCustomTextBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private CustomControls.swButton ucCustomButton4;
        private CustomControls.swButton ucCustomButton3;
        private CustomControls.swFormFooter ucFormFooter1;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private CustomControls.swCheckListBox ucCustomCheckListBox1;
        private System.Windows.Forms.ListBox listBox1;
        private CustomControls.swTextBox ucCustomTextBox2;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private CustomControls.swLinkLabel ucCustomLinkLabel1;
        private System.Windows.Forms.Panel panel3;
        private CustomControls.swLinkLabel ucCustomLinkLabel2;
        private CustomControls.swTextBox ucCustomTextBox3;
        private CustomControls.swCheckBox ucCustomCheckBox4;
        private CustomControls.swCheckBox ucCustomCheckBox3;
        private CustomControls.swCheckBox ucCustomCheckBox2;
        private CustomControls.swRadioButton ucCustomRadioButton2;
        private CustomControls.swRadioButton ucCustomRadioButton1;
        private CustomControls.swCheckListBox ucCustomCheckListBox2;
        private CustomControls.swDateTimePicker ucCustomDateTimePicker2;
        private CustomControls.swDateTimePicker ucCustomDateTimePicker1;
        private CustomControls.swCheckListBox ucCustomCheckListBox3;
        private CustomControls.swButton ucCustomButton5;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem testCloseToolStripMenuItem;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem2;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem1;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem3;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem testIconToolStripMenuItem;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem5;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem6;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem8;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem9;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem10;
        private CustomControls.swToolStripMenuItem ucCustomToolStripMenuItem11;
        private System.Windows.Forms.ToolStripMenuItem anotherTestToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem portfolioDashboardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem balancesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem dMAToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteItemToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
        private System.Windows.Forms.Button button2;
        private CustomControls.swButton ucCustomButton6;
        private System.Windows.Forms.Button button3;
        private CustomControls.swDropDownMenu swDropDownMenu1;
    }
}
