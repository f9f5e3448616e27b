namespace HighCharts.UI.Controls
{
    partial class BaseChart
    {
        private System.ComponentModel.IContainer components;
        protected Microsoft.Web.WebView2.WinForms.WebView2 chartWebView;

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
            chartWebView = new Microsoft.Web.WebView2.WinForms.WebView2();
            ((System.ComponentModel.ISupportInitialize)chartWebView).BeginInit();
            SuspendLayout();
            // 
            // chartWebView
            // 
            chartWebView.CreationProperties = null;
            chartWebView.DefaultBackgroundColor = System.Drawing.Color.White;
            chartWebView.Dock = System.Windows.Forms.DockStyle.Fill;
            chartWebView.Location = new System.Drawing.Point(0, 0);
            chartWebView.Name = "donutWebView";
            chartWebView.Size = new System.Drawing.Size(412, 319);
            chartWebView.TabIndex = 0;
            chartWebView.ZoomFactor = 1D;
            // 
            // BaseChart
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(chartWebView);
            Name = "DonutChart";
            Size = new System.Drawing.Size(412, 319);
            Load += Chart_Load;
            ((System.ComponentModel.ISupportInitialize)chartWebView).EndInit();
            ResumeLayout(false);
        }
    }
}
