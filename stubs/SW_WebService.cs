// Stand-in for the maker's web service (sign-in, registration, one-time passwords, terms of
// service, device authorization, config values, billing and credits, order logging). That
// service is a sign-in and billing service and is not rebuilt here. This plain stand-in lets
// the program run: sign-in and registration succeed for the e-mail and one-time password given
// (users it registered are kept for the run), the terms are met once the signed-in user has
// acknowledged them in the run, device authorization is acknowledged,
// config values come from SW_WebService.config.json beside the program, order logging is
// accepted, and billing answers unpaid (no credits, an amount due), which only a test's own
// call to SetCreditBalance may change.
using System.Collections.Concurrent;
using System.Text.Json;
using MITEVEX.Engine.Billing;
using MITEVEX.Models.Interfaces;
using MITEVEX.WebService.Models;
using NuGet.Versioning;

namespace MITEVEX.WebService.Models
{
    public class SessionCheckinResult
    {
        public bool IsUserAccountBlocked { get; set; }
        public bool IsDevicelocked { get; set; }
        public bool IsBillingAccountBlocked { get; set; }
    }

    public class AvailableCredits
    {
        public long CurrentCreditBalance { get; set; }
        public int? OverrideBillingPolicyId { get; set; }
        public bool IsBlocked { get; set; }
    }

    public class UpdateCompletedOrdersResult
    {
        /// <summary>
        /// SWOrderCashierUniqueID -> true when recorded.
        /// </summary>
        public Dictionary<string, bool?> Results { get; set; } = new();
        public AvailableCredits CurrentCreditDetails { get; set; }
    }

    public class Statement
    {
        public decimal AmountDueUSD { get; set; }
        public bool AccountInGoodStandingAtStatementDue { get; set; }
    }

    public class UserAPICertificate
    {
        public string PublicCertificateData { get; set; }
    }
}

namespace MITEVEX.Engine.Services
{
    public class SW_WebService : IBillingWebservice
    {
        public static SW_WebService Instance { get; private set; }

        private const int _sandwichAppId = 1;
        private readonly ILogger _logger;
        private readonly ConcurrentDictionary<string, SandwichUser> _users = new(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, OTPType> _otpTypes = new(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<int, Computer> _computers = new();
        private readonly ConcurrentDictionary<string, OutstandingTransaction> _payments = new();
        private readonly ConcurrentDictionary<string, BillingNewOrder> _loggedOrders = new();
        private readonly ConcurrentDictionary<string, CompletedOrder> _completedOrders = new();
        private readonly ConcurrentDictionary<string, string> _affiliateCodes = new();
        private readonly ConcurrentDictionary<string, string> _usedInviteCodes = new(StringComparer.OrdinalIgnoreCase);
        private readonly List<AcknowledgedBillingPolicy> _acknowledgedBillingPolicies = new();
        private Dictionary<string, string> _config;
        private SandwichUser _signedInUser;
        private int _lastComputerId;
        private int _lastSessionId;
        private long _creditBalance;

        public SW_WebService(ILogger logger, IReAuthenticationService reAuthenticationService, IEngineSettingsService engineSettingsService)
        {
            _logger = logger;
            Instance = this;
        }

        /// <summary>
        /// For tests only: nothing in the program pays, so the balance stays 0 otherwise.
        /// </summary>
        public void SetCreditBalance(long credits) => _creditBalance = credits;

        public Task<string> GetConfigValue(string configName)
        {
            if (_config == null)
            {
                var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SW_WebService.config.json");
                _config = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new()
                    : new();
            }
            return Task.FromResult(_config.TryGetValue(configName, out var value) ? value : null);
        }

        #region Users and sign-in
        public Task<UserExists> UserExists(string email)
        {
            var exists = _users.ContainsKey(email ?? "");
            return Task.FromResult(new UserExists { Exists = exists, AuthenticationConfigured = exists && _otpTypes.ContainsKey(email) });
        }

        private SandwichUser AddUser(string email, string name)
        {
            return _users.GetOrAdd(email, e => new SandwichUser { Email = e, Name = name, SandwichToken = Guid.NewGuid().ToString() });
        }

        public Task<SandwichUser> CreateNewUser(string email, string name, string surname, string affiliateCode)
        {
            var user = AddUser(email, $"{name} {surname}".Trim());
            user.AffiliateCode = affiliateCode;
            return Task.FromResult(user);
        }

        /// <summary>
        /// A code is valid until a user registers with it.
        /// </summary>
        public Task<InviteCodeStatus> GetInviteCodeStatus(string inviteCode)
        {
            if (string.IsNullOrWhiteSpace(inviteCode))
                return Task.FromResult(InviteCodeStatus.Invalid);
            return Task.FromResult(_usedInviteCodes.ContainsKey(inviteCode) ? InviteCodeStatus.Used : InviteCodeStatus.Valid);
        }

        public Task<int> CreateUserWithInviteCode(string email, string name, string surname, string inviteCode)
        {
            AddUser(email, $"{name} {surname}".Trim());
            _usedInviteCodes[inviteCode] = email;
            return Task.FromResult(_users.Count);
        }

        public Task RegisterUser(int tosVersionId, string email, string name, string surname, string affiliateCode, OTPType otpType, string optKey, Device device)
        {
            var user = AddUser(email, $"{name} {surname}".Trim());
            user.AffiliateCode = affiliateCode;
            if (otpType != OTPType.None)
                _otpTypes[email] = otpType;
            return Task.CompletedTask;
        }

        private LoginResponse SignIn(SandwichUser user)
        {
            _signedInUser = user;
            return new LoginResponse
            {
                Success = true,
                Error = AuthenticationError.None,
                User = user,
                Computers = _computers.Values.Where(c => string.Equals(c.Email, user.Email, StringComparison.OrdinalIgnoreCase)).ToList(),
            };
        }

        public Task<LoginResponse> LogInUser(string email, string otp)
        {
            if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(otp))
                return Task.FromResult(new LoginResponse { Success = false, Error = string.IsNullOrWhiteSpace(email) ? AuthenticationError.Email : AuthenticationError.OTP });
            return Task.FromResult(SignIn(AddUser(email, email)));
        }

        public Task<LoginResponse> Login(string email, string otp, int appId, string version, string ip, string location, Device device)
        {
            return LogInUser(email, otp);
        }

        public Task<LoginResponse> LoginAsGuest(int appId, string version, string ip, string location, Device device)
        {
            var user = new SandwichUser { Email = $"guest-{device?.DeviceIdHash}", Name = "Guest", IsGuest = true, SandwichToken = Guid.NewGuid().ToString() };
            return Task.FromResult(SignIn(user));
        }

        public Task<int> CreateSessionId(int appId, string version, string ip, string location, int computerId)
        {
            return Task.FromResult(Interlocked.Increment(ref _lastSessionId));
        }

        public Task<SessionCheckinResult> SessionCheckin(SandwichUser user)
        {
            _computers.TryGetValue(user.SingedInDeviceId ?? 0, out var computer);
            return Task.FromResult(new SessionCheckinResult { IsDevicelocked = computer?.IsBlocked ?? false });
        }

        public Task<bool> ValidateYubikey(string token) => Task.FromResult(!string.IsNullOrWhiteSpace(token));

        private Task<bool> SetOtp(string email, OTPType otpType, string value)
        {
            if (string.IsNullOrWhiteSpace(value) || !_users.ContainsKey(email ?? ""))
                return Task.FromResult(false);
            _otpTypes[email] = otpType;
            return Task.FromResult(true);
        }

        public Task<bool> SetUserOTPYB(string email, string otp) => SetOtp(email, OTPType.YubiKey, otp);
        public Task<bool> UpdateUserOTPYB(string email, string otp) => SetOtp(email, OTPType.YubiKey, otp);
        public Task<bool> SetUserOTPGA(string email, string token, string secret) => SetOtp(email, OTPType.GoogleAuthenticator, secret);
        public Task<bool> UpdateUserOTPGA(string email, string token, string secret) => SetOtp(email, OTPType.GoogleAuthenticator, secret);
        #endregion

        #region Terms of service
        private static readonly TermsOfServiceVersion _termsOfService = new() { Id = 1, Version = 1 };

        private readonly ConcurrentDictionary<string, int> _acknowledgedTerms = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Met once the signed-in user has acknowledged the required version in this run.
        /// </summary>
        public Task<CheckTermsOfServiceResponse> HasAcceptedRelevantTermsOfService(int appId, SemanticVersion currentVersion)
        {
            var met = _signedInUser != null && _acknowledgedTerms.TryGetValue(_signedInUser.Email, out var id) && id == _termsOfService.Id;
            return Task.FromResult(new CheckTermsOfServiceResponse
            {
                IsRequiredVersionMet = met,
                RequiredVersion = _termsOfService,
                LatestSigned = met ? new AcknowledgedTermsOfService { TermsOfServiceVersion = _termsOfService } : null,
            });
        }

        public Task<TermsOfServiceVersion> GetRequiredTermsOfService(int appId, SemanticVersion currentVersion) => Task.FromResult(_termsOfService);

        public Task<bool> AcknowledgeTermsOfService(int tosVersion)
        {
            if (_signedInUser == null || tosVersion != _termsOfService.Id)
                return Task.FromResult(false);
            _acknowledgedTerms[_signedInUser.Email] = tosVersion;
            return Task.FromResult(true);
        }
        #endregion

        #region Devices
        public Task<List<HardwareProperty>> GetRequiredHardwareProperties() => Task.FromResult(new List<HardwareProperty>());

        public Task<DeviceComponents> GetDeviceComponents() => Task.FromResult(new DeviceComponents());

        public Task<Computer> AddComputer(string email, string computerName, List<HardwarePropertyValue> propertyValues)
        {
            var computer = new Computer
            {
                ComputerId = Interlocked.Increment(ref _lastComputerId),
                Name = computerName,
                Email = email,
                IsAuthorized = true,
                HardwareProperties = propertyValues ?? new(),
            };
            _computers[computer.ComputerId] = computer;
            return Task.FromResult(computer);
        }

        public Task<Computer> AddComputer(string computerName, Device currentDevice)
        {
            return AddComputer(_signedInUser?.Email, computerName, new List<HardwarePropertyValue>());
        }

        public Task UpdateComputerProperties(int computerId, IReadOnlyList<HardwarePropertyValue> propertyValues)
        {
            if (_computers.TryGetValue(computerId, out var computer))
                computer.HardwareProperties = propertyValues.ToList();
            return Task.CompletedTask;
        }

        public Task SetComputerAuthorizationKey(int computerId, Guid authorizationKey)
        {
            if (_computers.TryGetValue(computerId, out var computer))
                computer.Authorize();
            return Task.CompletedTask;
        }

        public Task<bool> IsComputerAuthorized(int computerId)
        {
            return Task.FromResult(_computers.TryGetValue(computerId, out var computer) && computer.IsAuthorized);
        }

        public Task<UserAPICertificate> GetLatestUserAPICertificateForServer(string serverName) => Task.FromResult<UserAPICertificate>(null);
        #endregion

        #region Billing
        private async Task<decimal> AmountDue()
        {
            if (_creditBalance > 0)
                return 0m;
            return decimal.TryParse(await GetConfigValue("MinimumPaymentUSD"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out var due) ? due : 0m;
        }

        public Task<AvailableCredits> GetAvailableCredits()
        {
            return Task.FromResult(new AvailableCredits { CurrentCreditBalance = _creditBalance });
        }

        public async Task<decimal?> GetMinimumAmountDue() => await AmountDue();

        public async Task<Statement> GetStatement(DateTime from, DateTime to)
        {
            var due = await AmountDue();
            return new Statement { AmountDueUSD = due, AccountInGoodStandingAtStatementDue = _creditBalance > 0 && due == 0 };
        }

        public Task<List<AcknowledgedBillingPolicy>> GetAcknowledgedBillingPolicies()
        {
            lock (_acknowledgedBillingPolicies)
                return Task.FromResult(_acknowledgedBillingPolicies.ToList());
        }

        public Task<bool> AcknowledgeCurrentBillingPolicy()
        {
            lock (_acknowledgedBillingPolicies)
                _acknowledgedBillingPolicies.Add(new AcknowledgedBillingPolicy { PolicyId = _acknowledgedBillingPolicies.Count + 1 });
            return Task.FromResult(true);
        }

        public Task LogNewOrders(List<BillingNewOrder> orders)
        {
            foreach (var order in orders)
                _loggedOrders[order.SWOrderCashierUniqueID] = order;
            return Task.CompletedTask;
        }

        public Task<UpdateCompletedOrdersResult> ProcessCompletedOrders(List<CompletedOrder> orders)
        {
            var result = new UpdateCompletedOrdersResult();
            foreach (var order in orders)
            {
                // An order that was never logged is unknown to the account.
                bool? recorded = _loggedOrders.ContainsKey(order.SWOrderCashierUniqueID) ? true : null;
                if (recorded == true)
                    _completedOrders[order.SWOrderCashierUniqueID] = order;
                result.Results[order.SWOrderCashierUniqueID] = recorded;
            }
            return Task.FromResult(result);
        }

        public Task<BillingAccount> GetBillingAccount()
        {
            var email = _signedInUser?.Email;
            return Task.FromResult(new BillingAccount
            {
                BillingAccountName = _signedInUser?.Name,
                AccountUserEmails = new AccountUserEmails { LoggedInUserEmail = email, PrimaryUserEmail = email },
            });
        }

        public Task<List<BillingDeposit>> GetRecentDeposits() => Task.FromResult(new List<BillingDeposit>());

        public Task<List<BillingDeposit>> GetPaymentHistory() => Task.FromResult(new List<BillingDeposit>());

        private List<CreditsUsedByExchange> CreditsUsed() => _completedOrders.Values
            .GroupBy(o => (o.DateCompleted.Date, o.ExchangeName))
            .Select(g => new CreditsUsedByExchange { AsAtDate = g.Key.Date, Exchange = g.Key.ExchangeName, CreditsUsed = g.Sum(o => o.Credits ?? 0) })
            .OrderBy(c => c.AsAtDate).ToList();

        public Task<List<CreditsUsedByExchange>> GetCreditsUsedByExchange() => Task.FromResult(CreditsUsed());

        public Task<List<RunningDailyTallyItem>> GetRunningTally()
        {
            decimal total = 0;
            var tally = CreditsUsed().GroupBy(c => c.AsAtDate)
                .Select(g => new RunningDailyTallyItem { AsAtDate = g.Key, RunningTotal = total += g.Sum(c => c.CreditsUsed), UpdatedAt = DateTime.UtcNow })
                .ToList();
            return Task.FromResult(tally);
        }

        public async Task<RunningDailyTallyItem> GetLatestRunningTotalItem() => (await GetRunningTally()).LastOrDefault();

        public Task<List<CreditsUsedByUser>> GetDailyCreditsUsedByUser()
        {
            return Task.FromResult(CreditsUsed().GroupBy(c => c.AsAtDate)
                .Select(g => new CreditsUsedByUser { AsAtDate = g.Key, Email = _signedInUser?.Email, CreditsUsed = g.Sum(c => c.CreditsUsed) })
                .ToList());
        }

        public Task<List<OutstandingTransaction>> GetAllIncompletePayments() => Task.FromResult(_payments.Values.ToList());

        public Task<UserAffiliates> GetUserAffiliates()
        {
            return Task.FromResult(new UserAffiliates { ReferredBy = _signedInUser?.AffiliateCode });
        }

        public Task<PaymentStatusResult> GetPaymentStatus(string alfaCoinsTransactionId)
        {
            var status = _payments.TryGetValue(alfaCoinsTransactionId ?? "", out var payment) ? payment.PaymentStatus : PaymentStatus.Unknown;
            return Task.FromResult(new PaymentStatusResult { PaymentStatus = status, Status = status.ToString() });
        }

        public Task<PaymentRequestResult> CreatePaymentRequest(string currency, decimal amountUSD)
        {
            var id = Guid.NewGuid().ToString("N");
            _payments[id] = new OutstandingTransaction { AlfaCoinsTransactionId = id, PaymentStatus = PaymentStatus.WaitingForPayment };
            return Task.FromResult(new PaymentRequestResult { Id = id });
        }

        public Task<bool> UpdateUserAffiliate(string newCode)
        {
            if (string.IsNullOrWhiteSpace(newCode) || _signedInUser == null)
                return Task.FromResult(false);
            _affiliateCodes[newCode] = _signedInUser.Email;
            return Task.FromResult(true);
        }

        /// <summary>
        /// True when the code has been used.
        /// </summary>
        public Task<bool> CheckAffiliateCodeStatus(string affiliateCode)
        {
            return Task.FromResult(_affiliateCodes.ContainsKey(affiliateCode ?? "") || _users.Values.Any(u => u.AffiliateCode == affiliateCode));
        }
        #endregion
    }
}
