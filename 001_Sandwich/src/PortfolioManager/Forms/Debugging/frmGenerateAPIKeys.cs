/*
 * Debug form that asks SWCryptographyService for an ECDSA or ML-DSA key pair, passing the web
 * service and engine settings from WinFormsServiceProvider, and shows the public and private
 * halves in two text boxes. Each click overwrites both boxes with the new pair.
 */
using Microsoft.Extensions.DependencyInjection;
using MITEVEX.Engine.Credentials;
using MITEVEX.Models.Services;
using System.Net.Http.Json;
using System.Text.Json;
using log4net;
using Sandwich.ServiceProviders;

namespace Sandwich.PortfolioManager.Forms.Debugging;

public partial class frmGenerateAPIKeys : Form
{
		public frmGenerateAPIKeys()
		{
				InitializeComponent();
		}
		private async void btnGetEcdsaKeys_Click(object sender, EventArgs e)
		{
			try
			{
				// Async void handler, so no caller can observe exceptions; all errors are caught
				// here.
				var keys = await SWCryptographyService.GenerateECDSAKeyPair(WinFormsServiceProvider.SW_WebService, WinFormsServiceProvider.EngineSettingsService);
				txtPublic.Text = keys.publicKey;
				txtPrivate.Text = keys.privateKey;
			}
			catch (Exception ex)
			{
				// Logging may itself throw; that exception is swallowed so it cannot leave the
				// handler.
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex);
				}
				catch (Exception _ex) { }
			}
		}
		private async void btnGetMldsaKeys_Click(object sender, EventArgs e)
		{
			try
			{
				// Security level is fixed at Level44.
				var keys = await SWCryptographyService.GenerateMLDSAKeyPair(WinFormsServiceProvider.SW_WebService, WinFormsServiceProvider.EngineSettingsService, MLDsaSecurityLevel.Level44);
				txtPublic.Text = keys.publicKey;
				txtPrivate.Text = keys.privateKey;
			}
			catch (Exception ex)
			{
				try
				{
					await WinFormsServiceProvider.Logger.Error(ex);
				}
				catch (Exception _ex) { }
			}
		}
}
