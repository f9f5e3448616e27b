namespace Sandwich.PortfolioManager.Forms.Algos
{
    partial class frmAlgoInspector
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
            Sandwich.CustomControls.AdvancedDataGridView.TableProperties tableProperties1 = new Sandwich.CustomControls.AdvancedDataGridView.TableProperties();
            this.ucAlgoDetail1 = new Sandwich.PortfolioManager.Forms.TradeDMA.ucAlgoDetail();
            this.swTableComponentContainer1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer();
            this.swAlgosTable1 = new swAlgosTable();
            this.swTableHeader1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableHeader();
            this.swTableComponentContainer1.SuspendLayout();
            this.swTableHeader1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucAlgoDetail1
            // 
            this.ucAlgoDetail1.Dock = System.Windows.Forms.DockStyle.Right;
            this.ucAlgoDetail1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.ucAlgoDetail1.Location = new System.Drawing.Point(896, 0);
            this.ucAlgoDetail1.Name = "ucAlgoDetail1";
            this.ucAlgoDetail1.Padding = new System.Windows.Forms.Padding(1, 0, 0, 0);
            this.ucAlgoDetail1.ShowCloseButton = false;
            this.ucAlgoDetail1.ShowPopOutButton = true;
            this.ucAlgoDetail1.Size = new System.Drawing.Size(377, 652);
            this.ucAlgoDetail1.TabIndex = 1;
            this.ucAlgoDetail1.Paint += new System.Windows.Forms.PaintEventHandler(this.ucAlgoDetail1_Paint);
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = System.Drawing.Color.LightGray;
            tableProperties1.ActionItemFont = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tableProperties1.ActionItemForeColor = System.Drawing.Color.FromArgb(37, 86, 95);
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = System.Drawing.Color.FromArgb(230, 230, 230);
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            tableProperties1.HeaderFont = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            tableProperties1.HeaderForeColor = System.Drawing.Color.White;
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = "Toolbox";
            tableProperties1.SplitterBodyColor = System.Drawing.Color.LightGray;
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = System.Drawing.Color.FromArgb(30, 71, 79);
            tableProperties1.SplitterMinSize = 250;
            this.swTableComponentContainer1.Ats = tableProperties1;
            this.swTableComponentContainer1.Controls.Add(this.swAlgosTable1);
            this.swTableComponentContainer1.Controls.Add(this.swTableHeader1);
            this.swTableComponentContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableComponentContainer1.Location = new System.Drawing.Point(0, 0);
            this.swTableComponentContainer1.Name = "swTableComponentContainer1";
            this.swTableComponentContainer1.Size = new System.Drawing.Size(896, 652);
            this.swTableComponentContainer1.TabIndex = 2;
            // 
            // swAlgosTable1
            // 
            this.swAlgosTable1.Location = new System.Drawing.Point(245, 211);
            this.swAlgosTable1.Name = "swAlgosTable1";
            this.swAlgosTable1.Size = new System.Drawing.Size(384, 211);
            this.swAlgosTable1.TabIndex = 2;
            // 
            // swTableHeader1
            // 
            this.swTableHeader1.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            // 
            // swTableHeader1.ContentsPanel
            // 
            this.swTableHeader1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableHeader1.ContentsPanel.Enabled = true;
            this.swTableHeader1.ContentsPanel.Location = new System.Drawing.Point(312, 0);
            this.swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            this.swTableHeader1.ContentsPanel.Size = new System.Drawing.Size(261, 45);
            this.swTableHeader1.ContentsPanel.TabIndex = 2;
            this.swTableHeader1.GroupBoxBorderColor = System.Drawing.Color.Silver;
            this.swTableHeader1.GroupBoxPadding = 5;
            this.swTableHeader1.Location = new System.Drawing.Point(26, 40);
            this.swTableHeader1.Name = "swTableHeader1";
            this.swTableHeader1.Size = new System.Drawing.Size(573, 45);
            this.swTableHeader1.TabIndex = 0;
            // 
            // frmAlgoInspector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1273, 652);
            this.Controls.Add(this.swTableComponentContainer1);
            this.Controls.Add(this.ucAlgoDetail1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Name = "frmAlgoInspector";
            this.Text = "frmAlgoInspector";
            this.Load += new System.EventHandler(this.frmAlgoInspector_Load);
            this.swTableComponentContainer1.ResumeLayout(false);
            this.swTableHeader1.ResumeLayout(false);
            this.swTableHeader1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Sandwich.PortfolioManager.Forms.TradeDMA.ucAlgoDetail ucAlgoDetail1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer swTableComponentContainer1;
        private swAlgosTable swAlgosTable1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableHeader swTableHeader1;
    }
}
