/*
 * Updater progress from None through checking, downloading and applying an update.
 */
namespace MITEVEX.Models.UtilitiesModels;

public enum AppUpdaterStateEnum
{
    None,
    CheckingForUpdate,
    Downloading,
    ApplyinUpdate,
}
