/*
 * Manual harness for BasicRateLimitModel. Construct builds the model, and the other buttons then
 * show a snapshot in the property grid, push an available count from textBox1, or enqueue one unit
 * before appending textBox2's number to the log box. Only Construct sets the model field, so the
 * other buttons must come after it. Before that, their calls throw and the error is only logged.
 */
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Logging;
using MITEVEX.WebService.Models;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Sandwich.Sandbox;

public partial class frmTestRateLimits : Form
{
    private BasicRateLimitModel _rateLimitModel;

    public frmTestRateLimits()
    {
        InitializeComponent();
    }

    private async void btnConstruct_Click(object sender, EventArgs e)
    {
        try
        {
            SyncContext syncContext = new EmptySyncContext(ExchangeName.GateIO);
            // The update button's RateLimitAvailable reuses these same three "1" strings.
            this._rateLimitModel = new BasicRateLimitModel(syncContext, "1", "1", "1", true, ExchangeName.BNC, 2, syncContext.DefaultPercentageQueueLengthToNotify);

        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnConstruct_Click));
        }
    }

    private async void btnGetSnapshot_Click(object sender, EventArgs e)
    {
        try
        {
            RateLimitSnapshot snapshot = await this._rateLimitModel.GetSnapshot();

            this.propertyGrid1.SelectedObject = snapshot;

        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnGetSnapshot_Click));
        }
    }

    private void btnUpdateAvailable_Click(object sender, EventArgs e)
    {
        try
        {
            // Non-numeric text throws here and is logged, so no update is sent.
            int available = Convert.ToInt32(this.textBox1.Text);

            RateLimitAvailable rateLimitAvailable = new RateLimitAvailable("1", "1", "1", available);
            this._rateLimitModel.Update(rateLimitAvailable);
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnUpdateAvailable_Click));
        }
    }

    private async void btnEnqueue_Click(object sender, EventArgs e)
    {
        try
        {
            int number = Convert.ToInt32(this.textBox2.Text);

            // The simulated request runs only after the model's Enqueue task completes.
            await this._rateLimitModel.Enqueue(1);

            await Request(number);

        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error(ex, nameof(btnEnqueue_Click));
        }
    }

    private async Task<string> Request(int number)
    {
        await Task.Delay(100);

        string text = number.ToString();

        // The await resumes on the UI context, so the text box is written directly; each number
        // goes on its own line.
        this.textBox3.Text = $"{this.textBox3.Text}{text}{Environment.NewLine}";

        return text;
    }
}
