/*
 * Shows live log output while a full diagnostic runs in the background, then lets the user send
 * the logs. The constructor subscribes Logger_OnLog to the logger, and each message is marshalled
 * to the UI thread and appended to the text box. Load starts the diagnostic on the thread pool
 * without awaiting it. Whether the diagnostic succeeds or fails, the footer's Send Logs button is
 * enabled afterwards. FormClosing removes the same handler that the constructor added, so the two
 * must stay paired.
 */
using Sandwich.CustomControls;
using Sandwich.ServiceProviders;
using Sandwich.SupportTools.Utilities;
using Sandwich.Theming;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;

namespace Sandwich.Forms
{
    public partial class frmDiagnosticTool : Form
    {
        /// <summary>
        /// Only its Email is used, as the address passed to SendLogs; a null user passes a null
        /// email through the ?. operator.
        /// </summary>
        private SandwichUser _signedInUser;
        private ILogger _logger = WinFormsServiceProvider.Logger;

        public frmDiagnosticTool(SandwichUser sandwichUser)
        {
            InitializeComponent();
            SetColours();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            panel1.BackColor = ThemeColors.FTR_SeparatorLineColor;
            _signedInUser = sandwichUser;
            // Subscribing here, before Load runs the diagnostic, means every message the
            // diagnostic logs reaches this form's text box.
            WinFormsServiceProvider.Logger.SubscribeToLogEvents(MITEVEX.Models.EngineModels.SWSubscribeType.Subscribe, Logger_OnLog);
        }

        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            SetColours();
        }

        private void SetColours()
        {
            BackColor = ThemeColors.FRM_BackColor;
        }
        private async void frmDiagnosticTool_Load(object sender, EventArgs e)
        {
            try
            {
                textBox1.Text = "";

                // The task is discarded so that Load returns at once and the form stays
                // responsive. Because nothing awaits it, all errors must be handled inside the
                // lambda.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        await WinFormsServiceProvider.DiagnosticTool.RunFullDiagnostic();
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            // When the diagnostic fails, the failure and a prompt to send logs are
                            // written through the logger, so they also appear in the text box
                            // through Logger_OnLog.
                            await _logger.Error(ex);
                            await _logger.Info("=================================================");
                            await _logger.Info("The Diagnostic Tool caught a top-level exception. " +
                                "Please send logs.");
                        }
                        catch(Exception xx) { }
                    }
                    finally
                    {
                        try
                        {
                            // This runs on a thread-pool thread after the diagnostic ends, so the
                            // form may already be closed. BeginInvoke posts the change to the UI
                            // thread without waiting for it.
                            if (!IsDisposed && IsHandleCreated)
                                BeginInvoke(new Action(() =>
                                {
                                    if (!ucFooter.IsDisposed)
                                        ucFooter.AcceptButtonEnabled = true;
                                }));
                        }
                        catch (Exception xx) { }
                    }
                });

            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch(Exception xx) { }
            }
        }

        /// <summary>
        /// The logger calls this for each event, possibly from a background thread. Invoke blocks
        /// that thread until the append has finished on the UI thread. Any failure is swallowed so
        /// that logging is never interrupted.
        /// </summary>
        private async Task Logger_OnLog(SWLogEvent e)
        {
            try
            {
                if (textBox1.InvokeRequired)
                {
                    textBox1.Invoke(new Action(() =>
                    {
                        AppendToTextBox1(e.Message);
                    }));
                }
                else
                {
                    AppendToTextBox1(e.Message);
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void AppendToTextBox1 (string msg)
        {
            // Each call rebuilds the whole Text string, so the cost of an append grows with the
            // length of the log shown.
            textBox1.Text += msg + Environment.NewLine;
        }

        private async void btnSendLog_Click(object sender, EventArgs e)
        {
            try
            {
                ucBusy ucBusy = new ucBusy(this);
                ucBusy.Show();

                string subj = "User Log - Diagnostic Tool";

                // The empty strings and the true flag are passed through to SendLogs as they
                // stand.
                await WinFormsServiceProvider.EmailService.SendLogs(_signedInUser?.Email,
                    subj, "", true, "");

                // This is reached only if SendLogs completes without throwing, so the timestamp
                // records only successful sends.
                UserSettings.Instance.LogsLastSent = DateTime.Now;

                Close();
            }
            catch (Exception ex)
            {
                try
                {
                    // On failure the form closes first, and the error box is shown after it.
                    Close();
                    swMessageBox.Show("Logs not sent. Please send an email to support@helpdesk.example", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                    await WinFormsServiceProvider.Logger.Error(ex);
                }
                catch(Exception xx) { }
            }
        }

        private async void ucFooter_Cancel(object sender, EventArgs e)
        {
            try
            {
                // For a form shown with ShowDialog, setting DialogResult closes it. FormClosing
                // then still runs and unsubscribes.
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception xx) { }
            }
        }
        private async void frmDiagnosticTool_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                WinFormsServiceProvider.Logger.SubscribeToLogEvents(MITEVEX.Models.EngineModels.SWSubscribeType.UnSubscribe, Logger_OnLog);
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex);
                }
                catch (Exception xx) { }
            }
        }
    }
}
