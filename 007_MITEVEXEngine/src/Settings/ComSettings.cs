/*
 * Holds a process-wide set of string settings that are loaded once from an embedded resource whose
 * text is stored shifted character by character. The static Data getter lazily calls GetData,
 * which reads the resource bytes as big-endian UTF-16, undoes a shift of 42 with Caesar and
 * deserializes the result. Content performs the same steps in reverse, so its output can be stored
 * as that resource.
 */
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json.Serialization;
using MITEVEX.Core.Utilities;

namespace MITEVEX.Engine.Settings;

public sealed class ComSettings
{
    private static ComSettings _data;

    #region JsonSerialize

    [JsonPropertyName("SendGrid_Key")]
    public string SendGrid_Key { internal get; set; }
    [JsonPropertyName("SendGrid_Email")]
    public string SendGrid_Email { internal get; set; }
    [JsonPropertyName("SendGrid_Name")]
    public string SendGrid_Name { internal get; set; }

    [JsonPropertyName("IpInfoToken")]
    public string IpInfoToken { internal get; set; }
    [JsonPropertyName("TheGroup")]
    public string TheGroup { get; set; }
    [JsonPropertyName("TheMan")]
    public string TheMan { get; set; }
    [JsonPropertyName("TheLegend")]
    public string TheLegend { get; set; }

    [JsonPropertyName("VKS")]
    public string VKS { internal get; set; }

    [JsonPropertyName("FAT")]
    public string FAT { internal get; set; }

    [JsonPropertyName("CoinGeckoId")]
    public string CoinGeckoId { internal get; set; }

    [JsonPropertyName("Key")]
    public string Key { internal get; set; }

    [JsonPropertyName("Blockonomics_Key")]
    public string Blockonomics_Key { internal get; set; }

    #endregion JsonSerialize

    [JsonPropertyName("Data")]
    public static ComSettings Data { get { if (_data == null) { _data = GetData(); } return _data; } }

    private static ComSettings GetData([CallerMemberName] string name = "")
    {
        var data = Properties.Resources.ResourceManager.GetObject(name);
        var result = new ComSettings();
        var dataBytes = data as Byte[];
        // A missing or non-byte resource, or text that fails to deserialize, leaves the default
        // instance with every property null.
        if (dataBytes != null)
        {
            try
            {
                result = SWSerializer.Deserialize<ComSettings>(Caesar(Encoding.BigEndianUnicode.GetString(dataBytes), -42));
            }
            catch (Exception)
            {}
        }
        return result;
    }
    private static string Caesar(string source, short shift)
    {
        int maxChar = Convert.ToInt32(char.MaxValue);
        int minChar = Convert.ToInt32(char.MinValue);

        var buffer = source.ToCharArray();

        for (int i = 0; i < buffer.Length; i++)
        {
            int tmp = Convert.ToInt32(buffer[i]) + shift;
            // Results outside the char range wrap by the full range. Shifting 'A' (65) by 42 gives
            // 107 ('k'), and -42 brings it back. Shifting 10 by -42 gives -32, which becomes
            // 65503.
            if (tmp > maxChar)
            {
                tmp -= maxChar;
            }
            else if (tmp < minChar)
            {
                tmp += maxChar;
            }
            buffer[i] = Convert.ToChar(tmp);
        }

        return new string(buffer);
    }
    public byte[] Content()
    {
        var serialized = SWSerializer.Serialize(this);
        serialized = Caesar(serialized, 42);
        return Encoding.BigEndianUnicode.GetBytes(serialized);
    }
}
