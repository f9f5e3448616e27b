/*
 * Keeps rolling per-name histories of performance metrics and reports the latest value or the full
 * history. A one-shot timer, started in the constructor, records how long it took from creating
 * the monitor until the thread pool ran the timer callback. Change notifications go through a
 * buffer created by the injected IBufferManager, which hands them to every subscribed callback in
 * turn. The class also reports free space on the application's drive. PowerStateHelper works out
 * whether the machine runs on AC power, using a Win32 call on Windows and command-line tools on
 * macOS. SWPerformanceMetric is the name, UTC time and value record stored in each history.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.Json;
using ConcurrentCollections;
using MITEVEX.Engine.Time;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities.Buffers;

namespace MITEVEX.Engine.PC;

public class PCHealthMonitor
{
  /// <summary>
  /// Created with a due time of 0 and an infinite period, so the callback runs once, as soon as a
  /// thread-pool thread picks it up.
  /// </summary>
  private Timer _fiveSecondTimer;
  private TimeSpan _previousTotalProcessorTime;
  private DateTime _previousSnapshotTime = DateTime.MinValue;
  private long _previousThreadPoolCompletedWorkItemCount;
  private readonly IBufferManager _bufferManager;
  /// <summary>
  /// Its handler is PassAlongPerformanceMetricsChanged, so items added to this buffer reach the
  /// subscribers.
  /// </summary>
  private SWBuffer<EventArgs> _performanceMetricsChangedBuffer;

  /// <summary>
  /// The timer can fire on another thread before this constructor finishes. The callback only needs
  /// _threadPoolStopwatch and _performanceMetrics, and both are set by field initializers that run
  /// before the constructor body.
  /// </summary>
  public PCHealthMonitor(IBufferManager bufferManager, ILogger logger)
  {
    _bufferManager = bufferManager;
    Logger = logger;

    // Initialize timer that fires once, immediately
    _fiveSecondTimer = new Timer(
      FiveSecondTimerCallback,
      null,
      0,
      Timeout.Infinite
    );

    // Initialize performance metrics buffer
    _performanceMetricsChangedBuffer = bufferManager.CreateAllItemsBuffer<EventArgs>(
      PassAlongPerformanceMetricsChanged,
      "PerformanceMetricsChanged",
      null
    );
  }

  public ILogger Logger { get; }

  /// <summary>
  /// Being a set, the same delegate subscribed twice is held once.
  /// </summary>
  private ConcurrentHashSet<Func<EventArgs, Task>> _performanceMetricsChangedSubscribers = new();

  /// <summary>
  /// Any value other than Subscribe removes the callback. Removal matches by delegate equality, so
  /// the same delegate instance or an equal one must be passed.
  /// </summary>
  public void SubscribeToPerformanceMetricsChanged(SWSubscribeType subscribeType,
    Func<EventArgs, Task> callback)
  {
    if (subscribeType == SWSubscribeType.Subscribe)
      _performanceMetricsChangedSubscribers.Add(callback);
    else
      _performanceMetricsChangedSubscribers.TryRemove(callback);
  }

  /// <summary>
  /// Subscribers are awaited one after another. If one throws, the exception propagates and the
  /// rest are not called for that item.
  /// </summary>
  private async Task PassAlongPerformanceMetricsChanged(EventArgs args)
  {
    foreach (var subscriber in _performanceMetricsChangedSubscribers)
      await subscriber(args);
  }

  /// <summary>
  /// This is async void, so nothing may escape it. MeasureThreadPoolLatency catches its own
  /// exceptions for that reason.
  /// </summary>
  private async void FiveSecondTimerCallback(object? state)
  {
    await MeasureThreadPoolLatency();
  }


  private List<Func<SWPerformanceMetric>> _registeredHealMonitorMetricMethods = new();

  private int _maxTPWorkerThreads = -1;
  private int _maxTPIOThreads = -1;
  /// <summary>
  /// Starts when the monitor is constructed, so the recorded latency is the time from construction
  /// until the timer callback runs.
  /// </summary>
  private Stopwatch _threadPoolStopwatch = Stopwatch.StartNew();

  /// <summary>
  /// Looks up or creates the queue for the metric's name, appends the metric, then trims the oldest
  /// entries. For example, 60 stored plus 1 new gives 61, so one entry is dequeued and 60 remain.
  /// </summary>
  private void AddMetric(SWPerformanceMetric metric)
  {
    if (!_performanceMetrics.TryGetValue(metric.SWMetric, out var queue))
    {
      queue = new ConcurrentQueue<SWPerformanceMetric>();
      _performanceMetrics.TryAdd(metric.SWMetric, queue);
    }

    queue.Enqueue(metric);

    // Ensure queue doesn't exceed 60 entries
    while (queue.Count >= 61)
      queue.TryDequeue(out _);
  }


  /// <summary>
  /// Returns null for an unknown name. Queues are only created just before an Enqueue, and trimming
  /// stops at 60 entries, so Last always finds an entry. It walks the queue to reach the newest
  /// value.
  /// </summary>
  public decimal? GetLatestPerformanceMetric(string metricName)
  {
    if (!_performanceMetrics.TryGetValue(metricName, out var queue))
      return null;

    return queue.Last().Value;
  }

  /// <summary>
  /// Metric names are sorted with the default string ordering. Each list holds that metric's values
  /// from oldest to newest, up to 60.
  /// </summary>
  public Dictionary<string, List<decimal>> GetPerformanceMetricsOverTime()
  {
    var metricNames =
      _performanceMetrics
        .Select(x => x.Key)
        .OrderBy(y => y)
        .ToList();

    var result = new Dictionary<string, List<decimal>>();

    // Build result in order of metric names
    foreach (var metricName in metricNames)
    {
      if (_performanceMetrics.TryGetValue(metricName, out var queue))
        result.TryAdd(metricName, queue.Select(x => x.Value).ToList());
    }

    return result;
  }

  /// <summary>
  /// Maps each metric name to its rolling queue of at most 60 samples. AddMetric writes to it and
  /// both getters read from it.
  /// </summary>
  private SWConcDictionary<string, ConcurrentQueue<SWPerformanceMetric>> _performanceMetrics = new();

  private DateTime _lastDiagnosticRunTime = DateTime.MinValue;
  private SemaphoreSlim _diagnosticTestSemaphore = new(1, 1);

  /// <summary>
  /// Records the elapsed time of the thread pool stopwatch as a latency metric.
  /// </summary>
  private async Task MeasureThreadPoolLatency()
  {
    try
    {
      // Stopping first freezes the elapsed time, so the recorded value is fixed at the moment the
      // callback ran.
      _threadPoolStopwatch.Stop();
      var elapsedMilliseconds = Convert.ToDecimal(_threadPoolStopwatch.ElapsedMilliseconds);
      AddMetric(new("ThreadPool (f): Latency (ms)", SWDateTime.UTCNow, elapsedMilliseconds));
    }
    catch (Exception e)
    {
      // A failure while logging is swallowed too, so nothing escapes the async void timer
      // callback.
      try { await Logger.Error(e, nameof(MeasureThreadPoolLatency)); }

      catch (Exception ex) { }
    }
  }

  public void RegisterGetHealthMonitorMetricMethod(Func<SWPerformanceMetric> method)
  {
    _registeredHealMonitorMetricMethods.Add(method);
  }

  public int SWUIResponsivenessLevel { get; private set; } = 1;

  /// <summary>
  /// Picks the first drive whose root name is a case-insensitive prefix of the base directory. For
  /// example, a base directory of C:\App\ matches drive C:\. The result is AvailableFreeSpace in
  /// bytes.
  /// </summary>
  public long GetAvailableStorageCapacity()
  {
    // Free space on the drive the application runs from
    string appPath = AppDomain.CurrentDomain.BaseDirectory;
    
    var drive = 
      DriveInfo.GetDrives()
      .FirstOrDefault(d => appPath.StartsWith(d.Name, StringComparison.OrdinalIgnoreCase));
    
    // Throws when no drive matches or the matched drive is not ready, rather than returning a
    // value.
    if (drive == null || !drive.IsReady)
    {
      throw new InvalidOperationException("Unable to determine available storage capacity.");
    }
    
    return drive.AvailableFreeSpace;
  }
}

/// <summary>
/// One sample in a metric's history: its name, when it was taken in UTC, and its value.
/// </summary>
public class SWPerformanceMetric
{
  public SWPerformanceMetric(string sWMetric, DateTime dateTimeUtc, decimal value)
  {
    SWMetric = sWMetric;
    DateTimeUtc = dateTimeUtc;
    Value = value;
  }

  public string SWMetric { get; set; }
  public DateTime DateTimeUtc { get; set; }
  public decimal Value { get; set; }
}

public static class PowerStateHelper
{
  /// <summary>
  /// PowerState is a class with sequential layout, so the runtime passes it to the native function
  /// as a pointer to its fields.
  /// </summary>
  [DllImport("Kernel32", EntryPoint = "GetSystemPowerStatus")]
  private static extern bool GetSystemPowerStatusByRef(PowerState sps);

  /// <summary>
  /// Only Windows and macOS are actually queried. Linux and every other platform return Unknown.
  /// </summary>
  public static ACLineStatus GetPowerStatus()
  {
    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
    {
      return GetWindowsPowerStatus();
    }
    else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
    {
      return GetMacPowerStatus();
    }
    else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
    {
      return ACLineStatus.Unknown;
    }
    else
    {
      return ACLineStatus.Unknown;
    }
  }

  /// <summary>
  /// Returns Unknown if the native call reports failure or anything throws.
  /// </summary>
  private static ACLineStatus GetWindowsPowerStatus()
  {
    try
    {
      PowerState ps = new PowerState();
      if (GetSystemPowerStatusByRef(ps))
      {
        return ps.ACLineStatus;
      }
    }
    catch (Exception ex)
    {
    }

    return ACLineStatus.Unknown;
  }

  /// <summary>
  /// Tries pmset first: "AC Power" in the output means Online and "Battery Power" means Offline. If
  /// neither text appears or the command fails, it falls back to system_profiler JSON. Any
  /// exception outside JSON parsing yields Unknown.
  /// </summary>
  private static ACLineStatus GetMacPowerStatus()
  {
    try
    {
      using (var process = Process.Start(new ProcessStartInfo()
             {
               FileName = "pmset",
               Arguments = "-g ps",
               RedirectStandardOutput = true,
               RedirectStandardError = true,
               UseShellExecute = false,
               CreateNoWindow = true
             }))
      {
        if (process != null)
        {
          // Reading standard output to the end before WaitForExit keeps the child process from
          // blocking on a full output pipe.
          string output = process.StandardOutput.ReadToEnd();
          process.WaitForExit();

          if (process.ExitCode == 0)
          {
            if (output.Contains("AC Power"))
              return ACLineStatus.Online;
            if (output.Contains("Battery Power"))
              return ACLineStatus.Offline;
          }
        }
      }

      // Alternative approach for Mac - check if the battery is charging via system_profiler
      using (var process = Process.Start(new ProcessStartInfo()
             {
               FileName = "system_profiler",
               Arguments = "SPPowerDataType -json",
               RedirectStandardOutput = true,
               RedirectStandardError = true,
               UseShellExecute = false,
               CreateNoWindow = true
             }))
      {
        if (process != null)
        {
          string output = process.StandardOutput.ReadToEnd();
          process.WaitForExit();

          if (process.ExitCode == 0)
          {
            try
            {
              // Parse JSON response
              using (JsonDocument document = JsonDocument.Parse(output))
              {
                var root = document.RootElement;
                if (root.TryGetProperty("SPPowerDataType", out var powerData) &&
                    powerData.GetArrayLength() > 0)
                {
                  // Check charging status
                  var powerInfo = powerData[0];
                  if (powerInfo.TryGetProperty("sppower_ac_charger_information", out var acInfo) &&
                      acInfo.TryGetProperty("sppower_ac_charger_connected", out var isConnected))
                  {
                    // Only the exact string "Yes" counts as Online. If the value is not a JSON
                    // string, GetString throws, and the outer catch turns that into Unknown.
                    return isConnected.GetString() == "Yes"
                      ? ACLineStatus.Online
                      : ACLineStatus.Offline;
                  }
                }
              }
            }
            catch (JsonException)
            {
              // JSON parsing failed
            }
          }
        }
      }
    }
    catch (Exception ex)
    {
    }

    return ACLineStatus.Unknown;
  }

  /// <summary>
  /// Tries four sources in order, and the first one that gives an answer wins. These are sysfs
  /// supplies whose type is Mains or ADP1, then supply folders named AC or ADP, then acpi -a
  /// output, then upower output. If none gives an answer, or anything throws, it returns Unknown.
  /// </summary>
  private static ACLineStatus GetLinuxPowerStatus()
  {
    try
    {
      // Method 1: Check power_supply directory
      string powerSupplyPath = "/sys/class/power_supply";
      if (Directory.Exists(powerSupplyPath))
      {
        // Look for AC power source
        string[] powerSources = Directory.GetDirectories(powerSupplyPath);
        foreach (string source in powerSources)
        {
          string typePath = Path.Combine(source, "type");
          string onlinePath = Path.Combine(source, "online");

          if (File.Exists(typePath) && File.Exists(onlinePath))
          {
            string type = File.ReadAllText(typePath).Trim();
            string online = File.ReadAllText(onlinePath).Trim();

            // "Mains" is the AC adapter in Linux
            if (type.Equals("Mains", StringComparison.OrdinalIgnoreCase) ||
                type.Equals("ADP1", StringComparison.OrdinalIgnoreCase))
            {
              // Only "1" counts as Online, so any other content, such as "0", reads as Offline.
              return online == "1" ? ACLineStatus.Online : ACLineStatus.Offline;
            }
          }
        }

        // If we couldn't find a specific AC power source, check any source named "AC" or with "AC" in the path
        foreach (string source in powerSources)
        {
          string name = Path.GetFileName(source);
          if (name.StartsWith("AC", StringComparison.OrdinalIgnoreCase) ||
              name.StartsWith("ADP", StringComparison.OrdinalIgnoreCase))
          {
            string onlinePath = Path.Combine(source, "online");
            if (File.Exists(onlinePath))
            {
              return File.ReadAllText(onlinePath).Trim() == "1"
                ? ACLineStatus.Online
                : ACLineStatus.Offline;
            }
          }
        }
      }

      // Method 2: Try with ACPI
      using (var process =
             Process.Start(new ProcessStartInfo()
             {
               FileName = "acpi",
               Arguments = "-a",
               RedirectStandardOutput = true,
               RedirectStandardError = true,
               UseShellExecute = false,
               CreateNoWindow = true
             }))
      {
        if (process != null)
        {
          string output = process.StandardOutput.ReadToEnd();
          process.WaitForExit();

          if (process.ExitCode == 0)
          {
            if (output.Contains("on-line"))
              return ACLineStatus.Online;
            if (output.Contains("off-line"))
              return ACLineStatus.Offline;
          }
        }
      }

      // Method 3: Try with upower
      using (var process = Process.Start(new ProcessStartInfo()
             {
               FileName = "upower",
               Arguments = "-i $(upower -e | grep 'ADP\\|ACA\\|AC0')",
               RedirectStandardOutput = true,
               RedirectStandardError = true,
               UseShellExecute = false,
               CreateNoWindow = true
             }))
      {
        if (process != null)
        {
          string output = process.StandardOutput.ReadToEnd();
          process.WaitForExit();

          if (process.ExitCode == 0)
          {
            // Both texts can appear anywhere in the output. Because this check runs first, output
            // containing both "true" and "false" is read as Online.
            if (output.Contains("online:") && output.Contains("true"))
              return ACLineStatus.Online;
            if (output.Contains("online:") && output.Contains("false"))
              return ACLineStatus.Offline;
          }
        }
      }
    }
    catch (Exception ex)
    {
    }

    return ACLineStatus.Unknown;
  }

  /// <summary>
  /// The field order must match the native power status structure, because the native call fills
  /// the memory in this order. The private fields are never read; they only hold the space for the
  /// native values that follow ACLineStatus.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  public class PowerState
  {
    public ACLineStatus ACLineStatus;
    private byte BatteryFlag;
    private byte BatteryLifePercent;
    private byte Reserved1;
    private int BatteryLifeTime;
    private int BatteryFullLifeTime;
  }
}
