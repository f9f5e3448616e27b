/*
 * Checks whether an order's creation source matches the bot sources via HasAny, through a public
 * instance method and an internal static twin.
 */
using System.Collections.Generic;
using MITEVEX.WebService.Models;

namespace MITEVEX.Engine.Algos.Bots
{
    public class BotHelpers
    {
        /// <summary>
        /// Both checks read this list, so adding a source here changes both.
        /// </summary>
        private static readonly List<OrderCreationSource> _botSources = new()
        {
            OrderCreationSource.Spreader,
        };
        public bool OrderCreationSourceWasAnyOfTheBots(OrderCreationSource source) => source.HasAny(_botSources);
        internal static bool OrderCreationSourceWasAnyOfTheBotsInternal(OrderCreationSource source) => source.HasAny(_botSources);
    }
}
