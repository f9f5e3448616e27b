/*
 * Three severity levels, from Low (0) to High (2), in rising order.
 */
namespace MITEVEX.WebService.Models;

public enum ErrorSeverity
{
    Low,
    Medium,
    High,
}
