/*
 * Maps an error body, whose error object holds a name and a message, into UPbitErrorMessage and
 * UPbitErrorDetail.
 */
using System.Text.Json.Serialization;

namespace MITEVEX.Engine.Exchanges.UPbit;

public class UPbitErrorMessage
{
    [JsonPropertyName("error")]
    public UPbitErrorDetail ErrorDetail { get; set; }
}

public class UPbitErrorDetail
{
    // 에러 코드
    [JsonPropertyName("name")]
    public string Name { get; set; }

    // 에러 메시지
    [JsonPropertyName("message")]
    public string Message { get; set; }
}
