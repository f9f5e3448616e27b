using Microsoft.Extensions.DependencyInjection;
using Sandwich.CustomControls;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Authentication.Forms;
using Sandwich.Tests.Automations;
using Sandwich.Tests.Exchanges;
using Sandwich.Tests.Utilities;
using Xunit;
using ILogger = MITEVEX.Models.Interfaces.ILogger;

namespace Sandwich.Tests.Sandwich;

/// <summary>
/// Sign-in as Program.AuthenticateUser runs it, against the web-service stand-in of the program's engine.
/// </summary>
public class SignInTests
{
    public SignInTests() => TestEngine.InitializeProgramServices();

    private static async Task<bool> AuthenticateUser()
    {
        var signedIn = false;
        await UiThread.Run(async () => signedIn = await Program.AuthenticateUser(TestEngine.Services.GetRequiredService<ILogger>(), TestEngine.Services));
        return signedIn;
    }

    private static async Task<T> Open<T>() where T : Form
    {
        T form = null;
        Assert.True(await TestEngine.WaitUntil(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault()) != null));
        return form;
    }

    /// <summary>
    /// Types into the form's fields and submits them as Log In does, then runs the check in the same step. With no
    /// internet here the startup checks keep the fields hidden (and repeat every 5 s), so the submit is called once they
    /// have run. The step ends with the sign-in, which may first show a dialog.
    /// </summary>
    private static async Task LogIn(frmAuthentication form, string email, Action then)
    {
        Assert.True(await TestEngine.WaitUntil(() => VenueTestHelpers.Field<System.Threading.Timer>(form, "_startupCheckTimer") != null));
        await UiThread.Run(async () =>
        {
            VenueTestHelpers.Field<swTextBox>(form, "ucTextLoginEmail").Text = email;
            VenueTestHelpers.Field<swTextBox>(form, "ucTextOTP").Text = "123456";
            await VenueTestHelpers.Call(form, "Submit_LogIn");
            then();
        });
    }

    [Fact]
    public async Task A_new_user_accepts_the_agreement_and_is_signed_in_for_the_main_window()
    {
        var email = $"trader-{Guid.NewGuid():N}@example.com";
        var signIn = AuthenticateUser();
        var logIn = LogIn(await Open<frmAuthentication>(), email, () => { });

        // A new user is shown the agreement; scrolled to its end, ticked and agreed to.
        var terms = await Open<frmTermsOfService>();
        await UiThread.Run(() =>
        {
            VenueTestHelpers.Invoke(terms, "richTextBox1_VScroll", terms, EventArgs.Empty);
            VenueTestHelpers.Field<swCheckBox>(terms, "cbTOS").Checked = true;
            VenueTestHelpers.Field<Button>(terms, "btnAgree").PerformClick();
            return Task.CompletedTask;
        });
        await logIn;

        Assert.True(await signIn);
        Assert.Equal(email, WinFormsServiceProvider.CredentialsManager.SignedInUser.Email);
    }

    [Fact]
    public async Task An_invalid_email_is_refused_and_the_form_stays_open()
    {
        var signIn = AuthenticateUser();
        var form = await Open<frmAuthentication>();

        // The e-mail is checked before the web service is asked.
        await LogIn(form, "trader.example.com", () =>
        {
            Assert.Equal("Please enter a valid email address", VenueTestHelpers.Field<swLabel>(form, "lblError").Text);
            Assert.True(VenueTestHelpers.Field<swTextBox>(form, "ucTextLoginEmail").IsError);
            Assert.False(signIn.IsCompleted);
            form.Close();
        });
        Assert.False(await signIn);
    }
}
