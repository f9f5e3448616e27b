/*
 * Handles account and device operations for the engine: login, guest login, sessions, computer
 * registration and authorisation, terms of service, billing policy acknowledgement, user
 * registration and OTP setup. Most calls pass straight to SW_WebService, while the login and
 * session calls first attach the app version and the caller's IP and location. Email verification
 * is kept in memory: SendVerificationEmail stores a fresh code and expiry in fields, and
 * ValidateVerificationEmail checks against them. This means both calls must go to the same
 * instance, and only the latest code is accepted.
 */
using MITEVEX.Models;
using NuGet.Versioning;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using System.Security.Cryptography;

namespace MITEVEX.Engine.Services;
#pragma warning disable CS1998

public class UserService : IUserService
{
    private IAppVersionProvider _appVersionProvider;
    private Emails.EmailService _emailService;
    private readonly SW_WebService _webService;
    /// <summary>
    /// The code starts at 0 and the timeout at the default DateTime, which is in the past.
    /// Validation therefore fails until a code has been sent.
    /// </summary>
    private int _verificationCode = 0;
    private DateTime _verificationCodeTimeOut;
    public UserService(IAppVersionProvider appUpdater, Emails.EmailService emailService, SW_WebService webService)
    {
        _appVersionProvider = appUpdater;
        _emailService = emailService;
        _webService = webService;
    }
    /// <summary>
    /// The version falls back to "not installed" when none is known. If the IP lookup is
    /// unsuccessful, ip and location are sent as null instead of failing the login; otherwise
    /// location is the city and country joined by a comma and a space.
    /// </summary>
    public async Task<LoginResponse> Login(string email, string otp, Device device)
    {
        string version = _appVersionProvider.GetCurrentVersion()?.ToString() ?? "not installed";
        var ipInfo = await MITEVEX.Engine.PC.HardwareUtils.GetIpInfo();
        String? ip = null;
        String? location = null;
        if (ipInfo.Successful)
        {
            ip = ipInfo.Ip;
            location = ipInfo.City + ", " + ipInfo.Country;
        }
        var loginResponse = await _webService.Login(email, otp, _appVersionProvider.ApplicationId, version, ip, location, device);
        return loginResponse;
    }

    /// <summary>
    /// Gathers the same version, IP and location as Login and returns the session id that the web
    /// service issues for the given computer.
    /// </summary>
    public async Task<int> CreateSession(int computerId)
    {
        string version = _appVersionProvider.GetCurrentVersion()?.ToString() ?? "not installed";
        var ipInfo = await MITEVEX.Engine.PC.HardwareUtils.GetIpInfo();
        String? ip = null;
        String? location = null;
        if (ipInfo.Successful)
        {
            ip = ipInfo.Ip;
            location = ipInfo.City + ", " + ipInfo.Country;
        }
        return await _webService.CreateSessionId(_appVersionProvider.ApplicationId,version, ip,location,computerId);
    }

    public async Task<LoginResponse> LoginAsGuest(Device device)
    {
        string version = _appVersionProvider.GetCurrentVersion()?.ToString() ?? "not installed";
        var ipInfo = await MITEVEX.Engine.PC.HardwareUtils.GetIpInfo();
        String? ip = null;
        String? location = null;
        if (ipInfo.Successful)
        {
            ip = ipInfo.Ip;
            location = ipInfo.City + ", " + ipInfo.Country;
        }
        var loginResponse = await _webService.LoginAsGuest(_appVersionProvider.ApplicationId, version, ip, location, device);
        return loginResponse;
    }

    /// <summary>
    /// Starts with a fixed CC recipient and replaces it with the comma-separated list from the
    /// EmailAddressesForErrors config value. Any failure while fetching that value keeps the
    /// default. Split does not trim, so "a, b" yields " b" with a leading space.
    /// </summary>
    public async Task SendGuestLoginFailedEmail(string deviceId, string issue, int score)
    {
        List<string> ccList = new List<string> { "alerts@company.example" };
        try
        {
            string ccAddresses = await _webService.GetConfigValue("EmailAddressesForErrors");
            ccList = ccAddresses.Split(",").ToList();
        }
        catch
        {
            //error isn't important :)
        }
        string message = $"Failed to sign guest in. DeviceId: {deviceId}. Suspects: {issue}. Risk score: {score}";
        await _emailService.SendEmail(ccList, new List<string>(), "Guest Login Failed", message);
    }

    public Task<Computer?> AddComputer(string email, string computerName, Device currentDevice)
    {
        return _webService.AddComputer(computerName, currentDevice);
    }

    public Task<List<HardwareProperty>> GetRequiredHardwareProperties()
    {
        return _webService.GetRequiredHardwareProperties();
    }

    /// <summary>
    /// Generates a new Guid on every call, emails it, and then sends the same key to the web
    /// service for the computer.
    /// </summary>
    public async Task SendAuthorisationEmailAndSetAuthorisationKey(string email, string computerName, int computerId)
    {
        Guid authorizationKey = Guid.NewGuid();
        await _emailService.SendComputerAuthorizationEmail(email, computerName, authorizationKey);
        await _webService.SetComputerAuthorizationKey(computerId, authorizationKey);
    }

    public Task<bool> IsPCAuthorised(int computerId)
    {
        return _webService.IsComputerAuthorized(computerId);
    }

    public Task<DeviceComponents?> GetDeviceComponents()
    {
        return _webService.GetDeviceComponents();
    }

    public Task<bool> AcknowledgeTermsOfService(int tosVersion)
    {
        return _webService.AcknowledgeTermsOfService(tosVersion);
    }

    /// <summary>
    /// Returns null when the app version is unknown, without contacting the web service.
    /// </summary>
    public async Task<CheckTermsOfServiceResponse> UserHasAcknowledgedRequiredTermsOfService(int appId)
    {
        SemanticVersion? currentVersion = _appVersionProvider.GetCurrentVersion();
        if (currentVersion == null)
        {
            return null;
        }
        return await _webService.HasAcceptedRelevantTermsOfService(appId, currentVersion);
    }

    public Task<TermsOfServiceVersion?> GetRequiredTermsOfService(int appId, SemanticVersion currentVersion)
    {
        return _webService.GetRequiredTermsOfService(appId,currentVersion);
    }

    /// <summary>
    /// Registration is confirmed by looking the user up afterwards. An exception is thrown if the
    /// user is missing or has no authentication configured, even when RegisterUser itself returned
    /// normally.
    /// </summary>
    public async Task RegisterUser(int tosVersionId, string email, string name, string surname, string affiliateCode, OTPType otpType, string optKey, Device device)
    {
        await _webService.RegisterUser(tosVersionId, email, name, surname, affiliateCode, otpType, optKey, device);
        var exists = await _webService.UserExists(email);
        if (!exists.Exists)
            throw new Exception("Registration failed - user does not exist");
        if (!exists.AuthenticationConfigured)
            throw new Exception("Registration failed - otp not configured");
    }
    /// <summary>
    /// Overwrites any earlier code, so only the most recently sent code validates.
    /// </summary>
    public Task SendVerificationEmail(string email, string userName)
    {
        GenerateNewVerificationCode();
        return _emailService.SendVerificationEmail(email, userName, _verificationCode.ToString());
    }

    public Task<UserExists> UserExists(string email)
    {
        return _webService.UserExists(email);
    }

    /// <summary>
    /// A code is valid only when it matches and the local time is not past the five-minute expiry.
    /// For example, a code sent at 10:00 validates up to 10:05.
    /// </summary>
    public Task<bool> ValidateVerificationEmail(int code)
    {
        bool valid = true;
        if (DateTime.Now > _verificationCodeTimeOut)
            valid = false;
        return Task.FromResult(code == _verificationCode && valid);
    }

    public Task<bool> ValidateYubikeyOTP(string token)
    {
        return _webService.ValidateYubikey(token);
    }

    /// <summary>
    /// GetInt32 excludes its upper bound, so codes are four-digit numbers from 1111 to 9998.
    /// </summary>
    private void GenerateNewVerificationCode()
    {
        DateTime rightNow = DateTime.Now;
        _verificationCode = RandomNumberGenerator.GetInt32(1111, 9999);
        _verificationCodeTimeOut = rightNow.AddMinutes(5);
        return;
    }

    public Task<bool> CheckAffiliateCodeStatus(string affiliateCode)
    {
        return _webService.CheckAffiliateCodeStatus(affiliateCode);
    }

    public Task<bool> UpdateUserOTPYB(string email, string otp)
    {
        return _webService.UpdateUserOTPYB(email, otp);
    }

    public Task<bool> UpdateUserOTPGA(string email, string token, string secret)
    {
        return _webService.UpdateUserOTPGA(email, token, secret);
    }

    public Task<bool> SetUserOTPGA(string email, string token, string secret)
    {
        return _webService.SetUserOTPGA(email, token, secret);
    }

    public Task<bool> SetUserOTPYB(string email, string otp)
    {
        return _webService.SetUserOTPYB(email, otp);
    }

    public event EventHandler? AcknowledgedBillingPoliciesChanged;
    public Task<List<AcknowledgedBillingPolicy>> GetAcknowledgedBillingPolicies()
    {
        return _webService.GetAcknowledgedBillingPolicies();
    }

    /// <summary>
    /// The event fires after the web call completes, whether it returned true or false. It does not
    /// fire if the call throws.
    /// </summary>
    public async Task<bool> AcknowledgeCurrentBillingPolicy()
    {
        var result =  await _webService.AcknowledgeCurrentBillingPolicy();
        AcknowledgedBillingPoliciesChanged?.Invoke(this, new EventArgs());
        return result;
    }
}
