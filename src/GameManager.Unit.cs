using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unit creation, the unit under control, the troops' formation and relocation, and target picking.
/// </summary>
public partial class GameManager
{
	/// <summary>
	/// Where the PvP opponent's hero starts; without it the opponent faces the player from ahead.
	/// </summary>
	public const string ENEMY_POSITION = "EnemyPosition";

	Entity m_controlTarget;
	Transform m_entityRoot;

	/// <summary>
	/// Share of the screen height within which a touch picks an enemy.
	/// </summary>
	public float pickingScreenRate = 0.1f;

	Transform EntityRoot
	{
		get
		{
			if (m_entityRoot == null)
			{
				GameObject root = GameObject.Find("Entities");
				if (root == null)
					root = new GameObject("Entities");
				m_entityRoot = root.transform;
			}
			return m_entityRoot;
		}
	}

	#region creation

	static GameObject LoadUnitPrefab(string bundleAddress, string folder, string prefabName)
	{
		if (string.IsNullOrEmpty(prefabName))
			return null;

		if (GlobalVersionDefine.g_bIsUseBundle)
			return ResourceManager.LoadFromBundle<GameObject>("UNIT_" + bundleAddress, prefabName, false);

		return ResourceManager.Load<GameObject>(folder + prefabName, false);
	}

	/// <summary>
	/// A unit cloned for battle: the lobby switches its loaded prefabs off (SceneMain), so the clone's logic and navigation go back on.
	/// </summary>
	static Entity SwitchOn(GameObject unitObject)
	{
		Entity entity = unitObject.GetComponent<Entity>();
		if (entity != null)
		{
			entity.__fbEnable = true;
			entity.enabled = true;
			entity.GetComponent<NavMeshAgent>().enabled = true;
		}
		return entity;
	}

	/// <summary>
	/// Creates an NPC from the NPC table. A dynamic unit is one made during play, like a summon.
	/// Team None leaves the team to the unit's leader. The AI type turns the unit's own auto skill
	/// use on when above 0.
	/// </summary>
	public Entity CreateEnemy(int npcTableID, int iLevel, int iCommanderType, int iAIType, Vector3 position, Quaternion rotation,
		bool bDynamic, Transform parent, NPCPositionData npcPositionData, Team team)
	{
		NPCData npcData;
		if (!GameFramework.Instance._NPCTable.GetDataFromTableID(npcTableID, out npcData))
			return null;

		NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
		if (uniqueData == null)
			return null;

		// The position row picks which of the grade's prefabs is shown.
		string prefabName = null;
		if (npcPositionData != null && npcPositionData.gradePrefab > 0)
			prefabName = npcData.GetPrefabs(npcPositionData.gradePrefab);
		if (string.IsNullOrEmpty(prefabName))
			prefabName = npcData.GetPrefabs(0);

		GameObject source = LoadUnitPrefab(uniqueData.strBundleAddress, "Prefeb/Unit/NPC/" + uniqueData.strBundleAddress + "/", prefabName);
		if (source == null)
		{
			Debug.LogError("CreateEnemy prefab not found : " + npcTableID + " " + prefabName);
			return null;
		}

		GameObject unitObject = Instantiate(source, position, rotation) as GameObject;
		unitObject.transform.parent = (parent != null) ? parent : EntityRoot;

		Entity entity = SwitchOn(unitObject);
		if (entity == null)
		{
			Destroy(unitObject);
			return null;
		}

		entity.TableID = npcTableID;
		// The unit is named before its own start, as it may come out (and be announced) earlier.
		entity.nickName = NameStringTable.GetNameString(npcData.iNameCode);
		entity.m_iNpcLevel = iLevel;
		entity.npcPositionData = npcPositionData;
		if (npcPositionData != null)
			entity.enchant = npcPositionData.common.enchant;
		entity.SetIsNpc(true);
		entity.SetIsDynamicNpc(bDynamic);
		entity.useAutoSkill = (iAIType > 0);
		if (team != Team.None)
			entity.team = team;

		return entity;
	}

	/// <summary>
	/// The hero's skills come from its key or, failing that, from the skills of its equipped weapon.
	/// </summary>
	static List<int> GetHeroSkills(CharKey bodyKey, List<ItemKey> equipParts)
	{
		if (bodyKey.equipSkills != null && bodyKey.equipSkills.Count > 0)
			return new List<int>(bodyKey.equipSkills);

		List<int> skills = new List<int>();
		if (equipParts == null)
			return skills;

		foreach (ItemKey item in equipParts)
		{
			if (item == null || item.TableID <= 0 || GameFramework.Instance.GetTableType((uint)item.TableID) != TableType._Weapon)
				continue;

			if (item.Skill1 > 0)
				skills.Add(item.Skill1);
			if (item.Skill2 > 0)
				skills.Add(item.Skill2);
		}
		return skills;
	}

	/// <summary>
	/// Creates a hero from the hero table, dressed in its equipped parts.
	/// </summary>
	Entity CreateHero(CharKey bodyKey, List<ItemKey> equipParts, Vector3 position, Quaternion rotation, Team team)
	{
		GameDataHero heroData;
		if (bodyKey == null || !GameFramework.Instance._HeroTable.GetData((uint)bodyKey.TableID, out heroData))
			return null;

		GameObject source = LoadUnitPrefab(heroData.strBundleAddress, "Prefeb/Unit/HERO/", heroData.Prefabs);
		if (source == null)
		{
			Debug.LogError("CreateHero prefab not found : " + bodyKey.TableID + " " + heroData.Prefabs);
			return null;
		}

		GameObject heroObject = Instantiate(source, position, rotation) as GameObject;
		heroObject.transform.parent = EntityRoot;

		Entity entity = SwitchOn(heroObject);
		if (entity == null)
		{
			Destroy(heroObject);
			return null;
		}

		entity.TableID = bodyKey.TableID;
		entity.charKey = bodyKey;
		entity.team = team;
		entity.SetIsNpc(false);
		entity.equipSkillIDs = GetHeroSkills(bodyKey, equipParts);
		entity.SetPartList(equipParts);

		SwitchEquipment switchEquip = heroObject.GetComponent<SwitchEquipment>();
		if (switchEquip != null && equipParts != null)
		{
			switchEquip.SetEquipParts(equipParts);
			switchEquip.SetClassType(GameFramework.GetClassType((uint)entity.TableID));
			switchEquip.ChangeArmor_();
			switchEquip.ChangeWeapon_R();
			switchEquip.ChangeWeapon_L();
		}

		heroObject.SetActive(true);
		return entity;
	}

	/// <summary>
	/// Creates one troop that follows its hero, placed in the hero's formation.
	/// </summary>
	Entity CreateTroop(CharKey troopKey, Entity hero)
	{
		Entity troop = CreateEnemy(troopKey.TableID, troopKey.iLevel, 0, 1, hero.transform.position, hero.transform.rotation,
			false, null, null, hero.team);
		if (troop == null)
			return null;

		troop.charKey = troopKey;
		troop.enchant = troopKey.enchant;
		troop.equipSkillIDs = new List<int>(troopKey.equipSkills);
		troop.leader = hero;
		troop.gameObject.SetActive(true);

		Vector3? formation = Entity.GetPositionByFormation(hero, GameFramework.GetClassType(GetTroopClass(troopKey)));
		if (formation != null)
			troop.transform.position = (Vector3)formation;

		hero.m_friends.Add(troop);
		return troop;
	}

	/// <summary>
	/// The unique comes from the table ID, since keys made from the table alone carry none.
	/// </summary>
	static TroopClassType GetTroopClass(CharKey troopKey)
	{
		NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(troopKey.TableID));
		return uniqueData != null ? uniqueData.eTroopClassType : TroopClassType.None;
	}

	/// <summary>
	/// The player's hero at the scene's player marker, the party it took into the stage, and in a
	/// dungeon the friend who came along, kept hidden until called.
	/// </summary>
	void CreatePlayerSide()
	{
		GameObject marker = GameObject.Find(ScriptTrigger.PLAYER_POSITION);
		Vector3 position = marker != null ? marker.transform.position : Vector3.zero;
		Quaternion rotation = marker != null ? marker.transform.rotation : Quaternion.identity;

		player = CreateHero(GameFramework.Instance.PlayerKey, GameFramework.Instance.EquipParts, position, rotation, Team.B);
		if (player == null)
			return;

		player.SetIsHero(true);

		gameNPCInfoList.Clear();
		foreach (CharKey troopKey in RecvGlobalValue.g_listStartDungeonPartyOldKey)
		{
			Entity troop = CreateTroop(troopKey, player);
			if (troop == null)
				continue;

			gameNPCInfo info = new gameNPCInfo();
			info.itemKey = troopKey;
			info.entity = troop;
			gameNPCInfoList.Add(info);
		}

		m_controlTarget = player;

		AIPlayerData friend;
		summonFriendList.Clear();
		if (g_eGameMode == eGAMEMODE.Dungeon && RecvGlobalValue.g_listRecvAIPlayer.TryGetValue(0, out friend))
		{
			Entity friendHero = CreateHero(friend._bodyKey, friend._EquipParts, position, rotation, Team.B);
			if (friendHero != null)
			{
				friendHero.isSummonFriend = true;
				summonFriendList.Add(friendHero);

				foreach (CharKey troopKey in friend._supplyCharList)
				{
					Entity friendTroop = CreateTroop(troopKey, friendHero);
					if (friendTroop != null)
					{
						friendTroop.isSummonFriend = true;
						summonFriendList.Add(friendTroop);
					}
				}
			}
		}
		isSummonFriendMode = summonFriendList.Count > 0;
	}

	/// <summary>
	/// In PvP and guild battles the opponent's hero and troops stand against the player; the
	/// opponent's hero is shown as the boss.
	/// </summary>
	void CreateOpponent()
	{
		if (g_eGameMode != eGAMEMODE.PVP && g_eGameMode != eGAMEMODE.NweGPVP)
			return;

		AIPlayerData enemy;
		if (player == null || !RecvGlobalValue.g_listRecvAIPlayer.TryGetValue(0, out enemy))
			return;

		Vector3 position;
		Quaternion rotation;
		GetOpponentPlace(out position, out rotation);

		Entity enemyHero = CreateHero(enemy._bodyKey, enemy._EquipParts, position, rotation, Team.C);
		if (enemyHero == null)
			return;

		enemyHero.SetEnemyHero(true);
		enemyHero.nickName = enemy._strNick;
		boss = enemyHero;

		foreach (CharKey troopKey in enemy._supplyCharList)
			CreateTroop(troopKey, enemyHero);
	}

	/// <summary>
	/// Where the opponent starts: the scene's marker, or ahead of the player facing it.
	/// </summary>
	void GetOpponentPlace(out Vector3 position, out Quaternion rotation)
	{
		GameObject marker = GameObject.Find(ENEMY_POSITION);
		position = marker != null ? marker.transform.position : player.transform.position + player.transform.forward * 10f;
		rotation = marker != null ? marker.transform.rotation : Quaternion.LookRotation(-player.transform.forward);
	}

	void SetupGamePanel()
	{
		if (m_gamePanel == null || player == null)
			return;

		m_gamePanel.CreatePortraitList();
		m_gamePanel.SetPlayerEventListener(player);
		m_gamePanel.ResetSkillButton(player.equipSkillIDs);
		m_gamePanel.setRecallFriend();

		StageData stage = RecvGlobalValue.g_kStartDungeonTable;
		if (g_eGameMode == eGAMEMODE.PVP || g_eGameMode == eGAMEMODE.NweGPVP)
		{
			m_gamePanel.AllHPBarEnable(true);
			m_gamePanel.AllHPSetting();
		}
		else if (stage != null)
		{
			m_gamePanel.ShowTitle(stage.SpriteString);
		}

		m_gamePanel.IntroSkipButtonEnable(g_eGameMode == eGAMEMODE.Intro);
		m_gamePanel.WarMessageButtonEnable(RecvGlobalValue.g_HUDCount > 0);
	}

	#endregion

	#region control

	public Entity GetControlTarget()
	{
		return m_controlTarget;
	}

	/// <summary>
	/// Hands control to a unit of the player's side; the others follow it. Null hands control back
	/// to the player's hero. Gives back whether the control changed.
	/// </summary>
	public bool ChangeControlTarget(Entity target)
	{
		if (target == null)
			target = player;

		if (target == null || target == m_controlTarget || !IsMyTeam(target))
			return false;

		if (target != player && (!canTroopControl || target.IsDead))
			return false;

		Entity oldTarget = m_controlTarget;
		m_controlTarget = target;
		target.SettingControlTarget(oldTarget);

		// The rest of the party now follows the new unit.
		target.m_friends.RemoveAll(e => e == null);
		foreach (Entity friend in target.m_friends)
			friend.leader = target;

		if (terrainPickMark != null)
			terrainPickMark.gameObject.SetActive(false);

		return true;
	}

	/// <summary>
	/// When the unit under control falls, control goes to the hero if it lives, else to the first
	/// living troop.
	/// </summary>
	public void ChangeControlTargetFromHeroAndTroops(Entity deadEntity)
	{
		if (player != null && player != deadEntity && player.IsAlive)
		{
			ChangeControlTarget(player);
			return;
		}

		foreach (gameNPCInfo npc in gameNPCInfoList)
		{
			if (npc.entity != null && npc.entity != deadEntity && npc.entity.IsAlive)
			{
				bool bCanControl = canTroopControl;
				canTroopControl = true;
				ChangeControlTarget(npc.entity);
				canTroopControl = bCanControl;
				return;
			}
		}
	}

	/// <summary>
	/// Living units among the hero and its troops; winner is the last living one found.
	/// </summary>
	public int GetAliveCountHeroAndTroops(ref Entity winner)
	{
		int count = 0;
		if (player != null && player.IsAlive)
		{
			count++;
			winner = player;
		}

		foreach (gameNPCInfo npc in gameNPCInfoList)
		{
			if (npc.entity != null && npc.entity.IsAlive)
			{
				count++;
				winner = npc.entity;
			}
		}
		return count;
	}

	/// <summary>
	/// Only the player's side waits for the auto button (or a reserved skill); every other side
	/// uses its skills on its own while the game runs.
	/// </summary>
	public bool IsEnteringCheckAutoSkill(Entity entity)
	{
		if (entity == null || !g_bGameStart || m_isTimeOver || TroopsRelocationMode)
			return false;

		if (IsMyTeam(entity))
			return UseAutoSkill || reserveSkillManager.IsReserveEntity(entity);

		return true;
	}

	/// <summary>
	/// A free defender of the same side, nearest within the defender find range, to help a unit
	/// that is being hit.
	/// </summary>
	public Entity CallHelpEntityFromFriend(Entity requester)
	{
		Entity helper = null;
		float nearest = GLOBAL_DEFENDER_FIND_RANGE;

		foreach (Entity entity in m_listEntity)
		{
			if (entity == null || entity == requester || entity.team != requester.team || !entity.IsAlive || !entity.gameObject.activeSelf)
				continue;

			if (entity.Target != null && entity.Target.IsAlive)
				continue;

			if (!entity.isDefender())
				continue;

			float distance = entity.ComputeDistance(requester);
			if (distance <= nearest)
			{
				nearest = distance;
				helper = entity;
			}
		}
		return helper;
	}

	/// <summary>
	/// The living enemy shown nearest to the touch, if it is close enough on screen.
	/// </summary>
	public Entity GetEnemyEntityPicking()
	{
		Camera cam = Camera.main;
		if (cam == null)
			return null;

		Vector3 touch = Input.mousePosition;
		float nearest = Screen.height * pickingScreenRate;
		Entity picked = null;

		foreach (Entity entity in m_listEntity)
		{
			if (entity == null || IsMyTeam(entity) || !entity.IsAlive || !entity.gameObject.activeInHierarchy)
				continue;

			Vector3 screen = cam.WorldToScreenPoint(entity.CalculateHitPosition(2));
			if (screen.z < 0f)
				continue;

			float distance = Vector2.Distance(new Vector2(screen.x, screen.y), new Vector2(touch.x, touch.y));
			if (distance < nearest)
			{
				nearest = distance;
				picked = entity;
			}
		}
		return picked;
	}

	/// <summary>
	/// Areas of the running triggers that wait for the player to walk in; idle units head for the
	/// nearest of them.
	/// </summary>
	public BoxCollider[] FindWarpObjs()
	{
		List<BoxCollider> warpObjs = new List<BoxCollider>();
		foreach (ScriptTrigger trigger in FindObjectsOfType<ScriptTrigger>())
		{
			cConInArea[] areas = { trigger._ConditionType._ConPlayerInArea, trigger._ConditionType._ConInArea };
			foreach (cConInArea area in areas)
			{
				if (!area.__bUsed || area.Result() || area.__objArea == null)
					continue;

				BoxCollider box = area.__objArea.GetComponent<BoxCollider>();
				if (box != null)
					warpObjs.Add(box);
			}
		}
		return warpObjs.ToArray();
	}

	#endregion

	#region formation

	/// <summary>
	/// Sends the living troops of the unit under control to its formation, walking or at once.
	/// </summary>
	public void moveToMyTroopsFormation(bool bWarp)
	{
		Entity control = GetControlTarget();
		if (control == null)
			return;

		foreach (Entity friend in control.m_friends)
		{
			if (friend == null || friend.IsDead || !friend.gameObject.activeSelf || friend.LockState)
				continue;

			Vector3? formation = Entity.GetPositionByFormation(control, friend.GetClassType());
			if (formation == null)
				continue;

			if (bWarp)
				friend.WarpOnlyMe((Vector3)formation, control.transform.rotation);
			else
				friend.Move((Vector3)formation, false, false, false);
		}
	}

	public IEnumerator co_MyTroopsRelocation(float waitTimeSec)
	{
		yield return new WaitForSeconds(waitTimeSec);
		moveToMyTroopsFormation(true);
	}

	cConControlEntityInArea EncounterArea
	{
		get { return targetScriptTrigger != null ? targetScriptTrigger._ConditionType._ConControlEntityInArea : null; }
	}

	/// <summary>
	/// Encounter points of the target trigger, or the trigger itself when it has none.
	/// </summary>
	List<Vector3> GetEncounterPositions()
	{
		List<Vector3> positions = new List<Vector3>();
		foreach (DummyPosition dummy in targetScriptTrigger.GetComponentsInChildren<DummyPosition>(true))
			positions.Add(dummy.transform.position);

		if (positions.Count == 0)
			positions.Add(targetScriptTrigger.transform.position);
		return positions;
	}

	/// <summary>
	/// Starts the relocation: the unit under control and each living troop get an encounter point
	/// of the target trigger and walk to it, or are put there at once.
	/// </summary>
	public void MoveToEncounterPosition(bool bWarp)
	{
		cConControlEntityInArea area = EncounterArea;
		Entity control = GetControlTarget();
		if (area == null || control == null)
			return;

		TroopsRelocationMode = true;
		area.clearInfo();

		List<Vector3> positions = GetEncounterPositions();
		List<Entity> units = new List<Entity>();
		units.Add(control);
		units.AddRange(control.m_friends);

		for (int i = 0; i < units.Count; i++)
		{
			Entity unit = units[i];
			if (unit == null || unit.IsDead || !unit.gameObject.activeSelf || area.isContain(unit))
				continue;

			Vector3 position = GetEncounterPosition(unit, positions, i);
			if (bWarp)
				unit.WarpOnlyMe(position, Quaternion.LookRotation(targetScriptTriggerDirection));
			area.addInfoAndMove(unit, position);
		}
	}

	Vector3 GetEncounterPosition(Entity unit, List<Vector3> positions, int index)
	{
		if (index < positions.Count)
			return positions[index];

		// Units beyond the points stand in formation around the first point.
		Vector3? formation = Entity.GetPositionByFormation(GetControlTarget(), positions[0], unit.GetClassType());
		return formation != null ? (Vector3)formation : positions[0];
	}

	/// <summary>
	/// Keeps one idle unit walking to its encounter point; a unit without one, like a revived troop,
	/// is given one first.
	/// </summary>
	public void MoveToEncounterPosition(Entity entity)
	{
		cConControlEntityInArea area = EncounterArea;
		if (area == null || entity == null || entity.IsDead)
			return;

		if (!area.isContain(entity))
		{
			List<Vector3> positions = GetEncounterPositions();
			area.addInfoAndMove(entity, GetEncounterPosition(entity, positions, positions.Count));
			return;
		}

		area.checkMove(entity);
	}

	public bool didYouArrive(Entity entity)
	{
		cConControlEntityInArea area = EncounterArea;
		return area == null || area.didYouArrive(entity);
	}

	/// <summary>
	/// Relocation ends once every living unit of the party stands at its point, facing the trigger's
	/// direction.
	/// </summary>
	void UpdateTroopsRelocation()
	{
		Entity control = GetControlTarget();
		if (control == null || control.IsDead || EncounterArea == null)
		{
			TroopsRelocationMode = false;
			return;
		}

		List<Entity> units = new List<Entity>(control.m_friends);
		units.Add(control);
		foreach (Entity unit in units)
		{
			if (unit != null && unit.IsAlive && unit.gameObject.activeSelf && !didYouArrive(unit))
				return;
		}

		TroopsRelocationMode = false;
		foreach (Entity unit in units)
		{
			if (unit != null && unit.IsAlive && targetScriptTriggerDirection != Vector3.zero)
				unit.transform.forward = targetScriptTriggerDirection;
		}

		if (TargetAttachCamera.kInst != null)
			TargetAttachCamera.kInst.SkipTroopsRelocationMode = true;
	}

	#endregion
}
