namespace Sandwich.Forms.TaskManager.Feedback
{
  partial class ucFeedbackTM
  {
    private System.ComponentModel.IContainer components = null;

    private void InitializeComponent()
    {
      DataGridViewCellStyle alternatingCellStyle = new DataGridViewCellStyle();
      DataGridViewCellStyle headerCellStyle = new DataGridViewCellStyle();
      DataGridViewCellStyle defaultCellStyle = new DataGridViewCellStyle();
      DataGridViewCellStyle rowsCellStyle = new DataGridViewCellStyle();
      pnlHeader = new Panel();
      swLabel1 = new Sandwich.CustomControls.swLabel();
      panel2 = new Panel();
      dgvFeedback = new Sandwich.CustomControls.SortableBindingList.swSortableDGV();
      Column5 = new DataGridViewTextBoxColumn();
      Column1 = new DataGridViewTextBoxColumn();
      Column2 = new DataGridViewTextBoxColumn();
      Column4 = new DataGridViewTextBoxColumn();
      Column3 = new DataGridViewTextBoxColumn();
      pnlHeader.SuspendLayout();
      panel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)dgvFeedback).BeginInit();
      SuspendLayout();
      // 
      // pnlHeader
      // 
      pnlHeader.Controls.Add(swLabel1);
      pnlHeader.Dock = DockStyle.Top;
      pnlHeader.Location = new Point(4, 4);
      pnlHeader.Name = "pnlHeader";
      pnlHeader.Size = new Size(759, 20);
      pnlHeader.TabIndex = 0;
      // 
      // swLabel1
      // 
      swLabel1.Dock = DockStyle.Fill;
      swLabel1.FontWeighting = Sandwich.CustomControls.swLabel.FontWeight.Default;
      swLabel1.HideInPrivacyMode = false;
      swLabel1.LabelType = Sandwich.CustomControls.swLabel.Type.PlainText;
      swLabel1.Location = new Point(0, 0);
      swLabel1.Name = "swLabel1";
      swLabel1.PrivacyModeReplacementText = "***";
      swLabel1.Size = new Size(759, 20);
      swLabel1.TabIndex = 0;
      swLabel1.Text = "App Feedback";
      swLabel1.TextAlign = ContentAlignment.MiddleCenter;
      swLabel1.WidgetLabelFontSize = 15F;
      // 
      // panel2
      // 
      panel2.Controls.Add(dgvFeedback);
      panel2.Dock = DockStyle.Fill;
      panel2.Location = new Point(4, 24);
      panel2.Name = "panel2";
      panel2.Padding = new Padding(1);
      panel2.Size = new Size(759, 349);
      panel2.TabIndex = 1;
      // 
      // dgvFeedback
      // 
      dgvFeedback.AllowDrop = true;
      dgvFeedback.AllowUserToAddRows = false;
      dgvFeedback.AllowUserToOrderColumns = true;
      dgvFeedback.AllowUserToResizeRows = false;
      alternatingCellStyle.BackColor = Color.FromArgb(15, 35, 38);
      dgvFeedback.AlternatingRowsDefaultCellStyle = alternatingCellStyle;
      dgvFeedback.BackgroundColor = Color.FromArgb(15, 35, 38);
      dgvFeedback.BorderStyle = BorderStyle.None;
      dgvFeedback.CellBorderStyle = DataGridViewCellBorderStyle.None;
      dgvFeedback.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
      headerCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      headerCellStyle.BackColor = Color.FromArgb(15, 35, 38);
      headerCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point);
      headerCellStyle.ForeColor = Color.FromArgb(230, 230, 230);
      headerCellStyle.SelectionBackColor = Color.FromArgb(15, 35, 38);
      headerCellStyle.SelectionForeColor = Color.FromArgb(230, 230, 230);
      headerCellStyle.WrapMode = DataGridViewTriState.True;
      dgvFeedback.ColumnHeadersDefaultCellStyle = headerCellStyle;
      dgvFeedback.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      dgvFeedback.Columns.AddRange(new DataGridViewColumn[] { Column5, Column1, Column2, Column4, Column3 });
      defaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      defaultCellStyle.BackColor = Color.FromArgb(15, 35, 38);
      defaultCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
      defaultCellStyle.ForeColor = Color.FromArgb(230, 230, 230);
      defaultCellStyle.SelectionBackColor = Color.FromArgb(57, 56, 28);
      defaultCellStyle.SelectionForeColor = Color.FromArgb(230, 230, 230);
      defaultCellStyle.WrapMode = DataGridViewTriState.False;
      dgvFeedback.DefaultCellStyle = defaultCellStyle;
      dgvFeedback.Dock = DockStyle.Fill;
      dgvFeedback.EnableHeadersVisualStyles = false;
      dgvFeedback.GridColor = Color.LightGray;
      dgvFeedback.Location = new Point(1, 1);
      dgvFeedback.Name = "dgvFeedback";
      dgvFeedback.ReadOnly = true;
      dgvFeedback.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
      dgvFeedback.RowHeadersVisible = false;
      rowsCellStyle.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
      rowsCellStyle.ForeColor = Color.FromArgb(230, 230, 230);
      rowsCellStyle.SelectionBackColor = Color.FromArgb(57, 56, 28);
      rowsCellStyle.SelectionForeColor = Color.FromArgb(230, 230, 230);
      rowsCellStyle.WrapMode = DataGridViewTriState.False;
      dgvFeedback.RowsDefaultCellStyle = rowsCellStyle;
      dgvFeedback.RowTemplate.DefaultCellStyle.BackColor = Color.FromArgb(15, 35, 38);
      dgvFeedback.RowTemplate.DefaultCellStyle.ForeColor = Color.FromArgb(230, 230, 230);
      dgvFeedback.RowTemplate.DefaultCellStyle.SelectionBackColor = Color.FromArgb(57, 56, 28);
      dgvFeedback.RowTemplate.DefaultCellStyle.SelectionForeColor = Color.FromArgb(230, 230, 230);
      dgvFeedback.RowTemplate.Height = 30;
      dgvFeedback.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      dgvFeedback.Size = new Size(757, 347);
      dgvFeedback.TabIndex = 0;
      dgvFeedback.CellFormatting += dgvFeedback_CellFormatting;
      dgvFeedback.CellPainting += dgvFeedback_CellPainting;
      // 
      // Column5
      // 
      Column5.HeaderText = "";
      Column5.Name = "Column5";
      Column5.ReadOnly = true;
      Column5.Width = 25;
      // 
      // Column1
      // 
      Column1.DataPropertyName = "TimeStamp";
      Column1.HeaderText = "TimeStamp";
      Column1.Name = "Column1";
      Column1.ReadOnly = true;
      Column1.Width = 140;
      // 
      // Column2
      // 
      Column2.DataPropertyName = "LogLevel";
      Column2.HeaderText = "Type";
      Column2.Name = "Column2";
      Column2.ReadOnly = true;
      Column2.Width = 60;
      // 
      // Column4
      // 
      Column4.DataPropertyName = "ExchangeName";
      Column4.HeaderText = "Name";
      Column4.Name = "Column4";
      Column4.ReadOnly = true;
      Column4.Width = 80;
      // 
      // Column3
      // 
      Column3.DataPropertyName = "Message";
      Column3.HeaderText = "Message";
      Column3.Name = "Column3";
      Column3.ReadOnly = true;
      Column3.Width = 400;
      // 
      // ucFeedbackTM
      // 
      AutoScaleDimensions = new SizeF(7F, 15F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(panel2);
      Controls.Add(pnlHeader);
      Name = "ucFeedbackTM";
      Padding = new Padding(4);
      Size = new Size(767, 377);
      pnlHeader.ResumeLayout(false);
      panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)dgvFeedback).EndInit();
      ResumeLayout(false);
    }

    private Panel pnlHeader;
    private Panel panel2;
    private Sandwich.CustomControls.swLabel swLabel1;
    private Sandwich.CustomControls.SortableBindingList.swSortableDGV dgvFeedback;
    private DataGridViewTextBoxColumn Column1;
    private DataGridViewTextBoxColumn Column2;
    private DataGridViewTextBoxColumn Column4;
    private DataGridViewTextBoxColumn Column3;
    private DataGridViewTextBoxColumn Column5;
  }
}
