using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player in battle. The bots a player's client runs are in its aiIdList, those other clients run in
/// otherAiIdList; what a bot does on its master client reaches the copies on the others by RPC.
/// </summary>
public class PlayerActor : Role
{
    public List<int> otherAiIdList = new List<int>();
    public List<int> aiIdList = new List<int>();

    public void InitPlayerData(int id, string nickName, Vector3 pos)
    {
        transform.position = pos;
        roleData = new RoleData();
        roleData.initData(RoleSex.Man);
        roleData.id = id;
        roleData.nickName = nickName;
        roleInfo.nameLabel.text = nickName;
        roleInfo.RefeshHp(roleData.propDict[RolePropKey.Hp]);
        transform.name = nickName;
    }

    public void AIExitGame(int aiID, int killerID, int skillID, string hitSTR, string killName)
    {
        GetComponent<PhotonView>().RPC("AIExitGameReceive", PhotonTargets.Others, aiID, killerID, skillID, hitSTR, killName);
    }

    public void AIRefreshHp(int aiID, int damage)
    {
        GetComponent<PhotonView>().RPC("AIRefreshHpReceive", PhotonTargets.Others, aiID, damage);
    }

    public void AIOnOpenFire(int aiID, Vector3 dir, string weaponID, float distance)
    {
        GetComponent<PhotonView>().RPC("AIOnOpenFireReceive", PhotonTargets.Others, aiID, dir, weaponID, distance);
    }

    public void AIExitGameReceive(int aiID, int killerID, int skillID, string hitSTR, string killName)
    {
        AIActor ai;
        if (GameMain.Instance.aiActorDict.TryGetValue(aiID, out ai))
            ai.AIExitGameRPC(killerID, skillID, hitSTR, killName);
    }

    public void AIRefreshHpReceive(int aiID, int damage)
    {
        AIActor ai;
        if (GameMain.Instance.aiActorDict.TryGetValue(aiID, out ai))
            ai.AIRefreshHpRPC(damage);
    }

    public void AIOnOpenFireReceive(int aiID, Vector3 dir, string weaponID, float distance)
    {
        AIActor ai;
        if (GameMain.Instance.aiActorDict.TryGetValue(aiID, out ai))
            ai.ReadyOpenFireRPC(dir, weaponID, distance);
    }

    /// <summary>
    /// Photon calls this when the master client changes; when it is this client, the bots the old
    /// master ran become this player's.
    /// </summary>
    public void OnMasterClientSwitched()
    {
        if (!PhotonNetwork.isMasterClient)
            return;
        foreach (int aiID in otherAiIdList)
        {
            AIActor ai;
            if (!GameMain.Instance.aiActorDict.TryGetValue(aiID, out ai))
                continue;
            ai.isLocAI = true;
            ai.roleData.masterID = roleData.id;
            aiIdList.Add(aiID);
            ai.ResetMaster();
        }
        otherAiIdList.Clear();
    }
}
