namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucWatchListWidget
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            Sandwich.Forms.UserSettings.Instance.OnSettingsChanged -= Instance_OnSettingsChanged;
            Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucWatchListWidget));
            ucWatchlist1 = new ucDMAWatchList();
            btnAddFavourite = new Sandwich.CustomControls.swButton();
            btnFilter = new Sandwich.CustomControls.swButton();
            tpnlHeader = new System.Windows.Forms.TableLayoutPanel();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            tpnlHeader.SuspendLayout();
            SuspendLayout();
            // 
            // ucWatchlist1
            // 
            ucWatchlist1.Dock = System.Windows.Forms.DockStyle.Fill;
            ucWatchlist1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            ucWatchlist1.Location = new System.Drawing.Point(0, 25);
            ucWatchlist1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucWatchlist1.Name = "ucWatchlist1";
            ucWatchlist1.ShowTableHeader = false;
            ucWatchlist1.Size = new System.Drawing.Size(314, 531);
            ucWatchlist1.TabIndex = 0;
            ucWatchlist1.InstrumentClicked += swWatchListTable1_InstrumentClicked;
            // 
            // btnAddFavourite
            // 
            btnAddFavourite.Dock = System.Windows.Forms.DockStyle.Fill;
            btnAddFavourite.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnAddFavourite.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnAddFavourite.FontStyle = System.Drawing.FontStyle.Regular;
            btnAddFavourite.Image = (System.Drawing.Image)resources.GetObject("btnAddFavourite.Image");
            btnAddFavourite.ImageDisabled = null;
            btnAddFavourite.Location = new System.Drawing.Point(18, 6);
            btnAddFavourite.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            btnAddFavourite.Name = "btnAddFavourite";
            btnAddFavourite.ShowBorder = true;
            btnAddFavourite.Size = new System.Drawing.Size(16, 16);
            btnAddFavourite.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            btnAddFavourite.TabIndex = 0;
            toolTip1.SetToolTip(btnAddFavourite, "Add new items to Watchlist");
            btnAddFavourite.UseVisualStyleBackColor = true;
            btnAddFavourite.Click += btnAddFavourite_Click;
            // 
            // btnFilter
            // 
            btnFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            btnFilter.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnFilter.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            btnFilter.FontStyle = System.Drawing.FontStyle.Regular;
            btnFilter.Image = (System.Drawing.Image)resources.GetObject("btnFilter.Image");
            btnFilter.ImageDisabled = null;
            btnFilter.Location = new System.Drawing.Point(40, 6);
            btnFilter.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            btnFilter.Name = "btnFilter";
            btnFilter.ShowBorder = true;
            btnFilter.Size = new System.Drawing.Size(16, 16);
            btnFilter.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionTwo;
            btnFilter.TabIndex = 1;
            toolTip1.SetToolTip(btnFilter, "Filter Watchlist on Selected Exchange");
            btnFilter.UseVisualStyleBackColor = true;
            btnFilter.Paint += btnFilter_Paint;
            btnFilter.Click += btnFilter_Click;
            // 
            // tpnlHeader
            // 
            tpnlHeader.ColumnCount = 3;
            tpnlHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            tpnlHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            tpnlHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlHeader.Controls.Add(btnAddFavourite, 0, 0);
            tpnlHeader.Controls.Add(btnFilter, 1, 0);
            tpnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            tpnlHeader.Location = new System.Drawing.Point(0, 0);
            tpnlHeader.Name = "tpnlHeader";
            tpnlHeader.Padding = new System.Windows.Forms.Padding(15, 3, 0, 1);
            tpnlHeader.RowCount = 1;
            tpnlHeader.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tpnlHeader.Size = new System.Drawing.Size(314, 25);
            tpnlHeader.TabIndex = 2;
            // 
            // toolTip1
            // 
            toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            toolTip1.ToolTipTitle = "Watchlist";
            // 
            // ucWatchListWidget
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(ucWatchlist1);
            Controls.Add(tpnlHeader);
            Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            Name = "ucWatchListWidget";
            Size = new System.Drawing.Size(314, 556);
            tpnlHeader.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private ucDMAWatchList ucWatchlist1;
        private Sandwich.CustomControls.swButton btnAddFavourite;
        private Sandwich.CustomControls.swButton btnFilter;
        private System.Windows.Forms.TableLayoutPanel tpnlHeader;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
