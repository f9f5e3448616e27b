/*
 * Loads a JSON file of algo overviews keyed by Guid into a fixed algo list that is not updated
 * after loading. Each overview is wrapped in a DisplayAlgo, and the resulting list is passed to
 * the base DOM_Algos, which raises its list-updated notification once, inside the constructor.
 */
using Newtonsoft.Json;

using MITEVEX.Core.Utilities;
using MITEVEX.Models.EngineModels.Algos.Execution;

using System.Collections.Generic;
using System.IO;

namespace Sandwich.PortfolioManager.Forms.Algos
{
    public class Static_Algo_DOM : DOM_Algos
    {
        #region Constants

        #endregion Constants

        #region Properties
        public Dictionary<System.Guid, MITEVEX.Models.EngineModels.Algos.Execution.AlgoOverview> AlgoCache = new Dictionary<System.Guid, MITEVEX.Models.EngineModels.Algos.Execution.AlgoOverview>();

        #endregion Properties

        #region Private Fields
        #endregion Private Fields

        #region Constructors
        public Static_Algo_DOM(string filePath)
        {
            var str = File.ReadAllText(filePath);
            // Auto type-name handling lets the file carry concrete AlgoOverview subtypes, and
            // dates are read with the shared UTC format.
            AlgoCache = JsonConvert.DeserializeObject<Dictionary<System.Guid, AlgoOverview>>(str, new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, DateFormatString = TimeUtils.DateFormatUTC });
            // If the text deserializes to null (for example, a literal null), the cache falls back
            // to an empty dictionary, so the loop below simply yields an empty list.
            if(AlgoCache==null)
            {
                AlgoCache = new Dictionary<System.Guid, AlgoOverview>();
            }

            var algoList = new List<DisplayAlgo>();
            foreach (var algo in AlgoCache.Values)
            {
                algoList.Add(new DisplayAlgo(algo));
            }
            // The list is set before the update is raised, so any listener that reads it already
            // sees the loaded algos.
            SetDisplayList(algoList);
            RaiseDisplayListUpdated(this);
        }
        #endregion Constructors

        #region DOM Update
        #endregion DOM Update

    }
}
