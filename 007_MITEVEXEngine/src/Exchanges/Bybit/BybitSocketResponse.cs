/*
 * A single shape for incoming Bybit websocket messages, covering topic pushes (topic, type, ts,
 * cs, data) as well as operation replies (success, ret_msg, req_id, op, conn_id).
 */
using MITEVEX.Core.Utilities;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.Bybit;

public class BybitSocketResponse
{
    [JsonPropertyName("id")]
    public string Id {get; set;}
    [JsonPropertyName("creationTime")]
    public long? CreationTime {get; set;}
    [JsonPropertyName("type")]
    public string Type {get; set;}
    /// <summary>
    /// Non-nullable, so a message without ts reads as 0, unlike the nullable creationTime.
    /// </summary>
    [JsonPropertyName("ts")]
    public long Timestamp {get; set;}
    [JsonPropertyName("cs")]
    public long CrossSequence {get; set;}
    [JsonPropertyName("topic")]
    public string Topic {get; set;}
    /// <summary>
    /// Typed as object so the payload can be interpreted per topic after the envelope has been
    /// read.
    /// </summary>
    [JsonPropertyName("data")]
    public object Data {get; set;}
    
    /// <summary>
    /// Absent on data pushes, in which case it reads as false.
    /// </summary>
    [JsonPropertyName("success")]
    public bool Success {get; set;}
    [JsonPropertyName("ret_msg")]
    public string RetMsg {get; set;}
    [JsonPropertyName("req_id")]
    public string ReqId {get; set;}
    [JsonPropertyName("op")]
    public string Op {get;set;}
    [JsonPropertyName("conn_id")]
    public string ConnId {get;set;}
}
