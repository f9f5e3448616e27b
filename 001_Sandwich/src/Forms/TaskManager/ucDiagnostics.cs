using System.Windows.Forms;
using Sandwich.ServiceProviders;

namespace Sandwich.Forms.TaskManager;

/// <summary>
/// The Diagnostics view of the Task Manager: the diagnostic tool, shown inside the view.
/// </summary>
public class ucDiagnostics : UserControl
{
	public ucDiagnostics()
	{
		var tool = new frmDiagnosticTool(WinFormsServiceProvider.CredentialsManager.SignedInUser)
		{
			TopLevel = false,
			FormBorderStyle = FormBorderStyle.None,
			Dock = DockStyle.Fill,
		};
		Controls.Add(tool);
		tool.Show();
		// The Task Manager can still be open when the program ends, so the tool is closed then: its
		// FormClosing stops the log lines, which could no longer reach its text box.
		Application.ApplicationExit += (s, e) => tool.Close();
	}
}
