/*
 * Groups what is kept for one bot: its parameters, expectations, info DTO, current feedback, a
 * list of feedback snapshots and a list of trade feedback. Both lists start empty rather than
 * null.
 */
using MITEVEX.Models.DTO.Algo.Bots;

namespace MITEVEX.Engine.Algos.Bots.Models
{
    public class PersistedBot<TBotParameters, TBotFeedbackDTO>
    {
        public TBotParameters BotParameters { get; set; }

        public BotExpectations BotExpectations { get; set; }

        public BotInfoDTO BotInfo { get; set; }

        public TBotFeedbackDTO BotFeedback { get; set; }

        public List<TBotFeedbackDTO> BotFeedbackSnapshots { get; set; } = new List<TBotFeedbackDTO>();

        public List<BotTradeFeedbackDTO> BotTradeFeedback { get; set; } = new List<BotTradeFeedbackDTO>();
    }
}
