/*
 * Drives the main title screen: player name, level, currencies, head icon and frame, and a
 * draggable preview of the role model. OnEnable registers the lobby, battle and rank message
 * handlers plus the lobby close callback, and OnDisable removes them. StartGame sends EnterLobby
 * and its reply opens the lobby. Closing the lobby sends LeaveLobby, whose reply hides it.
 * BattleBegin stores the room data in PlayerData and swaps the main view for the room. The kill
 * rank list is requested only while empty.
 */
using ProtoCode;
using ProtoBuf;
using UnityEngine;
using EvroLio;

public class UITitle : MonoBehaviour
{
    public UILabel playerNameLabel;
    public UILabel playerLevelLabel;
    public UILabel goldNumLabel;
    public UILabel diamondsNumLabel;
    public GameObject model;
    public GameObject btnOnLine;
    public GameObject btnStore;
    public GameObject btnRank;
    public GameObject btnHead;
    public UIRoomNew uiRoom;
    public GameObject mainRoot;
    public UILobby uiLobby;
    public UILabel languageLabel;
    public GameObject previewModel;
    public UIDraggableRotate draggableRotateTarget;
    public UISprite headIcon;
    public UISprite headFrame;
    public UILabel photonLabel;

    void Awake()
    {
        UIEventListener.Get(btnOnLine).onClick = OnLineOnClick;
        UIEventListener.Get(btnStore).onClick = StoreOnClick;
        UIEventListener.Get(btnRank).onClick = RankOnClick;
        UIEventListener.Get(btnHead).onClick = HeadOnClick;
        // Lives from Awake to OnDestroy, unlike the message observers, which follow enable and
        // disable.
        PlayerData.Instance.OnRefreshPlayerPropCallback += OnRefreshPlayerProp;
        // The flag is cleared before StartGame, so a restart request triggers entry only once.
        if (Singleton<GameLogicManager>.Instance.isRestGame)
        {
            Singleton<GameLogicManager>.Instance.isRestGame = false;
            StartGame();
        }
    }

    public void OnRefreshPlayerProp()
    {
        goldNumLabel.text = PlayerData.Instance.gold.ToString();
        diamondsNumLabel.text = PlayerData.Instance.diamonds.ToString();
    }

    private void ClearAllPreviewModel()
    {
        // Destroy is deferred, so childCount stays the same during the loop and every child is
        // visited.
        for (int i = 0; i < previewModel.transform.childCount; i++)
        {
            Destroy(previewModel.transform.GetChild(i).gameObject);
        }
    }

    void OnEnable()
    {
        playerNameLabel.text = PlayerData.Instance.nickName;
        playerLevelLabel.text = string.Format("Lv.{0}", PlayerData.Instance.Level);
        goldNumLabel.text = PlayerData.Instance.gold.ToString();
        diamondsNumLabel.text = PlayerData.Instance.diamonds.ToString();
        // Each observer added here is removed in OnDisable.
        Singleton<MessageCenter>.Instance.addObsever(ProtocolCommand.protobuf_EnterLobby, CallBack_Protobuf_EnterLobby);
        Singleton<MessageCenter>.Instance.addObsever(ProtocolCommand.protobuf_LeaveLobby, CallBack_Protobuf_LeaveLobby);
        Singleton<MessageCenter>.Instance.addObsever(ProtocolCommand.protobuf_BattleBegin, CallBack_Protobuf_BattleBegin);
        Singleton<MessageCenter>.Instance.addObsever(ProtocolCommand.protobuf_GetCurrentRank, CallBack_Protobuf_GetCurrentRank);
        // Removed in OnDisable so repeated enables don't stack handlers.
        uiLobby.CloseLobbyCallback += CloseLobbyCallback;
		AnalyticsWrapper.Instance.OpenPage("UIMain");
        // Clears the old preview first so each enable leaves only one model.
        ClearAllPreviewModel();
        // Model id to item data to the modelItem resource, which is loaded, instantiated under
        // previewModel and given to the drag rotator.
        GameObject go = ResourceLoader.Load(Singleton<DataManager>.Instance.itemDataList.GetData(PlayerData.Instance.role_mine.modelID).modelItem) as GameObject;
        GameObject resultGo = NGUITools.AddChild(previewModel, go);
        draggableRotateTarget.target = resultGo.transform;
        headIcon.spriteName = Singleton<DataManager>.Instance.itemDataList.GetData(PlayerData.Instance.role_mine.headIcon).icon;
        // A frame whose icon equals this sprite name hides the frame object; any other icon shows
        // it with that sprite.
        if(Singleton<DataManager>.Instance.itemDataList.GetData(PlayerData.Instance.role_mine.headFrame).icon == "touxiangkuang_lv0")
            headFrame.gameObject.SetActive(false);
        else
        {
            headFrame.gameObject.SetActive(true);
            headFrame.spriteName = Singleton<DataManager>.Instance.itemDataList.GetData(PlayerData.Instance.role_mine.headFrame).icon;
        }
        GetCurrentRankInfo();
    }

    private void GetCurrentRankInfo()
    {
        // The GetCurrentRank reply fills this list, so later enables skip the request.
        if (PlayerData.Instance.currentRankList.Count == 0)
        {
            C2SGetCurrentRank msgBody = new C2SGetCurrentRank();
            msgBody.type = (int) EnumTopType.EnumTopType_KILL;
            SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_GetCurrentRank, msgBody);
        }
    }

    void OnDisable()
    {
        uiLobby.CloseLobbyCallback -= CloseLobbyCallback;
        // Null check covers teardown after the message center is gone; ClosePage runs only inside
        // it.
        if (Singleton<MessageCenter>.Instance != null )
        {
            Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_EnterLobby, CallBack_Protobuf_EnterLobby);
            Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_LeaveLobby, CallBack_Protobuf_LeaveLobby);
            Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_BattleBegin, CallBack_Protobuf_BattleBegin);
            Singleton<MessageCenter>.Instance.removeObserver(ProtocolCommand.protobuf_GetCurrentRank, CallBack_Protobuf_GetCurrentRank);
			AnalyticsWrapper.Instance.ClosePage("UIMain");
        }
    }

    public void SetCurrentRoom(bool isShowRoom)
    {
        // The room view and the main view with its model are never shown together.
        mainRoot.SetActive(!isShowRoom);
        uiRoom.gameObject.SetActive(isShowRoom);
        model.gameObject.SetActive(!isShowRoom);
        if (isShowRoom)
        {
            // JoinRoom runs after the room object is activated.
            uiRoom.JoinRoom();
        }
    }

    private void CloseLobbyCallback()
    {
        C2SLeaveLobby msgBody = new C2SLeaveLobby();
        // Sends the same region and app id that StartGame used to enter.
        msgBody.serverID = (int) PlayerData.Instance.photonRegion;
        msgBody.photonStr = PlayerData.Instance.photonAppId;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_LeaveLobby, msgBody);
    }

    void OnLineOnClick(GameObject go)
    {
        StartGame();
    }

    private void StartGame()
    {
        Singleton<UIMessageBox>.Instance.ShowLoadingMessage();
        // Resets per-match flags and records the start time before the lobby request goes out.
        PlayerData.Instance.isViewSpot = false;
        PlayerData.Instance.isViewSkillSpot = false;
        PlayerData.Instance.isAttkerCheckLogic = true;
        PlayerData.Instance.isShadow = false;
        PlayerData.Instance.startGameTime = Utils.GetTimeStamp(true);
        C2SEnterLobby msgBody = new C2SEnterLobby();
        msgBody.serverID = (int)PlayerData.Instance.photonRegion;
        msgBody.photonStr = PlayerData.Instance.photonAppId;
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_EnterLobby, msgBody);
    }

    void StoreOnClick(GameObject go)
    {
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.Store);
    }

    void RankOnClick(GameObject go)
    {
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.Rank);
    }

    void HeadOnClick(GameObject go)
    {
        Singleton<UIManager>.Instance.OpenUI(EnumUIType.Setting);
    }

    /// <summary>
    /// Matches the button name and clears the matching DebugManager flag; other names change
    /// nothing.
    /// </summary>
    void OnDebugOnClick(GameObject go)
    {
        if(go.name == "Debug_AI_OpenFire")
            Singleton<DebugManager>.Instance.isAiOpenFire = false;
        else if(go.name == "Debug_ShowRain")
            Singleton<DebugManager>.Instance.isShowRiver = false;
        else if (go.name == "Debug_ShowItem")
            Singleton<DebugManager>.Instance.isShowItem = false;
        else if (go.name == "Debug_ShowAI")
            Singleton<DebugManager>.Instance.isShowAI = false;
        else if (go.name == "Debug_Jiaju")
            Singleton<DebugManager>.Instance.isShowJiaju = false;
        else if (go.name == "Debug_fangzi")
            Singleton<DebugManager>.Instance.isShowFangzi = false;
        else if (go.name == "Debug_wujian")
            Singleton<DebugManager>.Instance.isShowWujian = false;
        else if (go.name == "Debug_zhiwu")
            Singleton<DebugManager>.Instance.isShowZhiwu = false;
        else if (go.name == "Debug_cao")
            Singleton<DebugManager>.Instance.isShowCao = false;
        else if (go.name == "Debug_che")
            Singleton<DebugManager>.Instance.isShowChe = false;
    }
    /// <summary>
    /// 进入大厅
    /// </summary>
    private void CallBack_Protobuf_EnterLobby(byte[] _msgData)
    {
        // Stops the loading message StartGame showed.
        Singleton<UIMessageBox>.Instance.StopLoadingMessage();
        S2CEnterLobby msg = SocketManager.ProtoBuf_Deserialize<S2CEnterLobby>(_msgData);
        // The lobby gets its match wait time before it becomes visible.
        uiLobby.InitInfoData(msg.matchWillTime);
        uiLobby.gameObject.SetActive(true);
    }

    private void CallBack_Protobuf_LeaveLobby(byte[] _msgData)
    {
        uiLobby.gameObject.SetActive(false);
    }

    /// <summary>
    /// 服务器返回房间号
    /// </summary>
    private void CallBack_Protobuf_BattleBegin(byte[] _msgData)
    {
        S2CBattleBegin s2CBattleBegin = SocketManager.ProtoBuf_Deserialize<S2CBattleBegin>(_msgData);
        PlayerData.Instance.roomName = s2CBattleBegin.roomID.ToString();
        PlayerData.Instance.roomPos = s2CBattleBegin.pos;
        PlayerData.Instance.roomPlayerCount = s2CBattleBegin.roomPersonCount;
        PlayerData.Instance.roomSumNum = s2CBattleBegin.robotCountNum;
        // Robots fill the rest of the room; for example 10 total with 3 players gives 7.
        PlayerData.Instance.robotNum = PlayerData.Instance.roomSumNum - PlayerData.Instance.roomPlayerCount;
        PlayerData.Instance.randomSeed = s2CBattleBegin.randomSeed;
        // Opens the room view, then hides the lobby.
        SetCurrentRoom(true);
        uiLobby.gameObject.SetActive(false);
    }

    private void CallBack_Protobuf_GetCurrentRank(byte[] _msgData)
    {
        S2CGetCurrentRank msg = SocketManager.ProtoBuf_Deserialize<S2CGetCurrentRank>(_msgData);
        // Only replies of the kill type, the type GetCurrentRankInfo asks for, replace the cached
        // list.
        if (msg.type == (int) EnumTopType.EnumTopType_KILL)
        {
            PlayerData.Instance.currentRankList = msg.rank;
        }
    }
    // Update is called once per frame
    void Update()
    {
       
    }

    private void OnDestroy()
    {
        PlayerData.Instance.OnRefreshPlayerPropCallback -= OnRefreshPlayerProp;
        // Null check lets destruction work when the sound manager is already gone.
        if (Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.StopAuioBGM();
        }
    }
}
