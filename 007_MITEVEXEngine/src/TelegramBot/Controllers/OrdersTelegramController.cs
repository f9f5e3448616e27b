/*
 * Builds the Telegram orders screen: a header, then one block per active order that is not an
 * execution algo order, and a home button row. On a callback, the pressed message is first checked
 * against the id stored for that chat, and then the screen is redrawn through RunInitCommand.
 * BaseSendOrUpdate gets the same per-chat dictionary. Text messages are never handled here, and
 * cleanup does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models;
using Telegram.BotAPI.AvailableTypes;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.TelegramBot.Controllers
{
	public class OrdersTelegramController : BaseTelegramController
	{
		/// <summary>
		/// Maps each chat to the message id of its orders screen, and is passed to both the
		/// callback check and BaseSendOrUpdate.
		/// </summary>
		private SWConcDictionary<long, int> _chatIdToMessageId = new SWConcDictionary<long, int>();

		public OrdersTelegramController(ILogger logger, SubWay subWay, SWFunnel swFunnel, IEngineSettingsService engineSettingsService)
			: base(logger, subWay, swFunnel, engineSettingsService)
		{
		}

		public override async Task HandleCallbackQuery(CallbackQuery update, string path, CallbackQueryCallbackData data)
		{
			// Callbacks with no message or chat are dropped before update.Message.Chat.Id is read.
			if (update.Message?.Chat == null)
			{
				return;
			}

			await EnsureExpectedMessageIdMatchesCallbackMessageId(_chatIdToMessageId, update, path);

			await RunInitCommand(update.Message.Chat.Id);
		}

		public override Task<bool> HandleMessage(Message update)
		{
			return Task.FromResult(false);
		}

		public override async Task RunInitCommand(long chatId)
		{
			var initMessage = GetOrdersMainMessageText();

			var keyboardButtons = new List<List<InlineKeyboardButton>>()
			{
				HomeButtonRow
			};

			await BaseSendOrUpdate(_chatIdToMessageId, chatId, initMessage, keyboardButtons);
		}

		public override Task CleanUp(long chatId)
		{
			return Task.CompletedTask;
		}

		private string GetOrdersMainMessageText()
		{
			// ExecutionAlgoOrder is compared with true, so a null value counts as a normal order
			// and is kept.
			var telOrders = TelegramDataProvider.GetOrders(_sWFunnel).Where(x => x.IsActive && x.ExecutionAlgoOrder != true);

			var settings = _engineSettingsService.GetEngineSettingsClone();
			// The settings come from a clone, and when testnets are excluded only orders on the
			// Live exchange site remain.
			if (settings.TelegramSettings.ExcludeTestnets)
			{
				telOrders = telOrders.Where(x => x.ExchangeSite == ExchangeSite.Live);
			}

			// The query is deferred, so each Count() call and the loop run the filters again.
			if (telOrders.Count() == 0)
			{
				return $"{GetHeaderText("🛒 Orders", "", pin: true)}\r\n\r\nYou do not have any open orders";
			}

			// Newlines around each order block leave a blank line between blocks.
			var println = $"{GetHeaderText("🛒 Orders", "", pin: true)}\r\n\r\n# of orders: {telOrders.Count()}\r\n";
			foreach (var to in telOrders)
			{
				println += Environment.NewLine;
				println += BuildOrderString(to);
				println += Environment.NewLine;
			}

			return println;
		}

		private string BuildOrderString(TelegramOrder order)
		{
			var total = 100;

			var baseCcy = EngineUtils.ConvertToSymbolWherePossible(_engineSettingsService.GetUserBaseCurrency());

			var sideCell = $"Side:{order.BuySell}  ";
			// longest tracks the widest of the four cells so that all of them can be padded to one
			// width, which keeps the two-cell rows aligned.
			int longest = sideCell.Length;

			var quantity = TelegramUtils.FormatValue(order.QuantityExchange, TelegramFormatting.Magnitude)?.ToString() ?? "-";
			var quantityUnit = order.QuantityExchangeUnit.ToString();
			var quantityCell = $"Qty:{quantity}({quantityUnit})  ";

			if (quantityCell.Length > longest)
			{
				longest = quantityCell.Length;
			}

			var price = TelegramUtils.FormatValue(order.Price, TelegramFormatting.Magnitude)?.ToString() ?? "-";
			var quoteCurrency = order.QuoteCurrency.ToString();
			var priceCell = $"Pr:{price}({quoteCurrency})  ";

			if (priceCell.Length > longest)
			{
				longest = priceCell.Length;
			}

			// For example, 2.5 filled of 10 gives 0.25 * 100 = 25 before formatting, and a null
			// from FormatValue shows as "-".
			var percentFilled = TelegramUtils.FormatValue((order.FilledQuantity / order.QuantityExchange) * total, TelegramFormatting.TwoDecimals)?.ToString() ?? "-";
			var filledCell = $"Filled:{percentFilled}%  ";

			if (filledCell.Length > longest)
			{
				longest = filledCell.Length;
			}

			sideCell = sideCell.TruncateAndStuff(longest);
			quantityCell = quantityCell.TruncateAndStuff(longest);
			priceCell = priceCell.TruncateAndStuff(longest);
			filledCell = filledCell.TruncateAndStuff(longest);

			// The backticks mark the block as code in Markdown, so the padded cells line up in a
			// fixed-width font.
			var message = $"`🛒 {order.SymbolExchange} ({order.ExchangeName})\r\n{sideCell}{quantityCell}\r\n{priceCell}{filledCell}`";
			return message;
		}
	}
}
