namespace Sandwich.PortfolioManager.Forms.HelperForms
{
  partial class ucWebView2NotInstalledHelper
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
      lblInstalling = new System.Windows.Forms.Label();
      lblGetIt = new System.Windows.Forms.LinkLabel();
      SuspendLayout();
      // 
      // lblInstalling
      // 
      lblInstalling.AutoSize = true;
      lblInstalling.Dock = System.Windows.Forms.DockStyle.Top;
      lblInstalling.Font = new System.Drawing.Font("Segoe UI Semibold", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point);
      lblInstalling.ForeColor = System.Drawing.Color.Black;
      lblInstalling.Location = new System.Drawing.Point(20, 20);
      lblInstalling.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      lblInstalling.Name = "lblInstalling";
      lblInstalling.Size = new System.Drawing.Size(247, 15);
      lblInstalling.TabIndex = 0;
      lblInstalling.Text = "Microsoft Edge Webview2 Runtime Required!";
      // 
      // lblGetIt
      // 
      lblGetIt.ActiveLinkColor = System.Drawing.Color.FromArgb(44, 75, 133);
      lblGetIt.AutoSize = true;
      lblGetIt.DisabledLinkColor = System.Drawing.Color.FromArgb(44, 75, 133);
      lblGetIt.Dock = System.Windows.Forms.DockStyle.Top;
      lblGetIt.LinkColor = System.Drawing.Color.FromArgb(44, 75, 133);
      lblGetIt.Location = new System.Drawing.Point(20, 35);
      lblGetIt.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      lblGetIt.Name = "lblGetIt";
      lblGetIt.Size = new System.Drawing.Size(117, 15);
      lblGetIt.TabIndex = 1;
      lblGetIt.TabStop = true;
      lblGetIt.Text = "Click here to install it";
      lblGetIt.LinkClicked += lblGetIt_LinkClicked;
      // 
      // ucWebView2NotInstalledHelper
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Controls.Add(lblGetIt);
      Controls.Add(lblInstalling);
      Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
      Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
      Name = "ucWebView2NotInstalledHelper";
      Padding = new System.Windows.Forms.Padding(20, 20, 0, 0);
      Size = new System.Drawing.Size(350, 75);
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Label lblInstalling;
    private System.Windows.Forms.LinkLabel lblGetIt;
  }
}
