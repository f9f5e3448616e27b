/*
 * Plain property bag that describes a key file: its name, full path and size, how many API keys it
 * holds, its password and PC lock flags, and its UTC timestamps.
 */
using MITEVEX.Models;

namespace MITEVEX.Models.DTO.Private;

public class KeyFileProperties
{
    public string       KeyFileName             { get; set; }
    public long         KeyFileSizeBytes        { get; set; }
    public int          ApiKeyCount             { get; set; }
    public string       KeyFileFullPath         { get; set; }
    public bool         IsPasswordProtected     { get; set; }
    public bool         IsPCLocked              { get; set; }
    public DateTime     LastModifiedUtc         { get; set; }
    public DateTime     CreatedUtc              { get; set; }
}
