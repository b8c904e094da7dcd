using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The room of the match the server made; joining it starts the battle.
/// </summary>
public class UIRoomNew : MonoBehaviour
{
    public void JoinRoom()
    {
        PhotonNetwork.JoinRoom(PlayerData.Instance.roomName);
        SceneManager.LoadScene("Battle");
    }
}
