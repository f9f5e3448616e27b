/*
 * Shows a small notice that the Microsoft Edge WebView2 runtime is needed, with a link that opens
 * an install dialog. The control listens to a shared installation-changed event in Utils and
 * redraws itself whenever it fires. While Utils reports an install in progress, the link is hidden
 * and the text says the runtime is installing. Event callbacks may come from any thread, so UI
 * updates are moved onto the control's thread first.
 */
#region Using Directives

using MITEVEX.Engine.Logging;

using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
    public class ucWebView2NotInstalledHelper : UserControl
    {
        private System.ComponentModel.IContainer components;
        private Label lblInstalling;
        private LinkLabel lblGetIt;

        #region Constructor, Destructor

        /// <summary>  
        /// Constructor - initializes all visual components.
        /// </summary>  
        public ucWebView2NotInstalledHelper()
        {
            InitializeComponent();

            // The event is static, so this control receives it for as long as the handler stays
            // attached.
            Sandwich.Forms.Utils.OnWebview2InstallationChanged += Utils_OnWebview2InstallationChanged;
            // Runs the handler once now so the labels match the current install state, not the
            // designer default.
            this.Utils_OnWebview2InstallationChanged(null, null);
        }

        private void Utils_OnWebview2InstallationChanged(object sender, EventArgs e)
        {
            try
            {
                MethodInvoker del = delegate ()
                {
                    if (Sandwich.Forms.Utils.IsWebview2BusyInstalling)
                    {
                        this.lblInstalling.Text = $"Microsoft Edge Webview2 Runtime... busy Installing";
                        this.lblGetIt.Visible   = false;
                    }
                    else 
                    {
                        this.lblInstalling.Text = $"Microsoft Edge Webview2 Runtime Required!";
                        this.lblGetIt.Visible   = true;
                    }
                };

                // Invoke blocks the caller until the update has run on the UI thread.
                if (this.InvokeRequired)
                {
                    this.Invoke(del);
                }
                else
                {
                    del();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, and the null-conditional calls keep a missing
                // logger from throwing.
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(Utils_OnWebview2InstallationChanged));
            }
        }

        private void lblGetIt_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                var frmInstall = new frmInstallWebview2(Loggers.Instance.LoggerSync);
                frmInstall.ShowDialog();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, nameof(lblGetIt_LinkClicked));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Both labels dock to the top, and the order they are added puts the status text above the
        /// link.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblInstalling = new Label();
            this.lblGetIt = new LinkLabel();
            this.SuspendLayout();
            // 
            // lblInstalling
            // 
            this.lblInstalling.AutoSize = true;
            this.lblInstalling.Dock = DockStyle.Top;
            this.lblInstalling.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Italic, GraphicsUnit.Point);
            this.lblInstalling.ForeColor = Color.Black;
            this.lblInstalling.Location = new Point(20, 20);
            this.lblInstalling.Margin = new Padding(4, 0, 4, 0);
            this.lblInstalling.Name = "lblInstalling";
            this.lblInstalling.Size = new Size(247, 15);
            this.lblInstalling.TabIndex = 0;
            this.lblInstalling.Text = "Microsoft Edge Webview2 Runtime Required!";
            // 
            // lblGetIt
            // 
            this.lblGetIt.ActiveLinkColor = Color.FromArgb(44, 75, 133);
            this.lblGetIt.AutoSize = true;
            this.lblGetIt.DisabledLinkColor = Color.FromArgb(44, 75, 133);
            this.lblGetIt.Dock = DockStyle.Top;
            this.lblGetIt.LinkColor = Color.FromArgb(44, 75, 133);
            this.lblGetIt.Location = new Point(20, 35);
            this.lblGetIt.Margin = new Padding(4, 0, 4, 0);
            this.lblGetIt.Name = "lblGetIt";
            this.lblGetIt.Size = new Size(117, 15);
            this.lblGetIt.TabIndex = 1;
            this.lblGetIt.TabStop = true;
            this.lblGetIt.Text = "Click here to install it";
            this.lblGetIt.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lblGetIt_LinkClicked);
            // 
            // ucWebView2NotInstalledHelper
            // 
            this.AutoScaleDimensions = new SizeF(7F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblGetIt);
            this.Controls.Add(this.lblInstalling);
            this.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            this.Margin = new Padding(4, 3, 4, 3);
            this.Name = "ucWebView2NotInstalledHelper";
            this.Padding = new Padding(20, 20, 0, 0);
            this.Size = new Size(350, 75);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
