/*
 * A list row that shows one place where an item can be acquired, and a Goto button that takes the
 * player there. SetAcquireItem takes an index and sorts it into one of two kinds. If it equals a
 * CutScene link constant, the row gets a fixed icon and a localized name. Otherwise the index is
 * looked up in the stage table, and the row builds a colored difficulty and stage name from that
 * entry. A stage index without a table entry, or an index of 0 or less, destroys the row.
 * OnButtonGoto shows a yes/no box, and the chosen callback changes scene or redirects panels.
 */
using UnityEngine;
using System.Collections;

public class AcquirListItem : MonoBehaviour {
	/// <summary>
	/// Index given to SetAcquireItem. It serves as the special link code, as the stage table key,
	/// and as the dungeon id polled for special dungeon schedules.
	/// </summary>
	int		m_iGotoIndex = 0;
	
	UILabel	m_labelName = null;
	UISprite m_spriteIcon = null;
	Transform m_transButtonGoto =  null;
	StageData m_kStageData = null;
	
	/// <summary>
	/// Holds the goto index when it matched a special link constant, otherwise 0. OnButtonGoto
	/// branches on this field rather than on m_iGotoIndex, so stage rows fall through to the
	/// dungeon path.
	/// </summary>
	int m_eAcquireSpecial = 0;
	/// <summary>
	/// Caches the label, icon and button found by name. SetAcquireItem uses these cached fields, so
	/// it has to run after Awake.
	/// </summary>
	void Awake()
	{
		m_labelName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_AcquirArea");
		m_spriteIcon = GameUtil.FindChildRecursiveType<UISprite>(transform, "Sprite_Icon");
		m_transButtonGoto = GameUtil.FindChildRecursiveType<Transform>(transform, "Button_Goto");
		
		SetLabelString();
	}
	
	public void SetAcquireItem(int iGotoIndex)
	{
		// An index of 0 or less matches nothing, so the row destroys itself in the outer else.
		if( 0 < iGotoIndex )
		{
			m_iGotoIndex = iGotoIndex;
	
			string strIcon = string.Empty;
			string strName = string.Empty;
			{
				m_eAcquireSpecial = m_iGotoIndex;
				if( CutScene.GLOBAL_CUTSCENE_LINKE_Gacha == m_iGotoIndex )
				{
					strIcon = "icon_shop_003";
					strName = StringManager.GetUIString(eUIString.UISTRING_ACQUIRE_AREA_GACHA);
					GameUtil.NGUI_Button_Enable(m_transButtonGoto, true);
				}
				else if( CutScene.GLOBAL_CUTSCENE_LINKE_SpecialShop == m_iGotoIndex )
				{
					strIcon = "icon_shop_002";
					strName = StringManager.GetUIString(eUIString.UISTRING_ACQUIRE_AREA_SPECIALSHOP);
					GameUtil.NGUI_Button_Enable(m_transButtonGoto, true);
				}
				else if( CutScene.GLOBAL_CUTSCENE_LINKE_Rebirth == m_iGotoIndex )
				{
					strIcon = "icon_party_001";
					strName = StringManager.GetUIString(eUIString.UISTRING_ACQUIRE_AREA_REBIRTH);
					GameUtil.NGUI_Button_Enable(m_transButtonGoto, true);
				}
				else if( CutScene.GLOBAL_CUTSCENE_LINKE_Tutorial == m_iGotoIndex )
				{
					strIcon = "icon_mission_001";
					strName = StringManager.GetUIString(eUIString.UISTRING_ACQUIRE_AREA_TUTORIAL);
					// Tutorial and Event rows are shown with the button disabled. OnButtonGoto has
					// no branch of its own for them.
					GameUtil.NGUI_Button_Enable(m_transButtonGoto, false);
				}
				else if( CutScene.GLOBAL_CUTSCENE_LINKE_Event == m_iGotoIndex )
				{
					strIcon = "icon_event_001";
					strName = StringManager.GetUIString(eUIString.UISTRING_ACQUIRE_AREA_EVENT);
					GameUtil.NGUI_Button_Enable(m_transButtonGoto, false);
				}
				else if( CutScene.GLOBAL_CUTSCENE_LINKE_Crystal_Normal == m_iGotoIndex )
				{
					strIcon = "soulclystal_big";
					strName = StringManager.GetUIString(eUIString.UISTRING_ACQUIRE_AREA_CRYSTAL);
					GameUtil.NGUI_Button_Enable(m_transButtonGoto, true);
				}
				else if( CutScene.GLOBAL_CUTSCENE_LINKE_Crystal_VeryHard == m_iGotoIndex )
				{
					strIcon = "soulclystal_big";
					strName = StringManager.GetUIString(eUIString.UISTRING_ACQUIRE_AREA_CRYSTAL);
					GameUtil.NGUI_Button_Enable(m_transButtonGoto, true);
				}
				else
				{
					// Clears the special code so that OnButtonGoto treats this row as a stage.
					m_eAcquireSpecial = 0;
					if( GameFramework.Instance._StageTable.GetData((uint)m_iGotoIndex, out m_kStageData) )
					{
						if( DungeonType.Normal == m_kStageData.dungeonType )
						{
							strIcon = "icon_map_00";
							// Category is zero-based. For example, Category 2 gives "icon_map_00"
							// + "3" = "icon_map_003".
							strIcon += (m_kStageData.Category+1).ToString();
							// The stage is reachable once the last stage reached on that
							// difficulty is at or past it. For example, last stage 12 against
							// StageNo 13 disables the button, and 13 enables it.
							bool bOpen = (GameFramework.Instance.GetLastStage(m_kStageData.iStageDifficulty) >= m_kStageData.StageNo);
							GameUtil.NGUI_Button_Enable(m_transButtonGoto, bOpen);
						}
						else
						{
							strIcon = "icon_Jewelry_001";
							// The button state for non-normal dungeons is set later by the polling
							// coroutine, not here.
							StartCoroutine(SetTimerSpecialDungeonState());
						}
						
						// The name is built as color prefix, then difficulty word plus a literal
						// backslash-n, then the stage's SpriteString, then NGUI's "[-]" to close
						// the color. A difficulty outside 0 to 2 gets no word.
						strName = GameUtil.GetStageDifficultyColor((DungeonDifficulty)m_kStageData.iStageDifficulty);
						if( 0 == m_kStageData.iStageDifficulty )
						{
							strName += StringManager.GetUIString(eUIString.UISTRING_DUNGEON_DIFFICULTY_NORMAL)  + "\\n";
						}
						else if( 1 == m_kStageData.iStageDifficulty )
						{
							strName += StringManager.GetUIString(eUIString.UISTRING_DUNGEON_DIFFICULTY_HARD) + "\\n";
						}
						else if( 2 == m_kStageData.iStageDifficulty )
						{
							strName += StringManager.GetUIString(eUIString.UISTRING_DUNGEON_DIFFICULTY_VERYHARD) + "\\n";
						}
						strName += m_kStageData.SpriteString + "[-]";
						GameUtil.GetLineFeed(strName);
					}
					else
					{
						// A missing stage entry removes the row and returns before the label or
						// icon is touched.
						Destroy(gameObject);
						return;
					}
				}
			}
			
			GameUtil.SetLabelText(m_labelName, strName);
			GameUtil.SetUISprite(m_spriteIcon, strIcon);
		
			m_spriteIcon.spriteName = strIcon;
			// Keeps the sprite's aspect at a fixed height. For example, aspect 1.5 × height 40
			// gives width 60. Convert.ToInt32 rounds half to even, so 62.5 becomes 62.
			m_spriteIcon.width = System.Convert.ToInt32(GameUtil.GetSpriteAspectValue(m_spriteIcon) * m_spriteIcon.height);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Polls the schedule once a second and flips the button at the first change only. If the
	/// dungeon starts closed, the coroutine enables the button when it opens. If it starts open, it
	/// disables the button when it closes. After that one change the coroutine ends.
	/// </summary>
	IEnumerator SetTimerSpecialDungeonState()
	{
		bool bDungeonOpenState = RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(m_iGotoIndex);
		if( false == bDungeonOpenState )
		{
			while( false == bDungeonOpenState )
			{
				yield return new WaitForSeconds(1f);
				bDungeonOpenState = RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(m_iGotoIndex);
			}
			GameUtil.NGUI_Button_Enable(m_transButtonGoto, true);
		}
		else
		{
			while( true == bDungeonOpenState )
			{
				yield return new WaitForSeconds(1f);
				bDungeonOpenState = RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(m_iGotoIndex);
			}
			GameUtil.NGUI_Button_Enable(m_transButtonGoto, false);
		}
	}

	void OnButtonGoto()
	{
		// Ignores clicks while a scene change is under way.
		if( RecvGlobalValue.g_bIsSceneOut )
			return;
			
		if( CutScene.GLOBAL_CUTSCENE_LINKE_Gacha == m_eAcquireSpecial )
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_ACQUIRE_GOTO_SHOP, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun( GotoGachaShopFunc ) );
		}
		else if( CutScene.GLOBAL_CUTSCENE_LINKE_SpecialShop == m_eAcquireSpecial )
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_ACQUIRE_GOTO_SPECIALSHOP, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun( GotoSpecialShopFunc ) );
		}
		else if( CutScene.GLOBAL_CUTSCENE_LINKE_Rebirth == m_eAcquireSpecial )
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_ACQLINK_WARNING1, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun( GotoGrowGuideFunc ) );
		}
		else if( CutScene.GLOBAL_CUTSCENE_LINKE_Crystal_Normal == m_eAcquireSpecial )
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_ACQLINK_WARNING2, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun( GotoStageNormalMissionRewardHelpFunc ) );
		}
		else if( CutScene.GLOBAL_CUTSCENE_LINKE_Crystal_VeryHard == m_eAcquireSpecial )
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_ACQLINK_WARNING2, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun( GotoStageVeryHardMissionRewardHelpFunc ) );
		}
		else
		{
			// The open state is checked again at click time, because it can change after the row
			// was built. A closed stage shows a message, disables the button and stops before the
			// confirm box.
			if( null != m_kStageData )
			{
				if( DungeonType.Normal == m_kStageData.dungeonType )
				{
					bool bOpen = (GameFramework.Instance.GetLastStage(m_kStageData.iStageDifficulty) >= m_kStageData.StageNo);
					if( false == bOpen )
					{
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_DUNGEON_NOT_JOIN_STAGE);
						GameUtil.NGUI_Button_Enable(m_transButtonGoto, false);
						return;
					}
				}
				else
				{
					bool bDungeonOpenState = RecvGlobalValue.g_RecvSpcealDungeon.GetDungeonScheduleState(m_iGotoIndex);
					if( false == bDungeonOpenState )
					{
						DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_MESSAGE17);
						GameUtil.NGUI_Button_Enable(m_transButtonGoto, false);
						return;
					}
				}
			}
			
			string strGameMessageFormat = StringManager.GetGameMessage(eGameMessage.MESSAGE_ACQUIRE_GOTO_DUNGEON);
			// The row's current label text, including its color markup, is the format argument for
			// the confirm message.
			string strGameMessage = string.Format(strGameMessageFormat, m_labelName.text);
			DynamicUIManager.ShowMessageBox(strGameMessage, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(GotoDungeonFunc));
		}
	}
	
	void GotoDungeonFunc()
	{
		// Entering the dungeon is handed to the live CollectionPanel. Without one, only an error
		// box appears.
		if( null != CollectionPanel.instance )
		{
			CollectionPanel.instance.AcquireGotoDungeonFunc(m_iGotoIndex);
		}
		else 
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
		}
	}
	
	void GotoGachaShopFunc()
	{
		if( RecvGlobalValue.g_bIsSceneOut )
			return;
		
		// The flag is set before GotoScene, so a second confirm in the meantime returns at the
		// guard above.
		RecvGlobalValue.g_bIsSceneOut = true;
		SceneShop.reservedCategory = ShopCategoryType.Lottery;
		GameFramework.Instance.GotoScene("SceneShop");
	}
	
	void GotoSpecialShopFunc()
	{
		if( RecvGlobalValue.g_bIsSceneOut )
			return;
			
		RecvGlobalValue.g_bIsSceneOut = true;
		
		SceneShop.reservedCategory = ShopCategoryType.Special;
		GameFramework.Instance.GotoScene("SceneShop");
	}
	
	void GotoGrowGuideFunc()
	{
		if( RecvGlobalValue.g_bIsSceneOut )
			return;
			
		// This leaves g_bIsSceneOut false. This path only redirects panels in the current scene
		// and never calls GotoScene.
		RecvGlobalValue.g_bIsSceneOut = false;
		
		if( null != SceneMain.instance )
		{
			SceneMain.instance.SendMessage("GotoGrowTip");
		}
		
		if( null != GrowGuidePanel.Instance )
		{
			GrowGuidePanel.Instance.ChangeGuide(GrowGuidePanel.ButtonType.RevivalBtn);
		}
	}
	
	void GotoStageNormalMissionRewardHelpFunc()
	{
		// After requesting the dungeon scene, these statics ask DungeonMapPanel to open the
		// crystal help for the Normal category.
		SceneMain.instance.GotoDungeonScene();
		DungeonMapPanel.reservedCrystalHelp = true;
		DungeonMapPanel.reservedCrystalHelpCategory = StageCategoryType.Normal;
	}
	
	void GotoStageVeryHardMissionRewardHelpFunc()
	{
		SceneMain.instance.GotoDungeonScene();
		DungeonMapPanel.reservedCrystalHelp = true;
		DungeonMapPanel.reservedCrystalHelpCategory = StageCategoryType.Veryhard;
	}
	
	void SetLabelString()
	{
		// Sets the Goto button's own caption, which is separate from the row name set in
		// SetAcquireItem.
		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Goto/Label");
		GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_IMMEDIATELY_GOTO));
	}
}
