/*
 * Fills in and drives the result screen shown after a non-PvP stage. Awake caches child widgets
 * and writes captions and event banners. A caller then passes the stage to SetRewardItemUI, which
 * splits GameManager.instance.rewardList into a gold total, item cards and NPC cards inside a
 * grid. PlayTutorial walks a chain of stage-number checks, marking passed tutorials done on the
 * server and opening a guide overlay for the one that is due. The button handlers disable input,
 * end the tutorial, write the DungeonMapPanel and RecvGlobalValue statics that pick the next
 * theme, stage and difficulty, and load the dungeon list. A stage-clear cutscene can intercept the
 * first press and re-run the same handler once it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using UnityEngine;

/// <summary>
/// Unity calls Awake when the object is created or activated, so every widget reference below is
/// filled before a caller reaches SetRewardItemUI, SetExp or PlayTutorial.
/// </summary>
public class GameResultReportNormal : MonoBehaviour
{
	private Transform m_transHeroStatusButton;
	private Transform m_transPartyStatusButton;
	private Transform m_transButtonOk;
	private Transform m_transButtonPlayAgain;
	private Transform m_transButtonNextStage;
	/// <summary>
	/// Set by the first CheckCutScene call, so the stage-clear cutscene is tested at most once per
	/// instance; every later press goes straight to the handler's normal path.
	/// </summary>
	private bool checkedCutScene;
	/// <summary>
	/// The button handler to re-enter once the cutscene finishes; OnCheckCutScene clears it after
	/// one call.
	/// </summary>
	private CutScene.callbackVoid callbackReturnEnd_;
	/// <summary>
	/// Guide prefab; each tutorial start instantiates a new copy under the "AnchorBottomRight"
	/// object and keeps its GameResultGuide in tutorial_guide.
	/// </summary>
	public GameObject m_guide;
	/// <summary>
	/// One tutorial step is built per entry, in list order, by StartTutorial; the entries at index
	/// 2 and 4 also open and close the first-NPC panel.
	/// </summary>
	public List<GameObject> tutorialPointButton;
	public List<GameObject> tutorialNpcSlotPointButton1;
	public List<GameObject> tutorialHeroStatusPointButton;
	/// <summary>
	/// StartLobbyStatusTutorial appends null placeholders to this list and then replaces the
	/// entries at index 1 and 2 with buttons on this screen.
	/// </summary>
	public List<GameObject> tutorialLobbyPointButton;
	private GameResultGuide tutorial_guide;
	/// <summary>
	/// Marks a free NPC inventory grant as pending; Send_Packet_FreeTutorial does nothing while it
	/// is None, and Recv_Packet_FreeTutorial resets it to None.
	/// </summary>
	private TutorialType freeTutoriayType;
	/// <summary>
	/// Gates NextTutorial and EndTutorial, so neither touches tutorial_guide unless a tutorial was
	/// started on this screen.
	/// </summary>
	private bool tutorialuse;
	private bool m_bIsThemeClearTutorial;
	private Transform m_transGoldEvent;
	private Transform m_transExpEvent;
	private UILabel m_labelGoldEventRate;
	private UILabel m_labelExpEventRate;
	public GameObject rewardItem;
	public GameObject rewardNPC;
	public Transform m_transRewardEffect;
	public Transform m_transResultTitleEffect;
	public float m_fTitleEffectDelay;
	public UILabel m_labelHeroExp;
	public UILabel m_labelNpcExp;
	/// <summary>
	/// Starts at Count, which matches none of the tutorial branches, so CallEndTutorial only calls
	/// EndTutorial after the StartTutorial path has set this to None.
	/// </summary>
	private TutorialType tutoType = TutorialType.Count;
	/// <summary>
	/// Counts rewarded items whose slot number marks them as gear; SetItmeInfo increments it and
	/// GetGearCount exposes it.
	/// </summary>
	private int m_iGetGearCount;
	/// <summary>
	/// Set when CloseCallBack begins leaving the stage, so a repeated close does not run the scene
	/// change twice.
	/// </summary>
	private bool m_bCloseStage;
	private UIGrid m_gridRewardItem;
	private UIGrid m_gridRewardEffect;
	/// <summary>
	/// Sum of every Gold reward entry before the event multiplier that SetGoldInfo applies.
	/// </summary>
	private int m_iGetGold;
	private List<RewardInfo> m_ItemList = new List<RewardInfo>();
	private List<RewardInfo> m_NPCList = new List<RewardInfo>();
	public UIAtlas IngameAtlas;
	/// <summary>
	/// Uniform local scale given to each reward card when it is placed in the grid.
	/// </summary>
	private float rewardItem_size = 0.47f;

	private void Awake()
	{
		// FindChild must run first, because SetLabels, SetEventUI and SetButton all read the
		// transforms it caches.
		this.FindChild();
		this.SetLabels();
		this.SetEventUI();
		this.SetButton();
	}

	private void Start()
	{
		// Clears the tutorial gate and re-enables all five button colliders that a previous press
		// may have turned off.
		this.tutorialuse = false;
		this.SetGotoButton(true);
	}

	private void FindChild()
	{
		this.m_transButtonOk = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_MainButton/Button_OK");
		this.m_transButtonPlayAgain = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_MainButton/Button_PlayAgain");
		this.m_transButtonNextStage = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_MainButton/Button_NextStage");
		this.m_transHeroStatusButton = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_Button/Button_HeroStatus");
		this.m_transPartyStatusButton = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_Button/Button_PartyStatus");
		this.m_transGoldEvent = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_Event/Group_GoldEvent");
		this.m_transExpEvent = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_Event/Group_ExpEvent");
		// The event-rate labels are searched under the event groups found just above, so they
		// depend on those two lookups.
		this.m_labelGoldEventRate = GameUtil.FindChildRecursiveType<UILabel>(this.m_transGoldEvent, "Label_EventRate");
		this.m_labelExpEventRate = GameUtil.FindChildRecursiveType<UILabel>(this.m_transExpEvent, "Label_EventRate");
		this.m_gridRewardItem = GameUtil.FindChildRecursiveType<UIGrid>(base.transform, "Group_Reward/Grid_Reward");
		this.m_gridRewardEffect = GameUtil.FindChildRecursiveType<UIGrid>(base.transform, "Group_Reward/Grid_RewardEffect");
	}

	private void SetLabels()
	{
		UILabel labelText = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_Exp/Label_ExpCaption");
		GameUtil.SetLabelText(labelText, StringManager.GetUIString(eUIString.UISTRING_INGAME_EXP_CAPTION));
		UILabel labelText2 = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_Exp/Label_HeroCaption");
		GameUtil.SetLabelText(labelText2, StringManager.GetUIString(eUIString.UISTRING_INGAME_EXP_HERO_CAPTION));
		UILabel labelText3 = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_Exp/Label_NPCCaption");
		GameUtil.SetLabelText(labelText3, StringManager.GetUIString(eUIString.UISTRING_INGAME_EXP_NPC_CAPTION));
		UILabel labelText4 = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_Reward/Label_RewardCaption");
		GameUtil.SetLabelText(labelText4, StringManager.GetUIString(eUIString.UISTRING_GETREWARD));
		UILabel labelText5 = GameUtil.FindChildRecursiveType<UILabel>(this.m_transGoldEvent, "Label_EventCaption");
		GameUtil.SetLabelText(labelText5, StringManager.GetUIString(eUIString.UISTRING_EVENT_GOLD_TITLE));
		UILabel labelText6 = GameUtil.FindChildRecursiveType<UILabel>(this.m_transExpEvent, "Label_EventCaption");
		GameUtil.SetLabelText(labelText6, StringManager.GetUIString(eUIString.UISTRING_EVENT_EXP_TITLE));
		UILabel labelText7 = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_MainButton/Button_OK/Label_OK");
		GameUtil.SetLabelText(labelText7, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
		UILabel labelText8 = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_MainButton/Button_PlayAgain/Label_PlayAgain");
		GameUtil.SetLabelText(labelText8, StringManager.GetUIString(eUIString.UISTRING_PVP_RESULT_BUTTON_VICTORIES));
		UILabel labelText9 = GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_MainButton/Button_NextStage/Label_NextStage");
		GameUtil.SetLabelText(labelText9, StringManager.GetUIString(eUIString.UISTRING_GOTO_NEXT_STAGE));
		UILabel labelText10 = GameUtil.FindChildRecursiveType<UILabel>(this.m_transHeroStatusButton, "Label_HeroStatus");
		GameUtil.SetLabelText(labelText10, StringManager.GetUIString(eUIString.UISTRING_TITLE3));
		UILabel labelText11 = GameUtil.FindChildRecursiveType<UILabel>(this.m_transPartyStatusButton, "Label_PartyStatus");
		GameUtil.SetLabelText(labelText11, StringManager.GetUIString(eUIString.UISTRING_TITLE4));
	}

	private void SetButton()
	{
		// An uncleared dungeon offers neither replay nor next stage; when it was cleared,
		// ClearDungeonButton decides the next-stage button later.
		if (!GameManager.instance.m_bIsDungeonClear)
		{
			this.m_transButtonPlayAgain.gameObject.SetActive(false);
			this.m_transButtonNextStage.gameObject.SetActive(false);
		}
	}

	private void ClearDungeonButton(StageData stageData)
	{
		if (this.m_transButtonNextStage != null)
		{
			// Normal dungeons hide Next only at the end of a chain, when iLastStage is positive
			// and NextDungeon1 is not. Every other type hides it at the last stage and otherwise
			// shows it only while the special-dungeon schedule reports NextDungeon1 as open; for
			// example, iLastStage 0 with a closed next dungeon hides it.
			if (stageData.dungeonType == DungeonType.Normal)
			{
				if (stageData.iLastStage > 0 && stageData.NextDungeon1 <= 0)
				{
					this.m_transButtonNextStage.gameObject.SetActive(false);
				}
			}
			else if (stageData.iLastStage > 0)
			{
				this.m_transButtonNextStage.gameObject.SetActive(false);
			}
			else
			{
				this.m_transButtonNextStage.gameObject.SetActive(RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(stageData.NextDungeon1));
			}
		}
	}

	public void SetRewardItemUI(StageData stageData)
	{
		// Card order in the grid follows creation order: a single gold card, then items, then
		// NPCs, then special coins.
		this.SetRewardData();
		if (this.m_iGetGold > 0)
		{
			GameObject gameObject = this.CreateRewardItem(RewardType.Gold);
			this.InitRewardItem(gameObject);
			this.SetGoldInfo(gameObject);
		}
		for (int i = 0; i < this.m_ItemList.Count; i++)
		{
			GameObject gameObject2 = this.CreateRewardItem(this.m_ItemList[i].type);
			this.InitRewardItem(gameObject2);
			this.SetItmeInfo(gameObject2, this.m_ItemList[i]);
		}
		for (int j = 0; j < this.m_NPCList.Count; j++)
		{
			GameObject gameObject3 = this.CreateRewardItem(this.m_NPCList[j].type);
			this.InitRewardItem(gameObject3);
			this.SetNPCInfo(gameObject3, this.m_NPCList[j]);
		}
		if (RecvGlobalValue.g_SpecialCoinGet > 0)
		{
			// Special coins reuse the gold path, so they get the plain rewardItem prefab rather
			// than the NPC card.
			GameObject gameObject4 = this.CreateRewardItem(RewardType.Gold);
			this.InitRewardItem(gameObject4);
			this.SetSpecialCoin(gameObject4);
		}
		// Reposition runs once, after every card and effect is parented, so the grid lays them out
		// together.
		this.SetGrid();
		if (GameManager.instance.m_bIsDungeonClear)
		{
			this.ClearDungeonButton(stageData);
		}
	}

	private void SetRewardData()
	{
		// Entries of any type other than Gold, Item and NPC are skipped. Gold entries are summed
		// into one card, so entries of 100 and 250 give m_iGetGold 350.
		for (int i = 0; i < GameManager.instance.rewardList.Count; i++)
		{
			RewardInfo rewardInfo = GameManager.instance.rewardList[i];
			switch (rewardInfo.type)
			{
			case RewardType.Gold:
				this.m_iGetGold += rewardInfo.value;
				break;
			case RewardType.Item:
				this.m_ItemList.Add(rewardInfo);
				break;
			case RewardType.NPC:
				this.m_NPCList.Add(rewardInfo);
				break;
			}
		}
	}

	private GameObject CreateRewardItem(RewardType type)
	{
		GameObject game;
		// NPC cards get their drag-scroll and collider enabled so they take input and can scroll
		// the reward grid; every other reward uses the rewardItem prefab.
		if (type == RewardType.NPC)
		{
			game = (UnityEngine.Object.Instantiate(this.rewardNPC) as GameObject);
			game.GetComponent<UIDragScrollView>().enabled = true;
			game.GetComponent<BoxCollider>().enabled = true;
		}
		else
		{
			game = (UnityEngine.Object.Instantiate(this.rewardItem) as GameObject);
		}
		return game;
	}

	private Transform InitRewardItem(GameObject objItem)
	{
		Transform transform = objItem.transform;
		// The zero local position is a placeholder; SetGrid's Reposition sets the real position.
		transform.parent = this.m_gridRewardItem.transform;
		transform.localPosition = Vector3.zero;
		transform.localScale = new Vector3(this.rewardItem_size, this.rewardItem_size, this.rewardItem_size);
		return transform;
	}

	private void SetGoldInfo(GameObject objItem)
	{
		// A positive gold event rate multiplies the shown gold, and no event means a factor of 1.
		// For example, 333 gold at rate 1.5 gives 499.5, and FloorToInt shows 499.
		float num = (RecvGlobalValue.g_EventGold > 0f) ? RecvGlobalValue.g_EventGold : 1f;
		Transform transform = objItem.transform;
		UILabel component = transform.FindChild("UILabel_Name").GetComponent<UILabel>();
		UILabel component2 = transform.FindChild("UILabel_Title").GetComponent<UILabel>();
		UISprite component3 = transform.FindChild("UISprite").GetComponent<UISprite>();
		UISprite component4 = transform.FindChild("Sprite_Grade").GetComponent<UISprite>();
		int num2 = Mathf.FloorToInt((float)this.m_iGetGold * num);
		GameUtil.SetLabelText(component2, StringManager.GetUIString(eUIString.UISTRING_MAILITEM_2));
		// "N0" formats the number with group separators and no decimals, using the current
		// culture.
		GameUtil.SetLabelText(component, num2.ToString("N0"));
		// The icon is switched only when an atlas is assigned; otherwise the prefab's own sprite
		// stays.
		if (this.IngameAtlas != null)
		{
			component3.atlas = this.IngameAtlas;
			GameUtil.SetUISprite(component3, "IconGoldReward");
		}
		if (component4 != null)
		{
			component4.gameObject.SetActive(false);
		}
	}

	private void SetSpecialCoin(GameObject objItem)
	{
		Transform transform = objItem.transform;
		UILabel component = transform.FindChild("UILabel_Name").GetComponent<UILabel>();
		UILabel component2 = transform.FindChild("UILabel_Title").GetComponent<UILabel>();
		UISprite component3 = transform.FindChild("UISprite").GetComponent<UISprite>();
		UISprite component4 = transform.FindChild("Sprite_Grade").GetComponent<UISprite>();
		// Special coins are shown as received, with no event multiplier.
		int specialCoinGet = RecvGlobalValue.g_SpecialCoinGet;
		GameUtil.SetLabelText(component2, StringManager.GetUIString(eUIString.UISTRING_SPECIALCOIN));
		GameUtil.SetLabelText(component, specialCoinGet.ToString("N0"));
		if (this.IngameAtlas != null)
		{
			component3.atlas = this.IngameAtlas;
			GameUtil.SetUISprite(component3, "IconSpCoin");
		}
		if (component4 != null)
		{
			component4.gameObject.SetActive(false);
		}
	}

	private void SetItmeInfo(GameObject objItem, RewardInfo rewardInfo)
	{
		string text = string.Empty;
		// Default grade 1 and the numeric table ID as the name are what remain when the item's
		// table lookup fails.
		int num = 1;
		Transform transform = objItem.transform;
		UILabel component = transform.FindChild("UILabel_Name").GetComponent<UILabel>();
		UILabel component2 = transform.FindChild("UILabel_Title").GetComponent<UILabel>();
		UISprite component3 = transform.FindChild("UISprite").GetComponent<UISprite>();
		UISprite component4 = transform.FindChild("Sprite_Grade").GetComponent<UISprite>();
		// Flags the hero menu button so the main scene shows its new-item marker.
		SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Hero] = true;
		ItemKey itemKey = new ItemKey();
		itemKey.TableID = rewardInfo.value;
		itemKey.attribute = rewardInfo.propertyType;
		// The table type derived from the reward's table ID decides which of the accessory, armor
		// or weapon tables is searched; any other type keeps only the numeric name.
		TableType tableType = GameFramework.Instance.GetTableType((uint)rewardInfo.value);
		if (tableType != TableType._Accesory)
		{
			if (tableType != TableType._Armor)
			{
				if (tableType != TableType._Weapon)
				{
					text = rewardInfo.value.ToString();
				}
				else
				{
					WeaponData weaponData;
					if (GameFramework.Instance._WeaponTable.GetData((uint)rewardInfo.value, out weaponData))
					{
						component3.spriteName = weaponData.IconImage;
						text = weaponData.Name;
						num = weaponData.Grade;
						// Only weapons in slot 1 or 2 count as gear.
						if (weaponData.SlotNo == 1 || weaponData.SlotNo == 2)
						{
							this.m_iGetGearCount++;
						}
					}
					else
					{
						text = rewardInfo.value.ToString();
					}
				}
			}
			else
			{
				ArmorData armorData;
				if (GameFramework.Instance._ArmorTable.GetData((uint)rewardInfo.value, out armorData))
				{
					// Armor also puts its attribute value into the tooltip key as a bonus.
					itemKey.propertyValueBonus = armorData.AttributeValue;
					component3.spriteName = armorData.IconImage;
					text = armorData.Name;
					num = armorData.Grade;
					// Only armor in slot 0 counts toward the gear total.
					if (armorData.SlotNo == 0)
					{
						this.m_iGetGearCount++;
					}
				}
				else
				{
					text = rewardInfo.value.ToString();
				}
			}
		}
		else
		{
			AccessoryData accessoryData;
			if (GameFramework.Instance._AccessoryTable.GetData((uint)rewardInfo.value, out accessoryData))
			{
				component3.spriteName = accessoryData.IconImage;
				text = accessoryData.Name;
				num = accessoryData.Grade;
				// For these three accessory IDs the name is split onto one line per word by
				// turning spaces into newlines.
				if (accessoryData.ID == 300070081u || accessoryData.ID == 300070082u || accessoryData.ID == 300070083u)
				{
					text = accessoryData.Name.Replace(" ", '\n'.ToString());
				}
				// Accessories in slots 3 to 6 count toward the gear total.
				if (accessoryData.SlotNo == 5 || accessoryData.SlotNo == 6 || accessoryData.SlotNo == 3 || accessoryData.SlotNo == 4)
				{
					this.m_iGetGearCount++;
				}
			}
			else
			{
				text = rewardInfo.value.ToString();
			}
		}
		GameUtil.SetLabelText(component2, StringManager.GetUIString(eUIString.UISTRING_MAILITEM_16));
		// The grade color code opens an NGUI color span around the name, and "[-]" closes it, so
		// only the name is tinted.
		GameUtil.SetLabelText(component, string.Concat(new string[]
		{
			GameUtil.GetItemGradeColorForNGUILabel(num),
			text,
			"[-]"
		}));
		// Unlike the gold card, this sets the grade sprite without a null check, so the item
		// prefab must contain Sprite_Grade.
		component4.spriteName = GameUtil.GetItemGradeSprite(num);
		component3.GetComponent<SlotIcon>().UpdateTooltipInfo(itemKey, false, null, true, false);
		if (this.m_gridRewardEffect != null && this.m_transRewardEffect != null)
		{
			// Each item card spawns one reward particle inside the effect grid, so that grid holds
			// one effect per item or NPC.
			Transform transform2 = ObjectManager.instance.CreateParticle(this.m_transRewardEffect, this.m_gridRewardEffect.transform.position, this.m_gridRewardEffect.transform.rotation, this.m_gridRewardEffect.transform, false, this.m_gridRewardEffect.gameObject.layer);
			transform2.parent = this.m_gridRewardEffect.transform;
		}
	}

	private void SetNPCInfo(GameObject objItem, RewardInfo rewardInfo)
	{
		Transform transform = objItem.transform;
		// Flags the troop menu button so the main scene shows its new-NPC marker.
		SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Troop] = true;
		// A display-only key is built from the reward: table ID and level come from it, while
		// grade, attribute and max level are derived from the table ID, and skill level starts at
		// 1.
		CharKey charKey = new CharKey();
		charKey.TableID = rewardInfo.value;
		charKey.genericID = 9999L;
		charKey.iLevel = rewardInfo.iLevel;
		charKey.maxLevel = GameUtil.GetGradeMaxLevel(NPCUtil.GetGradeFromTableID(charKey.TableID));
		charKey.attribute = NPCUtil.GetPropertyTypeFromUniqueID(NPCUtil.GetUniqueFromNPCTableID(charKey.TableID));
		charKey.grade = NPCUtil.GetGradeFromTableID(charKey.TableID);
		charKey.enchant = 0;
		charKey.Equip = false;
		charKey.EXP = 0;
		charKey.isNew = false;
		charKey.bMain = false;
		charKey.skillLevel = 1;
		NPCData npcData;
		// Adds the active skill at level 1 only if the NPC row exists and the derived skill table
		// ID is positive.
		if (charKey.TableID > 0 && GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npcData))
		{
			int skillTableIDFromSkillLevel = GameUtil.GetSkillTableIDFromSkillLevel(npcData.ActiveSkillID, charKey.skillLevel, npcData.iTableID);
			if (skillTableIDFromSkillLevel > 0)
			{
				charKey.equipSkills.Add(skillTableIDFromSkillLevel);
			}
		}
		// Reuses an NPCCard already on the prefab, or adds one, before giving it the key and
		// redrawing.
		NPCCard npccard = objItem.GetComponent<NPCCard>();
		if (npccard == null)
		{
			npccard = objItem.AddComponent<NPCCard>();
		}
		npccard.charKey = charKey;
		npccard.UpdateUI();
		if (this.m_gridRewardEffect != null && this.m_transRewardEffect != null)
		{
			Transform transform2 = ObjectManager.instance.CreateParticle(this.m_transRewardEffect, this.m_gridRewardEffect.transform.position, this.m_gridRewardEffect.transform.rotation, this.m_gridRewardEffect.transform, false, this.m_gridRewardEffect.gameObject.layer);
			transform2.parent = this.m_gridRewardEffect.transform;
		}
	}

	private void SetGrid()
	{
		if (this.m_gridRewardItem != null)
		{
			this.m_gridRewardItem.Reposition();
		}
		if (this.m_gridRewardEffect != null)
		{
			this.m_gridRewardEffect.Reposition();
		}
	}

	private void SetEventUI()
	{
		// Each banner is shown only when its rate is positive and its group exists; the rate is
		// inserted into the same localized format string for both.
		if (RecvGlobalValue.g_EventGold > 0f && this.m_transGoldEvent != null)
		{
			this.m_transGoldEvent.gameObject.SetActive(true);
			this.m_labelGoldEventRate.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_EVENT_RATE), RecvGlobalValue.g_EventGold.ToString());
		}
		if (RecvGlobalValue.g_EventExp > 0f && this.m_transExpEvent != null)
		{
			this.m_transExpEvent.gameObject.SetActive(true);
			this.m_labelExpEventRate.text = string.Format(StringManager.GetUIString(eUIString.UISTRING_EVENT_RATE), RecvGlobalValue.g_EventExp.ToString());
		}
	}

	public void SetExp(int HeroExp, int NpcExp)
	{
		// One format string serves both labels, with each amount grouped by "N0".
		string text = StringManager.GetUIString(eUIString.UISTRING_INGAME_RESULT_EXP);
		GameUtil.SetLabelText(this.m_labelHeroExp, string.Format(text, HeroExp.ToString("N0")));
		GameUtil.SetLabelText(this.m_labelNpcExp, string.Format(text, NpcExp.ToString("N0")));
	}

	public int GetGearCount()
	{
		return this.m_iGetGearCount;
	}

	public void SetGotoButton(bool _enable)
	{
		// Only the colliders are toggled, so the buttons stay visible but ignore clicks. All five
		// transforms must have been found by FindChild.
		this.m_transHeroStatusButton.collider.enabled = _enable;
		this.m_transPartyStatusButton.collider.enabled = _enable;
		this.m_transButtonOk.collider.enabled = _enable;
		this.m_transButtonPlayAgain.collider.enabled = _enable;
		this.m_transButtonNextStage.collider.enabled = _enable;
	}

	public void PlayTutorial(StageData stageData)
	{
		// Tutorial checks run only after Normal dungeons; other dungeon types show no guide.
		if (stageData.dungeonType == DungeonType.Normal)
		{
			this.TutorialStep();
		}
	}

	private IEnumerator TutorialStepSkipDelayCall()
	{
		// The 0.2 s wait lets the end-flag packets just sent go out before the chain is evaluated
		// again from the top.
		yield return new WaitForSeconds(0.2f);
		this.TutorialStep();
		yield break;
	}

	private void TutorialStep()
	{
		// Stage number of the dungeon that was started; it stays 0 when the stage lookup fails.
		uint num = 0u;
		StageData stageData;
		if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_iStartDungeonTableID, out stageData))
		{
			num = stageData.StageNo;
		}
		// Each block below compares the stage number with a threshold. Equal starts that tutorial,
		// greater marks it done and re-runs the chain, and smaller falls through to the next
		// block. For example, with a first slot stage of 5 and a second of 10, stage 3 falls
		// through the first block and then the second.
		if (!LocalDataUtil.TutorialStart(TutorialType.FirstNpcSlotOpen) || !LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1))
		{
			if (num != RecvGlobalValue.g_iFirstStageForUnLockedNpcSlot)
			{
				if (num > RecvGlobalValue.g_iFirstStageForUnLockedNpcSlot)
				{
					// When the party count already reaches the global NPC inventory cap, the slot
					// tutorials are marked done without granting anything, and the chain is
					// retried.
					if (GameFramework.Instance.MaxPartyCount >= GameUtil.GetGlobalMaxNpcInvenCount())
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(33, null);
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(40, null);
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(4, null);
						this.freeTutoriayType = TutorialType.GetNPCInventory_1;
						base.StartCoroutine(this.TutorialStepSkipDelayCall());
						return;
					}
					if (!LocalDataUtil.TutorialStart(TutorialType.FirstNpcSlotOpen))
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(33, null);
					}
					this.freeTutoriayType = TutorialType.GetNPCInventory_1;
					if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_1))
					{
						// Requests the free inventory grant with flag 0; the reply is handled in
						// Recv_Packet_FreeTutorial.
						this.Send_Packet_FreeTutorial(0);
					}
					RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType(40);
					if (!LocalDataUtil.TutorialStart(TutorialType.Evolution))
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(4, null);
					}
					// The chain is re-run only if this stage is also past the second slot
					// threshold; otherwise the method ends here.
					if (num > RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot)
					{
						base.StartCoroutine(this.TutorialStepSkipDelayCall());
					}
					return;
				}
			}
			else
			{
				// Reaching the first slot stage with the inventory already at the cap marks the
				// tutorials done but opens no guide and does not re-run the chain.
				if (GameFramework.Instance.MaxPartyCount >= GameUtil.GetGlobalMaxNpcInvenCount())
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(33, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(40, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(4, null);
					this.freeTutoriayType = TutorialType.GetNPCInventory_1;
					return;
				}
				// Opening the guide also tells the main scene a panel tutorial is pending and
				// suppresses its level-reward display.
				SceneMain.g_bNeedPanelTutorial = true;
				RecvGlobalValue.g_TutorialStap = false;
				this.tutorialuse = true;
				this.tutoType = TutorialType.FirstNpcSlotOpen;
				this.StartNPCSlotTutorial();
				RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				return;
			}
		}
		if (!LocalDataUtil.TutorialStart(TutorialType.SecondNpcSlotOpen) || !LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2))
		{
			if (num != RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot)
			{
				if (num > RecvGlobalValue.g_iSecondStageForUnLockedNpcSlot)
				{
					if (GameFramework.Instance.MaxPartyCount >= GameUtil.GetGlobalMaxNpcInvenCount())
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(34, null);
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(41, null);
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(9, null);
						base.StartCoroutine(this.TutorialStepSkipDelayCall());
						return;
					}
					if (!LocalDataUtil.TutorialStart(TutorialType.SecondNpcSlotOpen))
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(34, null);
					}
					this.freeTutoriayType = TutorialType.GetNPCInventory_2;
					if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_2))
					{
						// Flag 1 requests the grant for the second slot.
						this.Send_Packet_FreeTutorial(1);
					}
					RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType(41);
					if (!LocalDataUtil.TutorialStart(TutorialType.NpcUpgrade))
					{
						CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(9, null);
					}
					base.StartCoroutine(this.TutorialStepSkipDelayCall());
					return;
				}
			}
			else
			{
				if (GameFramework.Instance.MaxPartyCount >= GameUtil.GetGlobalMaxNpcInvenCount())
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(34, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(41, null);
					// At the second slot stage with a full inventory, one more end flag is sent
					// here than in the past-stage branch above.
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(26, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(9, null);
					this.freeTutoriayType = TutorialType.GetNPCInventory_2;
					return;
				}
				SceneMain.g_bNeedPanelTutorial = true;
				RecvGlobalValue.g_TutorialStap = false;
				this.tutorialuse = true;
				this.tutoType = TutorialType.SecondNpcSlotOpen;
				this.StartNPCSlotTutorial();
				RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				return;
			}
		}
		if (!LocalDataUtil.TutorialStart(TutorialType.GetNPCInventory_3))
		{
			if (num != RecvGlobalValue.g_iThirdStageForUnLockedNpcSlot)
			{
				if (num > RecvGlobalValue.g_iThirdStageForUnLockedNpcSlot)
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(53, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(54, null);
					base.StartCoroutine(this.TutorialStepSkipDelayCall());
					return;
				}
			}
			else
			{
				SceneMain.g_bNeedPanelTutorial = true;
				RecvGlobalValue.g_TutorialStap = false;
				this.tutorialuse = true;
				this.tutoType = TutorialType.ThirdNpcSlotOpen;
				this.StartNPCSlotTutorial();
				RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				return;
			}
		}
		if (!LocalDataUtil.TutorialStart(TutorialType.PartyStatus))
		{
			// Past stage 1 the party-status tutorial is marked done; at stage 1, or 0 when the
			// lookup failed, the general guide starts with tutoType None.
			if (num > 1u)
			{
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.PartyStatus, null);
				base.StartCoroutine(this.TutorialStepSkipDelayCall());
			}
			else
			{
				SceneMain.g_bNeedPanelTutorial = true;
				this.tutorialuse = true;
				this.tutoType = TutorialType.None;
				RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				this.StartTutorial();
			}
		}
		else if (!LocalDataUtil.TutorialStart(TutorialType.ForceInGame_02))
		{
			// At the skill level-up stage, if the main-scene part is already done, both parts are
			// marked done and no guide is shown.
			if ((int)num == RecvGlobalValue.g_iForceTutorialStageForSkillLevelUp)
			{
				if (LocalDataUtil.TutorialStart(TutorialType.ForceMain_02))
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceInGame_02, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceMain_02, null);
				}
				else
				{
					SceneMain.g_bNeedPanelTutorial = true;
					this.tutorialuse = true;
					this.tutoType = TutorialType.ForceInGame_02;
					this.StartLobbyStatusTutorial(PanelType.NpcSkillLevelUp, TutorialType.ForceInGame_02);
					RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				}
			}
			else if (num > (uint)RecvGlobalValue.g_iForceTutorialStageForSkillLevelUp)
			{
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceInGame_02, null);
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)TutorialType.ForceMain_02, null);
				base.StartCoroutine(this.TutorialStepSkipDelayCall());
			}
		}
		else if (!LocalDataUtil.TutorialStart(TutorialType.ForceInGame_05))
		{
			// The enchant tutorial follows the same equal, greater or fall-through pattern as the
			// skill level-up block above it.
			if ((long)num == RecvGlobalValue.g_iForceTutorialStageForNpcEnchant)
			{
				if (LocalDataUtil.TutorialStart(TutorialType.NpcEnchant))
				{
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(25, null);
					CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(31, null);
				}
				else
				{
					SceneMain.g_bNeedPanelTutorial = true;
					this.tutorialuse = true;
					this.tutoType = TutorialType.ForceInGame_05;
					this.StartLobbyStatusTutorial(PanelType.NpcEnchant, TutorialType.ForceInGame_05);
					RecvGlobalValue.g_bMainSceneShowLevelReward = false;
				}
			}
			else if (num > (uint)RecvGlobalValue.g_iForceTutorialStageForNpcEnchant)
			{
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(25, null);
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(31, null);
				base.StartCoroutine(this.TutorialStepSkipDelayCall());
			}
		}
	}

	private void Send_Packet_FreeTutorial(int Flag)
	{
		// Does nothing unless a caller first set freeTutoriayType.
		if (this.freeTutoriayType == TutorialType.None)
		{
			return;
		}
		if (GlobalVersionDefine.g_bIsNetwork)
		{
			string pkt_strName = "Packet_FreeTutorial";
			JSONObject jSONObject = new JSONObject();
			jSONObject.Add("USERKEY", RecvGlobalValue.g_iUserID);
			jSONObject.Add("USERDB", RecvGlobalValue.g_iUserDBID);
			jSONObject.Add("SESSION", RecvGlobalValue.g_iSessionID);
			jSONObject.Add("FLAG", Flag);
			string szSendString = jSONObject.ToString();
			WebPacketModule.kInst.SendPacket(pkt_strName, szSendString, new RecvCallbackFun(this.Recv_Packet_FreeTutorial), null, true, true);
		}
		// The loading icon is shown whether or not a packet was sent; Recv_Packet_FreeTutorial
		// hides it.
		DataLoadingIcon.ShowLoadingIcon(true, -100);
	}

	private void Recv_Packet_FreeTutorial(string packet)
	{
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		Debug.Log(packet);
		JSONObject jSONObject = JSONObject.Parse(packet);
		if (jSONObject != null)
		{
			int iProcessNum = (int)jSONObject.GetNumber("result");
			// On success, a "resultsend" key means mail was sent, so a positive count lights the
			// mail icon; without that key the grant widens the NPC inventory.
			if (iProcessNum == 1)
			{
				if (jSONObject.ContainsKey("resultsend"))
				{
					if (jSONObject.ContainsKey("resultsend"))
					{
						if ((int)jSONObject.GetNumber("resultsend") > 0)
						{
							TopMenuPanel.ShowMailNewIcon(true);
						}
					}
					else
					{
						RecvGlobalValue.g_tutorial_flag = LocalDataUtil.SetTutorialType(42);
						this.TutorialStep();
					}
				}
				else
				{
					long num = (long)jSONObject.GetNumber("npcseq1");
					long num2 = (long)jSONObject.GetNumber("npcseq2");
					GlobalData globalData;
					// The expansion amount comes from the global table, with 5 used when that
					// entry is missing.
					if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_SlotOpen_Free_NpcInventory_Count, out globalData))
					{
						RecvGlobalValue.g_kRecvUserData.iNpcExpansion += (int)globalData.Value;
					}
					else
					{
						RecvGlobalValue.g_kRecvUserData.iNpcExpansion += 5;
					}
				}
			}
			else if (iProcessNum == -70)
			{
				// Result -70 re-runs the tutorial chain and -100 raises the reconnect exception;
				// other results are ignored.
				this.TutorialStep();
			}
			else if (iProcessNum == -100)
			{
				GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
			}
		}
		// Reset in every case so a later Send_Packet_FreeTutorial needs a fresh type.
		this.freeTutoriayType = TutorialType.None;
	}

	private void StartTutorial()
	{
		this.tutorialuse = true;
		List<TutorialProgress> list = new List<TutorialProgress>();
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.m_guide);
		// The guide is parented under a scene object found by name, at unit scale; this fails if
		// "AnchorBottomRight" is absent.
		gameObject.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		gameObject.transform.localScale = Vector3.one;
		this.tutorial_guide = gameObject.GetComponent<GameResultGuide>();
		for (int i = 0; i < this.tutorialPointButton.Count; i++)
		{
			TutorialProgress tutorialProgress = new TutorialProgress();
			tutorialProgress.TutorialIndex = i;
			tutorialProgress.button_Background = this.tutorialPointButton[i];
			tutorialProgress.startDefineIndex = 425;
			// Advancing from step 2 shows the first-NPC panel, and advancing from step 4 hides it.
			if (i == 2)
			{
				tutorialProgress.nextStepFunc = new NextFuncHandler(this.ShowFirstGetNpc);
			}
			if (i == 4)
			{
				tutorialProgress.nextStepFunc = new NextFuncHandler(this.HideFirstGetNpc);
			}
			list.Add(tutorialProgress);
		}
		this.tutorial_guide.SetTutorialProgress(list, 0, TutorialType.None, null);
	}

	private void ShowFirstGetNpc()
	{
		List<CharKey> list = new List<CharKey>();
		int key = GameFramework.Instance.PlayerKey.TableID;
		// Removes the level part from the player's table ID to get the start-reward key; for
		// example, ID 1005 with GetLevel 5 gives 1005 - 5 + 1 = 1001.
		key = key - GameUtil.GetLevel(key) + 1;
		StartRewardData startRewardData;
		if (GameFramework.Instance._StartRewardDataTable.GetData(key, out startRewardData))
		{
			// Uses the third start NPC in the reward row; the panel gets an empty list if the row
			// is not found.
			list.Add(GameUtil.GetCharkeyInNpcTable(startRewardData.listStartNpcState[2].iTableID, 1, 0));
		}
		this.tutorial_guide.ShowGetNpcPanel(list);
	}

	private void HideFirstGetNpc()
	{
		this.tutorial_guide.HideGetNpcPanel();
	}

	public void NextTutorial()
	{
		// Does nothing unless a tutorial was started here and its guide still exists.
		if (this.tutorialuse)
		{
			if (this.tutorial_guide == null)
			{
				return;
			}
			this.tutorial_guide.NextTutorial();
		}
	}

	private void StartNPCSlotTutorial()
	{
		int num = 0;
		// Each slot tutorial has its own start index; any other tutoType returns before a guide is
		// created.
		if (this.tutoType == TutorialType.FirstNpcSlotOpen)
		{
			num = 654;
		}
		else if (this.tutoType == TutorialType.SecondNpcSlotOpen)
		{
			num = 706;
		}
		else
		{
			if (this.tutoType != TutorialType.ThirdNpcSlotOpen)
			{
				return;
			}
			num = 1001;
		}
		this.tutorialuse = true;
		List<TutorialProgress> list = new List<TutorialProgress>();
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.m_guide);
		gameObject.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		gameObject.transform.localScale = Vector3.one;
		this.tutorial_guide = gameObject.GetComponent<GameResultGuide>();
		for (int i = 0; i < this.tutorialNpcSlotPointButton1.Count; i++)
		{
			TutorialProgress tutorialProgress = new TutorialProgress();
			tutorialProgress.TutorialIndex = i;
			tutorialProgress.button_Background = this.tutorialNpcSlotPointButton1[i];
			tutorialProgress.startDefineIndex = num;
			tutorialProgress.isDimmed = true;
			list.Add(tutorialProgress);
		}
		this.tutorial_guide.SetTutorialProgress(list, 0, this.tutoType, null);
	}

	private void StartHeroStatusTutorial()
	{
		this.tutorialuse = true;
		List<TutorialProgress> list = new List<TutorialProgress>();
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.m_guide);
		gameObject.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		gameObject.transform.localScale = Vector3.one;
		this.tutorial_guide = gameObject.GetComponent<GameResultGuide>();
		for (int i = 0; i < this.tutorialHeroStatusPointButton.Count; i++)
		{
			TutorialProgress tutorialProgress = new TutorialProgress();
			tutorialProgress.TutorialIndex = i;
			tutorialProgress.button_Background = this.tutorialHeroStatusPointButton[i];
			tutorialProgress.startDefineIndex = 331;
			tutorialProgress.isDimmed = true;
			list.Add(tutorialProgress);
		}
		this.tutorial_guide.SetTutorialProgress(list, 0, TutorialType.HeroStatus, null);
	}

	private void StartLobbyStatusTutorial(PanelType _panelType, TutorialType _tutorialType)
	{
		this.tutorialuse = true;
		List<TutorialProgress> list = new List<TutorialProgress>();
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.m_guide);
		gameObject.transform.parent = GameObject.Find("AnchorBottomRight").transform;
		gameObject.transform.localScale = Vector3.one;
		this.tutorial_guide = gameObject.GetComponent<GameResultGuide>();
		// Panel types without a case keep -1, and the guide just created is destroyed.
		int num = -1;
		switch (_panelType)
		{
		case PanelType.Guild:
			num = 758;
			break;
		case PanelType.DungeonList:
			num = 805;
			// Each null appended here becomes a step whose target is filled in below by index, so
			// the step count grows with the list.
			this.tutorialLobbyPointButton.Add(null);
			break;
		case PanelType.NpcEnchant:
			num = 790;
			this.tutorialLobbyPointButton.Add(null);
			break;
		case PanelType.NpcSkillLevelUp:
			num = 902;
			this.tutorialLobbyPointButton.Add(null);
			break;
		case PanelType.Option:
			num = 935;
			this.tutorialLobbyPointButton.Add(null);
			this.tutorialLobbyPointButton.Add(null);
			break;
		case PanelType.Mail:
			num = 812;
			break;
		}
		if (num <= 0)
		{
			UnityEngine.Object.DestroyImmediate(this.tutorial_guide.gameObject);
			this.tutorial_guide = null;
		}
		for (int i = 0; i < this.tutorialLobbyPointButton.Count; i++)
		{
			TutorialProgress tutorialProgress = new TutorialProgress();
			tutorialProgress.TutorialIndex = i;
			tutorialProgress.button_Background = this.tutorialLobbyPointButton[i];
			// At index 1, the skill level-up and enchant tutorials point to the party status
			// button and the dungeon-list tutorial points to OK; at index 2 every panel type
			// points to OK.
			if (i == 1)
			{
				if (_panelType == PanelType.NpcSkillLevelUp)
				{
					Transform transform = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_Button/Button_PartyStatus");
					if (transform != null)
					{
						tutorialProgress.button_Background = transform.gameObject;
					}
				}
				else if (_panelType == PanelType.NpcEnchant)
				{
					Transform transform2 = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_Button/Button_PartyStatus");
					if (transform2 != null)
					{
						tutorialProgress.button_Background = transform2.gameObject;
					}
				}
				else if (_panelType == PanelType.DungeonList)
				{
					Transform transform3 = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_MainButton/Button_OK");
					if (transform3 != null)
					{
						tutorialProgress.button_Background = transform3.gameObject;
					}
				}
			}
			if (i == 2)
			{
				Transform transform4 = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_MainButton/Button_OK");
				if (transform4 != null)
				{
					tutorialProgress.button_Background = transform4.gameObject;
				}
			}
			tutorialProgress.startDefineIndex = num;
			tutorialProgress.isDimmed = true;
			list.Add(tutorialProgress);
		}
		// Set before the guide starts, so the step flag is on while the lobby tutorial runs.
		RecvGlobalValue.g_TutorialStap = true;
		this.tutorial_guide.SetTutorialProgress(list, 0, _tutorialType, null);
	}

	public void CallEndTutorial()
	{
		this.SetGotoButton(false);
		// Only the general tutorial (tutoType None) ends here; slot and lobby guides are left for
		// their own flow.
		if (this.tutoType == TutorialType.None)
		{
			this.EndTutorial();
		}
	}

	private void EndTutorial()
	{
		RecvGlobalValue.g_TutorialStap = true;
		if (this.tutorialuse)
		{
			RecvGlobalValue.g_TutorialStap = true;
			// If the guide's tutorial is not yet recorded locally, its end flag is sent and
			// NextTutorial runs as the packet callback; otherwise the guide advances at once. This
			// reads tutorial_guide, so a guide must exist whenever tutorialuse is true.
			if (!LocalDataUtil.TutorialStart(this.tutorial_guide.tutorialPanelType))
			{
				CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag((int)this.tutoType, new PacketLogicCallbackFun(this.NextTutorial));
			}
			else
			{
				this.NextTutorial();
			}
		}
	}

	private bool CheckCutScene(CutScene.callbackVoid callbackReturnEnd)
	{
		// Later calls return false, so a handler re-entered from the cutscene callback takes its
		// normal path.
		if (this.checkedCutScene)
		{
			return false;
		}
		this.checkedCutScene = true;
		this.callbackReturnEnd_ = callbackReturnEnd;
		// Returns true when a stage-clear cutscene fires; the caller then hides the result screen,
		// and OnCheckCutScene re-enters the stored handler when the cutscene ends.
		return CutScene.CheckFire(CutSceneTable.FireCondition.StageClear, new CutScene.callbackVoid(this.OnCheckCutScene));
	}

	private void OnCheckCutScene()
	{
		if (this.callbackReturnEnd_ != null)
		{
			// Cleared after the call so the stored handler runs only once.
			this.callbackReturnEnd_();
			this.callbackReturnEnd_ = null;
		}
	}

	private void StageFailCutSceneNextFunc()
	{
		PanelType pType;
		// After a failure cutscene, dungeon mode returns to the dungeon list and any other mode
		// goes to the PvP panel.
		if (GameManager.g_eGameMode == eGAMEMODE.Dungeon)
		{
			pType = PanelType.DungeonList;
		}
		else
		{
			pType = PanelType.PVP;
		}
		GameFramework.Instance.NextMainPanelfunc(pType, false);
	}

	private void NonCutSceneNextFunc()
	{
		// With no failure cutscene, the game-over guide chooses the next panel if GameManager has
		// one.
		if (GameManager.instance.m_guide != null)
		{
			GameResultGuide component = GameManager.instance.m_guide.GetComponent<GameResultGuide>();
			if (component != null)
			{
				component.ShowGameOverNextPanel();
			}
		}
	}

	public void OnPlayAgain()
	{
		// The first press may start the cutscene instead; the panel closes, and this method runs
		// again when the cutscene ends.
		if (this.CheckCutScene(new CutScene.callbackVoid(this.OnPlayAgain)))
		{
			GameFramework.Instance.Panel_close("Hide", PanelType.None);
		}
		else
		{
			this.SetGotoButton(false);
			this.EndTutorial();
			RecvGlobalValue.ResumeCameraMove();
			DungeonMapPanel.isArea = true;
			DungeonMapPanel.isReady = true;
			// After the last stage of a chain, a Normal dungeon whose next stage has another
			// difficulty opens the map at that difficulty, and one with no next stage opens at
			// Max. Non-Normal dungeons may raise the special-point notice instead.
			if (DungeonMapPanel.isLastStagePlay)
			{
				if (RecvGlobalValue.g_kStartDungeonTable.dungeonType == DungeonType.Normal)
				{
					if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
					{
						StageData stageData;
						if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData) && stageData.iStageDifficulty != RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty)
						{
							DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)stageData.iStageDifficulty;
						}
					}
					else if (RecvGlobalValue.g_kStartDungeonTable.iLastStage > 0)
					{
						DungeonMapPanel.g_eOpenDifficult = DungeonDifficulty.Max;
					}
				}
				else
				{
					this.SetEtherPPL();
				}
				// Cleared so the next return to the map does not repeat this last-stage handling.
				DungeonMapPanel.isLastStagePlay = false;
			}
			else if (RecvGlobalValue.g_kStartDungeonTable.dungeonType != DungeonType.Normal)
			{
				this.SetEtherPPL();
			}
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
			GameFramework.Instance.GotoScene("SceneDungeonList", false, false);
			RecvGlobalValue.ResumeCameraMove();
		}
	}

	public void OnNextStage()
	{
		if (this.CheckCutScene(new CutScene.callbackVoid(this.OnNextStage)))
		{
			GameFramework.Instance.Panel_close("Hide", PanelType.None);
		}
		else
		{
			// The ForceInGame_06 tutorial advances its guide instead of ending.
			if (this.tutoType == TutorialType.ForceInGame_06)
			{
				if (this.tutorial_guide != null)
				{
					this.tutorial_guide.NextTutorial();
				}
			}
			else
			{
				this.EndTutorial();
			}
			// An invalid stage list sends the player back to the loading scene instead of the
			// dungeon list.
			if (GameFramework.Instance.invalidStageInfoList())
			{
				this.GotoFirstScene();
			}
			else
			{
				this.SetGotoButton(false);
				if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
				{
					StageData stageData;
					if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData))
					{
						// The next stage becomes the start stage for the dungeon list.
						RecvGlobalValue.g_iStartDungeonTableID = (int)stageData.StageNo;
						// This relies on the enum order: any dungeon type above Normal is treated
						// as a special dungeon, keyed by its category, not by its difficulty.
						if (stageData.dungeonType > DungeonType.Normal)
						{
							RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)stageData.Category] = (int)stageData.StageNo;
							this.SetEtherPPL();
						}
						else
						{
							if (DungeonMapPanel.isLastStagePlay && RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty != stageData.iStageDifficulty)
							{
								DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)stageData.iStageDifficulty;
							}
							// The selected difficulty follows the next stage only while it does
							// not exceed the enabled difficulty; the stage is then stored under
							// that difficulty key.
							if ((int)DungeonMapPanel.DifficultyValue <= (int)DungeonMapPanel.OpenVersion_EnableDifficulty)
							{
								DungeonMapPanel.DifficultyValue = (DungeonDifficulty)stageData.iStageDifficulty;
							}
							RecvGlobalValue.g_selectDungeonTheme = (int)stageData.Category;
							RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DungeonMapPanel.DifficultyValue] = (int)stageData.StageNo;
						}
					}
				}
				else if (RecvGlobalValue.g_kStartDungeonTable.iLastStage == 1)
				{
					// With no next stage at the end of a chain, this falls back to OnPlayAgain.
					// Because checkedCutScene is already set, OnPlayAgain skips its cutscene
					// check.
					this.OnPlayAgain();
					return;
				}
				SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
				DungeonMapPanel.isArea = true;
				DungeonMapPanel.isReady = true;
				GameFramework.Instance.GotoScene("SceneDungeonList", false, false);
				RecvGlobalValue.ResumeCameraMove();
			}
		}
	}

	public void OnCloseStage()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		// Closes the panel with the "Normal" mode; the scene change is handled by the close
		// callbacks.
		GameFramework.Instance.Panel_close("Normal", PanelType.None);
	}

	public void OnClickHeroStatus()
	{
		this.SetGotoButton(false);
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		// CallEndTutorial can set g_TutorialStap to true through EndTutorial, so the flag is
		// cleared after it and ends false before the panel opens.
		this.CallEndTutorial();
		RecvGlobalValue.ResumeCameraMove();
		RecvGlobalValue.g_TutorialStap = false;
		SceneMain.OpenPanel(PanelType.HeroStatus);
	}

	public void OnClickPartyStatus()
	{
		this.SetGotoButton(false);
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		this.CallEndTutorial();
		RecvGlobalValue.ResumeCameraMove();
		RecvGlobalValue.g_TutorialStap = false;
		SceneMain.OpenPanel(PanelType.PartyStatus);
	}

	private void CloseCallBack()
	{
		// Guild dungeons return straight to the main scene and skip the cutscene and map
		// bookkeeping.
		if (GameFramework.Instance.IsGuildDungeon)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
		}
		else if (!this.m_bCloseStage)
		{
			if (this.CheckCutScene(new CutScene.callbackVoid(this.CloseCallBack)))
			{
				base.gameObject.SetActive(false);
				if (GameResultReport.Instance != null)
				{
					GameResultReport.Instance.gameObject.SetActive(false);
				}
			}
			else
			{
				this.SetGotoButton(false);
				this.m_bCloseStage = true;
				DungeonMapPanel.isArea = true;
				// Unlike OnPlayAgain, this leaves isReady false, so the map opens in its area view
				// without being ready to start.
				DungeonMapPanel.isReady = false;
				if (DungeonMapPanel.isLastStagePlay)
				{
					if (RecvGlobalValue.g_kStartDungeonTable.dungeonType == DungeonType.Normal)
					{
						if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0)
						{
							StageData stageData;
							if (GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData))
							{
								if (stageData.iStageDifficulty != RecvGlobalValue.g_kStartDungeonTable.iStageDifficulty)
								{
									DungeonMapPanel.DifficultyValue = (DungeonDifficulty)stageData.iStageDifficulty;
									DungeonMapPanel.g_eOpenDifficult = (DungeonDifficulty)stageData.iStageDifficulty;
								}
								RecvGlobalValue.g_selectDungeonTheme = (int)stageData.Category;
								RecvGlobalValue.g_iStartDungeonTableID = (int)stageData.StageNo;
							}
						}
						else if (RecvGlobalValue.g_kStartDungeonTable.iLastStage == 1)
						{
							// At the end of a Normal chain the map opens at Max difficulty with
							// the area view off.
							DungeonMapPanel.g_eOpenDifficult = DungeonDifficulty.Max;
							DungeonMapPanel.isArea = false;
						}
						// The start stage is stored under the current difficulty key, whether or
						// not the next-stage lookup above changed it.
						RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)DungeonMapPanel.DifficultyValue] = RecvGlobalValue.g_iStartDungeonTableID;
					}
					else
					{
						StageData stageData2;
						// A special dungeon's next stage is selected only when it exists, is on
						// the schedule and is in the stage table; it is keyed by category, not
						// difficulty.
						if (RecvGlobalValue.g_kStartDungeonTable.NextDungeon1 > 0 && RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(RecvGlobalValue.g_kStartDungeonTable.NextDungeon1) && GameFramework.Instance._StageTable.GetData((uint)RecvGlobalValue.g_kStartDungeonTable.NextDungeon1, out stageData2))
						{
							RecvGlobalValue.g_selectDungeonTheme = (int)stageData2.Category;
							RecvGlobalValue.g_dicStartDungeonThemeAndStage[(int)stageData2.Category] = (int)stageData2.StageNo;
						}
						this.SetEtherPPL();
					}
				}
				else if (RecvGlobalValue.g_kStartDungeonTable.dungeonType != DungeonType.Normal)
				{
					this.SetEtherPPL();
				}
				this.EndTutorial();
				GameFramework.Instance.GotoScene("SceneDungeonList", false, false);
				RecvGlobalValue.ResumeCameraMove();
			}
		}
	}

	private void CloseCallBack_Hide()
	{
		base.gameObject.SetActive(false);
		if (GameResultReport.Instance != null)
		{
			GameResultReport.Instance.gameObject.SetActive(false);
		}
	}

	private void CloseCallBack_Fail()
	{
		if (GameFramework.Instance.IsGuildDungeon)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
		}
		else
		{
			// The result screen is hidden first; a failure cutscene then leads to
			// StageFailCutSceneNextFunc, and without one NonCutSceneNextFunc runs directly.
			base.gameObject.SetActive(false);
			if (GameResultReport.Instance != null)
			{
				GameResultReport.Instance.gameObject.SetActive(false);
			}
			if (!CutScene.CheckFireConditionDungeonFail(new CutScene.callbackVoid(this.StageFailCutSceneNextFunc)))
			{
				this.NonCutSceneNextFunc();
			}
		}
	}

	private void GotoFirstScene()
	{
		GameFramework.Instance.GotoScene("SceneLoading", false, false);
	}

	public void OnStartDungeon(int iTableID)
	{
		// Buttons are disabled before the lookup, so a missing stage or scene name leaves them off
		// and loads nothing.
		this.SetGotoButton(false);
		StageData stageData = null;
		GameFramework.Instance._StageTable.GetData((uint)iTableID, out stageData);
		if (stageData != null && stageData.SceneString != null)
		{
			GameFramework.Instance.GotoScene(stageData.SceneString, false, false);
		}
	}

	private void SetEtherPPL()
	{
		// The notice flag is only ever set here, when the player's special points are zero or
		// below.
		if (RecvGlobalValue.g_kRecvUserData.iSpecialPoint <= 0)
		{
			DungeonMapPanel.IsShowEtherPPL = true;
		}
	}
}
