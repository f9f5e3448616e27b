/*
 * Result of a request to send algo logs. Success carries the algo's Guid as a string plus its
 * info; failure carries only an error message and leaves both of those null.
 */
using System;
using System.Text.Json.Serialization;
using MITEVEX.Models.DTO.Algo.Execution;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    public class SendAlgoLogsFeedback
    {
        [JsonInclude] public string Guid { get; protected set; }
        [JsonInclude] public AlgoInfoDTO AlgoInfo { get; protected set; }
        [JsonInclude] public bool Success { get; protected set; }
        [JsonInclude] public string ErrorMessage { get; protected set; }

        [JsonConstructor]
        private SendAlgoLogsFeedback()
        {
        }

        public SendAlgoLogsFeedback(Guid guid, AlgoInfoDTO algoInfo)
        {
            // Stored as the hyphenated 36-character text that Guid.ToString produces.
            Guid = guid.ToString();
            AlgoInfo = algoInfo;
            Success = true;
        }

        public SendAlgoLogsFeedback(string errorMessage)
        {
            Success = false;
            ErrorMessage = errorMessage;
        }
    }
}
