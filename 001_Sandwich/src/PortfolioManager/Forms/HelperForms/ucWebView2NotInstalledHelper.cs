/*
 * Shows that the WebView2 runtime is needed and offers a link to install it. The control listens
 * to a static Utils event and, each time it fires, reads Utils.IsWebview2BusyInstalling to choose
 * the label text and whether the link is shown. Both handlers log any exception and ignore
 * failures from the logger itself.
 */
using System;
using System.Windows.Forms;
using Sandwich.Forms;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.HelperForms
{
  public partial class ucWebView2NotInstalledHelper : UserControl
  {
    public ucWebView2NotInstalledHelper()
    {
      InitializeComponent();

      Utils.OnWebview2InstallationChanged += Utils_OnWebview2InstallationChanged;
      // Runs the handler once now so the labels match the current install state.
      this.Utils_OnWebview2InstallationChanged(null, null);
    }

    private async void Utils_OnWebview2InstallationChanged(object? sender, EventArgs? e)
    {
      try
      {
        MethodInvoker updateLabels = delegate
        {
          if (Utils.IsWebview2BusyInstalling)
          {
            lblInstalling.Text = "Microsoft Edge Webview2 Runtime... busy Installing";
            lblGetIt.Visible = false;
          }
          else
          {
            lblInstalling.Text = "Microsoft Edge Webview2 Runtime Required!";
            lblGetIt.Visible = true;
          }
        };
        // The event may be raised off the UI thread, and the labels must be changed on the thread
        // that created them.
        if (InvokeRequired)
        {
          Invoke(updateLabels);
          return;
        }

        updateLabels.Invoke();
      }
      catch (Exception ex)
      {
        try
        {
          await WinFormsServiceProvider.Logger.Error(ex, "Utils_OnWebview2InstallationChanged");
        }
        catch (Exception) { }
      }
    }

    private async void lblGetIt_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        // Returns once the installer has run.
        await Sandwich.Forms.Utils.InstallWebview2();
      }
      catch (Exception ex)
      {
        try
        {
          await WinFormsServiceProvider.Logger.Error(ex, "lblGetIt_LinkClicked");
        }
        catch (Exception) { }
      }
    }
  }
}
