/*
 * Defines the two legs of a spreader bot, anchor and contra, which differ only in which parent-bot
 * total caps each side. Each constructor builds the leg's info record with its final-trade volume
 * thresholds and the user's currency, plus a new feedback record, and stores both in base-class
 * fields. The overrides recompute the feedback's finished flag and remaining quantity for buys and
 * sells from the filled amounts. Sell fills are treated as negative, so sell remaining quantities
 * come out negative as well.
 */
using System;
using System.Threading.Tasks;

using MITEVEX.Engine.ServicePackages;

using MITEVEX.Models.DTO.Algo.Bots.Legs;
using MITEVEX.Models.Interfaces;

using MITEVEX.Engine.Algos.Bots.Spreader.Models.Legs;

namespace MITEVEX.Engine.Algos.Bots.Spreader;

/// <summary>
/// Anchor side: buys are capped by the parent's total to sell and sells by the total to buy, the
/// reverse of ContraLeg.
/// </summary>
public class AnchorLeg : SpreaderBotLeg
{
    public AnchorLeg(IClock clock, BotServicePackage botsServicePackage,
                     SpreaderBot parentBot, BotLegParameterDTO parameter,
                     decimal anchorVolumeBeyondWhichToPlaceFinalBuyTrade,
                     decimal anchorVolumeBeyondWhichToPlaceFinalSellTrade,
                     string userCurrencyAtCreation)
        : base(clock, botsServicePackage, parentBot, parameter)
    {
        // The thresholds are only stored on the leg info here, and the feedback is created with
        // just the clock and leg id.
        _botLegInfo = new SpreaderBotLegInfo(clock, parameter.BotLegGuid)
        {
            VolumeBeyondWhichToPlaceFinalBuyTrade = anchorVolumeBeyondWhichToPlaceFinalBuyTrade,
            VolumeBeyondWhichToPlaceFinalSellTrade = anchorVolumeBeyondWhichToPlaceFinalSellTrade,
            UserCurrencyAtCreation = userCurrencyAtCreation
        };

        SpreaderBotLegFeedback feedBack = new SpreaderBotLegFeedback(clock, parameter.BotLegGuid);

        _botLegFeedback = feedBack;
    }
    protected override async Task UpdateBotLegFeedBackIsFinishedBuyingAndQtyRemaining()
    {
        // With no total set, the side is never marked finished and its remaining quantity is
        // reported as decimal.MaxValue.
        if (!_parentSpreaderBot.SpreaderBotParameters.TotalQuantityToSellUserCurrency.HasValue)
        {
            _botLegFeedback.IsFinishedBuying = false;
            _botLegFeedback.BuyQuantityRemainingUserCurrency = decimal.MaxValue;
            return;
        }

        // Buy fills are positive: with a total of 100, a fill of 100 finishes the side, while 60
        // filled leaves 40 remaining.
        _botLegFeedback.IsFinishedBuying = _botLegFeedback.FilledQuantityBuysUserCurrency >= _parentSpreaderBot.SpreaderBotParameters.TotalQuantityToSellUserCurrency.Value;

        if (_botLegFeedback.IsFinishedBuying)
        {
            // This runs on every call once the total is reached, since nothing here records that
            // the message was already sent.
            await _parentBot.AddInfoLogEntryAndNotify(Params.LegName + " leg is finished buying.", true);

            // Remaining is pinned to zero rather than computed, so an overfill never gives a
            // negative remaining buy.
            _botLegFeedback.BuyQuantityRemainingUserCurrency = 0m;
            return;
        }

        _botLegFeedback.BuyQuantityRemainingUserCurrency =  _parentSpreaderBot.SpreaderBotParameters.TotalQuantityToSellUserCurrency.Value
                                                            - _botLegFeedback.FilledQuantityBuysUserCurrency;
    }

    protected override async Task UpdateBotLegFeedBackIsFinishedSellingAndQtyRemaining()
    {
        if (!_parentSpreaderBot.SpreaderBotParameters.TotalQuantityToBuyUserCurrency.HasValue)
        {
            _botLegFeedback.IsFinishedSelling = false;
            _botLegFeedback.SellQuantityRemainingUserCurrency = decimal.MaxValue;
            return;
        }

        // Sell fills are negative, so their magnitude is compared with the positive total.
        _botLegFeedback.IsFinishedSelling = Math.Abs(_botLegFeedback.FilledQuantitySellsUserCurrency) >= _parentSpreaderBot.SpreaderBotParameters.TotalQuantityToBuyUserCurrency.Value;

        if (_botLegFeedback.IsFinishedSelling)
        {
            await _parentBot.AddInfoLogEntryAndNotify(Params.LegName + " leg is finished selling.", true);

            _botLegFeedback.SellQuantityRemainingUserCurrency = 0m;

            return;
        }

        // Remaining keeps the sells' negative sign: a total of 100 with -30 filled gives -100 -
        // (-30) = -70.
        _botLegFeedback.SellQuantityRemainingUserCurrency =  decimal.MinusOne * _parentSpreaderBot.SpreaderBotParameters.TotalQuantityToBuyUserCurrency.Value
                                                            - _botLegFeedback.FilledQuantitySellsUserCurrency;
    }
}

public class ContraLeg : SpreaderBotLeg
{
    public ContraLeg(IClock clock, BotServicePackage botsServicePackage,
                     SpreaderBot parentBot, BotLegParameterDTO parameter,
                     decimal contraVolumeBeyondWhichToPlaceFinalBuyTrade,
                     decimal contraVolumeBeyondWhichToPlaceFinalSellTrade,
                     string userCurrencyAtCreation)
        : base(clock, botsServicePackage, parentBot, parameter)
    {
        // Built the same way as the anchor leg, with the contra thresholds.
        _botLegInfo = new SpreaderBotLegInfo(clock, parameter.BotLegGuid)
        {
            VolumeBeyondWhichToPlaceFinalBuyTrade = contraVolumeBeyondWhichToPlaceFinalBuyTrade,
            VolumeBeyondWhichToPlaceFinalSellTrade = contraVolumeBeyondWhichToPlaceFinalSellTrade,
            UserCurrencyAtCreation = userCurrencyAtCreation
        };

        SpreaderBotLegFeedback feedBack = new SpreaderBotLegFeedback(clock, parameter.BotLegGuid);

        _botLegFeedback = feedBack;
    }

    protected override async Task UpdateBotLegFeedBackIsFinishedBuyingAndQtyRemaining()
    {
        // The contra leg caps its buys with the parent's total to buy, not the total to sell used
        // by the anchor.
        if (!_parentSpreaderBot.SpreaderBotParameters.TotalQuantityToBuyUserCurrency.HasValue)
        {
            _botLegFeedback.IsFinishedBuying = false;
            _botLegFeedback.BuyQuantityRemainingUserCurrency = decimal.MaxValue;
            return;
        }

        _botLegFeedback.IsFinishedBuying = _botLegFeedback.FilledQuantityBuysUserCurrency >= _parentSpreaderBot.SpreaderBotParameters.TotalQuantityToBuyUserCurrency.Value;

        if (_botLegFeedback.IsFinishedBuying)
        {
            await _parentBot.AddInfoLogEntryAndNotify(Params.LegName + " leg is finished buying.", true);

            _botLegFeedback.BuyQuantityRemainingUserCurrency = 0m;
            return;
        }

        _botLegFeedback.BuyQuantityRemainingUserCurrency =  _parentSpreaderBot.SpreaderBotParameters.TotalQuantityToBuyUserCurrency.Value
                                                            - _botLegFeedback.FilledQuantityBuysUserCurrency;
    }

    protected override async Task UpdateBotLegFeedBackIsFinishedSellingAndQtyRemaining()
    {
        // The contra leg caps its sells with the total to sell; with no value set, the side stays
        // unfinished and remaining is decimal.MaxValue.
        if (!_parentSpreaderBot.SpreaderBotParameters.TotalQuantityToSellUserCurrency.HasValue)
        {
            _botLegFeedback.IsFinishedSelling = false;
            _botLegFeedback.SellQuantityRemainingUserCurrency = decimal.MaxValue;
            return;
        }

        _botLegFeedback.IsFinishedSelling = Math.Abs(_botLegFeedback.FilledQuantitySellsUserCurrency) >= _parentSpreaderBot.SpreaderBotParameters.TotalQuantityToSellUserCurrency.Value;

        if (_botLegFeedback.IsFinishedSelling)
        {
            await _parentBot.AddInfoLogEntryAndNotify(Params.LegName + " leg is finished selling.", true);

            // Zero here also covers an overfill, where the signed formula below would otherwise
            // give a positive value.
            _botLegFeedback.SellQuantityRemainingUserCurrency = 0m;
            return;
        }

        // For example, a total of 50 with -50 filled has already finished above; with -20 filled
        // this yields -50 - (-20) = -30.
        _botLegFeedback.SellQuantityRemainingUserCurrency =  decimal.MinusOne * _parentSpreaderBot.SpreaderBotParameters.TotalQuantityToSellUserCurrency.Value
                                                            - _botLegFeedback.FilledQuantitySellsUserCurrency;
    }
}
