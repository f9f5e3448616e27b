namespace Sandwich.PortfolioManager.Forms
{
	partial class frmLeverageMarginMode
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

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLeverageMarginMode));
			this.lblTitle = new Sandwich.CustomControls.swLabel();
			this.pnlHeader = new System.Windows.Forms.Panel();
			this.pnlExchangeSelection = new System.Windows.Forms.Panel();
			this.rbtnOther = new System.Windows.Forms.RadioButton();
			this.rbtnOKX = new System.Windows.Forms.RadioButton();
			this.rbtndYdX = new System.Windows.Forms.RadioButton();
			this.rbtnDeribit = new System.Windows.Forms.RadioButton();
			this.rbtnBybit = new System.Windows.Forms.RadioButton();
			this.rbtnBitMEX = new System.Windows.Forms.RadioButton();
			this.rbtnBinance = new System.Windows.Forms.RadioButton();
			this.rbtnOverview = new System.Windows.Forms.RadioButton();
			this.pnlMain = new System.Windows.Forms.Panel();
			this.pnlPositionsSpacer = new System.Windows.Forms.Panel();
			this.pnlPositionsBorder = new System.Windows.Forms.Panel();
			this.pnlPositions = new System.Windows.Forms.Panel();
			this.pnlPositionsHeading = new System.Windows.Forms.Panel();
			this.lblPositions = new Sandwich.CustomControls.swLabel();
			this.btnAdjustLeverage = new Sandwich.CustomControls.swButton();
			this.pnlInstrumentsSpacer = new System.Windows.Forms.Panel();
			this.pnlBorderInstruments = new System.Windows.Forms.Panel();
			this.pnlInstruments = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnSelectInstrument = new System.Windows.Forms.Button();
			this.pnlBorderText = new System.Windows.Forms.Panel();
			this.rtxtGeneralMessage = new System.Windows.Forms.RichTextBox();
			this.lblExchangeName = new Sandwich.CustomControls.swLabel();
			this.ucInstrumentSelection1 = new ucInstrumentSelection();
			this.pnlExchangeSelection.SuspendLayout();
			this.pnlMain.SuspendLayout();
			this.pnlPositionsSpacer.SuspendLayout();
			this.pnlPositionsBorder.SuspendLayout();
			this.pnlPositions.SuspendLayout();
			this.pnlPositionsHeading.SuspendLayout();
			this.pnlInstrumentsSpacer.SuspendLayout();
			this.pnlBorderInstruments.SuspendLayout();
			this.panel1.SuspendLayout();
			this.pnlBorderText.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			this.lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
			this.lblTitle.Location = new System.Drawing.Point(0, 0);
			this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
			this.lblTitle.Size = new System.Drawing.Size(1483, 58);
			this.lblTitle.TabIndex = 28;
			this.lblTitle.Text = "Leverage && Margin Mode";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pnlHeader
			// 
			this.pnlHeader.BackColor = System.Drawing.Color.Blue;
			this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlHeader.Location = new System.Drawing.Point(0, 58);
			this.pnlHeader.Margin = new System.Windows.Forms.Padding(4);
			this.pnlHeader.Name = "pnlHeader";
			this.pnlHeader.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
			this.pnlHeader.Size = new System.Drawing.Size(1483, 10);
			this.pnlHeader.TabIndex = 29;
			// 
			// pnlExchangeSelection
			// 
			this.pnlExchangeSelection.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.pnlExchangeSelection.Controls.Add(this.rbtnOther);
			this.pnlExchangeSelection.Controls.Add(this.rbtnOKX);
			this.pnlExchangeSelection.Controls.Add(this.rbtndYdX);
			this.pnlExchangeSelection.Controls.Add(this.rbtnDeribit);
			this.pnlExchangeSelection.Controls.Add(this.rbtnBybit);
			this.pnlExchangeSelection.Controls.Add(this.rbtnBitMEX);
			this.pnlExchangeSelection.Controls.Add(this.rbtnBinance);
			this.pnlExchangeSelection.Controls.Add(this.rbtnOverview);
			this.pnlExchangeSelection.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlExchangeSelection.Location = new System.Drawing.Point(0, 68);
			this.pnlExchangeSelection.Margin = new System.Windows.Forms.Padding(4);
			this.pnlExchangeSelection.Name = "pnlExchangeSelection";
			this.pnlExchangeSelection.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
			this.pnlExchangeSelection.Size = new System.Drawing.Size(226, 911);
			this.pnlExchangeSelection.TabIndex = 30;
			this.pnlExchangeSelection.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlExchangeSelection_Paint);
			// 
			// rbtnOther
			// 
			this.rbtnOther.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnOther.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbtnOther.FlatAppearance.BorderSize = 0;
			this.rbtnOther.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.rbtnOther.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtnOther.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.rbtnOther.ForeColor = System.Drawing.SystemColors.ScrollBar;
			this.rbtnOther.Location = new System.Drawing.Point(12, 434);
			this.rbtnOther.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbtnOther.Name = "rbtnOther";
			this.rbtnOther.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
			this.rbtnOther.Size = new System.Drawing.Size(202, 62);
			this.rbtnOther.TabIndex = 9;
			this.rbtnOther.Text = "Other";
			this.rbtnOther.UseVisualStyleBackColor = true;
			this.rbtnOther.CheckedChanged += new System.EventHandler(this.rbtn_CheckChanged);
			this.rbtnOther.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtn_Paint);
			// 
			// rbtnOKX
			// 
			this.rbtnOKX.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnOKX.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbtnOKX.FlatAppearance.BorderSize = 0;
			this.rbtnOKX.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.rbtnOKX.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtnOKX.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.rbtnOKX.ForeColor = System.Drawing.SystemColors.ScrollBar;
			this.rbtnOKX.Location = new System.Drawing.Point(12, 372);
			this.rbtnOKX.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbtnOKX.Name = "rbtnOKX";
			this.rbtnOKX.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
			this.rbtnOKX.Size = new System.Drawing.Size(202, 62);
			this.rbtnOKX.TabIndex = 7;
			this.rbtnOKX.Text = "OKX";
			this.rbtnOKX.UseVisualStyleBackColor = true;
			this.rbtnOKX.CheckedChanged += new System.EventHandler(this.rbtn_CheckChanged);
			this.rbtnOKX.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtn_Paint);
			// 
			// rbtndYdX
			// 
			this.rbtndYdX.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtndYdX.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbtndYdX.FlatAppearance.BorderSize = 0;
			this.rbtndYdX.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.rbtndYdX.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtndYdX.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.rbtndYdX.ForeColor = System.Drawing.SystemColors.ScrollBar;
			this.rbtndYdX.Location = new System.Drawing.Point(12, 310);
			this.rbtndYdX.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbtndYdX.Name = "rbtndYdX";
			this.rbtndYdX.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
			this.rbtndYdX.Size = new System.Drawing.Size(202, 62);
			this.rbtndYdX.TabIndex = 8;
			this.rbtndYdX.Text = "dYdX";
			this.rbtndYdX.UseVisualStyleBackColor = true;
			this.rbtndYdX.CheckedChanged += new System.EventHandler(this.rbtn_CheckChanged);
			this.rbtndYdX.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtn_Paint);
			// 
			// rbtnDeribit
			// 
			this.rbtnDeribit.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnDeribit.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbtnDeribit.FlatAppearance.BorderSize = 0;
			this.rbtnDeribit.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.rbtnDeribit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtnDeribit.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.rbtnDeribit.ForeColor = System.Drawing.SystemColors.ScrollBar;
			this.rbtnDeribit.Location = new System.Drawing.Point(12, 248);
			this.rbtnDeribit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbtnDeribit.Name = "rbtnDeribit";
			this.rbtnDeribit.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
			this.rbtnDeribit.Size = new System.Drawing.Size(202, 62);
			this.rbtnDeribit.TabIndex = 6;
			this.rbtnDeribit.Text = "Deribit";
			this.rbtnDeribit.UseVisualStyleBackColor = true;
			this.rbtnDeribit.CheckedChanged += new System.EventHandler(this.rbtn_CheckChanged);
			this.rbtnDeribit.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtn_Paint);
			// 
			// rbtnBybit
			// 
			this.rbtnBybit.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnBybit.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbtnBybit.FlatAppearance.BorderSize = 0;
			this.rbtnBybit.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.rbtnBybit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtnBybit.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.rbtnBybit.ForeColor = System.Drawing.SystemColors.ScrollBar;
			this.rbtnBybit.Location = new System.Drawing.Point(12, 186);
			this.rbtnBybit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbtnBybit.Name = "rbtnBybit";
			this.rbtnBybit.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
			this.rbtnBybit.Size = new System.Drawing.Size(202, 62);
			this.rbtnBybit.TabIndex = 5;
			this.rbtnBybit.Text = "Bybit";
			this.rbtnBybit.UseVisualStyleBackColor = true;
			this.rbtnBybit.CheckedChanged += new System.EventHandler(this.rbtn_CheckChanged);
			this.rbtnBybit.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtn_Paint);
			// 
			// rbtnBitMEX
			// 
			this.rbtnBitMEX.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnBitMEX.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbtnBitMEX.FlatAppearance.BorderSize = 0;
			this.rbtnBitMEX.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.rbtnBitMEX.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtnBitMEX.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.rbtnBitMEX.ForeColor = System.Drawing.SystemColors.ScrollBar;
			this.rbtnBitMEX.Location = new System.Drawing.Point(12, 124);
			this.rbtnBitMEX.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbtnBitMEX.Name = "rbtnBitMEX";
			this.rbtnBitMEX.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
			this.rbtnBitMEX.Size = new System.Drawing.Size(202, 62);
			this.rbtnBitMEX.TabIndex = 4;
			this.rbtnBitMEX.Text = "BitMEX";
			this.rbtnBitMEX.UseVisualStyleBackColor = true;
			this.rbtnBitMEX.CheckedChanged += new System.EventHandler(this.rbtn_CheckChanged);
			this.rbtnBitMEX.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtn_Paint);
			// 
			// rbtnBinance
			// 
			this.rbtnBinance.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnBinance.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbtnBinance.FlatAppearance.BorderSize = 0;
			this.rbtnBinance.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.rbtnBinance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtnBinance.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.rbtnBinance.ForeColor = System.Drawing.SystemColors.ScrollBar;
			this.rbtnBinance.Location = new System.Drawing.Point(12, 62);
			this.rbtnBinance.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbtnBinance.Name = "rbtnBinance";
			this.rbtnBinance.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
			this.rbtnBinance.Size = new System.Drawing.Size(202, 62);
			this.rbtnBinance.TabIndex = 10;
			this.rbtnBinance.Text = "Binance";
			this.rbtnBinance.UseVisualStyleBackColor = true;
			this.rbtnBinance.CheckedChanged += new System.EventHandler(this.rbtn_CheckChanged);
			this.rbtnBinance.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtn_Paint);
			// 
			// rbtnOverview
			// 
			this.rbtnOverview.Appearance = System.Windows.Forms.Appearance.Button;
			this.rbtnOverview.Checked = true;
			this.rbtnOverview.Dock = System.Windows.Forms.DockStyle.Top;
			this.rbtnOverview.FlatAppearance.BorderSize = 0;
			this.rbtnOverview.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
			this.rbtnOverview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.rbtnOverview.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.rbtnOverview.ForeColor = System.Drawing.SystemColors.ScrollBar;
			this.rbtnOverview.Location = new System.Drawing.Point(12, 0);
			this.rbtnOverview.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.rbtnOverview.Name = "rbtnOverview";
			this.rbtnOverview.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
			this.rbtnOverview.Size = new System.Drawing.Size(202, 62);
			this.rbtnOverview.TabIndex = 3;
			this.rbtnOverview.TabStop = true;
			this.rbtnOverview.Text = "Overview";
			this.rbtnOverview.UseVisualStyleBackColor = true;
			this.rbtnOverview.CheckedChanged += new System.EventHandler(this.rbtn_CheckChanged);
			this.rbtnOverview.Paint += new System.Windows.Forms.PaintEventHandler(this.rbtn_Paint);
			// 
			// pnlMain
			// 
			this.pnlMain.BackColor = System.Drawing.Color.WhiteSmoke;
			this.pnlMain.Controls.Add(this.pnlInstrumentsSpacer);
			this.pnlMain.Controls.Add(this.pnlPositionsSpacer);
			this.pnlMain.Controls.Add(this.pnlBorderText);
			this.pnlMain.Controls.Add(this.lblExchangeName);
			this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMain.Location = new System.Drawing.Point(226, 68);
			this.pnlMain.Name = "pnlMain";
			this.pnlMain.Padding = new System.Windows.Forms.Padding(20, 0, 20, 20);
			this.pnlMain.Size = new System.Drawing.Size(1257, 911);
			this.pnlMain.TabIndex = 31;
			// 
			// pnlPositionsSpacer
			// 
			this.pnlPositionsSpacer.Controls.Add(this.pnlPositionsBorder);
			this.pnlPositionsSpacer.Controls.Add(this.pnlPositionsHeading);
			this.pnlPositionsSpacer.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlPositionsSpacer.Location = new System.Drawing.Point(20, 164);
			this.pnlPositionsSpacer.Name = "pnlPositionsSpacer";
			this.pnlPositionsSpacer.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
			this.pnlPositionsSpacer.Size = new System.Drawing.Size(1217, 290);
			this.pnlPositionsSpacer.TabIndex = 32;
			// 
			// pnlPositionsBorder
			// 
			this.pnlPositionsBorder.BackColor = System.Drawing.Color.Silver;
			this.pnlPositionsBorder.Controls.Add(this.pnlPositions);
			this.pnlPositionsBorder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlPositionsBorder.Location = new System.Drawing.Point(0, 60);
			this.pnlPositionsBorder.Name = "pnlPositionsBorder";
			this.pnlPositionsBorder.Padding = new System.Windows.Forms.Padding(1);
			this.pnlPositionsBorder.Size = new System.Drawing.Size(1217, 230);
			this.pnlPositionsBorder.TabIndex = 1;
			// 
			// pnlPositions
			// 
			this.pnlPositions.BackColor = System.Drawing.Color.White;
			this.pnlPositions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlPositions.Location = new System.Drawing.Point(1, 1);
			this.pnlPositions.Name = "pnlPositions";
			this.pnlPositions.Size = new System.Drawing.Size(1215, 228);
			this.pnlPositions.TabIndex = 0;
			// 
			// pnlPositionsHeading
			// 
			this.pnlPositionsHeading.Controls.Add(this.lblPositions);
			this.pnlPositionsHeading.Controls.Add(this.btnAdjustLeverage);
			this.pnlPositionsHeading.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlPositionsHeading.Location = new System.Drawing.Point(0, 20);
			this.pnlPositionsHeading.Name = "pnlPositionsHeading";
			this.pnlPositionsHeading.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
			this.pnlPositionsHeading.Size = new System.Drawing.Size(1217, 40);
			this.pnlPositionsHeading.TabIndex = 33;
			// 
			// lblPositions
			// 
			this.lblPositions.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblPositions.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			this.lblPositions.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
			this.lblPositions.Location = new System.Drawing.Point(0, 0);
			this.lblPositions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblPositions.Name = "lblPositions";
			this.lblPositions.Size = new System.Drawing.Size(1094, 35);
			this.lblPositions.TabIndex = 31;
			this.lblPositions.Text = "Positions";
			this.lblPositions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnAdjustLeverage
			// 
			this.btnAdjustLeverage.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.btnAdjustLeverage.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnAdjustLeverage.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.btnAdjustLeverage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAdjustLeverage.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
			this.btnAdjustLeverage.FontStyle = System.Drawing.FontStyle.Regular;
			this.btnAdjustLeverage.Image = null;
			this.btnAdjustLeverage.ImageDisabled = null;
			this.btnAdjustLeverage.Location = new System.Drawing.Point(1094, 0);
			this.btnAdjustLeverage.Name = "btnAdjustLeverage";
			this.btnAdjustLeverage.ShowBorder = true;
			this.btnAdjustLeverage.Size = new System.Drawing.Size(123, 35);
			this.btnAdjustLeverage.TabIndex = 32;
			this.btnAdjustLeverage.Text = "Adjust Leverage";
			this.btnAdjustLeverage.UseVisualStyleBackColor = false;
			this.btnAdjustLeverage.Click += new System.EventHandler(this.btnAdjustLeverage_Click);
			// 
			// pnlInstrumentsSpacer
			// 
			this.pnlInstrumentsSpacer.Controls.Add(this.pnlBorderInstruments);
			this.pnlInstrumentsSpacer.Controls.Add(this.panel1);
			this.pnlInstrumentsSpacer.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlInstrumentsSpacer.Location = new System.Drawing.Point(20, 454);
			this.pnlInstrumentsSpacer.Name = "pnlInstrumentsSpacer";
			this.pnlInstrumentsSpacer.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
			this.pnlInstrumentsSpacer.Size = new System.Drawing.Size(1217, 272);
			this.pnlInstrumentsSpacer.TabIndex = 33;
			// 
			// pnlBorderInstruments
			// 
			this.pnlBorderInstruments.BackColor = System.Drawing.Color.Silver;
			this.pnlBorderInstruments.Controls.Add(this.pnlInstruments);
			this.pnlBorderInstruments.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlBorderInstruments.Location = new System.Drawing.Point(0, 60);
			this.pnlBorderInstruments.Name = "pnlBorderInstruments";
			this.pnlBorderInstruments.Padding = new System.Windows.Forms.Padding(1);
			this.pnlBorderInstruments.Size = new System.Drawing.Size(1217, 212);
			this.pnlBorderInstruments.TabIndex = 2;
			// 
			// pnlInstruments
			// 
			this.pnlInstruments.BackColor = System.Drawing.Color.White;
			this.pnlInstruments.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlInstruments.Location = new System.Drawing.Point(1, 1);
			this.pnlInstruments.Name = "pnlInstruments";
			this.pnlInstruments.Size = new System.Drawing.Size(1215, 210);
			this.pnlInstruments.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnSelectInstrument);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 20);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
			this.panel1.Size = new System.Drawing.Size(1217, 40);
			this.panel1.TabIndex = 34;
			// 
			// btnSelectInstrument
			// 
			this.btnSelectInstrument.BackColor = System.Drawing.Color.White;
			this.btnSelectInstrument.Dock = System.Windows.Forms.DockStyle.Left;
			this.btnSelectInstrument.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.btnSelectInstrument.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnSelectInstrument.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
			this.btnSelectInstrument.ForeColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.btnSelectInstrument.Location = new System.Drawing.Point(0, 0);
			this.btnSelectInstrument.Name = "btnSelectInstrument";
			this.btnSelectInstrument.Size = new System.Drawing.Size(169, 35);
			this.btnSelectInstrument.TabIndex = 0;
			this.btnSelectInstrument.Text = "Select Instrument";
			this.btnSelectInstrument.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnSelectInstrument.UseVisualStyleBackColor = false;
			this.btnSelectInstrument.Click += new System.EventHandler(this.btnSelectInstrument_Click);
			this.btnSelectInstrument.Paint += new System.Windows.Forms.PaintEventHandler(this.btnSelectInstrument_Paint);
			// 
			// pnlBorderText
			// 
			this.pnlBorderText.BackColor = System.Drawing.Color.WhiteSmoke;
			this.pnlBorderText.Controls.Add(this.rtxtGeneralMessage);
			this.pnlBorderText.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlBorderText.Location = new System.Drawing.Point(20, 62);
			this.pnlBorderText.MaximumSize = new System.Drawing.Size(0, 350);
			this.pnlBorderText.Name = "pnlBorderText";
			this.pnlBorderText.Padding = new System.Windows.Forms.Padding(1);
			this.pnlBorderText.Size = new System.Drawing.Size(1217, 102);
			this.pnlBorderText.TabIndex = 31;
			// 
			// rtxtGeneralMessage
			// 
			this.rtxtGeneralMessage.BackColor = System.Drawing.Color.WhiteSmoke;
			this.rtxtGeneralMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtxtGeneralMessage.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtxtGeneralMessage.Location = new System.Drawing.Point(1, 1);
			this.rtxtGeneralMessage.Name = "rtxtGeneralMessage";
			this.rtxtGeneralMessage.ReadOnly = true;
			this.rtxtGeneralMessage.Size = new System.Drawing.Size(1215, 100);
			this.rtxtGeneralMessage.TabIndex = 30;
			this.rtxtGeneralMessage.Text = "";
			this.rtxtGeneralMessage.ContentsResized += new System.Windows.Forms.ContentsResizedEventHandler(this.rtxtGeneralMessage_ContentsResized);
			// 
			// lblExchangeName
			// 
			this.lblExchangeName.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblExchangeName.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
			this.lblExchangeName.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
			this.lblExchangeName.Location = new System.Drawing.Point(20, 0);
			this.lblExchangeName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.lblExchangeName.Name = "lblExchangeName";
			this.lblExchangeName.Size = new System.Drawing.Size(1217, 62);
			this.lblExchangeName.TabIndex = 34;
			this.lblExchangeName.Text = "Overview";
			this.lblExchangeName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ucInstrumentSelection1
			// 
			this.ucInstrumentSelection1.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
			this.ucInstrumentSelection1.Location = new System.Drawing.Point(752, 23);
			this.ucInstrumentSelection1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
			this.ucInstrumentSelection1.Name = "ucInstrumentSelection1";
			this.ucInstrumentSelection1.Padding = new System.Windows.Forms.Padding(10);
			this.ucInstrumentSelection1.Size = new System.Drawing.Size(588, 699);
			this.ucInstrumentSelection1.TabIndex = 35;
			this.ucInstrumentSelection1.Visible = false;
			this.ucInstrumentSelection1.VisibleChanged += new System.EventHandler(this.ucInstrumentSelection1_VisibleChanged);
			// 
			// frmLeverageMarginMode
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(1483, 979);
			this.Controls.Add(this.ucInstrumentSelection1);
			this.Controls.Add(this.pnlMain);
			this.Controls.Add(this.pnlExchangeSelection);
			this.Controls.Add(this.pnlHeader);
			this.Controls.Add(this.lblTitle);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmLeverageMarginMode";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Sandwich";
			this.Load += new System.EventHandler(this.frmLeverageMarginMode_Load);
			this.pnlExchangeSelection.ResumeLayout(false);
			this.pnlMain.ResumeLayout(false);
			this.pnlPositionsSpacer.ResumeLayout(false);
			this.pnlPositionsBorder.ResumeLayout(false);
			this.pnlPositions.ResumeLayout(false);
			this.pnlPositionsHeading.ResumeLayout(false);
			this.pnlInstrumentsSpacer.ResumeLayout(false);
			this.pnlBorderInstruments.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.pnlBorderText.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		private Sandwich.CustomControls.swLabel lblTitle;
		private System.Windows.Forms.Panel pnlHeader;
		private System.Windows.Forms.Panel pnlExchangeSelection;
		private System.Windows.Forms.Panel pnlMain;
		private System.Windows.Forms.Panel pnlPositionsSpacer;
		private System.Windows.Forms.Panel pnlPositions;
		private System.Windows.Forms.Panel pnlBorderText;
		private System.Windows.Forms.RichTextBox rtxtGeneralMessage;
		private System.Windows.Forms.RadioButton rbtnOther;
		private System.Windows.Forms.RadioButton rbtndYdX;
		private System.Windows.Forms.RadioButton rbtnOKX;
		private System.Windows.Forms.RadioButton rbtnDeribit;
		private System.Windows.Forms.RadioButton rbtnBybit;
		private System.Windows.Forms.RadioButton rbtnBitMEX;
		private System.Windows.Forms.RadioButton rbtnOverview;
		private System.Windows.Forms.Panel pnlPositionsBorder;
		private System.Windows.Forms.Panel pnlInstrumentsSpacer;
		private System.Windows.Forms.Panel pnlBorderInstruments;
		private System.Windows.Forms.Panel pnlInstruments;
		private Sandwich.CustomControls.swLabel lblExchangeName;
		private System.Windows.Forms.RadioButton rbtnBinance;
		private Sandwich.CustomControls.swLabel lblPositions;
		private System.Windows.Forms.Panel pnlPositionsHeading;
		private Sandwich.CustomControls.swButton btnAdjustLeverage;
		private ucInstrumentSelection ucInstrumentSelection1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnSelectInstrument;
	}
}
