/*
 * Banner priorities, ascending from None through Urgent.
 */
namespace MITEVEX.Models.Enums;

public enum BannerPriority
{
    None,
    Low,
    Medium,
    High,
    Urgent
}
