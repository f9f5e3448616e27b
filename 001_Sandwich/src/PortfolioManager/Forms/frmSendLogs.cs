/*
 * Runs the dialog that takes a user's description of a problem and sends it, with optional
 * attachments, through the email service. The constructor reads the signed-in user and the crash
 * flag, applies theme colours and sets the title and button texts. On accept the form checks the
 * description, shows a busy overlay and runs a full diagnostic. It then builds the subject and
 * body, can zip recent algo cache files, and sends everything. A finally block deletes the zip and
 * closes the form. The "What's this?" links explain each attachment and set the matching toggle
 * from the user's yes or no.
 */
using Google.Authenticator;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.ServiceProviders;
using Sandwich.Theming;
using MITEVEX.Core.Utilities;
using MITEVEX.Utilities.FilePathService;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.PortfolioManager.Forms
{
    public partial class frmSendLogs : Form
    {
        /// <summary>
        /// Read once at construction; the send call uses its Email through a null-conditional, so
        /// with no signed-in user a null address is passed.
        /// </summary>
        private SandwichUser _signedInUser;
        /// <summary>
        /// Picks the title and button captions in SetUp, the subject wording on send, and whether
        /// Cancel writes a debug log line.
        /// </summary>
        private bool _crashReport;
        public frmSendLogs(bool crashReport = false)
        {
            InitializeComponent();

            _signedInUser = WinFormsServiceProvider.CredentialsManager.SignedInUser;

            SetColors();
            // The handler reapplies SetColors so the open dialog follows later theme switches.
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;

            _crashReport = crashReport;
            // Runs after InitializeComponent because it overwrites the captions set by the
            // designer.
            SetUp();
        }

        private void SetUp()
        {
            if (_crashReport)
            {
                lblTitle.Text = "Unexpected App Closure";

                ucFooter.AcceptButtonText = "Send to Developers";
                ucFooter.CancelButtonText = "Don't Help";
            }
            else
            {
                lblTitle.Text = "Report an Issue";

                ucFooter.AcceptButtonText = "Send to Developers";
                ucFooter.CancelButtonText = "Cancel";
            }
        }

        /// <summary>
        /// Async void handler: any error from SetColors is logged, and a failure while logging is
        /// swallowed, so the event raiser never sees an exception.
        /// </summary>
        private async void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "ThemeColors_ThemeChanged");
                }
                catch (Exception) { }
            }
        }

        private void SetColors()
        {
            this.BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlInner.BackColor = ThemeColors.FRM_BackColor;
        }

        /// <summary>
        /// In crash mode the refusal is logged before DialogResult is set; setting Cancel is what
        /// dismisses the dialog when it is shown modally.
        /// </summary>
        private async void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                if (_crashReport)
                    await WinFormsServiceProvider.Logger.Debug("App crashed previously, user chose not to send logs.");

                this.DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "btnCancel_Click");
                }
                catch (Exception) { }
            }
        }

        private async void ucFooter_Accept(object sender, EventArgs e)
        {
            try
            {
                // Null or empty text blocks sending and marks the box as an error. Whitespace-only
                // text passes this check.
                if (string.IsNullOrEmpty(ucText.Text))
                {
                    ucText.IsError = true;

                    swMessageBox.Show(
                        "Please provide a detailed description of your issue. The more information that you give us, the easier it will be to resolve your issue.",
                        "Enter Description",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information
                    );

                    return;
                }

                // The overlay stays up through the awaits that follow and is always closed in the
                // finally block.
                ucBusy busyControl = new ucBusy(this);
                busyControl.Show();

                // Starts empty, so the cleanup in finally does nothing when the algo toggle is off
                // or zipping threw before assignment, because File.Exists returns false for an
                // empty path.
                string algoCacheFilePath = "";

                try
                {
                    // A failed diagnostic only logs the error and a banner; sending still goes
                    // ahead.
                    try
                    {
                        await WinFormsServiceProvider.DiagnosticTool.RunFullDiagnostic();
                    }
                    catch (Exception ex)
                    {
                        await WinFormsServiceProvider.Logger.Error(ex, "ucFooter_Accept");
                        await WinFormsServiceProvider.Logger.Info("=================================================");
                        await WinFormsServiceProvider.Logger.Info("The Diagnostic Tool caught a top-level exception.");
                    }

                    string userText = ucText.Text;

                    // For example, a non-crash report starts its subject as "User Log - Report an
                    // Issue", and each checked toggle appends its own phrase.
                    string subject = $"User Log - {(_crashReport ? "App Crash" : "Report an Issue")}";
                    string extraText = $"User description: {userText}";

                    if (tglAttachLogs.Checked)
                    {
                        subject += "Log Files Attached. ";
                    }

                    if (tglAttachAlgoLogs.Checked)
                    {
                        subject += "Algo Cache Attached. ";
                        // The zip is built only when the user asked for algo diagnostics; the same
                        // path is later handed to the email service and deleted in finally.
                        algoCacheFilePath = await ZipRecentAlgoCacheFileAndReturnFilePath();
                    }

                    try
                    {
                        // Log attachment is passed as a flag, while algo data is passed as a file
                        // path. LogsLastSent is updated only if SendLogs completes without
                        // throwing.
                        await WinFormsServiceProvider.EmailService.SendLogs(_signedInUser?.Email, subject, extraText, tglAttachLogs.Checked, algoCacheFilePath);
                        UserSettings.Instance.LogsLastSent = DateTime.Now;
                    }
                    catch (Exception ex)
                    {
                        await WinFormsServiceProvider.Logger.Error(ex, "ucFooter_Accept");
                        swMessageBox.Show("Report failed to send. Please send an email to support@helpdesk.example", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                finally
                {
                    // Runs whether sending worked or failed, so the temporary zip never outlives
                    // the dialog, and the overlay and form are closed in every case.
                    if (File.Exists(algoCacheFilePath))
                        File.Delete(algoCacheFilePath);

                    busyControl.Close();
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner send block, such as zipping or the overlay,
                // then reports them and closes the form.
                try
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "ucFooter_Accept");
                    swMessageBox.Show("Report failed to send. Please send an email to support@helpdesk.example", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Close();
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Returns the file of the first FileAppender on the log4net root logger, or an empty
        /// string when the root has no file appender.
        /// </summary>
        private string GetLogFilePath()
        {
            var fileAppender = ((Hierarchy)LogManager.GetRepository())
                                    .Root.Appenders
                                    .OfType<FileAppender>()
                                    .FirstOrDefault();

            if (fileAppender == null)
                return string.Empty;

            return fileAppender.File;
        }

        /// <summary>
        /// Copies the newest cache files into a TempCompression subfolder, then zips those copies
        /// into a file named after the cache folder with ".zip" appended, placed next to that
        /// folder.
        /// </summary>
        private async Task<string> ZipRecentAlgoCacheFileAndReturnFilePath()
        {
            var directory = new DirectoryInfo(FilePathService.GetExecutionAlgoCacheFolder());

            // Copy the 41 most recent files to a new folder
            string newFolder = Path.Combine(FilePathService.GetExecutionAlgoCacheFolder(), "TempCompression");
            // CreateDirectory does nothing if the folder already exists, so repeated sends reuse
            // it.
            Directory.CreateDirectory(newFolder);

            List<string> filesToCompress = new List<string>();

            // GetFiles lists only the top level, so earlier copies inside TempCompression are not
            // picked up again. With fewer than 41 files all are taken; an empty folder gives an
            // empty list.
            foreach (var sourcePath in directory.GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).Take(41).Select(x => x.FullName).ToList())
            {
                try
                {
                    string newPath = Path.Combine(newFolder, Path.GetFileName(sourcePath));
                    // Overwrite is on, so copies left from an earlier send are replaced. A file
                    // that fails to copy is logged and left out of the zip.
                    File.Copy(sourcePath, newPath, true);
                    filesToCompress.Add(newPath);
                }
                catch (Exception ex)
                {
                    await WinFormsServiceProvider.Logger.Error(ex, "ZipRecentAlgoCacheFileAndReturnFilePath");
                }
            }

            // Zip the files in the new folder
            string zipFile = FilePathService.GetExecutionAlgoCacheFolder() + ".zip";
            CompressionUtilities.CompressToZipFile(zipFile, filesToCompress);

            return zipFile;
        }

        /// <summary>
        /// Both links share this handler; the sender chooses which toggle and text apply, and any
        /// other sender exits without a prompt.
        /// </summary>
        private async void lblWhatsThis_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                string msg = "";
                string title = "Info - ";
                swToggle tgl;

                if (sender == lblWhatsLog)
                {
                    tgl = tglAttachLogs;
                    title += $"Sandwich.log";

                    msg = "This is Sandwich's general log file.";
                    msg += $"{Environment.NewLine}{Environment.NewLine}It contains no personally identifiable information.";
                    msg += $"{Environment.NewLine}{Environment.NewLine}It contains only information around:";
                    msg += $"{Environment.NewLine}{Environment.NewLine} - App start-ups and closures";
                    msg += $"{Environment.NewLine} - General exceptions";
                    msg += $"{Environment.NewLine} - Missed App heartbeats";
                    msg += $"{Environment.NewLine} - Internet connectivity";
                    
                    GetLogFilePath();
                }
                else if (sender == lblWhatsAlgoDiagnostics)
                {
                    tgl = tglAttachAlgoLogs;
                    title += $"ExecutionAlgoCache.zip";

                    msg = $"This file contains algo diagnostic information.";
                    msg += $"{Environment.NewLine}{Environment.NewLine}While this does not contain any personally identifiable information it does contain your algo order history.";
                    msg += $"{Environment.NewLine}{Environment.NewLine}This information is extremely useful when debugging algos.";
                    msg += $"{Environment.NewLine}{Environment.NewLine}At Sandwich we respect your privacy which is why we would never send this information without your permission.";
                }
                else
                {
                    return;
                }

                // Both messages end with the same consent question, so the answer maps directly
                // onto the toggle.
                msg += $"{Environment.NewLine}{Environment.NewLine}Do you consent to send this information?";

                var result = swMessageBox.Show(msg, title, MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                // Yes turns the attachment on and No turns it off, so the toggle always matches
                // the user's latest answer.
                if (result == DialogResult.Yes)
                    tgl.Checked = true;
                else if (result == DialogResult.No)
                    tgl.Checked = false;
            }
            catch (Exception ex)
            {
                try
                {
                    await WinFormsServiceProvider.Logger.Error_UI(ex, "lblWhatsThis_LinkClicked");
                }
                catch (Exception) { }
            }
        }
    }
}
