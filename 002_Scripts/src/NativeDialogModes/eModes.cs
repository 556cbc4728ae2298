using UnityEngine;

namespace NativeDialogModes
{
    /// <summary>
    /// How native dialogs are shown: inside a view or through fast app switch.
    /// </summary>
    public enum eModes
    {
        WEBVIEW_DIALOG_MODE, //Modo utilizando uma view
        FAST_APP_SWITCH_SHARE_DIALOG //Modo utilizando o Fast App Switch
    }
}
