using Sandwich.CustomControls;

namespace Sandwich.PortfolioManager.Forms.Automation
{
    partial class ucAddDisplayItem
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblAddItem = new swLinkLabel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lblAddItem, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(402, 20);
            this.tableLayoutPanel1.TabIndex = 1;
            this.tableLayoutPanel1.CellPaint += new System.Windows.Forms.TableLayoutCellPaintEventHandler(this.tableLayoutPanel1_CellPaint);
            // 
            // lblAddItem
            // 
            this.lblAddItem.AutoSize = true;
            this.lblAddItem.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblAddItem.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblAddItem.HideInPrivacyMode = false;
            this.lblAddItem.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblAddItem.Location = new System.Drawing.Point(20, 0);
            this.lblAddItem.Margin = new System.Windows.Forms.Padding(20, 0, 0, 0);
            this.lblAddItem.MinimumSize = new System.Drawing.Size(0, 20);
            this.lblAddItem.Name = "lblAddItem";
            this.lblAddItem.PrivacyModeReplacementText = "***";
            this.lblAddItem.Size = new System.Drawing.Size(382, 20);
            this.lblAddItem.TabIndex = 0;
            this.lblAddItem.TabStop = true;
            this.lblAddItem.Text = "Click to add";
            this.lblAddItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblAddItem.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblAddItem_LinkClicked);
            // 
            // ucAddDisplayItem
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucAddDisplayItem";
            this.Size = new System.Drawing.Size(402, 239);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private swLinkLabel lblAddItem;
    }
}
