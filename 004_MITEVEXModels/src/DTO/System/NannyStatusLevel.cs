/*
 * Values rise with severity, from Unknown at 0 to Critical at 3, and an unset level reads as
 * Unknown.
 */
namespace MITEVEX.Models.DTO.System
{
    public enum NannyStatusLevel
    {
        Unknown,
        Good,
        Warning,
        Critical,
    }
}
