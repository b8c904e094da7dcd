/*
 * Lets the player switch the Photon region from a popup list. Awake sizes the server sprite by
 * system language. Start fills the popup with the localized names in serverList, shows the saved
 * region and listens for the change-server reply. GetValue maps the chosen label back to a region
 * and sends a request, keeping the choice in curRegion. The reply handler then saves curRegion
 * into PlayerData and PlayerPrefs and disconnects Photon.
 */
using ProtoCode;
using UnityEngine;

public class ServerSelection : MonoBehaviour
{
    public UILabel curServerName;

    public UIPopupList popList;

    public UISprite serverSpr;

    /// <summary>
    /// Order matters: the position of each entry is used as its EnumPhotonRegion value in both
    /// Start and GetValue.
    /// </summary>
    private string[] serverList = new string[3]
        {
            "IDS_NAME_SEVER_EU",
            "IDS_NAME_SEVER_AMERICA",
            "IDS_NAME_SEVER_ASIA"
        };

    /// <summary>
    /// Holds the region GetValue asked for until the server replies; only then is it copied into
    /// PlayerData.
    /// </summary>
    private EnumPhotonRegion curRegion;

    // Use this for initialization
    private void Awake()
    {
        // Default width, overridden per language below; for example "Vietnamese" ends at 306 and
        // any unlisted language keeps 284.
        int spriteWidth = 284;
        string systemLanguge = Utils.GetSystemLanguge();
        // Resetting first means only the Chinese branch moves the panel, by -100 on x.
        transform.localPosition = Vector3.zero;
        if(systemLanguge == "Portuguese" || systemLanguge == "Spanish") 
            spriteWidth = 324;
        else if (systemLanguge == "Vietnamese")
            spriteWidth = 306;
        else if (systemLanguge == "Chinese" || systemLanguge == "ChineseTraditional")
        {
            spriteWidth = 120;
            transform.localPosition = new Vector3(-100, transform.localPosition.y, transform.localPosition.z);
        }
        else if (systemLanguge == "Thai")
            spriteWidth = 264;

        serverSpr.width = spriteWidth;
        serverSpr.height = 50;
    }

    private void Start()
    {
        popList.items.Clear();
        foreach (string serverName in serverList)
        {
            popList.items.Add(Localization.Get(serverName));
        }

        // Indexes the localized list by the saved region's numeric value, so serverList order must
        // follow the enum.
        curServerName.text = popList.items[(int)PlayerData.Instance.photonRegion];
		
        // Paired with removeObserver in OnDestroy.
        Singleton<MessageCenter>.Instance.addObsever(ProtocolCommand.protobuf_ChangePhotonServer, CallBack_ChangePhotonServer);
    }

    /// <summary>
    /// Stops the loading message GetValue showed, stores the returned app id, commits curRegion and
    /// saves it under "photonRegion" before disconnecting Photon.
    /// </summary>
    private void CallBack_ChangePhotonServer(byte[] _msgData)
    {
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();
        S2CChangeServerID msgData = SocketManager.ProtoBuf_Deserialize<S2CChangeServerID>(_msgData);
        PlayerData.Instance.photonAppId = msgData.photonStr;
        PlayerData.Instance.photonRegion = curRegion;
        PlayerPrefs.SetInt("photonRegion", (int)PlayerData.Instance.photonRegion);
        PhotonNetwork.Disconnect();
    }

    public void GetValue()
    {
        // GetIndex turns the label back into its list position; the second item gives 1.
        curRegion = (EnumPhotonRegion)GetIndex(popList.value);
        // An unchanged choice sends nothing and shows no loading message.
        if (curRegion == PlayerData.Instance.photonRegion)
            return;
		
        Singleton<UIMessageBox>.Instance.ShowLoadingMessage();
        ProtoCode.C2SChangeServerID msgBody = new ProtoCode.C2SChangeServerID();
        msgBody.serverID = (int)curRegion;
        msgBody.photonStr = PlayerData.Instance.photonAppId;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_ChangePhotonServer, msgBody);
    }

    /// <summary>
    /// Linear search that returns the first matching position, or the item count when nothing
    /// matches.
    /// </summary>
    private int GetIndex(string curItem)
    {
        int index = 0;
        foreach (string item in popList.items)
        {
            if(curItem == item)
                return index;

            index++;
        }
        return index;
    }

    void OnDestroy()
    {
        // Checked for null so teardown works when the message center is already gone.
        if (Singleton<MessageCenter>.Instance != null)
            Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_ChangePhotonServer, CallBack_ChangePhotonServer);
    }

// Update is called once per frame
    private void Update()
    {

    }
}
