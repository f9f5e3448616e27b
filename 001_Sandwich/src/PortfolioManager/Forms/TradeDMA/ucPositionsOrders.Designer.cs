namespace Sandwich.PortfolioManager.Forms.TradeDMA;

partial class ucPositionsOrders
{
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
        }
        Sandwich.Forms.UserSettings.Instance.OnSettingsChanged -= this.Instance_OnSettingsChanged;
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucPositionsOrders));
        this.pnlPosOrdMain = new System.Windows.Forms.Panel();
        this.swAlgosDMA = new Sandwich.PortfolioManager.Forms.Algos.swAlgosTable();
        this.swPositionsDMA = new swPositionsTable();
        this.swCompletedOrdersDMA = new swOrdersTable();
        this.swOrdersDMA = new swOrdersTable();
        this.pnlProfSelectionTabs = new System.Windows.Forms.Panel();
        this.pnlCompletedOrdersControls = new System.Windows.Forms.Panel();
        this.btnClearCompletedOrders = new Sandwich.CustomControls.swButton();
        this.cbxShowAllCompletedOrders = new Sandwich.CustomControls.swCheckBox();
        this.pnlPositionsControls = new System.Windows.Forms.Panel();
        this.btnCloseAllPositions = new Sandwich.CustomControls.swButton();
        this.cbxShowAll = new Sandwich.CustomControls.swCheckBox();
        this.rbtnAlgos = new Sandwich.CustomControls.swRadioButton();
        this.rbtnCompletedOrders = new Sandwich.CustomControls.swRadioButton();
        this.rbtnOrders = new Sandwich.CustomControls.swRadioButton();
        this.rbtnPositions = new Sandwich.CustomControls.swRadioButton();
        this.pnlOrdersControls = new System.Windows.Forms.Panel();
        this.btnCancelAllOrders = new Sandwich.CustomControls.swButton();
        this.cbxShowAllOrders = new Sandwich.CustomControls.swCheckBox();
        this.cmsClose = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.miCloseSelected = new Sandwich.CustomControls.swToolStripMenuItem();
        this.miCloseBuys = new Sandwich.CustomControls.swToolStripMenuItem();
        this.miCloseSells = new Sandwich.CustomControls.swToolStripMenuItem();
        this.miCloseAll = new Sandwich.CustomControls.swToolStripMenuItem();
        this.cmsCancelOrders = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.miCancelSelected = new Sandwich.CustomControls.swToolStripMenuItem();
        this.miCancelBuys = new Sandwich.CustomControls.swToolStripMenuItem();
        this.miCancelSells = new Sandwich.CustomControls.swToolStripMenuItem();
        this.miCancelAll = new Sandwich.CustomControls.swToolStripMenuItem();
        this.cbxShowAllAlgos = new Sandwich.CustomControls.swCheckBox();
        this.pnlPosOrdMain.SuspendLayout();
        this.pnlProfSelectionTabs.SuspendLayout();
        this.pnlCompletedOrdersControls.SuspendLayout();
        this.pnlPositionsControls.SuspendLayout();
        this.pnlOrdersControls.SuspendLayout();
        this.cmsClose.SuspendLayout();
        this.cmsCancelOrders.SuspendLayout();
        this.SuspendLayout();
        // 
        // pnlPosOrdMain
        // 
        this.pnlPosOrdMain.Controls.Add(this.swAlgosDMA);
        this.pnlPosOrdMain.Controls.Add(this.swPositionsDMA);
        this.pnlPosOrdMain.Controls.Add(this.swCompletedOrdersDMA);
        this.pnlPosOrdMain.Controls.Add(this.swOrdersDMA);
        this.pnlPosOrdMain.Controls.Add(this.pnlProfSelectionTabs);
        this.pnlPosOrdMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlPosOrdMain.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.pnlPosOrdMain.Location = new System.Drawing.Point(0, 0);
        this.pnlPosOrdMain.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.pnlPosOrdMain.Name = "pnlPosOrdMain";
        this.pnlPosOrdMain.Size = new System.Drawing.Size(1417, 479);
        this.pnlPosOrdMain.TabIndex = 4;
        // 
        // swAlgosDMA
        // 
        this.swAlgosDMA.Location = new System.Drawing.Point(1073, 134);
        this.swAlgosDMA.Name = "swAlgosDMA";
        this.swAlgosDMA.Size = new System.Drawing.Size(150, 150);
        this.swAlgosDMA.TabIndex = 126;
        // 
        // swPositionsDMA
        // 
        this.swPositionsDMA.Location = new System.Drawing.Point(358, 100);
        this.swPositionsDMA.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.swPositionsDMA.Name = "swPositionsDMA";
        this.swPositionsDMA.Size = new System.Drawing.Size(300, 213);
        this.swPositionsDMA.TabIndex = 125;
        // 
        // swCompletedOrdersDMA
        // 
        this.swCompletedOrdersDMA.ColumnHeaderHeight = -1;
        this.swCompletedOrdersDMA.Location = new System.Drawing.Point(726, 85);
        this.swCompletedOrdersDMA.Name = "swCompletedOrdersDMA";
        this.swCompletedOrdersDMA.RowHeight = -1;
        this.swCompletedOrdersDMA.ShowCancelColumn = false;
        this.swCompletedOrdersDMA.ShowCountOnGroupTitles = true;
        this.swCompletedOrdersDMA.ShowGroupLinesHorizontal = true;
        this.swCompletedOrdersDMA.ShowGroupLinesVertical = true;
        this.swCompletedOrdersDMA.Size = new System.Drawing.Size(238, 228);
        this.swCompletedOrdersDMA.TabIndex = 124;
        // 
        // swOrdersDMA
        // 
        this.swOrdersDMA.ColumnHeaderHeight = -1;
        this.swOrdersDMA.Location = new System.Drawing.Point(63, 100);
        this.swOrdersDMA.Name = "swOrdersDMA";
        this.swOrdersDMA.RowHeight = -1;
        this.swOrdersDMA.ShowCancelColumn = false;
        this.swOrdersDMA.ShowCountOnGroupTitles = true;
        this.swOrdersDMA.ShowGroupLinesHorizontal = true;
        this.swOrdersDMA.ShowGroupLinesVertical = true;
        this.swOrdersDMA.Size = new System.Drawing.Size(238, 228);
        this.swOrdersDMA.TabIndex = 123;
        // 
        // pnlProfSelectionTabs
        // 
        this.pnlProfSelectionTabs.Controls.Add(this.cbxShowAllAlgos);
        this.pnlProfSelectionTabs.Controls.Add(this.pnlCompletedOrdersControls);
        this.pnlProfSelectionTabs.Controls.Add(this.pnlPositionsControls);
        this.pnlProfSelectionTabs.Controls.Add(this.rbtnAlgos);
        this.pnlProfSelectionTabs.Controls.Add(this.rbtnCompletedOrders);
        this.pnlProfSelectionTabs.Controls.Add(this.rbtnOrders);
        this.pnlProfSelectionTabs.Controls.Add(this.rbtnPositions);
        this.pnlProfSelectionTabs.Controls.Add(this.pnlOrdersControls);
        this.pnlProfSelectionTabs.Dock = System.Windows.Forms.DockStyle.Top;
        this.pnlProfSelectionTabs.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.pnlProfSelectionTabs.Location = new System.Drawing.Point(0, 0);
        this.pnlProfSelectionTabs.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.pnlProfSelectionTabs.Name = "pnlProfSelectionTabs";
        this.pnlProfSelectionTabs.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
        this.pnlProfSelectionTabs.Size = new System.Drawing.Size(1417, 29);
        this.pnlProfSelectionTabs.TabIndex = 115;
        // 
        // pnlCompletedOrdersControls
        // 
        this.pnlCompletedOrdersControls.AutoSize = true;
        this.pnlCompletedOrdersControls.Controls.Add(this.btnClearCompletedOrders);
        this.pnlCompletedOrdersControls.Controls.Add(this.cbxShowAllCompletedOrders);
        this.pnlCompletedOrdersControls.Dock = System.Windows.Forms.DockStyle.Right;
        this.pnlCompletedOrdersControls.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.pnlCompletedOrdersControls.Location = new System.Drawing.Point(491, 0);
        this.pnlCompletedOrdersControls.Name = "pnlCompletedOrdersControls";
        this.pnlCompletedOrdersControls.Size = new System.Drawing.Size(302, 29);
        this.pnlCompletedOrdersControls.TabIndex = 128;
        // 
        // btnClearCompletedOrders
        // 
        this.btnClearCompletedOrders.Dock = System.Windows.Forms.DockStyle.Right;
        this.btnClearCompletedOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnClearCompletedOrders.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.btnClearCompletedOrders.FontStyle = System.Drawing.FontStyle.Regular;
        this.btnClearCompletedOrders.Image = (System.Drawing.Image)resources.GetObject("btnClearCompletedOrders.Image");
        this.btnClearCompletedOrders.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnClearCompletedOrders.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnClearCompletedOrders.ImageDisabled");
        this.btnClearCompletedOrders.Location = new System.Drawing.Point(0, 0);
        this.btnClearCompletedOrders.Name = "btnClearCompletedOrders";
        this.btnClearCompletedOrders.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
        this.btnClearCompletedOrders.ShowBorder = false;
        this.btnClearCompletedOrders.Size = new System.Drawing.Size(140, 29);
        this.btnClearCompletedOrders.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        this.btnClearCompletedOrders.TabIndex = 1;
        this.btnClearCompletedOrders.Text = "Clear Completed";
        this.btnClearCompletedOrders.UseVisualStyleBackColor = true;
        this.btnClearCompletedOrders.Click += this.btnClearCompletedOrders_Click;
        // 
        // cbxShowAllCompletedOrders
        // 
        this.cbxShowAllCompletedOrders.Appearance = System.Windows.Forms.Appearance.Button;
        this.cbxShowAllCompletedOrders.BoldFontOnCheck = false;
        this.cbxShowAllCompletedOrders.CheckBoxText = "Show All From Account";
        this.cbxShowAllCompletedOrders.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Box;
        this.cbxShowAllCompletedOrders.Dock = System.Windows.Forms.DockStyle.Right;
        this.cbxShowAllCompletedOrders.FlatAppearance.BorderSize = 0;
        this.cbxShowAllCompletedOrders.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
        this.cbxShowAllCompletedOrders.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
        this.cbxShowAllCompletedOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.cbxShowAllCompletedOrders.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.cbxShowAllCompletedOrders.HalfChecked = false;
        this.cbxShowAllCompletedOrders.LightColorFont = false;
        this.cbxShowAllCompletedOrders.Location = new System.Drawing.Point(140, 0);
        this.cbxShowAllCompletedOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.cbxShowAllCompletedOrders.Name = "cbxShowAllCompletedOrders";
        this.cbxShowAllCompletedOrders.Size = new System.Drawing.Size(162, 29);
        this.cbxShowAllCompletedOrders.TabIndex = 8;
        this.cbxShowAllCompletedOrders.UseVisualStyleBackColor = false;
        this.cbxShowAllCompletedOrders.CheckedChanged += this.cbInstrumentFilter_CheckedChanged;
        // 
        // pnlPositionsControls
        // 
        this.pnlPositionsControls.AutoSize = true;
        this.pnlPositionsControls.Controls.Add(this.btnCloseAllPositions);
        this.pnlPositionsControls.Controls.Add(this.cbxShowAll);
        this.pnlPositionsControls.Dock = System.Windows.Forms.DockStyle.Right;
        this.pnlPositionsControls.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.pnlPositionsControls.Location = new System.Drawing.Point(793, 0);
        this.pnlPositionsControls.Name = "pnlPositionsControls";
        this.pnlPositionsControls.Size = new System.Drawing.Size(312, 29);
        this.pnlPositionsControls.TabIndex = 127;
        // 
        // btnCloseAllPositions
        // 
        this.btnCloseAllPositions.Dock = System.Windows.Forms.DockStyle.Right;
        this.btnCloseAllPositions.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnCloseAllPositions.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.btnCloseAllPositions.FontStyle = System.Drawing.FontStyle.Regular;
        this.btnCloseAllPositions.Image = (System.Drawing.Image)resources.GetObject("btnCloseAllPositions.Image");
        this.btnCloseAllPositions.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnCloseAllPositions.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnCloseAllPositions.ImageDisabled");
        this.btnCloseAllPositions.Location = new System.Drawing.Point(0, 0);
        this.btnCloseAllPositions.Name = "btnCloseAllPositions";
        this.btnCloseAllPositions.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
        this.btnCloseAllPositions.ShowBorder = false;
        this.btnCloseAllPositions.Size = new System.Drawing.Size(150, 29);
        this.btnCloseAllPositions.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        this.btnCloseAllPositions.TabIndex = 1;
        this.btnCloseAllPositions.Text = "Close Positions   ▼";
        this.btnCloseAllPositions.UseVisualStyleBackColor = true;
        this.btnCloseAllPositions.Paint += this.btnCloseAllPositions_Paint;
        this.btnCloseAllPositions.Click += this.btnCloseAllPositions_Click;
        // 
        // cbxShowAll
        // 
        this.cbxShowAll.Appearance = System.Windows.Forms.Appearance.Button;
        this.cbxShowAll.BoldFontOnCheck = false;
        this.cbxShowAll.CheckBoxText = "Show All From Account";
        this.cbxShowAll.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Box;
        this.cbxShowAll.Dock = System.Windows.Forms.DockStyle.Right;
        this.cbxShowAll.FlatAppearance.BorderSize = 0;
        this.cbxShowAll.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
        this.cbxShowAll.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
        this.cbxShowAll.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.cbxShowAll.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.cbxShowAll.HalfChecked = false;
        this.cbxShowAll.LightColorFont = false;
        this.cbxShowAll.Location = new System.Drawing.Point(150, 0);
        this.cbxShowAll.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.cbxShowAll.Name = "cbxShowAll";
        this.cbxShowAll.Size = new System.Drawing.Size(162, 29);
        this.cbxShowAll.TabIndex = 10;
        this.cbxShowAll.UseVisualStyleBackColor = false;
        this.cbxShowAll.CheckedChanged += this.cbInstrumentFilter_CheckedChanged;
        // 
        // rbtnAlgos
        // 
        this.rbtnAlgos.Appearance = System.Windows.Forms.Appearance.Button;
        this.rbtnAlgos.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
        this.rbtnAlgos.Dock = System.Windows.Forms.DockStyle.Left;
        this.rbtnAlgos.FontBold = false;
        this.rbtnAlgos.FontSize = 9F;
        this.rbtnAlgos.HoverColor = null;
        this.rbtnAlgos.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.rbtnAlgos.Location = new System.Drawing.Point(422, 0);
        this.rbtnAlgos.MinimumSize = new System.Drawing.Size(0, 21);
        this.rbtnAlgos.Name = "rbtnAlgos";
        this.rbtnAlgos.OverrideTheme = true;
        this.rbtnAlgos.Size = new System.Drawing.Size(120, 29);
        this.rbtnAlgos.SlectionLineSide = null;
        this.rbtnAlgos.TabIndex = 129;
        this.rbtnAlgos.Text = "Algos";
        this.rbtnAlgos.UseVisualStyleBackColor = true;
        this.rbtnAlgos.CheckedChanged += this.rbtnTab_CheckChanged;
        this.rbtnAlgos.Click += this.rbtnTab_Click;
        this.rbtnAlgos.MouseEnter += this.rbtnTab_MouseEnter;
        this.rbtnAlgos.MouseLeave += this.rbtnTab_MouseLeave;
        // 
        // rbtnCompletedOrders
        // 
        this.rbtnCompletedOrders.Appearance = System.Windows.Forms.Appearance.Button;
        this.rbtnCompletedOrders.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
        this.rbtnCompletedOrders.Dock = System.Windows.Forms.DockStyle.Left;
        this.rbtnCompletedOrders.FontBold = false;
        this.rbtnCompletedOrders.FontSize = 9F;
        this.rbtnCompletedOrders.HoverColor = null;
        this.rbtnCompletedOrders.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.rbtnCompletedOrders.Location = new System.Drawing.Point(252, 0);
        this.rbtnCompletedOrders.MinimumSize = new System.Drawing.Size(0, 21);
        this.rbtnCompletedOrders.Name = "rbtnCompletedOrders";
        this.rbtnCompletedOrders.OverrideTheme = true;
        this.rbtnCompletedOrders.Size = new System.Drawing.Size(170, 29);
        this.rbtnCompletedOrders.SlectionLineSide = null;
        this.rbtnCompletedOrders.TabIndex = 13;
        this.rbtnCompletedOrders.Text = "Completed Orders (111)";
        this.rbtnCompletedOrders.UseVisualStyleBackColor = true;
        this.rbtnCompletedOrders.CheckedChanged += this.rbtnTab_CheckChanged;
        this.rbtnCompletedOrders.Click += this.rbtnTab_Click;
        this.rbtnCompletedOrders.MouseEnter += this.rbtnTab_MouseEnter;
        this.rbtnCompletedOrders.MouseLeave += this.rbtnTab_MouseLeave;
        // 
        // rbtnOrders
        // 
        this.rbtnOrders.Appearance = System.Windows.Forms.Appearance.Button;
        this.rbtnOrders.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
        this.rbtnOrders.Dock = System.Windows.Forms.DockStyle.Left;
        this.rbtnOrders.FontBold = false;
        this.rbtnOrders.FontSize = 9F;
        this.rbtnOrders.HoverColor = null;
        this.rbtnOrders.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.rbtnOrders.Location = new System.Drawing.Point(132, 0);
        this.rbtnOrders.MinimumSize = new System.Drawing.Size(0, 21);
        this.rbtnOrders.Name = "rbtnOrders";
        this.rbtnOrders.OverrideTheme = true;
        this.rbtnOrders.Size = new System.Drawing.Size(120, 29);
        this.rbtnOrders.SlectionLineSide = null;
        this.rbtnOrders.TabIndex = 12;
        this.rbtnOrders.Text = "Orders";
        this.rbtnOrders.UseVisualStyleBackColor = true;
        this.rbtnOrders.CheckedChanged += this.rbtnTab_CheckChanged;
        this.rbtnOrders.Click += this.rbtnTab_Click;
        this.rbtnOrders.MouseEnter += this.rbtnTab_MouseEnter;
        this.rbtnOrders.MouseLeave += this.rbtnTab_MouseLeave;
        // 
        // rbtnPositions
        // 
        this.rbtnPositions.Appearance = System.Windows.Forms.Appearance.Button;
        this.rbtnPositions.ButtonStyle = Sandwich.CustomControls.swRadioButton.RadioButtonStyle.Line;
        this.rbtnPositions.Checked = true;
        this.rbtnPositions.Dock = System.Windows.Forms.DockStyle.Left;
        this.rbtnPositions.FontBold = false;
        this.rbtnPositions.FontSize = 9F;
        this.rbtnPositions.HoverColor = null;
        this.rbtnPositions.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.rbtnPositions.Location = new System.Drawing.Point(12, 0);
        this.rbtnPositions.MinimumSize = new System.Drawing.Size(0, 21);
        this.rbtnPositions.Name = "rbtnPositions";
        this.rbtnPositions.OverrideTheme = true;
        this.rbtnPositions.Size = new System.Drawing.Size(120, 29);
        this.rbtnPositions.SlectionLineSide = null;
        this.rbtnPositions.TabIndex = 11;
        this.rbtnPositions.TabStop = true;
        this.rbtnPositions.Text = "Positions";
        this.rbtnPositions.UseVisualStyleBackColor = true;
        this.rbtnPositions.CheckedChanged += this.rbtnTab_CheckChanged;
        this.rbtnPositions.Click += this.rbtnTab_Click;
        this.rbtnPositions.MouseEnter += this.rbtnTab_MouseEnter;
        this.rbtnPositions.MouseLeave += this.rbtnTab_MouseLeave;
        // 
        // pnlOrdersControls
        // 
        this.pnlOrdersControls.AutoSize = true;
        this.pnlOrdersControls.Controls.Add(this.btnCancelAllOrders);
        this.pnlOrdersControls.Controls.Add(this.cbxShowAllOrders);
        this.pnlOrdersControls.Dock = System.Windows.Forms.DockStyle.Right;
        this.pnlOrdersControls.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.pnlOrdersControls.Location = new System.Drawing.Point(1105, 0);
        this.pnlOrdersControls.Name = "pnlOrdersControls";
        this.pnlOrdersControls.Size = new System.Drawing.Size(312, 29);
        this.pnlOrdersControls.TabIndex = 126;
        // 
        // btnCancelAllOrders
        // 
        this.btnCancelAllOrders.Dock = System.Windows.Forms.DockStyle.Right;
        this.btnCancelAllOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.btnCancelAllOrders.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.btnCancelAllOrders.FontStyle = System.Drawing.FontStyle.Regular;
        this.btnCancelAllOrders.Image = (System.Drawing.Image)resources.GetObject("btnCancelAllOrders.Image");
        this.btnCancelAllOrders.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.btnCancelAllOrders.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnCancelAllOrders.ImageDisabled");
        this.btnCancelAllOrders.Location = new System.Drawing.Point(0, 0);
        this.btnCancelAllOrders.Name = "btnCancelAllOrders";
        this.btnCancelAllOrders.Padding = new System.Windows.Forms.Padding(10, 0, 10, 0);
        this.btnCancelAllOrders.ShowBorder = false;
        this.btnCancelAllOrders.Size = new System.Drawing.Size(150, 29);
        this.btnCancelAllOrders.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
        this.btnCancelAllOrders.TabIndex = 0;
        this.btnCancelAllOrders.Text = "Cancel Orders   ▼";
        this.btnCancelAllOrders.UseVisualStyleBackColor = true;
        this.btnCancelAllOrders.Paint += this.btnCloseAllPositions_Paint;
        this.btnCancelAllOrders.Click += this.btnCancelAllOrders_Click;
        // 
        // cbxShowAllOrders
        // 
        this.cbxShowAllOrders.Appearance = System.Windows.Forms.Appearance.Button;
        this.cbxShowAllOrders.BoldFontOnCheck = false;
        this.cbxShowAllOrders.CheckBoxText = "Show All From Account";
        this.cbxShowAllOrders.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Box;
        this.cbxShowAllOrders.Dock = System.Windows.Forms.DockStyle.Right;
        this.cbxShowAllOrders.FlatAppearance.BorderSize = 0;
        this.cbxShowAllOrders.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
        this.cbxShowAllOrders.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
        this.cbxShowAllOrders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.cbxShowAllOrders.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.cbxShowAllOrders.HalfChecked = false;
        this.cbxShowAllOrders.LightColorFont = false;
        this.cbxShowAllOrders.Location = new System.Drawing.Point(150, 0);
        this.cbxShowAllOrders.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.cbxShowAllOrders.Name = "cbxShowAllOrders";
        this.cbxShowAllOrders.Size = new System.Drawing.Size(162, 29);
        this.cbxShowAllOrders.TabIndex = 9;
        this.cbxShowAllOrders.UseVisualStyleBackColor = false;
        this.cbxShowAllOrders.CheckedChanged += this.cbInstrumentFilter_CheckedChanged;
        // 
        // cmsClose
        // 
        this.cmsClose.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.miCloseSelected, this.miCloseBuys, this.miCloseSells, this.miCloseAll });
        this.cmsClose.Name = "cmsClose";
        this.cmsClose.Size = new System.Drawing.Size(119, 124);
        this.cmsClose.VisibleChanged += this.cmsClose_VisibleChanged;
        // 
        // miCloseSelected
        // 
        this.miCloseSelected.CentreImage = false;
        this.miCloseSelected.Image = (System.Drawing.Image)resources.GetObject("miCloseSelected.Image");
        this.miCloseSelected.ImageDisabled = null;
        this.miCloseSelected.Name = "miCloseSelected";
        this.miCloseSelected.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
        this.miCloseSelected.RightText = null;
        this.miCloseSelected.RightTextSelected = null;
        this.miCloseSelected.Size = new System.Drawing.Size(118, 30);
        this.miCloseSelected.Text = "Selected";
        this.miCloseSelected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // miCloseBuys
        // 
        this.miCloseBuys.CentreImage = false;
        this.miCloseBuys.Image = (System.Drawing.Image)resources.GetObject("miCloseBuys.Image");
        this.miCloseBuys.ImageDisabled = null;
        this.miCloseBuys.Name = "miCloseBuys";
        this.miCloseBuys.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
        this.miCloseBuys.RightText = null;
        this.miCloseBuys.RightTextSelected = null;
        this.miCloseBuys.Size = new System.Drawing.Size(118, 30);
        this.miCloseBuys.Text = "Longs";
        this.miCloseBuys.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // miCloseSells
        // 
        this.miCloseSells.CentreImage = false;
        this.miCloseSells.Image = (System.Drawing.Image)resources.GetObject("miCloseSells.Image");
        this.miCloseSells.ImageDisabled = null;
        this.miCloseSells.Name = "miCloseSells";
        this.miCloseSells.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
        this.miCloseSells.RightText = null;
        this.miCloseSells.RightTextSelected = null;
        this.miCloseSells.Size = new System.Drawing.Size(118, 30);
        this.miCloseSells.Text = "Shorts";
        this.miCloseSells.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // miCloseAll
        // 
        this.miCloseAll.CentreImage = false;
        this.miCloseAll.Image = (System.Drawing.Image)resources.GetObject("miCloseAll.Image");
        this.miCloseAll.ImageDisabled = null;
        this.miCloseAll.Name = "miCloseAll";
        this.miCloseAll.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
        this.miCloseAll.RightText = null;
        this.miCloseAll.RightTextSelected = null;
        this.miCloseAll.Size = new System.Drawing.Size(118, 30);
        this.miCloseAll.Text = "All";
        this.miCloseAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // cmsCancelOrders
        // 
        this.cmsCancelOrders.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.miCancelSelected, this.miCancelBuys, this.miCancelSells, this.miCancelAll });
        this.cmsCancelOrders.Name = "cmsClose";
        this.cmsCancelOrders.Size = new System.Drawing.Size(119, 124);
        this.cmsCancelOrders.VisibleChanged += this.cmsCancelOrders_VisibleChanged;
        // 
        // miCancelSelected
        // 
        this.miCancelSelected.CentreImage = false;
        this.miCancelSelected.Image = (System.Drawing.Image)resources.GetObject("miCancelSelected.Image");
        this.miCancelSelected.ImageDisabled = null;
        this.miCancelSelected.Name = "miCancelSelected";
        this.miCancelSelected.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
        this.miCancelSelected.RightText = null;
        this.miCancelSelected.RightTextSelected = null;
        this.miCancelSelected.Size = new System.Drawing.Size(118, 30);
        this.miCancelSelected.Text = "Selected";
        this.miCancelSelected.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.miCancelSelected.Click += this.miCancel_Click;
        // 
        // miCancelBuys
        // 
        this.miCancelBuys.CentreImage = false;
        this.miCancelBuys.Image = (System.Drawing.Image)resources.GetObject("miCancelBuys.Image");
        this.miCancelBuys.ImageDisabled = null;
        this.miCancelBuys.Name = "miCancelBuys";
        this.miCancelBuys.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
        this.miCancelBuys.RightText = null;
        this.miCancelBuys.RightTextSelected = null;
        this.miCancelBuys.Size = new System.Drawing.Size(118, 30);
        this.miCancelBuys.Text = "Buys";
        this.miCancelBuys.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.miCancelBuys.Click += this.miCancel_Click;
        // 
        // miCancelSells
        // 
        this.miCancelSells.CentreImage = false;
        this.miCancelSells.Image = (System.Drawing.Image)resources.GetObject("miCancelSells.Image");
        this.miCancelSells.ImageDisabled = null;
        this.miCancelSells.Name = "miCancelSells";
        this.miCancelSells.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
        this.miCancelSells.RightText = null;
        this.miCancelSells.RightTextSelected = null;
        this.miCancelSells.Size = new System.Drawing.Size(118, 30);
        this.miCancelSells.Text = "Sells";
        this.miCancelSells.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.miCancelSells.Click += this.miCancel_Click;
        // 
        // miCancelAll
        // 
        this.miCancelAll.CentreImage = false;
        this.miCancelAll.Image = (System.Drawing.Image)resources.GetObject("miCancelAll.Image");
        this.miCancelAll.ImageDisabled = null;
        this.miCancelAll.Name = "miCancelAll";
        this.miCancelAll.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
        this.miCancelAll.RightText = null;
        this.miCancelAll.RightTextSelected = null;
        this.miCancelAll.Size = new System.Drawing.Size(118, 30);
        this.miCancelAll.Text = "All";
        this.miCancelAll.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.miCancelAll.Click += this.miCancel_Click;
        // 
        // cbxShowAllAlgos
        // 
        this.cbxShowAllAlgos.Appearance = System.Windows.Forms.Appearance.Button;
        this.cbxShowAllAlgos.BoldFontOnCheck = false;
        this.cbxShowAllAlgos.CheckBoxText = "Show All From Account";
        this.cbxShowAllAlgos.CheckStyle = Sandwich.CustomControls.swCheckBox.Style.Box;
        this.cbxShowAllAlgos.Dock = System.Windows.Forms.DockStyle.Right;
        this.cbxShowAllAlgos.FlatAppearance.BorderSize = 0;
        this.cbxShowAllAlgos.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.Control;
        this.cbxShowAllAlgos.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
        this.cbxShowAllAlgos.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.cbxShowAllAlgos.Font = new System.Drawing.Font("Segoe UI", 9F);
        this.cbxShowAllAlgos.HalfChecked = false;
        this.cbxShowAllAlgos.LightColorFont = false;
        this.cbxShowAllAlgos.Location = new System.Drawing.Point(329, 0);
        this.cbxShowAllAlgos.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.cbxShowAllAlgos.Name = "cbxShowAllAlgos";
        this.cbxShowAllAlgos.Size = new System.Drawing.Size(162, 29);
        this.cbxShowAllAlgos.TabIndex = 130;
        this.cbxShowAllAlgos.UseVisualStyleBackColor = false;
        this.cbxShowAllAlgos.CheckedChanged += this.cbInstrumentFilter_CheckedChanged;
        // 
        // ucPositionsOrders
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.Controls.Add(this.pnlPosOrdMain);
        this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        this.Name = "ucPositionsOrders";
        this.Size = new System.Drawing.Size(1417, 479);
        this.pnlPosOrdMain.ResumeLayout(false);
        this.pnlProfSelectionTabs.ResumeLayout(false);
        this.pnlProfSelectionTabs.PerformLayout();
        this.pnlCompletedOrdersControls.ResumeLayout(false);
        this.pnlPositionsControls.ResumeLayout(false);
        this.pnlOrdersControls.ResumeLayout(false);
        this.cmsClose.ResumeLayout(false);
        this.cmsCancelOrders.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    #endregion

    private System.Windows.Forms.Panel pnlPosOrdMain;
    private System.Windows.Forms.Panel pnlProfSelectionTabs;
    private Sandwich.CustomControls.swCheckBox cbxShowAll;
    private Sandwich.CustomControls.swCheckBox cbxShowAllOrders;
    private Sandwich.CustomControls.swCheckBox cbxShowAllCompletedOrders;
    private Sandwich.CustomControls.swRadioButton rbtnCompletedOrders;
    private Sandwich.CustomControls.swRadioButton rbtnOrders;
    private Sandwich.CustomControls.swRadioButton rbtnPositions;
    private swOrdersTable swOrdersDMA;
    private swOrdersTable swCompletedOrdersDMA;
    private swPositionsTable swPositionsDMA;
    private System.Windows.Forms.Panel pnlOrdersControls;
    private Sandwich.CustomControls.swButton btnCancelAllOrders;
    private System.Windows.Forms.Panel pnlPositionsControls;
    private Sandwich.CustomControls.swButton btnCloseAllPositions;
    private System.Windows.Forms.Panel pnlCompletedOrdersControls;
    private Sandwich.CustomControls.swButton btnClearCompletedOrders;
    private System.Windows.Forms.ContextMenuStrip cmsClose;
    private Sandwich.CustomControls.swToolStripMenuItem miCloseSelected;
    private Sandwich.CustomControls.swToolStripMenuItem miCloseBuys;
    private Sandwich.CustomControls.swToolStripMenuItem miCloseSells;
    private Sandwich.CustomControls.swToolStripMenuItem miCloseAll;
    private System.Windows.Forms.ContextMenuStrip cmsCancelOrders;
    private Sandwich.CustomControls.swToolStripMenuItem miCancelSelected;
    private Sandwich.CustomControls.swToolStripMenuItem miCancelBuys;
    private Sandwich.CustomControls.swToolStripMenuItem miCancelSells;
    private Sandwich.CustomControls.swToolStripMenuItem miCancelAll;
    private Sandwich.CustomControls.swRadioButton rbtnAlgos;
    private Sandwich.PortfolioManager.Forms.Algos.swAlgosTable swAlgosDMA;
    private Sandwich.CustomControls.swCheckBox cbxShowAllAlgos;
}
