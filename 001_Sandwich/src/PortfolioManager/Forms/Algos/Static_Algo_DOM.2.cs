using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using MITEVEX.Engine.Algos.Execution;
using MITEVEX.Engine.Utilities;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    /// <summary>
    /// Represents the Document Object Model (DOM) for managing and displaying a collection of static algorithms.
    /// </summary>
    public class Static_Algo_DOM : DOM_Algos
    {
        /// <summary>
        /// Gets the cache containing the algorithms loaded from a file.
        /// </summary>
        public Dictionary<Guid, IHistoricAlgo> AlgoCache = new Dictionary<Guid, IHistoricAlgo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Static_Algo_DOM"/> class.
        /// This constructor loads the algorithms from the specified file and processes them for display.
        /// </summary>
        /// <param name="filePath">The path to the file containing the JSON data of the historic algorithms.</param>
        public Static_Algo_DOM(string filePath)
        {

            string fileContent = System.IO.File.ReadAllText(filePath);
            // Values are typed as the IHistoricAlgo interface, so TypeNameHandling.Auto lets the
            // JSON's type names pick each concrete class; dates must match
            // TimeUtils.DateFormatUTC.
            AlgoCache = JsonConvert.DeserializeObject<Dictionary<Guid, IHistoricAlgo>>(
                fileContent,
                new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    DateFormatString = TimeUtils.DateFormatUTC,
                });

            // A JSON null document deserializes to null, so fall back to an empty cache.
            if (AlgoCache == null)
            {
                AlgoCache = new Dictionary<Guid, IHistoricAlgo>();
            }

            var display_list = new List<DisplayAlgo>();
            foreach (var algo in AlgoCache.Values)
            {
                // Every loaded algo must also implement IExecutionAlgo, or this cast throws and
                // construction fails.
                display_list.Add(new DisplayAlgo((IExecutionAlgo)algo));
            }

            SetDisplayList(display_list);
            // Listeners are notified only after the list is set.
            RaiseDisplayListUpdated(this);
        }
    }
}
