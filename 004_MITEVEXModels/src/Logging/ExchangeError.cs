/*
 * Carries the details of a failed exchange request and renders them as a multi-line, tab-indented
 * text block. ToString writes only the fields that are set, except HttpMethod and
 * PerformAuthentication, which are always written. Severity defaults to High and WriteToAppLogs
 * defaults to true unless the caller overrides them.
 */
using MITEVEX.Core.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.EngineModels;
using MITEVEX.WebService.Models;
using System.Net;
using System.Text;

namespace MITEVEX.Models.Logging
{
    public class ExchangeError
    {
        public ApiKeyDTO? ApiKey { get; set; }
        public Exception? Exception { get; set; }
        public HttpStatusCode HttpStatusCode { get; set; }
        public string? CallingMethodName { get; set; }
        public string? ExchangeErrorCode { get; set; }
        public string? ExchangeErrorMessage { get; set; }
        public string? ExchangeErrorJson { get; set; }
        public string? ExchangeErrorResponseString { get; set; }
        public string? Base_URL { get; set; }
        public string? EndPoint { get; set; }
        public MITEVEX.Models.EngineModels.HttpMethod HttpMethod { get; set; }
        public bool PerformAuthentication { get; set; }
        public StringObjectPairCollection? Parameters { get; set; }
        public StringObjectPairCollection? Headers { get; set; }
        public WebHeaderCollection? WebHeaderCollection { get; set; }
        public ErrorSeverity Severity { get; set; } = ErrorSeverity.High;
        public bool WriteToAppLogs { get; set; } = true;

        public override string ToString()
        {
            StringBuilder stringBuilder = new();
            stringBuilder.AppendLine($"Encountered Exchange Error:");
            if (ApiKey is not null) stringBuilder.AppendLine($"\tExchangeName: {ApiKey.ExchangeName}");
            if (ApiKey is not null) stringBuilder.AppendLine($"\tSite: {ApiKey.Site}");
            // Zero is not a defined status code, so it is treated as "no status recorded" and the
            // line is skipped.
            if (HttpStatusCode != 0) stringBuilder.AppendLine($"\tHttpStatusCode: {HttpStatusCode}");
            if (!string.IsNullOrEmpty(CallingMethodName)) stringBuilder.AppendLine($"\tCallingMethodName: {CallingMethodName}");
            if (!string.IsNullOrEmpty(ExchangeErrorCode)) stringBuilder.AppendLine($"\tExchangeErrorCode: {ExchangeErrorCode}");
            if (!string.IsNullOrEmpty(ExchangeErrorMessage)) stringBuilder.AppendLine($"\tExchangeErrorMessage: {ExchangeErrorMessage}");
            // The body is handled in three ways. An HTML page starting with the doctype and longer
            // than 100 characters is cut to its first 100 characters; for example, a 250-character
            // page prints 100 characters plus the trimmed marker. A shorter HTML page prints
            // whole. Any non-HTML body prints unless the status is GatewayTimeout, in which case
            // it is dropped entirely.
            if (!string.IsNullOrEmpty(ExchangeErrorJson))
            {
                if (ExchangeErrorJson.StartsWith("<!DOCTYPE html>") && ExchangeErrorJson.Length > 100)
                {
                    stringBuilder.AppendLine($"\tExchangeErrorJson: {ExchangeErrorJson[..100]} ... trimmed rest of the html...");
                }
                else if (ExchangeErrorJson.StartsWith("<!DOCTYPE html>"))
                {
                    stringBuilder.AppendLine($"\tExchangeErrorJson: {ExchangeErrorJson}");
                }
                else if (HttpStatusCode is not HttpStatusCode.GatewayTimeout)
                {
                    stringBuilder.AppendLine($"\tExchangeErrorJson: {ExchangeErrorJson}");
                }
            }

            if (!string.IsNullOrEmpty(ExchangeErrorResponseString)) stringBuilder.AppendLine($"\tExchangeErrorResponseStream: {ExchangeErrorResponseString}");
            if (!string.IsNullOrEmpty(Base_URL)) stringBuilder.AppendLine($"\tBase_URL: {Base_URL}");
            if (!string.IsNullOrEmpty(EndPoint)) stringBuilder.AppendLine($"\tEndPoint: {EndPoint}");
            stringBuilder.AppendLine($"\tHttpMethod: {HttpMethod}");
            stringBuilder.AppendLine($"\tPerformAuthentication: {PerformAuthentication}");
            // Collections are serialised with SWSerializer only when they hold at least one entry,
            // and the serialised text follows the label directly with no separator.
            if (Parameters is not null && Parameters.Count > 0) stringBuilder.AppendLine($"\tParameters{SWSerializer.Serialize(Parameters)}");
            if (Headers is not null && Headers.Count > 0) stringBuilder.AppendLine($"\tHeaders{SWSerializer.Serialize(Headers)}");
            if (WebHeaderCollection is not null && WebHeaderCollection.Count > 0) stringBuilder.AppendLine($"\tWebHeaderCollection{SWSerializer.Serialize(WebHeaderCollection)}");
            // The exception goes last because Exception.ToString includes the message, the inner
            // exceptions and the stack trace.
            if (Exception is not null) stringBuilder.AppendLine($"\tException.ToString(): {Exception}");
            return stringBuilder.ToString();
        }
    }
}
