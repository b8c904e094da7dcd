using System;
using System.Linq;
using ProtoCode;
using UnityEngine;
using Xunit;

public class BattleTests
{
    /// <summary>
    /// The Start scene is loaded first, and the bot count, seed 7 and room position 0 are set
    /// before Battle loads, so the scene is built with them. The player starts at (0, -45). Bot i
    /// stands at x 50 when i is even and -50 when odd, with z = 8i - 20: bot 0 at (50, -20), bot 1
    /// at (-50, -12), bot 2 at (50, -4).
    /// </summary>
    static GameMain Battle(int bots)
    {
        Boot.Scene();
        (PlayerData.Instance.robotNum, PlayerData.Instance.randomSeed, PlayerData.Instance.roomPos) = (bots, 7, 0);
        Boot.Scene("Battle");
        Place(GameMain.Instance.localPlayerActor, 0, -45);
        for (int i = 0; i < bots; i++) Place(Bot(i), i % 2 == 0 ? 50 : -50, i * 8 - 20);
        return GameMain.Instance;
    }

    /// <summary>
    /// Bot ids start at 1000, which is why the RPC lines for Bot(0) begin with "(1000, ".
    /// </summary>
    static AIActor Bot(int i) => GameMain.Instance.aiActorDict[1000 + i];
    static int Hp(Role role) => role.roleData.propDict[RolePropKey.Hp];
    static void Place(Role role, float x, float z) => role.transform.position = new Vector3(x, 0, z);
    static string Hud(string label) => Boot.Get<UILabel>("Battle/HUD/" + label).text;

    /// <summary>
    /// Spawns a bullet one unit above the target and steps one frame, so the hit has been handled
    /// before the caller reads HP.
    /// </summary>
    static void Shoot(Role target, RoleData sender, int skillID, int comboCount = 0)
    {
        Bullet bullet = UnityEngine.Object.Instantiate(SkillManager.Instance.bulletPrefab);
        (bullet.sender, bullet.skillID, bullet.comboCount) = (sender, skillID, comboCount);
        bullet.transform.position = target.transform.position + Vector3.up;
        EngineHost.Step();
    }

    [Fact]
    public void BotsIdleFirstThenRunIntoTheSafeCircleAndTakeTheNearestRoleInView()
    {
        GameMain main = Battle(3);
        AIActor a = Bot(0), b = Bot(1), c = Bot(2);
        Place(a, 61.5f, 0);
        // Placed at x 61.5, bot a is still Idel and has not moved after 4.9 s. Within the next 2 s
        // it has run 1 unit toward x 0.
        EngineHost.Run(4.9f);
        Assert.Equal((EnumAIAction.Idel, 61.5f), (a.action, a.transform.position.x));
        EngineHost.Run(2f);
        Assert.Equal(60.5f, a.transform.position.x, 2);

        // The local player counts only strictly inside 30 units, a bot also at the edge.
        Place(a, 0, 0);
        Place(main.localPlayerActor, 0, 30);
        Place(b, 30, 0);
        // The player at (0, 30) and bot b at (30, 0) are both exactly 30 units from a. a moves
        // along +x with z unchanged, so it has chosen b.
        a.ResetMaster();
        EngineHost.Run(0.5f);
        Assert.Equal(EnumAIAction.SearchRole, a.action);
        Assert.True(a.transform.position.x > 1 && Math.Abs(a.transform.position.z) < 0.01f);

        // A bot in grass is seen only from the same grass.
        Place(main.localPlayerActor, 0, -45);
        Place(a, -4, 4);
        Place(c, -12, 12);
        Place(b, 50, 20);
        // Both agents are stopped so the distances stay fixed. c is about 11.3 units away, yet a
        // at (-4, 4) stays Idel. From (-10, 10), in c's grass, a takes the rifle after one step
        // and aims toward c at (-12, 12), with x negative and z positive.
        a.agent.isStopped = b.agent.isStopped = true;
        a.ResetMaster();
        EngineHost.Run(0.5f);
        Assert.Equal(EnumAIAction.Idel, a.action);
        Place(a, -10, 10);
        a.ResetMaster();
        EngineHost.Step();
        Assert.Equal("rifle", a.actor.curWeaponModel);
        Assert.True(a.bulletDir.x < 0 && a.bulletDir.z > 0);
    }

    [Fact]
    public void BotsShootWithTheLongestReachingWeaponOnceASecondUnlessAWallHides()
    {
        GameMain main = Battle(2);
        AIActor a = Bot(0), b = Bot(1);
        b.isLocAI = false;
        Place(a, 0, -4);
        Place(b, 15, -4);
        a.ResetMaster();
        // One step is enough for a to attack b, 15 units away along +x, and to send the open-fire
        // RPC for bot 1000.
        string log = Boot.Output(EngineHost.Step);
        Assert.Equal((EnumAIAction.Attack, "rifle"), (a.action, a.actor.curWeaponModel));
        Assert.Contains("RPC AIOnOpenFireReceive to others (1000, ", log);
        // The spread is k * distance + b degrees at most: 0.5 * 15 + 2.
        Assert.InRange(Math.Acos(a.bulletDir.x) * 180 / Math.PI, 0, 9.01);
        // The first shot leaves 4 rounds. No further shot has come by 0.8 s, and the next comes by
        // 1.2 s, so the rate is one shot a second.
        EngineHost.Run(0.2f);
        Assert.Equal(4, a.weaponDataDict["rifle"].num);
        EngineHost.Run(0.6f);
        Assert.Equal(4, a.weaponDataDict["rifle"].num);
        EngineHost.Run(0.4f);
        Assert.Equal(3, a.weaponDataDict["rifle"].num);

        // With isAiOpenFire off, no round is spent for 1.2 s. The switch is turned back on before
        // the assert, so a failure cannot leave it off for later tests.
        Singleton<DebugManager>.Instance.isAiOpenFire = false;
        EngineHost.Run(1.2f);
        Singleton<DebugManager>.Instance.isAiOpenFire = true;
        Assert.Equal(3, a.weaponDataDict["rifle"].num);

        // With an empty rifle, a searches instead of attacking.
        a.weaponDataDict["rifle"].num = 0;
        a.ResetMaster();
        EngineHost.Step();
        Assert.Equal(EnumAIAction.SearchRole, a.action);

        // With b 11 units up the z axis, a keeps all 5 rounds for 1.2 s and is still searching.
        // This pair of spots is the hidden case the test name speaks of.
        Place(a, 0, 0);
        Place(b, 0, 11);
        a.weaponDataDict["rifle"].num = 5;
        a.ResetMaster();
        EngineHost.Run(1.2f);
        Assert.Equal(5, a.weaponDataDict["rifle"].num);
        Assert.Equal(EnumAIAction.SearchRole, a.action);
    }

    [Fact]
    public void BulletsAndSkillsDealDamageByTheRules()
    {
        GameMain main = Battle(2);
        AIActor a = Bot(0), b = Bot(1);
        RoleData me = main.localPlayerActor.roleData;
        a.ResetMaster();
        b.ResetMaster();
        // A bullet whose sender is the target itself does no damage.
        Shoot(a, a.roleData, 3);
        Assert.Equal(100, Hp(a));
        // The player's skill 3 takes 14 HP and leaves durability at 44. Bot b's skill 4 with combo
        // 1 then takes another 14 HP and 6 durability.
        Shoot(a, me, 3);
        Assert.Equal((86, 44), (Hp(a), (int)a.roleData.Durability));
        Assert.True(a.roleInfo.gameObject.activeSelf);
        Shoot(a, b.roleData, 4, 1);
        Assert.Equal((72, 38), (Hp(a), (int)a.roleData.Durability));
        // Once b's masterID is 99, the same shot does nothing.
        b.roleData.masterID = 99;
        Shoot(a, b.roleData, 4, 1);
        Assert.Equal(72, Hp(a));
        // The role info is still shown 4.8 s after the shots and is hidden by 5.2 s.
        EngineHost.Run(4.8f);
        Assert.True(a.roleInfo.gameObject.activeSelf);
        EngineHost.Run(0.4f);
        Assert.False(a.roleInfo.gameObject.activeSelf);

        // Traced numbers: with no durability, the first call takes 30 HP (100 to 70) and the
        // second takes 60 (70 to 10). With 40 durability, skill 5 takes 70 HP and 30 durability.
        // With the 10 durability left, it takes 97 HP and all 10 durability.
        b.roleData.Durability = 0;
        b.HurtLogic(me, 4, 0, false, 5);
        Assert.Equal(70, Hp(b));
        b.HurtLogic(me, 5, 5);
        Assert.Equal(10, Hp(b));
        b.roleData.propDict[RolePropKey.Hp] = 100;
        b.roleData.Durability = 40;
        b.HurtLogic(me, 5, 0);
        Assert.Equal((30, 10), (Hp(b), (int)b.roleData.Durability));
        b.roleData.propDict[RolePropKey.Hp] = 100;
        b.HurtLogic(me, 5, 0);
        Assert.Equal((3, 0), (Hp(b), (int)b.roleData.Durability));
    }

    [Fact]
    public void PoisonHurtsOutsideTheRingEachHurtTimeAndTellsTheCopiesTheDamage()
    {
        Battle(1);
        AIActor a = Bot(0);
        PoisonRingManager ring = PoisonRingManager.Instance;
        (ring.maxRing, ring.CurScale, ring.bigRingInfoData) = (4, 10, new RingInfoData { hurtTime = 1, hurtValue = 7 });
        Place(a, 5, 0);
        a.ResetMaster();
        EngineHost.Run(3);
        Assert.Equal(100, Hp(a));
        Place(a, 30, 0);
        a.ResetMaster();
        // At x 30, 2.5 s covers two hurt ticks: 100 - 2 * 7 = 86. Each tick sends the copies one
        // AIRefreshHpReceive with the 7 damage.
        string log = Boot.Output(() => EngineHost.Run(2.5f));
        Assert.Equal(86, Hp(a));
        Assert.Equal(2, log.Split("RPC AIRefreshHpReceive to others (1000, 7)").Length - 1);
    }

    [Fact]
    public void DeathsDropLootFeedKillsAndTheLastSurvivorEndsTheBattle()
    {
        GameMain main = Battle(4);
        PlayerActor me = main.localPlayerActor;
        int rounds = 0;
        // Asks the server for the round count before the battle. Pump keeps stepping frames until
        // the reply arrives.
        Callback_NetMessage_Handle stats = data => rounds = SocketManager.ProtoBuf_Deserialize<S2CGetPlayerBattlesInfo>(data).sumRoundNum;
        MessageCenter.Instance.addObsever(ProtocolCommand.protobuf_GetPlayerBattlesInfo, stats);
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_GetPlayerBattlesInfo, new C2SGetPlayerBattlesInfo());
        Boot.Pump(() => rounds > 0);
        int before = rounds;

        for (int i = 0; i < 3; i++)
        {
            // At 1 HP, one handgun bullet (skill 2) kills each bot. Its drop lands at the bot's
            // position as the i-th child of Battle/Drops.
            Bot(i).roleData.propDict[RolePropKey.Hp] = 1;
            Vector3 at = Bot(i).transform.position;
            Shoot(Bot(i), me.roleData, 2);
            Assert.Equal(at, Host.Find("Battle/Drops").transform.GetChild(i).position);
        }
        Assert.Equal("handgun x7, rifle x5, shotgun x4, armor 46", Boot.Get<UILabel>("Battle/Drops/Drop").text);
        Assert.Equal("Tester killed Bot 1 with handgun | Tester killed Bot 2 with handgun | Tester killed Bot 3 with handgun", Hud("KillFeed"));
        // After 3 kills, the player and bot 3 are the 2 still alive. Only bot id 1003 is left in
        // the player's list.
        Assert.Equal(("3", "2", "Tester is godlike: 3 kills"), (Hud("Kills"), Hud("Alive"), Hud("SuperGod")));
        Assert.Equal(new[] { 1003 }, me.aiIdList);
        Assert.Null(Host.Find("Battle/HUD/GameOver"));

        AIActor last = Bot(3);
        last.roleData.propDict[RolePropKey.Hp] = 1;
        (PoisonRingManager.Instance.maxRing, PoisonRingManager.Instance.CurScale) = (4, 0);
        last.ResetMaster();
        EngineHost.Run(1.2f);
        Assert.Null(Host.Find("Battle/Roles/Bot 4"));
        Assert.EndsWith("Bot 4 died in the poison", Hud("KillFeed"));
        Assert.Equal(("1", "You are the last one standing!"), (Hud("Alive"), Hud("GameOver")));
        // The finished battle adds exactly one round on the server. The observer is removed so
        // later replies cannot write to rounds.
        SocketManager.Instance.SendMessage(ProtocolCommand.protobuf_GetPlayerBattlesInfo, new C2SGetPlayerBattlesInfo());
        Boot.Pump(() => rounds > before);
        MessageCenter.Instance.removeObserver(ProtocolCommand.protobuf_GetPlayerBattlesInfo, stats);
        Assert.Equal(before + 1, rounds);
    }

    [Fact]
    public void CopiesFollowTheRpcsAndANewMasterRunsTheBotsItInherits()
    {
        GameMain main = Battle(2);
        PlayerActor me = main.localPlayerActor;
        AIActor a = Bot(0), b = Bot(1);
        // The RPC subtracts its value: 30 damage leaves 70, not 30 HP.
        me.AIRefreshHpReceive(1000, 30);
        Assert.Equal(70, Hp(a));
        // Firing a shotgun on a copy plays ATTACK_2 and sets skill 4.
        me.AIOnOpenFireReceive(1000, new Vector3(1, 0, 0), "shotgun", 5);
        Assert.Equal((EnumRoleAction.ATTACK_2, "shotgun", 4), (a.actor.curAction, a.actor.curWeaponModel, a.roleData.skillID));
        // After the exit RPC and one step, bot 1000 is gone. The kill feed names the shotgun it
        // last saw fired.
        me.AIExitGameReceive(1000, me.roleData.id, 4, "", "Tester");
        EngineHost.Step();
        Assert.Equal(new[] { 1001 }, main.aiActorDict.Keys);
        Assert.Equal("Tester killed Bot 1 with shotgun", Hud("KillFeed"));

        (b.isLocAI, b.roleData.masterID) = (false, 5);
        me.aiIdList.Clear();
        me.otherAiIdList.Add(1001);
        Place(b, 70, 0);
        me.OnMasterClientSwitched();
        EngineHost.Run(0.5f);
        Assert.Equal((true, me.roleData.id), (b.isLocAI, b.roleData.masterID));
        Assert.Equal(new[] { 1001 }, me.aiIdList);
        Assert.Empty(me.otherAiIdList);
        Assert.True(b.transform.position.x < 69);
    }
}
