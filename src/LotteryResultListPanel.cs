/*
 * Shows the result of a multi-card lottery draw. Callers clear and fill a result list, then
 * ShowPanel starts a coroutine that plays a draw animation, places one face-down card back per
 * result at the animation's slot positions, and builds an NPC card under each rotation slot. Cards
 * are revealed one at a time by clicking a back (OnClickAniCard, then ProcessAnimation) or all at
 * once (OnClickOnesView, then ProcessOnesView); both flip the slot with a rotation tween and play
 * an effect chosen by grade. When the reveal finishes, the content group with close and retry
 * appears and isPlayAnimation lets clicks on revealed cards open the detail panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Slot index i ties together List_Transform_TweenRot[i], List_Transform_CardTexture[i],
/// cardInstance[i] and resultInfoList[i], so all four lists must stay in the same order.
/// </summary>
public class LotteryResultListPanel : MonoBehaviour
{
	/// <summary>
	/// Holds the close and retry buttons; it is hidden while cards are dealt and revealed, and
	/// shown once the reveal completes.
	/// </summary>
	private Transform contentGroup;
	private Transform RetryButton;
	private Transform RetryButtonNormal;
	private Transform RetryButtonDiscount;
	private Transform Group_Effect; //이펙트 그룹
	private Transform Effect_Group_Card; //카드뽑기 그룹
	private Transform Effect_Group_Effect;
	private Transform Button_ViewOnes; //모두 보기
	/// <summary>
	/// Applied to the x and y scale of the front card instantiated in ProcessShowPanel.
	/// </summary>
	public float mainCardScale;
	public NPCCard cardSource;
	public Transform effectSource;
	/// <summary>
	/// Seconds waited after the opening particle before the card animation prefab is spawned.
	/// </summary>
	public float effectNextCardAnimationDelay;
	public Transform CardAnimationObject;
	public Transform StartEffect; //시작 이펙트
	public Transform NormalNpcEffect; //전체
	public Transform FourOverGradeNpcEffect;
	
	public Transform SpecialNpcEffect;
	private Transform Group_SpecialLabel; //수호신 등장 label
	private  UILabel Label_Special;
	/// <summary>
	/// Back texture for results of grade 4 or more; NormalCard is used for all lower grades.
	/// </summary>
	public Texture GoldCard; //카드뒷면 바뀔 카드
	public Texture NormalCard; //원래 카드뒷면
	public UITexture texture_SpecialBG; //패널 바탕
	public UITexture SpecialNpc; //수호신 이미지

	/// <summary>
	/// False while cards are being dealt or revealed; OnClickCard ignores clicks until a reveal
	/// path sets it true.
	/// </summary>
	private bool isPlayAnimation = false;
	private SceneShop sceneShop;
	private LotteryResultPanel lotteryResultPanel;
	private PanelType currPanelType;
	
	[HideInInspector]
	public int cashTableID;
	[HideInInspector]
	public int RetryCost;
	/// <summary>
	/// Jewel threshold: a balance below it shows the special gacha popup on retry and on close.
	/// </summary>
	private int forPPLCost;

	//카드 팔랑거림, 앞면, 모두 보기
	List<Transform> List_Transform_CardTexture = new List<Transform>();
	/// <summary>
	/// Each slot parents one NPC card, so rotating the slot flips that card.
	/// </summary>
	List<Transform> List_Transform_TweenRot = new List<Transform>();
	/// <summary>
	/// World positions read from the animation prefab's Card01, Card02... children, one per slot.
	/// </summary>
	List<Vector3> CardPosition = new List<Vector3>();
	List<NPCCard> cardInstance = new List<NPCCard>();
	List<Vector3> list_LocalPosition = new List<Vector3>();
	/// <summary>
	/// Set once reveal-all starts, which blocks further per-card clicks.
	/// </summary>
	bool isOnesView = false;
	/// <summary>
	/// While true, a reveal coroutine waits each frame; OnClickSpecialNpc clears it.
	/// </summary>
	bool isSpecialNpc = false;
	private List<BoxCollider> List_CardBoxCollider = new List<BoxCollider>();

	/// <summary>
	/// Compared with NpcUniqueData.iGroup; a match takes the cutscene reveal path.
	/// </summary>
	const int SpecialNPC = 21;
	/// <summary>
	/// Set of revealed slot indices, keyed by the index string; only ProcessAnimation adds to it,
	/// and its Count decides when click-by-click reveal is complete.
	/// </summary>
	private Dictionary<string,string> Dic_CardObjName = new Dictionary<string, string>();

	/// <summary>
	/// One drawn result; npcCard is filled in by ProcessShowPanel so a clicked card can be matched
	/// back to its data.
	/// </summary>
	private class LotteryResultInfo
	{
		public RecvNpcData npcData;
		public int payBackGold;
		public NPCCard npcCard;
	}

	private List<LotteryResultInfo> resultInfoList = new List<LotteryResultInfo>();

	/// <summary>
	/// Caches children by name; the found objects must exist in the prefab, since later lookups go
	/// through them without null checks.
	/// </summary>
	void Awake()
	{
		contentGroup = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Content");

		RetryButton = GameUtil.FindChildRecursiveType<Transform>(contentGroup, "Button_ReTry");

		if( RetryButton != null )
		{
			RetryButtonNormal = GameUtil.FindChildRecursiveType<Transform>(RetryButton, "Group_RetryNormal");
			RetryButtonDiscount = GameUtil.FindChildRecursiveType<Transform>(RetryButton, "Group_RetryDiscount");
		}

		Group_Effect =  GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Effect");
		Effect_Group_Card = GameUtil.FindChildRecursiveType<Transform>(Group_Effect,"Group_Card");
		Button_ViewOnes = GameUtil.FindChildRecursiveType<Transform>(Group_Effect,"Button_ViewOnes");
		Button_ViewOnes.gameObject.SetActive(false);
		Effect_Group_Effect = GameUtil.FindChildRecursiveType<Transform>(Group_Effect,"Group_Effect");

		for( var i = 0 ; i < Effect_Group_Card.childCount; ++ i )
		{
			// Looked up by the name TweenRot_i rather than by sibling order, so list index i
			// always matches the slot named i.
			Transform child = GameUtil.FindChildRecursiveType<Transform>(Effect_Group_Card,"TweenRot_"+i.ToString());
			List_Transform_TweenRot.Add (child);
		}

		Transform Group_CardTexture =  GameUtil.FindChildRecursiveType<Transform>(Group_Effect,"Group_CardTexture");

		List_CardBoxCollider.Clear ();
		for( var i = 0 ; i < Group_CardTexture.childCount; ++ i )
		{
			// Card backs are named "0", "1", ...; OnClickAniCard parses this name back into the
			// slot index.
			Transform child = GameUtil.FindChildRecursiveType<Transform>(Group_CardTexture,i.ToString());
			List_Transform_CardTexture.Add(child);
			
			BoxCollider boxcollider = child.GetComponent<BoxCollider>();
			if( boxcollider != null )
			{
				List_CardBoxCollider.Add(boxcollider);
			}
		}



		Group_SpecialLabel = GameUtil.FindChildRecursiveType<Transform>(transform,"Group_SpecialLabel");
		Label_Special = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel,"Label_Special");
		// SetLabelString reads Button_ViewOnes and Group_SpecialLabel, so it must run after both
		// are found.
		SetLabelString ();
	}

	/// <summary>
	/// Empties the results so the next draw does not append to the previous one's cards.
	/// </summary>
	public void ClearLotteryResult()
	{
		resultInfoList.Clear();
	}

	/// <summary>
	/// Appends in slot order; the number of results must not exceed the slot and card-back counts,
	/// because ProcessShowPanel indexes those lists by result index.
	/// </summary>
	public void AddLotteryResult(RecvNpcData npcData, int payBackGold)
	{
		LotteryResultInfo resultInfo = new LotteryResultInfo();
		resultInfo.npcData = npcData;
		resultInfo.payBackGold = payBackGold;

		resultInfoList.Add( resultInfo );
	}

	/// <summary>
	/// Results must be added before this call. It resets the per-show lists and the revealed set,
	/// turns every card back's collider on, then hands off to ProcessShowPanel.
	/// </summary>
	public void ShowPanel(SceneShop _sceneShop, int _RetryCost, int _forPPLCost, int _cashTableID)
	{
		GameFramework.Instance.Panel_add(gameObject);

		TopMenuPanel.Show(false);
		
		sceneShop = _sceneShop;
		RetryCost = _RetryCost;
		forPPLCost = _forPPLCost;
		cashTableID = _cashTableID;
		
		gameObject.SetActive(true);

		Dic_CardObjName.Clear();
		list_LocalPosition.Clear ();
		cardInstance.Clear ();
		CardPosition.Clear ();

		isPlayAnimation = false;
		for( int count = 0 ; count < List_CardBoxCollider.Count ; count++ )
		{
			List_CardBoxCollider[count].enabled = true;;
		}
		StartCoroutine(ProcessShowPanel());
	}

	private IEnumerator ProcessShowPanel()
	{
		// Stays true for the whole reveal and is set back to false only when a reveal path
		// finishes.
		RecvGlobalValue.g_bIsSceneOut = true;
		// Remembers the title type shown before this panel, because the title may be switched just
		// below.
		currPanelType = PanelTitle.instance.CurrPanelType;
		if( PanelTitle.instance.CurrPanelType != PanelType.ShopLotteryResult)
		{
			PanelTitle.ShowPanelTitle(PanelType.ShopLotteryResult);
		}

		contentGroup.gameObject.SetActive(false);
		Group_Effect.gameObject.SetActive(true);

		// DestroyImmediate is needed for these loops to end: it lowers childCount at once, while
		// Destroy defers removal to the end of the frame, so the while condition would never
		// change.
		for( int count = 0 ; count < List_Transform_TweenRot.Count ; count ++ )
		{
			while (List_Transform_TweenRot[count].childCount > 0) 
			{ 
				DestroyImmediate(List_Transform_TweenRot[count].GetChild(0).gameObject); 
			}
		}

		while (Effect_Group_Effect.childCount > 0) 
		{ 
			DestroyImmediate(Effect_Group_Effect.GetChild(0).gameObject); 
		}

		SoundManager.kInst.PlayUISound(eUISound.UISOUND_GACHA_EFFECT_COUNT_10);
		ObjectManager.instance.CreateParticle(effectSource, Vector3.zero, Quaternion.identity, transform, true, LayerMask.NameToLayer("PickMark")); // 이펙트
		
		yield return new WaitForSeconds(effectNextCardAnimationDelay);

	
		// The prefab's children Card01, Card02... mark where each card slot goes.
		Transform animationObject = Instantiate(CardAnimationObject) as Transform; //10회 카드뽑기 연출
		GlobalUtils.SetLayer(animationObject.gameObject, Effect_Group_Effect.gameObject.layer);
		Animator m_animator = animationObject.GetComponent<Animator>();

		m_animator.StopPlayback(); 
		m_animator.Play("FX_ETC_UI_10NPCPick2");

		NPCCard mainCardInstance = Instantiate(cardSource) as NPCCard; //앞면 NPC카드
		ObjectManager.instance.CreateParticle(StartEffect, mainCardInstance.transform.position, Quaternion.identity, Effect_Group_Effect, true, LayerMask.NameToLayer("UI_1")); //UI없이 텍스쳐만 보이게
		mainCardInstance.transform.localScale = new Vector3(mainCardScale,mainCardScale, 1.0f);

		// Slot positions are read after this wait, so they are the prefab children's positions at
		// that point in its animation.
		yield return new WaitForSeconds(2.5f);  // 카드넘어가는 애니메이션 시간

		Transform animationTransform = animationObject;

		// Child names use a two-digit, one-based number: i = 0 reads "Card01", i = 9 reads
		// "Card10". The prefab must not have more children than there are slots.
		for( var i = 0 ; i < animationTransform.childCount ; i++ ) // 카드 포지션,
		{
			CardPosition.Add (animationTransform.FindChild("Card" + (i+1).ToString("00")).position);
			List_Transform_TweenRot [i].position = CardPosition[i]; //tweenrot 위치 조정
			List_Transform_CardTexture [i].position = CardPosition [i]; // cardtextrue 위치 조정
			List_Transform_CardTexture[i].gameObject.SetActive(true); // cardtextrue texutre 켬
		}

		for( int index = 0 ; index < List_Transform_CardTexture.Count; index ++)
		{
			list_LocalPosition.Add(List_Transform_CardTexture[index].transform.localPosition);
		}

		// Each card is placed at its slot's origin with unit scale and the card group's layer, so
		// it rotates with the slot.
		for(int index = 0; index < resultInfoList.Count ; index ++) // n개만큼
		{
			NPCCard npcCard = Instantiate(cardSource) as NPCCard; //NPC카드
			NGUITools.SetLayer(npcCard.gameObject, Effect_Group_Card.gameObject.layer); //tweenrot 레이어
			
			npcCard.transform.parent = List_Transform_TweenRot[index]; //계속  tweenrot에 생성
			npcCard.transform.localScale = Vector3.one;
			
			npcCard.transform.localPosition = Vector3.zero;
			
			// The grade in charKey picks both the back texture below and the reveal path later.
			npcCard.charKey = GameUtil.ConvertToCharKey(resultInfoList[index].npcData);
			
			NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(resultInfoList[index].npcData.iResID);
			// Without unique data the card's grade display is left unset.
			if( uniqueData != null )
			{
				npcCard.SetGrade( NPCUtil.GetGradeFromTableID(resultInfoList[index].npcData.iResID), uniqueData.iMaxGrade );
			}
			
			npcCard.EnableTooltip(false);
			// Clicks go to OnClickCard, which does nothing until the reveal completes.
			npcCard.clickHandler = OnClickCard;
			
			resultInfoList[index].npcCard = npcCard;
			
			UITexture cardTexture = List_Transform_CardTexture[index].GetComponent<UITexture> ();
			
			if (cardTexture != null) 
			{
				// For example, grade 3 gets NormalCard, while grade 4 or 5 gets GoldCard.
				if (npcCard.charKey.grade >= 4) 
				{
					cardTexture.mainTexture = GoldCard;
				}
				else
				{
					cardTexture.mainTexture = NormalCard;
				}
			}
			
			cardInstance.Add (npcCard);
			
		}
		// The animation object and the front card are destroyed. The slot positions were already
		// copied into CardPosition and the TweenRot and texture transforms.
		Destroy(animationObject.gameObject); // 10회 카드 뽑기 연출
		Destroy(mainCardInstance.gameObject);
		isOnesView = false;
		// The button appears only after cardInstance is filled, so reveal-all cannot index cards
		// that do not exist yet.
		Button_ViewOnes.gameObject.SetActive(true); // 모두보기버튼 활성화
	}

	/// <summary>
	/// With a discount and a discount group, it shows the original price, the price from
	/// GameUtil.GetDiscountPrice and a deco label; otherwise it shows the normal button with
	/// RetryCost. "N0" groups digits, for example 3000 becomes "3,000" in a comma culture.
	/// </summary>
	public void SetRetryButton()
	{
		if( SceneShop.DiscountValue > 0)
		{
			if ( RetryButtonDiscount != null )
			{
				RetryButtonNormal.gameObject.SetActive(false);
				RetryButtonDiscount.gameObject.SetActive(true);
				
				RetryButtonDiscount.FindChild("Label_OriginCount").GetComponent<UILabel>().text = RetryCost.ToString("N0");
				RetryButtonDiscount.FindChild("Label_Discount").GetComponent<UILabel>().text = GameUtil.GetDiscountPrice(RetryCost, SceneShop.DiscountValue).ToString("N0");
				
				string uiString = StringManager.GetUIString(eUIString.UISTRING_SHOP_DISCOUNT_DECO);
				string result = string.Format(uiString, SceneShop.DiscountValue.ToString("N0"));
				RetryButtonDiscount.FindChild("Label_Deco").GetComponent<UILabel>().text = result;
			}
			else
			{
				// Discount is active but the button has no discount group, so it falls back to the
				// full price.
				RetryButtonNormal.gameObject.SetActive(true);
				
				RetryButtonNormal.FindChild("Label").GetComponent<UILabel>().text = string.Format(StringManager.GetUIString(eUIString.UISTRING_SHOW_GACHA_RETRY_COST), RetryCost.ToString("N0"));
			}
		}
		else
		{
			if ( RetryButtonDiscount != null )
			{
				RetryButtonDiscount.gameObject.SetActive(false);
			}
			
			RetryButtonNormal.gameObject.SetActive(true);
			
			RetryButtonNormal.FindChild("Label").GetComponent<UILabel>().text = string.Format(StringManager.GetUIString(eUIString.UISTRING_SHOW_GACHA_RETRY_COST), RetryCost.ToString("N0"));
		}
	}

	/// <summary>
	/// Comparison for List.Sort by ascending grade; for grades 5 and 3 it returns 2, placing b
	/// first.
	/// </summary>
	private int SortGrade(LotteryResultInfo a, LotteryResultInfo b)
	{
		return NPCUtil.GetGradeFromTableID(a.npcData.iResID) - NPCUtil.GetGradeFromTableID(b.npcData.iResID);
	}

	/// <summary>
	/// Matches the clicked card to its result by reference and opens the detail panel. It then
	/// pushes the effect group to z 5000, and HideDetailCallBack brings it back to 0.
	/// </summary>
	public void OnClickCard(NPCCard npcCard)
	{
		if( isPlayAnimation == false)
		{
			return;
		}

		foreach(LotteryResultInfo info in resultInfoList)
		{
			if( info.npcCard == npcCard )
			{
				sceneShop.lotteryResultPanel.ShowImmediate(info.npcData, sceneShop, info.payBackGold);
				break;
			}
		}
		Effect_Group_Effect.localPosition = new Vector3(0.0f, 0.0f, 5000.0f); // 보여지는 위치 변경
	}

	public void HideDetailCallBack() {
		Effect_Group_Effect.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
	}

	public void OnClickClose()
	{
		GameFramework.Instance.Panel_close();
	}

	/// <summary>
	/// Hides the title and panel and clears the results so the next draw starts empty, then offers
	/// the special gacha popup if jewels are below forPPLCost.
	/// </summary>
	void CloseCallBack()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		PanelTitle.HidePanelTitle();
		currPanelType = PanelType.ShopLotteryResult;
		ClearLotteryResult();
		gameObject.SetActive(false);

		TopMenuPanel.Show(true);

		if (RecvGlobalValue.g_kRecvUserData.iJuwel < forPPLCost)
		{
			DynamicUIManager.ShowSmartPopup_SpecialGacha();
		}
	}

	/// <summary>
	/// Three cases checked in order: below forPPLCost shows the popup; below RetryCost asks whether
	/// to buy jewels; otherwise it buys again. For example, with forPPLCost 100, RetryCost 300 and
	/// a balance of 200, the yes/no box appears.
	/// </summary>
	void OnClickReTry()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		if (RecvGlobalValue.g_kRecvUserData.iJuwel < forPPLCost)
		{
			DynamicUIManager.ShowSmartPopup_SpecialGacha();
		}
		else if (RecvGlobalValue.g_kRecvUserData.iJuwel < RetryCost)
		{
			DynamicUIManager.ShowMessageBox( StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_NOT_ENOUGH_JUWEL_BUY_YESNO),
			                                eMessageBox.MSG_TYPE_YES_NO,
			                                OnClickJuwelBuyConfirmYes,
			                                Buy_Cancel);	
		}
		else
		{
			CashShopData data;
			if(GameFramework.Instance._CashShopTable.GetData((uint)cashTableID, out data))
			{
				// SendMessage invokes the method by name on the shop's components, passing the
				// table id.
				sceneShop.SendMessage("OnClickBuy", cashTableID);
			}
			else
			{
				DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
			}
		}
	}

	void Buy_Cancel()
	{
		sceneShop.SendMessage("Buy_Cancel");
	}

	/// <summary>
	/// Closes this panel first, then forwards the confirmation to the shop.
	/// </summary>
	void OnClickJuwelBuyConfirmYes()
	{
		OnClickClose();

		sceneShop.SendMessage("OnClickJuwelBuyConfirmYes");
	}

	void OnClickOnesView()
	{
		isOnesView = true;
		StartCoroutine( ProcessOnesView() );
		Button_ViewOnes.gameObject.SetActive(false); // 카드 모두 보여주는 buttmon 비활성화
	}

	/// <summary>
	/// Walks the slots in order and skips those already revealed by click. Indices flipped here are
	/// not added to Dic_CardObjName; completion comes from finishing the loop.
	/// </summary>
	IEnumerator ProcessOnesView()
	{
		for( int index = 0 ; index < resultInfoList.Count ; index ++)
		{
			if (Dic_CardObjName.ContainsKey (index.ToString()))
			{
				continue;
			}

			// For example, with 10 cards and 3 already clicked, there are 7 waits (3.5 seconds)
			// before the final 1 second.
			yield return new WaitForSeconds(0.5f); //0.5초

			if( cardInstance[index].charKey.grade >= 4 ) //4등급
			{
				// A missing entry ends the whole coroutine, skipping the remaining cards and the
				// closing steps below.
				NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(cardInstance[index].charKey.iUnique);
				if( uniqueData == null )
				{
					yield break;
				}

				if( uniqueData.iGroup == SpecialNPC ) //스페셜 NPC.....사도 일 때
				{
					// Used here only for the name code in the banner text.
					NPCData npcData = NPCUtil.GetNpcDataOnAbilityAdd(resultInfoList[index].npcData.iResID, resultInfoList[index].npcData.iLevel, resultInfoList[index].npcData.iEnchant, resultInfoList[index].npcData.iLevelExpandCount);
					string strName = NameStringTable.GetNameString(npcData.iNameCode) + " " +StringManager.GetUIString(eUIString.UISTRING_SUMMON_GUARDIAN)+"!";
					Texture texture_main = null;  // 수호신 있는 부분
					Texture texture_alpha = null; // 수호신 있는 부분의 alpha값

					// Each listed table id picks a cutscene texture pair; any other id clears the
					// label and leaves both textures null, so the cutscene is skipped.
					switch( uniqueData.iTableID )
					{
					case 164 :
						{
							Label_Special.text = strName;
							texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/esila", false);
							texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/esila_Alpha", false);
							break;
						}
					case 165 :
						{
							Label_Special.text = strName;
							texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/roa", false);
							texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/roa_Alpha", false);
							break;
						}
					case 186 :
						{
							Label_Special.text = strName;
							texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/rena", false);
							texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/rena_Alpha", false);
							break;
						}
					case 187 :
						{
							Label_Special.text = strName;
							texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/kay", false);
							texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/kay_Alpha", false);
							break;
						}
					case 188 :
						{
							Label_Special.text = strName;
							texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/sailus", false);
							texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/sailus_Alpha", false);
							break;
						}

					default:
						{
							Label_Special.text = string.Empty;
							break;
						}
					}

					// The cutscene runs only when both textures loaded, and the reveal then pauses
					// frame by frame until the player taps the label (OnClickSpecialNpc).
					if (strName != null && null != texture_main && null != texture_alpha) {
						SetSpecialNpcTexture (texture_main, texture_alpha);
						isSpecialNpc = true;
						Group_SpecialLabel.GetComponent<UIPlayTween>().Play(true); // 수호신 label 플레이
						while (isSpecialNpc) {
							yield return null;
						}
					}

					ObjectManager.instance.CreateParticle(SpecialNpcEffect, cardInstance [index].transform.position, Quaternion.identity, Effect_Group_Effect, true, Effect_Group_Effect.gameObject.layer);  // 수호신 이펙트
				}
				else 
				{
					ObjectManager.instance.CreateParticle(FourOverGradeNpcEffect, cardInstance [index].transform.position, Quaternion.identity, Effect_Group_Effect, true, Effect_Group_Effect.gameObject.layer); // 4등급 이상 이펙트
				}
				// False selects the long spin used for grade 4 and above.
				SetTweenRot(List_Transform_TweenRot[index], false);  
			} 
			else //전체등급
			{
				ObjectManager.instance.CreateParticle(NormalNpcEffect, cardInstance [index].transform.position, Quaternion.identity, Effect_Group_Effect, true, Effect_Group_Effect.gameObject.layer);
				SetTweenRot(List_Transform_TweenRot[index], true);
			}

			// Hiding the back leaves the NPC card in this slot visible.
			List_Transform_CardTexture[index].gameObject.SetActive(false); //card Texture : 카드 뒷면 끔

		}	
		// After the last card: a 1-second pause, then the buttons are shown and detail clicks are
		// enabled.
		yield return new WaitForSeconds(1.0f);

		RecvGlobalValue.g_bIsSceneOut = false;
		contentGroup.gameObject.SetActive(true);
		SetRetryButton();
		isPlayAnimation = true;

	}

	/// <summary>
	/// Sets the main and alpha textures on the special NPC image's material.
	/// </summary>
	void SetSpecialNpcTexture( Texture main, Texture alpha)
	{
		SpecialNpc.GetComponent<UITexture>().material.SetTexture("_MainTex", main);
		SpecialNpc.GetComponent<UITexture>().material.SetTexture("_AlphaTex", alpha);
	}
	/// <summary>
	/// obj is the clicked card back. The click is ignored during reveal-all or if that slot is
	/// already revealed; otherwise its name is parsed, for example "3" becomes slot 3. int.Parse
	/// throws for a non-numeric name.
	/// </summary>
	void OnClickAniCard(GameObject obj)
	{
		if (isOnesView)
		{
			return;
		}
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		if (Dic_CardObjName.ContainsKey (obj.name))
		{
			return;
		}

		int parseName = int.Parse(obj.name);

		StartCoroutine (ProcessAnimation(parseName));
	}

	/// <summary>
	/// Reveals one slot the same way as ProcessOnesView. The index is recorded before any wait, so
	/// a second click is rejected even while the cutscene is waiting.
	/// </summary>
	IEnumerator ProcessAnimation(int index)
	{
		if(index < 0)
		{
			yield break;
		}

		// Dictionary.Add throws on a duplicate key; the ContainsKey check in OnClickAniCard keeps
		// that from happening.
		Dic_CardObjName.Add (index.ToString(), index.ToString());

		if( cardInstance[index].charKey.grade >= 4 )
		{
			NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(cardInstance[index].charKey.iUnique);
			if( uniqueData == null )
			{
				yield break;
			}
			
			if( uniqueData.iGroup == SpecialNPC )
			{
				NPCData npcData = NPCUtil.GetNpcDataOnAbilityAdd(resultInfoList[index].npcData.iResID, resultInfoList[index].npcData.iLevel, resultInfoList[index].npcData.iEnchant, resultInfoList[index].npcData.iLevelExpandCount);
				string strName = NameStringTable.GetNameString(npcData.iNameCode);
				Texture texture_main = null;
				Texture texture_alpha = null;
				switch( uniqueData.iTableID )
				{
				case 164 :
				{
					Label_Special.text = strName +" 소환!";
					texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/esila", false);
					texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/esila_Alpha", false);
					break;
				}
				case 165 :
				{
					Label_Special.text = strName +" 소환!";
					texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/roa", false);
					texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/roa_Alpha", false);
					break;
				}
				case 186 :
				{
					Label_Special.text = strName +" 소환!";
					texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/rena", false);
					texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/rena_Alpha", false);
					break;
				}
				case 187 :
				{
					Label_Special.text = strName +" 소환!";
					texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/kay", false);
					texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/kay_Alpha", false);
					break;
				}
				case 188 :
				{
					Label_Special.text = strName +" 소환!";
					texture_main = ResourceManager.Load<Texture> ("LocalWidget/CutScene/sailus", false);
					texture_alpha = ResourceManager.Load<Texture> ("LocalWidget/CutScene/sailus_Alpha", false);
					break;
				}
				default:
				{
					Label_Special.text = string.Empty;
					break;
				}
				}

				if (strName != null && null != texture_main && null != texture_alpha) {
					SetSpecialNpcTexture (texture_main, texture_alpha);
					isSpecialNpc = true;
					Group_SpecialLabel.GetComponent<UIPlayTween>().Play (true);
					while (isSpecialNpc) {
						yield return null;
					}
				}
				ObjectManager.instance.CreateParticle(SpecialNpcEffect, cardInstance[index].transform.position, Quaternion.identity, Effect_Group_Effect, true, Effect_Group_Effect.gameObject.layer);
			}
			else
			{
				ObjectManager.instance.CreateParticle(FourOverGradeNpcEffect, cardInstance [index].transform.position, Quaternion.identity, Effect_Group_Effect, true, Effect_Group_Effect.gameObject.layer);
			}
			SetTweenRot(List_Transform_TweenRot[index], false);
		} 
		else 
		{
			ObjectManager.instance.CreateParticle(NormalNpcEffect, cardInstance [index].transform.position, Quaternion.identity, Effect_Group_Effect, true, Effect_Group_Effect.gameObject.layer);
			SetTweenRot(List_Transform_TweenRot[index], true);
		}

		List_Transform_CardTexture[index].gameObject.SetActive(false);

		yield return new WaitForSeconds(1.0f);

		// Completion compares revealed slots with the number of card backs, not results; for
		// example, with 10 backs the 10th revealed click finishes the reveal.
		if(Dic_CardObjName.Count >= List_Transform_CardTexture.Count )
		{
			RecvGlobalValue.g_bIsSceneOut = false;
			isPlayAnimation = true;
			// Nothing is left for reveal-all to do, so its button is hidden.
			Button_ViewOnes.gameObject.SetActive (false);
			yield return new WaitForSeconds(1.0f);
			contentGroup.gameObject.SetActive(true);
			SetRetryButton();
		}
	}

	/// <summary>
	/// Hides the banner and releases any reveal coroutine waiting on isSpecialNpc.
	/// </summary>
	public void OnClickSpecialNpc() //수호신 나오는 label 클릭
	{
		Group_SpecialLabel.gameObject.SetActive (false);
		isSpecialNpc = false;
	}

	/// <summary>
	/// Restarts the tween with new endpoints on the slot passed by callers. The normal spin goes
	/// from -540 to 0 degrees on Y in 0.4 s (1.5 turns); the long spin goes from -3240 to 0 in 1.5
	/// s (9 turns).
	/// </summary>
	void SetTweenRot(Transform Transform_CardTexture, bool normalNpc) //카드 팔랑거림 처음에 앞면이 돌아가 뒤집어져서 뒷면이 삼
	{
		TweenRotation tweenRotation = Transform_CardTexture.GetComponent<TweenRotation> ();
		tweenRotation.ResetToBeginning ();

		if (normalNpc) 
		{
			tweenRotation.from = new Vector3 (0, -540.0f, 0.0f);
			tweenRotation.to = new Vector3 (0.0f, 0.0f, 0);
			tweenRotation.duration = 0.4f;
		} 
		else 
		{
			tweenRotation.from = new Vector3 (0, -3240.0f, 0.0f);
			tweenRotation.to = new Vector3 (0.0f, 0.0f, 0);
			tweenRotation.duration = 1.5f;
		}
		tweenRotation.PlayForward ();
	}

	/// <summary>
	/// Restarts the fade with a 2.5 s delay and a 2.5 s duration; its from and to values stay as
	/// set on the component.
	/// </summary>
	void SetTweenAlpha(Transform Transform_CardTexture) //카드 사라짐
	{
		TweenAlpha tweenAlpha = Transform_CardTexture.GetComponent<TweenAlpha> ();
		tweenAlpha.ResetToBeginning ();

		tweenAlpha.delay = 2.5f;
		tweenAlpha.duration = 2.5f;
		tweenAlpha.PlayForward ();
	}

	/// <summary>
	/// Moves straight down 150 units over 2 s; for example, (0,100,0) goes to (0,-50,0).
	/// </summary>
	void SetTweenPosition(Transform Transform_CardTexture, Vector3 vecLocalPosition)
	{
		TweenPosition tweenPosition = Transform_CardTexture.GetComponent<TweenPosition> ();
		tweenPosition.ResetToBeginning ();

		tweenPosition.duration = 2.0f;
		tweenPosition.from = vecLocalPosition;
		tweenPosition.to.x = vecLocalPosition.x;
		tweenPosition.to.y = vecLocalPosition.y - 150.0f;
		tweenPosition.to.z = vecLocalPosition.z;

		tweenPosition.PlayForward ();
	}

	/// <summary>
	/// Fills static labels from the string tables. Label_Special gets a default message here that
	/// the reveal coroutines overwrite for each special NPC.
	/// </summary>
	void SetLabelString()
	{
		UILabel closeButtonLbl = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Content/Button_Close/Label");
		GameUtil.SetLabelText(closeButtonLbl, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));

		UILabel Label_ViewOnes = GameUtil.FindChildRecursiveType<UILabel>(Button_ViewOnes,"Label");
		GameUtil.SetLabelText(Label_ViewOnes, StringManager.GetUIString(eUIString.UISTRING_CACHA_ALL_OPEN));

		Label_Special = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel,"Label_Special");
		GameUtil.SetLabelText(Label_Special, StringManager.GetGameMessage(eGameMessage.MESSAGE_PATRON_SAINT_GET));

		UILabel Label_CampGuardian = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Caption_Guardian");
		GameUtil.SetLabelText(Label_CampGuardian, StringManager.GetUIString(eUIString.UISTRING_CAMP_GUARDIAN));

		UILabel Label_CampGuardianEffect_In = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Caption_GuardianEffect_In");
		GameUtil.SetLabelText(Label_CampGuardianEffect_In, StringManager.GetUIString(eUIString.UISTRING_CAMP_GUARDIAN));

		UILabel Label_CampGuardianEffect_Out = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Caption_GuardianEffect_Out");
		GameUtil.SetLabelText(Label_CampGuardianEffect_Out, StringManager.GetUIString(eUIString.UISTRING_CAMP_GUARDIAN));
		
		UILabel Label_Touch = GameUtil.FindChildRecursiveType<UILabel>(Group_SpecialLabel, "Caption_TouchScreen");
		GameUtil.SetLabelText(Label_Touch, StringManager.GetUIString(eUIString.UISTRING_PARTY_COMPOSE_SELECT_BUTTONSTRING0));


	}
}
