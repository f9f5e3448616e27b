using MITEVEX.Models.EngineModels.API;
using System;
using System.Text.Json.Serialization;

namespace MITEVEX.Models.EngineModels.Algos.Execution
{
    /// <summary>
    /// Represents feedback from the algorithm creation process. Contains the algorithm GUID
    /// or error information if the creation process fails.
    /// </summary>
    public class AlgoCreationFeedback
    {
        /// <summary>
        /// Gets or sets the unique identifier of the algorithm.
        /// Only populated when Success is true.
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// Gets whether the algorithm creation was successful.
        /// </summary>
        [JsonInclude]
        public bool Success { get; protected set; }

        /// <summary>
        /// Gets the error message if the creation process failed.
        /// Only populated when Success is false.
        /// </summary>
        [JsonInclude]
        public string ErrorMessage { get; protected set; }

        /// <summary>
        /// The private parameterless constructor exists for the JSON deserializer; JsonInclude lets
        /// it fill the protected setters.
        /// </summary>
        [JsonConstructor]
        private AlgoCreationFeedback() { }

        /// <summary>
        /// Initializes a new instance for a successful algorithm creation.
        /// </summary>
        /// <param name="guid">The unique identifier of the created algorithm.</param>
        public AlgoCreationFeedback(string guid)
        {
            Guid = guid;
            // ErrorMessage stays null on this path.
            Success = true;
        }

        /// <summary>
        /// Initializes a new instance for a failed algorithm creation.
        /// </summary>
        /// <param name="exception">The exception that caused the creation to fail.</param>
        public AlgoCreationFeedback(Exception exception)
        {
            Success = false;
            // Only the message is kept; the stack trace and inner exceptions are dropped. A null
            // exception throws here.
            ErrorMessage = exception.Message;
        }
    }
}
