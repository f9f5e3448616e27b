namespace Sandwich.PortfolioManager.Forms.Algos;

partial class frmSWAlgoManager
{
    System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSWAlgoManager));
        splitter1 = new System.Windows.Forms.Splitter();
        pnlInsight = new System.Windows.Forms.Panel();
        ucBlankInsight = new ucAlgoInsights();
        panel1 = new System.Windows.Forms.Panel();
        ucAlgoSummary1 = new ucAlgoSummary();
        pnlInsight.SuspendLayout();
        panel1.SuspendLayout();
        SuspendLayout();
        // 
        // splitter1
        // 
        splitter1.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        splitter1.Location = new System.Drawing.Point(695, 0);
        splitter1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        splitter1.MinSize = 700;
        splitter1.Name = "splitter1";
        splitter1.Size = new System.Drawing.Size(4, 692);
        splitter1.TabIndex = 4;
        splitter1.TabStop = false;
        splitter1.Paint += splitter1_Paint;
        splitter1.MouseDoubleClick += splitter1_MouseDoubleClick;
        // 
        // pnlInsight
        // 
        pnlInsight.Controls.Add(ucBlankInsight);
        pnlInsight.Dock = System.Windows.Forms.DockStyle.Fill;
        pnlInsight.Location = new System.Drawing.Point(699, 0);
        pnlInsight.Name = "pnlInsight";
        pnlInsight.Size = new System.Drawing.Size(467, 692);
        pnlInsight.TabIndex = 5;
        // 
        // ucBlankInsight
        // 
        ucBlankInsight.BackColor = System.Drawing.Color.FromArgb(11, 24, 26);
        ucBlankInsight.Dock = System.Windows.Forms.DockStyle.Fill;
        ucBlankInsight.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        ucBlankInsight.LastTouched = new System.DateTime(2023, 9, 6, 12, 21, 59, 690);
        ucBlankInsight.Location = new System.Drawing.Point(0, 0);
        ucBlankInsight.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        ucBlankInsight.Name = "ucBlankInsight";
        ucBlankInsight.ShowPopOut = true;
        ucBlankInsight.Size = new System.Drawing.Size(467, 692);
        ucBlankInsight.TabIndex = 4;
        // 
        // panel1
        // 
        panel1.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        panel1.Controls.Add(ucAlgoSummary1);
        panel1.Dock = System.Windows.Forms.DockStyle.Left;
        panel1.Location = new System.Drawing.Point(0, 0);
        panel1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        panel1.Name = "panel1";
        panel1.Size = new System.Drawing.Size(695, 692);
        panel1.TabIndex = 6;
        // 
        // ucAlgoSummary1
        // 
        ucAlgoSummary1.AlgoGuid = new System.Guid("00000000-0000-0000-0000-000000000000");
        ucAlgoSummary1.BackColor = System.Drawing.Color.FromArgb(15, 35, 38);
        ucAlgoSummary1.Dock = System.Windows.Forms.DockStyle.Fill;
        ucAlgoSummary1.Location = new System.Drawing.Point(0, 0);
        ucAlgoSummary1.Name = "ucAlgoSummary1";
        ucAlgoSummary1.ShowHeader = true;
        ucAlgoSummary1.SingleAlgoOnly = false;
        ucAlgoSummary1.Size = new System.Drawing.Size(695, 692);
        ucAlgoSummary1.TabIndex = 8;
        ucAlgoSummary1.OnSelectionChanged += ucAlgoSummary1_OnSelectionChanged;
        // 
        // frmSWAlgoManager
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(1166, 692);
        Controls.Add(pnlInsight);
        Controls.Add(splitter1);
        Controls.Add(panel1);
        Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
        Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        Name = "frmSWAlgoManager";
        Text = "Algo Manager";
        FormClosed += frmSWAlgoManager_FormClosed;
        Load += frmSWAlgoManager2_Load;
        pnlInsight.ResumeLayout(false);
        panel1.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion

    System.Windows.Forms.Splitter splitter1;
    System.Windows.Forms.Panel pnlInsight;
    System.Windows.Forms.Panel panel1;
    ucAlgoInsights ucBlankInsight;
    ucAlgoSummary ucAlgoSummary1;
}
