/*
 * Serves the exposures section of the Telegram bot by sending a fixed placeholder text for the
 * init command. Callback queries, messages and cleanup do nothing, and message handling always
 * reports false.
 */
using System.Threading.Tasks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models;
using MITEVEX.Models.Interfaces;
using Telegram.BotAPI.AvailableTypes;

namespace MITEVEX.Engine.TelegramBot.Controllers
{
	public class ExposuresTelegramController : BaseTelegramController
	{
		public ExposuresTelegramController(ILogger logger, SubWay subWay, SWFunnel sWFunnel, IEngineSettingsService engineSettingsService)
			: base(logger, subWay, sWFunnel, engineSettingsService)
		{
		}

		public override Task HandleCallbackQuery(CallbackQuery update, string path, CallbackQueryCallbackData data)
		{
			return Task.CompletedTask;
		}

		public override Task<bool> HandleMessage(Message update)
		{
			return Task.FromResult(false);
		}

		public override async Task RunInitCommand(long chatId)
		{
			// Each call sends a new message; unlike the orders controller, no per-chat message id
			// is stored for later edits.
			await SWTelegramBot.StaticSendMessageAsync(chatId, "Nice find, exposures coming soon...", true, gar);
		}

		public override Task CleanUp(long chatId)
		{
			return Task.CompletedTask;
		}
	}
}
