namespace Sandwich.PortfolioManager.Forms.Algos;

partial class ucAlgoFeedback
{
    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
        pnlAlgoLogHeader = new Panel();
        btnShowFullLog = new Sandwich.CustomControls.swButton();
        tglFeedBackSnapshot = new Sandwich.CustomControls.swToggle();
        tglTradeFeedback = new Sandwich.CustomControls.swToggle();
        tglException = new Sandwich.CustomControls.swToggle();
        tglWarning = new Sandwich.CustomControls.swToggle();
        tglState = new Sandwich.CustomControls.swToggle();
        tglInfo = new Sandwich.CustomControls.swToggle();
        tglFeedback = new Sandwich.CustomControls.swToggle();
        lblTitle = new Sandwich.CustomControls.swLabel();
        dgvAlgoLog = new DataGridView();
        TimeUTC = new DataGridViewTextBoxColumn();
        Date = new DataGridViewTextBoxColumn();
        Level = new DataGridViewTextBoxColumn();
        Message = new DataGridViewTextBoxColumn();
        pnlHeader = new Panel();
        pnlAlgoLogHeader.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)dgvAlgoLog).BeginInit();
        pnlHeader.SuspendLayout();
        SuspendLayout();
        // 
        // pnlAlgoLogHeader
        // 
        pnlAlgoLogHeader.Controls.Add(tglFeedBackSnapshot);
        pnlAlgoLogHeader.Controls.Add(tglTradeFeedback);
        pnlAlgoLogHeader.Controls.Add(tglException);
        pnlAlgoLogHeader.Controls.Add(tglWarning);
        pnlAlgoLogHeader.Controls.Add(tglState);
        pnlAlgoLogHeader.Controls.Add(tglInfo);
        pnlAlgoLogHeader.Controls.Add(tglFeedback);
        pnlAlgoLogHeader.Dock = DockStyle.Top;
        pnlAlgoLogHeader.Location = new Point(0, 45);
        pnlAlgoLogHeader.Name = "pnlAlgoLogHeader";
        pnlAlgoLogHeader.Padding = new Padding(10, 0, 0, 0);
        pnlAlgoLogHeader.Size = new Size(813, 24);
        pnlAlgoLogHeader.TabIndex = 3;
        // 
        // btnShowFullLog
        // 
        btnShowFullLog.Dock = DockStyle.Bottom;
        btnShowFullLog.FlatStyle = FlatStyle.Flat;
        btnShowFullLog.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        btnShowFullLog.FontStyle = FontStyle.Regular;
        btnShowFullLog.Image = null;
        btnShowFullLog.ImageDisabled = null;
        btnShowFullLog.Location = new Point(0, 745);
        btnShowFullLog.Name = "btnShowFullLog";
        btnShowFullLog.ShowBorder = false;
        btnShowFullLog.Size = new Size(813, 24);
        btnShowFullLog.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionFour;
        btnShowFullLog.TabIndex = 16;
        btnShowFullLog.Text = "View all feedback";
        btnShowFullLog.UseVisualStyleBackColor = true;
        btnShowFullLog.Click += btnShowFullLog_Click;
        // 
        // tglFeedBackSnapshot
        // 
        tglFeedBackSnapshot.Alignment = ContentAlignment.MiddleLeft;
        tglFeedBackSnapshot.Checked = true;
        tglFeedBackSnapshot.Dock = DockStyle.Left;
        tglFeedBackSnapshot.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglFeedBackSnapshot.Location = new Point(516, 0);
        tglFeedBackSnapshot.Margin = new Padding(4, 3, 4, 3);
        tglFeedBackSnapshot.Name = "tglFeedBackSnapshot";
        tglFeedBackSnapshot.Size = new Size(143, 24);
        tglFeedBackSnapshot.TabIndex = 15;
        tglFeedBackSnapshot.Text = "Feedback Snapshot";
        tglFeedBackSnapshot.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglTradeFeedback
        // 
        tglTradeFeedback.Alignment = ContentAlignment.MiddleLeft;
        tglTradeFeedback.Checked = true;
        tglTradeFeedback.Dock = DockStyle.Left;
        tglTradeFeedback.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglTradeFeedback.Location = new Point(398, 0);
        tglTradeFeedback.Margin = new Padding(4, 3, 4, 3);
        tglTradeFeedback.Name = "tglTradeFeedback";
        tglTradeFeedback.Size = new Size(118, 24);
        tglTradeFeedback.TabIndex = 14;
        tglTradeFeedback.Text = "Trade Feedback";
        tglTradeFeedback.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglException
        // 
        tglException.Alignment = ContentAlignment.MiddleLeft;
        tglException.Checked = true;
        tglException.Dock = DockStyle.Left;
        tglException.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglException.Location = new Point(306, 0);
        tglException.Margin = new Padding(4, 3, 4, 3);
        tglException.Name = "tgleException";
        tglException.Size = new Size(92, 24);
        tglException.TabIndex = 13;
        tglException.Text = "Exception";
        tglException.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglWarning
        // 
        tglWarning.Alignment = ContentAlignment.MiddleLeft;
        tglWarning.Checked = true;
        tglWarning.Dock = DockStyle.Left;
        tglWarning.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglWarning.Location = new Point(220, 0);
        tglWarning.Margin = new Padding(4, 3, 4, 3);
        tglWarning.Name = "tglWarning";
        tglWarning.Size = new Size(86, 24);
        tglWarning.TabIndex = 12;
        tglWarning.Text = "Warning";
        tglWarning.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglState
        // 
        tglState.Alignment = ContentAlignment.MiddleLeft;
        tglState.Checked = true;
        tglState.Dock = DockStyle.Left;
        tglState.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglState.Location = new Point(154, 0);
        tglState.Margin = new Padding(4, 3, 4, 3);
        tglState.Name = "tglState";
        tglState.Size = new Size(66, 24);
        tglState.TabIndex = 11;
        tglState.Text = "State";
        tglState.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglInfo
        // 
        tglInfo.Alignment = ContentAlignment.MiddleLeft;
        tglInfo.Checked = true;
        tglInfo.Dock = DockStyle.Left;
        tglInfo.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglInfo.Location = new Point(96, 0);
        tglInfo.Margin = new Padding(4, 3, 4, 3);
        tglInfo.Name = "tglIfno";
        tglInfo.Size = new Size(58, 24);
        tglInfo.TabIndex = 10;
        tglInfo.Text = "Info";
        tglInfo.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // tglFeedback
        // 
        tglFeedback.Alignment = ContentAlignment.MiddleLeft;
        tglFeedback.Checked = false;
        tglFeedback.Dock = DockStyle.Left;
        tglFeedback.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        tglFeedback.Location = new Point(10, 0);
        tglFeedback.Margin = new Padding(4, 3, 4, 3);
        tglFeedback.Name = "tglFeedback";
        tglFeedback.Size = new Size(86, 24);
        tglFeedback.TabIndex = 9;
        tglFeedback.Text = "Feedback";
        tglFeedback.CheckedChanged += tglFeedback_CheckedChanged;
        // 
        // lblTitle
        // 
        lblTitle.Dock = DockStyle.Fill;
        lblTitle.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Bold;
        lblTitle.HideInPrivacyMode = false;
        lblTitle.LabelType = Sandwich.CustomControls.swLabel.Type.SubHeading;
        lblTitle.Location = new Point(0, 0);
        lblTitle.Name = "lblTitle";
        lblTitle.Padding = new Padding(10, 0, 0, 0);
        lblTitle.PrivacyModeReplacementText = "***";
        lblTitle.Size = new Size(813, 45);
        lblTitle.TabIndex = 0;
        lblTitle.Text = "Feedback";
        lblTitle.TextAlign = ContentAlignment.MiddleLeft;
        lblTitle.WidgetLabelFontSize = 15F;
        // 
        // dgvAlgoLog
        // 
        dgvAlgoLog.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        dgvAlgoLog.Columns.AddRange(new DataGridViewColumn[] { TimeUTC, Date, Level, Message });
        dgvAlgoLog.Dock = DockStyle.Fill;
        dgvAlgoLog.Location = new Point(0, 69);
        dgvAlgoLog.Name = "dgvAlgoLog";
        dgvAlgoLog.RowTemplate.Height = 25;
        dgvAlgoLog.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvAlgoLog.Size = new Size(813, 676);
        dgvAlgoLog.TabIndex = 5;
        dgvAlgoLog.CellMouseDoubleClick += dgvAlgoLog_CellMouseDoubleClick;
        // 
        // TimeUTC
        // 
        TimeUTC.DataPropertyName = "DateTimeUTC";
        TimeUTC.HeaderText = "TimeUTC";
        TimeUTC.Name = "TimeUTC";
        TimeUTC.Visible = false;
        TimeUTC.Width = 120;
        // 
        // Date
        // 
        Date.DataPropertyName = "DateTime";
        Date.HeaderText = "Time";
        Date.Name = "Date";
        Date.Width = 110;
        // 
        // Level
        // 
        Level.DataPropertyName = "AlgoEventType";
        Level.HeaderText = "Level";
        Level.Name = "Level";
        // 
        // Message
        // 
        Message.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        Message.DataPropertyName = "Entry";
        Message.HeaderText = "Message";
        Message.Name = "Message";
        // 
        // pnlHeader
        // 
        pnlHeader.Controls.Add(lblTitle);
        pnlHeader.Dock = DockStyle.Top;
        pnlHeader.Location = new Point(0, 0);
        pnlHeader.Name = "pnlHeader";
        pnlHeader.Size = new Size(813, 45);
        pnlHeader.TabIndex = 6;
        // 
        // ucAlgoFeedback
        // 
        AutoScaleDimensions = new SizeF(7F, 15F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(dgvAlgoLog);
        Controls.Add(btnShowFullLog);
        Controls.Add(pnlAlgoLogHeader);
        Controls.Add(pnlHeader);
        Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
        Name = "ucAlgoFeedback";
        Size = new Size(813, 769);
        Load += ucAlgoFeedback_Load;
        pnlAlgoLogHeader.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)dgvAlgoLog).EndInit();
        pnlHeader.ResumeLayout(false);
        ResumeLayout(false);
    }

    private Panel pnlAlgoLogHeader;
    private Sandwich.CustomControls.swLabel lblTitle;
    private DataGridView dgvAlgoLog;
    private DataGridViewTextBoxColumn TimeUTC;
    private DataGridViewTextBoxColumn Date;
    private DataGridViewTextBoxColumn Level;
    private DataGridViewTextBoxColumn Message;
    private Sandwich.CustomControls.swToggle tglFeedback;
    private Sandwich.CustomControls.swToggle tglTradeFeedback;
    private Sandwich.CustomControls.swToggle tglException;
    private Sandwich.CustomControls.swToggle tglWarning;
    private Sandwich.CustomControls.swToggle tglState;
    private Sandwich.CustomControls.swToggle tglInfo;
    private Sandwich.CustomControls.swToggle tglFeedBackSnapshot;
    private Panel pnlHeader;
    private Sandwich.CustomControls.swButton btnShowFullLog;
}
