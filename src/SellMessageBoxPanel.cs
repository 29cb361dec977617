/*
 * Confirms a sale. Awake registers the panel, caches its widgets and base background size, sets
 * the fixed texts and hides it. ShowPanel rebuilds the card grid from the given keys and sizes the
 * background by key count. For each card it adds the price and logs the key, then shows the total.
 * OK and Cancel each play a sound, run their matching callback from the last ShowPanel call if one
 * is set, then close the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class SellMessageBoxPanel : MonoBehaviour {

	/// <summary>
	/// Uniform scales for NPC cards and for item cards in the grid.
	/// </summary>
	private static float NPC_CARD_SIZE = 0.6f;
	private static float ITEM_CARD_SIZE = 1.2f;

	UILabel priceLabel;
	UILabel Label_Sell;

	UISprite m_spriteItemListBackground;
	UIGrid m_gridItemList;
	int m_iBaseBackgroundWidth;
	int m_iBaseBackgroundHeight;

	OkButtonCallbackFun onClickOK;
	OkButtonCallbackFun onClickCancel;

	void Awake ()
	{
		GameFramework.Instance.Panel_add(this.gameObject);

		Transform content = transform.Find ("Group_Content");

		priceLabel = content.Find ("Label_Price").GetComponent<UILabel> ();
		Label_Sell = content.Find ("Label_Sell").GetComponent<UILabel> ();

		m_spriteItemListBackground = GameUtil.FindChildRecursiveType<UISprite> (content, "Sprite_Background");
		m_iBaseBackgroundWidth = m_spriteItemListBackground.width;
		m_iBaseBackgroundHeight = m_spriteItemListBackground.height;
		m_gridItemList =GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_ItemList");

		// 문자열 설정
		SetLabelString();		

		this.gameObject.SetActive (false);
	}	


	public void ShowPanel(List<ItemKey> itemKeyList, GameObject ItemObject, OkButtonCallbackFun onClickOK, OkButtonCallbackFun onClickCancel)
	{	// Begin Method

		// A null or empty list or a missing card prefab returns before the panel is activated,
		// leaving earlier callbacks in place.
		if( itemKeyList == null ) {
			return;
		}
		
		if( itemKeyList.Count <= 0 ) {
			return;
		}
		
		if( ItemObject == null ) {
			return;
		}
		
		this.gameObject.SetActive(true);
		
		// The background grows wider past 4 cards and taller past 5; the sizes start from the
		// original size on every call.
		m_spriteItemListBackground.width  = m_iBaseBackgroundWidth;
		m_spriteItemListBackground.height = m_iBaseBackgroundHeight;
		// The count includes null entries, which are skipped below. Five keys add 150 to the width
		// only; six or more also add 130 to the height.
		if( itemKeyList.Count > 4 ) {
			
			m_spriteItemListBackground.width  += 150;
		}
		
		if( itemKeyList.Count > 5 ) {
			
			m_spriteItemListBackground.height += 130;
		}

		this.onClickOK = onClickOK;
		this.onClickCancel = onClickCancel;

		// 이전에 있던거 삭제
		int sellPrice = 0;

		while( m_gridItemList.transform.childCount > 0 ) GameObject.DestroyImmediate(m_gridItemList.transform.GetChild(0).gameObject);

		// 테이블에 담겨있는 정보로 리스트 생성						
		for(int i=0; i<itemKeyList.Count; i++){	

			if( itemKeyList[i] == null ) {		
				
				continue;
			}

			// Item Card
			GameObject itemCardObj = (GameObject)GameObject.Instantiate(ItemObject);
			GlobalUtils.SetLayer(itemCardObj, m_gridItemList.gameObject.layer);
			itemCardObj.transform.parent = m_gridItemList.transform;
			
			TableType tableType = GameFramework.Instance.GetTableType(itemKeyList[i].TableID);
			
			// NPC keys are cast to CharKey, so a key from an NPC table must be a CharKey instance
			// or the cast throws. The price comes from iSellGold only when the table lookup
			// succeeds; otherwise it adds nothing.
			if( tableType == TableType._NPC ) {

				itemCardObj.transform.localScale = new Vector3(NPC_CARD_SIZE, NPC_CARD_SIZE, NPC_CARD_SIZE);
				
				NPCCard tempCard = itemCardObj.GetComponent<NPCCard>();
				if( tempCard == null ) {
					
					tempCard = itemCardObj.AddComponent<NPCCard>();
				}
				
				tempCard.charKey = (CharKey)itemKeyList[i];
				tempCard.UpdateUI();				
				tempCard.EnableTooltip(true);

				NPCData npcData;
				if( GameFramework.Instance._NPCTable.GetDataFromTableID(itemKeyList[i].TableID, out npcData) == true ) {
					
					sellPrice += npcData.iSellGold;
				}

			} else {

				itemCardObj.transform.localScale = new Vector3(ITEM_CARD_SIZE, ITEM_CARD_SIZE, ITEM_CARD_SIZE);

				// Non-NPC cards need the prefab to carry an ItemInventory component; its m_iPrice
				// is read after UpdateItem fills it.
				ItemInventory itemInven = itemCardObj.GetComponent<ItemInventory>();

				itemInven.UpdateItem(itemKeyList[i]);
				sellPrice += itemInven.m_iPrice;
			}

			ServiceManager.kInst.MarbleLog_ItemSet(itemKeyList[i]);
		}
		
		// N0 prints the total with group separators and no decimals, for example 12345 as 12,345
		// in an English culture.
		priceLabel.text = sellPrice.ToString("N0");
	} // End Method

	// 팝업 닫기
	void ClosePanel()
	{
		GameFramework.Instance.Panel_close(string.Empty);
	}

	/// <summary>
	/// 확인 버튼 눌렀을 때 호출되는 함수
	/// </summary>
	public void OnClickOK()
	{
		SoundManager.kInst.PlayUISound (eUISound.UISOUND_CLICK1);

		// The callback runs before the panel is closed.
		if (onClickOK != null) 
		{
			onClickOK();	
		}

		ClosePanel ();
	}

	/// <summary>
	/// 취소 버튼 눌렀을 때 호출되는 함수
	/// </summary>
	public void OnClickCancel()
	{	
		SoundManager.kInst.PlayUISound (eUISound.UISOUND_CANCEL1);

		if (onClickCancel != null) 
		{
			onClickCancel();	
		}

		ClosePanel ();
	}


	void SetLabelString()
	{
		// 출려할 문장 입력
		
		Label_Sell.text = StringManager.GetGameMessage(eGameMessage.MESSAGE_SELL_CHECK);		

		UILabel okLabel =  GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_OK/Label");				
		GameUtil.SetLabelText(okLabel, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
		
		UILabel cancelLabel =  GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Cancel/Label");			
		GameUtil.SetLabelText(cancelLabel, StringManager.GetUIString(eUIString.UISTRING_BUTTON5));
	}
	
}
