using System.Collections.Generic;
using System.Linq;
using EvroLio.RuntimeDataProtection;
using ProtoCode;
using UnityEngine;

/// <summary>
/// The battle: spawns the local player and the bots, keeps the roles in play, the kills and the
/// HUD, and ends the battle when the local player is the only one left.
/// </summary>
public class GameMain : Singleton<GameMain>
{
    private const float MapHalfSize = 20f;

    public PlayerActor playerPrefab;
    public AIActor aiPrefab;
    public Transform roleRoot;
    public Transform dropRoot;
    public UILabel killInfoLabel;
    public UILabel superGodLabel;
    public UILabel killNumLabel;
    public UILabel aliveNumLabel;
    public UILabel gameOverLabel;

    public PlayerActor localPlayerActor;
    public Dictionary<int, AIActor> aiActorDict = new Dictionary<int, AIActor>();
    public Dictionary<int, PlayerActor> serverPlayerActorDict = new Dictionary<int, PlayerActor>();
    public Dictionary<int, List<string>> killInfoDict = new Dictionary<int, List<string>>();
    private List<string> killInfos = new List<string>();
    private bool isGameOver;

    /// <summary>
    /// The spawn points come from the match's seed; this client is the master, so it runs the bots.
    /// </summary>
    void Start()
    {
        System.Random random = new System.Random(PlayerData.Instance.randomSeed);
        localPlayerActor = Instantiate(playerPrefab, roleRoot);
        localPlayerActor.InitPlayerData(PlayerData.Instance.roomPos + 1, PlayerData.Instance.nickName, RandomPos(random));
        for (int i = 0; i < PlayerData.Instance.robotNum; i++)
        {
            int id = 1000 + i;
            AIActor ai = Instantiate(aiPrefab, roleRoot);
            ai.InitAIData(id, "Bot " + (i + 1), RandomPos(random), localPlayerActor.roleData.id);
            ai.isLocAI = PhotonNetwork.isMasterClient;
            aiActorDict.Add(id, ai);
            localPlayerActor.aiIdList.Add(id);
        }
        RefreshKillNumber();
        RefreshAliveNum(0);
    }

    private static Vector3 RandomPos(System.Random random)
    {
        return new Vector3((float)(random.NextDouble() * 2 - 1) * MapHalfSize, 0, (float)(random.NextDouble() * 2 - 1) * MapHalfSize);
    }

    private int LocalKillNum()
    {
        List<string> kills;
        return killInfoDict.TryGetValue(localPlayerActor.roleData.id, out kills) ? kills.Count : 0;
    }

    public void RefreshKillNumber()
    {
        killNumLabel.text = LocalKillNum().ToString();
    }

    /// <summary>
    /// The roles still in play, less those leaving that are still counted.
    /// </summary>
    public void RefreshAliveNum(int leaving)
    {
        aliveNumLabel.text = (1 + serverPlayerActorDict.Count + aiActorDict.Count - leaving).ToString();
    }

    public void CheckGameOver()
    {
        if (isGameOver || aiActorDict.Count > 0 || serverPlayerActorDict.Count > 0)
            return;
        isGameOver = true;
        gameOverLabel.text = Localization.Get("IDS_DES_GAME_WIN");
        gameOverLabel.gameObject.SetActive(true);
        C2SBattleEnd msg = new C2SBattleEnd { rank = 1, killNum = LocalKillNum() };
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_BattleEnd, msg);
    }

    /// <summary>
    /// The master client drops what a dead bot carried, for every client to see.
    /// </summary>
    public void DropSkillMasterClient(Vector3 pos, Dictionary<string, EncryptInt> items, int durability)
    {
        string contents = string.Join(", ", items.Select(item => item.Key + " x" + item.Value));
        if (durability > 0)
            contents += ", armor " + durability;
        GetComponent<PhotonView>().RPC("DropSkillRPC", PhotonTargets.All, pos, contents);
    }

    public void DropSkillRPC(Vector3 pos, string contents)
    {
        GameObject drop = new GameObject("Drop", typeof(UILabel));
        drop.transform.parent = dropRoot;
        drop.transform.position = pos;
        drop.GetComponent<UILabel>().text = contents;
    }

    public void ShowKillInfo(string info)
    {
        killInfos.Add(info);
        // The feed keeps the last three.
        if (killInfos.Count > 3)
            killInfos.RemoveAt(0);
        killInfoLabel.text = string.Join(" | ", killInfos);
    }

    public void ShowSuperGodInfo(int killerID, string killName, int killNum)
    {
        superGodLabel.text = string.Format(Localization.Get("IDS_DES_SUPER_GOD"), killName, killNum);
        superGodLabel.gameObject.SetActive(true);
    }
}
