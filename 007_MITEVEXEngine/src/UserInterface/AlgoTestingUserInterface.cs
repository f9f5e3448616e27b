/*
 * Implements the engine's user-interface contract without showing anything. Messages and toasts go
 * to the injected logger at debug level. The icon, toast type and caption formatting are ignored,
 * and the two sleep-control methods finish at once.
 */
using MITEVEX.Models.Interfaces;
using System.Threading.Tasks;

namespace MITEVEX.Engine.UserInterface;

public class AlgoTestingUserInterface : IEngineRequiredUserInterface
{
	readonly ILogger _logger;

	public AlgoTestingUserInterface(ILogger logger)
	{
		_logger = logger;
	}

	public Task AllowReloadOnParallelsAfterSleepControl()
	{
		return Task.CompletedTask;
	}

	public async Task ShowMessage(string text, string caption, EngineIcon icon)
	{
		await _logger.Debug($"AlgoTestingUserInterface: {text}. {caption}.");
	}

	/// <summary>
	/// Only logs the message and caption; nothing here ends the process.
	/// </summary>
	public async Task ShowMessageAndExit(string message, string caption)
	{
		await _logger.Debug($"AlgoTestingUserInterface: {message}. {caption}.");
	}

	public Task ShowParallelsAfterSleepControl()
	{
		return Task.CompletedTask;
	}

	public async Task ShowToast(string msg, ToastType type)
	{
		await _logger.Debug("AlgoTestingUserInterface toast notification: " + msg + ".");
	}
}
