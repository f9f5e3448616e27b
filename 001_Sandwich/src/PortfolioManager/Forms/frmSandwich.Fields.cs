/*
 * Declares state fields for the form: an email service, a thread-pool timer and five menu items,
 * four of them standard ToolStripMenuItem instances and one of the custom swToolStripMenuItem
 * type.
 */
using Microsoft.Win32;
using Newtonsoft.Json;

using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;
using MITEVEX.Engine;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Automations;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Time;

using MITEVEX.WebService.Models;

using System.Text.Json.Nodes;

using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Engine.Emails;
using MITEVEX.Models.UtilitiesModels;
using Sandwich.PortfolioManager.Forms.HelperForms;
using Sandwich.PortfolioManager.Forms.TradeDMA;
using Sandwich.SupportTools.Utilities;

namespace Sandwich.PortfolioManager.Forms;

public partial class frmSandwich : Form
{
	private EmailService _emailService;
	/// <summary>
	/// Its callbacks run on thread-pool threads, not the UI thread, so any control access from them
	/// must be marshalled through Invoke or BeginInvoke.
	/// </summary>
	private System.Threading.Timer _testTimer;
	private ToolStripMenuItem orderAuditToolStripMenuItem;
	private ToolStripMenuItem sendLogsToolStripMenuItem;
	private swToolStripMenuItem miOrderAudit;
	private ToolStripMenuItem automationsPopupToolStripMenuItem;
	private ToolStripMenuItem miViewSubscriptions;

	#region Hotkeys

	#endregion

	#region Closing Offer

	#endregion
}
