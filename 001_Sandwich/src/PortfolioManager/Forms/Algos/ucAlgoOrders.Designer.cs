using Sandwich.CustomControls.AdvancedDataGridView;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    partial class ucAlgoOrders
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            TableProperties tableProperties1 = new TableProperties();
            this.swTableComponentContainer1 = new swTableComponentContainer();
            this.swAlgoDetailsOrders = new swOrdersTable();
            this.swTableComponentContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // swTableComponentContainer1
            // 
            tableProperties1.ActionItemBackColor = Color.LightGray;
            tableProperties1.ActionItemFont = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
            tableProperties1.ActionItemForeColor = Color.FromArgb(37, 86, 95);
            tableProperties1.ActionItemHeight = 40;
            tableProperties1.ActionItemWidth = 40;
            tableProperties1.BodyColor = Color.FromArgb(230, 230, 230);
            tableProperties1.BodyPadding = 5;
            tableProperties1.FilterVisible = true;
            tableProperties1.HeaderBackColor = Color.FromArgb(37, 86, 95);
            tableProperties1.HeaderFont = new Font("Segoe UI Semibold", 12F, FontStyle.Regular, GraphicsUnit.Point);
            tableProperties1.HeaderForeColor = Color.White;
            tableProperties1.HeaderHeight = 45;
            tableProperties1.HeaderText = "Toolbox";
            tableProperties1.SplitterBodyColor = Color.LightGray;
            tableProperties1.SplitterCollapseWidth = 1;
            tableProperties1.SplitterExpandWidth = 5;
            tableProperties1.SplitterHeaderColor = Color.FromArgb(30, 71, 79);
            tableProperties1.SplitterMinSize = 250;
            this.swTableComponentContainer1.Ats = tableProperties1;
            this.swTableComponentContainer1.Controls.Add(this.swAlgoDetailsOrders);
            this.swTableComponentContainer1.Dock = DockStyle.Fill;
            this.swTableComponentContainer1.Location = new System.Drawing.Point(0, 0);
            this.swTableComponentContainer1.Name = "swTableComponentContainer1";
            this.swTableComponentContainer1.Size = new System.Drawing.Size(563, 558);
            this.swTableComponentContainer1.TabIndex = 0;
            // 
            // swAlgoDetailsOrders
            // 
            this.swAlgoDetailsOrders.ColumnHeaderHeight = -1;
            this.swAlgoDetailsOrders.Location = new System.Drawing.Point(81, 181);
            this.swAlgoDetailsOrders.Name = "swAlgoDetailsOrders";
            this.swAlgoDetailsOrders.RowHeight = -1;
            this.swAlgoDetailsOrders.ShowCancelColumn = false;
            this.swAlgoDetailsOrders.ShowCountOnGroupTitles = true;
            this.swAlgoDetailsOrders.ShowGroupLinesHorizontal = true;
            this.swAlgoDetailsOrders.ShowGroupLinesVertical = true;
            this.swAlgoDetailsOrders.Size = new System.Drawing.Size(343, 270);
            this.swAlgoDetailsOrders.TabIndex = 2;
            // 
            // ucAlgoOrders
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.swTableComponentContainer1);
            this.Name = "ucAlgoOrders";
            this.Size = new Size(563, 558);
            this.Load += ucAlgoOrders_Load;
            this.swTableComponentContainer1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private swTableComponentContainer swTableComponentContainer1;
        private swOrdersTable swAlgoDetailsOrders;
    }
}
