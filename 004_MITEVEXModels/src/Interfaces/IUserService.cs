/*
 * Declares the user account calls. They cover login with an email plus OTP or as a guest, and
 * session creation for a computer id. They also cover computer registration and authorisation, and
 * user registration with email verification and affiliate-code checks. The remaining calls set or
 * update either of two OTP kinds and acknowledge terms of service and billing policies.
 */
using NuGet.Versioning;
using MITEVEX.WebService.Models;

namespace MITEVEX.Models.Interfaces;

public interface IUserService
{
    /// <summary>
    /// Login takes an email, an OTP and the Device in use; LoginAsGuest takes only the Device.
    /// </summary>
    Task<LoginResponse> Login(string email, string otp, Device device);

    Task<int> CreateSession(int computerId);

    Task<LoginResponse> LoginAsGuest(Device device);

    Task SendGuestLoginFailedEmail(string deviceId, string issue, int score);

    /// <summary>
    /// The Computer result is nullable, so callers must handle a null return.
    /// </summary>
    Task<Computer?> AddComputer(string userEmail, string computerName, Device currentDevice);

    Task<List<HardwareProperty>> GetRequiredHardwareProperties();

    Task SendAuthorisationEmailAndSetAuthorisationKey(string email, string computerName, int computerId);

    Task<bool> IsPCAuthorised(int computerId);

    Task<DeviceComponents> GetDeviceComponents();

    Task RegisterUser(int tosVersionId, string email, string name, string surname, string affiliateCode, OTPType otpType, string optKey, Device device);

    Task<UserExists> UserExists(string email);

    Task<bool> ValidateYubikeyOTP(string token);

    Task SendVerificationEmail(string email, string userName);

    Task<bool> ValidateVerificationEmail(int code);

    Task<bool> CheckAffiliateCodeStatus(string affiliateCode);

    /// <summary>
    /// The two OTP kinds differ in input: the GA calls take a token and a secret, while the YB
    /// calls take a single otp string.
    /// </summary>
    Task<bool> SetUserOTPGA(string email, string token, string secret);

    Task<bool> SetUserOTPYB(string email, string otp);

    Task<bool> UpdateUserOTPYB(string email, string otp);

    Task<bool> UpdateUserOTPGA(string email, string token, string secret);

    /// <summary>
    /// Check if the user has acknowledged all the required Terms of Service
    /// </summary>
    public Task<CheckTermsOfServiceResponse?> UserHasAcknowledgedRequiredTermsOfService(int appId);

    /// <summary>
    /// Acknowledge the active SubWay terms of serivce
    /// </summary>
    Task<bool> AcknowledgeTermsOfService(int tosVersionId);

    /// <summary>
    /// Takes a NuGet.Versioning SemanticVersion together with the app id, and the result is
    /// nullable.
    /// </summary>
    Task<TermsOfServiceVersion?> GetRequiredTermsOfService(int appId, SemanticVersion currentVersion);

    /// <summary>
    /// Event is invoked whenever the users AcknowledgedBillingPolicyVersionOnLogin changes
    /// </summary>
    public event EventHandler AcknowledgedBillingPoliciesChanged;

    /// <summary>
    /// Acknowledges the active SW billing policy
    /// </summary>
    public Task<bool> AcknowledgeCurrentBillingPolicy();

    public Task<List<AcknowledgedBillingPolicy>> GetAcknowledgedBillingPolicies();
}
