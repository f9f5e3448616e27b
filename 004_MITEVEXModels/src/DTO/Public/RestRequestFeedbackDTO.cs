/*
 * Describes the outcome of one REST request, keyed by a numeric id; the constructor sets the id,
 * message and requestor id, and callers fill in times, status and error afterwards.
 */
using System.Net;
using MITEVEX.Models.Logging;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.DTO.Public;
public record RestRequestFeedbackDTO
{
    public long Id
    {
        get;
        set;
    }

    public ExchangeName Exchange
    {
        get;
        set;
    }

    public DateTime? StartTime
    {
        get;
        set;
    }

    public DateTime? EndTime
    {
        get;
        set;
    }

    public string Message
    {
        get;
        set;
    }

    public string HttpRequestorId
    {
        get;
        set;
    } = "";

    public HttpStatusCode StatusCode
    {
        get;
        set;
    }

    public ExchangeError ExchangeError
    {
        get;
        set;
    }

    /// <summary>
    /// Both times start as null, while Exchange, StatusCode and ExchangeError keep their default
    /// values until assigned.
    /// </summary>
    public RestRequestFeedbackDTO(long id, string message, string httpRequestorId = "")
    {
        this.Id = id;
        this.StartTime = null;
        this.EndTime = null;
        this.Message = message;
        this.HttpRequestorId = httpRequestorId;
    }

    /// <summary>
    /// Only the id, times and message are printed.
    /// </summary>
    public override string ToString() => $"Id: {this.Id}, ST: {this.StartTime}, ET: {this.EndTime}, Msg: {this.Message}";
}
