namespace Sandwich.PortfolioManager.Forms
{
    partial class frmLeverageMarginMode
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLeverageMarginMode));
            lblTitle = new Sandwich.CustomControls.swLabel();
            pnlHeader = new System.Windows.Forms.Panel();
            pnlExchangeSelection = new System.Windows.Forms.Panel();
            rbtnOther = new System.Windows.Forms.RadioButton();
            rbtnOKX = new System.Windows.Forms.RadioButton();
            rbtndYdX = new System.Windows.Forms.RadioButton();
            rbtnDeribit = new System.Windows.Forms.RadioButton();
            rbtnBybit = new System.Windows.Forms.RadioButton();
            rbtnBitMEX = new System.Windows.Forms.RadioButton();
            rbtnBinance = new System.Windows.Forms.RadioButton();
            rbtnOverview = new System.Windows.Forms.RadioButton();
            pnlMain = new System.Windows.Forms.Panel();
            pnlPositionsSpacer = new System.Windows.Forms.Panel();
            pnlPositionsBorder = new System.Windows.Forms.Panel();
            pnlPositions = new System.Windows.Forms.Panel();
            pnlPositionsHeading = new System.Windows.Forms.Panel();
            lblPositions = new Sandwich.CustomControls.swLabel();
            btnAdjustLeverage = new Sandwich.CustomControls.swButton();
            pnlInstrumentsSpacer = new System.Windows.Forms.Panel();
            pnlBorderInstruments = new System.Windows.Forms.Panel();
            pnlInstruments = new System.Windows.Forms.Panel();
            panel1 = new System.Windows.Forms.Panel();
            btnSelectInstrument = new System.Windows.Forms.Button();
            pnlBorderText = new System.Windows.Forms.Panel();
            rtxtGeneralMessage = new System.Windows.Forms.RichTextBox();
            lblExchangeName = new Sandwich.CustomControls.swLabel();
            ucInstrumentSelection1 = new ucInstrumentSelection();
            pnlExchangeSelection.SuspendLayout();
            pnlMain.SuspendLayout();
            pnlPositionsSpacer.SuspendLayout();
            pnlPositionsBorder.SuspendLayout();
            pnlPositions.SuspendLayout();
            pnlPositionsHeading.SuspendLayout();
            pnlInstrumentsSpacer.SuspendLayout();
            pnlBorderInstruments.SuspendLayout();
            panel1.SuspendLayout();
            pnlBorderText.SuspendLayout();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            lblTitle.Location = new System.Drawing.Point(0, 0);
            lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Padding = new System.Windows.Forms.Padding(23, 0, 0, 0);
            lblTitle.Size = new System.Drawing.Size(1483, 58);
            lblTitle.TabIndex = 28;
            lblTitle.Text = "Leverage && Margin Mode";
            lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pnlHeader
            // 
            pnlHeader.BackColor = System.Drawing.Color.Blue;
            pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            pnlHeader.Location = new System.Drawing.Point(0, 58);
            pnlHeader.Margin = new System.Windows.Forms.Padding(4);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            pnlHeader.Size = new System.Drawing.Size(1483, 10);
            pnlHeader.TabIndex = 29;
            // 
            // pnlExchangeSelection
            // 
            pnlExchangeSelection.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            pnlExchangeSelection.Controls.Add(rbtnOther);
            pnlExchangeSelection.Controls.Add(rbtnOKX);
            pnlExchangeSelection.Controls.Add(rbtndYdX);
            pnlExchangeSelection.Controls.Add(rbtnDeribit);
            pnlExchangeSelection.Controls.Add(rbtnBybit);
            pnlExchangeSelection.Controls.Add(rbtnBitMEX);
            pnlExchangeSelection.Controls.Add(rbtnBinance);
            pnlExchangeSelection.Controls.Add(rbtnOverview);
            pnlExchangeSelection.Dock = System.Windows.Forms.DockStyle.Left;
            pnlExchangeSelection.Location = new System.Drawing.Point(0, 68);
            pnlExchangeSelection.Margin = new System.Windows.Forms.Padding(4);
            pnlExchangeSelection.Name = "pnlExchangeSelection";
            pnlExchangeSelection.Padding = new System.Windows.Forms.Padding(12, 0, 12, 0);
            pnlExchangeSelection.Size = new System.Drawing.Size(226, 911);
            pnlExchangeSelection.TabIndex = 30;
            pnlExchangeSelection.Paint += pnlExchangeSelection_Paint;
            // 
            // rbtnOther
            // 
            rbtnOther.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnOther.Dock = System.Windows.Forms.DockStyle.Top;
            rbtnOther.FlatAppearance.BorderSize = 0;
            rbtnOther.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            rbtnOther.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtnOther.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            rbtnOther.ForeColor = System.Drawing.SystemColors.ScrollBar;
            rbtnOther.Location = new System.Drawing.Point(12, 434);
            rbtnOther.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtnOther.Name = "rbtnOther";
            rbtnOther.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            rbtnOther.Size = new System.Drawing.Size(202, 62);
            rbtnOther.TabIndex = 9;
            rbtnOther.Text = "Other";
            rbtnOther.UseVisualStyleBackColor = true;
            rbtnOther.CheckedChanged += rbtn_CheckChanged;
            rbtnOther.Paint += rbtn_Paint;
            // 
            // rbtnOKX
            // 
            rbtnOKX.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnOKX.Dock = System.Windows.Forms.DockStyle.Top;
            rbtnOKX.FlatAppearance.BorderSize = 0;
            rbtnOKX.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            rbtnOKX.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtnOKX.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            rbtnOKX.ForeColor = System.Drawing.SystemColors.ScrollBar;
            rbtnOKX.Location = new System.Drawing.Point(12, 372);
            rbtnOKX.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtnOKX.Name = "rbtnOKX";
            rbtnOKX.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            rbtnOKX.Size = new System.Drawing.Size(202, 62);
            rbtnOKX.TabIndex = 7;
            rbtnOKX.Text = "OKX";
            rbtnOKX.UseVisualStyleBackColor = true;
            rbtnOKX.CheckedChanged += rbtn_CheckChanged;
            rbtnOKX.Paint += rbtn_Paint;
            // 
            // rbtndYdX
            // 
            rbtndYdX.Appearance = System.Windows.Forms.Appearance.Button;
            rbtndYdX.Dock = System.Windows.Forms.DockStyle.Top;
            rbtndYdX.FlatAppearance.BorderSize = 0;
            rbtndYdX.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            rbtndYdX.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtndYdX.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            rbtndYdX.ForeColor = System.Drawing.SystemColors.ScrollBar;
            rbtndYdX.Location = new System.Drawing.Point(12, 310);
            rbtndYdX.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtndYdX.Name = "rbtndYdX";
            rbtndYdX.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            rbtndYdX.Size = new System.Drawing.Size(202, 62);
            rbtndYdX.TabIndex = 8;
            rbtndYdX.Text = "dYdX";
            rbtndYdX.UseVisualStyleBackColor = true;
            rbtndYdX.CheckedChanged += rbtn_CheckChanged;
            rbtndYdX.Paint += rbtn_Paint;
            // 
            // rbtnDeribit
            // 
            rbtnDeribit.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnDeribit.Dock = System.Windows.Forms.DockStyle.Top;
            rbtnDeribit.FlatAppearance.BorderSize = 0;
            rbtnDeribit.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            rbtnDeribit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtnDeribit.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            rbtnDeribit.ForeColor = System.Drawing.SystemColors.ScrollBar;
            rbtnDeribit.Location = new System.Drawing.Point(12, 248);
            rbtnDeribit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtnDeribit.Name = "rbtnDeribit";
            rbtnDeribit.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            rbtnDeribit.Size = new System.Drawing.Size(202, 62);
            rbtnDeribit.TabIndex = 6;
            rbtnDeribit.Text = "Deribit";
            rbtnDeribit.UseVisualStyleBackColor = true;
            rbtnDeribit.CheckedChanged += rbtn_CheckChanged;
            rbtnDeribit.Paint += rbtn_Paint;
            // 
            // rbtnBybit
            // 
            rbtnBybit.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnBybit.Dock = System.Windows.Forms.DockStyle.Top;
            rbtnBybit.FlatAppearance.BorderSize = 0;
            rbtnBybit.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            rbtnBybit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtnBybit.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            rbtnBybit.ForeColor = System.Drawing.SystemColors.ScrollBar;
            rbtnBybit.Location = new System.Drawing.Point(12, 186);
            rbtnBybit.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtnBybit.Name = "rbtnBybit";
            rbtnBybit.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            rbtnBybit.Size = new System.Drawing.Size(202, 62);
            rbtnBybit.TabIndex = 5;
            rbtnBybit.Text = "Bybit";
            rbtnBybit.UseVisualStyleBackColor = true;
            rbtnBybit.CheckedChanged += rbtn_CheckChanged;
            rbtnBybit.Paint += rbtn_Paint;
            // 
            // rbtnBitMEX
            // 
            rbtnBitMEX.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnBitMEX.Dock = System.Windows.Forms.DockStyle.Top;
            rbtnBitMEX.FlatAppearance.BorderSize = 0;
            rbtnBitMEX.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            rbtnBitMEX.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtnBitMEX.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            rbtnBitMEX.ForeColor = System.Drawing.SystemColors.ScrollBar;
            rbtnBitMEX.Location = new System.Drawing.Point(12, 124);
            rbtnBitMEX.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtnBitMEX.Name = "rbtnBitMEX";
            rbtnBitMEX.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            rbtnBitMEX.Size = new System.Drawing.Size(202, 62);
            rbtnBitMEX.TabIndex = 4;
            rbtnBitMEX.Text = "BitMEX";
            rbtnBitMEX.UseVisualStyleBackColor = true;
            rbtnBitMEX.CheckedChanged += rbtn_CheckChanged;
            rbtnBitMEX.Paint += rbtn_Paint;
            // 
            // rbtnBinance
            // 
            rbtnBinance.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnBinance.Dock = System.Windows.Forms.DockStyle.Top;
            rbtnBinance.FlatAppearance.BorderSize = 0;
            rbtnBinance.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            rbtnBinance.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtnBinance.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            rbtnBinance.ForeColor = System.Drawing.SystemColors.ScrollBar;
            rbtnBinance.Location = new System.Drawing.Point(12, 62);
            rbtnBinance.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtnBinance.Name = "rbtnBinance";
            rbtnBinance.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            rbtnBinance.Size = new System.Drawing.Size(202, 62);
            rbtnBinance.TabIndex = 10;
            rbtnBinance.Text = "Binance";
            rbtnBinance.UseVisualStyleBackColor = true;
            rbtnBinance.CheckedChanged += rbtn_CheckChanged;
            rbtnBinance.Paint += rbtn_Paint;
            // 
            // rbtnOverview
            // 
            rbtnOverview.Appearance = System.Windows.Forms.Appearance.Button;
            rbtnOverview.Checked = true;
            rbtnOverview.Dock = System.Windows.Forms.DockStyle.Top;
            rbtnOverview.FlatAppearance.BorderSize = 0;
            rbtnOverview.FlatAppearance.CheckedBackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            rbtnOverview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            rbtnOverview.Font = new System.Drawing.Font("Segoe UI", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            rbtnOverview.ForeColor = System.Drawing.SystemColors.ScrollBar;
            rbtnOverview.Location = new System.Drawing.Point(12, 0);
            rbtnOverview.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            rbtnOverview.Name = "rbtnOverview";
            rbtnOverview.Padding = new System.Windows.Forms.Padding(15, 0, 0, 0);
            rbtnOverview.Size = new System.Drawing.Size(202, 62);
            rbtnOverview.TabIndex = 3;
            rbtnOverview.TabStop = true;
            rbtnOverview.Text = "Overview";
            rbtnOverview.UseVisualStyleBackColor = true;
            rbtnOverview.CheckedChanged += rbtn_CheckChanged;
            rbtnOverview.Paint += rbtn_Paint;
            // 
            // pnlMain
            // 
            pnlMain.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlMain.Controls.Add(pnlInstrumentsSpacer);
            pnlMain.Controls.Add(pnlPositionsSpacer);
            pnlMain.Controls.Add(pnlBorderText);
            pnlMain.Controls.Add(lblExchangeName);
            pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlMain.Location = new System.Drawing.Point(226, 68);
            pnlMain.Name = "pnlMain";
            pnlMain.Padding = new System.Windows.Forms.Padding(20, 0, 20, 20);
            pnlMain.Size = new System.Drawing.Size(1257, 911);
            pnlMain.TabIndex = 31;
            // 
            // pnlPositionsSpacer
            // 
            pnlPositionsSpacer.Controls.Add(pnlPositionsBorder);
            pnlPositionsSpacer.Controls.Add(pnlPositionsHeading);
            pnlPositionsSpacer.Dock = System.Windows.Forms.DockStyle.Top;
            pnlPositionsSpacer.Location = new System.Drawing.Point(20, 164);
            pnlPositionsSpacer.Name = "pnlPositionsSpacer";
            pnlPositionsSpacer.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            pnlPositionsSpacer.Size = new System.Drawing.Size(1217, 290);
            pnlPositionsSpacer.TabIndex = 32;
            // 
            // pnlPositionsBorder
            // 
            pnlPositionsBorder.BackColor = System.Drawing.Color.Silver;
            pnlPositionsBorder.Controls.Add(pnlPositions);
            pnlPositionsBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlPositionsBorder.Location = new System.Drawing.Point(0, 60);
            pnlPositionsBorder.Name = "pnlPositionsBorder";
            pnlPositionsBorder.Padding = new System.Windows.Forms.Padding(1);
            pnlPositionsBorder.Size = new System.Drawing.Size(1217, 230);
            pnlPositionsBorder.TabIndex = 1;
            // 
            // pnlPositions
            // 
            pnlPositions.BackColor = System.Drawing.Color.White;
            pnlPositions.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlPositions.Location = new System.Drawing.Point(1, 1);
            pnlPositions.Name = "pnlPositions";
            pnlPositions.Size = new System.Drawing.Size(1215, 228);
            pnlPositions.TabIndex = 0;
            // 
            // pnlPositionsHeading
            // 
            pnlPositionsHeading.Controls.Add(lblPositions);
            pnlPositionsHeading.Controls.Add(btnAdjustLeverage);
            pnlPositionsHeading.Dock = System.Windows.Forms.DockStyle.Top;
            pnlPositionsHeading.Location = new System.Drawing.Point(0, 20);
            pnlPositionsHeading.Name = "pnlPositionsHeading";
            pnlPositionsHeading.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            pnlPositionsHeading.Size = new System.Drawing.Size(1217, 40);
            pnlPositionsHeading.TabIndex = 33;
            // 
            // lblPositions
            // 
            lblPositions.Dock = System.Windows.Forms.DockStyle.Fill;
            lblPositions.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblPositions.LabelType = Sandwich.CustomControls.swLabel.Type.Heading;
            lblPositions.Location = new System.Drawing.Point(0, 0);
            lblPositions.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblPositions.Name = "lblPositions";
            lblPositions.Size = new System.Drawing.Size(1094, 35);
            lblPositions.TabIndex = 31;
            lblPositions.Text = "Positions";
            lblPositions.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // btnAdjustLeverage
            // 
            btnAdjustLeverage.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnAdjustLeverage.Dock = System.Windows.Forms.DockStyle.Right;
            btnAdjustLeverage.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnAdjustLeverage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnAdjustLeverage.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnAdjustLeverage.FontStyle = System.Drawing.FontStyle.Regular;
            btnAdjustLeverage.Image = null;
            btnAdjustLeverage.ImageDisabled = null;
            btnAdjustLeverage.Location = new System.Drawing.Point(1094, 0);
            btnAdjustLeverage.Name = "btnAdjustLeverage";
            btnAdjustLeverage.ShowBorder = true;
            btnAdjustLeverage.Size = new System.Drawing.Size(123, 35);
            btnAdjustLeverage.TabIndex = 32;
            btnAdjustLeverage.Text = "Adjust Leverage";
            btnAdjustLeverage.UseVisualStyleBackColor = false;
            btnAdjustLeverage.Click += btnAdjustLeverage_Click;
            // 
            // pnlInstrumentsSpacer
            // 
            pnlInstrumentsSpacer.Controls.Add(pnlBorderInstruments);
            pnlInstrumentsSpacer.Controls.Add(panel1);
            pnlInstrumentsSpacer.Dock = System.Windows.Forms.DockStyle.Top;
            pnlInstrumentsSpacer.Location = new System.Drawing.Point(20, 454);
            pnlInstrumentsSpacer.Name = "pnlInstrumentsSpacer";
            pnlInstrumentsSpacer.Padding = new System.Windows.Forms.Padding(0, 20, 0, 0);
            pnlInstrumentsSpacer.Size = new System.Drawing.Size(1217, 272);
            pnlInstrumentsSpacer.TabIndex = 33;
            // 
            // pnlBorderInstruments
            // 
            pnlBorderInstruments.BackColor = System.Drawing.Color.Silver;
            pnlBorderInstruments.Controls.Add(pnlInstruments);
            pnlBorderInstruments.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlBorderInstruments.Location = new System.Drawing.Point(0, 60);
            pnlBorderInstruments.Name = "pnlBorderInstruments";
            pnlBorderInstruments.Padding = new System.Windows.Forms.Padding(1);
            pnlBorderInstruments.Size = new System.Drawing.Size(1217, 212);
            pnlBorderInstruments.TabIndex = 2;
            // 
            // pnlInstruments
            // 
            pnlInstruments.BackColor = System.Drawing.Color.White;
            pnlInstruments.Dock = System.Windows.Forms.DockStyle.Fill;
            pnlInstruments.Location = new System.Drawing.Point(1, 1);
            pnlInstruments.Name = "pnlInstruments";
            pnlInstruments.Size = new System.Drawing.Size(1215, 210);
            pnlInstruments.TabIndex = 0;
            // 
            // panel1
            // 
            panel1.Controls.Add(btnSelectInstrument);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 20);
            panel1.Name = "panel1";
            panel1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            panel1.Size = new System.Drawing.Size(1217, 40);
            panel1.TabIndex = 34;
            // 
            // btnSelectInstrument
            // 
            btnSelectInstrument.BackColor = System.Drawing.Color.White;
            btnSelectInstrument.Dock = System.Windows.Forms.DockStyle.Left;
            btnSelectInstrument.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnSelectInstrument.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnSelectInstrument.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
            btnSelectInstrument.ForeColor = System.Drawing.Color.FromArgb(37, 86, 95);
            btnSelectInstrument.Location = new System.Drawing.Point(0, 0);
            btnSelectInstrument.Name = "btnSelectInstrument";
            btnSelectInstrument.Size = new System.Drawing.Size(169, 35);
            btnSelectInstrument.TabIndex = 0;
            btnSelectInstrument.Text = "Select Instrument";
            btnSelectInstrument.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            btnSelectInstrument.UseVisualStyleBackColor = false;
            btnSelectInstrument.Click += btnSelectInstrument_Click;
            btnSelectInstrument.Paint += btnSelectInstrument_Paint;
            // 
            // pnlBorderText
            // 
            pnlBorderText.BackColor = System.Drawing.Color.WhiteSmoke;
            pnlBorderText.Controls.Add(rtxtGeneralMessage);
            pnlBorderText.Dock = System.Windows.Forms.DockStyle.Top;
            pnlBorderText.Location = new System.Drawing.Point(20, 62);
            pnlBorderText.MaximumSize = new System.Drawing.Size(0, 350);
            pnlBorderText.Name = "pnlBorderText";
            pnlBorderText.Padding = new System.Windows.Forms.Padding(1);
            pnlBorderText.Size = new System.Drawing.Size(1217, 102);
            pnlBorderText.TabIndex = 31;
            // 
            // rtxtGeneralMessage
            // 
            rtxtGeneralMessage.BackColor = System.Drawing.Color.WhiteSmoke;
            rtxtGeneralMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            rtxtGeneralMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            rtxtGeneralMessage.Location = new System.Drawing.Point(1, 1);
            rtxtGeneralMessage.Name = "rtxtGeneralMessage";
            rtxtGeneralMessage.ReadOnly = true;
            rtxtGeneralMessage.Size = new System.Drawing.Size(1215, 100);
            rtxtGeneralMessage.TabIndex = 30;
            rtxtGeneralMessage.Text = "";
            rtxtGeneralMessage.ContentsResized += rtxtGeneralMessage_ContentsResized;
            // 
            // lblExchangeName
            // 
            lblExchangeName.Dock = System.Windows.Forms.DockStyle.Top;
            lblExchangeName.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
            lblExchangeName.LabelType = Sandwich.CustomControls.swLabel.Type.Title;
            lblExchangeName.Location = new System.Drawing.Point(20, 0);
            lblExchangeName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            lblExchangeName.Name = "lblExchangeName";
            lblExchangeName.Size = new System.Drawing.Size(1217, 62);
            lblExchangeName.TabIndex = 34;
            lblExchangeName.Text = "Overview";
            lblExchangeName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ucInstrumentSelection1
            // 
            ucInstrumentSelection1.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            ucInstrumentSelection1.Location = new System.Drawing.Point(752, 23);
            ucInstrumentSelection1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucInstrumentSelection1.Name = "ucInstrumentSelection1";
            ucInstrumentSelection1.Padding = new System.Windows.Forms.Padding(10);
            ucInstrumentSelection1.Size = new System.Drawing.Size(588, 699);
            ucInstrumentSelection1.TabIndex = 35;
            ucInstrumentSelection1.Visible = false;
            ucInstrumentSelection1.VisibleChanged += ucInstrumentSelection1_VisibleChanged;
            // 
            // frmLeverageMarginMode
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(1483, 979);
            Controls.Add(ucInstrumentSelection1);
            Controls.Add(pnlMain);
            Controls.Add(pnlExchangeSelection);
            Controls.Add(pnlHeader);
            Controls.Add(lblTitle);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "frmLeverageMarginMode";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Sandwich";
            Load += frmLeverageMarginMode_Load;
            pnlExchangeSelection.ResumeLayout(false);
            pnlMain.ResumeLayout(false);
            pnlPositionsSpacer.ResumeLayout(false);
            pnlPositionsBorder.ResumeLayout(false);
            pnlPositions.ResumeLayout(false);
            pnlPositionsHeading.ResumeLayout(false);
            pnlInstrumentsSpacer.ResumeLayout(false);
            pnlBorderInstruments.ResumeLayout(false);
            panel1.ResumeLayout(false);
            pnlBorderText.ResumeLayout(false);
            ResumeLayout(false);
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
