using System;
using System.Collections.Generic;
using ProtoCode;
using UnityEngine;

/// <summary>
/// The signed-in player's profile, settings and the room of the match being joined.
/// </summary>
public class PlayerData
{
    private static PlayerData instance;
    public static PlayerData Instance
    {
        get { return instance ?? (instance = new PlayerData()); }
    }

    public RoleInfo role_mine = new RoleInfo();
    public int Level;
    public int gold;
    public int diamonds;

    // ServerSelection writes the chosen region to PlayerPrefs; it is read back here at start.
    public EnumPhotonRegion photonRegion = (EnumPhotonRegion)PlayerPrefs.GetInt("photonRegion");
    public string photonAppId;
    public List<RankInfo> currentRankList = new List<RankInfo>();

    public bool isViewSpot;
    public bool isViewSkillSpot;
    public bool isAttkerCheckLogic;
    public bool isShadow;
    public bool isAIModel;
    public long startGameTime;

    public string roomName;
    public int roomPos;
    public int roomPlayerCount;
    public int roomSumNum;
    public int robotNum;
    public int randomSeed;

    public event Action<int, int> OnRefreshPlayerInfoCallback;
    public event Action OnRefreshPlayerPropCallback;
    public event Action<int> OnRefreshPlayerGoldCallback;

    public string nickName
    {
        get { return role_mine.nickName; }
    }

    /// <summary>
    /// Adds the change to the gold and tells the screens: the new total with the change, the props,
    /// and the gold gained.
    /// </summary>
    public void ChangeGold(int change)
    {
        gold += change;
        OnRefreshPlayerInfoCallback?.Invoke(gold, change);
        OnRefreshPlayerPropCallback?.Invoke();
        OnRefreshPlayerGoldCallback?.Invoke(change);
    }

    /// <summary>
    /// A claimed rank award: its gold, if any was paid, is added.
    /// </summary>
    public void CallBack_GetRankAward(byte[] _msgData)
    {
        int gold = SocketManager.ProtoBuf_Deserialize<S2CGetRankAward>(_msgData).gold;
        if (gold > 0)
            ChangeGold(gold);
    }
}

/// <summary>
/// Photon regions, in the order of ServerSelection's list.
/// </summary>
public enum EnumPhotonRegion
{
    EU,
    America,
    Asia,
}
