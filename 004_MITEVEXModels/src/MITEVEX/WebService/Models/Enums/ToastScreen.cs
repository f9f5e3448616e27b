/*
 * Chooses which display a toast uses; PrimaryMonitor is 0 and the default.
 */
namespace MITEVEX.WebService.Models.Enums;

public enum ToastScreen
{
    PrimaryMonitor,
    
    MainSandwichScreen,
    
    CursorLocation
}
