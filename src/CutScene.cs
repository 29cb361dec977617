global using Common;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

namespace Common
{
/// <summary>
/// Plays the scenario table's story scenes: portraits, a speaker name and text over a background,
/// one command after another, waiting for a tap at each click command. Scenes found while another
/// one plays, or while a menu is busy, wait in a queue. A scene that played to its end is kept as
/// finished for the signed-in user and does not fire again.
/// </summary>
public class CutScene : MonoBehaviour
{
	public delegate void callbackVoid();

	// Link numbers from the global table; an acquire route whose number equals one of them leads to
	// that place instead of a stage. 0 matches no route.
	public static int GLOBAL_CUTSCENE_LINKE_Gacha = 0;
	public static int GLOBAL_CUTSCENE_LINKE_SpecialShop = 0;
	public static int GLOBAL_CUTSCENE_LINKE_Rebirth = 0;
	public static int GLOBAL_CUTSCENE_LINKE_Tutorial = 0;
	public static int GLOBAL_CUTSCENE_LINKE_Event = 0;
	public static int GLOBAL_CUTSCENE_LINKE_Crystal_Normal = 0;
	public static int GLOBAL_CUTSCENE_LINKE_Crystal_VeryHard = 0;

	public static CutScene currentCutScene = null;

	/// <summary>
	/// When set as a scene ends, its panel stays up and goes away with the game scene instead; an
	/// intro clear that follows the scene uses it to hide the change of scene.
	/// </summary>
	public static bool IsDelayDestroy = false;

	static string PANEL_PATH = "LocalWidget/CutScene/Panel_CutScene";
	static string RESOURCE_PATH = "LocalWidget/CutScene/";
	static string FINISHED_KEY = "CutSceneFinished_";

	class Reserved
	{
		public CutSceneData data;
		public string missionName;
	}

	static List<Reserved> ms_listQueue = new List<Reserved>();
	static List<Reserved> ms_listNpcLevelUp = new List<Reserved>();
	static bool ms_bNpcLevelUpQueuing = false;
	static HashSet<int> ms_setFinished = null;
	static long ms_lFinishedUser = -1;

	CutSceneData data;
	callbackVoid callback;
	bool bRecord;
	string missionName;
	bool bWaitClick;
	bool bShowGameUIOld = true;

	UITexture textureBackground;
	UITexture[] texturePortrait;
	UITexture textureImage;
	UILabel labelName;
	UILabel labelText;
	UILabel labelMission;
	GameObject objSkip;

	enum Slot { Left = 0, Middle, Right }

	#region finished scenes

	/// <summary>
	/// Reads the signed-in user's finished scenes again, as kept on this device.
	/// </summary>
	public static void refrashListReceivedReward()
	{
		ms_setFinished = new HashSet<int>();
		ms_lFinishedUser = RecvGlobalValue.g_iUserID;

		string saved = PlayerPrefs.GetString(FINISHED_KEY + ms_lFinishedUser, string.Empty);
		foreach (string group in saved.Split(','))
		{
			int value;
			if (int.TryParse(group, out value))
				ms_setFinished.Add(value);
		}
	}

	static bool IsFinished(int group)
	{
		if (ms_setFinished == null || ms_lFinishedUser != RecvGlobalValue.g_iUserID)
			refrashListReceivedReward();

		return ms_setFinished.Contains(group);
	}

	static void SetFinished(int group)
	{
		if (IsFinished(group))
			return;

		ms_setFinished.Add(group);
		PlayerPrefs.SetString(FINISHED_KEY + ms_lFinishedUser, string.Join(",", ms_setFinished));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Drops every waiting scene and forgets the loaded user, as on sign-out.
	/// </summary>
	public static void AllClear()
	{
		ms_listQueue.Clear();
		ms_listNpcLevelUp.Clear();
		ms_bNpcLevelUpQueuing = false;
		ms_setFinished = null;
		ms_lFinishedUser = -1;
		IsDelayDestroy = false;
	}

	#endregion

	#region fire checks

	static CutSceneTable Table
	{
		get { return GameFramework.Instance != null ? GameFramework.Instance._CutSceneTable : null; }
	}

	/// <summary>
	/// Stage scenes are looked up by the started stage's number, the dragon scene by itself and the
	/// other conditions by their single scene. Returns whether a scene started; the callback runs
	/// when it ends.
	/// </summary>
	public static bool CheckFire(CutSceneTable.FireCondition fireCondition, callbackVoid callback)
	{
		CutSceneTable table = Table;
		if (table == null)
			return false;

		CutSceneData found = null;
		switch (fireCondition)
		{
			case CutSceneTable.FireCondition.StageBegin:
			case CutSceneTable.FireCondition.StageClear:
			case CutSceneTable.FireCondition.StageEnter:
				{
					RewardData rewardData;
					if (GameFramework.Instance._RewardTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out rewardData))
						found = table.checkFireCutScene(fireCondition, (int)rewardData.stageNo);
				}
				break;
			case CutSceneTable.FireCondition.DragonAppear:
				found = table.CutSceneData_DragonAppear;
				break;
			default:
				found = table.getDataByFireCondition(fireCondition);
				break;
		}

		if (found == null || IsFinished(found.group))
			return false;

		return Play(found, callback, true, null, null);
	}

	public static bool CheckFireStageEnter(int stageNo)
	{
		CutSceneTable table = Table;
		if (table == null)
			return false;

		CutSceneData found = table.checkFireCutScene(CutSceneTable.FireCondition.StageEnter, stageNo);
		if (found == null || IsFinished(found.group))
			return false;

		return Play(found, null, true, null, null);
	}

	/// <summary>
	/// Plays one group on request, whether or not it played before.
	/// </summary>
	public static bool CheckFireByGroup(int group, callbackVoid callback)
	{
		CutSceneTable table = Table;
		if (table == null)
			return false;

		CutSceneData found = table.getData(group);
		if (found == null)
			return false;

		return Play(found, callback, true, null, null);
	}

	/// <summary>
	/// Plays any scene for the editing tool without keeping it as finished.
	/// </summary>
	public static bool CheckFireForTool(CutSceneData toolData, callbackVoid callback, Transform parent)
	{
		if (toolData == null)
			return false;

		return Play(toolData, callback, false, null, parent);
	}

	/// <summary>
	/// After a failed stage the ordering hints are tried in table order; the first one whose need
	/// holds and that has not played yet starts.
	/// </summary>
	public static bool CheckFireConditionDungeonFail(callbackVoid callback)
	{
		CutSceneTable table = Table;
		if (table == null)
			return false;

		for (CutSceneTable.FireCondition condition = CutSceneTable.FireCondition.OrderingStart + 1;
			condition < CutSceneTable.FireCondition.OrderingEnd; condition++)
		{
			CutSceneData found = table.getDataByFireCondition(condition);
			if (found == null || IsFinished(found.group))
				continue;

			if (!IsOrderingNeed(condition, found.fireConditionValue))
				continue;

			return Play(found, callback, true, null, null);
		}

		return false;
	}

	static List<CharKey> GetParty()
	{
		List<CharKey> party = new List<CharKey>();
		foreach (CharKey charKey in GameFramework.Instance.supplyCharList)
		{
			if (GameUtil.IsPartyEquipGroup(charKey.genericID))
				party.Add(charKey);
		}
		return party;
	}

	static bool HasTroopClass(List<CharKey> party, TroopClassType classType)
	{
		foreach (CharKey charKey in party)
		{
			NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(charKey.iUnique);
			if (uniqueData != null && uniqueData.eTroopClassType == classType)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Needs that the player's own data can tell; the others never hold.
	/// </summary>
	static bool IsOrderingNeed(CutSceneTable.FireCondition condition, int value)
	{
		switch (condition)
		{
			case CutSceneTable.FireCondition.NeedFirst:
				// The first failure always gets its hint.
				return true;
			case CutSceneTable.FireCondition.NeedPlatoons:
			case CutSceneTable.FireCondition.NeedMaxPlt:
				return GetParty().Count < value;
			case CutSceneTable.FireCondition.NonHealer:
				return !HasTroopClass(GetParty(), TroopClassType.Healer);
			case CutSceneTable.FireCondition.NonDefender:
				return !HasTroopClass(GetParty(), TroopClassType.Defender);
			case CutSceneTable.FireCondition.NonAttacker:
				return !HasTroopClass(GetParty(), TroopClassType.Attacker);
			case CutSceneTable.FireCondition.NeedArmor:
				return HasBetterArmor();
			case CutSceneTable.FireCondition.NeedFriends:
				return RecvGlobalValue.g_listGameFriendRecvFriends.Count < value;
		}
		return false;
	}

	/// <summary>
	/// True when an armor piece lying in the bag is worth more than the one worn in its slot.
	/// </summary>
	static bool HasBetterArmor()
	{
		ClassType classType = (ClassType)RecvGlobalValue.g_iSelectClass;
		Dictionary<int, int> equipValue = new Dictionary<int, int>();
		List<ItemKey> bagArmor = new List<ItemKey>();

		foreach (ItemKey itemKey in GameFramework.Instance.supplyPartsList)
		{
			ArmorData armorData;
			if (GameFramework.Instance.GetTableType((uint)itemKey.TableID) != TableType._Armor
				|| !GameFramework.Instance._ArmorTable.GetData((uint)itemKey.TableID, out armorData))
				continue;

			if (itemKey.Equip)
				equipValue[armorData.SlotNo] = getValue(classType, TableType._Armor, (uint)itemKey.TableID);
			else
				bagArmor.Add(itemKey);
		}

		foreach (ItemKey itemKey in bagArmor)
		{
			ArmorData armorData;
			GameFramework.Instance._ArmorTable.GetData((uint)itemKey.TableID, out armorData);

			int worn = 0;
			equipValue.TryGetValue(armorData.SlotNo, out worn);
			if (getValue(classType, TableType._Armor, (uint)itemKey.TableID) > worn)
				return true;
		}
		return false;
	}

	/// <summary>
	/// An item's worth for a class: a weapon's attack and an armor's defense, magical for the magic
	/// class and physical otherwise. -1 when the item is not a weapon or armor of the tables.
	/// </summary>
	public static int getValue(ClassType classType, TableType tableType, uint tableID)
	{
		bool bMagic = (classType == ClassType.Magic);

		if (tableType == TableType._Weapon)
		{
			WeaponData weaponData;
			if (GameFramework.Instance._WeaponTable.GetData(tableID, out weaponData))
				return bMagic ? weaponData.AttackPointMagical : weaponData.AttackPointPhysical;
		}
		else if (tableType == TableType._Armor)
		{
			ArmorData armorData;
			if (GameFramework.Instance._ArmorTable.GetData(tableID, out armorData))
				return bMagic ? armorData.ArmorClassMagical : armorData.ArmorClassPhysical;
		}

		return -1;
	}

	#endregion

	#region queue

	static bool IsQueued(CutSceneData queued)
	{
		foreach (Reserved reserved in ms_listQueue)
		{
			if (reserved.data == queued)
				return true;
		}
		foreach (Reserved reserved in ms_listNpcLevelUp)
		{
			if (reserved.data == queued)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Unfinished scenes of one condition whose value the reached value has met, lowest first.
	/// </summary>
	static List<CutSceneData> FindReached(CutSceneTable.FireCondition fireCondition, int reachedValue)
	{
		List<CutSceneData> result = new List<CutSceneData>();
		CutSceneTable table = Table;
		if (table == null)
			return result;

		foreach (CutSceneData candidate in table.GetDataMap().Values)
		{
			if (candidate.fireCondition == fireCondition && candidate.fireConditionValue <= reachedValue
				&& !IsFinished(candidate.group) && !IsQueued(candidate))
				result.Add(candidate);
		}
		result.Sort((a, b) => a.fireConditionValue.CompareTo(b.fireConditionValue));
		return result;
	}

	/// <summary>
	/// Queues the scenes of every hero level reached so far.
	/// </summary>
	public static void HeroLevelUpQueuing()
	{
		if (GameFramework.Instance == null)
			return;

		int level = GameUtil.GetLevel(GameFramework.Instance.PlayerKey.TableID);
		foreach (CutSceneData reached in FindReached(CutSceneTable.FireCondition.HLevel, level))
			ms_listQueue.Add(new Reserved { data = reached });
	}

	/// <summary>
	/// Queues the scene of a finished mission, if the table has one, with the mission's name.
	/// </summary>
	public static void MissionFinishQueuing(MissionDataLocal mission)
	{
		CutSceneTable table = Table;
		if (table == null || mission == null || mission.tableData == null)
			return;

		foreach (CutSceneData candidate in table.GetDataMap().Values)
		{
			if (candidate.fireCondition == CutSceneTable.FireCondition.MissionFinish
				&& candidate.fireConditionValue == mission.tableData.ID
				&& !IsFinished(candidate.group) && !IsQueued(candidate))
			{
				ms_listQueue.Add(new Reserved { data = candidate, missionName = mission.tableData.Name });
			}
		}
	}

	/// <summary>
	/// Opens a batch of troop level-ups; the batch joins the queue at NPCLevelUpQueuingEnd.
	/// </summary>
	public static void NPCLevelUpQueuingBegin()
	{
		ms_bNpcLevelUpQueuing = true;
		ms_listNpcLevelUp.Clear();
	}

	/// <summary>
	/// One troop's new level, read from "npclevel" or "level" of its packet object.
	/// </summary>
	public static void NPCLevelUpQueuingAdd(JSONObject npcObject, int npcTableID)
	{
		if (!ms_bNpcLevelUpQueuing || npcObject == null)
			return;

		int level;
		if (npcObject.ContainsKey("npclevel"))
			level = (int)npcObject.GetNumber("npclevel");
		else if (npcObject.ContainsKey("level"))
			level = (int)npcObject.GetNumber("level");
		else
			return;

		foreach (CutSceneData reached in FindReached(CutSceneTable.FireCondition.NPCLevel, level))
			ms_listNpcLevelUp.Add(new Reserved { data = reached });
	}

	public static void NPCLevelUpQueuingEnd()
	{
		ms_listQueue.AddRange(ms_listNpcLevelUp);
		ms_listNpcLevelUp.Clear();
		ms_bNpcLevelUpQueuing = false;
	}

	/// <summary>
	/// Takes back the last waiting troop level-up scene, for a level-up shown another way.
	/// </summary>
	public static void NPCLevelUpDequeuingAtListEnd()
	{
		for (int i = ms_listQueue.Count - 1; i >= 0; --i)
		{
			if (ms_listQueue[i].data.fireCondition == CutSceneTable.FireCondition.NPCLevel)
			{
				ms_listQueue.RemoveAt(i);
				return;
			}
		}
	}

	/// <summary>
	/// Starts the next waiting scene when none plays. Without bForce it also waits while a message
	/// box is open or a packet is loading.
	/// </summary>
	public static void UpdateQueuedCheckFireCondition(bool bForce = false)
	{
		if (currentCutScene != null || ms_listQueue.Count == 0)
			return;

		if (!bForce && (DynamicUIManager.GetIsShowMessageBox() || RecvGlobalValue.g_bPacketLoad))
			return;

		while (ms_listQueue.Count > 0)
		{
			// Hero level scenes go first, then troop level scenes, then the rest, each in the order
			// they came.
			int next = 0;
			for (int i = 1; i < ms_listQueue.Count; i++)
			{
				if (ms_listQueue[i].data.FireConditionPriority > ms_listQueue[next].data.FireConditionPriority)
					next = i;
			}

			Reserved reserved = ms_listQueue[next];
			ms_listQueue.RemoveAt(next);

			if (IsFinished(reserved.data.group))
				continue;

			if (Play(reserved.data, null, true, reserved.missionName, null))
				return;
		}
	}

	#endregion

	#region play

	static bool Play(CutSceneData playData, callbackVoid callback, bool bRecord, string missionName, Transform parent)
	{
		if (currentCutScene != null)
		{
			// One scene at a time; the later one waits its turn.
			if (bRecord && !IsQueued(playData))
				ms_listQueue.Add(new Reserved { data = playData, missionName = missionName });
			return false;
		}

		GameObject prefab = ResourceManager.Load<GameObject>(PANEL_PATH, false);
		if (prefab == null)
		{
			Debug.LogError("CutScene panel not found : " + PANEL_PATH);
			return false;
		}

		GameObject panel = Instantiate(prefab) as GameObject;
		GameManager.AttachToMessageRoot(panel.transform, parent);

		CutScene cutScene = panel.GetComponent<CutScene>();
		if (cutScene == null)
			cutScene = panel.AddComponent<CutScene>();

		currentCutScene = cutScene;
		cutScene.data = playData;
		cutScene.callback = callback;
		cutScene.bRecord = bRecord;
		cutScene.missionName = missionName;
		cutScene.StartCoroutine(cutScene.Process());
		return true;
	}

	void Awake()
	{
		textureBackground = GameUtil.FindChildRecursiveType<UITexture>(transform, "Texture_Background");
		texturePortrait = new UITexture[3];
		texturePortrait[(int)Slot.Left] = GameUtil.FindChildRecursiveType<UITexture>(transform, "Texture_Left");
		texturePortrait[(int)Slot.Middle] = GameUtil.FindChildRecursiveType<UITexture>(transform, "Texture_Middle");
		texturePortrait[(int)Slot.Right] = GameUtil.FindChildRecursiveType<UITexture>(transform, "Texture_Right");
		textureImage = GameUtil.FindChildRecursiveType<UITexture>(transform, "Texture_Image");
		labelName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Name");
		labelText = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Text");
		labelMission = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_Mission");
		Transform skip = GameUtil.FindChildRecursiveType<Transform>(transform, "Button_Skip");
		if (skip != null)
			objSkip = skip.gameObject;

		SetActive(textureBackground, false);
		for (int i = 0; i < texturePortrait.Length; i++)
			SetActive(texturePortrait[i], false);
		SetActive(textureImage, false);
		SetActive(labelMission, false);
		GameUtil.SetLabelText(labelName, string.Empty);
		GameUtil.SetLabelText(labelText, string.Empty);
	}

	static void SetActive(Component target, bool bActive)
	{
		if (target != null)
			target.gameObject.SetActive(bActive);
	}

	IEnumerator Process()
	{
		if (GameManager.instance != null)
			bShowGameUIOld = GameManager.instance.ShowGameUI(false, true);

		if (data.commandList != null)
		{
			for (int i = 0; i < data.commandList.Count; i++)
			{
				CutSceneTable.Command command = data.commandList[i];
				IEnumerator wait = RunCommand(command);
				if (wait != null)
					yield return StartCoroutine(wait);
			}
		}

		End();
	}

	/// <summary>
	/// Runs one command; commands that take time give back what to wait for.
	/// </summary>
	IEnumerator RunCommand(CutSceneTable.Command command)
	{
		string value = command.commandValue;
		switch (command.commandType)
		{
			case CutSceneTable.CommandType.BGI:
				SetTexture(textureBackground, value, CutSceneTable.CommandOption.None);
				break;
			case CutSceneTable.CommandType.BGID:
				SetActive(textureBackground, false);
				break;
			case CutSceneTable.CommandType.BGMP:
				if (SoundManager.kInst != null)
					SoundManager.kInst.PlayBGM(BGMType.CameraEvent, value, false, true, true);
				break;
			case CutSceneTable.CommandType.BGMS:
				if (SoundManager.kInst != null)
					SoundManager.kInst.StopBGM();
				break;
			case CutSceneTable.CommandType.LPS:
				SetTexture(texturePortrait[(int)Slot.Left], value, command.commandOption);
				break;
			case CutSceneTable.CommandType.MPS:
				SetTexture(texturePortrait[(int)Slot.Middle], value, command.commandOption);
				break;
			case CutSceneTable.CommandType.RPS:
				SetTexture(texturePortrait[(int)Slot.Right], value, command.commandOption);
				break;
			case CutSceneTable.CommandType.LPD:
				SetActive(texturePortrait[(int)Slot.Left], false);
				break;
			case CutSceneTable.CommandType.MPD:
				SetActive(texturePortrait[(int)Slot.Middle], false);
				break;
			case CutSceneTable.CommandType.RPD:
				SetActive(texturePortrait[(int)Slot.Right], false);
				break;
			case CutSceneTable.CommandType.LPSH:
				SetShade(texturePortrait[(int)Slot.Left], command.commandOption);
				break;
			case CutSceneTable.CommandType.MPSH:
				SetShade(texturePortrait[(int)Slot.Middle], command.commandOption);
				break;
			case CutSceneTable.CommandType.RPSH:
				SetShade(texturePortrait[(int)Slot.Right], command.commandOption);
				break;
			case CutSceneTable.CommandType.MIS:
				SetTexture(textureImage, value, command.commandOption);
				break;
			case CutSceneTable.CommandType.MID:
				SetActive(textureImage, false);
				break;
			case CutSceneTable.CommandType.PNS:
				{
					int nameID;
					GameUtil.SetLabelText(labelName, int.TryParse(value, out nameID) ? NameStringTable.GetNameString(nameID) : value);
				}
				break;
			case CutSceneTable.CommandType.PCS:
				{
					uint descriptionID;
					string text = uint.TryParse(value, out descriptionID) ? DescriptionTable.GetDescriptionString(descriptionID) : value;
					GameUtil.SetLabelText(labelText, text);
				}
				break;
			case CutSceneTable.CommandType.CLK:
				return WaitClick();
			case CutSceneTable.CommandType.CSD:
				{
					float delay;
					if (float.TryParse(value, out delay) && delay > 0f)
						return WaitRealtime(delay);
				}
				break;
			case CutSceneTable.CommandType.CSC:
				// A camera event of the player's hero, played through to its end.
				if (GameManager.instance != null && GameManager.instance.player != null
					&& GameManager.instance.player.PlayCameraEvent(value, true))
					return WaitCameraEvent(GameManager.instance.player);
				break;
			case CutSceneTable.CommandType.SKIPHIDE:
				if (objSkip != null)
					objSkip.SetActive(false);
				break;
			case CutSceneTable.CommandType.MFS:
				if (labelMission != null)
				{
					SetActive(labelMission, true);
					GameUtil.SetLabelText(labelMission, string.IsNullOrEmpty(missionName) ? value : missionName);
				}
				break;
			case CutSceneTable.CommandType.MFD:
				SetActive(labelMission, false);
				break;
			case CutSceneTable.CommandType.FadeOut:
				FadeInOut.FadeOut(ParseTime(value));
				return WaitFade();
			case CutSceneTable.CommandType.FadeIn:
				FadeInOut.FadeIn(ParseTime(value));
				return WaitFade();
			case CutSceneTable.CommandType.CrossFade:
				FadeInOut.CrossFade(ParseTime(value), 0f, ParseTime(value));
				return WaitFade();
			default:
				Debug.LogWarning("CutScene command not played : " + command.ToString());
				break;
		}
		return null;
	}

	static float ParseTime(string value)
	{
		float time;
		return float.TryParse(value, out time) ? time : 0f;
	}

	void SetTexture(UITexture texture, string textureName, CutSceneTable.CommandOption option)
	{
		if (texture == null)
			return;

		Texture loaded = ResourceManager.Load<Texture>(RESOURCE_PATH + textureName, false);
		if (loaded == null)
		{
			Debug.LogError("CutScene texture not found : " + RESOURCE_PATH + textureName);
			return;
		}

		texture.mainTexture = loaded;
		texture.gameObject.SetActive(true);
		texture.color = Color.white;
		Vector3 scale = texture.transform.localScale;
		scale.x = Mathf.Abs(scale.x);
		texture.transform.localScale = scale;
		SetShade(texture, option);
	}

	/// <summary>
	/// Flip mirrors a picture and Shade darkens it; None brings it back to full light.
	/// </summary>
	static void SetShade(UITexture texture, CutSceneTable.CommandOption option)
	{
		if (texture == null)
			return;

		switch (option)
		{
			case CutSceneTable.CommandOption.Flip:
				{
					Vector3 scale = texture.transform.localScale;
					scale.x = -scale.x;
					texture.transform.localScale = scale;
				}
				break;
			case CutSceneTable.CommandOption.Shade:
				texture.color = Color.gray;
				break;
			default:
				texture.color = Color.white;
				break;
		}
	}

	IEnumerator WaitClick()
	{
		bWaitClick = true;
		while (bWaitClick)
			yield return null;
	}

	IEnumerator WaitRealtime(float delay)
	{
		float end = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < end)
			yield return null;
	}

	IEnumerator WaitCameraEvent(Entity entity)
	{
		while (entity != null && entity.IsPlayingCameraEvent())
			yield return null;
	}

	IEnumerator WaitFade()
	{
		yield return null;
		while (FadeInOut.IsFading())
			yield return null;
	}

	/// <summary>
	/// A tap on the panel moves past the click command it waits at.
	/// </summary>
	void OnClick()
	{
		bWaitClick = false;
	}

	void OnClickSkip()
	{
		StopAllCoroutines();
		End();
	}

	void End()
	{
		if (currentCutScene != this)
			return;

		currentCutScene = null;

		if (bRecord)
			SetFinished(data.group);

		if (GameManager.instance != null)
			GameManager.instance.ShowGameUI(bShowGameUIOld);

		// A scene that names a next one goes straight on to it, and the callback waits for the
		// last of the chain.
		if (data.gotoScene > 0 && Table != null)
		{
			CutSceneData next = Table.getData(data.gotoScene);
			if (next != null && Play(next, callback, bRecord, missionName, null))
			{
				Destroy(gameObject);
				return;
			}
		}

		// The callback may ask for the panel to stay (IsDelayDestroy), so it runs first.
		if (callback != null)
			callback();

		if (IsDelayDestroy)
			IsDelayDestroy = false;
		else
			Destroy(gameObject);
	}

	#endregion
}
}
