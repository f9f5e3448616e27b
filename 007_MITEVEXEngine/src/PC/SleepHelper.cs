using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using MITEVEX.Models.Enums;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.PC
{
    /// <summary>
    /// Reports whether the PC is set to sleep and raises events when it goes to sleep or wakes.
    /// Sleep settings are read with powercfg and the events come from SystemEvents, on Windows only.
    /// </summary>
    public class SleepHelper : ISleepHelper
    {
        private readonly ILogger _logger;

        public event EventHandler? ComputerWokeUpAfterSleep;
        public event EventHandler? StopAllRunningAlgosBecauseComputerWentToSleep;

        public SleepHelper(ILogger logger)
        {
            _logger = logger;
            if (OperatingSystem.IsWindows())
                SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            if (e.Mode == PowerModes.Suspend)
                StopAllRunningAlgosBecauseComputerWentToSleep?.Invoke(this, EventArgs.Empty);
            else if (e.Mode == PowerModes.Resume)
                ComputerWokeUpAfterSleep?.Invoke(this, EventArgs.Empty);
        }

        public async Task<(bool?, int, ACLineStatus)> ComputerIsSetToSleep()
        {
            var acLineStatus = PowerStateHelper.GetPowerStatus();
            if (!OperatingSystem.IsWindows())
                return (null, -1, acLineStatus);
            try
            {
                var psi = new ProcessStartInfo("powercfg", "/query SCHEME_CURRENT SUB_SLEEP STANDBYIDLE")
                {
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                    CreateNoWindow = true,
                };
                using var process = Process.Start(psi);
                var output = await process.StandardOutput.ReadToEndAsync();
                process.WaitForExit();
                // The AC or DC index, in seconds; 0 means never.
                var label = acLineStatus == ACLineStatus.Offline ? "DC" : "AC";
                var match = Regex.Match(output, label + @" Power Setting Index:\s*0x([0-9a-fA-F]+)");
                if (!match.Success)
                    return (null, -1, acLineStatus);
                var seconds = Convert.ToInt32(match.Groups[1].Value, 16);
                return seconds == 0 ? (false, -1, acLineStatus) : (true, seconds / 60, acLineStatus);
            }
            catch (Exception ex)
            {
                await _logger.Error(ex, nameof(ComputerIsSetToSleep));
                return (null, -1, acLineStatus);
            }
        }

        [Flags]
        private enum ExecutionState : uint
        {
            Continuous = 0x80000000,
            SystemRequired = 0x00000001,
        }

        [DllImport("kernel32.dll")]
        private static extern uint SetThreadExecutionState(ExecutionState state);

        public void PreventComputerSleep()
        {
            if (OperatingSystem.IsWindows())
                SetThreadExecutionState(ExecutionState.Continuous | ExecutionState.SystemRequired);
        }

        public void AllowComputerSleep()
        {
            if (OperatingSystem.IsWindows())
                SetThreadExecutionState(ExecutionState.Continuous);
        }
    }
}
