/*
 * Forwards each engine user-interface call to a target interface that is supplied after
 * construction. Every public method first awaits EnsureInterfaceIsSet. That check logs an error
 * and throws until SetEngineRequiredUserInterface has been called, so callers must set the target
 * before any message, toast or sleep-control call.
 */
namespace MITEVEX.Engine.UserInterface;

using MITEVEX.Models.Interfaces;
using System;
using System.Threading.Tasks;

public class EngineRequiredUserInterface : IEngineRequiredUserInterface
{
	/// <summary>
	/// Stays null until SetEngineRequiredUserInterface runs. Every forwarding method reads it at
	/// call time.
	/// </summary>
	IEngineRequiredUserInterface _engineRequiredUserInterface;
	readonly ILogger _logger;

	public EngineRequiredUserInterface(ILogger logger) 
	{
		_logger = logger;
	}

	/// <summary>
	/// Replaces any earlier target, so later calls go to the newest one.
	/// </summary>
	public void SetEngineRequiredUserInterface(IEngineRequiredUserInterface engineRequiredUserInterface)
	{
		_engineRequiredUserInterface = engineRequiredUserInterface;
	}

	/// <summary>
	/// Logs before throwing so that the failure is recorded even if the caller swallows the
	/// exception.
	/// </summary>
	async Task EnsureInterfaceIsSet()
	{
		if (_engineRequiredUserInterface == null)
		{
			const string msg = "Please set the interface required by the engine on WinFormsServiceProvider.EngineRequiredUserInterface before using it. Fatal Error.";
			await _logger.Error(msg, "EnsureInterfaceIsSet");
			throw new Exception(msg);
		}
	}

	public async Task AllowReloadOnParallelsAfterSleepControl()
	{
		await EnsureInterfaceIsSet();
		if (_engineRequiredUserInterface != null)
		{
			await _engineRequiredUserInterface.AllowReloadOnParallelsAfterSleepControl();
		}
	}

	public async Task ShowParallelsAfterSleepControl()
	{
		await EnsureInterfaceIsSet();
		if (_engineRequiredUserInterface != null)
		{
			await _engineRequiredUserInterface.ShowParallelsAfterSleepControl();
		}
	}

	public async Task ShowMessage(string text, string caption, EngineIcon icon)
	{
		await EnsureInterfaceIsSet();
		if (_engineRequiredUserInterface != null)
		{
			await _engineRequiredUserInterface.ShowMessage(text, caption, icon);
		}
	}

	public async Task ShowMessageAndExit(string message, string caption)
	{
		await EnsureInterfaceIsSet();
		if (_engineRequiredUserInterface != null)
		{
			await _engineRequiredUserInterface.ShowMessageAndExit(message, caption);
		}
	}

	public async Task ShowToast(string msg, ToastType type)
	{
		await EnsureInterfaceIsSet();
		if (_engineRequiredUserInterface != null)
		{
			await _engineRequiredUserInterface.ShowToast(msg, type);
		}
	}
}
