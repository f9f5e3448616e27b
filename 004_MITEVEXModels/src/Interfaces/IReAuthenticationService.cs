/*
 * Declares a single async call that requests re-authentication.
 */
namespace MITEVEX.Models.Interfaces;

public interface IReAuthenticationService
{
    public Task RequestReAuthentication();
}
