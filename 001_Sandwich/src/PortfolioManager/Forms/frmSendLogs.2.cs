/*
 * Shows a dialog in which the signed-in user describes a problem and sends it by email, optionally
 * with log files and a zip of recent algo cache files. The constructor builds the controls,
 * applies theme colours and picks crash-report or normal wording. After that, the footer's Accept
 * and Cancel events drive the flow. On Accept, a description is required; then a diagnostic run is
 * attempted, the subject is built from the two toggles, the algo zip is made if requested, the
 * email is sent, and the zip is deleted before the form closes. The "What's this?" links explain
 * each attachment and set its toggle from the user's Yes or No answer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Utilities;
using MITEVEX.WebService.Models;
using Newtonsoft.Json;
using MITEVEX.Engine.Algos.Execution;
using Path = System.IO.Path;
using Sandwich.CustomControls;
using Sandwich.Theming;
using MITEVEX.Engine.Credentials;
using MITEVEX.Engine.PC;
using MITEVEX.Engine.Settings;
using Sandwich.SupportTools.Utilities;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using MITEVEX.Models.SqlModels;

namespace Sandwich.PortfolioManager.Forms
{
    public class frmSendLogs : Form
    {
        /// <summary>
        /// Read once in the constructor and passed to SendLogs, so a later change of signed-in user
        /// is not seen by an open form.
        /// </summary>
        private SandwichUser _signedInUser;
        private DiagnosticTool _diagnosticTool;
        /// <summary>
        /// Set from the constructor argument. It changes the title and cancel wording, adds a debug
        /// line on cancel, and puts "App Crash" instead of "Report an Issue" in the email subject.
        /// </summary>
        private bool _crashReport;
        private System.ComponentModel.IContainer components;
        private swLabel lblTitle;
        private swFormFooter ucFooter;
        private swLabel lblDescription;
        private swLabel ucCustomLabel3;
        private swTextBox ucText;
        private swLinkLabel lblWhatsLog;
        private swLinkLabel lblWhatsAlgoDiagnostics;
        private Panel pnlOuter;
        private Panel pnlInner;
        private swToggle tglAttachLogs;
        private swToggle tglAttachAlgoLogs;
        private TableLayoutPanel tableLayoutPanel1;
        private readonly EmailService _emailService = new EmailService();

        /// <summary>
        /// InitializeComponent must run first, because SetColors and SetUp write to controls that
        /// it creates.
        /// </summary>
        public frmSendLogs(bool crashReport = false)
        {
            InitializeComponent();
            _signedInUser = CredentialsManager.Instance.SignedInUser;
            SetColors();
            ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
            _diagnosticTool = new DiagnosticTool();
            _crashReport = crashReport;
            SetUp();
        }

        /// <summary>
        /// Both branches set the same accept text; only the title and the cancel wording differ.
        /// </summary>
        private void SetUp()
        {
            if(_crashReport)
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
        /// The try keeps a recolouring failure from escaping into whatever raised the theme event;
        /// the failure is logged instead.
        /// </summary>
        private void ThemeColors_ThemeChanged(object sender, EventArgs e)
        {
            try
            {
                SetColors();
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// pnlOuter sets no BackColor of its own, so it shows the form's colour through its 4-pixel
        /// padding around the inner panel.
        /// </summary>
        private void SetColors()
        {
            BackColor = ThemeColors.FRM_BackColor_DMA;
            pnlInner.BackColor = ThemeColors.FRM_BackColor;
        }

        /// <summary>
        /// Setting DialogResult on a modally shown form closes it.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            try
            {
                if(_crashReport)
                {
                    Loggers.Instance?.LoggerSync?.Debug($"App crashed previously, user chose not to send logs.");
                }
                DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error(ex);
            }
        }

        /// <summary>
        /// Because this is async void, every step sits inside the outer try, so no exception can
        /// escape the handler.
        /// </summary>
        private async void ucFooter_Accept(object sender, EventArgs e)
        {
            ucBusy busy = null;
            string algoZipFile = "";

            try
            {
                // Only null or empty text is rejected; a description of just spaces passes.
                if (string.IsNullOrEmpty(ucText.Text))
                {
                    ucText.IsError = true;
                    swMessageBox.Show("Please provide a detailed description of your issue. The more information that you give us, the easier it will be to resolve your issue.",
                        "Enter Description", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // The overlay is created only after validation succeeds, so the finally below can
                // close it without a null check.
                busy = new ucBusy(this);
                busy.Show();

                try
                {
                    try
                    {
                        // A diagnostic failure is logged and the send still goes ahead.
                        await _diagnosticTool.RunDiagnostic();
                    }
                    catch (Exception exception1)
                    {
                        Loggers.Instance?.LoggerSync?.Error(exception1);
                        Loggers.Instance?.LoggerSync?.Info($"=================================================");
                        Loggers.Instance?.LoggerSync?.Info($"The Diagnostic Tool caught a top-level exception.");
                    }

                    var userDescription = ucText.Text;
                    // Text from the toggles is appended directly. With crash mode and both toggles
                    // on, the subject is "User Log - App CrashLog Files Attached. Algo Cache
                    // Attached. ".
                    var subject = $"User Log - {(_crashReport ? "App Crash" : "Report an Issue")}";
                    var body = $"User description: {userDescription}";

                    if (tglAttachLogs.Checked)
                    {
                        subject += $"Log Files Attached. ";
                    }

                    if (tglAttachAlgoLogs.Checked)
                    {
                        subject += $"Algo Cache Attached. ";
                        // The zip is built before sending so its path can be passed. When the
                        // toggle is off, algoZipFile stays "", and File.Exists("") is false, so
                        // the cleanup below does nothing.
                        algoZipFile = ZipRecentAlgoCacheFileAndReturnFilePath();
                    }

                    try
                    {
                        // Log files are requested by a flag, while the algo cache goes by path. An
                        // empty path is passed when that toggle is off.
                        await _emailService.SendLogs(_signedInUser, subject, body, tglAttachLogs.Checked,algoZipFile);

                        // LogsLastSent changes only when SendLogs completes without throwing.
                        Sandwich.Forms.UserSettings.Instance.LogsLastSent = DateTime.Now;
                    }
                    catch (Exception exception1)
                    {
                        Loggers.Instance?.LoggerSync?.Error(exception1);
                        // The form still closes after this message, because the finally runs next.
                        swMessageBox.Show("Report failed to send. Please send an email to support@helpdesk.example", "Error",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                finally
                {
                    // Delete attachment
                    if (File.Exists(algoZipFile))
                    {
                        File.Delete(algoZipFile);
                    }
                    // This runs whether the send succeeded or failed, so the dialog always closes
                    // once the overlay has been shown.
                    busy.Close();
                    Close();
                }
            }
            catch (Exception exception)
            {
                // Catches failures outside the inner try, such as File.Delete throwing in the
                // finally. The nested try swallows any second failure so nothing leaves the async
                // void handler.
                try
                {
                    Loggers.Instance?.LoggerSync?.Error(exception);
                    swMessageBox.Show("Report failed to send. Please send an email to support@helpdesk.example", "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Close();
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Searches only appenders attached directly to the log4net root logger and takes the first
        /// FileAppender. Returns "" when there is none.
        /// </summary>
        private string GetLogFilePath()
        {
            var fileAppender = ((Hierarchy)LogManager.GetRepository()).Root.Appenders.OfType<FileAppender>().FirstOrDefault();
            if (fileAppender == null)
            {
                return string.Empty;
            }

            return fileAppender.File;
        }

        /// <summary>
        /// Copies the newest cache files into a TempCompression subfolder, overwriting any earlier
        /// copies, and compresses those copies. The zip sits beside the cache folder, named after
        /// it plus ".zip"; for example, folder ...\Cache gives ...\Cache.zip.
        /// </summary>
        string ZipRecentAlgoCacheFileAndReturnFilePath()
        {
            var dir = new DirectoryInfo(EngineStatics.ExecutionAlgoCacheFolder);
            // GetFiles lists only top-level files, so the TempCompression folder itself is never
            // picked. Fewer than 41 files are taken when the folder holds fewer.
            var filesToAdd = dir.GetFiles().OrderByDescending(f => f.LastWriteTimeUtc).Take(41)
                .Select(x => x.FullName).ToList();
            var tempDirectory = Path.Combine(EngineStatics.ExecutionAlgoCacheFolder, "TempCompression");
            Directory.CreateDirectory(tempDirectory);

            List<string> files = new List<string>();

            foreach (var fileToAdd in filesToAdd)
            {
                // A file that fails to copy is logged and left out of the zip rather than stopping
                // the whole zip.
                try
                {
                    var copyFilePath = Path.Combine(tempDirectory, Path.GetFileName(fileToAdd));
                    File.Copy(fileToAdd, copyFilePath, true);
                    files.Add(copyFilePath);
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error(ex);
                }
            }

            var zip = $"{EngineStatics.ExecutionAlgoCacheFolder}.zip";
            EngineUtils.CompressToZipFile(zip, files);
            return zip;
        }

        /// <summary>
        /// Both links share this handler, and sender decides which toggle and text apply. Any other
        /// sender returns without showing a dialog.
        /// </summary>
        private void lblWhatsThis_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                string message = "";
                string title = "Info - ";
                swToggle toggle;

                if (sender == lblWhatsLog)
                {
                    toggle = tglAttachLogs;
                    title += "Sandwich.log";
                    message = "This is Sandwich's general log file.";
                    message += $"{Environment.NewLine}It contains no personally identifiable information";
                    message += $"{Environment.NewLine}{Environment.NewLine}It contains only information around:";
                    message += $"{Environment.NewLine} - App start-ups and closures";
                    message += $"{Environment.NewLine} - General exceptions";
                    message += $"{Environment.NewLine} - Missed App heartbeats";
                    message += $"{Environment.NewLine} - Internet connectivity";

                    var logPath = GetLogFilePath();
                }
                else if (sender == lblWhatsAlgoDiagnostics)
                {
                    toggle = tglAttachAlgoLogs;
                    title += "ExecutionAlgoCache.json";
                    message = "This file contains algo diagnostic information";
                    message += $"{Environment.NewLine}{Environment.NewLine}" +
                               $"While this does not contain any personally identifiable information " +
                               $"it does contain your algo order history.";
                    message += $"{Environment.NewLine}{Environment.NewLine}" +
                               $"This information is extremely useful when debugging algos.";
                    message += $"{Environment.NewLine}{Environment.NewLine}" +
                               $"At Sandwich we respect your privacy which is why we would " +
                               $"never send this information without your permission";

                    ExecutionAlgoCache.Instance.GetExecutionAlgoCacheFileNameAndPath();
                }
                else
                {
                    return;
                }

                // The same consent question closes both messages.
                message += $"{Environment.NewLine}{Environment.NewLine}Do you consent to send this information?";

                var option = swMessageBox.Show(message, title,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Information);

                // The answer overwrites the toggle either way, so No unticks a toggle that was
                // already on. Any result other than Yes or No leaves it unchanged.
                if (option == DialogResult.Yes)
                {
                    toggle.Checked = true;
                }
                else if (option == DialogResult.No)
                {
                    toggle.Checked = false;
                }
            }
            catch (Exception ex)
            {
                Loggers.Instance?.LoggerSync?.Error_UI(ex);
            }
        }

        /// <summary>
        /// components holds designer-created components that need disposing along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wires the footer's Accept and Cancel events and both link clicks to this form's
        /// handlers, so renaming a handler must be matched here. Attach Logs starts on and Attach
        /// Algo Diagnostics starts off.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSendLogs));
            this.ucText = new swTextBox();
            this.ucCustomLabel3 = new swLabel();
            this.lblDescription = new swLabel();
            this.ucFooter = new swFormFooter();
            this.lblTitle = new swLabel();
            this.lblWhatsLog = new swLinkLabel();
            this.lblWhatsAlgoDiagnostics = new swLinkLabel();
            this.pnlOuter = new System.Windows.Forms.Panel();
            this.pnlInner = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tglAttachLogs = new swToggle();
            this.tglAttachAlgoLogs = new swToggle();
            this.pnlOuter.SuspendLayout();
            this.pnlInner.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ucText
            // 
            this.ucText.BorderStyle = swBorderStyle.Line;
            this.ucText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ucText.Icon = "💎";
            this.ucText.IsError = false;
            this.ucText.Location = new System.Drawing.Point(20, 178);
            this.ucText.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucText.MultiLine = true;
            this.ucText.Name = "ucText";
            this.ucText.Padding = new System.Windows.Forms.Padding(7, 8, 1, 1);
            this.ucText.PlaceHolderText = "Placeholder";
            this.ucText.ReadOnly = false;
            this.ucText.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.ucText.ShowFocusColor = true;
            this.ucText.ShowIcon = false;
            this.ucText.ShowPlaceHolderText = false;
            this.ucText.ShowTextAbove = true;
            this.ucText.ShowTextWhenDisabled = false;
            this.ucText.Size = new System.Drawing.Size(490, 197);
            this.ucText.TabIndex = 11;
            this.ucText.TextAlignment = System.Windows.Forms.HorizontalAlignment.Left;
            this.ucText.UsePasswordChar = false;
            // 
            // ucCustomLabel3
            // 
            this.ucCustomLabel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.ucCustomLabel3.FontWeighting = swLabel.FontWeight.Bold;
            this.ucCustomLabel3.HideInPrivacyMode = false;
            this.ucCustomLabel3.LabelType = swLabel.Type.PlainText;
            this.ucCustomLabel3.Location = new System.Drawing.Point(20, 163);
            this.ucCustomLabel3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.ucCustomLabel3.Name = "ucCustomLabel3";
            this.ucCustomLabel3.PrivacyModeReplacementText = "***";
            this.ucCustomLabel3.Size = new System.Drawing.Size(490, 15);
            this.ucCustomLabel3.TabIndex = 10;
            this.ucCustomLabel3.Text = "Add Description";
            this.ucCustomLabel3.WidgetLabelFontSize = 15F;
            // 
            // lblDescription
            // 
            this.lblDescription.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDescription.FontWeighting = swLabel.FontWeight.Default;
            this.lblDescription.HideInPrivacyMode = false;
            this.lblDescription.LabelType = swLabel.Type.PlainText;
            this.lblDescription.Location = new System.Drawing.Point(20, 65);
            this.lblDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.PrivacyModeReplacementText = "***";
            this.lblDescription.Size = new System.Drawing.Size(490, 98);
            this.lblDescription.TabIndex = 9;
            this.lblDescription.Text = resources.GetString("lblDescription.Text");
            this.lblDescription.WidgetLabelFontSize = 15F;
            // 
            // ucFooter
            // 
            this.ucFooter.AcceptButtonEnabled = true;
            this.ucFooter.AcceptButtonText = "Send to Developers";
            this.ucFooter.BackColor = System.Drawing.Color.White;
            this.ucFooter.CancelButtonEnabled = true;
            this.ucFooter.CancelButtonText = "Cancel";
            this.ucFooter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucFooter.Location = new System.Drawing.Point(0, 453);
            this.ucFooter.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.ucFooter.Name = "ucFooter";
            this.ucFooter.ShowSideBorders = false;
            this.ucFooter.ShowTopBorder = false;
            this.ucFooter.Size = new System.Drawing.Size(538, 50);
            this.ucFooter.TabIndex = 4;
            this.ucFooter.Accept += new System.EventHandler(this.ucFooter_Accept);
            this.ucFooter.Cancel += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.FontWeighting = swLabel.FontWeight.Default;
            this.lblTitle.HideInPrivacyMode = false;
            this.lblTitle.LabelType = swLabel.Type.Title;
            this.lblTitle.Location = new System.Drawing.Point(20, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.PrivacyModeReplacementText = "***";
            this.lblTitle.Size = new System.Drawing.Size(490, 65);
            this.lblTitle.TabIndex = 3;
            this.lblTitle.Text = "Report an Issue";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblTitle.WidgetLabelFontSize = 15F;
            // 
            // lblWhatsLog
            // 
            this.lblWhatsLog.AutoSize = true;
            this.lblWhatsLog.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblWhatsLog.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWhatsLog.HideInPrivacyMode = false;
            this.lblWhatsLog.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblWhatsLog.Location = new System.Drawing.Point(248, 10);
            this.lblWhatsLog.Name = "lblWhatsLog";
            this.lblWhatsLog.PrivacyModeReplacementText = "***";
            this.lblWhatsLog.Size = new System.Drawing.Size(239, 25);
            this.lblWhatsLog.TabIndex = 13;
            this.lblWhatsLog.TabStop = true;
            this.lblWhatsLog.Text = "What's this?";
            ((System.Windows.Forms.Label)this.lblWhatsLog).TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblWhatsLog.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblWhatsThis_LinkClicked);
            // 
            // lblWhatsAlgoDiagnostics
            // 
            this.lblWhatsAlgoDiagnostics.AutoSize = true;
            this.lblWhatsAlgoDiagnostics.DisabledLinkColor = System.Drawing.Color.DimGray;
            this.lblWhatsAlgoDiagnostics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblWhatsAlgoDiagnostics.HideInPrivacyMode = false;
            this.lblWhatsAlgoDiagnostics.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.lblWhatsAlgoDiagnostics.Location = new System.Drawing.Point(248, 35);
            this.lblWhatsAlgoDiagnostics.Name = "lblWhatsAlgoDiagnostics";
            this.lblWhatsAlgoDiagnostics.PrivacyModeReplacementText = "***";
            this.lblWhatsAlgoDiagnostics.Size = new System.Drawing.Size(239, 25);
            this.lblWhatsAlgoDiagnostics.TabIndex = 14;
            this.lblWhatsAlgoDiagnostics.TabStop = true;
            this.lblWhatsAlgoDiagnostics.Text = "What's this?";
            ((System.Windows.Forms.Label)this.lblWhatsAlgoDiagnostics).TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblWhatsAlgoDiagnostics.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblWhatsThis_LinkClicked);
            // 
            // pnlOuter
            // 
            this.pnlOuter.Controls.Add(this.pnlInner);
            this.pnlOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlOuter.Location = new System.Drawing.Point(0, 0);
            this.pnlOuter.Name = "pnlOuter";
            this.pnlOuter.Padding = new System.Windows.Forms.Padding(4);
            this.pnlOuter.Size = new System.Drawing.Size(538, 453);
            this.pnlOuter.TabIndex = 15;
            // 
            // pnlInner
            // 
            this.pnlInner.Controls.Add(this.ucText);
            this.pnlInner.Controls.Add(this.tableLayoutPanel1);
            this.pnlInner.Controls.Add(this.ucCustomLabel3);
            this.pnlInner.Controls.Add(this.lblDescription);
            this.pnlInner.Controls.Add(this.lblTitle);
            this.pnlInner.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlInner.Location = new System.Drawing.Point(4, 4);
            this.pnlInner.Name = "pnlInner";
            this.pnlInner.Padding = new System.Windows.Forms.Padding(20, 0, 20, 0);
            this.pnlInner.Size = new System.Drawing.Size(530, 445);
            this.pnlInner.TabIndex = 16;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.tglAttachLogs, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tglAttachAlgoLogs, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblWhatsAlgoDiagnostics, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lblWhatsLog, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(20, 375);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 10, 0, 10);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(490, 70);
            this.tableLayoutPanel1.TabIndex = 18;
            // 
            // tglAttachLogs
            // 
            this.tglAttachLogs.Checked = true;
            this.tglAttachLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tglAttachLogs.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tglAttachLogs.Location = new System.Drawing.Point(3, 13);
            this.tglAttachLogs.Name = "tglAttachLogs";
            this.tglAttachLogs.Size = new System.Drawing.Size(239, 19);
            this.tglAttachLogs.TabIndex = 16;
            this.tglAttachLogs.Text = "Attach Logs";
            // 
            // tglAttachAlgoLogs
            // 
            this.tglAttachAlgoLogs.Checked = false;
            this.tglAttachAlgoLogs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tglAttachAlgoLogs.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.tglAttachAlgoLogs.Location = new System.Drawing.Point(3, 38);
            this.tglAttachAlgoLogs.Name = "tglAttachAlgoLogs";
            this.tglAttachAlgoLogs.Size = new System.Drawing.Size(239, 19);
            this.tglAttachAlgoLogs.TabIndex = 17;
            this.tglAttachAlgoLogs.Text = "Attach Algo Diagnostics";
            // 
            // frmSendLogs
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(538, 503);
            this.Controls.Add(this.pnlOuter);
            this.Controls.Add(this.ucFooter);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSendLogs";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Sandwich";
            this.pnlOuter.ResumeLayout(false);
            this.pnlInner.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
