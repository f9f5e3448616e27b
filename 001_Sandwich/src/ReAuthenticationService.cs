/*
 * Re-shows the login dialog modally over the running main form, marshalling to the form's thread
 * when called from another thread. If the user does not complete the login, the whole application
 * exits. It does nothing when no main form is running. Dependencies come from
 * WinFormsServiceProvider, and the last form argument is true, unlike at startup.
 */
using Sandwich.PortfolioManager.Forms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Authentication.Forms;
using MITEVEX.Models.Interfaces;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace Sandwich 
{
    public class ReAuthenticationService:IReAuthenticationService
    {
        public async Task RequestReAuthentication()
        {
            // Defined first but run only after the checks below, on the form's thread.
            var invoke = () =>

            {
                using (var loginForm = new frmAuthentication(WinFormsServiceProvider.EmailService, WinFormsServiceProvider.Logger, WinFormsServiceProvider.OnlineMonitor, WinFormsServiceProvider.TimeHelper, WinFormsServiceProvider.SW_WebService, WinFormsServiceProvider.CredentialsManager, true))
                {
                    loginForm!.ShowInTaskbar = false;
                    loginForm.StartPosition = FormStartPosition.CenterScreen;
                    // The main form is the dialog's owner; any result other than OK calls
                    // Application.Exit, which closes all forms.
                    if (loginForm.ShowDialog(frmSandwich.RunningInstance) != DialogResult.OK)
                    {
                        Application.Exit();
                    }
                }
            };
            if (frmSandwich.RunningInstance == null)
            {
                return;
            }
            // WinForms controls must be used on their creating thread, so calls from other threads
            // go through InvokeAsync.
            if (frmSandwich.RunningInstance.InvokeRequired)
            {
                await frmSandwich.RunningInstance.InvokeAsync(() =>
                {
                    invoke();
                });
                return;
            }
            invoke();
        }
    }
}
