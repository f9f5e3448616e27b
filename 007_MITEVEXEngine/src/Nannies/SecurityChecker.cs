/*
 * Gathers security facts about the local Windows machine: pending security and critical OS updates
 * through the Windows Update COM session, whether a firewall is on through WMI security-center
 * namespaces and the firewall COM manager, failed-logon entries in the Security event log, and the
 * current user's password settings from the local account store. Each check catches its own errors
 * and returns a fixed fallback value instead of throwing. Only the update check uses instance
 * state, the online monitor. The other checks are static, and the firewall check keeps a static
 * failure counter that persists across calls.
 */
using MITEVEX.Models;
using MITEVEX.Utilities;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace MITEVEX.Engine.Nannies
{
    public class SecurityChecker(OnlineMonitor onlineMonitor)
    {
        /// <summary>
        /// Only its OnlineAtLastCheck flag is read, so the update search depends on the last
        /// recorded connectivity; this class never checks connectivity itself.
        /// </summary>
        private readonly OnlineMonitor _onlineMonitor = onlineMonitor;

        /// <summary>
        /// Maps readable update category names to the category IDs that the Windows Update search
        /// query takes; only the SecurityUpdates and CriticalUpdates entries are read here.
        /// </summary>
        private static readonly Dictionary<string, string> _categoryIDs = new()
        {
            { "Application", "5C9376AB-8CE6-464A-B136-22113DD69801" },
            { "Connectors", "434DE588-ED14-48F5-8EED-A15E09A991F6"},
            { "CriticalUpdates", "E6CF1350-C01B-414D-A61F-263D14D133B4"},
            { "DefinitionUpdates", "E0789628-CE08-4437-BE74-2495B842F43B"},
            { "DeveloperKits", "E140075D-8433-45C3-AD87-E72345B36078"},
            { "Drivers", "EBFC1FC5-71A4-4F7B-9ACA-3B9A503104A0"},
            { "FeaturePacks", "B54E7D24-7ADD-428F-8B75-90A396FA584F"},
            { "Guidance", "9511D615-35B2-47BB-927F-F73D8E9260BB"},
            { "SecurityUpdates", "0FA1201D-4330-4FA8-8AE9-B877473B6441"},
            { "ServicePacks", "68C5B0A3-D1A6-4553-AE49-01D3A7827828"},
            { "Tools", "B4832BD8-E735-4761-8DAF-37F882276DAB"},
            { "UpdateRollups", "28BC880E-0592-4CBF-8F95-C79B17911D5F"},
            { "Updates", "CD5FFD1E-E932-4E3A-BF74-18BF0B1BBD83"},
            { "Upgrades", "3689BDC8-B205-4AF4-8D4A-A63924C5E9D5"},
        };

        /// <summary>
        /// Returns null when the monitor last saw the machine offline and an empty list when the
        /// search itself fails. Otherwise it returns, as raw COM objects, the updates from the
        /// chosen categories whose IsInstalled is false.
        /// </summary>
        public async Task<List<object>> PendingOSUpdates()
        {
            try
            {
                if (_onlineMonitor.OnlineAtLastCheck)
                {
                    List<string> categoryIDsToLookFor = new()
                    {
                        _categoryIDs["SecurityUpdates"],
                        _categoryIDs["CriticalUpdates"]
                    };

                    var sb = new System.Text.StringBuilder();
                    // Joins one clause per category with OR. For IDs A and B the query becomes
                    // "CategoryIDs contains 'A' OR CategoryIDs contains 'B'", and the index check
                    // keeps the last clause, or a single one, from getting a dangling OR.
                    for (int i = 0; i < categoryIDsToLookFor.Count; i++)
                    {
                        sb.Append($"CategoryIDs contains '{categoryIDsToLookFor[i]}'");
                        if (i < categoryIDsToLookFor.Count - 1)
                        {
                            sb.Append(" OR ");
                        }
                    }

                    string finalQuery = sb.ToString();

                    // If the ProgID is not registered, GetTypeFromProgID returns null and
                    // CreateInstance throws. That lands in the outer catch and yields an empty
                    // list.
                    dynamic? updateSession = Activator.CreateInstance(Type.GetTypeFromProgID("Microsoft.Update.Session"));
                    dynamic updateSearcher = updateSession.CreateUpdateSearcher();
                    // The query does not filter on installation state, so installed updates come
                    // back too and are dropped in the loop below.
                    dynamic searchResult = updateSearcher.Search(finalQuery);

                    int count = 0;
                    List<dynamic> updates = new();
                    foreach (var update in searchResult.Updates)
                    {
                        // Errors are handled per update, so one unreadable entry is logged and
                        // skipped without losing the rest; the specific COM error code is logged
                        // only at debug level.
                        try
                        {
                            if (!update.IsInstalled)
                            {
                                updates.Add(update);
                                count++;
                            }
                        }
                        catch (COMException ex) when (ex.ErrorCode == unchecked((int)0x8002802B))
                        {
                            await GlobalServices.Logger.LogDebugMessageOnce(ex.Message);
                        }
                        catch (Exception ex)
                        {
                            await GlobalServices.Logger.LogErrorMessageOnce(ex.Message, nameof(PendingOSUpdates));
                        }
                    }
                    return updates;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Logging is guarded as well, so a failing logger still yields an empty list
                // instead of an exception.
                try
                {
                    await GlobalServices.Logger.LogErrorMessageOnce(ex.Message, nameof(PendingOSUpdates));
                    return new List<object>();
                }
                catch (Exception)
                {
                    return new List<object>();
                }
            }
        }

        /// <summary>
        /// Reports true if the COM firewall check says on, or if a WMI security-center namespace
        /// lists at least one firewall counted as enabled.
        /// </summary>
        public static async Task<bool?> FirewallEnabled()
        {
            // The COM check runs first and on every call, so it alone decides the result once the
            // WMI query has been disabled by repeated failures.
            bool isFirewallConfiguredOnA3 = await IsWindowsFirewallEnabled();

            int enabledCount = 0;

            // After three failed WMI attempts the query is skipped. Only a completed attempt
            // resets the counter, so once skipped it stays skipped for the rest of the process.
            if (_numGetExternalFirewallFailures < 3)
            {
                try
                {
                    if (NamespaceExists("root\\SecurityCenter2"))
                    {
                        using (var searcher = new ManagementObjectSearcher("root\\SecurityCenter2", "SELECT * FROM FirewallProduct"))
                        {
                            foreach (ManagementObject result in searcher.Get())
                            {
                                // Only a FirewallProduct instance whose productState marks it as
                                // on is counted.
                                uint productState = Convert.ToUInt32(result["productState"]);
                                // Bits 12 to 15 of productState must equal 1. For 0x1100, (0x1100
                                // >> 12) & 0xF = 1, so it is counted; for 0x0100 the result is 0
                                // and it is not.
                                if (((productState >> 12) & 0xF) == 1)
                                {
                                    enabledCount++;
                                }
                            }
                        }
                    }
                    else if (NamespaceExists("root\\SecurityCenter"))
                    {
                        // The older namespace is read without any state check, so every listed
                        // firewall product counts as enabled.
                        using (var searcher = new ManagementObjectSearcher("root\\SecurityCenter", "SELECT * FROM FirewallProduct"))
                        {
                            foreach (ManagementObject result in searcher.Get())
                            {
                                enabledCount++;
                            }
                        }
                    }

                    // Also reached when neither namespace exists; that counts as a completed
                    // attempt and resets the counter.
                    _numGetExternalFirewallFailures = 0;
                }
                catch (ManagementException)
                {
                    // Any failure, including one thrown out of NamespaceExists, adds to the
                    // counter and keeps whatever enabledCount had reached before the error.
                    _numGetExternalFirewallFailures++;
                }
                catch
                {
                    _numGetExternalFirewallFailures++;
                }
            }

            return enabledCount > 0 || isFirewallConfiguredOnA3;
        }

        /// <summary>
        /// Probes a WMI namespace by connecting to it. Only ManagementException becomes false;
        /// other errors propagate to the caller's handler.
        /// </summary>
        private static bool NamespaceExists(string namespacePath)
        {
            try
            {
                var scope = new ManagementScope(namespacePath);
                scope.Connect();
                return true;
            }
            catch (ManagementException)
            {
                return false;
            }
        }

        private static int _numGetExternalFirewallFailures = 0;

        /// <summary>
        /// Returns false on non-Windows platforms and the current profile's FirewallEnabled flag
        /// when the firewall manager can be created. It returns true whenever the state can't be
        /// read.
        /// </summary>
        public static async Task<bool> IsWindowsFirewallEnabled()
        {
            dynamic? fwPolicy = null;
            dynamic? currentProfile = null;
            try
            {
                // Check if we're on Windows (this API only works on Windows)
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                {
                    return false;
                }

                // Use COM interop to access Windows Firewall API
                Type fwPolicyType = Type.GetTypeFromProgID("HNetCfg.FwMgr", false);
                if (fwPolicyType == null)
                {
                    return true; // can't determine
                }

                fwPolicy = Activator.CreateInstance(fwPolicyType);
                // Policy and profile are declared before the try so the finally block can release
                // whichever of them was created, on every exit path including the early returns.
                currentProfile = fwPolicy.LocalPolicy.CurrentProfile;

                bool isFirewallEnabled = currentProfile.FirewallEnabled;

                return isFirewallEnabled;
            }
            catch (Exception ex)
            {
                await GlobalServices.Logger.LogErrorMessageOnce(ex.ToString(), nameof(IsWindowsFirewallEnabled));
                return true; // can't determine
            }
            finally
            {
                // Release failures are caught and logged, so cleanup does not replace the result
                // already chosen.
                try
                {
                    // clean up COM objects
                    if (currentProfile != null)
                        Marshal.ReleaseComObject(currentProfile);
                    if (fwPolicy != null)
                        Marshal.ReleaseComObject(fwPolicy);
                }
                catch (Exception ex)
                {
                    await GlobalServices.Logger.LogErrorMessageOnce(ex.ToString(), nameof(IsWindowsFirewallEnabled));
                }
            }
        }

        /// <summary>
        /// Counts every Security log entry with the failed-logon event ID across the whole retained
        /// log, not a time window. Returns null when the process is not running as administrator.
        /// </summary>
        public static int? GetNumberOfFailedRemoteLogin()
        {
            try
            {
                if (!new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
                {
                    return null;
                }

                int failedLoginCount = 0;
                int eventID = 4625; // Event ID for failed login
                EventLog eventLog = new EventLog("Security"); // Requires admin rights

                foreach (EventLogEntry entry in eventLog.Entries)
                {
                    if (entry.EventID == eventID)
                    {
                        failedLoginCount++;
                    }
                }

                eventLog.Close();

                return failedLoginCount;
            }
            catch { }

            // Reached only after an exception, so this 0 can't be told apart from a log that has
            // no failed logons.
            return 0;
        }

        /// <summary>
        /// Looks up the current user name in the local machine's account store. Null means the
        /// account wasn't found, has no recorded password-set time, or the lookup failed.
        /// </summary>
        public static async Task<DateTime?> GetLastOSPasswordChange()
        {
            try
            {
                using (PrincipalContext context = new PrincipalContext(ContextType.Machine))
                {
                    using (UserPrincipal user = UserPrincipal.FindByIdentity(context, Environment.UserName))
                    {
                        return user?.LastPasswordSet;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await GlobalServices.Logger.LogErrorMessageOnce(ex.Message, nameof(GetLastOSPasswordChange));
                }
                catch (Exception)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false both when the account doesn't require a password and when the answer can't
        /// be determined (account not found or an error), so callers can't tell these cases apart.
        /// </summary>
        public static async Task<bool> PasswordRequired()
        {
            try
            {
                using (PrincipalContext context = new PrincipalContext(ContextType.Machine))
                {
                    using (UserPrincipal user = UserPrincipal.FindByIdentity(context, Environment.UserName))
                    {
                        if (user == null)
                        {
                            await GlobalServices.Logger.LogWarningMessageOnce("user principal is null");
                            return false;
                        }

                        // PasswordNotRequired is false if a password is required
                        return !user.PasswordNotRequired;
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    await GlobalServices.Logger.Error(ex, nameof(PasswordRequired));
                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Thin wrapper over an ordinal export of shlwapi.dll, called with the server constant.
        /// </summary>
        public static class OS
        {
            #region Constants

            // From shlwapi.h
            private const int OS_ANYSERVER = 29;

            #endregion Constants

            #region External Methods

            [DllImport("shlwapi.dll", SetLastError = true, EntryPoint = "#437")]
            private static extern bool IsOS(int os);

            #endregion External Methods

            /// <summary>
            /// The result comes straight from the imported call with no exception handling, so a
            /// failure to load the DLL surfaces to the caller.
            /// </summary>
            public static bool IsWindowsServer()
            {
                return IsOS(OS_ANYSERVER);
            }
        }
    }
}
