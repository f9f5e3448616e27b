/*
 * Stages of SmartTWAP info; Live is 0 and the default.
 */
namespace MITEVEX.Models.UIModels;

public enum SmartTWAPInfoStage
{
    Live,
    Example,
    Deviation,
    TimeOnBook,
    Taper,
}
