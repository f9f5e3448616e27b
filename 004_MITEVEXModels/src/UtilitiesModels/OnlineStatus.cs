/*
 * Connection health states; Loading is 0 and the default.
 */
namespace MITEVEX.Models.UtilitiesModels;

public enum OnlineStatus
{
    Loading,
    Online,
    Unstable,
    Offline,
}
