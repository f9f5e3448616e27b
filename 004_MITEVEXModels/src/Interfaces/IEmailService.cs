/*
 * Sends plain-text email with To and BCC lists, and sends logs with an optional extra note,
 * attachment flag and algo cache folder.
 */
namespace MITEVEX.Models.Interfaces;

public interface IEmailService
{
    Task SendEmail(List<string> toEmailAddresses, List<string> bccEmailAddresses, string subject, string plainTextContent);
    Task SendLogs(string signedInUserEmail, string subject, string extraPlainText = "", bool attachLogs = true, string algoCacheFolder = "");
}
