/*
 * A dialog that lists Telegram users who send a hello message to the running bot and returns the
 * ones the user checks. On load it warns and cancels if the bot is not running, then subscribes to
 * HelloMessageReceived. Each sender not already authorized is added to the checklist on the UI
 * thread. After the footer sets the dialog result, GetNewUsers reads the checked entries, and
 * Dispose unsubscribes from the bot.
 */
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.TelegramBot;

namespace Sandwich.CustomControls
{
	public partial class frmTelegramBotAuthUserForm : Form
	{
		public frmTelegramBotAuthUserForm()
		{
			InitializeComponent();
			SetColors();
			// Keeps the form's colours in step with theme switches after construction.
			Theming.ThemeColors.ThemeChanged += ThemeColors_ThemeChanged;
		}

		public List<HelloMessageArgs> GetNewUsers()
		{
			List<HelloMessageArgs> users = new List<HelloMessageArgs>();
			foreach (var checkedItem in clbUsers.CheckedItems)
			{
				// The list box items are the event args themselves, so only HelloMessageArgs
				// entries are returned.
				if (checkedItem is HelloMessageArgs user)
				{
					users.Add(user);
				}
			}
			return users;
		}

		private void ThemeColors_ThemeChanged(object sender, EventArgs e)
		{
			try
			{
				SetColors();
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void SetColors()
		{
			BackColor = Theming.ThemeColors.FRM_BackColor;
			panel2.BackColor = Theming.ThemeColors.TXT_UnderlineColor;
			this.Refresh();
		}

		private void swFormFooter1_Accept(object sender, EventArgs e)
		{
			try
			{
				this.DialogResult = DialogResult.OK;
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void swFormFooter1_Cancel(object sender, EventArgs e)
		{
			try
			{
				this.DialogResult = DialogResult.Cancel;
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void frmTelegramBotAuthUserForm_Load(object sender, EventArgs e)
		{
			try
			{
				if (!SWTelegramBot.Instance.IsRunning)
				{
					swMessageBox.Show("The bot needs to be running before you can authorize new users", "Bot not running");
					// Setting DialogResult on a modal form ends it with Cancel.
					this.DialogResult = DialogResult.Cancel;
				}
				SWTelegramBot.Instance.HelloMessageReceived += Instance_HelloMessageReceived;
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		private void Instance_HelloMessageReceived(object sender, HelloMessageArgs e)
		{
			try
			{
				// Senders already in the authorized list are skipped; an unauthorized sender who
				// says hello twice is listed twice.
				if (Forms.UserSettings.Instance.TelegramSecrets.AuthorizedUsers
					.Any(x => x.UserId == e.User.UserId))
				{
					return;
				}

				// The bot event may arrive off the UI thread, so the list is changed through
				// Invoke when needed.
				if (InvokeRequired)
				{
					Invoke(() => { clbUsers.Items.Add(e); });
				}
				else
				{
					clbUsers.Items.Add(e);
				}
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Detaches from the bot singleton so it no longer holds or calls into this form after
			// disposal.
			SWTelegramBot.Instance.HelloMessageReceived -= Instance_HelloMessageReceived;
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
