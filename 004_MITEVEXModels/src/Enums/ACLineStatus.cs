/*
 * AC power line status stored as a byte: 0 offline, 1 online, 255 unknown.
 */
namespace MITEVEX.Models.Enums;

public enum ACLineStatus : byte
{
    Offline = 0,
    Online = 1,
    Unknown = 255
}
