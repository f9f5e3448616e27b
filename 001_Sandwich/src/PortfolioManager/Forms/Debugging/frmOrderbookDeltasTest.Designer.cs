namespace Sandwich.PortfolioManager.Forms.Debugging
{
    partial class frmOrderbookDeltasTest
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
            OBProperties obProperties1 = new OBProperties();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            listBox1 = new System.Windows.Forms.ListBox();
            cbInterval = new System.Windows.Forms.ComboBox();
            cbInstrument = new System.Windows.Forms.ComboBox();
            cbAccounts = new System.Windows.Forms.ComboBox();
            btnUnsubscribe = new Sandwich.CustomControls.swButton();
            btnSubscribe = new Sandwich.CustomControls.swButton();
            ucOrderBook1 = new ucOrderBook();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 0);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(listBox1);
            splitContainer1.Panel1.Controls.Add(cbInterval);
            splitContainer1.Panel1.Controls.Add(cbInstrument);
            splitContainer1.Panel1.Controls.Add(cbAccounts);
            splitContainer1.Panel1.Controls.Add(btnUnsubscribe);
            splitContainer1.Panel1.Controls.Add(btnSubscribe);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(ucOrderBook1);
            splitContainer1.Size = new System.Drawing.Size(800, 563);
            splitContainer1.SplitterDistance = 266;
            splitContainer1.TabIndex = 0;
            // 
            // listBox1
            // 
            listBox1.Dock = System.Windows.Forms.DockStyle.Bottom;
            listBox1.FormattingEnabled = true;
            listBox1.ItemHeight = 15;
            listBox1.Location = new System.Drawing.Point(0, 379);
            listBox1.Name = "listBox1";
            listBox1.Size = new System.Drawing.Size(266, 184);
            listBox1.TabIndex = 5;
            // 
            // cbInterval
            // 
            cbInterval.FormattingEnabled = true;
            cbInterval.Location = new System.Drawing.Point(33, 71);
            cbInterval.Name = "cbInterval";
            cbInterval.Size = new System.Drawing.Size(121, 23);
            cbInterval.TabIndex = 4;
            cbInterval.SelectedValueChanged += cbInterval_SelectedValueChanged;
            // 
            // cbInstrument
            // 
            cbInstrument.FormattingEnabled = true;
            cbInstrument.Location = new System.Drawing.Point(33, 42);
            cbInstrument.Name = "cbInstrument";
            cbInstrument.Size = new System.Drawing.Size(121, 23);
            cbInstrument.TabIndex = 3;
            cbInstrument.SelectedIndexChanged += cbInstrument_SelectedIndexChanged;
            // 
            // cbAccounts
            // 
            cbAccounts.FormattingEnabled = true;
            cbAccounts.Location = new System.Drawing.Point(33, 13);
            cbAccounts.Name = "cbAccounts";
            cbAccounts.Size = new System.Drawing.Size(121, 23);
            cbAccounts.TabIndex = 2;
            cbAccounts.SelectedValueChanged += cbAccounts_SelectedValueChanged;
            // 
            // btnUnsubscribe
            // 
            btnUnsubscribe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnUnsubscribe.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnUnsubscribe.FontStyle = System.Drawing.FontStyle.Regular;
            btnUnsubscribe.Image = null;
            btnUnsubscribe.ImageDisabled = null;
            btnUnsubscribe.Location = new System.Drawing.Point(33, 200);
            btnUnsubscribe.Name = "btnUnsubscribe";
            btnUnsubscribe.ShowBorder = true;
            btnUnsubscribe.Size = new System.Drawing.Size(75, 23);
            btnUnsubscribe.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            btnUnsubscribe.TabIndex = 1;
            btnUnsubscribe.Text = "Unsubscribe";
            btnUnsubscribe.UseVisualStyleBackColor = true;
            btnUnsubscribe.Click += btnUnsubscribe_Click;
            // 
            // btnSubscribe
            // 
            btnSubscribe.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            btnSubscribe.Font = new System.Drawing.Font("Segoe UI", 9F);
            btnSubscribe.FontStyle = System.Drawing.FontStyle.Regular;
            btnSubscribe.Image = null;
            btnSubscribe.ImageDisabled = null;
            btnSubscribe.Location = new System.Drawing.Point(33, 171);
            btnSubscribe.Name = "btnSubscribe";
            btnSubscribe.ShowBorder = true;
            btnSubscribe.Size = new System.Drawing.Size(75, 23);
            btnSubscribe.Style = Sandwich.Theming.ThemeStyleOption.StyleOptionOne;
            btnSubscribe.TabIndex = 0;
            btnSubscribe.Text = "Subscribe";
            btnSubscribe.UseVisualStyleBackColor = true;
            btnSubscribe.Click += btnSubscribe_Click;
            // 
            // ucOrderBook1
            // 
            obProperties1.BackColor = System.Drawing.Color.Red;
            obProperties1.DefaultQtyCurrency = "USD";
            obProperties1.DotColor = System.Drawing.Color.Orange;
            obProperties1.GridColor = System.Drawing.Color.Yellow;
            obProperties1.GroupBtnBorderColor = System.Drawing.Color.LightGray;
            obProperties1.GroupBtnDownColor = System.Drawing.Color.LightGray;
            obProperties1.GroupBtnFontColor = System.Drawing.Color.FromArgb(120, 120, 120);
            obProperties1.GroupBtnHoverColor = System.Drawing.Color.FromArgb(224, 224, 224);
            obProperties1.HeaderBackColor = System.Drawing.Color.White;
            obProperties1.HeaderForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            obProperties1.HeaderHeight = 28F;
            obProperties1.HoverBackColor = System.Drawing.Color.FromArgb(224, 224, 224);
            obProperties1.LoadingImage = Sandwich.Properties.Resources.Loading16;
            obProperties1.MidColor = System.Drawing.Color.WhiteSmoke;
            obProperties1.MidFontSize = 10F;
            obProperties1.MidHeight = 36F;
            obProperties1.MouseDownColor = System.Drawing.Color.Red;
            obProperties1.PriceCurrency = "USD";
            obProperties1.PriceDecimals = 2;
            obProperties1.PriceIncrement = null;
            obProperties1.QtyCurrency = "USD";
            obProperties1.QtyDecimals = 2;
            obProperties1.Renderer = null;
            obProperties1.RowColor1 = System.Drawing.Color.White;
            obProperties1.RowColor2 = System.Drawing.Color.FromArgb(244, 244, 244);
            obProperties1.RowHeight = 24;
            obProperties1.ShowGrid = false;
            obProperties1.ShowTitleBar = true;
            obProperties1.SpreadFontColor = System.Drawing.Color.FromArgb(126, 122, 71);
            obProperties1.TextBuyColor = System.Drawing.Color.FromArgb(36, 174, 100);
            obProperties1.TextQtyColor = System.Drawing.Color.FromArgb(64, 64, 64);
            obProperties1.TextSellColor = System.Drawing.Color.FromArgb(224, 64, 64);
            obProperties1.TextTotalColor = System.Drawing.Color.FromArgb(64, 64, 64);
            obProperties1.TitleBarColor = System.Drawing.Color.White;
            obProperties1.TitleBarHeight = 35;
            obProperties1.TitleBarPadding = 5;
            obProperties1.View = OBView.Single;
            obProperties1.ViewMouseOverColor = System.Drawing.Color.FromArgb(23, 24, 30);
            ucOrderBook1.Ats = obProperties1;
            ucOrderBook1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            ucOrderBook1.Dock = System.Windows.Forms.DockStyle.Fill;
            ucOrderBook1.Location = new System.Drawing.Point(0, 0);
            ucOrderBook1.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            ucOrderBook1.Name = "ucOrderBook1";
            ucOrderBook1.Size = new System.Drawing.Size(530, 563);
            ucOrderBook1.TabIndex = 0;
            // 
            // frmOrderbookDeltasTest
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(800, 563);
            Controls.Add(splitContainer1);
            Name = "frmOrderbookDeltasTest";
            Text = "frmOrderbookDeltasTest";
            FormClosing += frmOrderbookDeltasTest_FormClosing;
            Load += frmOrderbookDeltasTest_Load;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.ComboBox cbInterval;
        private System.Windows.Forms.ComboBox cbInstrument;
        private System.Windows.Forms.ComboBox cbAccounts;
        private Sandwich.CustomControls.swButton btnUnsubscribe;
        private Sandwich.CustomControls.swButton btnSubscribe;
        private ucOrderBook ucOrderBook1;
    }
}
