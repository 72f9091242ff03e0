using System.Linq;
 
namespace NativeDialogModes
{
    // THESE VALUES ARE CONSTANTS, NEVER TOUCH !!!!
    /// <summary>
    /// The modes in which the dialog can open
    /// </summary>
    public enum eModes
    {
        // The dialog will open as a webview with an iframe loaded from your server !
        WEBVIEW_DIALOG_MODE = 0,
 
        // The dialog will open as a native app screen, possibly with a FAS confirmation dialog
        FAST_APP_SWITCH_SHARE_DIALOG = 1,
    }
}
