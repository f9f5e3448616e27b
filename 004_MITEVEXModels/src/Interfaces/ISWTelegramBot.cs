/*
 * Declares a Telegram-style messaging bot that lets callers subscribe to received hello messages,
 * and send or delete messages by chat id.
 */
using MITEVEX.Models.EngineModels;

namespace MITEVEX.Models.Interfaces;

public interface ISWTelegramBot
{
    public void SubscribeToHelloMessageRecived(SWSubscribeType subscribeType, Func<HelloMessageBufferArgs, Task> callback);

    public Task<bool> DeleteMessageAsync(long chatId, int messageId, bool logFailure);

    public Task SendMessageAsync(long chatId, string message, bool showHomeScreenOnError);
}
