/*
 * Shows one theme (area) of the dungeon map as a grid of stage icons. Awake caches the widgets and
 * builds a row-and-column table of slot transforms. SetStageIcon fills those slots for a theme at
 * the current difficulty, records the placed icons in order for SetLine, and starts a countdown
 * coroutine when special stages set an end time. The next and previous buttons step through Normal
 * themes, wrap the difficulty at either end and call SetStageIcon again. The star gathering block
 * shows progress toward a reward; its request and reply share currStageRewardData and the global
 * reward index, and the reply redraws the block.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIPanel_Area : MonoBehaviour {
	
	// Inspector에 할당
	public Transform	m_transStarGatheringListPrefab;
	/// <summary>
	/// SetStageIcon instantiates this only into a slot that has no child yet, so each slot keeps
	/// one reused icon from call to call.
	/// </summary>
	public GameObject	StageIconPrefab;
	/// <summary>
	/// SetLine creates one instance for each pair of neighbouring icons in dungeonIcon and destroys
	/// all of them on the next call.
	/// </summary>
	public GameObject	StageLinePrefab;
	/// <summary>
	/// Template cloned over the icon whose TableID equals GetLastStageIndexInTheme for the shown
	/// theme.
	/// </summary>
	public Transform	LastStageEffect;
	/// <summary>
	/// Particle placed on each boss stage icon through ObjectManager; when this is null, no boss
	/// particle is made.
	/// </summary>
	public Transform	BossStageEffect;	
	
	/// <summary>
	/// Theme index now on screen; SetStageIcon sets it, and SetLine, OnButtonStartLastStage and the
	/// area buttons read it.
	/// </summary>
	int SelectTheme;
	
	/// <summary>
	/// 각 스테이지 배치될 position
	/// </summary>
	List<StageIconPosition> stagePosition;
	
	/// <summary>
	/// Shown only when the theme's entry in themeIconList is of type Normal.
	/// </summary>
	GameObject GroupNextButton;
	/// <summary>
	/// Parent of the line instances; SetLine empties it before drawing.
	/// </summary>
	Transform GroupLine;
	/// <summary>
	/// Both effect parents are emptied at the start of every SetStageIcon call, so effects from the
	/// previous theme do not remain.
	/// </summary>
	Transform LastStageEffectParent;
	/// <summary>
	/// Most recent last-stage effect clone; LastStageEffectSwitch turns it on and off.
	/// </summary>
	GameObject LastStageEffectObject;
	Transform	BossStageEffectParent;
	
	UISprite	sprite_ThemeTitle;
	UILabel		label_ThemeTitle;
	
	/// <summary>
	/// SetStageIcon chooses ThemeBoss for a boss stage when stage number + 1 is missing from the
	/// table or lies in another category, and Boss otherwise.
	/// </summary>
	private enum StageIconSpriteIndex {
		Normal				= 0,
		Boss				= 1,
		ThemeBoss			= 2,
	}
	
	/// <summary>
	/// Holds children Row_0, Row_1, … and each row holds Column_0, Column_1, …; Awake reads them
	/// into stagePosition.
	/// </summary>
	Transform Group_Position;

	/// <summary>
	/// Fallback slot for the n-th placed Normal stage when the table gives no position, indexed by
	/// stageCount; for example the fourth stage (stageCount 3) goes to row 1, column 0, following a
	/// snake path through three rows.
	/// </summary>
	int[] temp_row = {0,0,1,1,2,2,2,1,0,0,0,1,1,2,2};
	int[] temp_column = {0,1,1,0,0,1,2,2,2,3,4,4,3,3,4};

	/// <summary>
	/// Hidden in Awake; SetStarGathering shows it only when the collected stars reach the needed
	/// count.
	/// </summary>
	public Transform	starEffect;

	/// <summary>
	/// Star gathering block; shown for Normal stages and hidden when a special stage is placed.
	/// </summary>
	private Transform m_transStageStarGethering;
	/// <summary>
	/// Reward row picked by SetStarGathering, or null when the stored index matches no row; the
	/// send and receive methods read its table ID.
	/// </summary>
	private StageRewardData currStageRewardData;
	/// <summary>
	/// Display name of that reward, built in SetStarGathering and reused in the success message.
	/// </summary>
	private string m_strCurrRewardName = string.Empty;
	
	private Transform m_transGroupSpecialCoin;
	private UILabel m_labelSpecialCoinCount;

	private Transform m_transGroupGuildDungeon;
	private UILabel m_labelGuildDungeonEnterCount;

	private GameObject m_objectCoinResetTimer;
	private UILabel m_labelSpecialDungeonTimer;
	/// <summary>
	/// Handle of the running countdown; SetStageIcon stops it first, so only one countdown runs at
	/// a time.
	/// </summary>
	private Coroutine m_coSpecialDungeonTimer;

	/// <summary>
	/// Icons in the order they were placed; SetLine draws a line from each icon to the next one.
	/// </summary>
	private List< Transform > dungeonIcon = new List< Transform > ();

	// 금화 상단 단계별 도움말
	public GameObject go_HelpCoinMsg;
	public UILabel lbl_HelpCoinMsg;
	public UISprite spr_HelpCoinbg;

	/// <summary>
	/// Fallback slots for special stages, indexed by stageCount: row 1 left to right, then row 0
	/// right to left, then row 2 left to right; for example stageCount 5 gives row 0, column 4.
	/// </summary>
	int[] special_temp_row =	{ 1,1,1,1,1,0,0,0,0,0,2,2,2,2,2 };
	int[] special_temp_column = { 0,1,2,3,4,4,3,2,1,0,0,1,2,3,4 };
	
	UILabel		m_labelDifficulty;
	
	/// <summary>
	/// Set for each placed stage, so the type of the last placed stage decides how SetLine draws
	/// the clear overlay.
	/// </summary>
	bool isSpecialTheme = false;

	#region TUTORIAL

	bool			isTutorial = false;
	/// <summary>
	/// Created by SetStageIcon under the "AnchorBottomRight" object when the channeling tutorial
	/// condition holds.
	/// </summary>
	public GameResultGuide	tutorial_guide;
	List<TutorialProgress>	tutorialList;
	/// <summary>
	/// SetTutorial makes one tutorial step for each entry, in list order.
	/// </summary>
	public List<GameObject> tutorialPointButton;

	#endregion


	void Awake() {
		
		stagePosition = new List< StageIconPosition >();
		
		GroupNextButton = gameObject.transform.FindChild("Group_NextButton").gameObject;
		GroupLine		= gameObject.transform.FindChild("Group_Line");
		LastStageEffectParent = gameObject.transform.FindChild("LastStageEffectParent");
		BossStageEffectParent = gameObject.transform.FindChild("BossStageEffectParent");
		
		sprite_ThemeTitle = gameObject.transform.FindChild("Sprite_ThemeTitle").GetComponent<UISprite>();
		label_ThemeTitle = gameObject.transform.FindChild("Label_ThemeTitle").GetComponent<UILabel>();
		label_ThemeTitle.text = string.Empty;
		
		Group_Position = gameObject.transform.FindChild("Group_Position");

		// Each index i must have a child named Row_i; FindChild returns null otherwise, and
		// row.childCount then throws.
		for (int i = 0; i < Group_Position.childCount; ++i)
		{
			Transform row = Group_Position.FindChild("Row_" + i);
			
			StageIconPosition temp = new StageIconPosition();
			temp.row = row;
			
			// A row with no columns still gets an entry, so list indexes keep matching the Row_
			// numbers used by the stage table.
			if(row.childCount > 0)
			{
				for (int j = 0; j < row.childCount; ++j)
				{
					Transform column = row.FindChild("Column_" + j);
					
					temp.AddColumn(column);
				}
			}
			
			stagePosition.Add(temp);
		}
		
		// Searched recursively because the group is nested below the panel root.
		m_transStageStarGethering = GameUtil.FindChildRecursiveType< Transform >( transform, "GroupStarGethering" );
		
		m_labelDifficulty = transform.Find( "Label_Difficulty" ).GetComponent< UILabel >();
		
		m_transGroupSpecialCoin = transform.Find( "Group_SpecialCoin" );
		m_labelSpecialCoinCount = m_transGroupSpecialCoin.Find( "Coin/lbl_coin" ).GetComponent< UILabel >();
		m_objectCoinResetTimer = m_transGroupSpecialCoin.Find("Group_CoinResetTImer").gameObject;
		m_labelSpecialDungeonTimer = m_objectCoinResetTimer.transform.Find("Label_SpecialCoinInfo").GetComponent<UILabel>();
		
		m_transGroupGuildDungeon = transform.Find( "Group_GuildDungeon" );
		m_labelGuildDungeonEnterCount = m_transGroupGuildDungeon.Find( "Label_EnterCount" ).GetComponent< UILabel >();
		starEffect.gameObject.SetActive(false);
		// Labels are localised once here; SetStageIcon sets only the texts that change per theme.
		SetLabelString();
	}

	/// <summary>
	/// Rebuilds the panel for ThemeIndex: it hides every slot, places each matching stage into its
	/// slot, decorates icons for stars, bosses, locks and special rewards, then draws lines, starts
	/// the countdown and sets up tutorial targets.
	/// </summary>
	void SetStageIcon(int ThemeIndex)
	{
		/// 스페셜 던젼 타이머 제거
		if(PanelTitle.instance.CurrPanelType != PanelType.DungeonArea)
		{
			// Shows the title bar only when another panel type holds it, and gives it the special
			// theme list popup callback.
			PanelTitle.ShowPanelTitle(PanelType.DungeonArea, false, DungeonMapPanel.instance.returnSpecialDungeonThemaListPopup);
		}

		// Stops the earlier countdown before a new end time is worked out, so two coroutines never
		// write the same label.
		if( m_coSpecialDungeonTimer != null )
		{
			StopCoroutine( m_coSpecialDungeonTimer );
			m_coSpecialDungeonTimer = null;
		}
		RecvGlobalValue.g_RecvSpcealDungeon.SetSpecialStage();

		SelectTheme = ThemeIndex;

		if(go_HelpCoinMsg != null)
		{
			go_HelpCoinMsg.SetActive(false);
		}
		
		// Picks the background by the theme's dungeon type; for Normal the index is clamped to the
		// last entry, so theme 7 with five backgrounds uses index 4.
		if( DungeonMapPanel.instance.m_dicThemeDungeonType.ContainsKey(ThemeIndex) == true )
		{
			if( DungeonMapPanel.instance.m_dicThemeDungeonType[ThemeIndex] == DungeonType.Normal )
			{
				DungeonMapPanel.instance.SetThemeBackground( DungeonMapPanel.instance.list_DungeonTheme[Mathf.Min(ThemeIndex, DungeonMapPanel.instance.list_DungeonTheme.Count - 1)] );
			}
			else if( GameUtil.IsSpcialDungeonType( DungeonMapPanel.instance.m_dicThemeDungeonType[ThemeIndex] ) == true )
			{
				DungeonMapPanel.instance.SetThemeBackground( DungeonMapPanel.instance.m_textureSpecialDungeonTheme );
			}
			else if( DungeonMapPanel.instance.m_dicThemeDungeonType[ThemeIndex] == DungeonType.Evolution )
			{
				DungeonMapPanel.instance.SetThemeBackground( DungeonMapPanel.instance.m_textureEvolutionDungeonTheme );
			}
			else if( DungeonMapPanel.instance.m_dicThemeDungeonType[ThemeIndex] == DungeonType.Guild )
			{
				DungeonMapPanel.instance.SetThemeBackground( DungeonMapPanel.instance.m_textureGuildDungeonTheme );
			}
		}
		
		if( DungeonMapPanel.instance.themeIconList.ContainsKey(SelectTheme) == true )
		{
			if(DungeonMapPanel.instance.themeIconList[SelectTheme].dungeonType == DungeonType.Normal)
			{
				GroupNextButton.SetActive(true);
			}
			else
			{
				GroupNextButton.SetActive(false);
			}
		}
		else 
		{
			GroupNextButton.SetActive(false);
		}
		
		// Hides the icon in every slot and creates one in any empty slot, so slots this theme does
		// not fill stay hidden.
		for (int i = 0; i < stagePosition.Count; ++i)
		{
			for (int j = 0; j < stagePosition[i].column.Count; ++j)
			{
				Transform parent = stagePosition[i].GetParent(j);
				
				if(parent.childCount > 0)
				{
					parent.GetChild(0).gameObject.SetActive(false);
				}
				else
				{
					GameObject instanceObject = (GameObject)Instantiate(StageIconPrefab);
					GlobalUtils.SetLayer(instanceObject, parent.gameObject.layer);
					instanceObject.transform.parent = parent;
					instanceObject.transform.localPosition = Vector3.zero;
					instanceObject.transform.localRotation = Quaternion.identity;
					instanceObject.transform.localScale = Vector3.one;
					instanceObject.SetActive(false);
				}
			}
		}
		
		// DestroyImmediate is needed here because childCount drops at once; Destroy removes
		// objects only at the end of the frame, and these while loops would not end.
		dungeonIcon.Clear();

		while (LastStageEffectParent.childCount > 0) {
			DestroyImmediate (LastStageEffectParent.GetChild (0).gameObject);
		}

		while (BossStageEffectParent.childCount > 0) {
			DestroyImmediate (BossStageEffectParent.GetChild (0).gameObject);
		}
		
		// Counts stages placed so far and indexes the fallback position tables.
		int stageCount = 0;
		
		int lastStage = GetLastStageIndexInTheme( ThemeIndex );

		string stageDifficultyInfo = string.Empty;

		// The year 1970 marks "no end time yet"; the first special stage replaces it.
		System.DateTime specialThemaEndTime = new System.DateTime(1970, 1, 1, 0, 0, 0);

		bool ShowSpecialCoin = false;

		int cutOffValue = GameUtil.GetEvolutionDungeonGarnetCostCount();
		int lifeTicket = GameUtil.GetEvolutionDungeonLifeTicketCount();

		List< StageInfo > stageInfoList = GameFramework.Instance.GetStageInfoList();
		// Makes sure the star gathering block is set up once per call, on the first Normal stage.
		bool bGatheringInfo = false;
		// Stages are skipped when they have no table row, belong to another theme, are Normal at
		// another difficulty, are closed special stages above difficulty 0, or are closed
		// evolution stages.
		for(int i=0; i<stageInfoList.Count; i++)
		{
			StageInfo stage = stageInfoList[ i ];
			StageData data = null;
			bool isTableData = GameFramework.Instance._StageTable.GetData( (uint)stage.TableID, out data );
			if( false == isTableData )
				continue;
			
			if(stage.CategoryID != ThemeIndex)
				continue;
			
			if (stage.dungeonType == DungeonType.Normal && data.iStageDifficulty != (int)DungeonMapPanel.DifficultyValue )
				continue;
			
			if( GameUtil.IsSpcialDungeonType( stage.dungeonType ) == true && stage.bOpen == false && data.iStageDifficulty > 0 )
				continue;
			
			if( stage.dungeonType == DungeonType.Evolution && stage.bOpen == false )
				continue;
			
			// Both groups are hidden for each accepted stage; later branches in the same pass can
			// turn them back on.
			if( null != m_transGroupSpecialCoin )
				m_transGroupSpecialCoin.gameObject.SetActive( false );
			
			if( null != m_transGroupGuildDungeon )
				m_transGroupGuildDungeon.gameObject.SetActive( false );
			
			Transform parent;
			
			if ( stage.dungeonType == DungeonType.Normal )
			{	
				//테이블 설정값있을때
				if(isTableData)
				{
					// A table position is used only when both row and column are 0 or more;
					// otherwise the stage takes the next fallback slot.
					if(data.iPosRow > -1 && data.iPosColumn > -1)
					{
						parent = stagePosition[data.iPosRow].GetParent(data.iPosColumn);
					}
					else
					{
						parent = stagePosition[temp_row[stageCount]].GetParent(temp_column[stageCount]);
					}
				}
				//없을때
				else
				{
					parent = stagePosition[temp_row[stageCount]].GetParent(temp_column[stageCount]);
				}

				isSpecialTheme = false;

				if (!bGatheringInfo)
				{
					bGatheringInfo = true;
					m_transStageStarGethering.gameObject.SetActive(true);
					SetStarGathering();
				}
				
				// Built once from the first Normal stage; the name string is found by offset from
				// the Normal entry, so difficulty 2 uses the entry two places after it, and "[-]"
				// ends the colour that the prefix opens.
				if( stageDifficultyInfo.Length == 0 )
				{
					string captionFormat = StringManager.GetUIString( eUIString.UISTRING_DUNGEON_DIFFICULTY_CAPTION_IN_THEME );
					int nameStringIndex = (int)eUIString.UISTRING_DUNGEON_DIFFICULTY_NORMAL + (int)DungeonMapPanel.DifficultyValue;
					string currDifficultyName = GameUtil.GetStageDifficultyColor( DungeonMapPanel.DifficultyValue ) + StringManager.GetUIString( (eUIString)nameStringIndex ) + "[-]";
					stageDifficultyInfo = string.Format( captionFormat, currDifficultyName );
				}
			}
			else //스페셜 던전 배치
			{
				if(isTableData)
					{
					if(data.iPosRow > -1 && data.iPosColumn > -1)
					{
						parent = stagePosition[data.iPosRow].GetParent(data.iPosColumn);
					}
					else
					{
						parent = stagePosition[special_temp_row[stageCount]].GetParent(special_temp_column[stageCount]);
					}
				}
				//없을때
				else
				{
					parent = stagePosition[special_temp_row[stageCount]].GetParent(special_temp_column[stageCount]);
				}
				isSpecialTheme = true;

				m_transStageStarGethering.gameObject.SetActive(false);
				
				// The first special stage sets the end time; each later one replaces it only if it
				// ends later, so the theme ends at the latest stage end time.
				if( specialThemaEndTime.Year == 1970 )
				{
					// 테마종료시간이 세팅되지 않았다면 첫번재 스테이지의 만료시간으로 설정
					specialThemaEndTime = RecvGlobalValue.g_RecvSpcealDungeon.GetSpecialDungeonEndTime( (int)data.StageNo );
				}
				else
				{
					// 테마종료시간이 세팅되어 있어 각 스테이지에 만료시간과 비교후 늦은시간으로 적용
					System.DateTime currSpecialThemeTime = RecvGlobalValue.g_RecvSpcealDungeon.GetSpecialDungeonEndTime( (int)data.StageNo );
					if( specialThemaEndTime.CompareTo( currSpecialThemeTime ) < 0 )
						specialThemaEndTime = currSpecialThemeTime;
				}
			}
			
			// Incremented after the slot is chosen, so the first stage uses fallback entry 0.
			stageCount++;
			
			// The slot's first child is the icon that was created or hidden above.
			GameObject stageIcon = parent.GetChild(0).gameObject;
			
			if(stageIcon != null)
			{
				stageIcon.SetActive(true);
				// OnButtonStage turns this name back into the stage ID, so it must stay the
				// numeric TableID.
				stageIcon.name = stage.TableID.ToString();
			}
			
			if(stage.TableID == lastStage)
			{
				LastStageEffectObject = (GameObject)Instantiate(LastStageEffect.gameObject);
				GlobalUtils.SetLayer(LastStageEffectObject, LastStageEffectParent.gameObject.layer);
				Transform trans = LastStageEffectObject.transform;
				trans.parent = LastStageEffectParent;
				// World position is copied because the effect hangs under a different parent than
				// the icon.
				trans.position = stageIcon.transform.position;
				trans.localScale = Vector3.one;
			}
			
			dungeonIcon.Add (stageIcon.transform);
			
			RewardData reward = new RewardData();
			
			// The out parameter replaces the new RewardData with the table's row.
			GameFramework.Instance._RewardTable.GetData( (uint)stage.TableID, out reward );
			
			UIButton stageButton = stageIcon.GetComponent<UIButton>();
			GameObject labelBoss = stageIcon.transform.FindChild("Label_Boss").gameObject;
			UISprite spriteProperty = stageIcon.transform.FindChild("Sprite_Property").GetComponent<UISprite>();
			
			GameObject groupCharSprite = stageIcon.transform.FindChild("Group_CharSprite").gameObject;
			UISprite spriteNormalBoss = GameUtil.FindChildRecursiveType< UISprite >( groupCharSprite.transform, "Sprite_0" );
			spriteNormalBoss.gameObject.SetActive( false );
			
			UISprite spriteLock = stageIcon.transform.FindChild("Sprite_Lock").GetComponent<UISprite>();
			
			// Closed stages show the normal lock; the boss branch below swaps it for the boss
			// lock.
			spriteLock.gameObject.SetActive(!stage.bOpen);
			
			UISprite spriteBossLock = stageIcon.transform.FindChild("Sprite_BossLock").GetComponent<UISprite>();
			spriteBossLock.gameObject.SetActive( false );
			
			Transform groupStar			= GameUtil.FindChildRecursiveType<Transform>( spriteProperty.transform, "Group_Star" );
			Transform groupStarDefault	= GameUtil.FindChildRecursiveType<Transform>( spriteProperty.transform, "Group_Star_Default" );
			// Star sprites with an index below the earned count are shown; for example 2 stars
			// shows Sprite_0 and Sprite_1 and hides Sprite_2.
			if( data.dungeonType == DungeonType.Normal )
			{
				groupStar.gameObject.SetActive( true );
				groupStarDefault.gameObject.SetActive( true );
				
				int currStarCount = GameUtil.GetStageStarCount( stage.TableID );
				UISprite[] starImage = new UISprite[ 3 ];
				for( int starIndex = 0; starIndex < starImage.Length; ++starIndex )
				{
					starImage[ starIndex ] = GameUtil.FindChildRecursiveType< UISprite >( spriteProperty.transform, "Group_Star/Sprite_" + starIndex );
					if( currStarCount <= starIndex )
						starImage[ starIndex ].gameObject.SetActive( false );
					else
						starImage[ starIndex ].gameObject.SetActive( true );
				}
			}
			else
			{
				groupStar.gameObject.SetActive( false );
				groupStarDefault.gameObject.SetActive( false );
			}
			
			spriteProperty.spriteName = TypeUtil.GetPropertySquare( reward.stageProperty );
			
			labelBoss.SetActive(false);
			
			// The NPC list key is the scene string followed by a difficulty digit; only Normal
			// stages use the current difficulty, so a Normal stage at difficulty 1 with scene "A"
			// looks up "A1", and other types look up "A0".
			string strFindDifficulty = 0.ToString();
			if( data.dungeonType == DungeonType.Normal )
				strFindDifficulty = ((int)DungeonMapPanel.DifficultyValue).ToString();
			
			Dictionary<int, NPCPositionData> npcList = GameFramework.Instance._NPCPositionTable.getStageNpcList(data.SceneString + strFindDifficulty);
			
			//보스 값 체크
			int npcTableID = 0;
			
			//Npc 체크
			if(npcList != null)
			{
				// If several NPCs are marked boss, the last one in the enumeration sets the ID.
				foreach (var item in npcList)
				{
					if(item.Value.IsBoss)
					{
						npcTableID = item.Value.npcTableID;
					}
				}
			}
			
			NPCData npcData;
			// The boss dressing applies only when a boss ID was found and the NPC table has a row
			// for it.
			if( npcTableID > 0 && GameFramework.Instance._NPCTable.GetDataFromTableID(npcTableID, out npcData) )
			{
				StageIconSpriteIndex iconSprIndex = StageIconSpriteIndex.Boss;
				StageData nextStageData = null;
				// 보스 지역으로 변경
				if( GameFramework.Instance._StageTable.GetData( data.StageNo + 1, out nextStageData ) == true )
				{
					if( nextStageData.Category != data.Category )
						iconSprIndex = StageIconSpriteIndex.ThemeBoss;
				}
				else
				{
					iconSprIndex = StageIconSpriteIndex.ThemeBoss;
				}
				

				if( null != BossStageEffect )
				{
					// Placed under BossStageEffectParent, which the next SetStageIcon call
					// empties.
					ObjectManager.instance.CreateParticle( BossStageEffect, stageIcon.transform.position, Quaternion.identity, BossStageEffectParent, false, BossStageEffectParent.gameObject.layer );
				}

				labelBoss.SetActive(true);

				labelBoss.GetComponent<UILabel>().text = NameStringTable.GetNameString(npcData.iNameCode);

				spriteNormalBoss.spriteName = npcData.GetPrefabs(0);
				spriteNormalBoss.gameObject.SetActive(true);
				
				spriteLock.gameObject.SetActive(false);
				
				// The boss lock takes over from the normal lock for closed boss stages.
				spriteBossLock.gameObject.SetActive(!stage.bOpen);
			}
			
			if( isTableData == false )
				continue;
			
			// UIButtonMessage calls OnButtonStage on this object and passes the button's
			// GameObject, whose name holds the stage ID.
			stageButton.GetComponent<UIButtonMessage>().target = this.gameObject;
			stageButton.GetComponent<UIButtonMessage>().functionName = "OnButtonStage";
			
			Transform groupSpecialReward = stageIcon.transform.FindChild( "Group_SpecialReward" );
			if( null != groupSpecialReward )
			{
				if( stage.dungeonType == DungeonType.Normal )
				{
					groupSpecialReward.gameObject.SetActive( false );
				}
				else
				{
					groupSpecialReward.gameObject.SetActive( true );
					
					UILabel labelRewardInfo = groupSpecialReward.FindChild( "Label_Text" ).GetComponent< UILabel >();
					UISprite bg = groupSpecialReward.FindChild( "Sprite_Background" ).GetComponent<UISprite>();
					
					labelRewardInfo.text = RecvGlobalValue.g_RecvSpcealDungeon.getSpecialDungeonInfo( data );
					
					// The text is capped at 210 wide with shrinking, and the background is 20
					// wider, at most 220, and 30 taller; a 180 wide label gives a 200 wide
					// background, and a 250 wide label becomes 210 with a 220 background.
					if( labelRewardInfo.width > 210 )
					{
						labelRewardInfo.overflowMethod = UILabel.Overflow.ShrinkContent;
						labelRewardInfo.width = 210;
					}
					
					bg.width	= labelRewardInfo.width + 20;
					if( bg.width > 220 )
						bg.width = 220;
					
					bg.height	= labelRewardInfo.height + 30;
					
					// The box moves higher when the boss name label is shown, so the two do not
					// overlap.
					if(labelBoss.activeInHierarchy)
					{
						groupSpecialReward.localPosition = new Vector3( 0, 125, 0 );
					}
					else
					{
						groupSpecialReward.localPosition = new Vector3( 0, 60, 0 );
					}
				}
			}
			
			string strArea = data.CategoryName;
			
			if( data.dungeonType == DungeonType.Normal )
			{
				// Normal titles get a number counted from 1, so category 0 named "Forest" shows
				// "1.Forest".
				strArea = (data.Category + 1).ToString() + "." + strArea;
				// 특별 코인은 스페셜 던전에서 판매하거나 보유한 경우 보여준다.
				m_transGroupSpecialCoin.gameObject.SetActive( false );
			} 
			else if( GameUtil.IsSpcialDungeonType( data.dungeonType ) == true )
			{
				// Once any special stage offers special coins, ShowSpecialCoin stays true for the
				// rest of the pass and is also passed to the countdown.
				if( reward.iSpecialCoin > 0 )
					ShowSpecialCoin = true;
				
				if( ShowSpecialCoin == true && m_transGroupSpecialCoin.gameObject.activeInHierarchy == false )
				{
					m_transGroupSpecialCoin.gameObject.SetActive(true);
					m_labelSpecialCoinCount.text = RecvGlobalValue.g_kRecvUserData.iSpecialCoin.ToString();
				}
			}
			else if( data.dungeonType == DungeonType.Guild )
			{
				// The guild entry count is shown only while the special coin group is inactive.
				if( m_transGroupSpecialCoin.gameObject.activeInHierarchy == false )
				{
					m_transGroupGuildDungeon.gameObject.SetActive( true );
					m_labelGuildDungeonEnterCount.text = string.Format ( StringManager.GetUIString( eUIString.UISTRING_GUILD_GDUNGEON_ADMISSION ),RecvGlobalValue.g_iGuildDungeonRemainCount );
				}
			}

			if( GameFramework.Instance.IsGuildDungeon == true )
			{
				// In guild dungeons the slot grid moves to the UI_2 layer and the coin group is
				// hidden.
				if( null != Group_Position )
					Group_Position.gameObject.layer = LayerMask.NameToLayer( "UI_2" );
				
				m_transGroupSpecialCoin.gameObject.SetActive( false );
			}
			
			// UI_StageInfo에서 표현하고 있으며 계속 셋팅되어지는 부순으로 큰 의미는 없다.
			label_ThemeTitle.text = strArea;
			sprite_ThemeTitle.depth = 9;
			label_ThemeTitle.depth = 10;
		}
		
		// Runs after the loop because it needs dungeonIcon filled in placement order.
		SetLine();
		
		// Only special stages move the year past 1970, so Normal themes start no countdown.
		if( specialThemaEndTime.Year > 1970 )
		{
			m_coSpecialDungeonTimer = StartCoroutine( SpecialDungeonTimer( specialThemaEndTime, ShowSpecialCoin ) );
		}
		
		m_labelDifficulty.text = stageDifficultyInfo;

		// When TutorialStart is false for ForceInGame_01, the icon in stage 1's table slot (row 0,
		// column 0 if stage 1 has no row) becomes the target of step 4 in the map's tutorial
		// guide.
		if (!LocalDataUtil.TutorialStart(TutorialType.ForceInGame_01))
		{
			int _row = 0;
			int _column = 0;
			StageData _stageData;
			if( GameFramework.Instance._StageTable.GetData( 1, out _stageData ) == true )
			{
				_row = _stageData.iPosRow;
				_column = _stageData.iPosColumn;
			}
			
			Transform parent = stagePosition[_row].GetParent(_column);
			GameObject _stage = parent.GetChild(0).gameObject;
			DungeonMapPanel.instance.tutorial_guide.tutorialList[4].button_Background = _stage;
		}

		// When TutorialStart is false for ChannelingMain_1 and true for ChannelingIngame_1, a new
		// guide is created and filled by SetTutorial.
		if (!LocalDataUtil.TutorialStart(TutorialType.ChannelingMain_1) && LocalDataUtil.TutorialStart(TutorialType.ChannelingIngame_1))
		{
			tutorialList = new List<TutorialProgress>();
			
			GameObject guide = (GameObject)Instantiate(DungeonMapPanel.instance.m_guide);
			guide.transform.parent = GameObject.Find("AnchorBottomRight").transform;
			guide.transform.localScale = Vector3.one;
			tutorial_guide = guide.GetComponent<GameResultGuide>();
			SetTutorial ();
		}
	}
	

	/// <summary>
	/// Builds a step for each tutorialPointButton entry, all starting from the same string ID; step
	/// 4 points at the top menu's option button and sets the option tutorial flag when it advances.
	/// </summary>
	void SetTutorial()
	{
		for (int i =0; i<tutorialPointButton.Count; i++) 
		{
			TutorialProgress pro = new TutorialProgress();
			pro.TutorialIndex = i;
			pro.button_Background = tutorialPointButton[i];
			
			pro.startDefineIndex = (int)eUIString.UISTRING_TUTORIAL_EVENTDUNGEON_2;
			
			if(i == 4)
			{
				pro.nextStepFunc = TutorialFlagChangeFunc;
				Transform option = GameUtil.FindChildRecursiveType<Transform>( TopMenuPanel.instance.m_transGroupButton , "Button_Option" );
				pro.button_Background = option.gameObject;
			}
			
			tutorialList.Add(pro);
		}
		
		tutorial_guide.SetTutorialProgress(tutorialList, 3, TutorialType.ChannelingMain_1);
	}
	
	void TutorialFlagChangeFunc()
	{
		TopMenuPanel.instance.m_bIsOptionTutorial = true;
	}
	
	/// <summary>
	/// Advances the guide one step before destroying it.
	/// </summary>
	public void TutorialGuideDestroy()
	{
		if (tutorial_guide != null)
		{
			tutorial_guide.NextTutorial();
			Destroy(tutorial_guide.gameObject);
		}
	}
	
	public void LastStageEffectSwitch(bool _switch)
	{
		if (LastStageEffectObject != null)
		{
			LastStageEffectObject.SetActive(_switch);
		}
	}
	
	/// <summary>
	/// Opens stage info for the theme's last stage from GetLastStageIndexInTheme; if that ID has no
	/// reward row, a "cannot enter yet" message is shown instead.
	/// </summary>
	void OnButtonStartLastStage()
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );
		
		int themaLastStageID = GetLastStageIndexInTheme( SelectTheme );
		
		RewardData stageRewardData;
		if( GameFramework.Instance._RewardTable.GetData( (uint)themaLastStageID, out stageRewardData ) )
		{
			RecvGlobalValue.g_selectDungeonRewardData = themaLastStageID;
			DungeonMapPanel.instance.ShowUI_StageInfo( stageRewardData );
		}
		else
		{ 
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_DUNGEON_DIFFICULT_ENTER_NOT_YET );
		}

	}

	/// <summary>
	/// In guild dungeons the click is refused when no entries remain; otherwise the icon name is
	/// read as the stage ID, so a name that is not numeric makes Convert.ToInt32 throw.
	/// </summary>
	void OnButtonStage(GameObject obj)
	{	
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );

		if( GameFramework.Instance.IsGuildDungeon == true )
		{
			if( 0 >= RecvGlobalValue.g_iGuildDungeonRemainCount )
			{
				GameUtil.MessageTopView( StringManager.GetUIString(eUIString.UISTRING_GUILD_GDUNGEON_ADMISSION_END) ); //입장 횟수 초과
				return;
			}
		}
		
		int id = Convert.ToInt32(obj.name);
		
		StageInfo stageInfo = GameFramework.Instance.GetStageInfo(id);
		
		if(stageInfo != null)
		{
			if(!stageInfo.bOpen)
			{
				DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_DUNGEON_NOT_JOIN_STAGE );
				return;
			}
			
			RewardData stageRewardData;
			GameFramework.Instance._RewardTable.GetData((uint)id, out stageRewardData);
			
			// Stored globally before the info panel opens, so later screens know which stage was
			// chosen.
			RecvGlobalValue.g_selectDungeonRewardData = id;
			
			DungeonMapPanel.instance.ShowUI_StageInfo( stageRewardData );
			DungeonMapPanel.instance.NextTutorial();
		}
		else
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_UNKNOWN_ERROR);
		}
	}
	
	/// <summary>
	/// Draws a line between each pair of neighbouring icons in dungeonIcon: n icons give n − 1
	/// lines, and fewer than two give none.
	/// </summary>
	void SetLine()
	{
		while (GroupLine.childCount > 0) {
			DestroyImmediate (GroupLine.GetChild (0).gameObject);
		}

		if(dungeonIcon.Count > 1)
		{
			for (int i = 0; i < dungeonIcon.Count - 1; ++i)
			{
				GameObject line = (GameObject)Instantiate(StageLinePrefab);
				GlobalUtils.SetLayer(line, GroupLine.gameObject.layer);
				line.transform.parent = GroupLine;
				line.transform.position = dungeonIcon[i].position;
				line.transform.localScale = Vector3.one;
				
				// Collects Sprite1/Sprite_Clear1, Sprite2/Sprite_Clear2, … until a pair is
				// incomplete; the prefab must have at least the first pair, because sprites[0] is
				// read next.
				int index = 1;
				List<UISprite> sprites = new List<UISprite>();
				List<UISprite> clearspr = new List<UISprite>();
				while (true) {
					
					UISprite sprite = GameUtil.FindChildRecursiveType< UISprite >( line.transform, "Sprite"+index );
					UISprite spr = GameUtil.FindChildRecursiveType< UISprite >( line.transform, "Sprite_Clear"+index );
					if( sprite != null && spr != null)
					{
						sprites.Add (sprite);
						clearspr.Add(spr);
					}
					else
					{
						break;
					}
					index ++;
				}
				
				// The width from the prefab, taken before resizing, so overwidth is how much the
				// line grew.
				int prev = sprites[0].width;
				
				Quaternion rotation = Quaternion.LookRotation( dungeonIcon[i+1].position - dungeonIcon[i].position, Vector3.up );
				line.transform.rotation = rotation;
				
				Vector3 iconPos =  dungeonIcon[i].position;
				Vector3 nextIconPos = dungeonIcon[i+1].position;
				
				float tableIconDis = Vector3.Distance(iconPos, nextIconPos);
				
				// World distance times 450.045 gives the width in sprite pixels; a distance of 0.5
				// gives 225.
				float disX = tableIconDis * 450.045f;
				
				for(int n = 0; n < sprites.Count; ++n)
					sprites[ n ].width = (int)disX;
				
				// The clear sprites grow by the same number of pixels as the base sprites, so both
				// keep their first difference in length.
				int overwidth = ((int)disX) - prev;
				
				if(clearspr != null)
				{		
					if (isSpecialTheme)
					{
						for (int j = 0; j < sprites.Count; j++) {
							clearspr[j].width += overwidth;
						}
					}
					else if (SelectTheme * 15 + 1 + i + 1000 * (int)DungeonMapPanel.DifficultyValue < GameFramework.Instance.GetLastStage((int)DungeonMapPanel.DifficultyValue))
					{
						for (int j = 0; j < sprites.Count; j++) {
							clearspr[j].width += overwidth;
						}
					}
					else
					{
						for (int j = 0; j < sprites.Count; j++)
						{
							clearspr[j].gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Moves to the next Normal theme, skipping other types; past the last Normal theme it raises
	/// the difficulty, or wraps to Normal at the top open difficulty, and shows theme 0.
	/// </summary>
	void OnButtonNextArea()
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );

		// Highest Normal theme index; with five Normal themes this is 4, so pressing next on theme
		// 4 wraps.
		int normalTheme = GetNormalStageCount() - 1;
		int themeTempleIndex = SelectTheme + 1;
		// The walk stops at the first Normal theme or at the first index that themeIconList lacks.
		while( true )
		{
			if( DungeonMapPanel.instance.themeIconList.ContainsKey( themeTempleIndex ) == true )
			{
				if( DungeonMapPanel.instance.themeIconList[themeTempleIndex].dungeonType == DungeonType.Normal )
					break;
				
				themeTempleIndex++;
			}
			else
			{
				break;
			}
		}
		
		if( themeTempleIndex > normalTheme )
		{
			if( (int)DungeonMapPanel.DifficultyValue < (int)DungeonMapPanel.OpenVersion_EnableDifficulty )
			{
				DungeonMapPanel.DifficultyValue = (DungeonDifficulty)((int)DungeonMapPanel.DifficultyValue+1);
				
				DungeonMapPanel.instance.Group_World.GetComponent<UIPanel_WorldMap>().SetDifficulty(false);
			}
			else
			{
				DungeonMapPanel.DifficultyValue = DungeonDifficulty.Normal;
				
				DungeonMapPanel.instance.Group_World.GetComponent<UIPanel_WorldMap>().SetDifficulty(false);
			}
			
			SetStageIcon(0);
			SelectTheme = 0;
		}
		else
		{
			SetStageIcon(themeTempleIndex);
			SelectTheme = themeTempleIndex;
		}
		
		// The map panel and the global value both store the theme, so other screens reopen at the
		// same place.
		DungeonMapPanel.m_selectTheme = SelectTheme;
		
		RecvGlobalValue.g_selectDungeonTheme = DungeonMapPanel.m_selectTheme;
	}
	
	/// <summary>
	/// Mirror of OnButtonNextArea: below theme 0 it lowers the difficulty, or wraps from Normal to
	/// the top open difficulty, and shows the highest Normal theme.
	/// </summary>
	void OnButtonPrevArea()
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );

		int normalTheme = GetNormalStageCount() - 1;
		int themeTempleIndex = SelectTheme - 1;
		while( true )
		{
			if( DungeonMapPanel.instance.themeIconList.ContainsKey( themeTempleIndex ) == true )
			{
				if( DungeonMapPanel.instance.themeIconList[themeTempleIndex].dungeonType == DungeonType.Normal )
					break;
				
				themeTempleIndex--;
			}
			else
			{
                break;
			}
		}
		if( themeTempleIndex < 0 )
		{
			if( DungeonMapPanel.DifficultyValue == DungeonDifficulty.Normal )
			{
				DungeonMapPanel.DifficultyValue = DungeonMapPanel.OpenVersion_EnableDifficulty;
				DungeonMapPanel.instance.Group_World.GetComponent<UIPanel_WorldMap>().SetDifficulty(false);
			}
			else
			{
				DungeonMapPanel.DifficultyValue = (DungeonDifficulty)((int)DungeonMapPanel.DifficultyValue-1);
				
				DungeonMapPanel.instance.Group_World.GetComponent<UIPanel_WorldMap>().SetDifficulty(false);
			}
			
			SetStageIcon(normalTheme);
			
			SelectTheme = normalTheme;
		}
		else
		{
			SetStageIcon(themeTempleIndex);
			SelectTheme = themeTempleIndex;
		}
		
		DungeonMapPanel.m_selectTheme = SelectTheme;
		
		RecvGlobalValue.g_selectDungeonTheme = DungeonMapPanel.m_selectTheme;
	}
	
	/// <summary>
	/// Reads keys 0 to Count − 1 with the indexer, so themeIconList must hold each of those keys;
	/// an empty list gives 0.
	/// </summary>
	int GetNormalStageCount()
	{
		int count = 0;
		if(DungeonMapPanel.instance.themeIconList.Count > 0)
		{
			for (int i = 0; i < DungeonMapPanel.instance.themeIconList.Count; i ++)
			{
				if(DungeonMapPanel.instance.themeIconList[i].dungeonType == DungeonType.Normal)
				{
					count++;
				}
			}
			return count;
		}
		return 0;
	}
	
	// ThemeIndex와 동일한 Theme의 LastStageIndex를 얻어오는 함수
	int GetLastStageIndexInTheme(int _themeIndex)
	{
		int themaIndex = _themeIndex;
		int lastStage;
		
		// Without a last stage for this difficulty the result is 1.
		if( DungeonMapPanel.instance.GetLastStageAll( (int)DungeonMapPanel.DifficultyValue ) != null ) 
		{
			// For a theme beyond the category of the last reached stage, the theme's first stage
			// ID is cached in the shared dictionary under the theme index and reused later.
			if( themaIndex > DungeonMapPanel.instance.GetLastStageAll( (int)DungeonMapPanel.DifficultyValue ).Category )
			{
				if( RecvGlobalValue.g_dicStartDungeonThemeAndStage.ContainsKey( themaIndex ) == true)
				{
					lastStage = RecvGlobalValue.g_dicStartDungeonThemeAndStage[ themaIndex ];
				}
				else
				{
					int stageId = GameFramework.Instance.GetFirstStageID( themaIndex ); 
					lastStage = stageId;
					RecvGlobalValue.g_dicStartDungeonThemeAndStage.Add( themaIndex, stageId );
				}
			}
			else
			{
				// Otherwise a start dungeon ID above 0 lets a dictionary entry keyed by the
				// difficulty value win; any other case uses the last stage for the difficulty.
				if( RecvGlobalValue.g_iStartDungeonTableID > 0 )
				{
					if( RecvGlobalValue.g_dicStartDungeonThemeAndStage.ContainsKey( (int) DungeonMapPanel.DifficultyValue ) == true)
					{
						lastStage = RecvGlobalValue.g_dicStartDungeonThemeAndStage[ (int) DungeonMapPanel.DifficultyValue ];
					}
					else
					{
						lastStage = GameFramework.Instance.GetLastStage( (int) DungeonMapPanel.DifficultyValue );
					}
				}
				else
				{
					lastStage = GameFramework.Instance.GetLastStage( (int) DungeonMapPanel.DifficultyValue );
				}
			}
		}
		else
		{
			lastStage = 1;
		}
		
		return lastStage;
	}
	
	/// <summary>
	/// Runs when the countdown's end message is closed: it leaves the panel in guild dungeons and
	/// returns to the world map otherwise.
	/// </summary>
	void CloseCallBack()
	{
		PanelTitle.HidePanelTitle();
		
		if( GameFramework.Instance.IsGuildDungeon == true )
			GameFramework.Instance.Panel_close( string.Empty, PanelType.None );
		else
			DungeonMapPanel.instance.ShowUI_WordMap();
	}
	
	void OnClickGoShop ()
	{
		SceneShop.reservedCategory = ShopCategoryType.Special;
		// 이벤트 던젼에서 Shop으로 갔다가 다시 돌아왔을때 정보를 다시 요청하고 던젼에 갈지 아니면 월드로 돌아갈지를 결정하기 위한 변수
		GameFramework.Instance.GotoScene("SceneShop", false, false);
		RecvGlobalValue.g_DungeonReplay = true;
		RecvGlobalValue.g_selectDungeonRewardData = -1;
	}
	
	void OnClickCoinHelp()
	{
		string photonMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_SPECAIL_COIN_HELP);
		photonMessage = GameUtil.GetLineFeed(photonMessage);
		
		lbl_HelpCoinMsg.text = photonMessage;
		go_HelpCoinMsg.SetActive(true);
		lbl_HelpCoinMsg.alpha = 1.0f;
		spr_HelpCoinbg.alpha = 1.0f;
		
		// Both calls use the string form because StopCoroutine(string) stops only coroutines that
		// were started by name, so a second click restarts the fade from full alpha.
		StopCoroutine("CoinMsgExit");
		StartCoroutine("CoinMsgExit");
	}
	
	/// <summary>
	/// Fades the coin help over three seconds: alpha is 1 − elapsed / 3, so it is 0.5 after 1.5
	/// seconds, and the message is hidden when alpha reaches 0.
	/// </summary>
	public IEnumerator CoinMsgExit()
	{	
		float startTime = Time.time;
		float AlphaTime = 3.0f;
		
		while (true) 
		{
			yield return new WaitForSeconds(0.01f);
			float nowTime = Time.time;
			
			float fAlpha = 1.0f - ( nowTime -startTime )/AlphaTime;
			lbl_HelpCoinMsg.alpha = spr_HelpCoinbg.alpha = fAlpha;
			
			if( fAlpha <=0.0f)
			{
				go_HelpCoinMsg.SetActive(false);
				break;
			}
		}
	}
	
	/// <summary>
	/// Loops while the end time is later than now, refreshing the label every 0.1 seconds only when
	/// ShowSpecialCoin is set; after the end it clears the label and shows the end message, whose
	/// OK runs CloseCallBack.
	/// </summary>
	public IEnumerator SpecialDungeonTimer( System.DateTime specialThemeEndTime, bool ShowSpecialCoin )
	{
		string str_ResetTimerFormat = StringManager.GetGameMessage( eGameMessage.MESSAGE_SPECIALCOIN_RESET_DATE ) ;
		string str_ResetTimerMessage = string.Empty;
		while( specialThemeEndTime.CompareTo( GlobalUtils.GetNowTime() ) > 0 )
		{
			if( ShowSpecialCoin == true )
			{
				System.TimeSpan remainTime = specialThemeEndTime - GlobalUtils.GetNowTime();
				string str_time = string.Empty;
				
				string str_day = string.Empty;
				string str_hour = string.Empty;
				string str_minute = string.Empty;
				string str_second = string.Empty;
				
				// A unit is shown when it is not zero, or when the total is above the next larger
				// unit; exactly 2 minutes left gives minutes "2" and seconds "0", and no hours or
				// days.
				if( remainTime.Days > 0 )
				{
					str_day = remainTime.Days.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS ) + " ";
				}
				
				if( remainTime.TotalHours > 24 )
				{
					str_hour = remainTime.Hours.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS ) + " ";
				}
				else if( remainTime.Hours > 0 )
				{
					str_hour = remainTime.Hours.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS ) + " ";
				}
				
				if( remainTime.TotalMinutes > 60 )
				{
					str_minute = remainTime.Minutes.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES ) + " ";
				}
				else if( remainTime.Minutes > 0 )
				{
					str_minute = remainTime.Minutes.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES ) + " ";
				}
				
				if( remainTime.TotalSeconds > 60 )
				{
					str_second = remainTime.Seconds.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS );
				}
				else if( remainTime.Seconds > 0 )
				{
					str_second = remainTime.Seconds.ToString() + StringManager.GetUIString( eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS );
				}
				
				str_time = str_day + str_hour + str_minute + str_second;
				
				str_ResetTimerMessage = string.Format( str_ResetTimerFormat, str_time );
				
				m_labelSpecialDungeonTimer.text = str_ResetTimerMessage;
			}
			
			yield return new WaitForSeconds( 0.1f );
		}
		
		// The theme title set by SetStageIcon names the area in the end message.
		string str_StageName = label_ThemeTitle.text;
		string str_endFormat = StringManager.GetGameMessage( eGameMessage.MESSAGE_SPECIAL_DUNGEON_END );
		string str_endMessage = GameUtil.GetLineFeed( string.Format( str_endFormat, str_StageName ) );
		
		m_labelSpecialDungeonTimer.text = string.Empty;
		
		DynamicUIManager.ShowMessageBox( str_endMessage, eMessageBox.MSG_TYPE_OK, CloseCallBack );
	}
	
	void OnButtonStarGatheringHelp()
	{
		if( null != m_transStarGatheringListPrefab )
		{
			GameObject instanceObj = (GameObject)Instantiate( m_transStarGatheringListPrefab.gameObject );
			GlobalUtils.SetLayer( instanceObj, LayerMask.NameToLayer( "UI_Tutorial" ) );//튜토리얼 피킹 때문에 임시
			Transform trans = instanceObj.transform;
			trans.parent = transform;
			trans.localScale = Vector3.one;
			
			trans.GetComponent< StageRewardPanel >().SetStarGathringRewardList();
		}
	}
	
	/// <summary>
	/// Shows the next star reward: it returns early when the block is inactive or the stored index
	/// is negative, and hides the block when the index matches no row.
	/// </summary>
	void SetStarGathering()
	{
		if( m_transStageStarGethering.gameObject.activeInHierarchy == false )
			return;
		
		if( RecvGlobalValue.g_iLastGetStarGatheringRewardIndex < 0 )
			return;
		
		// The rows are sorted by table ID, and the stored index is compared with list positions;
		// with IDs 1, 2, 3, claiming ID 1 stores 1, and the next call picks position 1, which is
		// ID 2.
		List< StageRewardData > stageRewardData = new List<StageRewardData>();
		Dictionary< int, StageRewardData > datas = GameFramework.Instance._StageRewardTable.GetStageRewardList();
		foreach( KeyValuePair< int, StageRewardData > item in datas )
		{
			stageRewardData.Add( item.Value );
		}
		stageRewardData.Sort( SortStageRewardList );
		
		currStageRewardData = null;
		for( int i = 0; i < stageRewardData.Count; ++i )
		{
			if( i == RecvGlobalValue.g_iLastGetStarGatheringRewardIndex )
			{
				currStageRewardData = stageRewardData[ i ];
				break;
			}                
		}
		
		if( null != currStageRewardData )
		{
			UIButton btnReward = GameUtil.FindChildRecursiveType< UIButton >( m_transStageStarGethering, "Button_GetReward" );
			UISprite sprReward = GameUtil.FindChildRecursiveType< UISprite >( m_transStageStarGethering, "Sprite_RewardIcon" );
			UILabel	labelRewardName = GameUtil.FindChildRecursiveType< UILabel >( m_transStageStarGethering, "Label_RewardName" );
			UILabel	labelInfo = GameUtil.FindChildRecursiveType< UILabel >( m_transStageStarGethering, "Label_Info" );
			UISlider sldProgress = GameUtil.FindChildRecursiveType< UISlider >( m_transStageStarGethering, "Slider" );
			UILabel	labelProgress = GameUtil.FindChildRecursiveType< UILabel >( m_transStageStarGethering, "Label_Progress" );
			
			int needStarCount = currStageRewardData.m_iConditionCount;
			// Progress uses GetStageStarCount(0), while the icons above pass each stage's own ID.
			int recvStarCount = GameUtil.GetStageStarCount(0);
			
			string infoFormat = StringManager.GetUIString( eUIString.UISTRING_STAGEREWARD_INFO );
			string strInfo = string.Format( infoFormat, needStarCount.ToString("N0") );
			GameUtil.SetLabelText( labelInfo, strInfo );
			
			string spriteName = string.Empty;
			m_strCurrRewardName = string.Empty;
			// Sets the sprite and name by reward type; Juwel and Gold also report the value to
			// MarbleLog_StarMission each time this runs, and other types leave both empty.
			switch( currStageRewardData.m_eRewardType )
			{
			case CashUseType.Juwel:
				spriteName = "Shop_Icon17";
				m_strCurrRewardName = StringManager.GetUIString( eUIString.UISTRING_MAILITEM_1 ) + " " + currStageRewardData.m_iRewardValue.ToString("N0");
				ServiceManager.kInst.MarbleLog_StarMission( currStageRewardData.m_iRewardValue, 0 );
				break;
			case CashUseType.Gold:
				spriteName = "Shop_Icon4";
				m_strCurrRewardName = StringManager.GetUIString( eUIString.UISTRING_MAILITEM_2 ) + " " + currStageRewardData.m_iRewardValue.ToString("N0");
				ServiceManager.kInst.MarbleLog_StarMission( 0, currStageRewardData.m_iRewardValue );
				break;
			case CashUseType.Lottery:
				AccessoryData currAccessory;
				if( GameFramework.Instance._AccessoryTable.GetData( (uint)currStageRewardData.m_iRewardValue, out currAccessory ) == true )
				{
					spriteName = currAccessory.IconImage;
					m_strCurrRewardName = currAccessory.Name;
				}
				break;
			}
			
			GameUtil.SetLabelText( labelRewardName, m_strCurrRewardName );
			GameUtil.SetUISprite( sprReward, spriteName );
			// Width is set from height and aspect, so a 60 high icon with aspect 1.5 becomes 90
			// wide.
			sprReward.width		= Convert.ToInt32( sprReward.height * GameUtil.GetSpriteAspectValue( sprReward ) );
			
			sldProgress.value = (float)recvStarCount / (float)needStarCount;
			// The label is clamped with Mathf.Min, so 45 collected of 30 needed reads "30/30"; the
			// claim button and starEffect turn on at 30 or more.
			GameUtil.SetLabelText( labelProgress, Mathf.Min( recvStarCount, needStarCount ).ToString("N0") + "/" + needStarCount.ToString("N0") );
			
			GameUtil.NGUI_Button_Enable( btnReward.transform, (recvStarCount >= needStarCount), false );
			starEffect.gameObject.SetActive((recvStarCount >= needStarCount));
		}
		else
		{
			m_transStageStarGethering.gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Sorts ascending by table ID.
	/// </summary>
	int SortStageRewardList( StageRewardData a, StageRewardData b )
	{
		return ( a.m_iTableID - b.m_iTableID );
	}
	
	void OnButtonStarGatheringGetReward()
	{
		// g_bPacketLoad stays true from sending until the reply arrives, so a second press during
		// that time is ignored.
		if( RecvGlobalValue.g_bPacketLoad == true )
			return;
		
		Send_Packet_StarReward();
	}
	
	void Send_Packet_StarReward()
	{
		RecvGlobalValue.g_bPacketLoad = true;
		
		DataLoadingIcon.ShowLoadingIcon(true, -100);
		
		if( GlobalVersionDefine.g_bIsNetwork == true )
		{
			string strCmd = "Packet_StarReward";
			
			Boomlagoon.JSON.JSONObject jsonSendObj = new Boomlagoon.JSON.JSONObject();
			jsonSendObj.Add( "USERKEY",			RecvGlobalValue.g_iUserID );
			jsonSendObj.Add( "USERDB",			RecvGlobalValue.g_iUserDBID );
			jsonSendObj.Add( "SESSION",			RecvGlobalValue.g_iSessionID );
			// Sends the table ID of currStageRewardData, so SetStarGathering must have found a row
			// before the button can send.
			jsonSendObj.Add( "STARREWARDID",	currStageRewardData.m_iTableID );
			
			string strSend = jsonSendObj.ToString();
			
			WebPacketModule.kInst.SendPacket( strCmd, strSend, Recv_Packet_StarReward, null );
		}
	}
	
	void Recv_Packet_StarReward( string packet )
	{
		Debug.Log( packet );
		
		// The wait flag and loading icon are cleared before parsing, so every result, handled or
		// not, allows another request.
		RecvGlobalValue.g_bPacketLoad = false;

		DataLoadingIcon.ShowLoadingIcon(false, -100);

		Boomlagoon.JSON.JSONObject packetObject = Boomlagoon.JSON.JSONObject.Parse( packet );
		if( packetObject != null )
		{
			int result = (int)packetObject.GetNumber("result");
			switch( result )
			{
			case (int)ServiceErrorCode.SUCCESS :
			{
				// Stores the claimed row's table ID as the new index and redraws the block for the
				// next reward.
				RecvGlobalValue.g_iLastGetStarGatheringRewardIndex = currStageRewardData.m_iTableID;
				
				string strMessageFormat = StringManager.GetGameMessage( eGameMessage.MESSAGE_STAR_GATHERING_REWARD_SUCCESS );
				string strMessage = string.Format( strMessageFormat, m_strCurrRewardName );
				
				DynamicUIManager.ShowMessageBox( GameUtil.GetLineFeed( strMessage ) );
				
				TopMenuPanel.ShowMailNewIcon(true);

				SetStarGathering();
				
				break;
			}
				// 실패 - 이미지급한 던전 리워드
			case (int)ServiceErrorCode.STAR_GATHERING_AREADY_REWARD :
			{
				// The server's reward ID, if present, replaces the stored index before the block
				// is redrawn.
				if( packetObject.ContainsKey( "STARREWARDID" ) )
				{
					RecvGlobalValue.g_iLastGetStarGatheringRewardIndex = (int)packetObject.GetNumber("STARREWARDID");
				}
				
				SetStarGathering();

				DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_STAR_GATHERING_REWARD_ERROR_160 );

				TopMenuPanel.ShowMailNewIcon(true);

				break;
			}
				// 실패 - 조건 미달성
			case (int)ServiceErrorCode.STAR_GATHERING_CONDITION_NOT_ENOUGH :
				// Fresh star data from the reply is applied before SetStageIcon redraws the icons
				// and the progress.
				if (packetObject.ContainsKey ("star_list"))
				{
					// 별개수 갱신
					string strStarGatheringData = packetObject.GetString ("star_list");
					RecvGlobalValue.SetRecvStarGatheringData (strStarGatheringData);
				}
				
				SetStageIcon (SelectTheme);

				DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_STAR_GATHERING_REWARD_ERROR_170 );
				break;
				// 실패 - API에러
			case (int)ServiceErrorCode.API_INTERNAL_ERROR :
				GameFramework.Instance.ExceptionCall();
				break;
				// 실패 - PARAMETER에러
			case (int)ServiceErrorCode.INVALID_PARAMETERS_ERROR :
				GameFramework.Instance.ExceptionCall( eGameMessage.MESSAGE_NEW_CONNECT );
				break;
			}
		}
	}
	
	/// <summary>
	/// Sets the localised labels once; both the active and inactive claim labels get the same text.
	/// </summary>
	void SetLabelString() {
		UILabel ButtonGotoMainSceneLabel = GameUtil.FindChildRecursiveType<UILabel>( transform, "Group_Button/Button_GotoMainScene/Label");
		GameUtil.SetLabelText(ButtonGotoMainSceneLabel, StringManager.GetUIString(eUIString.UISTRING_DUNGEON_OUT));
		
		UILabel ButtonCoinLabel = GameUtil.FindChildRecursiveType<UILabel>( transform, "Group_SpecialCoin/Button_Coin/Label");
		GameUtil.SetLabelText(ButtonCoinLabel, StringManager.GetUIString(eUIString.UISTRING_GOTO_SHOP));
		
		UILabel ButtonGetRewardLabel = GameUtil.FindChildRecursiveType<UILabel>( transform, "GroupStarGethering/Button_GetReward/Label_Active");		
		GameUtil.SetLabelText(ButtonGetRewardLabel, StringManager.GetUIString(eUIString.UISTRING_CUT_SCENE_GET_REWARD));
		
		UILabel ButtonGetRewardLabel_2 = GameUtil.FindChildRecursiveType<UILabel>( transform, "GroupStarGethering/Button_GetReward/Label_Inactive");		
		GameUtil.SetLabelText(ButtonGetRewardLabel_2, StringManager.GetUIString(eUIString.UISTRING_CUT_SCENE_GET_REWARD));
	}
}
