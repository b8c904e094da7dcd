using System;
using UnityEngine;

/// <summary>
/// The lobby shown while a match is being made: the time the server expects it to take, and a close
/// button that raises CloseLobbyCallback.
/// </summary>
public class UILobby : MonoBehaviour
{
    public UILabel matchTimeLabel;
    public GameObject btnClose;

    public event Action CloseLobbyCallback;

    void Awake()
    {
        UIEventListener.Get(btnClose).onClick = CloseOnClick;
    }

    public void InitInfoData(int matchWillTime)
    {
        matchTimeLabel.text = matchWillTime.ToString();
    }

    private void CloseOnClick(GameObject go)
    {
        if (CloseLobbyCallback != null)
            CloseLobbyCallback();
    }
}
