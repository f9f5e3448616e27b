/*
 * Subclass of SW_WebService that posts lists of billing orders to two benchmark endpoints and
 * returns the server's timed reply, plus plain data classes for weather, orders and request
 * timing. Each posting method builds an empty header dictionary and passes it, the orders as body,
 * the literal true and its own method name to the inherited MakePostWebRequest. It then returns
 * that result unchanged.
 */
using MITEVEX.Engine.Services;
using MITEVEX.Models.Interfaces;
using MITEVEX.Utilities;
using MITEVEX.WebService.Models;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Threading.Tasks;

namespace Sandwich.Sandbox
{
    public class SW_WebService_Tester : SW_WebService
    {

        /// <summary>
        /// Hands all three dependencies straight to the base constructor; nothing else is set up.
        /// </summary>
        public SW_WebService_Tester(ILogger logger, IReAuthenticationService reAuthenticationService, IEngineSettingsService engineSettingsService)
            : base(logger, reAuthenticationService, engineSettingsService)
        {

        }

        /// <summary>
        /// Awaits the POST to /logOrdersBenchmark with no try/catch, so any exception from
        /// MakePostWebRequest reaches the caller.
        /// </summary>
        internal async Task<TimedResult<bool>> LogNewOrdersToTestDB(List<BillingNewOrder> orders)
        {
            // Left empty, so no extra headers are added here.
            Dictionary<string, object> requestHeaders = new Dictionary<string, object>();

            // Send benchmark results to server
            var serverResult = await MakePostWebRequest<TimedResult<bool>>("/logOrdersBenchmark", requestHeaders, orders, true, nameof(LogNewOrdersToTestDB));

            return serverResult;
        }

        /// <summary>
        /// Same sequence as LogNewOrdersToTestDB, but posts to /updateCompletedOrdersBenchmark and
        /// reads the reply as UpdateCompletedOrdersResult.
        /// </summary>
        internal async Task<TimedResult<UpdateCompletedOrdersResult>> UpdateCompletedOrdersOnTestDB(List<BillingCompletedOrder> orders)
        {
            Dictionary<string, object> requestHeaders = new Dictionary<string, object>();

            // Send benchmark results to server
            var serverResult = await MakePostWebRequest<TimedResult<UpdateCompletedOrdersResult>>("/updateCompletedOrdersBenchmark", requestHeaders, orders, true, nameof(UpdateCompletedOrdersOnTestDB));

            return serverResult;
        }
    }

    public class Weather
    {
        public DateTime date { get; set; }

        public int temperatureC { get; set; }

        public string summary { get; set; }

        /// <summary>
        /// Set on its own; nothing here computes it from temperatureC.
        /// </summary>
        public int temperatureF { get; set; }
    }

    public class Order
    {
        public string Exchange { get; set; }

        public string InstKind { get; set; }

        public int Id { get; set; }

        public DateTime DatePlaced { get; set; }

        public string Email { get; set; }
    }

    public class RequestTime
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public TestResponseTime TestResponseTime { get; set; }
    }

    public class TestResponseTime
    {
        public bool Success { get; set; }

        public DateTime ReceptionTime { get; set; }

        public DateTime ResponseTime { get; set; }

        /// <summary>
        /// Stored as its own value; nothing here derives it from ReceptionTime and ResponseTime.
        /// </summary>
        public double TotalResponseTimeMiliseconds { get; set; }

        public string Error { get; set; }
    }
}
