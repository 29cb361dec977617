/*
 * Runs the gacha result panel: a rolling card-back effect, an optional full-screen cutscene for
 * one unique NPC group, then an NPC card with stat labels and skill icons. ShowEffect takes the
 * animated path through the EffectAnimation, SpecialEffect and ShowResult coroutines.
 * ShowImmediate fills everything at once and shows only the close button. The coroutines share the
 * isSpecialNpc flag: SpecialEffect sets it, OnClickSpecialNpc clears it, and ShowResult waits on
 * it. Awake must run first, because every other method uses the children it caches by name; retry
 * and purchase actions go back to the SceneShop through SendMessage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LotteryResultPanel : MonoBehaviour
{	
	/// <summary>
	/// Set by ShowEffect from its ResourceID argument and used by EffectAnimation as the accessory
	/// table key; it stays -1 until the first ShowEffect call.
	/// </summary>
	int LotteryKey = -1;
	/// <summary>
	/// Compared with NpcUniqueData.iGroup to decide whether the cutscene runs before the result
	/// appears.
	/// </summary>
	private const int SpecialNPC = 21;
	
	public float specialDelay = 0.5f;
	public float GradeAnimationDelay = 0.1f;
	
	// Transform
	public Transform fxPosition;
	public GameObject npcCardPrefab;
	
	public Transform Normal_rollingEffect;
	public Transform Premium_rollingEffect;
	public Transform Boss_rollingEffect;
	
	public float CardEffectDelay = 0.0f;
	public Transform cardEffect;
	public Transform cardEffectLoop;
	public Transform Special_rollingEffect;
	/// <summary>
	/// Overwritten in Awake from a global value, so any value set in the inspector does not survive
	/// startup.
	/// </summary>
	public int specialGradeIndex;
	public Transform effectPrefab;
	public float rollingTime;
	public float DescriptionLineShowDelay = 0.0f;
	private Transform targetGroup;
	private GameObject	GroupEffect;
	private GameObject	GroupResult;
	private GameObject GroupClass;
	private Transform	GroupDescription;
	
	
	// Animator
	private Animator[]	abilityAnimator;
	
	// UILabel
	private UILabel[]	abilityDescriptionLabel; 
	private UILabel	    NotBestGradeBonusLabel;
	
	// Transforms
	private Transform	cardBack;
	
	// data
	private RecvNpcData npcData;
	/// <summary>
	/// Local position of Group_Target captured in Awake; both close paths restore it.
	/// </summary>
	private Vector3 		targetGroupPos;

	private Transform	foreEffectParent;
	/// <summary>
	/// Base grade of the drawn card: ShowEffect takes it from the caller, while ShowImmediate reads
	/// it from the NPC table id.
	/// </summary>
	private int			LotteryDefaultGrade = 0;

	public Transform GradeEffect;
	
	NPCCard npcCard;
	
	public UITexture SpecialNpc;
	/// <summary>
	/// Handshake flag: SpecialEffect sets it when a cutscene starts, OnClickSpecialNpc clears it,
	/// and both SpecialEffect and ShowResult poll it every frame until it is false.
	/// </summary>
	bool isSpecialNpc = false;
	
	UILabel levelLabel;
	UILabel lbl_Name;
	UISprite spr_Class;
	public float buttonPosX = 200.0f;
	/// <summary>
	/// Slot 0 holds the active skill icon and slots 1 and up hold passive skills in order; entries
	/// are null where no matching child was found.
	/// </summary>
	public List<UISprite> m_listSpriteSkill = new List<UISprite>(); 
	/* ----------------------------------------- Button control -------------------------------------------------------*/
	private Transform ButtonClose;
	private Transform ButtonReTry;
	private Transform RetryButtonNormal;
	private Transform RetryButtonDiscount;
	private Transform ButtonShowAll;
	/// <summary>
	/// When false, the next CloseCallBack skips the cancel sound once and sets it back to true.
	/// </summary>
	bool closeSoundPlay = true;
	
	private SceneShop sceneShop = null;

	[HideInInspector]
	public int RetryCost = 0;
	[HideInInspector]
	public int cashTableID = -1;

	public Transform ResultBackground;
	bool isShowDetail = false;
	
	[HideInInspector]
	public bool isFree = false;

	Transform Group_SpecialLabel;
	UILabel Label_Special;
	UITexture texture_SpecialBG;

	
	/// <summary>
	/// Order matches the label children: index + 1 gives the digit in the name, e.g. AttackSpeed
	/// (2) maps to Label_03_1 for the value and Label_03_0 for the caption; Count sizes both
	/// arrays.
	/// </summary>
	enum AbilityIndex
	{
		MaxHP				= 0,
		MaxMP				= 1,
		AttackSpeed			= 2,
		AttackPhysical		= 3,
		DefensePhysical		= 4,
		AttackMagical		= 5,
		DefenseMagical		= 6,
		Property			= 7,
		
		Count				= 8
	}
	
	/// <summary>
	/// Caches children by fixed names; later methods dereference these without checks, so renaming
	/// a child in the prefab breaks them.
	/// </summary>
	void Awake()
	{
		Transform group = transform.FindChild("GroupEffect");
		if(group != null)
		{
			GroupEffect = group.gameObject;			
			foreEffectParent = GroupEffect.transform.FindChild("LayerObject");
			
			cardBack = GroupEffect.transform.FindChild("Sprite_CardBack");
		}
		
		group = transform.FindChild("GroupResult");
		if( group != null)
		{
			GroupResult = group.gameObject;
			
			NotBestGradeBonusLabel = GroupResult.transform.FindChild("Label_BonusGold").GetComponent<UILabel>();
			
			/* ------------------------- Buttons -----------------------------*/
			ButtonClose = GroupResult.transform.FindChild("Button_Close");
			ButtonReTry = GroupResult.transform.FindChild("Button_ReTry");
			
			if(ButtonReTry!=null)
			{
				RetryButtonNormal = ButtonReTry.Find("Group_RetryNormal");
				RetryButtonDiscount = ButtonReTry.Find("Group_RetryDiscount");
			}
			
			ButtonShowAll = GroupResult.transform.FindChild("Button_ShowAll");
			
			GroupDescription = GroupResult.transform.FindChild("Group_Description");
			
			if(GroupDescription != null)
			{
				abilityDescriptionLabel = new UILabel[(int)AbilityIndex.Count];
				abilityAnimator = new Animator[(int)AbilityIndex.Count];
				
				// Steps through the enum like an integer, from MaxHP up to but not including
				// Count, which gives eight labels.
				for(AbilityIndex index = AbilityIndex.MaxHP; index < AbilityIndex.Count; ++index)
				{
					// Value labels end in "_1"; the matching "_0" caption labels are filled by
					// SetLabelString.
					abilityDescriptionLabel[(int)index] = GroupDescription.FindChild("Label_0" + ((int)index + 1).ToString() + "_1").GetComponent<UILabel>();
					abilityAnimator[(int)index] = GroupDescription.FindChild("Label_0" + ((int)index + 1).ToString() + "_1").GetComponent<Animator>();
				}
			}

			GroupClass = GroupResult.transform.FindChild("Group_Class").gameObject;

			if(GroupClass != null)
			{
				lbl_Name = GroupClass.transform.Find("lbl_class").GetComponent<UILabel>();
				spr_Class = GroupClass.transform.Find("class_Icon").GetComponent<UISprite>();
			}

			// level
			levelLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "GroupResult/Group_Level/label_Level");

			Transform groupSkill = GameUtil.FindChildRecursiveType<Transform>(transform, "GroupResult/Group_Skill");
			if(groupSkill!=null)
			{
				// childCount includes every child of Group_Skill, including the two skill caption
				// labels, so indexes past the last Skill_Sprite child can add null entries, which
				// later loops skip.
				for(int i = 0; i < groupSkill.childCount; i++)
				{
					UISprite skillSprite = GameUtil.FindChildRecursiveType<UISprite>(groupSkill, "Skill_Sprite_" + i.ToString());
					m_listSpriteSkill.Add(skillSprite);
				}
			}
		}

		Group_SpecialLabel = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_SpecialLabel");
		Label_Special = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Label_Special");

		// Kept hidden at startup; its text is set later by SetLabelString and again by
		// SpecialEffect.
		Label_Special.gameObject.SetActive(false);
		
		targetGroup = transform.FindChild("Group_Target");
		
		if(targetGroup != null)
		{
			targetGroupPos = targetGroup.localPosition;
		}
		
		specialGradeIndex = GameUtil.GetGlobalValueInt(GlobalContentsDefine.GLOBAL_WarnningNpcGrade);

		// Must come after the lookups above, because it reads GroupDescription and
		// Group_SpecialLabel.
		SetLabelString();
	}
	
	/// <summary>
	/// Leaves only the close button, at whatever position it already has.
	/// </summary>
	void SetOneButton()
	{
		ButtonReTry.gameObject.SetActive(false);
		ButtonShowAll.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the retry button priced from RetryCost; when SceneShop.DiscountValue is positive and a
	/// discount group exists, it shows the original and discounted prices side by side.
	/// </summary>
	public void SetTwoButton()
	{
		ButtonReTry.gameObject.SetActive(true);
		// 할인 구매 확인
		if((SceneShop.DiscountValue > 0))
		{
			if(RetryButtonDiscount != null)
			{	
				RetryButtonNormal.gameObject.SetActive(false);
				RetryButtonDiscount.gameObject.SetActive(true);

				// 할인 가격
				RetryButtonDiscount.FindChild("Label_OriginCount").GetComponent<UILabel>().text	=  RetryCost.ToString("N0");
				// "N0" adds group separators with no decimals, e.g. a RetryCost of 1500 shows as
				// "1,500" in an English culture.
				RetryButtonDiscount.FindChild("Label_Discount").GetComponent<UILabel>().text	=  GameUtil.GetDiscountPrice(RetryCost, SceneShop.DiscountValue).ToString("N0");
				
				// 할인 플래그
				// 할인 문구 변경(장비상점 - 장비할인구매문구)
				string discountStr = StringManager.GetUIString(eUIString.UISTRING_SHOP_DISCOUNT_DECO);
				string content = string.Format(discountStr, SceneShop.DiscountValue.ToString("N0"));
				RetryButtonDiscount.FindChild("Label_Deco").GetComponent<UILabel>().text 		=   content;
				
			}
			else
			{
				RetryButtonNormal.gameObject.SetActive(true);
				RetryButtonNormal.FindChild("Label").GetComponent<UILabel>().text	=  string.Format(StringManager.GetUIString(eUIString.UISTRING_SHOW_GACHA_RETRY_COST), RetryCost.ToString("N0"));

			}
		}
		else
		{
			// 비할인 구매
			if(RetryButtonDiscount != null)
			{
				RetryButtonDiscount.gameObject.SetActive(false);
			}
			RetryButtonNormal.gameObject.SetActive(true);
			RetryButtonNormal.FindChild("Label").GetComponent<UILabel>().text	=  string.Format(StringManager.GetUIString(eUIString.UISTRING_SHOW_GACHA_RETRY_COST), RetryCost.ToString("N0"));
		}
		
		ButtonShowAll.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Places the close and show-all buttons on opposite sides of the background: with buttonPosX
	/// 200 and a background x of 10, close goes to 210 and show-all to -190.
	/// </summary>
	void SetTwoButton_ShowAll()
	{
		Vector3 pos = ButtonClose.localPosition;
		pos.x = buttonPosX +  ResultBackground.localPosition.x;
		ButtonClose.localPosition = pos;
		
		ButtonShowAll.gameObject.SetActive(true);
		pos.x = -buttonPosX + ResultBackground.localPosition.x;
		ButtonShowAll.localPosition = pos;
		
		ButtonReTry.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shows the card-reveal animation that leads to the result UI <br>
	/// _npcData : NPC data <br>
	/// ResourceID : Key of the lottery item <br>
	/// _defaultGrade : Base grade of the drawn card <br>
	/// </summary>
	public void ShowEffect(RecvNpcData _npcData, int ResourceID, int _defaultGrade, SceneShop _sceneShop = null, int _payBackGold = 0)
	{
		// Registers the panel with GameFramework before activating it; OnClickClose later goes
		// through GameFramework.Panel_close.
		GameFramework.Instance.Panel_add(this.gameObject);
		
		this.gameObject.SetActive(true);
		
		LotteryKey = ResourceID;
		
		// sceneShop add
		sceneShop = _sceneShop;
	
	
		// Clears values left over from the previous result before the animation starts.
		for(int i = 0; i < abilityDescriptionLabel.Length; i++)
		{
			abilityDescriptionLabel[i].text = string.Empty;
		}
		
		if(_payBackGold > 0)
		{
			string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_SHOP_GACHA_NOT_BESTGRADE);
			string contents = string.Format(message, _payBackGold.ToString("N0"));
			// The message can contain literal backslash-n pairs: the first Replace turns them into
			// newlines and the second removes any stray backslashes. In the reverse order the
			// pairs would become a bare "n".
			contents = contents.ToString().Replace("\\n", "\n");
			contents = contents.ToString().Replace("\\", string.Empty);
			NotBestGradeBonusLabel.text = contents.ToString();
		}
		else
		{
			NotBestGradeBonusLabel.text = string.Empty;
		}
		// Stays hidden until DescriptionAnimation finishes, or until the immediate branch of
		// ShowAbilityDescription turns it on.
		NotBestGradeBonusLabel.gameObject.SetActive(false);
				
		GroupResult.SetActive(false);
		
		// Stays hidden until ShowCard reactivates it in ShowResult.
		targetGroup.gameObject.SetActive(false);
			
		// save the values for later use, then start the animation coroutine
		npcData = _npcData;
		LotteryDefaultGrade = _defaultGrade;	
		
		// Both fields above must be set before this call, because the coroutines read them instead
		// of taking parameters.
		StartCoroutine(EffectAnimation());
		
	}

	/// <summary>
	/// Skips every animation and sets isShowDetail, so closing will notify the shop's result list
	/// panel.
	/// </summary>
	public void ShowImmediate(RecvNpcData _npcData, SceneShop _sceneShop, int _payBackGold = 0)
	{
		GameFramework.Instance.Panel_add(this.gameObject);
		
		this.gameObject.SetActive(true);

		sceneShop = _sceneShop;
		
		for(int i = 0; i < abilityDescriptionLabel.Length; i++)
		{
			abilityDescriptionLabel[i].text = string.Empty;
		}
		
		if(_payBackGold > 0)
		{
			string message = StringManager.GetGameMessage(eGameMessage.MESSAGE_SHOP_GACHA_NOT_BESTGRADE);
			string contents = string.Format(message, _payBackGold.ToString("N0"));
			contents = contents.ToString().Replace("\\n", "\n");
			contents = contents.ToString().Replace("\\", string.Empty);
			NotBestGradeBonusLabel.text = contents.ToString();
		}
		else
		{
			NotBestGradeBonusLabel.text = string.Empty;
		}
		NotBestGradeBonusLabel.gameObject.SetActive(false);
		
		LotteryDefaultGrade = NPCUtil.GetGradeFromTableID(_npcData.iResID);
		GroupResult.SetActive(true);

		ShowCard(_npcData, true);
		ShowAbilityDescription(_npcData, true);
		isShowDetail = true;
		SetOneButton();
	}
	
	
	// Card show Animation
	IEnumerator EffectAnimation()
	{
		Transform effect = null;

		AccessoryData accessoryData;
		if(GameFramework.Instance._AccessoryTable.GetData((uint)LotteryKey, out accessoryData ))
		{
			if(accessoryData.CashUseValue == 14 || accessoryData.CashUseValue == 18 || accessoryData.CashUseValue == 19)
			{
				effect = Normal_rollingEffect; //Normal_Gacha
			}
			else
			{
				effect = Premium_rollingEffect; // Premium_Gacha
			}
		}
		else
		{
			if(LotteryKey == 300080039 || LotteryKey == 300080023)
				effect =Normal_rollingEffect; //Normal_Gacha
			else if(LotteryKey == 300080040 || LotteryKey == 300080024)
				effect = Premium_rollingEffect; // Premium_Gacha
			else
				effect = Premium_rollingEffect;
		}
		
		// DestroyImmediate removes the child at once, so childCount falls each pass; a deferred
		// Destroy would leave the count unchanged and the loop would never end.
		while(foreEffectParent.childCount > 0)
		{
			GameObject.DestroyImmediate(foreEffectParent.GetChild(0).gameObject);
		}
		
		// effect generation
		if(effect != null)
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_GACHA_EFFECT_BOSS);

			ObjectManager.instance.CreateParticle(effect, cardBack.position, cardBack.rotation, foreEffectParent, true, foreEffectParent.gameObject.layer);
		}
		 		
		// Fixed reveal time; rollingTime is not consulted here.
		yield return new WaitForSeconds(1.5f);

		NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(NPCUtil.GetUniqueFromNPCTableID(npcData.iResID));
		// StartCoroutine runs SpecialEffect up to its first yield before returning, so
		// isSpecialNpc is already true when ShowResult starts polling; reversing these two starts
		// would let the result show under the cutscene.
		if(uniqueData.iGroup == SpecialNPC)
		{
			StartCoroutine(SpecialEffect(uniqueData, npcData));
		}

		// Card Animation
		StartCoroutine(ShowResult());
	}
	
	/// <summary>
	/// Restarts the object's TweenAlpha from its start state with a 1.5 s delay and a 2.5 s
	/// duration.
	/// </summary>
	void SetTweenAlpha(Transform transformObj)
	{
		TweenAlpha tweenAlpha = transformObj.GetComponent<TweenAlpha>();
		tweenAlpha.ResetToBeginning();
		tweenAlpha.delay = 1.5f;
		tweenAlpha.duration = 2.5f;
		tweenAlpha.PlayForward();
	}

	/// <summary>
	/// Shows a cutscene for a special-group NPC and holds until the player taps. Table ids without
	/// a case leave both textures null, so no cutscene plays and isSpecialNpc stays false.
	/// </summary>
	IEnumerator SpecialEffect(NpcUniqueData uniqueData, RecvNpcData _npcData )
	{
		if(uniqueData == null)
			yield break;
		
		NPCData npcData = NPCUtil.GetNpcDataOnAbilityAdd(_npcData.iResID,
														 _npcData.iLevel,
														 _npcData.iEnchant,
														 _npcData.iLevelExpandCount,
														 false,
														 null,
														 true);
		string strName = NameStringTable.GetNameString(npcData.iNameCode);
		
		if(uniqueData.iGroup == SpecialNPC)
		{
			string strDesc = string.Empty;
			Texture mainTexture = null;
			Texture alphaTexture = null;
			
			switch(uniqueData.iTableID)
			{
			case 164: //esila
				strDesc = strName + StringManager.GetUIString(eUIString.UISTRING_SUMMON_GUARDIAN);
				mainTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/esila");
				alphaTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/esila_Alpha");
				break;
			case 165: //roa
				strDesc = strName + StringManager.GetUIString(eUIString.UISTRING_SUMMON_GUARDIAN);
				mainTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/roa");
				alphaTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/roa_Alpha");
				break;
			case 186: //rena
				strDesc = strName + StringManager.GetUIString(eUIString.UISTRING_SUMMON_GUARDIAN);
				mainTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/rena");
				alphaTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/rena_Alpha");
				break;
			case 187: //kay
				strDesc = strName + StringManager.GetUIString(eUIString.UISTRING_SUMMON_GUARDIAN);
				mainTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/kay");
				alphaTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/kay_Alpha");
				break;
			case 188: //sailus
				strDesc = strName + StringManager.GetUIString(eUIString.UISTRING_SUMMON_GUARDIAN);
				mainTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/sailus");
				alphaTexture = ResourceManager.Load<Texture>("LocalWidget/CutScene/sailus_Alpha");
				break;
			}
			
			// The text is assigned before the texture check, so an id without a case sets the
			// label to an empty string.
			Label_Special.text = strDesc;
			
			if(strName != null && null != mainTexture && null != alphaTexture)
			{
				SetSpecialNpcTexture(mainTexture, alphaTexture);
				isSpecialNpc = true;
				
				targetGroup.gameObject.SetActive(false);
		
				// The tween plays forward, bringing in the special label group while the card
				// target stays hidden.
				Group_SpecialLabel.GetComponent<UIPlayTween>().Play(true);

				// Holds this coroutine until OnClickSpecialNpc clears the flag.
				while(isSpecialNpc)
				{
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Sets the main and alpha textures on the material of the UITexture found on the SpecialNpc
	/// object.
	/// </summary>
	void SetSpecialNpcTexture(Texture main, Texture alpha)
	{
		SpecialNpc.GetComponent<UITexture>().material.SetTexture("_MainTex", main);
		SpecialNpc.GetComponent<UITexture>().material.SetTexture("_AlphaTex", alpha);
	}

	/// <summary>
	/// Tap handler for the cutscene: shows the card target again, hides the special group, and
	/// releases both loops waiting on isSpecialNpc.
	/// </summary>
	public void OnClickSpecialNpc()
	{
		targetGroup.gameObject.SetActive(true);
		Group_SpecialLabel.gameObject.SetActive(false);
		isSpecialNpc = false;
	}


	/// <summary>
	/// Waits out any cutscene, then builds the card and description, plays the card effects, and
	/// picks the button layout from RetryCost.
	/// </summary>
	IEnumerator ShowResult()
	{
		while(isSpecialNpc)
		{
			yield return null;
		}

		ShowCard(npcData, false);
		
		GroupResult.SetActive(true);
		ShowAbilityDescription(npcData, false);
		
		if(effectPrefab != null)
		{
			// Needs a child named "Sprite" directly under this panel as the spawn point.
			ObjectManager.instance.CreateParticle(	effectPrefab, 
													transform.FindChild("Sprite").position, 
													transform.rotation,
													foreEffectParent, 	
													true, foreEffectParent.gameObject.layer);
		}
		
		yield return new WaitForSeconds(CardEffectDelay);
		
		// The tutorial advances only after CardEffectDelay, once the card and description are in
		// place.
		if(sceneShop != null && sceneShop.tutorial_guide != null)
		{
			sceneShop.tutorial_guide.NextTutorial();
		}
		
		if(cardEffect != null)
		{
			// Both card effects are parented to targetGroup, so the next ShowCard destroys them
			// along with the old card.
			ObjectManager.instance.CreateParticle(cardEffect, targetGroup.position, targetGroup.rotation, targetGroup, true, foreEffectParent.gameObject.layer);
		}
		
		if(cardEffectLoop != null)
		{
			ObjectManager.instance.CreateParticle(cardEffectLoop, targetGroup.position, targetGroup.rotation, targetGroup, false, foreEffectParent.gameObject.layer);
		}
		
		if(RetryCost > 0)
			SetTwoButton();
		else	
			SetOneButton();
	}
	
	/// <summary>
	/// Replaces any previous card under targetGroup with a new one built from npcCardPrefab. In
	/// immediate mode the final grade is set directly; otherwise the grade effect settings are
	/// stored for NPCCard.GradeAnimation, which DescriptionAnimation runs later.
	/// </summary>
	private void ShowCard(RecvNpcData npcData, bool showImmediate = false)
	{
		targetGroup.gameObject.SetActive(true);
		
		while(targetGroup.childCount > 0)
		{
			GameObject.DestroyImmediate(targetGroup.GetChild(0).gameObject);
		}
		
		GameObject obj = GameObject.Instantiate(npcCardPrefab) as GameObject;
		// The layer is applied to the whole hierarchy before parenting, so every part of the card
		// uses the target group's layer.
		SetLayer(obj, targetGroup.gameObject.layer);
		obj.transform.parent = targetGroup;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		
		npcCard = obj.GetComponent<NPCCard>();
		
		if(npcCard == null)
		{
			npcCard = obj.AddComponent<NPCCard>();
		}
		
		npcCard.charKey = GameUtil.ConvertToCharKey(npcData);
		npcCard.EnableTooltip(false);
		
		if(showImmediate == true)
		{
			// Passes the card's own grade together with the highest grade in its unique group.
			npcCard.SetGrade(NPCUtil.GetGradeFromTableID(npcData.iResID), NPCUtil.GetMaxGradeInUniqueGroup(NPCUtil.GetUniqueFromNPCTableID(npcData.iResID)));
		}
		else
		{
			npcCard.GradeEffect = GradeEffect;
			npcCard.defaultGrade = NPCUtil.GetGradeFromTableID(npcData.iResID);
			npcCard.GradeAnimationDelay = GradeAnimationDelay;
		}
		
		// Turning the object off and on again reruns the enable-time logic of its components after
		// the fields above are set.
		obj.SetActive(false);
		obj.SetActive(true);
		
	}
	
	
	/// <summary>
	/// Shows result description
	/// </summary>
	/// <param name="recvNpcData">Recv npc data.</param>
	private void ShowAbilityDescription(RecvNpcData recvNpcData, bool showImmediate = false)
	{	
		// All labels are hidden first, so the early returns below leave the description empty and
		// hidden.
		for(int i = 0; i<abilityDescriptionLabel.Length; i++)
		{
			abilityDescriptionLabel[i].text = string.Empty;
			abilityDescriptionLabel[i].gameObject.SetActive(false);
		}
		
		NPCData currentnpcData = NPCUtil.GetNpcDataOnAbilityAdd(recvNpcData.iResID,
													   recvNpcData.iLevel,
													   recvNpcData.iEnchant,
													   recvNpcData.iLevelExpandCount, 
													   false,
													   null,
													   true);
		
		if(currentnpcData == null)
		{
			return;
		}
		
		// level
		NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(currentnpcData.iUnique);

		if(uniqueData == null)
		{
			return;
		}
		levelLabel.text = GameUtil.GetLevelString(recvNpcData.iLevel);

		// The casts truncate rather than round, e.g. 1234.9 HP shows as "1,234".
		abilityDescriptionLabel[0].text = ((int)currentnpcData.fMaxHP).ToString("N0");
		abilityDescriptionLabel[1].text = ((int)currentnpcData.fMaxMP).ToString("N0");
		abilityDescriptionLabel[2].text = uniqueData.strAttackSpeed; //Atk SPD
		abilityDescriptionLabel[3].text = ((int)currentnpcData.fAttackPointPhysical).ToString("N0");
		abilityDescriptionLabel[4].text = ((int)currentnpcData.fDefencePointPhysical).ToString("N0");
		abilityDescriptionLabel[5].text = ((int)currentnpcData.fAttackPointMagical).ToString("N0");
		abilityDescriptionLabel[6].text = ((int)currentnpcData.fDefencePointMagical).ToString("N0");
		abilityDescriptionLabel[7].text = TypeUtil.PropertyToColorString(uniqueData.ePropertyType);
		
		lbl_Name.text = NameStringTable.GetNameString(currentnpcData.iNameCode);
		spr_Class.spriteName = GameUtil.GetTroopClassSpriteLarge(uniqueData.eTroopClassType);
		
		// skill
		int skillId = GameUtil.GetSkillTableIDFromSkillLevel(currentnpcData.ActiveSkillID, 1, currentnpcData.iTableID);

		List<int> passiveSkill = new List<int>();
		for(int i = 0; i < currentnpcData.arr_iPassiveSkillID.Length; i++ )
		{
			// Ids of zero or below are skipped, so passives are packed: ids [0, 12, 0] yield one
			// entry, which goes to slot 1.
			if(currentnpcData.arr_iPassiveSkillID[i] > 0)
			{
				int passiveSkillID = GameUtil.GetSkillTableIDFromSkillLevel(currentnpcData.arr_iPassiveSkillID[i], 1, currentnpcData.iTableID);
				passiveSkill.Add(passiveSkillID);
			}
		}
		
		// Hides every skill slot before filling them, skipping entries that were not found.
		for(int i = 0; i < m_listSpriteSkill.Count; i++ )
		{
			if(m_listSpriteSkill[i] != null)
				m_listSpriteSkill[i].gameObject.SetActive(false);
		}
		// skill state setting
		if(m_listSpriteSkill[0] != null)
		{
			Skill skillData;
			if(GameFramework.Instance._SkillTable.GetData((uint)skillId, out skillData))
			{
				m_listSpriteSkill[0].gameObject.SetActive(true);
				m_listSpriteSkill[0].spriteName =  skillData.skillIcon;
				
				SlotIcon icon = m_listSpriteSkill[0].GetComponent<SlotIcon>();
				
				if(icon == null)
				{
					icon = m_listSpriteSkill[0].gameObject.AddComponent<SlotIcon>();
				}
				
				icon.UpdateTooltipInfo((int)skillData.ID, null, true, false);
			}
			else
			{
				m_listSpriteSkill[0].gameObject.SetActive(false);
			}
		}
		
		// Passive i goes to slot 1 + i, since slot 0 is the active skill.
		for(int i=0; i<passiveSkill.Count; i++)
		{
			Skill skillData;
			if(GameFramework.Instance._SkillTable.GetData((uint)passiveSkill[i], out skillData))
			{
				m_listSpriteSkill[1+i].gameObject.SetActive(true);
				m_listSpriteSkill[1+i].spriteName =  skillData.skillIcon;
				
				SlotIcon icon = m_listSpriteSkill[1+i].GetComponent<SlotIcon>();
				
				if(icon == null)
				{
					icon = m_listSpriteSkill[1+i].gameObject.AddComponent<SlotIcon>();
				}
				
				icon.UpdateTooltipInfo((int)skillData.ID, null, true, false);
			}
			else
			{
				m_listSpriteSkill[1+i].gameObject.SetActive(false);
			}
		}

		// Immediate mode reveals every label and the bonus label at once; otherwise they are
		// revealed one at a time.
		if(showImmediate == true)
		{
			for(int i = 0; i < abilityDescriptionLabel.Length; i++)
			{
				abilityDescriptionLabel[i].gameObject.SetActive(true);
			}
			
			NotBestGradeBonusLabel.gameObject.SetActive(true);
		}
		else
		{
			StartCoroutine(DescriptionAnimation());
		}
	}
	
	/// <summary>
	/// Description animation
	/// </summary>
	/// <returns>The animation.</returns>
	IEnumerator DescriptionAnimation()
	{
		// Reveals one label per DescriptionLineShowDelay, e.g. 8 labels at 0.1 s take 0.8 s. It
		// then waits for the card's grade animation before showing the bonus label.
		for(int i = 0; i < abilityDescriptionLabel.Length; i++)
		{
			abilityDescriptionLabel[i].gameObject.SetActive(true);
			
			yield return new WaitForSeconds(DescriptionLineShowDelay);
		}

		yield return StartCoroutine(npcCard.GradeAnimation());
		NotBestGradeBonusLabel.gameObject.SetActive(true);	
	}
	
	/// <summary>
	/// Raises the click close event.
	/// 
	/// Close button
	/// 
	/// Spec : CloseCallBack function has to be maintained. because it is the result of the mix Panel
	/// 
	/// </summary>
	public void OnClickClose()
	{
		// Closing goes through GameFramework, which is expected to call CloseCallBack.
		GameFramework.Instance.Panel_close(string.Empty ,PanelType.None);
	}
	
	/// <summary>
	/// Raises the call back event.
	/// 
	/// The close button 
	/// </summary>
	public void CloseCallBack()
	{	
		if(closeSoundPlay == false)
		{
			closeSoundPlay = true;
		}
		else
		{
			SoundManager.kInst.PlayUISound(eUISound.UISOUND_CANCEL1);
		}

		// result value reset
		npcCard = null;
		npcData = null;
		targetGroup.localPosition = targetGroupPos;

		if(isShowDetail == true)
		{
			sceneShop.lotteryResultListPanel.HideDetailCallBack();
			isShowDetail = false;
		}

		// 재화 부족 상점 연결
		if( (sceneShop != null) 
		   && (sceneShop.tutorial_guide == null) 
		   && (isFree == false) 
		   && (RecvGlobalValue.g_kRecvUserData.iJuwel < RetryCost) )
		{
			DynamicUIManager.ShowSmartPopup_SpecialGacha();
		}
		
		// Panel off
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Yes-callback of the not-enough-juwel box in OnClickReTry: it resets the panel like
	/// CloseCallBack, closes it, and then asks the shop to start the juwel purchase.
	/// </summary>
	private void OnClickJuwelBuyConfirmYes()
	{
		// result value reset
		npcCard = null;
		npcData = null;
		targetGroup.localPosition = targetGroupPos;
		
		if(isShowDetail == true)
		{
			sceneShop.lotteryResultListPanel.HideDetailCallBack();
			isShowDetail = false;
		}
		
		// Panel off
		OnClickClose();
		
		// Juwel buy
		sceneShop.gameObject.SendMessage("OnClickJuwelBuyConfirmYes", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Forwards the cancel to the shop; no receiver is required.
	/// </summary>
	private void Buy_Cancel()
	{
		sceneShop.gameObject.SendMessage("Buy_Cancel", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Without enough juwel, it tries the special gacha popup and falls back to a yes/no purchase
	/// box when that call returns false. With enough juwel, it checks that cashTableID exists in
	/// the cash shop table before asking the shop to buy again.
	/// </summary>
	void OnClickReTry()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		if(RecvGlobalValue.g_kRecvUserData.iJuwel < RetryCost)
		{
			if(!DynamicUIManager.ShowSmartPopup_SpecialGacha())
			{
                DynamicUIManager.ShowMessageBox(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_JUWEL_BUY_YESNO), eMessageBox.MSG_TYPE_YES_NO, OnClickJuwelBuyConfirmYes, null);
			}
		}
		else
		{
			CashShopData cashShopData;
			if(GameFramework.Instance._CashShopTable.GetData((uint)cashTableID, out cashShopData))
			{
				sceneShop.gameObject.SendMessage("OnClickBuy", cashTableID);
			}
			else 
            {
                DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
            }
		}		
	}
	
	
	/// <summary>
	/// Recursively sets the layer on an object and all its descendants; a null object is ignored.
	/// </summary>
	private void SetLayer(GameObject obj, int layer)
	{
		if(obj == null)
		{
			return;
		}
		
		obj.layer = layer;
		
		foreach(Transform t in obj.transform)
		{
		    if (t == null)
			{
		        continue;
		    }
		
		    SetLayer(t.gameObject, layer);
		}
	}

	/// <summary>
	/// Fills static captions: the skill headers, the "_0" stat captions, and the texts in the
	/// special-NPC group. It needs GroupDescription and Group_SpecialLabel to be resolved first.
	/// </summary>
	private void SetLabelString()
	{
		// AbilityGroup
		Transform result = transform.Find("GroupResult");

		if(result != null)
		{
			UILabel label = GameUtil.FindChildRecursiveType<UILabel>(result, "Group_Skill/Label_ActiveSkill");
			GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_ACTIVE_SKILL)); // 액티브 스킬

			UILabel label2 = GameUtil.FindChildRecursiveType<UILabel>(result, "Group_Skill/Label_PassiveSkill");
			GameUtil.SetLabelText(label2, StringManager.GetUIString(eUIString.UISTRING_PARTYSTATUS_INFO_PASSIVE_SKILL)); // 패시브 스킬

			UILabel[]	label3 = new UILabel[(int)AbilityIndex.Count];
			for(AbilityIndex index = AbilityIndex.MaxHP; index < AbilityIndex.Count; ++index)
			{
				label3[(int)index] = GroupDescription.Find("Label_0" + ((int)index + 1).ToString() + "_0").GetComponent<UILabel>();
			}

			label3[0].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_HP);
			label3[1].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_MP);
			label3[2].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_SPEED);
			label3[3].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_PHYSICAL);
			label3[4].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_PHYSICAL);
			label3[5].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_ATTACK_MAGICAL);
			label3[6].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_DEFENSE_MAGICAL);
			label3[7].text = StringManager.GetUIString(eUIString.UISTRING_TOOLTIP_PROPERTY);
		}


		// Looked up again here; SpecialEffect later replaces this text with the drawn NPC's
		// description.
		Label_Special = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Label_Special");
		GameUtil.SetLabelText(Label_Special, StringManager.GetGameMessage(eGameMessage.MESSAGE_PATRON_SAINT_GET));

		UILabel caption1 = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Caption_Guardian");
		GameUtil.SetLabelText(caption1, StringManager.GetUIString(eUIString.UISTRING_CAMP_GUARDIAN));

		UILabel caption2 = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Caption_GuardianEffect_In");
		GameUtil.SetLabelText(caption2, StringManager.GetUIString(eUIString.UISTRING_CAMP_GUARDIAN));

		UILabel caption3 = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Caption_GuardianEffect_Out");
		GameUtil.SetLabelText(caption3, StringManager.GetUIString(eUIString.UISTRING_CAMP_GUARDIAN));

		UILabel caption4 = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Caption_TouchScreen");
		GameUtil.SetLabelText(caption4, StringManager.GetUIString(eUIString.UISTRING_PARTY_COMPOSE_SELECT_BUTTONSTRING0));
	}
}
