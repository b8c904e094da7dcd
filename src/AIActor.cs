/*
 * An AI combatant that drives itself only when isLocAI is set: after a five-second delay it plays
 * each frame, and on other instances only hits and the public methods act. Each frame it copies
 * its pose from the NavMesh-driven agentObj, runs a small state machine (idle, run to the safe
 * zone, chase, attack), applies poison-ring damage, hides its health bar after a timeout and ticks
 * its weapons. To attack, Logic picks a target through SearchRoleTargetRole and a weapon through
 * CurrentUseWeapon, then checks line of sight with IsCanShoot. ReadyOpenFireLoc then aims and
 * starts the animation, and the actor's fire callback OnOpenFire spawns the bullet and spends
 * ammo. Incoming bullets go through OnTriggerEnter to HurtLogic, which applies armour and then
 * either lowers HP or calls ExitGame; most results are also reported through localPlayerActor
 * calls, and the RPC-named methods replay the same effects.
 */
using UnityEngine;
using System.Collections.Generic;
using EvroLio.RuntimeDataProtection;

public class AIActor : Role {

	public UnityEngine.AI.NavMeshAgent agent;

	private bool isNeedThink = true;

	/// <summary>
	/// Position at the previous Logic tick; moving 0.02 or less in one tick counts as stalled or
	/// arrived and sends the AI back to idle.
	/// </summary>
	private Vector3 prvPos;
	/// <summary>
	/// Current state read by the switch in Logic; decisions are only made while it is Idel, and
	/// Attack has no case, so it holds until OnOpenFireOver.
	/// </summary>
	public EnumAIAction action;
	public GameObject agentObj;
	/// <summary>
	/// Destination of the current run, either a point on the safe-zone edge or the target's
	/// position when the chase began; reaching it or stalling resets to idle.
	/// </summary>
	private Vector3 moveSafeTragetPos;
	private Role targetRole;
	private float thinkTime;

	public float showRoleInfoTime;  //角色血条显示时间

	public Dictionary<string, AIWeaponData> weaponDataDict = new Dictionary<string, AIWeaponData>();
	/// <summary>
	/// Seconds since the last shot; it starts at 1 so the first shot needs no wait, grows every
	/// Logic tick and is zeroed in ReadyOpenFireLoc.
	/// </summary>
	private float attakCDTime = 1f;
	/// <summary>
	/// Weapon whose ammo OnOpenFire spends; set by both the local fire path and ReadyOpenFireRPC
	/// before the fire animation starts.
	/// </summary>
	private string currentUseWeaponID = string.Empty;
	private static System.Random bulletRandom = new System.Random();  //one generator for every shot's spread

	/// <summary>
	/// Spread-adjusted aim worked out before the animation and read later by OnOpenFire when the
	/// bullet actually leaves.
	/// </summary>
	public Vector3 bulletDir = Vector3.zero;
	public Vector3 curPos = Vector3.zero;
	public Quaternion curRotation = Quaternion.identity;

	private void Start()
	{
		// Matched by the removals in OnDestroy.
		actor.OnOpenFireCallback += OnOpenFire;
		actor.OnOpenFireOverCallback += OnOpenFireOver;
	}

	/// <summary>
	/// Call once per instance: InitWeaponData uses Dictionary.Add, which throws on a repeated
	/// weapon id. The health bar is primed with full HP but stays hidden until a hit.
	/// </summary>
	public void InitAIData(int id, string nickName, Vector3 pos,int masterID)
	{
		thinkTime = 0;
		isNeedThink = true;
		action = EnumAIAction.Idel;

		this.transform.position = pos;

		roleData = new RoleData();
		roleData.initData(RoleSex.Man);

		roleData.isAI = true;
		roleData.id = id;
		roleData.nickName = nickName;
		roleData.masterID = masterID;

		roleInfo.gameObject.SetActive(false);
		roleInfo.RefeshHp(roleData.propDict[RolePropKey.Hp]);
		roleInfo.nameLabel.text = roleData.nickName;
		isShowRoleInfo = false;

		this.transform.name = roleData.nickName;

		actor.SetAction(EnumRoleAction.IDLE);

		InitWeaponData();
	}

	private void InitWeaponData()
	{
		string[] weaponIDs = new string[] { "fist", "handgun", "rifle", "shotgun"};
		// Parallel to weaponIDs by index; fist's -1 is never positive, so ExitGame never drops it,
		// while the handgun starts with 7.
		int[] weaponNum = new int[] { -1, 7, 5,4 };

		for (int i = 0; i < weaponIDs.Length; i++)
		{
			AIWeaponData weaponData = new AIWeaponData();
			weaponData.itemID = weaponIDs[i];
			weaponData.num = weaponNum[i];
			weaponData.InitData();
			weaponDataDict.Add(weaponData.itemID, weaponData);
		}
	}

	/// <summary>
	/// Returns to idle with the agent halted, so the idle branch of Logic picks a new plan, in the
	/// same tick when called from the switch.
	/// </summary>
	private void InitThinkData()
	{
		action = EnumAIAction.Idel;
		actor.SetAction(EnumRoleAction.IDLE);
		agent.isStopped = true;
		isNeedThink = true;
		thinkTime = 0;
	}

	private bool isStartAI = false;
	private float idleTime = 0;
	public bool isLocAI = false;
	/// <summary>
	/// Nothing here runs unless isLocAI is set; the first 5 seconds are idle, and ResetMaster skips
	/// that wait by setting isStartAI.
	/// </summary>
	private void Update()
	{
		if (!isLocAI)
			return;

		if(!isStartAI)
		{
			idleTime += Time.deltaTime;
			if (idleTime >= 5f)
			{
				isStartAI = true;
			}

			return;
		}

		// Move runs first so Logic and the poison check see this frame's agent position.
		Move();
		Logic();
		CheckPoisonLogic();
		ShowRoleInfoLogic(Time.deltaTime);
		foreach (var weaponData in weaponDataDict.Values)
		{
			weaponData.Update(Time.deltaTime);
		}
	}

	/// <summary>
	/// Hides the health bar once 5 seconds pass with no new hit; OnTriggerEnter zeroes the timer on
	/// each hit.
	/// </summary>
	private void ShowRoleInfoLogic(float deltaTime)
	{
		if(isShowRoleInfo)
		{
			showRoleInfoTime += deltaTime;
			if(showRoleInfoTime >= 5f)
			{
				isShowRoleInfo = false;
				roleInfo.gameObject.SetActive(false);
			}
		}
	}

	private void OnDestroy()
	{
		if (actor != null)
		{
			actor.OnOpenFireCallback -= OnOpenFire;
			actor.OnOpenFireOverCallback -= OnOpenFireOver;
		}
	}

	private void Move()
	{
		// agentObj is the object the navigation moves; this object follows its position and the
		// visible actor its rotation, and the agent's nextPosition is set to match.
		this.transform.position = agentObj.transform.position;
		actor.transform.rotation = agentObj.transform.rotation;
		agent.nextPosition = this.transform.position;
	}

	/// <summary>
	/// Counts as safe when closer to the ring centre than CurScale, or when maxRing is 0, in which
	/// case every position is safe.
	/// </summary>
	private void CheckPoisonLogic()
	{
		if(Singleton<PoisonRingManager>.Instance != null)
		{
			float distance = Vector3.Distance(this.transform.position, Singleton<PoisonRingManager>.Instance.bPosSpr.transform.position);
			if(Singleton<PoisonRingManager>.Instance.maxRing == 0 || distance < Singleton<PoisonRingManager>.Instance.CurScale)
			{
				DoPoisonRingHurtLogic(true);
			}
			else
			{
				DoPoisonRingHurtLogic(false);
			}
		}
	}

	/// <summary>
	/// Time outside the safe area; it only grows while outside and is not reset on re-entry, so
	/// leftover time carries over.
	/// </summary>
	private float _elapsedTime = 0;
	private void DoPoisonRingHurtLogic(bool isInSafeRegion)
	{
		if (isInSafeRegion == false)
		{
			if (_elapsedTime >= Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtTime)
			{
				// Subtracting rather than zeroing keeps the remainder: with hurtTime 1 and 0.4 s
				// frames the total is 0, 0.4, 0.8, 1.2, so the fourth frame outside deals damage
				// and leaves 0.2.
				_elapsedTime -= Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtTime;

				roleData.propDict[RolePropKey.Hp] -= Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtValue;
				if (!roleData.isDead)
				{
					if (roleData.propDict[RolePropKey.Hp] <= 0)
					{
                        // The exit is reported to localPlayerActor only outside AI mode; the local
                        // exit and cleanup always run.
                        if (PlayerData.Instance.isAIModel == false)
                        {
							GameMain.Instance.localPlayerActor.AIExitGame(roleData.id, 0, 0, string.Empty, Localization.Get("IDS_NAME_POISON"));
						}
                        ExitGame(0, 0, string.Empty, Localization.Get("IDS_NAME_POISON"));
                        ClearData();
                    }
					else
					{
						EncryptInt lowHp = (EncryptInt)0; // 防止血量为负数
						roleInfo.RefeshHp(roleData.propDict[RolePropKey.Hp] < lowHp ? lowHp : roleData.propDict[RolePropKey.Hp]);
						// Sends the damage amount, not the new HP, matching AIRefreshHpRPC, which
						// subtracts what it receives.
						GameMain.Instance.localPlayerActor.AIRefreshHp(roleData.id, Singleton<PoisonRingManager>.Instance.bigRingInfoData.hurtValue);
					}
				}
			}
			_elapsedTime += Time.deltaTime;
		}
	}

    /// <summary>
    /// Starts the AI at once in idle and, if it stands outside the small ring, sends it toward the
    /// edge exactly as the idle branch of Logic does.
    /// </summary>
    public void ResetMaster()
    {
		isStartAI = true;
		action = EnumAIAction.Idel;
		actor.SetAction(EnumRoleAction.IDLE);

		prvPos = this.transform.position;
		// Truncated to whole units: distance 12.7 with radius 10 gives 2, so the run ends 2 units
		// closer, about 0.7 outside the edge; any gap under 1 truncates to 0 and no run starts.
		int targetDis = (int)(Vector3.Distance(this.transform.position, Singleton<PoisonRingManager>.Instance.sPosSpr.transform.position) - Singleton<PoisonRingManager>.Instance.smallRingInfoData.radius);
		if (targetDis >= 0.5f)
		{
			action = EnumAIAction.MoveSafeZone;
			Vector3 dirToSafetyRegion = (this.transform.position - Singleton<PoisonRingManager>.Instance.sPosSpr.transform.position).normalized;
			actor.SetAction(EnumRoleAction.RUN);
			moveSafeTragetPos = this.transform.position - (dirToSafetyRegion * targetDis);
			agent.isStopped = false;
			agent.SetDestination(moveSafeTragetPos);
			isNeedThink = false;
			return;
		}
	}

	/// <summary>
	/// Runs every frame; the cooldown always advances, even during Attack.
	/// </summary>
	private void Logic()
	{
		attakCDTime += Time.deltaTime;
		switch (action)
		{
			case EnumAIAction.MoveSafeZone:
				// Either test ends the run: moving 0.02 or less since the previous tick, or
				// sitting exactly on the target point.
				if (Vector3.Distance(prvPos, this.transform.position) <= 0.02f ||
					Vector3.Distance(this.transform.position, moveSafeTragetPos) <= 0)
				{
					InitThinkData();
				}
				prvPos = this.transform.position;

				break;
			// While chasing, the AI fires whenever the cooldown allows and a weapon reaches; the
			// destination is not refreshed, so it runs to where the target stood when the chase
			// began.
			case EnumAIAction.SearchRole:
				if (targetRole != null && attakCDTime >= 1f)
				{
					float checkDistance = 0;
					string useWeaponID = CurrentUseWeapon(out checkDistance);
					if (checkDistance >= Vector3.Distance(this.transform.position, targetRole.transform.position))
					{
						// A target in grass, meaning GrassID other than -1, can only be attacked
						// from the same grass patch.
						if (targetRole.GrassID == -1 || GrassID == targetRole.GrassID)
						{
							if (IsCanShoot(checkDistance, targetRole.transform.position))
							{
								currentUseWeaponID = useWeaponID;
								if (weaponDataDict.ContainsKey(currentUseWeaponID) && weaponDataDict[currentUseWeaponID].IsCanShoot())
								{
									float distance = Vector3.Distance(this.transform.position, targetRole.transform.position);
									// -(self - target) is the unit direction from this AI toward
									// the target.
									ReadyOpenFireLoc(-(this.transform.position - targetRole.transform.position).normalized, weaponDataDict[currentUseWeaponID].sillInfo, distance);
									//调用网络相关
									GameMain.Instance.localPlayerActor.AIOnOpenFire(this.roleData.id, -(this.transform.position - targetRole.transform.position).normalized, currentUseWeaponID, distance);
								}
							}
						}
					}
				}


				if (Vector3.Distance(prvPos, this.transform.position) <= 0.02f ||
					Vector3.Distance(this.transform.position, moveSafeTragetPos) <= 0)
				{
					InitThinkData();
				}
				prvPos = this.transform.position;
				break;
		}

		// Idle order: reach the safe zone first (returning early), then engage the nearest role
		// within 30 units.
		if (action == EnumAIAction.Idel)
		{
			prvPos = this.transform.position;
			int targetDis = (int)(Vector3.Distance(this.transform.position, Singleton<PoisonRingManager>.Instance.sPosSpr.transform.position) - Singleton<PoisonRingManager>.Instance.smallRingInfoData.radius);
			if (targetDis >= 0.5f)
			{
				action = EnumAIAction.MoveSafeZone;
				Vector3 dirToSafetyRegion = (this.transform.position - Singleton<PoisonRingManager>.Instance.sPosSpr.transform.position).normalized;
				actor.SetAction(EnumRoleAction.RUN);
				moveSafeTragetPos = this.transform.position - (dirToSafetyRegion * targetDis);
				agent.isStopped = false;
				agent.SetDestination(moveSafeTragetPos);
				isNeedThink = false;
				return;
			}

			float nearestDistance = 0;
			Role nearestRole = SearchRoleTargetRole(30, out nearestDistance);
			if (nearestRole != null)
			{
				float distance = 0;
				string useWeaponID = CurrentUseWeapon(out distance);  //当前最远攻击距离武器
				// Also true when no weapon can shoot, since CurrentUseWeapon then reports distance
				// 0.
				if (distance < nearestDistance)  //如果当前武器追不上当前对象
				{
					action = EnumAIAction.SearchRole;
					actor.SetAction(EnumRoleAction.RUN);
					moveSafeTragetPos = nearestRole.transform.position;
					this.targetRole = nearestRole;
					agent.isStopped = false;
					agent.SetDestination(this.targetRole.transform.position);
					isNeedThink = false;
				}
				else if (attakCDTime >= 1f)
				{
					if ((nearestRole.GrassID == -1 || GrassID == nearestRole.GrassID) && IsCanShoot(distance, nearestRole.transform.position))
					{
						currentUseWeaponID = useWeaponID;
						// If the weapon cannot shoot here the AI simply stays idle for this tick.
						if (weaponDataDict.ContainsKey(currentUseWeaponID) && weaponDataDict[currentUseWeaponID].IsCanShoot())
						{
							ReadyOpenFireLoc(-(this.transform.position - nearestRole.transform.position).normalized, weaponDataDict[currentUseWeaponID].sillInfo, Vector3.Distance(this.transform.position, nearestRole.transform.position));
							GameMain.Instance.localPlayerActor.AIOnOpenFire(this.roleData.id, -(this.transform.position - nearestRole.transform.position).normalized, currentUseWeaponID, Vector3.Distance(this.transform.position, nearestRole.transform.position));
						}
					}
					else
					{
						// In range but hidden in other grass or behind a solid wall: close in
						// instead.
						action = EnumAIAction.SearchRole;
						actor.SetAction(EnumRoleAction.RUN);
						moveSafeTragetPos = nearestRole.transform.position;
						this.targetRole = nearestRole;
						agent.isStopped = false;
						agent.SetDestination(this.targetRole.transform.position);
						isNeedThink = false;
					}
				}
			}
		}



	}


	/// <summary>
	/// Casts one ray from 1 unit above this AI toward 1 unit above the target, limited to the
	/// weapon range; only a first hit on a non-air Wall blocks, while any other hit or no hit at
	/// all counts as clear.
	/// </summary>
	private bool IsCanShoot(float atkDistance, Vector3 targetPos)
	{
		Vector3 startPos = new Vector3(this.transform.position.x, this.transform.position.y + 1, this.transform.position.z); //+1为偏移量，避免碰撞体碰到地面时无法射击
		Vector3 shootDir = -(startPos - new Vector3(targetPos.x, targetPos.y + 1, targetPos.z)).normalized;
		Ray aimRay = new Ray(startPos, shootDir);
		RaycastHit hitInfo;
		if (Physics.Raycast(aimRay, out hitInfo, atkDistance))
		{
			GameObject go = hitInfo.transform.gameObject;
			Wall wall = go.GetComponent<Wall>();
			if (wall != null)
			{
				if (!wall.isAir)  //非透明的
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Bullets from any other sender are destroyed and show the hit effect and health bar, but
	/// damage is worked out here only when the sender is the local player or an AI whose masterID
	/// is the local player; the AI's own bullets are ignored.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		Bullet b = other.transform.GetComponent<Bullet>();
		if (b != null)
		{
			RoleData data = b.sender;
			if (data != null &&
				data.id != roleData.id)
			{
				GameObject.Destroy(b.gameObject);
				Singleton<SkillManager>.Instance.PlayEffectHit(transform.position);

				isShowRoleInfo = true;
				showRoleInfoTime = 0;
				roleInfo.gameObject.SetActive(true);

				if (data.isAI == false)
				{
					if(data.id == GameMain.Instance.localPlayerActor.roleData.id)
					{
						RoleData sender = data;
						int skillID = b.skillID;
						int comboCount = b.comboCount;

						// Distance is passed as 0, so a grenade skill taken through this path does
						// its full atk.
						if (HurtLogic(sender, skillID, 0, false, comboCount))
						{
							ClearData();
						}
					}
				}
				else
				{
					if (data.masterID == GameMain.Instance.localPlayerActor.roleData.id) //如果发送此信息的角色是本机玩家所控制的AI
					{
						RoleData sender = data;
						int skillID = b.skillID;
						int comboCount = b.comboCount;

						if (HurtLogic(sender, skillID, 0, false, comboCount))
						{
							ClearData();
						}
					}
				}


			}
		}
	}

	/// <summary>
	/// Removes this AI's id from both of the local player's AI lists and from aiActorDict, then
	/// refreshes the kill and alive counts and checks for game over.
	/// </summary>
	public void ClearData()
	{
		if (GameMain.Instance.localPlayerActor.otherAiIdList.Contains(roleData.id))
		{
			GameMain.Instance.localPlayerActor.otherAiIdList.Remove(roleData.id);
		}

		if (GameMain.Instance.localPlayerActor.aiIdList.Contains(roleData.id))
		{
			GameMain.Instance.localPlayerActor.aiIdList.Remove(roleData.id);
		}

		GameMain.Instance.aiActorDict.Remove(roleData.id);

		GameMain.Instance.RefreshKillNumber();
		GameMain.Instance.RefreshAliveNum(0);
		GameMain.Instance.CheckGameOver();
	}

	/// <summary>
	/// Returns true when the hit is lethal; the damage goes from the skill table through combo
	/// selection and grenade falloff to armour, then to HP.
	/// </summary>
	public bool HurtLogic(RoleData data, int skillID, float distance = 0, bool isAtkMySelf = false, int comboCount = 0)
	{
		bool isDead = false;
		SkillInfoData skillData = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);


		int atkValue = 0;
		if (skillData.isCombo == 0)
		{
			// Non-combo skills hold a single integer; combo skills hold a comma list indexed by
			// comboCount, falling back to the first entry: "10,15,25" gives 15 for combo 1 and 10
			// for combo 5.
			atkValue = int.Parse(skillData.atk);
		}
		else
		{
			string[] strs = skillData.atk.Split(',');
			if (comboCount < strs.Length)
			{
				atkValue = int.Parse(strs[comboCount]);
			}
			else
			{
				atkValue = int.Parse(strs[0]);
			}
		}

		int resultAtkValue = atkValue;
		if (skillData.itemId == "grenade")
		{
			int aValue = atkValue;
			int bValue = (int)Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("grenade_damage_min");
			// Linear falloff from atk at distance 0 to the configured minimum at atkRangeVar: atk
			// 100, minimum 20, range 10 and distance 5 give 0.5*80+20 = 60.
			resultAtkValue = (int)((1 - (distance / skillData.atkRangeVar)) * (aValue - bValue)) + bValue;
		}

		int finalAtkValue = resultAtkValue;


		// The armour slot holds the worn armour's item id. That item's var2 is the share of damage
		// the armour absorbs.
		if (roleData.Durability > 0 && roleData.weaponIconStateDict[RoleData.ArmorSlot] != string.Empty)
		{
			string clothid = roleData.weaponIconStateDict[RoleData.ArmorSlot];
			float defendIncreaseValue = float.Parse(Singleton<DataManager>.Instance.itemDataList.itemDict[clothid].var2);

			// If the armour breaks, its leftover durability absorbs part of the hit. With absorb
			// 0.3, hit 100 and durability 20: 100-20+14 = 94 damage, and durability becomes 0.
			if (roleData.Durability - resultAtkValue * defendIncreaseValue < 0)
			{
				finalAtkValue = resultAtkValue - (int)roleData.Durability + (int)((int)roleData.Durability * (1 - defendIncreaseValue));
				roleData.Durability = 0;
			}
			else
			{
				// With absorb 0.3, hit 100 and durability 50: damage 70 and durability 20.
				finalAtkValue = (int)(resultAtkValue * (1 - defendIncreaseValue));
				this.roleData.Durability -= (int)(resultAtkValue * (defendIncreaseValue));
			}
		}

		if (roleData.isDead == false)
		{
			// A lethal hit does not lower HP; ExitGame instead sets the bar to 0 and marks the
			// role dead.
			if (roleData.propDict[RolePropKey.Hp] - finalAtkValue <= 0)
			{
				if (PlayerData.Instance.isAIModel == false)
				{
					GameMain.Instance.localPlayerActor.AIExitGame(roleData.id, data.id, skillID, string.Empty, data.nickName);
				}

				ExitGame(data.id, skillID, string.Empty, data.nickName);
				isDead = true;
			}
			else
			{
				// Reports the damage amount first, then subtracts the same amount locally.
				GameMain.Instance.localPlayerActor.AIRefreshHp(roleData.id, finalAtkValue);
				RefreshHp(finalAtkValue);
			}
		}
		return isDead;
	}

	/// <summary>
	/// Subtracts a damage amount; it does not set HP.
	/// </summary>
	private void RefreshHp(int hp)
	{
		roleData.propDict[RolePropKey.Hp] -= hp;
		roleInfo.RefeshHp(roleData.propDict[RolePropKey.Hp]);
	}

	public void AIRefreshHpRPC(int hp)
	{
		RefreshHp(hp);
	}


	//包含网络，不要单独调用
	private void ExitGame(int killerID = 0, int skillID = 0, string hitSTR = "", string killName = "notoxic circle")
	{
		// Marked dead first so the isDead guards in HurtLogic and the poison path skip later
		// damage. Every weapon with ammo left drops at this position, together with the armour
		// durability. ClearData is not called here, so callers must call it.
		roleData.isDead = true;

		Dictionary<string, EncryptInt> weaponItemDict = new Dictionary<string, EncryptInt>();
		foreach (var weaponData in weaponDataDict.Values)
		{
			if(weaponData.num > 0)
			{
				weaponItemDict.Add(weaponData.itemID, (EncryptInt)weaponData.num);
			}
		}
		if(weaponItemDict.Count > 0)
		{
			GameMain.Instance.DropSkillMasterClient(this.transform.position, weaponItemDict, (int)roleData.Durability);
		}

		roleInfo.RefeshHp((EncryptInt)0);

		string nickName = string.Empty;
		// killerID 0 means no killer, as on the poison path, and shows the death-way message
		// instead of a kill line.
		if (killerID != 0)
		{
			SkillInfoData skillInfo = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);

			nickName = skillInfo.name;

			GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_KILL_REMINDER"), killName, roleData.nickName, Localization.Get(nickName)));

			Singleton<SoundManager>.Instance.GenerateAndPlayAuidoSFX(skillInfo.bulletHitSfx);

			CheckSuperGodInfo(killerID, killName);
		}
		else
		{
			GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_DIE_WAY"), roleData.nickName));
		}

		GameObject.Destroy(gameObject);
	}


	//RPC:onlyMy
	public void AIExitGameRPC(int killerID = 0, int skillID = 0, string hitSTR = "", string killName = "notoxic circle")
	{
		// Same feedback as ExitGame but without setting isDead or dropping items; it also calls
		// ClearData itself, which can still read roleData because Unity's Destroy waits until the
		// end of the frame.
		roleInfo.RefeshHp((EncryptInt)0);

		string nickName = string.Empty;
		if (killerID != 0)
		{
			SkillInfoData skillInfo = Singleton<DataManager>.Instance.skillInfoList.GetData(skillID);

			nickName = skillInfo.name;

			GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_KILL_REMINDER"), killName, roleData.nickName, Localization.Get(nickName)));

			Singleton<SoundManager>.Instance.GenerateAndPlayAuidoSFX(skillInfo.bulletHitSfx);

			CheckSuperGodInfo(killerID, killName);
		}
		else
		{
			GameMain.Instance.ShowKillInfo(string.Format(Localization.Get("IDS_DES_DIE_WAY"), roleData.nickName));
		}

		GameObject.Destroy(gameObject);

		ClearData();
	}

	/// <summary>
	/// Keeps a list of victim names per killer; from the third kill on, each kill announces the
	/// running count.
	/// </summary>
	private void CheckSuperGodInfo(int killerID, string killName)
	{
		if(GameMain.Instance.killInfoDict.ContainsKey(killerID))
		{
			GameMain.Instance.killInfoDict[killerID].Add(roleData.nickName);
		}
		else
		{
			GameMain.Instance.killInfoDict.Add(killerID, new List<string>());
			GameMain.Instance.killInfoDict[killerID].Add(roleData.nickName);
		}

		if(GameMain.Instance.killInfoDict[killerID].Count >= 3)
		{
			GameMain.Instance.ShowSuperGodInfo(killerID, killName, GameMain.Instance.killInfoDict[killerID].Count);
		}
	}

	/// <summary>
	/// Does nothing for an AI.
	/// </summary>
	public override void GrenadeHurtLogic(int skillID)
	{

	}

	//判断当前武器中的最大有效攻击距离
	public string CurrentUseWeapon(out float maxAtkDistance)
	{
		// Among weapons whose IsCanShoot is true, picks the longest atkDistance, and on a tie the
		// first in dictionary order; if none can shoot, it returns an empty id and 0.
		string weaponID = string.Empty;
		maxAtkDistance = 0;
		foreach (var weaponData in weaponDataDict.Values)
		{
			if (weaponID == string.Empty  && weaponData.IsCanShoot())
			{
				weaponID = weaponData.itemID;
				maxAtkDistance = weaponData.sillInfo.atkDistance;
			}
			else if (weaponData.IsCanShoot() && weaponData.sillInfo.atkDistance > weaponDataDict[weaponID].sillInfo.atkDistance)
			{
				weaponID = weaponData.itemID;
				maxAtkDistance = weaponData.sillInfo.atkDistance;
			}
		}
		return weaponID;
	}

	/// <summary>
	/// Returns the closest role in range along with its distance, or null and -1 when none is in
	/// range. Server players and AIs count at exactly the range, but the local player must be
	/// strictly inside it. Only AIs are filtered by grass here; a later candidate wins only if
	/// strictly closer.
	/// </summary>
	private Role SearchRoleTargetRole(float viewDistacne, out float minDistance)
	{
		//找到最近的玩家与AI并判断是否可以有效射击到，如果可以射击过去
		minDistance = -1;
		Role nearestTarget = null;
		//玩家
		foreach (var item in GameMain.Instance.serverPlayerActorDict)
		{
			PlayerActor targetActor = item.Value;
			if (targetActor != null)
			{
				float distance = Vector3.Distance(this.transform.position, targetActor.transform.position);
				if (distance <= viewDistacne)
				{
					if (minDistance == -1) //第一次赋值
					{
						minDistance = distance;
						nearestTarget = targetActor;
					}
					else if (distance < minDistance)
					{
						minDistance = distance;
						nearestTarget = targetActor;
					}
				}
			}
		}
		//本机玩家
		if (GameMain.Instance.localPlayerActor != null)
		{
			float distance = Vector3.Distance(this.transform.position, GameMain.Instance.localPlayerActor.transform.position);
			if (distance < viewDistacne)
			{
				if (minDistance == -1) //第一次赋值
				{
					minDistance = distance;
					nearestTarget = GameMain.Instance.localPlayerActor;
				}
				else if (distance < minDistance)
				{
					minDistance = distance;
					nearestTarget = GameMain.Instance.localPlayerActor;
				}
			}
		}


		//AI
		foreach (var item in GameMain.Instance.aiActorDict)
		{
			AIActor targetActor = item.Value;
			if (targetActor != null && targetActor != this)
			{
				if (targetActor.GrassID == -1 || GrassID == targetActor.GrassID)
				{
					float distance = Vector3.Distance(this.transform.position, targetActor.transform.position);
					if (distance <= viewDistacne)
					{
						if (minDistance == -1) //第一次赋值
						{
							minDistance = distance;
							nearestTarget = targetActor;
						}
						else if (distance < minDistance)
						{
							minDistance = distance;
							nearestTarget = targetActor;
						}
					}
				}
			}
		}
		return nearestTarget;
	}



	/// <summary>
	/// Runs from the actor's fire callback; the muzzle effect always plays, but a bullet needs the
	/// debug flag, and ammo is spent only when ShootBullet reports success.
	/// </summary>
	private void OnOpenFire()
	{
		actor.OpenMuzzleEffect(roleData.skillID);

		if (!Singleton<DebugManager>.Instance.isAiOpenFire)
		{
			return;
		}

		int index = 0;
		// The three attack actions map to bullet index 0 to 2. Any other action uses 0.
		if (actor.curAction >= EnumRoleAction.ATTACK_1 && actor.curAction <= EnumRoleAction.ATTACK_3)
		{
			// Relies on ATTACK_1 to ATTACK_3 being consecutive enum values, so ATTACK_2 gives 1.
			index = actor.curAction - EnumRoleAction.ATTACK_1;
		}

		Vector3 muzzle = actor.muzzle;

		if (Singleton<SkillManager>.Instance.ShootBullet(muzzle, bulletDir, this, index))
		{
			weaponDataDict[currentUseWeaponID].Shoot();
		}
	}

	/// <summary>
	/// Ends Attack so the idle branch of Logic decides again.
	/// </summary>
	private void OnOpenFireOver()
	{
		action = EnumAIAction.Idel;
	}

	/// <summary>
	/// Rotates agentObj, which Move then copies to the actor; the shot itself waits for OnOpenFire,
	/// and the cooldown restarts here.
	/// </summary>
	private void ReadyOpenFireLoc(Vector3 dir, SkillInfoData skillInfo, float distance)
	{
		bulletDir = CurrentBulletDir(dir, distance);

		roleData.skillID = skillInfo.id;

		agentObj.transform.rotation = Quaternion.LookRotation(bulletDir);

		action = EnumAIAction.Attack;
		actor.SetAction(skillInfo.action);
		actor.ShowCurWeaponModel(skillInfo.itemId, roleData.sex);


		isNeedThink = false;
		attakCDTime = 0;
	}
	/// <summary>
	/// Turns the actor directly and leaves the cooldown alone; the spread is drawn again from this
	/// instance's random generator. The weapon id must be a key in weaponDataDict, since the
	/// indexer throws otherwise.
	/// </summary>
	public void ReadyOpenFireRPC(Vector3 dir, string useWeaponID, float distance)
	{
		currentUseWeaponID = useWeaponID;
		SkillInfoData skillInfo = weaponDataDict[useWeaponID].sillInfo;
		bulletDir = CurrentBulletDir(dir, distance);

		roleData.skillID = skillInfo.id;

		actor.transform.rotation = Quaternion.LookRotation(bulletDir);

		action = EnumAIAction.Attack;
		actor.SetAction(skillInfo.action);
		actor.ShowCurWeaponModel(skillInfo.itemId, roleData.sex);
	}

	private Vector3 CurrentBulletDir(Vector3 dir, float distance)
	{
		float k = Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("robot_bullet_angular_deviation_k");
		float b = Singleton<DataManager>.Instance.CurGlobalConfig.getConfig("robot_bullet_angular_deviation_b");
		// Spread grows linearly with distance: k 0.5, b 2 and distance 10 give 7 degrees. Next
		// excludes its upper bound, so the yaw is an integer from -7 to 6; a result of 0 gives no
		// spread, and a negative one makes Next throw.
		int maxDeviationAngle = (int)(k * distance + b);
		float yawAngle = bulletRandom.Next(-maxDeviationAngle, maxDeviationAngle);
		return Quaternion.AngleAxis(yawAngle, Vector3.up) * dir;
	}
}
