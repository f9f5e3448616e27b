/*
 * Login failure categories; None is 0, so a default value reads as None.
 */
namespace MITEVEX.WebService.Models;

public enum AuthenticationError
{
    None,
    Email,
    OTP,
    Blocked,
    Internal,
}
