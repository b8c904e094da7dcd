using UnityEngine;

/// <summary>
/// The room of the match the server made.
/// </summary>
public class UIRoomNew : MonoBehaviour
{
    public void JoinRoom()
    {
        PhotonNetwork.JoinRoom(PlayerData.Instance.roomName);
    }
}
