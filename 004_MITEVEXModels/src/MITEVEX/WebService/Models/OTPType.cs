/*
 * Second-factor method for login, with None (0) as the default.
 */
namespace MITEVEX.WebService.Models;

public enum OTPType
{
    None,
    GoogleAuthenticator,
    YubiKey
}
