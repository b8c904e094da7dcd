using UnityEngine;

public enum EnumUIType
{
    Main,
    Store,
    Rank,
    Setting,
    Bind,
}

/// <summary>
/// Shows one screen at a time.
/// </summary>
public class UIManager : Singleton<UIManager>
{
    // One screen for each EnumUIType, in its order.
    public GameObject[] uiList;

    public void OpenUI(EnumUIType type)
    {
        // The others close first, so the screen that opens finds their observers gone.
        for (int i = 0; i < uiList.Length; i++)
        {
            if (i != (int)type)
                uiList[i].SetActive(false);
        }
        uiList[(int)type].SetActive(true);
    }
}
