/*
 * A centered overlay that reports a wrong clock after the host sleeps. It disables every other
 * control on the main form while it is shown. The reload button starts disabled and becomes usable
 * only after AllowReload is called. Reload re-enables the form, reloads accounts in the background
 * and disposes the overlay, while Close shuts the main form. Show, AllowReload and Dispose each
 * marshal onto the UI thread when called from another thread.
 */
using Sandwich.ServiceProviders;
using MITEVEX.Engine.Exchanges;
using Sandwich.PortfolioManager.Forms;
using Sandwich.Theming;
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.CustomControls;
using MITEVEX.Engine.Logging;

namespace Sandwich.SupportTools.Utilities
{
    public partial class ucAfterParallelsSleep : UserControl
    {
        private frmSandwich _frmSandwich;

        public ucAfterParallelsSleep(frmSandwich parent)
        {
            InitializeComponent();
            UpdateTheme();
            // Theme changes re-apply the back color and the themed loading gif.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            // Centering uses the parent's outer size: a 800x600 parent and this 340x428 control
            // give Top = (600-428)/2 = 86 and Left = (800-340)/2 = 230.
            Top = (parent.Height - Height) / 2;
            Left = (parent.Width - Width) / 2;
            _frmSandwich = parent;
            Parent = parent;
            BringToFront();
            label4.Focus();
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            UpdateTheme();
        }

        private void UpdateTheme()
        {
            BackColor = ThemeColors.FRM_BackColor;
            pictureBox1.Image = ThemeIcons.GetGif(ThemeGifTypes.LoadingOption4_32);
        }

        public new void Show()
        {
            // Invoke blocks the calling thread until the UI thread has run the body, so the
            // overlay is visible when Show returns.
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    ShowOnCorrectThread();
                }));
                return;
            }

            ShowOnCorrectThread();
        }

        private void ShowOnCorrectThread()
        {
            // Every sibling on the parent is disabled so that only this overlay accepts input
            // until reload re-enables them.
            foreach (Control control in Parent.Controls)
            {
                if (control != this)
                    control.Enabled = false;
            }

            base.Show();
        }

        public void AllowReload()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    AllowReloadOnCorrectThread();
                }));
                return;
            }

            AllowReloadOnCorrectThread();
        }

        private void AllowReloadOnCorrectThread()
        {
            // Hiding the spinner and recoloring the button signals that waiting is over.
            pictureBox1.Visible = false;
            btnReload.Text = "Reload Accounts";
            btnReload.ForeColor = Color.White;
            btnReload.BackColor = Color.FromArgb(41, 57, 85);
            btnReload.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Dispose may be reached from a background thread, so disposal is moved onto the
            // thread that owns the handle.
            if (InvokeRequired)
            {
                Invoke(new Action(() =>
                {
                    DisposeOnCorrectThread(disposing);
                }));
                return;
            }

            DisposeOnCorrectThread(disposing);
        }

        private async void btnReload_Click(object sender, EventArgs e)
        {
            try
            {
                Loggers.Instance?.LoggerSync?.Info("User clicked to Load Last Loaded Accounts from Parallels Sleep Control.");

                // Close the user control and enable the app
                if (Parent != null)
                {
                    // This loop also re-enables this control, but that is harmless because it is
                    // detached and disposed just after.
                    foreach (Control control in Parent.Controls)
                        control.Enabled = true;
                }

                // The reload is fire-and-forget so the click handler returns at once. The
                // converter is initialized before accounts load, and failures are only logged.
                _ = Task.Run(async () =>
                  {
                      try
                      {
                          await WinFormsServiceProvider.TheCurrencyConverter.Init();
                          await WinFormsServiceProvider.SubWay.LoadLastLoadedAccounts();
                      }
                      catch (Exception ex)
                      {
                          Loggers.Instance?.LoggerSync?.Error(ex, "btnReload_Click");
                      }
                  });

                // Detaching first removes the overlay from the form before it is disposed.
                Parent = null;
                Dispose();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnReload_Click");
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            try
            {
                Loggers.Instance?.LoggerSync?.Info("User clicked to close Sandwich from Parallels Sleep Control.");

                // Detaching before closing keeps the overlay out of the form's own shutdown.
                Parent = null;
                _frmSandwich?.Close();
                _frmSandwich = null;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex, "btnClose_Click");
            }
        }

        private void DisposeOnCorrectThread(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
