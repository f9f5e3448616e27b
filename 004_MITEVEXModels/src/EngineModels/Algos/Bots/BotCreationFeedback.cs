/*
 * Reports the outcome of creating a bot. The success constructor sets Success and the bot's Guid
 * string; the failure constructor clears Success and keeps the exception. The private constructor
 * lets System.Text.Json rebuild it.
 */
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Bots
{
    public class BotCreationFeedback
    {
        public string Guid { get; set; }
        [JsonInclude] public bool Success { get; protected set; }
        [JsonInclude] public Exception Exception { get; protected set; }

        [JsonConstructor]
        private BotCreationFeedback()
        {
        }

        public BotCreationFeedback(string guid)
        {
            Success = true;
            Guid = guid;
        }

        public BotCreationFeedback(Exception exception)
        {
            Success = false;
            Exception = exception;
        }
    }
}
