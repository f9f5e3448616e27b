namespace Sandwich.PortfolioManager.Forms
{
    partial class ucWatchList
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            Sandwich.CustomControls.AdvancedDataGridView.TableProperties tableProperties1 = new Sandwich.CustomControls.AdvancedDataGridView.TableProperties();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucWatchList));
            this.swTableComponentContainer1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer();
            this.swTableHeader1 = new Sandwich.CustomControls.AdvancedDataGridView.swTableHeader();
            this.btnAddItem = new Sandwich.CustomControls.swButton();
            this.btnAlerts = new Sandwich.CustomControls.swButton();
            this.swWatchListTable1 = new swWatchListTable();
            this.swTableComponentContainer1.SuspendLayout();
            this.swTableHeader1.ContentsPanel.SuspendLayout();
            this.swTableHeader1.SuspendLayout();
            this.SuspendLayout();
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
            this.swTableComponentContainer1.Controls.Add(this.swTableHeader1);
            this.swTableComponentContainer1.Controls.Add(this.swWatchListTable1);
            this.swTableComponentContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableComponentContainer1.Location = new System.Drawing.Point(0, 0);
            this.swTableComponentContainer1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swTableComponentContainer1.Name = "swTableComponentContainer1";
            this.swTableComponentContainer1.Size = new System.Drawing.Size(848, 483);
            this.swTableComponentContainer1.TabIndex = 0;
            // 
            // swTableHeader1
            // 
            this.swTableHeader1.BackColor = System.Drawing.Color.FromArgb(37, 86, 95);
            // 
            // swTableHeader1.ContentsPanel
            // 
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnAddItem);
            this.swTableHeader1.ContentsPanel.Controls.Add(this.btnAlerts);
            this.swTableHeader1.ContentsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.swTableHeader1.ContentsPanel.Enabled = true;
            this.swTableHeader1.ContentsPanel.Location = new System.Drawing.Point(312, 0);
            this.swTableHeader1.ContentsPanel.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swTableHeader1.ContentsPanel.Name = "ContentsPanel";
            this.swTableHeader1.ContentsPanel.Size = new System.Drawing.Size(281, 45);
            this.swTableHeader1.ContentsPanel.TabIndex = 2;
            this.swTableHeader1.GroupBoxBorderColor = System.Drawing.Color.FromArgb(45, 106, 115);
            this.swTableHeader1.GroupBoxPadding = 5;
            this.swTableHeader1.Location = new System.Drawing.Point(133, 46);
            this.swTableHeader1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swTableHeader1.Name = "swTableHeader1";
            this.swTableHeader1.Size = new System.Drawing.Size(593, 45);
            this.swTableHeader1.TabIndex = 6;
            // 
            // btnAddItem
            // 
            this.btnAddItem.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            this.btnAddItem.Dock = System.Windows.Forms.DockStyle.Left;
            this.btnAddItem.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnAddItem.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAddItem.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnAddItem.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnAddItem.Image = (System.Drawing.Image)resources.GetObject("btnAddItem.Image");
            this.btnAddItem.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddItem.ImageDisabled = (System.Drawing.Image)resources.GetObject("btnAddItem.ImageDisabled");
            this.btnAddItem.Location = new System.Drawing.Point(0, 0);
            this.btnAddItem.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnAddItem.Name = "btnAddItem";
            this.btnAddItem.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnAddItem.ShowBorder = false;
            this.btnAddItem.Size = new System.Drawing.Size(94, 45);
            this.btnAddItem.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnAddItem.TabIndex = 16;
            this.btnAddItem.Text = "Add Item";
            this.btnAddItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAddItem.UseVisualStyleBackColor = false;
            this.btnAddItem.Click += new System.EventHandler(this.btnAddItem_Click);
            // 
            // btnAlerts
            // 
            this.btnAlerts.BackColor = System.Drawing.Color.FromArgb(19, 54, 59);
            this.btnAlerts.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnAlerts.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(37, 86, 95);
            this.btnAlerts.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnAlerts.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.btnAlerts.FontStyle = System.Drawing.FontStyle.Regular;
            this.btnAlerts.Image = Sandwich.Properties.Resources.Bell_Black;
            this.btnAlerts.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAlerts.ImageDisabled = Sandwich.Properties.Resources.Bell_Black;
            this.btnAlerts.Location = new System.Drawing.Point(187, 0);
            this.btnAlerts.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.btnAlerts.Name = "btnAlerts";
            this.btnAlerts.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.btnAlerts.ShowBorder = false;
            this.btnAlerts.Size = new System.Drawing.Size(94, 45);
            this.btnAlerts.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            this.btnAlerts.TabIndex = 15;
            this.btnAlerts.Text = "Alerts";
            this.btnAlerts.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnAlerts.UseVisualStyleBackColor = false;
            this.btnAlerts.Visible = false;
            this.btnAlerts.Click += new System.EventHandler(this.btnAlerts_Click);
            // 
            // swWatchListTable1
            // 
            this.swWatchListTable1.Location = new System.Drawing.Point(180, 242);
            this.swWatchListTable1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.swWatchListTable1.Name = "swWatchListTable1";
            this.swWatchListTable1.Size = new System.Drawing.Size(150, 150);
            this.swWatchListTable1.TabIndex = 5;
            // 
            // ucWatchList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.swTableComponentContainer1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "ucWatchList";
            this.Size = new System.Drawing.Size(848, 483);
            this.Load += new System.EventHandler(this.ucWatchList_Load);
            this.swTableComponentContainer1.ResumeLayout(false);
            this.swTableHeader1.ContentsPanel.ResumeLayout(false);
            this.swTableHeader1.ResumeLayout(false);
            this.swTableHeader1.PerformLayout();
            this.ResumeLayout(false);
        }

        private Sandwich.CustomControls.AdvancedDataGridView.swTableComponentContainer swTableComponentContainer1;
        private swWatchListTable swWatchListTable1;
        private Sandwich.CustomControls.AdvancedDataGridView.swTableHeader swTableHeader1;
        private Sandwich.CustomControls.swButton btnAlerts;
        private Sandwich.CustomControls.swButton btnAddItem;
    }
}
