using HighCharts.Wrapper;
using Microsoft.DotNet.DesignTools.Server;
using Newtonsoft.Json;
using Sandwich.CustomControls;
using Sandwich.DataModels.EOSManager;
using Sandwich.ExchangeConnectors.Properties;
using Sandwich.PortfolioManager.AzureSQLServicesEF;
using Sandwich.PortfolioManager.BaseClasses;
using Sandwich.PortfolioManager.Forms.Account;
using Sandwich.PortfolioManager.Forms.Algos;
using Sandwich.PortfolioManager.Forms.Logging;
using Sandwich.PortfolioManager.Forms.PaperTradingControls;
using Sandwich.PortfolioManager.Forms.ProductSelecting;
using Sandwich.PortfolioManager.SQLiteServices;
using Sandwich.TelegramAlerts;
using Sandwich.Utilities;
using SandwichGUI;
using MITEVEX.Engine.BackTesting;
using MITEVEX.Engine.Caching;
using MITEVEX.Engine.Emails;
using MITEVEX.Engine.Encryption;
using MITEVEX.Engine.ExchangesAndProducts.Abstract;
using MITEVEX.Engine.ExchangesAndProducts.Delta1.Models;
using MITEVEX.Engine.ExchangesAndProducts.Services;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Managers;
using MITEVEX.Engine.RiskManagement;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.Access;
using MITEVEX.Models.Analytics;
using MITEVEX.Models.ExchangeDbConfig;
using MITEVEX.Models.RequestDecks;
using MITEVEX.Models.SQLiteDatabase;
using MITEVEX.Models.SQLiteDatabase.UserConfigDatabase;
using SW.SQLConnectivity.EF;
using Telegram.BotAPI.AvailableBots;
using WeifenLuo.WinFormsUI.Docking;
using static MITEVEX.Engine.Performance.PerformanceComputation;

namespace Sandwich.PortfolioManager.Forms.Algos;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;
using SandwichUIControls.Stats;
using MITEVEX.Engine.AutoPiloting;
using MITEVEX.Engine.BackTesting.Settings;
using MITEVEX.Engine.ExchangesAndProducts;
using MITEVEX.Engine.Logging;
using MITEVEX.Engine.Managers;
using MITEVEX.Engine.Passwords;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.BackTesting;
using MITEVEX.Models.BackTesting.Settings;
using MITEVEX.Models.ExchangeDbConfig;
using MITEVEX.Models.SQLiteDatabase;
using MITEVEX.Models.SQLiteDatabase.AlgoConfigDatabase;
using MITEVEX.Models.SQLiteDatabase.UserConfigDatabase;

public partial class ucAlgoSummary: UserControl, IAlgoInsight
{
    private enum AlgoButtonText
    {
        None,
        Start,
        Stop,
        CancelOrders,
        Clear,
        Delete,
        LoadAccount,
        Loading,
        Unknown
    }

    /// <summary>
    /// Zips the selected algo's cache and log files, emails them as an issue report, and records
    /// when logs were last sent. Does nothing unless exactly one row is selected.
    /// </summary>
    private async void miSendAlgoCache_Click(object? sender, EventArgs e)
    {
        try
        {
            // The user is read before the row check, so a missing sign-in fails even when nothing
            // is selected; the outer catch reports it.
            var signedInUser = MITEVEX.Engine.Credentials.CredentialsManager.Instance.SignedInUser;

            if (signedInUser == null)
            {
                throw new Exception("Signed in user is not set. Devs Investigate");
            }

            if (dgv.SelectedRows.Count == 1 && dgv.SelectedRows[0].DataBoundItem is AlgoDisplaySummary algoDisplaySummary)
            {
                if (!GetAlgoCacheAndLogFilePath(algoDisplaySummary, out var cachedFiles))
                {
                    swMessageBox.Show("Could not find algo cache file. Please contact support: support@vendor.example", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                string subject = "Algo Issue Report";
                string body = algoDisplaySummary.Name ?? "";
                body += Environment.NewLine + $"{algoDisplaySummary.Exchange}";
                body += Environment.NewLine + algoDisplaySummary.Symbol;

                // The zip sits beside the cache folder, not inside it. That keeps it out of the
                // copied files, and the finally block deletes it whether or not sending works.
                var tempFile = $"{EngineStatics.ExecutionAlgoCacheFolder}.zip";

                try
                {
                    var emailService = new EmailService();

                    // Files are copied into a staging folder before zipping, so the zip is built
                    // from copies and not from the cache and log files themselves.
                    var tempDirectory = Path.Combine(EngineStatics.ExecutionAlgoCacheFolder, "TempCompression");
                    Directory.CreateDirectory(tempDirectory);

                    var tempDestinationFiles = new List<string>();

                    // A file that fails to copy is logged and skipped, so the report may carry
                    // fewer files than were found. If every copy fails, an empty list is still
                    // zipped and sent.
                    foreach (var sourceFile in cachedFiles)
                    {
                        try
                        {
                            var fileName = Path.GetFileName(sourceFile);

                            var destinationFile = Path.Combine(tempDirectory, fileName);

                            // Overwrite is on because the staging folder is never emptied, so
                            // files from an earlier report with the same name may still be there.
                            File.Copy(sourceFile, destinationFile, true);

                            tempDestinationFiles.Add(destinationFile);
                        }
                        catch (Exception innerEx)
                        {
                            Loggers.Instance?.LoggerSync?.Error(innerEx, "miSendAlgoCache_Click");
                        }
                    }

                    EngineUtils.CompressToZipFile(tempFile, tempDestinationFiles);

                    await emailService.SendLogs(signedInUser, subject, body, true, tempFile);

                    // Only set after SendLogs completes without throwing, so a failed send leaves
                    // the previous timestamp.
                    Sandwich.Forms.UserSettings.Instance.LogsLastSent = DateTime.Now;

                    swMessageBox.Show("Algo cache sent successfully", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    Loggers.Instance?.LoggerSync?.Error(ex, "miSendAlgoCache_Click");
                    // Send failures get their own message here; the outer catch only sees errors
                    // from before the zip step.
                    MessageBox.Show("Report failed to send. Please send an email to support@vendor.example", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    if (File.Exists(tempFile))
                    {
                        File.Delete(tempFile);
                    }
                }
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "miSendAlgoCache_Click");
        }
    }

    /// <summary>
    /// Opens direct market trading for the selected row's main algo. Nothing happens unless exactly
    /// one row is selected.
    /// </summary>
    async void miTradeDMA_Click(object? sender, EventArgs e)
    {
        try
        {
            if (dgv.SelectedRows.Count == 1 && dgv.SelectedRows[0].DataBoundItem is AlgoDisplaySummary algoDisplaySummary)
            {
                await SharedDisplayAlgoUIHelper.TradeDMA(algoDisplaySummary.MainAlgo);
            }
        }
        catch (Exception ex)
        {
            Loggers.Instance?.LoggerSync?.Error_UI(ex, "miTradeDMA_Click");
        }
    }
}
