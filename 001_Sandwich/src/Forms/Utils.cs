using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace Sandwich.Forms
{
    /// <summary>
    /// Finds the Microsoft Edge WebView2 runtime that the dashboard and DMA windows need, and
    /// installs it through Microsoft's bootstrapper when it is missing.
    /// </summary>
    public static class Utils
    {
        const string _webview2ClientKey = @"Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
        const string _webview2BootstrapperUrl = "https://go.microsoft.com/fwlink/p/?LinkId=2124703";

        public static event EventHandler OnWebview2InstallationChanged;

        public static bool IsWebview2BusyInstalling { get; private set; }

        /// <summary>
        /// True when the runtime is registered for the machine or for the user; version is its
        /// registered version, or null.
        /// </summary>
        public static bool IsWebview2Installed(out string version)
        {
            version = null;
            foreach (string key in new[] { @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\" + _webview2ClientKey, @"HKEY_LOCAL_MACHINE\SOFTWARE\" + _webview2ClientKey, @"HKEY_CURRENT_USER\Software\" + _webview2ClientKey })
            {
                version = Registry.GetValue(key, "pv", null) as string;
                if (!string.IsNullOrEmpty(version) && version != "0.0.0.0")
                    return true;
            }
            version = null;
            return false;
        }

        /// <summary>
        /// Downloads the bootstrapper and runs it silently. The bootstrapper is a Windows program,
        /// so elsewhere nothing is installed.
        /// </summary>
        public static async Task InstallWebview2()
        {
            if (!OperatingSystem.IsWindows() || IsWebview2BusyInstalling)
                return;
            IsWebview2BusyInstalling = true;
            OnWebview2InstallationChanged?.Invoke(null, EventArgs.Empty);
            try
            {
                string installer = Path.Combine(Path.GetTempPath(), "MicrosoftEdgeWebview2Setup.exe");
                using (var client = new HttpClient())
                {
                    File.WriteAllBytes(installer, await client.GetByteArrayAsync(_webview2BootstrapperUrl));
                }
                using (Process process = Process.Start(new ProcessStartInfo(installer, "/silent /install") { UseShellExecute = false }))
                {
                    await Task.Run(() => process.WaitForExit());
                }
            }
            finally
            {
                IsWebview2BusyInstalling = false;
                OnWebview2InstallationChanged?.Invoke(null, EventArgs.Empty);
            }
        }
    }
}
