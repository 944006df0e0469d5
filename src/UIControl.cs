using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the windows and popups of the scene by their IDs.
/// </summary>
public class UIControl : MonoSingleton<UIControl>
{
    [SerializeField]
    private List<UIWindow> windows;

    /// <summary>
    /// True while no window is opening, open or closing.
    /// </summary>
    public bool IsGameplay
    {
        get
        {
            return !windows.Exists(w => w.State == UIWindow.EUIWindowState.OPEN_ANIMATION ||
                                        w.State == UIWindow.EUIWindowState.ACTIVE ||
                                        w.State == UIWindow.EUIWindowState.CLOSE_ANIMATION);
        }
    }

    public void OpenWindow(string id, string from)
    {
        UIWindow window = windows.Find(w => w.ID == id);
        if (window.State == UIWindow.EUIWindowState.INACTIVE)
        {
            window.SetState(UIWindow.EUIWindowState.OPEN_ANIMATION);
        }
    }

    // A window still initializing can be closed too.
    public void CloseWindow(string id)
    {
        UIWindow window = windows.Find(w => w.ID == id);
        if (window.State != UIWindow.EUIWindowState.CLOSE_ANIMATION && window.State != UIWindow.EUIWindowState.INACTIVE)
        {
            window.SetState(UIWindow.EUIWindowState.CLOSE_ANIMATION);
        }
    }

    #region PopUps
    public void ShowInfoPopUp(UIPopUp.PopupData data)
    {
        ShowPopUp<UIInfoPopUp>(data);
    }

    public void ShowImageInfoPopUp(UIPopUp.PopupData data)
    {
        ShowPopUp<UIImageInfoPopUp>(data);
    }

    public void ShowDialogPopUp(UIPopUp.PopupData data)
    {
        ShowPopUp<UIDialoguePopUp>(data);
    }

    // Hidden popups are inactive, so they are looked up in the list, not in the scene.
    private void ShowPopUp<T>(UIPopUp.PopupData data) where T : UIPopUp
    {
        UIPopUp popUp = windows.Find(w => w is T) as UIPopUp;
        popUp.SetData(data);
        OpenWindow(popUp.ID, name);
    }
    #endregion PopUps
}
