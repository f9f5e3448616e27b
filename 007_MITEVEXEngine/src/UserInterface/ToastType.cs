namespace MITEVEX.Engine.UserInterface;

/// <summary>
/// The kind of a toast, which sets its colour and icon.
/// </summary>
public enum ToastType
{
	None,
	Info,
	Success,
	Success_Generic,
	Warning,
	Error,
	Failure_Generic,
	Rejection,
	Critical,
	Fatal,
	Logging,
	Message,
	SysMessage,
	Simple,
	Update,
	Fill,
	Confirmation,
	AddAlert,
	AutomationNotification,
}
