using System.Threading.Tasks;

namespace MITEVEX.Engine.UserInterface;

/// <summary>
/// What the engine asks of the program's user interface: messages, toasts and the prompts shown
/// after the computer wakes from sleep.
/// </summary>
public interface IEngineRequiredUserInterface
{
	Task AllowReloadOnParallelsAfterSleepControl();
	Task ShowParallelsAfterSleepControl();
	Task ShowMessage(string text, string caption, EngineIcon icon);
	Task ShowMessageAndExit(string message, string caption);
	Task ShowToast(string msg, ToastType type);
}
