/*
 * Sends email through the SendGrid API: plain-text messages with optional file attachments,
 * template-based verification, welcome and device-authorization messages, and log-file reports.
 * SendLogs collects log file paths into swAttachment records and a body listing each file as
 * attached or not found, then hands them to the attachment-aware SendEmail. That SendEmail reads
 * each file, base64-encodes it and sends; on a failed response it retries without zip attachments,
 * then without any attachments, and logs an error only if the last try also fails. Sender address,
 * display name and API key come from ComSettings.Data, and every send builds its own
 * SendGridClient.
 */
using System.Net;
using SendGrid;
using SendGrid.Helpers.Mail;
using MITEVEX.Engine.Settings;
using MITEVEX.Utilities.FilePathService;

namespace MITEVEX.Engine.Emails
{
    public class EmailService : MITEVEX.Models.Interfaces.IEmailService
    {
        private readonly MITEVEX.Models.Interfaces.ILogger _logger;
        private readonly MITEVEX.Models.Interfaces.IAppVersionProvider _appVersionProvider;

        /// <summary>
        /// These initializers read ComSettings.Data when each instance is constructed, so settings
        /// changed later are not seen by an existing EmailService.
        /// </summary>
        string _apiKey = ComSettings.Data.SendGrid_Key;
        string _fromEmailAddress = ComSettings.Data.SendGrid_Email;
        string _fromDisplayName = ComSettings.Data.SendGrid_Name;
        public EmailService(MITEVEX.Models.Interfaces.ILogger logger, MITEVEX.Models.Interfaces.IAppVersionProvider appVersionProvider)
        {
            _logger = logger;
            _appVersionProvider = appVersionProvider;
        }
        /// <summary>
        /// Convenience overload that passes an empty attachment array, so the attachment loop runs
        /// zero times.
        /// </summary>
        public Task SendEmail(List<string> toEmailAddresses, List<string>? bccEmailAddresses, string subject, string plainTextContent)
        {
            return SendEmail(toEmailAddresses, bccEmailAddresses, subject, plainTextContent, []);
        }
        /// <summary>
        /// Adds every address as a To recipient and any Bcc addresses, then attaches files, then
        /// sends with up to two reduced retries. A null Bcc list or null attachment array is
        /// skipped; an attachment with a null or empty path is skipped silently.
        /// </summary>
        public async Task SendEmail(List<string> toEmailAddresses, List<string>? bccEmailAddresses, string subject, string plainTextContent, swAttachment[] attachments)
        {
            var client = new SendGridClient(_apiKey);
            var msg = new SendGridMessage()
            {
                From = new EmailAddress(_fromEmailAddress, _fromDisplayName),
            };
            foreach (string toEmailAddress in toEmailAddresses)
            {
                EmailAddress? receiver = new EmailAddress(toEmailAddress);
                msg.AddTo(receiver);
            }
            if (bccEmailAddresses != null)
            {
                foreach (string bccEmailAddresse in bccEmailAddresses)
                {
                    EmailAddress? bccReceiver = new EmailAddress(bccEmailAddresse);
                    msg.AddBcc(bccReceiver);
                }
            }

            if (attachments != null)
            {
                foreach (var attachmentWP in attachments)
                {
                    if (!string.IsNullOrEmpty(attachmentWP.AttachmentFilePath))
                    {
                        var attachment = new SendGrid.Helpers.Mail.Attachment();
                        attachment.Filename = System.IO.Path.GetFileName(attachmentWP.AttachmentFilePath);
                        string data = "";
                        // Binary files are sent as their raw bytes in base64. Text files are
                        // opened with FileShare.ReadWrite so a file another writer still holds
                        // open can be read, then re-encoded as ASCII, which turns any non-ASCII
                        // character into '?'.
                        if (attachmentWP.IsBinary)
                        {
                            data = Convert.ToBase64String(await File.ReadAllBytesAsync(attachmentWP.AttachmentFilePath));
                        }
                        else
                        {
                            using TextReader reader = new StreamReader(new FileStream(attachmentWP.AttachmentFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                            string fileStr = await reader.ReadToEndAsync();
                            data = Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes(fileStr));
                        }
                        attachment.Content = data;
                        msg.AddAttachment(attachment);
                    }
                }
            }

            msg.Subject = subject;
            msg.PlainTextContent = plainTextContent;
            // Each retry below reuses this same message object, so its body and attachment list
            // change in place between sends.
            var response = await client.SendEmailAsync(msg);
            if (!response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.RequestEntityTooLarge)
            {
                msg.PlainTextContent = $"{plainTextContent} {Environment.NewLine} {Environment.NewLine} Send failed. Trying to remove all zip attachemnts and send again.";
                // Drops only attachments whose file name ends in "zip", such as "cache.zip"; a
                // null attachment list is left as is.
                msg.Attachments?.RemoveAll(x => x.Filename.EndsWith("zip"));
                response = await client.SendEmailAsync(msg);
            }
            if (!response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.RequestEntityTooLarge)
            {
                msg.PlainTextContent += $"{plainTextContent} {Environment.NewLine} {Environment.NewLine} Send failed again. Trying to remove all attachemnts and send again.";
                // Clearing the whole list makes the last retry carry only the subject and body
                // text.
                msg.Attachments = null;
                response = await client.SendEmailAsync(msg);
            }
            // Only the outcome of the final attempt is logged; earlier failures that a retry
            // recovered from leave no log entry.
            if (!response.IsSuccessStatusCode)
            {
                await _logger.Error($"Failed to send logs. Response code from email server is: {response.StatusCode}", nameof(SendEmail));
            }
        }
        /// <summary>
        /// Sends a stored SendGrid template; SetTemplateData supplies the template's UserName and
        /// EmailCode fields. The response is not inspected here.
        /// </summary>
        public async Task SendVerificationEmail(string toEmailAddress, string userName, string verificationCode)
        {
            var client = new SendGridClient(_apiKey);
            var msg = new SendGridMessage()
            {
                From = new EmailAddress(_fromEmailAddress, _fromDisplayName),
            };
            EmailAddress? receiver = new EmailAddress(toEmailAddress);
            msg.AddTo(receiver);
            msg.Subject = "Sandwich Verification Email";
            msg.TemplateId = "<verification-template-id>";
            var dtdData = new Dictionary<string, string>();
            dtdData.Add("UserName", userName);
            dtdData.Add("EmailCode", verificationCode);
            msg.SetTemplateData(dtdData);
            await client.SendEmailAsync(msg);
        }
        public async Task SendWelcomeEmail(string toEmailAddress, string firstName)
        {
            var client = new SendGridClient(_apiKey);
            var msg = new SendGridMessage()
            {
                From = new EmailAddress(_fromEmailAddress, _fromDisplayName),
            };
            EmailAddress? receiver = new EmailAddress(toEmailAddress);
            msg.AddTo(receiver);
            msg.Subject = "Sandwich Verification Email";
            msg.TemplateId = "<welcome-template-id>";
            var dtdData = new Dictionary<string, string>();
            dtdData.Add("first_name", firstName);
            msg.SetTemplateData(dtdData);
            await client.SendEmailAsync(msg);
        }
        /// <summary>
        /// The Guid is sent in its default string form as authKey, beside the device name, for the
        /// template to render.
        /// </summary>
        public async Task SendComputerAuthorizationEmail(string toEmailAddress, string name, Guid authKey)
        {
            var client = new SendGridClient(_apiKey);
            var msg = new SendGridMessage()
            {
                From = new EmailAddress(_fromEmailAddress, _fromDisplayName),
            };
            EmailAddress? receiver = new EmailAddress(toEmailAddress);
            msg.AddTo(receiver);
            msg.Subject = "Sandwich Device Authorization";
            msg.TemplateId = "<device-authorization-template-id>";
            var dtdData = new Dictionary<string, string>();
            dtdData.Add("authKey", authKey.ToString());
            dtdData.Add("device_name", name);
            msg.SetTemplateData(dtdData);
            await client.SendEmailAsync(msg);
        }
        /// <summary>
        /// Builds a report to the single address in ComSettings.Data.TheGroup with an empty Bcc
        /// list. A null or blank user email is replaced by a fixed placeholder in both the subject
        /// and the body.
        /// </summary>
        public Task SendLogs(string? signedInUserEmail, string subject, string extraPlainText = "", bool attachLogs = true, string algoCacheFolder = "")
        {
            string signedInUserEmail_processed = string.IsNullOrWhiteSpace(signedInUserEmail) ? "No logged in email provided" : signedInUserEmail;
            var toEmailAddresses = new List<string>() { ComSettings.Data.TheGroup };
            var bccEmailAddresses = new List<string>();

            string subject_processed = subject + " - Sandwich User: " + signedInUserEmail_processed;

            List<swAttachment> logFiles = [];
            // The body opens with the current UTC time, formatted for example as "2024-01-31
            // 13:05:09", and the running version string, followed by extraPlainText after two
            // blank lines.
            string plainTextContent = $"Sandwich User: {signedInUserEmail_processed} sent their log file at: {MITEVEX.Engine.Time.SWDateTime.UTCNow.ToString("yyyy-MM-dd HH:mm:ss")} UTC. They are running assembly version: {_appVersionProvider.GetCurrentVersionString()}.\r\n";
            plainTextContent += $"{Environment.NewLine}{Environment.NewLine}{extraPlainText}";
            // Appends a "name: attached" or "name: not found" line to the body for each path, and
            // queues only existing files. Because File.Exists is false for a directory, the path
            // given as algoCacheFolder is attached only when it names a file.
            Action<string, bool> handleFileProcessing = (string fileFullPath, bool isBinary) =>
            {
                {
                    string fileName = Path.GetFileName(fileFullPath);
                    bool fileFound = File.Exists(fileFullPath);
                    plainTextContent += "\r\n" + fileName + ": " + (fileFound ? "attached" : "not found");
                    if (fileFound)
                    {
                        logFiles.Add(new swAttachment(fileFullPath, isBinary));
                    }
                }
            };
            if (attachLogs)
            {
                string logFilePath = FilePathService.GetLogFileName();
                handleFileProcessing(logFilePath, false);
                // Also checks the rolled-over copy, so for a log file "app.log" it looks for
                // "app.log.1".
                handleFileProcessing(logFilePath + ".1", false);
                handleFileProcessing(FilePathService.GetUnhandledGlobalExceptionFilePath(), false);
                handleFileProcessing(FilePathService.GetUnhandledThreadExceptionFilePath(), false);
            }
            if (!string.IsNullOrEmpty(algoCacheFolder))
            {
                handleFileProcessing(algoCacheFolder, true);
            }

            // Sends through the attachment-aware overload, so oversized or failing reports fall
            // back to fewer attachments.
            return SendEmail(toEmailAddresses, bccEmailAddresses, subject_processed, plainTextContent, logFiles.ToArray());
        }
        /// <summary>
        /// Pairs a file path with whether SendEmail should send its raw bytes (true) or re-encode
        /// its text as ASCII (false).
        /// </summary>
        public class swAttachment(string attachmentFilePath, bool isBinary)
        {
            public string AttachmentFilePath { get; init; } = attachmentFilePath;
            public bool IsBinary { get; init; } = isBinary;
        }
    }
}
