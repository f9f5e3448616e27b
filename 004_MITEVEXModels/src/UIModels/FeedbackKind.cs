/*
 * Categories of feedback: General 0, Trade 1, Fills 2.
 */
namespace MITEVEX.Models.UIModels;

public enum FeedbackKind
{
    General,
    Trade,
    Fills,
}
