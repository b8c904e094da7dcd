/*
 * Runs the player profile panel. On Start it builds the head picture, fills in level and name,
 * registers a handler for the battle stats reply and then sends the request while a loading box is
 * shown. The handler fills in the totals, the average kills per game and the win rate, then closes
 * the loading box. ChangeHead rebuilds the head from the current role data, and
 * PlayerSettingChange calls it again after the player changes the head.
 */
using UnityEngine;
using ProtoBuf;
using ProtoCode;
using UnityEngine.UI;

public class PlayerSettingPanel : MonoBehaviour {

    public GameObject PlayerHead;       //玩家头像
    public GameObject PlayerLevel;      //玩家等级
    public GameObject PlayerName;       //玩家名称

    public GameObject PlayerTotalGames;         //玩家总局数
    public GameObject PlayerTotalWins;          //玩家总胜局数
    public GameObject PlayerDefeatNumber;       //玩家消灭的猫的数量
    public GameObject PlayerAveragedDefeat;     //玩家平均消灭猫的数量
    public GameObject PlayerWinningRate;        //玩家胜率
    public GameObject PlayerMostDefeat;         //玩家最高单局消灭猫的数量

    public GameObject PlayerMusic;              //音乐按钮
    public GameObject PlayerSound;              //音效按钮

    public GameObject PlayerNewName;            //玩家修改后的名字

    private string HeadID = string.Empty;      //头像ID
    private string HeadFrameID = string.Empty; //头像框ID
    // Use this for initialization
    void Start () {
        ChangeHead();
        PlayerLevel.GetComponent<Text>().text = "LV " + PlayerData.Instance.Level.ToString();
        PlayerName.GetComponent<Text>().text = PlayerData.Instance.role_mine.nickName;
        // The observer is added before GetHeadData sends the request, so the reply has a handler
        // when it arrives.
        MessageCenter.Instance.addObsever(ProtocolCommand.protobuf_GetPlayerBattlesInfo, CallBack_Protobuf_GetPlayerSetting);
        GetHeadData();
    }

    private void GetHeadData()
    {
        UIMessageBox.Instance.ShowLoadingMessage();
        C2SGetPlayerBattlesInfo battlesInfoReq = new ProtoCode.C2SGetPlayerBattlesInfo();

        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_GetPlayerBattlesInfo, battlesInfoReq);
    }


    // Update is called once per frame
    void Update () {

    }
    
    /// <summary>
    /// Removes the handler added in Start; the null check skips removal when the message center
    /// instance is already gone.
    /// </summary>
    void OnDestroy()
    {
        if (MessageCenter.Instance != null)
        {
            MessageCenter.Instance.removeObserver(ProtocolCommand.protobuf_GetPlayerBattlesInfo, CallBack_Protobuf_GetPlayerSetting);
        }
    }

    private void CallBack_Protobuf_GetPlayerSetting(byte[] _msgData)
    {
        S2CGetPlayerBattlesInfo msg = SocketManager.ProtoBuf_Deserialize<ProtoCode.S2CGetPlayerBattlesInfo>(_msgData);
        PlayerTotalGames.GetComponent<Text>().text = msg.sumRoundNum.ToString();
        PlayerTotalWins.GetComponent<Text>().text = msg.winNum.ToString();
        PlayerDefeatNumber.GetComponent<Text>().text = msg.killNum.ToString();

        float averageDefeat;
        // A player with no games gets 0 here, which avoids dividing by zero.
        if(msg.sumRoundNum == 0)
        {
            averageDefeat = 0;
        }
        else
        {
            // The float cast keeps the fraction. For example, 7 kills over 3 games gives 2.333…,
            // which F2 shows as 2.33.
            averageDefeat = msg.killNum / (float)msg.sumRoundNum;
        }
        // An average of exactly zero is shown as a plain 0 rather than 0.00.
        if (averageDefeat == 0)
        {
            PlayerAveragedDefeat.GetComponent<Text>().text = "0";
        }
        else
        {
            PlayerAveragedDefeat.GetComponent<Text>().text = averageDefeat.ToString("F2");
        }

        float winningRate;
        if(msg.sumRoundNum == 0)
        {
            winningRate = 0;
        }
        else
        {
            // The product winNum * 100 is formed before the float division. For example, 2 wins in
            // 3 games gives 66.67, which Mathf.Ceil below rounds up to 67%.
            winningRate = msg.winNum * 100 / (float)msg.sumRoundNum;
        }
       
        PlayerWinningRate.GetComponent<Text>().text = Mathf.Ceil(winningRate).ToString() + "%";
        PlayerMostDefeat.GetComponent<Text>().text = msg.maxKillNum.ToString();
        // Closes the loading box opened in GetHeadData.
        UIMessageBox.Instance.StopLoadingMessage();
    }

    public void OnChangeMusicToggle()
    {
        SoundManager.Instance.isMusicOn = PlayerMusic.GetComponent<Toggle>().isOn;
    }

    public void OnChangeSoundToggle()
    {
        SoundManager.Instance.isSoundOn = PlayerSound.GetComponent<Toggle>().isOn;
    }

    public void ChangeHead()
    {
        // The old frame and icon objects are destroyed first, so the new ones replace them instead
        // of stacking.
        PlayerHead.GetComponent<PlayerHeadGray>().Reset();

        // The prefab path ends with the role's headFrame value. The new instance's Image then
        // becomes HeadFrame, so later gray and recover calls act on it.
        GameObject HeadFrameReference = EvroLio.ResourceLoader.Load("Prefabs/UI/HeadFrame/" + PlayerData.Instance.role_mine.headFrame) as GameObject;
        GameObject HeadFramePrefab = GameObject.Instantiate(HeadFrameReference, PlayerHead.GetComponent<PlayerHeadGray>().HeadFramePanel.transform);
        PlayerHead.GetComponent<PlayerHeadGray>().HeadFrame = HeadFramePrefab.GetComponent<UnityEngine.UI.Image>();

        GameObject HeadReference = EvroLio.ResourceLoader.Load("Prefabs/UI/HeadIcon/" + PlayerData.Instance.role_mine.headIcon) as GameObject;
        GameObject HeadPrefab = GameObject.Instantiate(HeadReference, PlayerHead.GetComponent<PlayerHeadGray>().HeadPanel.transform);
        PlayerHead.GetComponent<PlayerHeadGray>().Head = HeadPrefab.GetComponent<UnityEngine.UI.Image>();

        // Puts the head back on its anchor point.
        PlayerHead.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }
}
