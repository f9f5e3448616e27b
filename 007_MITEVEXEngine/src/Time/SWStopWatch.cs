/*
 * Counts how often named waypoints are hit and when each was first seen, then dumps the tallies to
 * the log. The dictionary is public and lives for the life of the stopwatch, so counts build up
 * until the object is discarded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.Interfaces;

namespace MITEVEX.Engine.Time
{
    public class SWStopWatch
    {
        private readonly ILogger _logger;

        public SWConcDictionary<string, WayPointPayload> _uniqueWayPoints = new SWConcDictionary<string, WayPointPayload>();

        public SWStopWatch(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// The first call for a name stores the system UTC time and a count of 1. Each later call
        /// only raises the count, so the first-seen time never moves.
        /// </summary>
        public void AddUniqueWayPoint(string wayPoint)
        {
            if (!_uniqueWayPoints.TryGetValue(wayPoint, out WayPointPayload wayPointPayload))
            {
                wayPointPayload = new WayPointPayload() { DateTimeUTCFirstCalled = DateTime.UtcNow, Count = 1 };
                _uniqueWayPoints.TryAdd(wayPoint, wayPointPayload);
                return;
            }

            wayPointPayload.Count++;
        }

        public async Task WriteUniqueWayPointsToLog()
        {
            if (_uniqueWayPoints.IsEmpty)
                return;

            await _logger.Info($"Writing unique waypoints to log... Columns are DateTimeUTC of first call, # calls, waypoint.");
            foreach (var pair in _uniqueWayPoints.OrderBy(x => x.Value.DateTimeUTCFirstCalled))
                await _logger.Info($"{pair.Value.DateTimeUTCFirstCalled:HH:mm:ss.fff}\t{pair.Value.Count}\t{pair.Key}");

            await _logger.Info($"Finished writing unique waypoints to log.");
        }
    }

    public class WayPointPayload
    {
        public DateTime DateTimeUTCFirstCalled { get; set; }
        public int Count { get; set; }
    }
}
