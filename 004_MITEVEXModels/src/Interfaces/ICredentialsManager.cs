using MITEVEX.WebService.Models;
using System.Numerics;
namespace MITEVEX.Models.Interfaces;
public interface ICredentialsManager : ICredentials, IBillingCredentials // ICredentials need to be available and accessible to other code.
{
    /// <summary>
    /// Among these credential interfaces, only this one lets code set the signed-in user.
    /// </summary>
    void SetSignedInUser(SandwichUser user); 
}
