/*
 * Part of the user settings form. It paints preview tiles on the two quick-trading-view radio
 * buttons, opens a Telegram help link, and builds and removes rows in the authorized Telegram
 * accounts panel. Each row is a Panel tagged with its TelegramUser, holding a name label and an
 * "X" label tagged with the same user. Clicking the "X" finds the panel with the matching tag,
 * removes it and enables the footer's accept button. The paint and link handlers log exceptions
 * instead of rethrowing them.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Google.Authenticator;

using Sandwich.CustomControls;
using Sandwich.Forms;
using Sandwich.Theming;

using MITEVEX.Engine;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.TelegramBot;


using WeifenLuo.WinFormsUI.Docking;
using MITEVEX.Models.EngineModels;

namespace Sandwich.PortfolioManager.Forms
{
	public partial class frmUserSettings : Form
	{
		private void rbtnQuickTradingView_Paint(object sender, PaintEventArgs e)
		{
			try
			{
				if (sender is not RadioButton rbtn)
				{
					return;
				}
				var graphics = e.Graphics;
				var Pad = 4;
				// The area is inset by Pad on each side, with one pixel less in width and height
				// so the checked outline from DrawRectangle (width+1 pixels wide) stays inside the
				// control. For example, a 60x45 button gives a 51x36 area.
				var colorArea = new Rectangle(Pad, Pad, rbtn.Width - (2 * Pad + 1), rbtn.Height - (2 * Pad + 1));

				if (rbtn == rbtnSimpleView)
				{
					// Simple view is a 3-row by 2-column grid with a green left column and a red
					// right column. For a width of 51, each tile is (51-12)/2 = 19 pixels wide.
					var area_height = (colorArea.Height - Pad * 3) / 3;
					var area_width = (colorArea.Width - Pad * 3) / 2;
					for (int i = 0; i < 3; i++)
					{
						for (int j = 0; j < 2; j++)
						{
							var area_color = j == 0 ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
							if (!rbtn.Checked)
							{
								// Alpha 70 dims the tiles of the unchecked button.
								area_color = Color.FromArgb(70, area_color);
							}
							var r = new Rectangle(colorArea.Left + area_width * j + Pad * (j + 1), colorArea.Top + area_height * i + Pad * (i + 1), area_width, area_height);
							graphics.FillRectangle(new SolidBrush(area_color), r);
						}
					}
				}
				else
				{
					// The other view uses a 5x6 cell grid, with columns 0-2 green and 3-5 red.
					// Rows 0 and 3 draw 2x2 tiles at columns 0 and 3, plus single cells at columns
					// 2 and 5. Rows 1 and 4 draw only columns 2 and 5. Row 2 draws tiles three
					// cells wide at columns 0 and 3. The cells those larger tiles cover are
					// skipped.
					var area_height = (colorArea.Height - Pad * 5) / 5;
					var area_width = (colorArea.Width - Pad * 6) / 6;
					for (int i = 0; i < 5; i++)
					{
						for (int j = 0; j < 6; j++)
						{
							var width = area_width;
							var height = area_height;
							if ((i == 0 || i == 3) && (j == 1 || j == 4))
							{
								continue;
							}
							else if ((i == 1 || i == 4) && (j != 2 && j != 5))
							{
								continue;
							}
							else if (i == 2 && (j != 0 && j != 3))
							{
								continue;
							}
							else if ((i == 0 || i == 3) && (j != 2 && j != 5))
							{
								width = area_width * 2 + Pad;
								height = area_height * 2 + Pad;
							}
							else if (i == 2)
							{
								width = area_width * 3 + 2 * Pad;
							}
							var area_color = j < 3 ? ThemeColors.PositiveGreen : ThemeColors.NegativeRed;
							if (!rbtn.Checked)
							{
								area_color = Color.FromArgb(70, area_color);
							}
							var r = new Rectangle(colorArea.Left + area_width * j + Pad * (j + 1), colorArea.Top + area_height * i + Pad * (i + 1), width, height);
							graphics.FillRectangle(new SolidBrush(area_color), r);
						}
					}
				}

				if (rbtn.Checked)
				{
					graphics.DrawRectangle(new Pen(ThemeColors.RBTN_CheckedColor), colorArea);
				}
			}
			catch(Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error_UI(ex, "rbtnQuickTradingView_Paint");
			}
		}

		private void lnkWhatsThis_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// UseShellExecute is needed so the link opens in the system's default handler
				// rather than being run as an executable.
				Process.Start(new ProcessStartInfo
				{
					UseShellExecute = true,
					FileName = Statics.TelegramHelpLink,
				});
			}
			catch (Exception ex)
			{
				Loggers.Instance?.LoggerSync?.Error(ex, "lnkWhatsThis_LinkClicked");
			}
		}

		private async void btnTelegramAuthUser_Click(object sender, EventArgs e)
		{
		}

		private void TelegramAddAuthorizedUserPanel(TelegramUser item)
		{
			var pnlItem = new Panel();

			var lblName = new swLabel
			{
				LabelType = swLabel.Type.PlainText,
				Text = $"{item}",
				Dock = DockStyle.Fill,
				AutoSize = false,
			};
			lblName.AutoEllipsis = true;

			var lblDelete = new swLabel
			{
				LabelType = swLabel.Type.PlainText,
				Text = "X",
				Dock = DockStyle.Right,
				AutoSize = true,
				Tag = item,
			};
			lblDelete.AutoEllipsis = true;
			lblDelete.Click += TelegramRemoveAuthorizedUser_Click;

			pnlItem.Dock = DockStyle.Top;
			pnlItem.Margin = new Padding(5);
			// The row height follows the name label's height.
			pnlItem.Height = lblName.Height;
			pnlItem.Tag = item;
			pnlItem.Controls.Add(lblName);
			pnlItem.Controls.Add(lblDelete);

			pnlTelegramAuthorizedAccounts.Controls.Add(pnlItem);
		}

		private void TelegramRemoveAuthorizedUser_Click(object sender, EventArgs e)
		{
			if (sender is swLabel lbl)
			{
				var user = lbl.Tag as TelegramUser;
				if (user is not null)
				{
					Panel? pnlItem = null;
					foreach (var c in pnlTelegramAuthorizedAccounts.Controls)
					{
						if (c is Panel panel)
						{
							var pnlUser = panel.Tag as TelegramUser;
							// The first panel whose tag equals the clicked label's user is
							// removed. If no panel matches, nothing changes.
							if (pnlUser is not null && pnlUser == user)
							{
								pnlItem = panel;
								break;
							}
						}
					}
					if (pnlItem is not null)
					{
						pnlTelegramAuthorizedAccounts.Controls.Remove(pnlItem);
						// Detaches the handler from the removed row's label.
						lbl.Click -= TelegramRemoveAuthorizedUser_Click;
						ucFooter.AcceptButtonEnabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
