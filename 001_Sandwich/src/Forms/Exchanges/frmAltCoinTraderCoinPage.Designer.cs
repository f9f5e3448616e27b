namespace Sandwich.Forms.Exchanges
{
    partial class frmAltCoinTraderCoinPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._webView2 = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _webView2
            // 
            this._webView2.CreationProperties = null;
            this._webView2.Dock = System.Windows.Forms.DockStyle.Fill;
            this._webView2.Location = new System.Drawing.Point(0, 50);
            this._webView2.Name = "_webView2";
            this._webView2.Size = new System.Drawing.Size(1584, 811);
            this._webView2.TabIndex = 0;
            this._webView2.ZoomFactor = 1D;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1584, 50);
            this.panel1.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(29, 13);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Get Html";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // frmAltCoinTraderCoinPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1584, 861);
            this.Controls.Add(this._webView2);
            this.Controls.Add(this.panel1);
            this.Name = "frmAltCoinTraderCoinPage";
            this.Text = "frmAltCoinTraderCoinPage";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private Microsoft.Web.WebView2.WinForms.WebView2 _webView2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button1;
    }
}
