using System.Drawing;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    partial class frmAlgoInspector
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;

        /// <summary>
        ///  Clean up any resources being used.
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
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Sandwich.CustomControls.AdvancedDataGridView.TableProperties tableProperties1 = new Sandwich.CustomControls.AdvancedDataGridView.TableProperties();
            swTableComponentContainer1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer();
            swAlgosTable1 = new swAlgosTable();
            swTableHeader1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableHeader();
            swTableComponentContainer1.SuspendLayout();
            swTableHeader1.SuspendLayout();
            SuspendLayout();
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = Color.LightGray;
            tableProperties1.ActionItemFont = new Font("Segoe UI Semibold", 12F);
            tableProperties1.ActionItemForeColor = Color.FromArgb(37, 86, 95);
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = Color.FromArgb(230, 230, 230);
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = Color.FromArgb(37, 86, 95);
            tableProperties1.HeaderFont = new Font("Segoe UI Semibold", 12F);
            tableProperties1.HeaderForeColor = Color.White;
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = "Toolbox";
            tableProperties1.SplitterBodyColor = Color.LightGray;
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = Color.FromArgb(30, 71, 79);
            tableProperties1.SplitterMinSize = 250;
            swTableComponentContainer1.Ats = tableProperties1;
            swTableComponentContainer1.Controls.Add(swAlgosTable1);
            swTableComponentContainer1.Controls.Add(swTableHeader1);
            swTableComponentContainer1.Dock = DockStyle.Fill;
            swTableComponentContainer1.Location = new Point(0, 0);
            swTableComponentContainer1.Name = "swTableComponentContainer1";
            swTableComponentContainer1.Size = new Size(896, 652);
            swTableComponentContainer1.TabIndex = 2;
            // 
            // swAlgosTable1
            // 
            swAlgosTable1.Location = new Point(245, 211);
            swAlgosTable1.Name = "swAlgosTable1";
            swAlgosTable1.Size = new Size(384, 211);
            swAlgosTable1.TabIndex = 2;
            // 
            // swTableHeader1
            // 
            swTableHeader1.BackColor = Color.FromArgb(37, 86, 95);
            swTableHeader1.ContentsPanel.Dock = DockStyle.Fill;
            swTableHeader1.ContentsPanel.Enabled = true;
            swTableHeader1.ContentsPanel.Location = new Point(312, 0);
            swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            swTableHeader1.ContentsPanel.Size = new Size(261, 45);
            swTableHeader1.ContentsPanel.TabIndex = 2;
            swTableHeader1.GroupBoxBorderColor = Color.Silver;
            swTableHeader1.GroupBoxPadding = 5;
            swTableHeader1.Location = new Point(26, 40);
            swTableHeader1.Name = "swTableHeader1";
            swTableHeader1.Size = new Size(573, 45);
            swTableHeader1.TabIndex = 0;
            // 
            // frmAlgoInspector
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1273, 652);
            Controls.Add(swTableComponentContainer1);
            Font = new Font("Segoe UI", 9F);
            Name = "frmAlgoInspector";
            Text = "frmAlgoInspector";
            Load += frmAlgoInspector_Load;
            swTableComponentContainer1.ResumeLayout(false);
            swTableHeader1.ResumeLayout(false);
            swTableHeader1.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
        private Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer swTableComponentContainer1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableHeader swTableHeader1;
        private swAlgosTable swAlgosTable1;
    }
}
