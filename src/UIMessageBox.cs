/*
 * The loading overlay is shown and hidden by toggling its object, and PlayGetGold adds a fresh
 * UIGetGold popup under popupRoot for each call.
 */
using UnityEngine;

public enum ID_BUTTON
{
    ID_OK,
}

/// <summary>
/// The loading overlay and the popups over the screens.
/// </summary>
public class UIMessageBox : Singleton<UIMessageBox>
{
    public delegate void OnClickCallback(ID_BUTTON id);

    public GameObject loading;
    public GameObject popupRoot;

    public void ShowLoadingMessage()
    {
        loading.SetActive(true);
    }

    public void StopLoadingMessage()
    {
        loading.SetActive(false);
    }

    public void PlayGetGold(int gold, OnClickCallback callback = null)
    {
        GameObject popup = NGUITools.AddChild(popupRoot, EvroLio.ResourceLoader.Load("Prefabs/UI/UIGetGold") as GameObject);
        // The popup gets the gold amount and the optional callback, which may be null.
        popup.GetComponent<UIGetGold>().InitData(gold, callback);
    }
}
