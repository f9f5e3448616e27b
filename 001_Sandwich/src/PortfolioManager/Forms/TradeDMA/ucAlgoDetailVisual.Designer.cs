namespace Sandwich.PortfolioManager.Forms.TradeDMA
{
    partial class ucAlgoDetailVisual
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Sandwich.Theming.ThemeColors.ThemeChanged -= ThemeColors_ThemeChanged;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lblSelectedAccount = new System.Windows.Forms.Label();
            this.lblSelectedInstrument = new System.Windows.Forms.Label();
            this.lblQuantity = new System.Windows.Forms.Label();
            this.lblQuantityFilled = new System.Windows.Forms.Label();
            this.pnlProgress = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.lblSelectedAccount, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblSelectedInstrument, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblQuantity, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lblQuantityFilled, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.pnlProgress, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(370, 71);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lblSelectedAccount
            // 
            this.lblSelectedAccount.AutoSize = true;
            this.lblSelectedAccount.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSelectedAccount.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSelectedAccount.Location = new System.Drawing.Point(188, 0);
            this.lblSelectedAccount.Name = "lblSelectedAccount";
            this.lblSelectedAccount.Size = new System.Drawing.Size(179, 23);
            this.lblSelectedAccount.TabIndex = 1;
            this.lblSelectedAccount.Text = "-";
            this.lblSelectedAccount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblSelectedInstrument
            // 
            this.lblSelectedInstrument.AutoSize = true;
            this.lblSelectedInstrument.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblSelectedInstrument.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblSelectedInstrument.Location = new System.Drawing.Point(3, 0);
            this.lblSelectedInstrument.Name = "lblSelectedInstrument";
            this.lblSelectedInstrument.Size = new System.Drawing.Size(179, 23);
            this.lblSelectedInstrument.TabIndex = 0;
            this.lblSelectedInstrument.Text = "-";
            this.lblSelectedInstrument.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblQuantity
            // 
            this.lblQuantity.AutoSize = true;
            this.lblQuantity.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuantity.Location = new System.Drawing.Point(3, 46);
            this.lblQuantity.Name = "lblQuantity";
            this.lblQuantity.Size = new System.Drawing.Size(179, 25);
            this.lblQuantity.TabIndex = 3;
            this.lblQuantity.Text = "-";
            this.lblQuantity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblQuantityFilled
            // 
            this.lblQuantityFilled.AutoSize = true;
            this.lblQuantityFilled.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuantityFilled.Location = new System.Drawing.Point(188, 46);
            this.lblQuantityFilled.Name = "lblQuantityFilled";
            this.lblQuantityFilled.Size = new System.Drawing.Size(179, 25);
            this.lblQuantityFilled.TabIndex = 4;
            this.lblQuantityFilled.Text = "-";
            this.lblQuantityFilled.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // pnlProgress
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.pnlProgress, 2);
            this.pnlProgress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlProgress.Location = new System.Drawing.Point(3, 26);
            this.pnlProgress.Name = "pnlProgress";
            this.pnlProgress.Size = new System.Drawing.Size(364, 17);
            this.pnlProgress.TabIndex = 5;
            this.pnlProgress.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlProgress_Paint);
            // 
            // ucAlgoDetailVisual
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucAlgoDetailVisual";
            this.Size = new System.Drawing.Size(370, 71);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label lblSelectedAccount;
        private System.Windows.Forms.Label lblSelectedInstrument;
        private System.Windows.Forms.Label lblQuantity;
        private System.Windows.Forms.Label lblQuantityFilled;
        private System.Windows.Forms.Panel pnlProgress;
    }
}
