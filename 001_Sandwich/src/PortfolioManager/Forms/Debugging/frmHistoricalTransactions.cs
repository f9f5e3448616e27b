/*
 * Debug form with a Go button above Fills and Orders tabs; the button's click handler has an empty
 * body.
 */
using Newtonsoft.Json;
using MITEVEX.Engine.Credentials;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Windows.Forms;

namespace Sandwich.PortfolioManager.Forms.Debugging;

public partial class frmHistoricalTransactions : Form
{
		public frmHistoricalTransactions()
		{
				InitializeComponent();
		}

		private void button1_Click(object sender, EventArgs e)
		{

		}
}
