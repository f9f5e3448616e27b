/*
 * Result of checking an invite code; Invalid is 0 and the default.
 */
namespace MITEVEX.WebService.Models;

public enum InviteCodeStatus
{
    Invalid,
    Used,
    Valid,
}
