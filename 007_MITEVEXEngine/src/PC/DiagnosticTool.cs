/*
 * Builds a plain-text health report about this process, the machine and the engine's live
 * services, and returns it together with a pass/fail flag and a summary line. RunFullDiagnostic
 * and RunQuickDiagnostic each take a one-slot semaphore without waiting, so only one run can be
 * active at a time. Each run calls a fixed sequence of private Diagnose sections, all writing into
 * one shared StringBuilder, and then any callbacks added through RegisterDiagnosticMethod. A
 * section catches its own exceptions, writes them into the report and returns false, and the run
 * ANDs these results together. Sections end with GetNextSectionDivider, which uses the shared
 * stopwatch to stamp how many milliseconds the section before it took.
 */
using System.Security.Claims;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Exchanges.Sockets;
using MITEVEX.Engine.Time;
using MITEVEX.Models;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.System;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.EngineModels.Algos.Execution;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Interfaces.Algos.Execution;
using MITEVEX.Models.UtilitiesModels;
using MITEVEX.Utilities;
using MITEVEX.Utilities.Buffers;
using MITEVEX.Utilities.FilePathService;
using MITEVEX.WebService.Models;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Globalization;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.ServiceProcess;
using System.Text;
using Microsoft.Diagnostics.Runtime;
using Microsoft.Win32;
using Nethereum.Util;
using NuGet.Versioning;

namespace MITEVEX.Engine.PC
{
    /// <summary>
    /// Report generator over the injected monitors and managers. Apart from the run guard, the
    /// stopwatch and the list of registered callbacks, it keeps no state of its own; every figure
    /// is read from the collaborators when a section runs.
    /// </summary>
    public class DiagnosticTool : IDiagnosticTool
    {
        private readonly ILogger _logger;
        private readonly TimeHelper _timeHelper;
        private readonly OnlineMonitor _onlineMonitor;
        private readonly SubWay _subWay;
        private readonly SWFunnel _sWFunnel;
        private readonly IBufferManager _bufferManager;
        private readonly ConnectivityMonitor _conncectivityMonitor;
        private readonly ExecutionAlgoManager _executionAlgoManager;
        private readonly BosSocketTracker _bosSocketTracker;
        private readonly IAppVersionProvider _appVersionProvider;
        private readonly PCHealthMonitor _pcHealthMonitor;
        private readonly IFilePathService _filePathService;
        private readonly SleepHelper _sleepHelper;
        /// <summary>
        /// A count of one admits a single run at a time. The run methods call WaitAsync(0), which
        /// returns false at once instead of queuing, so an overlapping request is turned away
        /// rather than made to wait.
        /// </summary>
        private readonly SemaphoreSlim _singleRunnerSemaphore = new(1, 1);
        /// <summary>
        /// Shared by every section through GetNextSectionDivider. It is restarted at the start of
        /// each run and stopped in that run's finally block, so its reading only means something
        /// while a run is in progress.
        /// </summary>
        private readonly Stopwatch _stopwatch = new();

        /// <summary>
        /// Only stores the collaborators. Nothing is read or measured until one of the run or
        /// Diagnose methods is called.
        /// </summary>
        public DiagnosticTool(ILogger logger, TimeHelper timeHelper, OnlineMonitor onlineMonitor, SubWay subWay, SWFunnel sWFunnel, PCHealthMonitor pCHealthMonitor, IBufferManager bufferManager, 
            ConnectivityMonitor connectivityMonitor, ExecutionAlgoManager executionAlgoManager, BosSocketTracker bosSocketTracker, IAppVersionProvider appVersionProvider, IFilePathService filePathService,
            SleepHelper sleepHelper) {

            _logger = logger;
            _timeHelper = timeHelper;
            _onlineMonitor = onlineMonitor;
            _subWay = subWay;
            _sWFunnel = sWFunnel;
            _bufferManager = bufferManager;
            _conncectivityMonitor = connectivityMonitor;
            _executionAlgoManager = executionAlgoManager;
            _bosSocketTracker = bosSocketTracker;
            _appVersionProvider = appVersionProvider;
            _pcHealthMonitor = pCHealthMonitor;
            _filePathService = filePathService;
            _sleepHelper = sleepHelper;
        }

        /// <summary>
        /// Extra report sections added by other components. They run in the order they were added,
        /// after the built-in sections, in both the full and the quick run, and are never removed.
        /// </summary>
        private readonly List<Func<StringBuilder, Task>> _registeredDiagnosticMethods = [];
        
        /// <summary>
        /// Divider line that also acts as a section timer. It reads the elapsed time first and then
        /// restarts the stopwatch, so each divider shows the time since the previous divider or
        /// since the run began. For example, if a section took 1234 ms, the divider starts "======
        /// 1234ms" because PadLeft(6) pads the number to six characters. A value over six digits
        /// just makes the line longer.
        /// </summary>
        private string GetNextSectionDivider()
        {
            var readyMs = _stopwatch.ElapsedMilliseconds.ToString().PadLeft(6);
            _stopwatch.Restart();
            return $"======{readyMs}ms ================================================================================" 
                   + "=================================================================================================================";
        }
        

        /// <summary>
        /// Writes every built-in section into one report, then the registered callbacks, logs the
        /// whole text and returns it along with the overall flag and a feedback sentence.
        /// </summary>
        public async Task<DiagnosticTestResult> RunFullDiagnostic()
        {
            // Block if a diagnostic test is already running
            if (!await _singleRunnerSemaphore.WaitAsync(0)) {
                // The early result has no DiagnosticTest text. Only Feedback and IsSuccessful are
                // set, and the semaphore is not released here because this call never acquired it.
                var alreadyRunningError = "There is already another diagnostic test running - not going to start one more.";
                await _logger.Info(alreadyRunningError);
                return new DiagnosticTestResult() {
                    Feedback = alreadyRunningError,
                    IsSuccessful = false
                };
            }
            // The finally below releases the semaphore only after it has been acquired. Even if an
            // exception leaves this block, the next run can still start.
            try { 
                // Restarting here makes the first divider measure only the time taken to write the
                // header line.
                _stopwatch.Restart();

                var sb = new StringBuilder();

                var startDateTime = SWDateTime.UTCNow;
                sb.AppendLine($"Started Full Diagnostic test at {startDateTime:yyyy-MM-dd HH:mm:ss.fff} UTC.");
                sb.AppendLine(GetNextSectionDivider());

                // Starts as true and can only become false. The &= operator on bool always
                // evaluates its right side, so a failed section never stops later sections from
                // running.
                var success = true;

                // Every built-in section catches its own exceptions, so this outer catch only
                // handles exceptions thrown outside them, such as from the header lines or the
                // loop itself. When it fires, the sections after the failing point are skipped.
                try {
                    success &= DiagnoseEnvironmentInformation(sb);
                    success &= DiagnoseResourcesAndUsageOverTime(sb);
                    success &= await DiagnoseRuntimes(sb);
                    success &= await DiagnoseTimeSettings(sb);
                    success &= DiagnoseFilePermissionsToDisk(sb);
                    success &= DiagnoseConnectivity(sb);
                    success &= await GetGeneralLocationInfo(sb);
                    success &= await DiagnoseAccountInfo(sb);
                    success &= DiagnoseFunnelInfo(sb);
                    success &= DiagnoseBufferInfo(sb);
                    success &= DiagnoseBosSockets(sb);
                    success &= DiagnoseMemoryUsageAndBreakdown(sb);
                    success &= await DiagnoseThreadCallStacks(sb);
                    
                    sb.AppendLine("Running registered diagnostic methods...");
                    sb.AppendLine();

                    // Each callback gets its own try, so a throwing callback marks the run as
                    // failed but the rest still run. A divider follows each callback whether it
                    // passed or threw, which is what times it.
                    foreach (var method in _registeredDiagnosticMethods) {
                        try {
                            await method.Invoke(sb);
                            success &= true;
                        }
                        catch (Exception ex) {
                            sb.AppendLine("Caught an exception whilst running registered diagnostic method.");
                            sb.AppendLine("ex.ToString(): " + ex);

                            success = false;
                        }

                        sb.AppendLine(GetNextSectionDivider());
                    }

                    sb.AppendLine("Finished running registered diagnostic methods.");
                }
                catch (Exception ex) {
                    sb.AppendLine("Caught an exception whilst running diagnostic method.");
                    sb.AppendLine("ex.ToString(): " + ex);

                    success = false;
                }

                // The feedback sentence reports both the start time and the finish time in UTC.
                // The gap between the two timestamps is the total duration of the run.
                var feedback = success ? "Successfully completed full diagnostic test" : "Could not successfully complete full diagnostic test";

                feedback += $" that was started at {startDateTime:yyyy-MM-dd HH:mm:ss.fff} UTC."
                    + $" The UTC time now is {SWDateTime.UTCNow:yyyy-MM-dd HH:mm:ss.fff}";

                // The full report is written to the log as a single message, after the feedback
                // line, and is also returned to the caller in the result.
                var diagnosticTest = sb.ToString();
                await _logger.Info(feedback + ". The information from the test is below.");
                await _logger.Info(diagnosticTest);

                return new DiagnosticTestResult()
                {
                    DiagnosticTest = diagnosticTest,
                    Feedback = feedback,
                    IsSuccessful = success
                };
            }
            finally {
                // Stopping the stopwatch before releasing the semaphore means the next run always
                // finds it stopped and restarts it.
                _stopwatch.Stop();
                _singleRunnerSemaphore.Release();
            }

        }

        /// <summary>
        /// Smaller version of the full run. It leaves out the environment, runtime, time settings,
        /// file permission, connectivity and location sections, but keeps the account, funnel,
        /// buffer, socket, memory and thread sections as well as every registered callback.
        /// </summary>
        public async Task<DiagnosticTestResult> RunQuickDiagnostic()
        {
            // Block if a diagnostic test is already running
            if (! await _singleRunnerSemaphore.WaitAsync(0)) {
                var alreadyRunningError = "There is already another diagnostic test running - not going to start one more.";
                await _logger.Info(alreadyRunningError);
                return new DiagnosticTestResult() {
                    Feedback = alreadyRunningError,
                    IsSuccessful = false
                };
            }
            
            try {
                _stopwatch.Restart();

                var startDateTime = SWDateTime.UTCNow;
                // Unlike the full run, the start time is written to the log instead of into the
                // report. The report therefore begins directly with a divider.
                await _logger.Info($"Started Quick Diagnostic test at {startDateTime:yyyy-MM-dd HH:mm:ss.fff} UTC.");

                var sb = new StringBuilder();
                // This first divider measures the time from the stopwatch restart to here, which
                // includes the awaited log call above.
                sb.AppendLine(GetNextSectionDivider());

                var success = true;

                try {
                    // Same AND rule as the full run: a false from any section makes the whole run
                    // unsuccessful, but every later section still runs.
                    success &= DiagnoseResourcesAndUsageOverTime(sb);

                    success &= await DiagnoseAccountInfo(sb);
                    success &= DiagnoseFunnelInfo(sb);
                    success &= DiagnoseBufferInfo(sb);
                    success &= DiagnoseBosSockets(sb);
                    success &= DiagnoseMemoryUsageAndBreakdown(sb);
                    success &= await DiagnoseThreadCallStacks(sb);
                    
                    sb.AppendLine("Running registered diagnostic methods");
                    sb.AppendLine();

                    // The callback loop matches the full run. Each callback is isolated by its own
                    // try, and a divider follows each one.
                    foreach (var method in _registeredDiagnosticMethods) 
                    {
                        try {
                            await method.Invoke(sb);
                            success &= true;
                        }
                        catch (Exception ex) {
                            sb.AppendLine("Caught an exception whilst running registered diagnostic method.");
                            sb.AppendLine("ex.ToString(): " + ex);

                            success = false;
                        }

                        sb.AppendLine(GetNextSectionDivider());
                    }
                    
                    sb.AppendLine("Finished running registered diagnostic methods");
                }
                catch (Exception ex) {
                    sb.AppendLine("Caught an exception whilst running diagnostic method.");
                    sb.AppendLine("ex.ToString(): " + ex);

                    success = false;
                }

                // Only the wording differs from the full run. Success means every section and
                // callback returned without failure.
                var feedback = success ? "Successfully completed quick diagnostic test" : "Could not successfully complete quick diagnostic test";

                feedback += $" that was started at {startDateTime:yyyy-MM-dd HH:mm:ss.fff} UTC."
                    + $" The UTC time now is {SWDateTime.UTCNow:yyyy-MM-dd HH:mm:ss.fff}";

                var diagnosticTest = sb.ToString();
                await _logger.Info(feedback + ". The information from the test is below.");
                await _logger.Info(diagnosticTest);
            
                return new DiagnosticTestResult()
                {
                    DiagnosticTest = diagnosticTest,
                    Feedback = feedback,
                    IsSuccessful = success
                };
            }
            finally {
                // Same cleanup order as the full run, so the stopwatch is stopped before the next
                // run can acquire the semaphore.
                _stopwatch.Stop();
                _singleRunnerSemaphore.Release();
            }
        }

        /// <summary>
        /// Adds a callback to the shared list used by both runs. Adding the same delegate twice
        /// makes it run twice per report.
        /// </summary>
        public void RegisterDiagnosticMethod(Func<StringBuilder, Task> method)
        {
            _registeredDiagnosticMethods.Add(method);
        }

        /// <summary>
        /// Returns true on Windows when either a running network adapter or a running service
        /// points to that virtual machine vendor. On every other operating system it returns false
        /// without checking anything.
        /// </summary>
        public bool RunningOnParallels() {
            if (!OperatingSystem.IsWindows())
                return false;

            // The adapter check is only done when some network is available. When none is, the
            // decision rests on the service check alone.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (ni.OperationalStatus == OperationalStatus.Up)
                    {
                        var name = ni.Name;
                        var description = ni.Description;

                        // Adapters whose name contains the loopback pseudo-interface text are
                        // skipped. For the others, the description is lowercased before the
                        // search, so the match on "parallels" ignores case.
                        if(!name.Contains("Loopback Pseudo-Interface ") && description.ToLower().Contains("parallels"))
                            return true;
                    }
                }
            }

            // Fallback when no adapter matched. Either of the two named services being in the
            // Running state is enough to return true.
            var services = ServiceController.GetServices();
            if (services.Where(s=>s.Status ==ServiceControllerStatus.Running)
                    .Any(s=>s.ServiceName =="Parallels Tools Service") 
                || services.Where(s=>s.Status ==ServiceControllerStatus.Running)
                    .Any(s=>s.ServiceName =="Parallels Coherence Service"))
                return true;

            return false;
        }

        /// <summary>
        /// Writes the app version, OS and runtime details, process age and duplicates, boot time,
        /// install folder, decimal separator, and, on Windows, processor details, virtual machine
        /// hints and recent update restarts. Any exception marks the section as failed, but the
        /// divider is still written.
        /// </summary>
        private bool DiagnoseEnvironmentInformation(StringBuilder sb) {
            try {
                sb.AppendLine("Diagnosing Environment Information...");

                sb.AppendLine("The app version number is: " + _appVersionProvider.GetCurrentVersionString());

                if (OperatingSystem.IsWindows())
                    sb.AppendLine("Operating system is Windows");
                else if (OperatingSystem.IsMacOS())
                    sb.AppendLine("Operating system is Mac");
                else if (OperatingSystem.IsLinux())
                    sb.AppendLine("Operating system is Linux");
                else
                    sb.AppendLine("Diagnostic tool could not determine operating system");

                sb.AppendLine("OS Version: " + Environment.OSVersion);
                sb.AppendLine($"OS Architecture: {System.Runtime.InteropServices.RuntimeInformation.OSArchitecture}");
                sb.AppendLine("Is 64Bit Operating System: " + Environment.Is64BitOperatingSystem);
                sb.AppendLine("CLR Version: " + Environment.Version);
                sb.AppendLine($"Process Architecture: {System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture}");

                var thisProcess = Process.GetCurrentProcess();

                var name = thisProcess.ProcessName;
                sb.AppendLine("The name of the running process is " + name);

                var startTime = thisProcess.StartTime;
                sb.AppendLine($"The process was started at {startTime:yyyy-MM-dd HH:mm:ss.fff}.");

                // The hours are truncated to an integer before the comparison. For example, 24.9
                // hours becomes 24 and gives no advice, while 25.2 hours becomes 25 and triggers
                // the restart suggestion.
                var hoursSinceStart = (int)(SWDateTime.Now - startTime).TotalHours;
                if (hoursSinceStart > 24)
                {
                    sb.AppendLine("It has been running for more than " + hoursSinceStart + " hours, please consider restarting the app when there is no trading activity / automations / algos / bots.");
                }

                // This lookup includes the current process, so a count of one is the normal case.
                // Each extra instance is listed with its start time.
                var processesWithTheSameName = Process.GetProcessesByName(name);
                var number = processesWithTheSameName.Length;
                sb.AppendLine("There are " + number + " processe(s) running with that name.");

                if (number > 1)
                {
                    sb.AppendLine("This user needs to kill all additional / unused Sandwich processes. Leaving these open will consume rate limits. The simplest way is to reboot the PC.");
                    foreach (var process in processesWithTheSameName)
                        sb.AppendLine("Process with name " + process.ProcessName + " was started at " + process.StartTime.ToString("yyyy-MM-dd HH:mm:ss.fff") + ".");
                }

                // TickCount64 is the number of milliseconds since the system started, so
                // subtracting it from now gives the boot time. For example, 7,200,000 ms places
                // the last restart two hours ago.
                var lastRestart = SWDateTime.Now - TimeSpan.FromMilliseconds(Environment.TickCount64);
                    
                sb.AppendLine("Last restart: " + lastRestart.ToString("yyyy-MM-dd HH:mm:ss"));

                var fullPath = Environment.CurrentDirectory.ToString();
                var result = fullPath;

                // When the path contains the local app data folder, everything before it is
                // dropped and replaced by "...". For example, C:\Users\name\AppData\Local\App
                // becomes ...\AppData\Local\App. An index of -1 means the folder is not in the
                // path, and the full path is shown with the "not typical" wording.
                var appDataLocalIndex = fullPath.IndexOf(@"\AppData\Local\");
                var appendString = " which is not a typical installation directory.";

                if (appDataLocalIndex > 0)
                {
                    var lenTakeFromString = fullPath.Length - appDataLocalIndex;
                    result = fullPath.Substring(appDataLocalIndex, lenTakeFromString);

                    result = "..." + result;
                    appendString = " which is a typical installation directory.";
                }

                sb.AppendLine("Current Directory: " + result + appendString);

                sb.AppendLine("Currently, the decimal separator is set as: '" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "'");


                // WMI, the update schedule reader and the event log are Windows-only, so this
                // whole block is skipped on other systems.
                if (OperatingSystem.IsWindows()) {
                string manufacturer = "";
                string model = "";
                string vfe = "";
                // Only these three Win32_Processor properties are collected. Any other property is
                // ignored.
                var wmiProperties = new List<string>()
                {
                    "Manufacturer",
                    "Model",
                    "VirtualizationFirmwareEnabled"
                };

                // Queries every processor instance. The first non-null value found for each
                // property name is kept. On machines with more than one processor, each later
                // instance's value for the same name is reported as a duplicate line instead of
                // replacing the first.
                var myMachine = new ManagementClass("Win32_Processor");
                var myMachineInstances = myMachine.GetInstances();
                var properties = myMachine.Properties;
                Dictionary<string, object> results = new();
                foreach (var instanceObj in myMachineInstances) {
                    foreach (var property in properties) {
                        if (wmiProperties.Contains(property.Name)) {
                            var theValue = instanceObj.Properties[property.Name].Value;
                            if (theValue != null) {
                                if (results.ContainsKey(property.Name))
                                    sb.AppendLine("Looking at the Windows Management Instrumentation class, the DiagnosticTool encountered a duplicate key '" + property.Name + "' with the value '" +
                                        property.Value + "'.");
                                else
                                    results.Add(property.Name, theValue);
                            }
                        }
                    }
                }

                // A property that was missing or null on every instance stays an empty string. An
                // empty string matches none of the virtual machine checks below.
                if (results.ContainsKey("Manufacturer"))
                    manufacturer = results["Manufacturer"].ToString() ?? string.Empty;
                if (results.ContainsKey("Model"))
                    model = results["Model"].ToString() ?? string.Empty;
                if (results.ContainsKey("VirtualizationFirmwareEnabled"))
                    vfe = results["VirtualizationFirmwareEnabled"].ToString() ?? string.Empty;

                sb.AppendLine("Manufacturer: " + manufacturer);
                sb.AppendLine("Model: " + model);
                sb.AppendLine("VirtualizationFirmwareEnabled: " + vfe);

                // Each virtual machine hint compares a lowercased string from the processor data.
                // A machine matching more than one check gets more than one line.
                if (manufacturer.ToLower() == "microsoft corporation" && model.ToLower().Contains("virtual")) {
                    sb.AppendLine(
                        "Sandwich seems to be running on a Microsoft virtual machine. Timing issues may be caused by mulitple operating systems adjusting the clock.");
                }

                if (manufacturer.ToLower().Contains("vmware"))
                    sb.AppendLine("Sandwich seems to be running on a VMWare virtual machine. Timing issues may be caused by mulitple operating systems adjusting the clock.");

                if (model.ToLower().Contains("virtualbox"))
                    sb.AppendLine("Sandwich seems to be running on a VirtualBox virtual machine. Timing issues may be caused by mulitple operating systems adjusting the clock.");
                    
                if (manufacturer.ToLower().Contains("parallels"))
                    sb.AppendLine("Sandwich seems to be running on a parallels virtual machine. Timing issues may be caused by mulitple operating systems adjusting the clock.");

                // Get windows update schedule
                var wuResult = WindowsUpdateScheduleReader.GetWindowsUpdateSchedule();
                    
                sb.AppendLine(wuResult.Status);

                // Reading the event log can throw, for example if the log cannot be opened. The
                // exception then reaches this section's catch, and the environment section is
                // reported as failed.
                AppendWindowsUpdateRestartTimes(sb);
                }

                // This check runs on every operating system, but it only returns true on Windows.
                // There it can add the same line as the manufacturer check above.
                if (RunningOnParallels())
                    sb.AppendLine("Sandwich seems to be running on a parallels virtual machine. Timing issues may be caused by mulitple operating systems adjusting the clock.");

                return true;
            }
            catch (Exception ex) {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally {
                // Running in finally means the divider, and so the timing, is written after both a
                // normal return and a caught exception.
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// Estimates when Windows Update restarted the machine. It reads the System log
        /// newest-first and collects up to 100 times from event 1074 entries whose text suggests an
        /// update restart. It then collects up to 100 times from update-client events that mention
        /// restart or reboot. A 1074 time is kept only if an update event came within the 15
        /// minutes before it, and the newest 10 kept times are printed in UTC.
        /// </summary>
        private static void AppendWindowsUpdateRestartTimes(StringBuilder sb) {
            const int maxResults = 100;

            var restartTimes = new List<DateTime>();
            // ReverseDirection makes the reader return the newest events first, so the 100-entry
            // cap keeps the most recent entries.
            var query1 = new EventLogQuery("System", PathType.LogName, "*[System[(EventID=1074)]]")
            {
                ReverseDirection = true
            };
            using var reader1 = new EventLogReader(query1);

            // The loop stops when the log runs out, when ReadEvent returns null, or when 100
            // matching times have been collected. Events that do not match don't count toward the
            // cap.
            for (EventRecord eventInstance = reader1.ReadEvent();
                 eventInstance != null && restartTimes.Count < maxResults;
                 eventInstance = reader1.ReadEvent()) {
                try {
                    var msg = "";
                    try {
                        // If the description cannot be rendered, it is treated as empty text.
                        // Empty text matches none of the phrases below, so the event is skipped
                        // rather than ending the scan.
                        msg = eventInstance.FormatDescription() ?? "";
                    }
                    catch {
                        msg = "";
                    }

                    // Filter only if it's likely Windows Update-related
                    if (!eventInstance.TimeCreated.HasValue)
                        continue;

                    // The first three phrases are each enough on their own. The last clause needs
                    // both "System" and "restart" to appear somewhere in the same message.
                    if (msg.Contains("Windows Update", StringComparison.OrdinalIgnoreCase)
                        || msg.Contains("restart the computer", StringComparison.OrdinalIgnoreCase)
                        || msg.Contains("svchost.exe", StringComparison.OrdinalIgnoreCase)
                        || (msg.Contains("System", StringComparison.OrdinalIgnoreCase) && msg.Contains("restart", StringComparison.OrdinalIgnoreCase)))
                        restartTimes.Add(eventInstance.TimeCreated.Value);
                }
                finally {
                    eventInstance.Dispose();
                }
            }

            var wuInitiated = new List<DateTime>();
            // Second scan, limited to events from the update client provider. Only events whose
            // text mentions restart or reboot are kept as possible causes.
            var query2 = new EventLogQuery("System", PathType.LogName,
                "*[System[Provider[@Name='Microsoft-Windows-WindowsUpdateClient']]]")
            {
                ReverseDirection = true
            };
            using var reader2 = new EventLogReader(query2);

            for (var eventInstance = reader2.ReadEvent();
                 eventInstance != null && wuInitiated.Count < maxResults;
                 eventInstance = reader2.ReadEvent()) {
                try {
                    string msg;
                    try {
                        msg = eventInstance.FormatDescription() ?? "";
                    }
                    catch {
                        msg = "";
                    }

                    if (!eventInstance.TimeCreated.HasValue)
                        continue;

                    if (msg.Contains("restart", StringComparison.OrdinalIgnoreCase)
                        || msg.Contains("reboot", StringComparison.OrdinalIgnoreCase)) {
                        wuInitiated.Add(eventInstance.TimeCreated.Value);
                    }
                }
                finally {
                    eventInstance.Dispose();
                }
            }

            // Cross-reference 1074 entries with WindowsUpdate times
            var correlated = new List<DateTime>();
            // A restart is counted when any update event falls in the half-open window (t minus 15
            // min, t]. For example, an update event at 10:02 matches a restart at 10:10, but not
            // one at 10:20, which is 18 minutes later.
            foreach (var t in restartTimes) {
                if (wuInitiated.Any(x =>
                        x <= t &&
                        x > t.AddMinutes(-15)))
                    correlated.Add(t);
            }

            // Sorted newest-first again, because filtering can change which entries are present.
            // At most 10 lines are printed.
            var wuRestartTimes = correlated.OrderByDescending(x => x).Take(10);

            foreach (var restartTime in wuRestartTimes) {
                // The time is converted to UTC before formatting, so the printed times do not
                // depend on the machine's time zone.
                sb.AppendLine("Likely Windows Update Restart Time: " +
                              restartTime.ToUniversalTime().ToString("yyyy-MM-ddZHH:mm:ss"));
            }
        }

        /// <summary>
        /// Writes the latest responsiveness and CPU figures plus every metric series kept by the
        /// health monitor. A metric the monitor has no value for is left out rather than printed as
        /// zero.
        /// </summary>
        private bool DiagnoseResourcesAndUsageOverTime(StringBuilder sb) {
            try {
                sb.AppendLine("Diagnosing Resources and Usage...");

                // Metrics are looked up by exact name string. A name that does not match any
                // stored metric returns no value, and its line is left out.
                var sandwichUIIsResponsive = _pcHealthMonitor.GetLatestPerformanceMetric("Sandwich UI is responsive");
                // The metric is stored as a decimal, and only exactly 1.0 is printed as True.
                if (sandwichUIIsResponsive.HasValue)
                    sb.AppendLine($"Sandwich UI is responsive: {sandwichUIIsResponsive.Value == 1.0m}");

                sb.AppendLine("Number of processors: " + Environment.ProcessorCount);

                // This is advice only. Fewer than 8 processors does not mark the section as
                // failed.
                if (Environment.ProcessorCount < 8)
                    sb.AppendLine("Sandwich recommends having 8 or more processors during busy / volatile market periods. During quiet market periods, 2 processors are generally sufficient. CPU utilisation below will highlight insufficient processing capacity.");

                var cpuUtilisationPercentage = _pcHealthMonitor.GetLatestPerformanceMetric("Sandwich % CPU Utilisation")    ;

                if (cpuUtilisationPercentage.HasValue)
                    sb.AppendLine("Sandwich % CPU Utilisation: " + cpuUtilisationPercentage.Value.ToString("0.0") + "%");

                sb.AppendLine();

                // Each series is printed on one line with every value rounded to a whole number
                // and followed by ", ". For example, 12.4 and 15.6 print as "12, 16, ", trailing
                // separator included.
                var metricsOverTime = _pcHealthMonitor.GetPerformanceMetricsOverTime();
                foreach (var kvp in metricsOverTime)
                {
                    var valueString = "";
                    foreach (var v in kvp.Value)
                    {
                        valueString += v.ToString("0") + ", ";
                    }
                    sb.AppendLine($"{kvp.Key} over the last 5 minutes: {valueString}");
                }

                return true;
            }
            catch (Exception ex)
            {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally {
                sb.AppendLine(GetNextSectionDivider());
            }
        }


        /// <summary>
        /// Reports the power source and sleep setting using the tuple from the sleep helper. Item1
        /// is the nullable sleep flag, Item2 is the timeout in minutes, and Item3 is the AC line
        /// status.
        /// </summary>
        private async Task<bool> DiagnoseRuntimes(StringBuilder sb)
        {
            try
            {
                sb.AppendLine("Diagnosing Runtime environments...");

                var sleepResult = await _sleepHelper.ComputerIsSetToSleep();

                // Any status other than Online or Offline produces the "unable to determine" line.
                if (sleepResult.Item3 == ACLineStatus.Online) { 
                    sb.AppendLine($"PC is running on AC power.");
                } else if (sleepResult.Item3 == ACLineStatus.Offline) {
                    sb.AppendLine($"PC is not running on AC power, it likely running on battery.");
                } else {
                    sb.AppendLine($"Unable to determine whether PC is running on AC power or not.");
                }
                
                // Three states: null means unknown, false means never sleeps, true means sleeps
                // after the reported number of minutes.
                if (sleepResult.Item1 == null) {
                    sb.AppendLine($"Unable to determine whether PC is set to sleep.");
                } else if (sleepResult.Item1.Value == false) {
                    sb.AppendLine($"PC is set to never go to sleep.");
                } else if (sleepResult.Item1.Value == true) {
                    sb.AppendLine($"PC is set to go to sleep after {sleepResult.Item2} minutes of inactivity.");
                }

                return true;
            }
            catch (Exception ex)
            {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally
            {
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// Writes the culture date format and the clock offsets from each time source, then, on
        /// Windows, three registry-based clock settings. Each setting is printed as known, unknown,
        /// true or false.
        /// </summary>
        private async Task<bool> DiagnoseTimeSettings(StringBuilder sb)
        {
            try {
                sb.AppendLine("Diagnosing Time Information...");

                var formatString = CultureInfo.CurrentCulture.DateTimeFormat.ToString();

                sb.AppendLine($"DateTimeFormat {formatString}.");

                // The time lookup has its own try, so a failure here adds one error line but does
                // not fail the section. The registry checks below still run.
                try {
                    var oracleTime = await _timeHelper.GetSWOracleTime();
                    // Only valid sources are printed. The null-forgiving operators below rely on
                    // each valid source having both its server and PC timestamps. If one is
                    // missing, the inner catch prints the error line, and the remaining sources
                    // are not shown.
                    var constituents = oracleTime.Constituents.Where(x=>x.Valid).ToList();
                    foreach (var constituent in constituents) {
                        // The source name is padded to 27 characters so the timestamp columns line
                        // up between rows.
                        var line = constituent.Source.PadRight(27);
                        line += "ServerUTC: " + constituent.ServerTimeUTC!.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        line += " PCClockUTC: " + constituent.PCClockTimeUTC!.Value.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        line += " Difference: " + constituent.TimestampDeltaMilliseconds + " ms";
                        sb.AppendLine(line);
                    }
                }
                catch (Exception) {
                    sb.AppendLine("Error retrieving UTC Timestamps.");
                }

                if (OperatingSystem.IsWindows()) {
                    // The default is local time. Only a RealTimeIsUniversal value whose text is
                    // exactly "1" switches the message to UTC, so a missing key or value reports
                    // local time.
                    var utcIsRealTime = false;

                    // https://docs.microsoft.com/en-us/troubleshoot/windows-client/setup-upgrade-and-drivers/set-hardware-clock-to-either-utc-or-local-time
                    using var key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\TimeZoneInformation");
                    if (key != null) {
                        var value = key.GetValue("RealTimeIsUniversal");
                        if (value != null) {
                            if (value.ToString() == "1") {
                                utcIsRealTime = true;
                            }
                        }
                    }

                    if (utcIsRealTime) {
                        sb.AppendLine("This machine is set to save time as UTC in the realtime clock on the motherboard.");
                    }
                    else {
                        sb.AppendLine(
                            "This machine is set to save time as local time in the realtime clock on the motherboard.");
                    }

                    // Check set time automatically option in Windows
                    bool? dateTimeIsAutomatic = null;

                    //https://learn.microsoft.com/en-us/windows/win32/sysinfo/registry-key-security-and-access-rights
                    using var timeKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\W32Time\Parameters");
                    // A Type of "NTP" means automatic and "NoSync" means manual. Any other value,
                    // or a missing key or value, leaves the flag null, and the "cannot determine"
                    // line is printed.
                    if (timeKey != null) {
                        var typeValue = timeKey.GetValue("Type");
                        if (typeValue != null) {
                            switch (typeValue.ToString()) {
                                case "NTP":
                                    dateTimeIsAutomatic = true;
                                    break;
                                case "NoSync":
                                    dateTimeIsAutomatic = false;
                                    break;
                            }
                        }
                    }

                    if (dateTimeIsAutomatic == null) {
                        sb.AppendLine("Cannot determine the Windows setting to 'Set time automatically'.");
                    }
                    else if (dateTimeIsAutomatic.Value) {
                        sb.AppendLine("The Windows setting to 'Set time automatically' is set to true.");
                    }
                    else {
                        sb.AppendLine("The Windows setting to 'Set time automatically' is set to false.");
                    }

                    // Check set time zone automatically option in Windows
                    bool? timeZoneIsAutomatic = null;

                    //https://learn.microsoft.com/en-us/windows/win32/sysinfo/registry-key-security-and-access-rights
                    using var temp = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\tzautoupdate");
                    // The service Start value 3 (start on demand) is read as automatic time zone
                    // on, and 4 (disabled) as off. Any other value leaves the state unknown.
                    if (temp != null) {
                        var vals = temp.GetValue("Start");
                        if (vals != null) {
                            switch (vals.ToString()) {
                                case "3":
                                    timeZoneIsAutomatic = true;
                                    break;
                                case "4":
                                    timeZoneIsAutomatic = false;
                                    break;
                            }
                        }
                    }

                    if (timeZoneIsAutomatic == null) {
                        sb.AppendLine("Cannot determine the Windows setting to 'Set time zone automatically'.");
                    }
                    else if (timeZoneIsAutomatic.Value) {
                        sb.AppendLine("The Windows setting to 'Set time zone automatically' is set to true.");
                    }
                    else {
                        sb.AppendLine("The Windows setting to 'Set time zone automatically' is set to false.");
                    }
                }

                return true;
            }
            catch (Exception ex) {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally {
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// Checks that the settings folder and the log folder can be written to, by creating and
        /// then deleting a small file in each. The header line is written before the try, so it
        /// appears even if building the folder list fails.
        /// </summary>
        private bool DiagnoseFilePermissionsToDisk(StringBuilder sb)
        {
            sb.AppendLine("Diagnosing File Permissions to disk...");

            try {
                // If either path getter throws, the loop never runs, and the outer catch marks the
                // section as failed.
                var foldersToTest = new List<string>(2) {_filePathService.GetSettingsFolder(),  _filePathService.GetLogFolderPath()};
                foreach (var folder in foldersToTest) {
                    try {
                        // The file name is fixed. An existing file with that name in the folder is
                        // overwritten and then deleted.
                        var testPath = Path.Combine(folder, "SWTestFile.txt");
                        File.WriteAllText(testPath, "This is a file to test write permissions.");
                        File.Delete(testPath);

                        sb.AppendLine($"Successfully wrote to and deleted a test file from {folder}");
                    }
                    catch (Exception ex) {
                        sb.AppendLine($"Unable to write and/or delete a test file in {folder}");
                        sb.AppendLine("Details on the problem - ex.ToString(): " + ex);
                    }
                }

                return true;
            }          
            catch (Exception ex)
            {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally
            {
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// Writes the online monitor's last status, one line per internet endpoint, and the hop
        /// table from the most recent traceroute.
        /// </summary>
        private bool DiagnoseConnectivity(StringBuilder sb)
        {
            try
            {
                switch (_onlineMonitor.StatusAtLastCheck)
                {
                    case OnlineStatus.Offline:
                        sb.AppendLine("Sandwich's online monitor indicates that the PC is offline. This will have a severe impact on algo trading. Please fix your internet connection.");
                        break;
                    case OnlineStatus.Online:
                        sb.AppendLine("Sandwich's online monitor indicates that the PC is online.");
                        break;
		            case OnlineStatus.Unstable:
                        sb.AppendLine("Sandwich's online monitor indicates that the PC's internet connection is unstable. This can have a severe impact on algo trading. Please stabilise your internet connection.");
                        break;
                    case OnlineStatus.Loading:
                        sb.AppendLine("Sandwich's online monitor is still loading.");
                        break;
                    default:
                        sb.AppendLine("Sandwich's online monitor status is unknown.");
                        break;
                }

                sb.AppendLine("Internet Health Summary:");

                // Endpoints are listed with the highest packet loss first. When sorting in
                // descending order, a null loss counts as lowest, so endpoints without data come
                // last.
                foreach (var aConnectionPoint in _onlineMonitor.LatestInternetHealth.Values.OrderByDescending(x => x.PacketLoss))
                {
                    var packetLoss = "       ";
                    if (aConnectionPoint.PacketLoss != null)
                    {
                        // Readings above 100 are capped at 100. The cap is written to the endpoint
                        // object itself, not to a local copy.
                        if (aConnectionPoint.PacketLoss > 100)
                            aConnectionPoint.PacketLoss = 100;
                        // Endpoint loss is held as a percentage. Dividing by 100 and then
                        // formatting with "0.00%" gives back the percentage: 12.5 becomes 0.125,
                        // which prints as "12.50%". The blank placeholder keeps the columns
                        // aligned when there is no value.
                        packetLoss = (aConnectionPoint.PacketLoss.Value / 100).ToString("0.00%").PadRight(8);
                    }

                    var jitter = "-      ";
                    if (aConnectionPoint.Jitter != null)
                        jitter = aConnectionPoint.Jitter.Value.ToString("0").PadRight(7);

                    var line = "EndPoint: " + aConnectionPoint.EndPoint.PadRight(20, ' ') +
                               "Packet Loss: " + packetLoss +
                               "Jitter: " + jitter +
                               " AvgRoundTripTime: " + aConnectionPoint.AvgRoundTripTime;


                    sb.AppendLine(line);
                }

                // The last route returned by the monitor is used as the latest one. With no
                // routes, this is null and the "no traceroute" line is written.
                var traceroute = _conncectivityMonitor.GetRoutes().LastOrDefault();

                if (traceroute == null)
                    sb.AppendLine("No traceroute has completed yet.");
                else
                {
                    sb.AppendLine("Latest traceroute to " + _conncectivityMonitor.HostName);
                    sb.AppendLine("StartDateTimeUTC: " + traceroute.StartDateTimeUTC.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    sb.AppendLine("EndDateTimeUTC:   " + traceroute.EndDateTimeUTC.ToString("yyyy-MM-dd HH:mm:ss.fff"));

                    // The header widths match the padding used for each hop line below, so the
                    // columns line up.
                    sb.AppendLine("Hop Number".PadRight(12) + "Status".PadRight(14) + "IP Address".PadRight(17) + "Avg RoundtripTime".PadRight(19) + "Packet Loss".PadRight(13) + "Host Name");

                    foreach (var hop in traceroute.Hops)
                    {
                        var line = "";

                        line = line + hop.Number.ToString().PadLeft(10) + "  ";
                        line = line + hop.Status.ToString().PadRight(14);
                        line = line + hop.IPAddress.ToString().PadRight(17);

                        if(hop.AvgRoundtripTime != null)
                            line = line + $"{hop.AvgRoundtripTime:0.0}".PadLeft(17) + "  ";
                        else
                            line = line + "-".PadLeft(17) + "  ";

                        if(hop.PacketLoss != null)
                            line = line + (Math.Round(hop.PacketLoss.Value * 100)+"%").PadLeft(11) + "  ";
                        else
                            line = line + "-".PadLeft(11) + "  ";

                        line = line + hop.HostName;

                        sb.AppendLine(line);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally
            {
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// Adds the city, region, country and time zone from an IP lookup. Being offline, or a
        /// lookup that fails, still counts as a pass. Only an exception makes the section return
        /// false.
        /// </summary>
        private async Task<bool> GetGeneralLocationInfo(StringBuilder sb)
        {
            try {
                // The online check comes first, so no lookup is attempted while offline. The
                // finally block still writes the divider after these early returns.
                if (!_onlineMonitor.OnlineAtLastCheck) {
                    sb.AppendLine("Sandwich is not online so can't check general location info.");
                    return true;
                }

                var ipInfo = await HardwareUtils.GetIpInfo();
                
                if (! ipInfo.Successful) {
                    sb.AppendLine("General location info could not be retrieved.");
                    return true;
                }
                
                sb.AppendLine("General location Information...");
                sb.AppendLine($"    City: {ipInfo.City}");
                sb.AppendLine($"    Region: {ipInfo.Region}");
                sb.AppendLine($"    Country: {ipInfo.Country}");
                sb.AppendLine($"    Timezone: {ipInfo.Timezone}");

                return true;
            }
            catch (Exception ex) {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally {
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// Writes counts of loaded accounts and session algos, then a rate limit table for each
        /// live exchange. Unlike the other sections, it writes its dividers inside the body and in
        /// the catch block instead of in a finally block.
        /// </summary>
        private async Task<bool> DiagnoseAccountInfo(StringBuilder sb)
        {
            try {
                sb.AppendLine("Account information...");

                var subWayExchanges = _subWay.GetLoadedSWExchangesBase();
                sb.AppendLine(
                    $"Sandwich has {subWayExchanges.Count()} accounts loaded. When a large number of accounts are loaded, rate limit consumption will be high.");

                // Testnet and live accounts are counted by the Site value in each account's key.
                // Accounts with any other site value are in the total but in neither of these
                // counts.
                var testnetExchanges = subWayExchanges.Count(x => x.SWExchangeInfo.KeyDTO.Site == ExchangeSite.Test);
                sb.AppendLine($"{testnetExchanges} are testnet accounts.");

                var algos = _executionAlgoManager.GetSessionAlgos();
                // Algos are grouped by their algo name, so the lines that follow give one count
                // per algo type.
                var algoGroups = algos.GroupBy(x => x.GetAlgoInfo().AlgoName).Select(group => group.ToList()).ToList();

                sb.AppendLine($"Sandwich has {algos.Count()} session algos in state. Count by type below if any:");

                // Groups produced by GroupBy are never empty, so FirstOrDefault always returns an
                // algo here.
                foreach (var algoGroup in algoGroups)
                    sb.AppendLine($"\t Sandwich has {algoGroup.Count()} {algoGroup.FirstOrDefault().GetAlgoInfo().AlgoName} algos in state.");


                var swExchanges = subWayExchanges.Where(x => x.SWExchangeInfo.KeyDTO.Site == ExchangeSite.Live);
                // Live accounts are grouped by exchange name. Each group produces one summary
                // line, and in the loop below, one rate limit block.
                var accountsAndRateLimits = swExchanges.GroupBy(x => x.SWExchangeInfo.KeyDTO.ExchangeName).ToList();
                foreach (var accountRateLimit in accountsAndRateLimits)
                {
                    sb.AppendLine($"Exchange {accountRateLimit.Key} Live: {accountRateLimit.Count()} accounts loaded.");
                }

                // This divider closes the summary. If there are no live exchanges, it is the only
                // divider the section writes on success.
                sb.AppendLine(GetNextSectionDivider());

                // Show rate limiting info
                for (var i = 0; i < accountsAndRateLimits.Count; i++) {
                    var account = accountsAndRateLimits[i];
                    // Rate limit data is taken only from the first account in each exchange group.
                    // A null at any link in this chain produces a message and skips that exchange,
                    // but the section still passes.
                    var syncContext = account.FirstOrDefault()?.PrivateExchange?.MarketDataProviderBase?.Requestor?.SyncContext;

                    if (syncContext is null) {
                        sb.AppendLine($"Could not obtain SyncContext on an exchange for exchange {accountsAndRateLimits[i]?.FirstOrDefault()?.SWExchangeInfo.KeyDTO.ExchangeName}- account load likely failed.");
                        continue;
                    }

                    // A null result is treated as an empty list, so that exchange prints no rows
                    // and just ends with its divider.
                    var dirtySnapshots = (await syncContext.GetDirtyRateLimitSnapshots()) ?? [];
                    var snapshotsByRequestor = dirtySnapshots
                        .OrderBy(s => s.ApiKeyUniqueId)
                        .ThenBy(s => s.RequestorId)
                        .ThenBy(x => x.Topic)
                        .ToList();
                    // Rows are grouped by API key. K# is the group's position within this
                    // exchange, starting from 0, so the key id itself is never printed.
                    var groupedRequestors = snapshotsByRequestor
                        .GroupBy(x => x.ApiKeyUniqueId)
                        .ToList();

                    for (var gr_i = 0; gr_i < groupedRequestors.Count; gr_i++) {
                        var groupedRequestor = groupedRequestors[gr_i];
                        var orderedGroup = groupedRequestor
                            .OrderBy(s => s.RequestorId)
                            .ThenBy(x => x.Topic)
                            .ToList();

                        foreach (var line in orderedGroup)
                            sb.AppendLine(
                                $"ExchangeName: {line.ExchangeName,-10}, K#: {gr_i,2}, RequestorId: {line.RequestorId,-20}, IsPublic:{line.Shared,-5}, TimeStampUTC: {line.TimeStampUTC:yyyy-MM-dd HH:mm:ss.fff}, Limit: {line.Limit,-7}, Used: {line.Used,-7}, Avail: {line.Available,-7}, Queued: {line.NumberOfMessagesInQueue,-7}, {line.Topic,-30}");
                    }

                    sb.AppendLine(GetNextSectionDivider());
                }

                return true;
            }
            catch (Exception ex) {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);
                // Because this section has no finally block, the catch writes the closing divider
                // itself, so that failures are still timed and separated.
                sb.AppendLine(GetNextSectionDivider());
                return false;
            }
        }

        /// <summary>
        /// Writes how many balances, positions, orders, fills and exposures the funnel holds, and
        /// how long it took to walk through each collection. It also reports how many completed
        /// orders have been removed.
        /// </summary>
        private bool DiagnoseFunnelInfo(StringBuilder sb)
        {
            try {
                sb.AppendLine("Funnel Information...");

                // Each item from GetBalances has an AddedOrUpdated collection, and these are
                // flattened into one list. The same flattening is used below for positions, orders
                // and fills.
                var swBalances = _sWFunnel.GetBalances().SelectMany(b => b.AddedOrUpdated).ToList();
                sb.AppendLine($"There are {swBalances.Count} SWBalances in memory.");

                // A local stopwatch is used here, so timing these loops does not change the
                // section timing kept by the shared stopwatch.
                var stopwatch = Stopwatch.StartNew();
                // ReSharper disable once UnusedVariable
                var s = "";
                foreach (var aBalance in swBalances)
                    s = aBalance.BaseCurrency; // For iteration testing
                stopwatch.Stop();
                sb.AppendLine($"It took {stopwatch.ElapsedMilliseconds} milliseconds to iterate this list.");
                var swPositions = _sWFunnel.GetPositions().SelectMany(p => p.AddedOrUpdated).ToList();
                sb.AppendLine($"There are {swPositions.Count()} SWPositions in memory.");
                stopwatch.Restart();
                
                s = "";
                foreach (var aPosition in swPositions)
                    s = aPosition.SymbolSW; // For iteration testing
                stopwatch.Stop();
                sb.AppendLine($"It took {stopwatch.ElapsedMilliseconds} milliseconds to iterate this list.");

                // For orders, the first timing covers building the flattened list. For balances
                // and positions, only the iteration is timed.
                stopwatch.Restart();
                var swOrders = _sWFunnel.GetOrders().SelectMany(o => o.AddedOrUpdated).ToList();
                stopwatch.Stop();
                sb.AppendLine($"There are {swOrders.Count} SWOrders in memory.");
                    sb.AppendLine($"It took {stopwatch.ElapsedMilliseconds} milliseconds to obtain this list. ");
                    
                stopwatch.Restart();
                s = "";
                foreach (var anOrder in swOrders) 
                    s = anOrder.SymbolSW; // For iteration testing
                stopwatch.Stop();
                // This expression reads s, so the value left by the loop is used. All it adds is a
                // trailing space when the last symbol contains 'U'.
                sb.AppendLine(
                    $"It took {stopwatch.ElapsedMilliseconds} milliseconds to iterate this list.{(s.Contains('U') ? " " : "")}");

                var swFills = _sWFunnel.GetFills().SelectMany(f => f.AddedOrUpdated).ToList();
                sb.AppendLine($"There are {swFills.Count} SWFills in memory.");

                stopwatch.Restart();
                s = "";
                foreach (var aFill in swFills)
                    s = aFill.SymbolSW; // For iteration testing
                stopwatch.Stop();
                sb.AppendLine($"It took {stopwatch.ElapsedMilliseconds} milliseconds to iterate this list. " +
                    "Note fills are only sent as they happen, not all at once.");

                // Exposures are counted and walked directly, without flattening.
                var swExposures = _sWFunnel.GetExposures();
                sb.AppendLine($"There are {swExposures.Count} SWExposures in memory.");

                stopwatch.Restart();
                s = "";
                foreach (var aExposure in swExposures)
                    s = aExposure.SymbolSW; // For iteration testing
                stopwatch.Stop();
                sb.AppendLine($"It took {stopwatch.ElapsedMilliseconds} milliseconds to iterate this list.");

                var removedCompleteOrders = _sWFunnel.GetRemovedCompletedOrdersCount();
                sb.AppendLine($"There are {removedCompleteOrders} completed unfilled orders that have been removed.");

                return true;
            }
            catch (Exception ex) {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally {
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// Copies the buffer manager's summary lines into the report unchanged, one per line.
        /// </summary>
        private bool DiagnoseBufferInfo(StringBuilder sb)
        {
            try {
                sb.AppendLine("Internal Buffer information...");

                var buffers = _bufferManager.GetBufferSummaryForDiagnosticTest();

                foreach (var buffer in buffers)
                    sb.AppendLine(buffer);

                return true;
            }
            catch (Exception ex) {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally {
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// The socket tracker writes its subscription details straight into the report.
        /// ExchangeName.None is passed as its exchange argument.
        /// </summary>
        private bool DiagnoseBosSockets(StringBuilder sb)
        {
            try
            {
                sb.AppendLine("BosSocket Subscriptions...");
                _bosSocketTracker.AppendBosSocketSubscriptionInfo(sb, ExchangeName.None);

                return true;
            }
            catch (Exception ex)
            {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally
            {
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// Reports the process memory counters in megabytes and lists the largest loaded modules
        /// until they make up 80% of total module memory.
        /// </summary>
        private bool DiagnoseMemoryUsageAndBreakdown(StringBuilder sb)
        {
            try {
                var thisProcess = Process.GetCurrentProcess();
                sb.AppendLine("Memory information...");

                sb.AppendLine();
                // All counters are in bytes. Dividing by 1,048,576 gives megabytes, so 209,715,200
                // bytes prints as 200.00 MB.
                const double mbDiv = 1024 * 1024;

                sb.AppendLine("Working Set: the amount of physical RAM currently allocated to the process.");
                sb.AppendLine($"    - {thisProcess.WorkingSet64 / mbDiv:F2} MB.");

                sb.AppendLine("Private Memory: the total memory allocated by the process that cannot be shared with other processes (might be managed, unmanaged, paged out).");
                sb.AppendLine($"    - {thisProcess.PrivateMemorySize64 / mbDiv:F2} MB.");

                sb.AppendLine("Pageable Memory: the amount of virtual memory allocated by the process that can be written to the disk (paged) when not in use.");
                sb.AppendLine($"    - {thisProcess.PagedMemorySize64 / mbDiv:F2} MB.");

                sb.AppendLine("Pageable System Memory: the amount of memory allocated by the operating system for the process that can be paged to disk.");
                sb.AppendLine($"    - {thisProcess.PagedSystemMemorySize64 / mbDiv:F2} MB.");

                sb.AppendLine("Non-pageable System Memory: the amount of memory allocated by the operating system for the process that cannot be paged to disk.");
                sb.AppendLine($"    - {thisProcess.NonpagedSystemMemorySize64 / mbDiv:F2} MB.");

                sb.AppendLine("Peak Working Set: the maximum amount of physical memory that the process has used at any point in time.");
                sb.AppendLine($"    - {thisProcess.PeakWorkingSet64 / mbDiv:F2} MB.");

                sb.AppendLine("Peak Pageable Memory: the maximum amount of pageable virtual memory that the process has used at any point in time.");
                sb.AppendLine($"    - {thisProcess.PeakPagedMemorySize64 / mbDiv:F2} MB.");

                // The module collection is copied into an array once, so the sum and the sorted
                // listing below work on the same set of modules.
                var modules = new ProcessModule[thisProcess.Modules.Count];
                thisProcess.Modules.CopyTo(modules, 0);

                var moduleMemorySize = modules.Select(m => m.ModuleMemorySize).Sum() / mbDiv;
                sb.AppendLine("Loaded Modules: dynamic link libraries (DLLs) and executable files (EXEs) that have been loaded into the address space of the process.");
                sb.AppendLine($"    - Count: {modules.Length}, Size: {moduleMemorySize:F2} MB.");

                sb.AppendLine();
                sb.AppendLine("Modules that account for 80% of loaded module memory allocation (MB):");
                sb.AppendLine();

                var countLine = 0;
                double moduleCumulativeSize = 0;

                // Modules are taken largest first, and the module that reaches 80% is still
                // included. For example, with 100 MB in total and modules of 50, 20 and 15 MB, the
                // running total goes 50, 70, 85, so three modules are listed. With no modules,
                // nothing is listed.
                foreach (var m in modules.OrderByDescending(m => m.ModuleMemorySize)) {
                    // Pre-incrementing the counter ends every sixth entry with a newline and every
                    // other entry with a space, which keeps six modules per row.
                    sb.Append($"{m.ModuleName} ({m.ModuleMemorySize / mbDiv:F1})," + (((++countLine) % 6 == 0) ? "\n" : " "));
                    moduleCumulativeSize += m.ModuleMemorySize / mbDiv;
                    if (moduleCumulativeSize >= 0.8 * moduleMemorySize) {
                        break;
                    }
                }

                sb.AppendLine("\n");

                return true;
            }
            catch (Exception ex) {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally {
                sb.AppendLine(GetNextSectionDivider());
            }
        }

        /// <summary>
        /// Takes a snapshot of the process through the runtime diagnostics library and writes one
        /// line per managed thread. Both run methods use the default, so stack traces are only
        /// collected when a caller passes includeCallStacks as true.
        /// </summary>
        public async Task<bool> DiagnoseThreadCallStacks(StringBuilder sb, bool includeCallStacks = false)
        {
            try
            {
                sb.AppendLine("Diagnosing Thread Information...");
                sb.AppendLine();

                var info = new List<SWThreadInfo>();
                var thisProcess = Process.GetCurrentProcess();
                var processId = thisProcess.Id;

                // The snapshot is taken of this same process. Only the first runtime found is
                // inspected, and if none is found, indexing throws and the catch marks the section
                // as failed.
                using (var dataTarget = DataTarget.CreateSnapshotAndAttach(processId)) {
                    var clrInfo = dataTarget.ClrVersions[0];
                    using (var runtime = clrInfo.CreateRuntime()) {

                        foreach (var thread in runtime.Threads) {

                            var ti = new SWThreadInfo
                            {
                                ManagedThreadId = thread.ManagedThreadId,
                                OSThreadId = thread.OSThreadId,
                                IsAlive = thread.IsAlive,
                                States = ExtractThreadStateFromEnum(thread.State),
                            };

                            // The thread running this code is never stack-walked. Its line appears
                            // without a stack trace.
                            var isCurrentThread = thread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId;

                            if (includeCallStacks && !isCurrentThread) {
                                try
                                {
                                    // At most 100 frames are read. Each frame becomes Type.Method,
                                    // or an empty string if it has no method, and the frames are
                                    // joined with "-> ". TrimStart removes any separators left at
                                    // the start by leading empty frames.
                                    ti.StackTrace = string.Join("-> ", thread.EnumerateStackTrace(includeContext: false, maxFrames:100).Select(x
                                        => x.Method != null ? x.Method.Type?.Name + "." + x.Method.Name : ""))
                                        .TrimStart('-', '>', ' '); ;
                                }
                                catch (Exception ex)
                                {
                                    // A failure on one thread is stored as that thread's stack
                                    // text, so the other threads are still listed.
                                    ti.StackTrace = $"<failed to read stack: {ex.Message}>";
                                }

                                await _logger.LogWarningMessageOnce($"Do not {nameof(thread.EnumerateStackTrace)} in production!");
                            }

                            info.Add(ti);
                        }
                    }
                }

                // Lines are written only after the snapshot and runtime have been disposed, so a
                // failure while writing cannot leave the snapshot open.
                foreach (var ti in info) {
                    sb.AppendLine(ti.ToString());
                }

                return true;
            }
            catch (Exception ex) {
                sb.AppendLine("Caught an exception whilst running diagnostic tool.");
                sb.AppendLine("ex.ToString(): " + ex);

                return false;
            }
            finally {
                sb.AppendLine(GetNextSectionDivider());
            }
        }


        /// <summary>
        /// Turns the state value into a comma-separated list of the enum member names it contains.
        /// HasFlag includes a member only when all of its bits are set, and the zero member is
        /// excluded. The result is padded to 60 characters so the thread columns line up.
        /// </summary>
        private string ExtractThreadStateFromEnum(ClrThreadState state)
        {
            var activeFlags = Enum.GetValues(typeof(ClrThreadState))
                .Cast<ClrThreadState>()
                .Where(flag => state.HasFlag(flag) && flag != 0)
                .Select(flag => flag.ToString());
           
            return string.Join(", ", activeFlags).TrimStart().PadRight(60);
        }

        /// <summary>
        /// On-demand heap section that neither run calls. A failure writes a message but no
        /// divider, and nothing is returned to signal failure.
        /// </summary>
        public async Task DiagnoseHeapMemory(StringBuilder sb)
        {
            try
            {
                sb.AppendLine("Diagnosing Heap Memory Information...");
                sb.AppendLine();

                await HeapAnalyzer.AnalyzeHeap(sb);

                // Only reached on success. The divider reads the shared stopwatch, which outside a
                // run still shows the time at which the last run stopped it, and then starts it
                // running again.
                sb.AppendLine(GetNextSectionDivider());
            }
            catch (Exception ex)
            {
                sb.AppendLine("Unable to diagnose Heap Memory.");
                sb.AppendLine("Details on the problem - ex.ToString(): " + ex);
            }
        }

        /// <summary>
        /// On-demand runtime metrics section with the same error handling as the heap section: a
        /// failure gives a message without a divider, and no result is returned.
        /// </summary>
        public async Task DiagnoseRuntimeMetrics(StringBuilder sb)
        {
            try
            {
                sb.AppendLine("Diagnosing System.Runtime Trace Metrics...");

                // The metrics logger is created for this call only and disposed as soon as
                // recording finishes, even if recording throws.
                using (var metricsLogger = new SystemMetricsLogger(_logger))
                    await metricsLogger.RecordRuntimeEvents(sb);

                sb.AppendLine(GetNextSectionDivider());
            }
            catch (Exception ex)
            {
                sb.AppendLine("Unable to diagnose Runtime Metrics.");
                sb.AppendLine("Details on the problem - ex.ToString(): " + ex);
            }
        }
    }
}
