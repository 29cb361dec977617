/*
 * Drives a two-tab collection screen. The party tab lists the NPCs of one camp and section, each
 * marked locked, new, collected or complete. The armor tab lists item sets with each item's
 * ownership and a reward button. Start either rebuilds a static camp-and-section NPC index from a
 * Packet_GuideSelect response or reuses the one already loaded, then selects the first category
 * and calls UpdateUI, which destroys and re-instantiates the rows for the selected tab. Each
 * Send_Packet method stores pending IDs, callbacks or collectionDataForUpdate, and its Recv_Packet
 * handler reads them, applies the server result to the global collection data and clears them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake publishes the live panel in the static instance and caches child transforms. Most UI work
/// goes through UpdateUI, which every click handler and most packet handlers call after changing
/// selectedTab, selectedCampCategory or a refresh flag.
/// </summary>
public class CollectionPanel : MonoBehaviour
{
	/// <summary>
	/// Values are also indexes into m_listTabToggle, obj_CategoryNewIcon and CategoryNewIcon, which
	/// each hold two entries, so a further tab needs those arrays enlarged.
	/// </summary>
	public enum CollectionTab
	{
		Party,
		Armor
	}

	/// <summary>
	/// The tens digit of a category number. Both uniqueData.iGroup / 10 and selectedCampCategory /
	/// 10 are cast to this enum, so Light covers 0x, Dark 1x and Guardian 2x. GetCampColor picks
	/// the portrait frame colour from it.
	/// </summary>
	public enum Camp
	{
		Light,
		Dark,
		Guardian,
		Max,
	}

	/// <summary>
	/// The units digit of a group number (iGroup % 10). Digit 0 (None) keeps an NPC out of the camp
	/// index and out of the badge check, and the digits 0 to 9 map to None through Etc6.
	/// </summary>
	public enum PartyListSection
	{
		None = 0,
		Royal = 1,
		Special = 2,
		Normal = 3,
		Etc1,
		Etc2,
		Etc3,
		Etc4,
		Etc5,
		Etc6,
		Count,
	}

	/// <summary>
	/// Stored by Send_Packet_GuideSelect, called once by Recv_Packet_GuideSelect after the camp
	/// index is rebuilt, and then cleared.
	/// </summary>
	private CollectionSelectNextFunc collectionSelectNextfunc = null;
	/// <summary>
	/// Called by Recv_Packet_GuideItemComplete on result 1 and then cleared. OnClickReward passes
	/// UpdateUI here so the armor list rebuilds after a claim.
	/// </summary>
	public ItemCompleteNextFunc itemCompleteNextfunc = null;
	/// <summary>
	/// Called on success by the list-page branch of Recv_Packet_GuideNpcUpdate or by
	/// Recv_Packet_GuideNpcComplete, then cleared.
	/// </summary>
	public NPCCompleteNextFunc NpcCompleteNextfunc = null;

	public static int MAX_ACQUIRE_COUNT = 10;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy. OpenAcquirePanel reads its prefab and parent
	/// transform through this field rather than through this.
	/// </summary>
	public static CollectionPanel instance = null;

	public Transform collectionItemPrefab;
	public Transform collectionNpcPrefab = null;
	public Transform collectionListItemPrefab = null;
	public Transform AcquireListPrefab = null;
	public CollectionPartyInfoPanel partyInfoPanel = null;

	private GameObject m_kOldgenericEventHandler;

	/// <summary>
	/// Static index of camp, then section, then NPC table rows. Recv_Packet_GuideSelect builds it,
	/// and every online GuideSelect request replaces it with an empty dictionary first. Because it
	/// is static it outlives the panel, which lets Start skip the request and reuse it when
	/// g_bNeedCollectionDataLoad is false.
	/// </summary>
	private static Dictionary<Camp, Dictionary<PartyListSection, NPCListItem>> m_dicPartyCampSectionListObject = new Dictionary<Camp, Dictionary<PartyListSection, NPCListItem>>();

	/// <summary>
	/// The selected category as camp * 10 + section, e.g. 12 for Dark, Special. The start value 99
	/// differs from any number built from the enums above, so the first selection always sets
	/// NPCCollectionRefresh to true.
	/// </summary>
	private int selectedCampCategory = 99;

	/// <summary>
	/// Both paths are composed when the component is constructed, so they use the save path and
	/// nickname held at that moment.
	/// </summary>
	private string filePath = ServiceManager.g_strAppSavePath + "/";
	private string fileName = RecvGlobalValue.g_strUserNickName + "OldCollection.dat";


	private CollectionTab selectedTab;

	/// <summary>
	/// Direction of the latest loading fade. A running ShowLoading loop continues only while this
	/// still matches its own direction, so a newer call stops an older fade.
	/// </summary>
	private bool loadingFlag = true;		// 로딩 패널 보여줄지..
	private UIPanel Group_Loading = null;

	private Boomlagoon.JSON.JSONObject JsonPartySprite;

	private int rewardNPCID = 0;
	private int rewardNPCProperty = 0;
	/// <summary>
	/// Collection set ID of a pending item update or set reward. Send_Packet_GuideItemUpdate and
	/// Send_Packet_GuideItemComplete set it, and their handlers read it and reset it to 0.
	/// </summary>
	private int rewardItemCollectionID = 0;

	private bool hasThumb_NPC = false;

	public GameObject m_guide;
	public List<GameObject> tutorialPointButton = null;

	/// <summary>
	/// tutorialStart becomes true once UpdateUI launches the tutorial. tutorial_guide is non-null
	/// while a guide exists, which makes CloseCallBack return early.
	/// </summary>
	private bool tutorialStart = false;
	private GameResultGuide tutorial_guide = null;

	/// <summary>
	/// Item table ID of a pending item update, set by Send_Packet_GuideItemUpdate.
	/// Recv_Packet_GuideNpcUpdate branches on whether it is above zero, and handlers reset it to 0.
	/// </summary>
	private int m_iRewardTableID = 0;

	public List<Color> NPCListTitleColor = null;

	/// <summary>
	/// When a flag is false, UpdateUI keeps the rows already built for that tab instead of
	/// destroying and rebuilding them.
	/// </summary>
	public bool NPCCollectionRefresh = true;
	private bool ItemCollectionRefresh = true;

	/// <summary>
	/// Indexed by CollectionTab. CategoryNewIcon is static, so a pending tab badge survives the
	/// panel; UpdateUI clears the flag of the selected tab.
	/// </summary>
	private UIToggle[] m_listTabToggle = new UIToggle[2];
	private GameObject[] obj_CategoryNewIcon = new GameObject[2];
	public static bool[] CategoryNewIcon = new bool[2];
	/// <summary>
	/// Maps a category number to that category button's new badge. SetNewIcon or
	/// categoryInstantiate fill it, and SetNewObjectInCampButton lights the entries.
	/// </summary>
	private Dictionary<int, GameObject> obj_NPC_CampNewIcon = new Dictionary<int, GameObject>();
	/// <summary>
	/// Static badge counters. Each GuideSelect response zeroes them, and they drop by one when the
	/// server accepts a single-record update.
	/// </summary>
	public static int newItemCount = 0;
	public static int newNpcCount = 0;

	/// <summary>
	/// Indexed by CollectionData.rewardType in UpdateUI, so reward types must lie from 0 to 4;
	/// entries 0 and 4 are empty.
	/// </summary>
	private string[] m_arr_strRewardSpriteIconNames = { string.Empty, "friend ship icon", "icon_gold_001", "icon_garnet_001", string.Empty };
	/// <summary>
	/// The record whose iStatus the pending update or completion handler advances.
	/// OnClickCollectionItem sets it, and the handlers null it when they finish.
	/// </summary>
	private RecvCollectionNpcData collectionDataForUpdate = null;

	/// <summary>
	/// Cached by Awake. Grid_Category holds the category buttons that InitCollectionNew reads, and
	/// the other three are toggled together by ShowPartyGroup.
	/// </summary>
	private Transform Grid_Category = null;
	private Transform Collection_Category = null;
	private Transform obj_PartyGroup = null;
	private Transform obj_GridTab = null;
	private Transform obj_Background = null;

	/// <summary>
	/// One camp-and-section bucket of NPC table rows, stored as a leaf of
	/// m_dicPartyCampSectionListObject.
	/// </summary>
	class NPCListItem
	{
		public Camp eCamp;
		public PartyListSection eSection;
		public List<NPCData> listNpcData = new List<NPCData>();
	}

	/// <summary>
	/// Caches child transforms and widgets that later methods use without null checks, so each
	/// child name looked up here must exist under the panel. The current
	/// UICamera.genericEventHandler is saved here so OnDestroy can restore it.
	/// </summary>
	private void Awake()
	{
		instance = this;
		tutorialStart = false;
		Group_Loading = transform.FindChild("Group_Loading").GetComponent<UIPanel>();
		GameFramework.Instance.Panel_add( this.gameObject );

		m_kOldgenericEventHandler = UICamera.genericEventHandler;

		obj_GridTab = transform.FindChild( "Grid_Tab" );

		m_listTabToggle[( int )CollectionTab.Party] = GameUtil.FindChildRecursiveType<UIToggle>( obj_GridTab, "Button_NPC" );
		m_listTabToggle[( int )CollectionTab.Armor] = GameUtil.FindChildRecursiveType<UIToggle>( obj_GridTab, "Button_Item" );

		obj_CategoryNewIcon[( int )CollectionTab.Party] = obj_GridTab.FindChild( "Button_NPC/Sprite_New" ).gameObject;
		obj_CategoryNewIcon[( int )CollectionTab.Armor] = obj_GridTab.FindChild( "Button_Item/Sprite_New" ).gameObject;

		obj_Background = transform.FindChild( "Group_Background" );

		obj_PartyGroup = transform.FindChild( "Group_Party" );
		Grid_Category = obj_PartyGroup.FindChild( "Grid_Category" );

		Transform transGrid = obj_PartyGroup.FindChild( "Grid_Category" );
		// Template that categoryInstantiate clones for each category button.
		Collection_Category = GameUtil.FindChildRecursiveType<Transform>( obj_PartyGroup, "Collection_Category_Not_Delete" );

		SetLabelString();
	}

	/// <summary>
	/// Fills JsonPartySprite with the keys "1" to "29". Keys 1, 3, 5, 11, 13, 15 and 21 get their
	/// own icons, and every other key gets the sanctuary icon. categoryInstantiate reads this
	/// object without a null check, so this must run before it.
	/// </summary>
	void SetPartyButtonSprite()
	{
		JsonPartySprite = new Boomlagoon.JSON.JSONObject();
		for ( int i = 1; i < 30; ++i )
		{
			if ( i == 1 )
			{
				JsonPartySprite.Add( i.ToString(), "icon_empireknightage_001" );
			}
			else if ( i == 3 )
			{
				JsonPartySprite.Add( i.ToString(), "icon_sanctuary_001" );
			}
			else if ( i == 5 )
			{
				JsonPartySprite.Add( i.ToString(), "icon_witchcraft_001" );
			}
			else if ( i == 11 )
			{
				JsonPartySprite.Add( i.ToString(), "icon_devil_001" );
			}
			else if ( i == 13 )
			{
				JsonPartySprite.Add( i.ToString(), "icon_orc_001" );
			}
			else if ( i == 15 )
			{
				JsonPartySprite.Add( i.ToString(), "icon_beast_001" );
			}
			else if ( i == 21 )
			{
				JsonPartySprite.Add( i.ToString(), "icon_guardian_001" );
			}
			else
			{
				JsonPartySprite.Add( i.ToString(), "icon_sanctuary_001" );
			}
		}
	}

	/// <summary>
	/// Requests collection data only when the global flag asks for it. Otherwise the static index
	/// from an earlier visit is reused and the screen is built at once.
	/// </summary>
	private void Start()
	{
		TopMenuPanel.Show( true );
		PanelTitle.ShowPanelTitle( PanelType.Collection, false, OnClickClose );
		RecvGlobalValue.g_bIsSceneOut = false;

		if ( RecvGlobalValue.g_bNeedCollectionDataLoad )
		{
			Send_Packet_GuideSelect( InitCollectionNew );
		}
		else
		{
			InitCollectionNew();
		}
	}

	/// <summary>
	/// Sets both refresh flags so each tab rebuilds, switches the current tab's toggle on, and
	/// refetches. InitCollectionNew then runs when the response arrives.
	/// </summary>
	public void RefreshCollection()
	{
		NPCCollectionRefresh = true;
		ItemCollectionRefresh = true;
		m_listTabToggle[( int )selectedTab].value = true;
		Send_Packet_GuideSelect( InitCollectionNew );
	}

	/// <summary>
	/// Creates one category button per camp-and-section bucket and names it camp * 10 + section in
	/// at least two digits, e.g. Guardian Royal becomes "21". The lowest number, parsed back from
	/// the name, wins; starting the minimum at 999 makes the first button win its first comparison.
	/// Send_Packet_GuideSelect calls this on its offline path.
	/// </summary>
	private void InitCollection()
	{
		GameObject clickButtonObject = null;

		int oldPartyIndex = 999;
		foreach ( KeyValuePair<Camp, Dictionary<PartyListSection, NPCListItem>> sectionList in m_dicPartyCampSectionListObject )
		{
			foreach ( KeyValuePair<PartyListSection, NPCListItem> listItem in sectionList.Value )
			{
				GameObject newObject = categoryInstantiate( ( int )sectionList.Key * 10 + ( int )listItem.Key );

				int iCheckIndex = Convert.ToInt32( newObject.name );
				if ( oldPartyIndex > iCheckIndex )
				{
					oldPartyIndex = iCheckIndex;
					clickButtonObject = newObject;
				}
			}
		}

		Transform Table = obj_PartyGroup.Find( "Grid_Category" );
		Table.GetComponent<UIGrid>().Reposition();
		SetNewObjectInCampButton();
		OnClickNpcCampCategory( clickButtonObject );
	}

	/// <summary>
	/// Works on category buttons already placed under Grid_Category, whose names end in the
	/// category number. The first child is toggled on and its number selected, and the badges are
	/// refreshed before UpdateUI runs through OnClickNpcCampCategoryNew. With no children, -1 is
	/// passed on.
	/// </summary>
	private void InitCollectionNew()
	{
		int iFirstCategory = -1;

		for ( int i = 0; i < Grid_Category.childCount; i++ )
		{
			Transform transCategory = Grid_Category.GetChild( i );
			// Strips the prefix, e.g. Collection_Category_12 gives 12. int.Parse throws a
			// FormatException if anything other than digits follows the prefix.
			int iCategory = int.Parse( transCategory.name.Replace( "Collection_Category_", string.Empty ) );

			SetNewIcon( transCategory, iCategory );
			SetButtonIndex( transCategory, iCategory );

			if ( i == 0 )
			{
				iFirstCategory = iCategory;
				SetToggle( transCategory, true );
			}
		}

		SetNewObjectInCampButton();
		OnClickNpcCampCategoryNew( iFirstCategory );
	}

	/// <summary>
	/// Registers a category's badge only on the first call, so running InitCollectionNew again
	/// keeps the first registration.
	/// </summary>
	private void SetNewIcon( Transform transCategory, int iCategory )
	{
		if ( !obj_NPC_CampNewIcon.ContainsKey( iCategory ) )
		{
			obj_NPC_CampNewIcon.Add( iCategory, transCategory.FindChild( "Sprite_New" ).gameObject );
		}
	}

	private void SetToggle( Transform transCategory, bool isTrue )
	{
		UIToggle toggle = transCategory.GetComponent<UIToggle>();

		if ( toggle != null )
		{
			toggle.value = isTrue;
		}
	}

	private void SetButtonIndex( Transform transCategory, int iCategory )
	{
		ButtonIndex button = transCategory.GetComponent<ButtonIndex>();

		if ( button != null )
		{
			button.index = iCategory;
		}
	}

	/// <summary>
	/// Online, it clears the static index, sets g_bPacketLoad, shows the loading icon, sends the
	/// request and stores func for the handler. Offline, it builds buttons from the existing index
	/// with InitCollection and never calls func.
	/// </summary>
	private void Send_Packet_GuideSelect( CollectionSelectNextFunc func )
	{
		if ( GlobalVersionDefine.g_bIsNetwork )
		{
			m_dicPartyCampSectionListObject = new Dictionary<Camp, Dictionary<PartyListSection, NPCListItem>>();

			RecvGlobalValue.g_bPacketLoad = true;
			DataLoadingIcon.ShowLoadingIcon( true );

			string strPacketName = "Packet_GuideSelect";

			Boomlagoon.JSON.JSONObject jsonRequest = new Boomlagoon.JSON.JSONObject();
			jsonRequest.Add( "USERKEY", RecvGlobalValue.g_iUserID );
			jsonRequest.Add( "USERDB", RecvGlobalValue.g_iUserDBID );

			// 요청 JSON 데이터를 넣어서 패킷을 만든다.
			string strJSONRequest = jsonRequest.ToString();

			// 서버에 송신 요청한다.
			WebPacketModule.kInst.SendPacket( strPacketName, strJSONRequest, Recv_Packet_GuideSelect );

			collectionSelectNextfunc = func;
		}
		else
		{
			InitCollection();
		}
	}

	/// <summary>
	/// Stores the NPC and item collection arrays in RecvGlobalValue, then sorts every NPC table row
	/// into the camp index by its unique data's iGroup. Example: iGroup 13 gives Camp.Dark and
	/// PartyListSection.Normal. A response that fails to parse leaves g_bNeedCollectionDataLoad
	/// unchanged and never runs the callback.
	/// </summary>
	private void Recv_Packet_GuideSelect( string packet )
	{
		Debug.Log( packet );
		RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon( false );

		Boomlagoon.JSON.JSONObject jsonResponse = Boomlagoon.JSON.JSONObject.Parse( packet );

		if ( jsonResponse != null )
		{
			RecvGlobalValue.g_bNeedCollectionDataLoad = false;

			newItemCount = 0;
			newNpcCount = 0;

			Boomlagoon.JSON.JSONArray arrayNPC = jsonResponse.GetArray( "npccollection" );
			Boomlagoon.JSON.JSONArray arrayItem = jsonResponse.GetArray( "itemcollection" );

			RecvGlobalValue.SetRecvCollectionNpcData( arrayNPC );
			RecvGlobalValue.SetRecvCollectionItemData( arrayItem );

			foreach ( KeyValuePair<int, Dictionary<int, NPCData>> keyValuePair in GameFramework.Instance._NPCTable.GetDataMap() )
			{
				foreach ( KeyValuePair<int, NPCData> data in keyValuePair.Value )
				{
					NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData( data.Value.iUnique );
					if ( uniqueData != null )
					{
						Camp eCampCategory = ( Camp )( uniqueData.iGroup / 10 );
						PartyListSection eCategory = ( PartyListSection )( uniqueData.iGroup % 10 );

						// Section digit 0, e.g. iGroup 20, keeps the NPC out of every list.
						if ( eCategory == PartyListSection.None )
						{
							continue;
						}

						// Creates the camp entry or the section bucket on first use, so buckets
						// exist only for sections that hold at least one NPC.
						if ( m_dicPartyCampSectionListObject.ContainsKey( eCampCategory ) )
						{
							if ( m_dicPartyCampSectionListObject[eCampCategory].ContainsKey( eCategory ) )
							{
								m_dicPartyCampSectionListObject[eCampCategory][eCategory].listNpcData.Add( data.Value );
							}
							else
							{
								Dictionary<PartyListSection, NPCListItem> dicSectionList = new Dictionary<PartyListSection, NPCListItem>();
								NPCListItem item = new NPCListItem();
								item.eCamp = eCampCategory;
								item.eSection = eCategory;
								item.listNpcData = new List<NPCData>();
								item.listNpcData.Add( data.Value );

								m_dicPartyCampSectionListObject[eCampCategory].Add( eCategory, item );
							}
						}
						else
						{
							Dictionary<PartyListSection, NPCListItem> dicSectionList = new Dictionary<PartyListSection, NPCListItem>();
							NPCListItem item = new NPCListItem();
							item.eCamp = eCampCategory;
							item.eSection = eCategory;
							item.listNpcData = new List<NPCData>();
							item.listNpcData.Add( data.Value );

							dicSectionList.Add( eCategory, item );
							m_dicPartyCampSectionListObject.Add( eCampCategory, dicSectionList );
						}
					}
				}
			}

			// The callback runs once, after the index is complete, and is then cleared.
			if ( collectionSelectNextfunc != null )
			{
				collectionSelectNextfunc();
			}
			collectionSelectNextfunc = null;
		}
	}

	/// <summary>
	/// Clones the category template into Grid_Category, names it with at least two digits (5 gives
	/// "05", 21 gives "21") and registers its badge. The sprite lookup uses the unpadded number,
	/// matching the JsonPartySprite keys "1" to "29".
	/// </summary>
	private GameObject categoryInstantiate( int name )
	{
		Transform table = obj_PartyGroup.Find( "Grid_Category" );
		Transform newCategory = GameObject.Instantiate( Collection_Category ) as Transform;
		newCategory.parent = table;
		newCategory.transform.localScale = new Vector3( 1f, 1f, 1f );
		newCategory.name = name.ToString( "00" );
		newCategory.gameObject.SetActive( true );

		if ( !obj_NPC_CampNewIcon.ContainsKey( name ) )
		{
			obj_NPC_CampNewIcon.Add( name, newCategory.FindChild( "Sprite_New" ).gameObject );
		}

		if ( JsonPartySprite.ContainsKey( name.ToString() ) )
		{
			newCategory.FindChild( "Sprite_Checked" ).GetComponent<UISprite>().spriteName = JsonPartySprite[name.ToString()].Str;

			newCategory.GetComponent<UIButton>().normalSprite = JsonPartySprite[name.ToString()].Str;
		}

		return newCategory.gameObject;
	}

	/// <summary>
	/// Hides every category badge, then lights the badge of each category holding an NPC with
	/// status 0 and a non-zero section digit. The badge is fetched by the record's own iGroup with
	/// the dictionary indexer, which throws KeyNotFoundException unless a badge is registered under
	/// that number.
	/// </summary>
	private void SetNewObjectInCampButton()
	{
		foreach ( KeyValuePair<int, GameObject> value in obj_NPC_CampNewIcon )
		{
			value.Value.SetActive( false );
		}

		foreach ( KeyValuePair<int, RecvCollectionNpcData> data in RecvGlobalValue.g_dicRecvCollectionNPCList )
		{
			if ( data.Value.iStatus == 0 )
			{
				NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData( NPCUtil.GetUniqueFromNPCTableID( data.Value.iTableID ) );

				if ( uniqueData != null )
				{
					if ( ( int )( uniqueData.iGroup % 10 ) > 0 )
					{
						int sectionIndex = data.Value.iGroup;
						if ( !obj_NPC_CampNewIcon[sectionIndex].activeInHierarchy )
						{
							obj_NPC_CampNewIcon[sectionIndex].SetActive( true );
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Restores the event handler saved in Awake, hides the panel title and clears the guidebook
	/// button's new flag in SceneMain.
	/// </summary>
	private void OnDestroy()
	{
		instance = null;
		PanelTitle.HidePanelTitle();

		Debug.Log( "New NPC Count : " + newNpcCount );
		Debug.Log( "New Item Count : " + newItemCount );

		SceneMain.newIconSet[SceneMain.LeftMenuName.Button_Guidebook] = false;

		UICamera.genericEventHandler = m_kOldgenericEventHandler;
	}

	/// <summary>
	/// Shows the group for selectedTab and rebuilds its rows unless that tab's refresh flag allows
	/// the current rows to stay. Every exit path starts the ShowLoading(false) fade, and the full
	/// paths end with a forced garbage collection.
	/// </summary>
	public void UpdateUI()
	{
		// Hides each tab badge that has no pending flag and clears the badge and flag of the
		// selected tab, so only the other tab can keep a lit badge.
		for ( int i = 0; i < obj_CategoryNewIcon.Length; i++ )
		{
			if ( !CategoryNewIcon[i] || selectedTab == ( CollectionTab )i )
			{
				obj_CategoryNewIcon[i].SetActive( false );
				CategoryNewIcon[i] = false;
			}
		}

		Transform trans_PartyGroup = transform.Find( "Group_Party" );
		trans_PartyGroup.gameObject.SetActive( selectedTab == CollectionTab.Party );
		Transform trans_ArmorGroup = transform.Find( "Group_Armor" );
		trans_ArmorGroup.gameObject.SetActive( selectedTab == CollectionTab.Armor );

		if ( selectedTab == CollectionTab.Party )
		{
			// The same category was picked again, so the existing rows stay and only the fade
			// finishes.
			if ( !NPCCollectionRefresh )
			{
				StartCoroutine( ShowLoading( false ) );
				GC.Collect();
				GC.WaitForPendingFinalizers();
				return;
			}

			Transform transPartyCollectionList = GameUtil.FindChildRecursiveType<Transform>( trans_PartyGroup, "Panel_CollectionList" );

			if ( transPartyCollectionList == null )
			{
				StartCoroutine( ShowLoading( false ) );
				return;
			}

			// DestroyImmediate drops childCount at once. Destroy defers removal to the end of the
			// frame, so this loop would not end.
			while ( transPartyCollectionList.childCount > 0 )
			{
				DestroyImmediate( transPartyCollectionList.GetChild( 0 ).gameObject );
			}

			// Splits the selection, e.g. 21 gives Camp.Guardian and section 1 (Royal).
			int iCategory = selectedCampCategory / 10;
			int iSection = selectedCampCategory % 10;
			PartyListSection eSection = ( PartyListSection )iSection;
			Camp eCamp = ( Camp )iCategory;
			bool isUpdate = false;
			float fYPos = 0f;

			// no data
			if ( !m_dicPartyCampSectionListObject.ContainsKey( eCamp ) )
			{
				StartCoroutine( ShowLoading( false ) );
				return;
			}

			// Only the bucket whose section equals the selected digit is taken, so listSorting has
			// at most one entry and one section is shown.
			List<NPCListItem> listSorting = new List<NPCListItem>();
			foreach ( KeyValuePair<PartyListSection, NPCListItem> listItem in m_dicPartyCampSectionListObject[eCamp] )
			{
				if ( ( int )listItem.Key == iSection )
				{
					listSorting.Add( listItem.Value );
					break;
				}
			}

			//eSection순으로 정렬
			listSorting.Sort( SortByPartyListSection );

			// Each bucket becomes one list row holding a grid of NPC portraits, and fYPos stacks
			// the rows downwards.
			for ( int i = 0; i < listSorting.Count; i++ )
			{
				Transform newList = GameObject.Instantiate( collectionListItemPrefab ) as Transform;
				newList.parent = transPartyCollectionList;
				newList.localScale = new Vector3( 1f, 1f, 1f );
				newList.localPosition = Vector3.up;
				newList.FindChild( "Armor" ).gameObject.SetActive( false );

				NPCListItem list = new NPCListItem();

				// Counts NPCs that have a collection record. The label's total is the whole bucket
				// size, including entries skipped below.
				int iCollectCount = 0;

				UIGrid grid = GameUtil.FindChildRecursiveType<UIGrid>( newList, "NPC/Grid_Npc" );

				if ( grid == null )
				{
					continue;
				}

				for ( int j = 0; j < listSorting[i].listNpcData.Count; j++ )
				{
					NPCData data = listSorting[i].listNpcData[j];

					if ( data == null )
					{
						continue;
					}

					// Entries marked SkipViewAtCollection get no icon but still count in the
					// label's total.
					if ( data.eNpcExtraType == NPCExtraType.SkipViewAtCollection )
					{
						continue;
					}

					NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData( data.iUnique );

					if ( uniqueData == null )
					{
						continue;
					}

					Transform newNpc = GameObject.Instantiate( collectionNpcPrefab ) as Transform;
					newNpc.parent = grid.transform;
					newNpc.localScale = new Vector3( 1f, 1f, 1f );
					UIButton m_button = newNpc.GetComponent<UIButton>();

					SlotIcon[] m_slotIcon = newNpc.GetComponentsInChildren<SlotIcon>();
					// A portrait is set only when the data has a first prefab, and the button's
					// normal sprite then follows the chosen portrait sprite.
					if ( !string.IsNullOrEmpty( data.GetPrefabs( 0 ) ) )
					{
						GameObject m_icon = GameUtil.SetMultiPortraitLargeSprite<SlotIcon>( m_slotIcon, data.GetPrefabs( 0 ) );
						m_button.tweenTarget = m_icon;
						if ( m_icon != null )
						{
							m_button.normalSprite = m_icon.GetComponent<UISprite>().spriteName;
						}
					}

					#region 락/승급/보상 연출

					Transform transScreenSprite = newNpc.Find( "Sprite_Screen" );
					Transform transNewSprite = newNpc.Find( "Sprite_New" );
					Transform transRewardSprite = newNpc.Find( "Sprite_GetReward" );
					Transform transCompleteSprite = newNpc.Find( "Sprite_Complete" );
					Transform gradeBase = GameUtil.FindChildRecursiveType<Transform>( newNpc, "Group_Grade" );
					Transform gradeSlot = GameUtil.FindChildRecursiveType<Transform>( newNpc, "Group_GradeSlot" );
					Transform m_transSpecialBG = newNpc.Find( "Sprite_Special_BG" );
					m_transSpecialBG.gameObject.SetActive( false );
					Transform m_transSpecialSprite = newNpc.Find( "Sprite_Special" );
					m_transSpecialSprite.gameObject.SetActive( false );
					UILabel m_labelSpecial = newNpc.Find( "Label_Special" ).GetComponent<UILabel>();
					m_labelSpecial.text = StringManager.GetUIString( eUIString.UISTRING_ENCYCLOPEDIA_SPECIAL );
					m_labelSpecial.gameObject.SetActive( false );

					UISprite classSprite = newNpc.Find( "Sprite_Class" ).GetComponent<UISprite>();

					if ( classSprite != null )
					{
						classSprite.spriteName = GameUtil.GetTroopClassSpriteLarge( uniqueData.eTroopClassType );
					}

					UISprite portraitFrame = GameUtil.FindChildRecursiveType<UISprite>( newNpc, "Sprite_Frame" );
					if ( portraitFrame != null )
					{
						portraitFrame.color = GetCampColor( eCamp );
					}

					// 합성에 따른 성급 표시
					int m_maxCount = gradeBase.childCount;
					for ( int k = 0; k < m_maxCount; ++k )
					{
						UISprite m_spriteGrade = GameUtil.FindChildRecursiveType<UISprite>( gradeBase, "Sprite_" + k.ToString() );
						UISprite m_spriteSlot = GameUtil.FindChildRecursiveType<UISprite>( gradeSlot, "Sprite_" + k.ToString() );

						if ( m_spriteSlot != null )
						{
							m_spriteSlot.gameObject.SetActive( false );

							if ( k < uniqueData.iMaxGrade )
							{
								m_spriteSlot.gameObject.SetActive( true );
							}
							else
							{
								DestroyImmediate( m_spriteSlot.gameObject );
							}
						}

						if ( m_spriteGrade != null )
						{
							m_spriteGrade.gameObject.SetActive( false );

							if ( k < data.iGrade )
							{
								m_spriteGrade.gameObject.SetActive( true );
							}
							else
							{
								DestroyImmediate( m_spriteGrade.gameObject );
							}
						}
					}

					// The record's status picks the overlay. No record means locked, and a special
					// NPC then shows the special badge instead of the screen. Status 0 is new and
					// sets isUpdate, 1 adds nothing, and any other value shows the complete
					// sprite. Overlays that are not needed are destroyed rather than hidden.
					RecvCollectionNpcData recvData = null;

					if ( RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey( data.iTableID ) )
					{
						recvData = RecvGlobalValue.g_dicRecvCollectionNPCList[ data.iTableID ];
					}

					if ( recvData != null )
					{
						++iCollectCount;

						if ( recvData.iStatus == 0 )
						{
							isUpdate = true;
							DestroyImmediate( transScreenSprite.gameObject );
							DestroyImmediate( transRewardSprite.gameObject );
							DestroyImmediate( transCompleteSprite.gameObject );

							m_transSpecialBG.gameObject.SetActive( false );
							m_transSpecialSprite.gameObject.SetActive( false );
							m_labelSpecial.gameObject.SetActive( false );

							transNewSprite.gameObject.SetActive( true );
						}
						else if ( recvData.iStatus == 1 )
						{
							DestroyImmediate( transScreenSprite.gameObject );
							DestroyImmediate( transRewardSprite.gameObject );
							DestroyImmediate( transCompleteSprite.gameObject );
							DestroyImmediate( transNewSprite.gameObject );

							m_transSpecialBG.gameObject.SetActive( false );
							m_transSpecialSprite.gameObject.SetActive( false );
							m_labelSpecial.gameObject.SetActive( false );
						}
						else
						{
							DestroyImmediate( transScreenSprite.gameObject );
							DestroyImmediate( transRewardSprite.gameObject );
							DestroyImmediate( transNewSprite.gameObject );

							m_transSpecialBG.gameObject.SetActive( false );
							m_transSpecialSprite.gameObject.SetActive( false );
							m_labelSpecial.gameObject.SetActive( false );

							transCompleteSprite.gameObject.SetActive( true );
						}
					}
					else
					{
						DestroyImmediate( transRewardSprite.gameObject );
						DestroyImmediate( transCompleteSprite.gameObject );
						DestroyImmediate( transNewSprite.gameObject );

						if ( uniqueData.bSpecial )
						{
							DestroyImmediate( transScreenSprite.gameObject );

							m_transSpecialBG.gameObject.SetActive( true );
							m_transSpecialSprite.gameObject.SetActive( true );
							m_labelSpecial.gameObject.SetActive( true );
						}
						else
						{
							m_transSpecialBG.gameObject.SetActive( false );
							m_transSpecialSprite.gameObject.SetActive( false );
							m_labelSpecial.gameObject.SetActive( false );

							transScreenSprite.gameObject.SetActive( true );
						}
					}

					newNpc.GetComponent<ScrollItemChar>().ItemTableID = data.iTableID;

					// Uncollected special NPCs send clicks to OnClickSpecialNpc, and all others
					// send them to OnClickCollectionItem.
					if ( recvData == null && uniqueData.bSpecial )
					{
						newNpc.GetComponent<UIButtonMessage>().target = gameObject;
						newNpc.GetComponent<UIButtonMessage>().functionName = "OnClickSpecialNpc";
					}
					else
					{
						newNpc.GetComponent<UIButtonMessage>().target = gameObject;
						newNpc.GetComponent<UIButtonMessage>().functionName = "OnClickCollectionItem";
					}

					#endregion
				}

				// A top pivot with x reset to 0, then Reposition lays the icons out before their
				// positions are read below.
				grid.pivot = UIWidget.Pivot.Top;
				Vector3 gridPos = grid.transform.localPosition;
				gridPos.x = 0.0f;
				grid.transform.localPosition = gridPos;
				grid.Reposition();

				int iChildCount = grid.transform.childCount;
				// Ceiling division, e.g. 8 icons at 5 per line give 2 lines; maxPerLine must be
				// above zero. The next row starts that many cell heights plus the grid's own y
				// offset further down.
				int lineCount = ( iChildCount + grid.maxPerLine - 1 ) / grid.maxPerLine;
				float cellHeight = grid.cellHeight;
				newList.localPosition = Vector3.up * fYPos;
				fYPos -= Mathf.Abs( grid.transform.localPosition.y ) + lineCount * cellHeight;

				UISprite titleSprite = GameUtil.FindChildRecursiveType<UISprite>( newList, "NPC/Sprite_TitleBackground" );
				UISprite titlGuardiantSprite = GameUtil.FindChildRecursiveType<UISprite>( newList, "NPC/Sprite_GuardianTitleBackground" );
				// Guardian Royal uses its own title background.
				if ( eCamp == Camp.Guardian && eSection == PartyListSection.Royal )
				{
					titleSprite.gameObject.SetActive( false );
					titlGuardiantSprite.gameObject.SetActive( true );
				}
				else
				{
					titleSprite.gameObject.SetActive( true );
					titlGuardiantSprite.gameObject.SetActive( false );
				}

				//카운트 표시
				UILabel countLabel = GameUtil.FindChildRecursiveType<UILabel>( newList, "NPC/Label_Count" );
				GameUtil.SetLabelText( countLabel, iCollectCount.ToString() + "/" + listSorting[i].listNpcData.Count );

				UISprite listTitleBackground = GameUtil.FindChildRecursiveType<UISprite>( newList, "NPC/Sprite_TitleBackground" );

				UILabel listTitle = GameUtil.FindChildRecursiveType<UILabel>( newList, "NPC/Label_ListTitle" );
				// The title string sits at UISTRING_STATUE_CAMP_NAME_1 plus the whole category
				// number, so eUIString needs an entry at each used offset, e.g. base + 21 for
				// Guardian Royal.
				int iBase = ( int )eUIString.UISTRING_STATUE_CAMP_NAME_1;
				int StringIndex = iBase + selectedCampCategory;
				GameUtil.SetLabelText( listTitle, StringManager.GetUIString( ( eUIString )StringIndex ) );

				// Centres a partly filled last row. For example, 8 icons with maxPerLine 5 leave 3
				// in the last row, which shift right by (5 - 3) * 0.5 = 1 cell width. The shift
				// applies only when the icons fill more than one row and the last is not full.
				if ( iChildCount > grid.maxPerLine && iChildCount % grid.maxPerLine != 0 )
				{
					int iremainNpcCount = iChildCount % grid.maxPerLine;
					float fYPosition = ( lineCount - 1 ) * -cellHeight;
					float fPositionOffset = ( grid.maxPerLine - iremainNpcCount ) * 0.5f * grid.cellWidth;
					Transform childList = grid.transform;

					for ( int k = 0; k < childList.childCount; ++k )
					{
						Transform child = childList.GetChild( k );

						// Exact float comparison, which matches only the children that Reposition
						// placed on the last line.
						if ( child.localPosition.y == fYPosition )
						{
							Vector3 childPosition = child.localPosition;
							childPosition.x += fPositionOffset;
							child.localPosition = childPosition;
						}
					}
				}
			}

			transPartyCollectionList.GetComponent<UIScrollView>().ResetPosition();

			// Any new NPC in the built list sends one bulk GuideNpcUpdate for the selected camp,
			// passing -1 as the table ID.
			if ( isUpdate )
			{
				isUpdate = false;

				Send_Packet_GuideNpcUpdate( -1, null );
			}
		}
		else if ( selectedTab == CollectionTab.Armor )
		{
			// With the refresh flag set, existing rows are destroyed before the rebuild. With it
			// clear, a filled list is kept and only an empty one is built.
			Transform transArmorGroup = trans_ArmorGroup.Find( "Panel_CollectionList" );

			if ( ItemCollectionRefresh )
			{
				while ( transArmorGroup.childCount > 0 )
				{
					DestroyImmediate( transArmorGroup.GetChild( 0 ).gameObject );
					ItemCollectionRefresh = false;
				}
			}
			else
			{
				if ( transArmorGroup.childCount > 0 )
				{
					StartCoroutine( ShowLoading( false ) );
					GC.Collect();
					GC.WaitForPendingFinalizers();
					return;
				}
			}

			float fYPos = 0f;

			// One row per CollectionData entry. The list's UIGrid positions all rows after the
			// loop.
			foreach ( KeyValuePair<uint, CollectionData> key in GameFramework.Instance._CollectionTable.GetDataMap() )
			{
				CollectionData collectionData = key.Value;

				Transform newItem = GameObject.Instantiate( collectionListItemPrefab ) as Transform;

				newItem.parent = transArmorGroup;
				newItem.localScale = new Vector3( 1f, 1f, 1f );
				newItem.localPosition = Vector3.up * fYPos;

				newItem.FindChild( "NPC" ).gameObject.SetActive( false );
				newItem.gameObject.AddComponent<ClippingScrollItem>();

				UILabel sceneResultLabel = GameUtil.FindChildRecursiveType<UILabel>( newItem, "Armor/SuccesLabel" );
				GameUtil.SetLabelText( sceneResultLabel, StringManager.GetUIString( eUIString.UISTRING_COLLECTION_ITEM_COMPLETE ) );

				if ( sceneResultLabel != null )
				{
					sceneResultLabel.gameObject.SetActive( false );
				}

				UIGrid gridItem = GameUtil.FindChildRecursiveType<UIGrid>( newItem, "Armor/Grid_Item" );
				while ( gridItem.transform.childCount > 0 )
				{
					DestroyImmediate( gridItem.transform.GetChild( 0 ).gameObject );
				}

				int currCount = 0;

				Transform completeObject = GameUtil.FindChildRecursiveType<Transform>( newItem, "Armor/Sprite_Complete" );

				if ( completeObject != null )
				{
					completeObject.gameObject.SetActive( false );
				}

				UILabel completeLabel = GameUtil.FindChildRecursiveType<UILabel>( completeObject, "Label" );
				GameUtil.SetLabelText( completeLabel, StringManager.GetUIString( eUIString.UISTRING_COMPLETE ) );

				RecvCollectionItemSetData recvData = null;
				int score = 0;
				// Set status 2 shows the complete badge on the row.
				if ( RecvGlobalValue.g_dicRecvCollectionItemList.ContainsKey( ( int )key.Key ) )
				{
					recvData = RecvGlobalValue.g_dicRecvCollectionItemList[( int )key.Key];
					if ( ( int )recvData.iItemSetStatus == 2 )
					{
						if ( sceneResultLabel != null )
						{
							sceneResultLabel.gameObject.SetActive( false );
						}

						if ( completeObject != null )
						{
							completeObject.gameObject.SetActive( true );
						}


					}
				}

				int iCount = 0;

				// Each set lists up to six item table IDs. IDs of 0 or below, and IDs whose table
				// lookup gives no icon, are skipped. Accessories always use grade 1, and a missing
				// grade falls back to 1, which selects the "item bg_1" background.
				for ( int k = 0; k < 6; k++ )
				{
					int itemTableID = collectionData.itemTableIDs[k];

					if ( itemTableID <= 0 )
					{
						continue;
					}

					string itemIconName = null;
					int itemGrade = -1;

					TableType eTableType = GameFramework.Instance.GetTableType( ( uint )itemTableID );

					switch ( eTableType )
					{
						case TableType._Weapon:
							{
								WeaponData weaponData;

								if ( GameFramework.Instance._WeaponTable.GetData( ( uint )itemTableID, out weaponData ) )
								{
									itemIconName = weaponData.IconImage;
									itemGrade = weaponData.Grade;
								}
							}
							break;

						case TableType._Armor:
							{
								ArmorData rmorData;

								if ( GameFramework.Instance._ArmorTable.GetData( ( uint )itemTableID, out rmorData ) )
								{
									itemIconName = rmorData.IconImage;
									itemGrade = rmorData.Grade;
								}
							}
							break;

						case TableType._Accesory:
							{
								AccessoryData accessoryData;

								if ( GameFramework.Instance._AccessoryTable.GetData( ( uint )itemTableID, out accessoryData ) )
								{
									itemIconName = accessoryData.IconImage;
									itemGrade = 1;
								}
							}
							break;
					}

					if ( string.IsNullOrEmpty( itemIconName ) )
					{
						continue;
					}

					if ( itemGrade < 0 )
					{
						itemGrade = 1;
					}

					Transform newItemIcon = GameObject.Instantiate( collectionItemPrefab ) as Transform;

					newItemIcon.parent = gridItem.transform;
					newItemIcon.localScale = new Vector3( 1f, 1f, 1f );

					UISprite spriteIcon = GameUtil.FindChildRecursiveType<UISprite>( newItemIcon, "Sprite_Icon" );
					UIButton button = newItemIcon.GetComponent<UIButton>();
					button.normalSprite = itemIconName;

					UISprite spritePropertyType = GameUtil.FindChildRecursiveType<UISprite>( newItemIcon, "Sprite_PropertyBG" );
					GameUtil.SetUISprite( spritePropertyType, "item bg_" + itemGrade.ToString() );

					Transform transformScreenSprite = newItemIcon.Find( "Sprite_Screen" );
					Transform transformNewSprite = newItemIcon.Find( "Sprite_New" );
					transformScreenSprite.gameObject.SetActive( false );
					transformNewSprite.gameObject.SetActive( false );

					// The record key is the table ID minus GameUtil.GetLevel of it; e.g. if
					// GetLevel returned 3 for 1003, the key would be 1000. An owned item counts in
					// currCount and shows the new badge at status 0, and a missing one is
					// screened.
					if ( recvData != null )
					{
						int level = itemTableID - GameUtil.GetLevel( itemTableID );

						if ( recvData.ItemList.ContainsKey( level ) )
						{
							if ( recvData.ItemList[level].iStatus == 0 )
							{
								transformNewSprite.gameObject.SetActive( true );
							}

							currCount++;
						}
						else
						{
							transformScreenSprite.gameObject.SetActive( true );
							score++;
						}
					}
					else
					{
						transformScreenSprite.gameObject.SetActive( true );
					}

					// OnClickCollectionItem reads the set index and table ID stored here to find
					// the record.
					newItemIcon.GetComponent<ScrollItemChar>().ItemCollectionSetIndex = ( int )collectionData.id;
					newItemIcon.GetComponent<ScrollItemChar>().ItemTableID = itemTableID;
					newItemIcon.GetComponent<UIButtonMessage>().target = gameObject;
					SlotIcon m_slotIcon = newItemIcon.gameObject.AddComponent<SlotIcon>();
					m_slotIcon.UpdateTooltipInfo( itemTableID, this.gameObject, false, false );

					iCount++;
				}

				gridItem.Reposition();

				Transform innerNewItem = newItem.FindChild( "Armor" );
				UILabel labelTitle = GameUtil.FindChildRecursiveType<UILabel>( innerNewItem, "Label_Title" );

				GameUtil.SetLabelText( labelTitle, collectionData.name );

				UILabel labelCount = GameUtil.FindChildRecursiveType<UILabel>( innerNewItem, "Label_Count" );
				// currCount counts owned items and iCount counts the icons shown, so skipped IDs
				// are in neither.
				GameUtil.SetLabelText( labelCount, currCount + "/" + iCount );

				Transform giftBtn = innerNewItem.Find( "Button_Reward" );
				giftBtn.GetComponent<UIButtonMessage>().target = gameObject;
				giftBtn.GetComponent<ScrollItemChar>().ItemTableID = ( int )collectionData.id;

				Transform labelGift = giftBtn.Find( "Label_Title" );
				labelGift.GetComponent<UILabel>().text = StringManager.GetUIString( eUIString.UISTRING_REWARD );

				Transform labelGold = giftBtn.transform.Find( "Label_Count" );
				labelGold.GetComponent<UILabel>().text = collectionData.rewardValue.ToString();

				Transform m_transScreenSprite = giftBtn.transform.Find( "Sprite_Screen" );

				UISprite m_sprIcon = GameUtil.FindChildRecursiveType<UISprite>( giftBtn, "Sprite_Icon" );
				// After the icon is set, its width follows the sprite's aspect ratio at the fixed
				// height.
				GameUtil.SetUISprite( m_sprIcon, m_arr_strRewardSpriteIconNames[collectionData.rewardType] );

				if ( m_sprIcon != null )
				{
					float fRatio = GameUtil.GetSpriteAspectValue( m_sprIcon );
					m_sprIcon.width = ( int )( m_sprIcon.height * fRatio );
				}

				giftBtn.gameObject.SetActive( true );
				m_transScreenSprite.gameObject.SetActive( false );

				// Reward button states: status 0 disabled and screened, 1 enabled, and 2 hidden.
				// Recv_Packet_GuideItemComplete sets 2 after a claim, and a set with no server
				// record is treated like 0.
				if ( recvData != null )
				{
					switch ( recvData.iItemSetStatus )
					{
						case 0:
							GameUtil.NGUI_Button_Enable( giftBtn, false, false );
							m_transScreenSprite.gameObject.SetActive( true );
							break;
						case 1:
							GameUtil.NGUI_Button_Enable( giftBtn, true, false );
							break;
						case 2:
							giftBtn.gameObject.SetActive( false );
							break;
					}
				}
				else
				{
					GameUtil.NGUI_Button_Enable( giftBtn, false, false );
					m_transScreenSprite.gameObject.SetActive( true );
				}
			}

			transArmorGroup.GetComponent<UIScrollView>().ResetPosition();
			transArmorGroup.GetComponent<UIGrid>().Reposition();
		}

		// The collection tutorial starts once per panel when LocalDataUtil reports it not yet
		// started, and tutorialStart blocks repeats.
		if ( !LocalDataUtil.TutorialStart( TutorialType.Collection ) && !tutorialStart )
		{
			tutorialStart = true;
			StartTutorial();
		}

		// GC.Collect followed by WaitForPendingFinalizers runs synchronously after the many
		// destroyed objects, so this frame waits for it.
		StartCoroutine( ShowLoading( false ) );
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	/// <summary>
	/// Dark and Guardian get fixed colour values, and Light or any other value gets white.
	/// </summary>
	private Color GetCampColor( Camp camp )
	{
		Color color = Color.white;

		if ( camp == Camp.Dark )
		{
			color = new Color32( 177, 0, 255, 255 );
		}
		else if ( camp == Camp.Guardian )
		{
			color = new Color32( 255, 255, 0, 255 );
		}
		else
		{
			color = Color.white;
		}

		return color;
	}

	/// <summary>
	/// Leaves NPCCollectionRefresh untouched, so returning to this tab keeps existing rows unless a
	/// category change asked for a rebuild.
	/// </summary>
	private void OnClickTabParty()
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );
		selectedTab = CollectionTab.Party;
		CategoryNewIcon[( int )CollectionTab.Party] = false;
		obj_CategoryNewIcon[( int )CollectionTab.Party].SetActive( false );
		UpdateUI();
	}

	/// <summary>
	/// Clears ItemCollectionRefresh before UpdateUI, so already built armor rows are reused. It
	/// also advances the tutorial, whose step 12 points at this tab.
	/// </summary>
	private void OnClickTabArmor()
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );
		selectedTab = CollectionTab.Armor;
		ItemCollectionRefresh = false;
		CategoryNewIcon[( int )CollectionTab.Armor] = false;
		obj_CategoryNewIcon[( int )CollectionTab.Armor].SetActive( false );
		UpdateUI();

		NextTutorial();
	}

	/// <summary>
	/// The button name must parse as an int, e.g. "05" gives 5. Clicking the selected category
	/// keeps the rows, and any other category rebuilds them.
	/// </summary>
	private void OnClickNpcCampCategory( GameObject obj )
	{
		if ( !obj.GetComponent<UIToggle>().value )
		{
			obj.GetComponent<UIToggle>().value = true;
		}

		int iCampCategory = Convert.ToInt32( obj.name );

		if ( selectedCampCategory == iCampCategory )
		{
			NPCCollectionRefresh = false;
		}
		else
		{
			NPCCollectionRefresh = true;
		}
		selectedCampCategory = iCampCategory;

		UpdateUI();
	}

	/// <summary>
	/// Same selection logic as OnClickNpcCampCategory but takes the number directly.
	/// InitCollectionNew calls it, and it is public.
	/// </summary>
	public void OnClickNpcCampCategoryNew( int iCategory )
	{
		if ( selectedCampCategory == iCategory )
		{
			NPCCollectionRefresh = false;
		}
		else
		{
			NPCCollectionRefresh = true;
		}

		selectedCampCategory = iCategory; // Collect_Camp_Category_0[i] 이런 형식으로 되어 있기에, 그 숫자를 넣어줌

		UpdateUI();
	}

	/// <summary>
	/// Suppressed while the tutorial runs.
	/// </summary>
	private void OnClickSpecialNpc()
	{
		if ( !tutorialStart )
		{
			DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_ENCYCLOPEDIA_SPECIAL_INFO, null, null );
		}
	}

	/// <summary>
	/// An NPC click opens partyInfoPanel and hides the list, and an NPC with status 0 also sends
	/// GuideNpcUpdate for its camp. An item click sends GuideItemUpdate only when its record exists
	/// with status 0. Either way the button's new badge is destroyed and the tutorial advances.
	/// </summary>
	private void OnClickCollectionItem( GameObject buttonObject )
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );

		int iItemTableId = buttonObject.GetComponent<ScrollItemChar>().ItemTableID;

		if ( GameFramework.Instance.GetTableType( ( uint )iItemTableId ) == TableType._NPC )
		{
			if ( RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey( iItemTableId ) )
			{
				// Kept so the response handler can advance this record's status.
				collectionDataForUpdate = RecvGlobalValue.g_dicRecvCollectionNPCList[iItemTableId];

				switch ( collectionDataForUpdate.iStatus )
				{
					case 0:
						Send_Packet_GuideNpcUpdate( iItemTableId, null ); // 도감 정보 갱신
						partyInfoPanel.ShowPanel( iItemTableId );
						break;

					case 1:
						partyInfoPanel.ShowPanel( iItemTableId );
						break;

					case 2:
						partyInfoPanel.ShowPanel( iItemTableId );
						break;

					case 3:
						partyInfoPanel.ShowPanel( iItemTableId );
						break;
				}
			}
			else
			{
				partyInfoPanel.ShowPanel( iItemTableId );
			}

			ShowPartyGroup( false );
		}
		else
		{
			int itemSetIndex = buttonObject.GetComponent<ScrollItemChar>().ItemCollectionSetIndex;
			int level = iItemTableId - GameUtil.GetLevel( iItemTableId ); // 1강 달성

			if ( RecvGlobalValue.g_dicRecvCollectionItemList.ContainsKey( itemSetIndex ) &&
				 RecvGlobalValue.g_dicRecvCollectionItemList[itemSetIndex].ItemList.ContainsKey( level ) )
			{
				collectionDataForUpdate = RecvGlobalValue.g_dicRecvCollectionItemList[itemSetIndex].ItemList[level];

				switch ( collectionDataForUpdate.iStatus )
				{
					case 0:
						Send_Packet_GuideItemUpdate( itemSetIndex, iItemTableId );
						break;

					case 1:
						break;
				}
			}
		}

		UISprite newIcon = GameUtil.FindChildRecursiveType<UISprite>( buttonObject.transform, "Sprite_New" );
		if ( newIcon != null )
		{
			DestroyImmediate( newIcon.gameObject );
		}

		NextTutorial();
	}

	/// <summary>
	/// Ignores IDs missing from the collection table. Otherwise it shows the loading icon, which
	/// Recv_Packet_GuideItemComplete hides, and has UpdateUI run on success.
	/// </summary>
	private void OnClickReward( GameObject buttonObject )
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );

		int iCollectionID = buttonObject.GetComponent<ScrollItemChar>().ItemTableID;
		CollectionData collectionData;

		if ( !GameFramework.Instance._CollectionTable.GetData( ( uint )iCollectionID, out collectionData ) )
		{
			return;
		}

		DataLoadingIcon.ShowLoadingIcon( true );

		Send_Packet_GuideItemComplete( iCollectionID, UpdateUI );
	}

	public void OnClickClose()
	{
		GameFramework.Instance.Panel_close( string.Empty, PanelType.None );
	}

	/// <summary>
	/// Returns early while a tutorial guide exists.
	/// </summary>
	private void CloseCallBack()
	{
		if ( tutorial_guide != null )
		{
			return;
		}

		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CANCEL1 );

		GameFramework.Instance.Panel_close( "remove", PanelType.None );
		Destroy( gameObject );
	}

	/// <summary>
	/// Ignored once a scene exit is flagged. Otherwise it records PanelType.Collection in
	/// SceneMain.reservedPanel before loading the shop scene.
	/// </summary>
	private void OnClickShop()
	{
		if ( RecvGlobalValue.g_bIsSceneOut )
		{
			return;
		}

		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );

		SceneMain.reservedPanel = PanelType.Collection;
		GameFramework.Instance.GotoScene( "SceneShop", false );
	}

	private void OnButtonHelp()
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CLICK1 );

		string cancel = StringManager.GetUIString( eUIString.UISTRING_BUTTON4 );
		string aciquire = StringManager.GetUIString( eUIString.UISTRING_TO_STRONG );
		DynamicBallonMsg.ShowBallonBoxTwoBtnPivotMsg( StringManager.GetGameMessageFeed( eGameMessage.MESSAGE_BALLON_HELP_COLLECTION ), cancel, aciquire,
													 UIWidget.Pivot.Left, DynamicBallonMsg.HideBallonBox, DynamicBallonMsg.ShowGrowGuide );
	}

	/// <summary>
	/// Goes through the static instance, so it targets whichever panel is live. The table ID
	/// reaches the list through SendMessage, and DontRequireReceiver means no error if nothing
	/// handles SetAquireList.
	/// </summary>
	public void OpenAcquirePanel( int iTableID )
	{
		Transform AcquireList = GameObject.Instantiate( instance.AcquireListPrefab ) as Transform;
		AcquireList.parent = instance.transform;
		AcquireList.localScale = new Vector3( 1f, 1f, 1f );
		AcquireList.SendMessage( "SetAquireList", iTableID, SendMessageOptions.DontRequireReceiver );
	}

	/// <summary>
	/// Copies the stage row into the dungeon map's static settings before switching scene. An
	/// unknown stage ID does nothing.
	/// </summary>
	public void AcquireGotoDungeonFunc( int stageID )
	{
		StageData stage;

		if ( GameFramework.Instance._StageTable.GetData( ( uint )stageID, out stage ) )
		{
			RecvGlobalValue.g_iStartDungeonTableID = stageID;
			DungeonMapPanel.DifficultyValue = ( DungeonDifficulty )stage.iStageDifficulty;
			DungeonMapPanel.isArea = true;
			DungeonMapPanel.isReady = true;
			DungeonMapPanel.isLastStagePlay = false;
			UIPanel_StageInfo.g_bCloseReadyPanel = true;

			// 파티 편성 패널로 이동
			GameFramework.Instance.GotoDungeonScene();
		}
	}

	/// <summary>
	/// Gathers every NPC of the selected camp, across all its sections, whose record has status 0,
	/// and sends them in one request. When none qualify nothing is sent, and func is not stored.
	/// </summary>
	private void Send_Packet_GuideNpcUpdate( int tableID, NPCCompleteNextFunc func )
	{
		if ( GlobalVersionDefine.g_bIsNetwork )
		{
			string strPacketName = "Packet_GuideNpcUpdate";

			Boomlagoon.JSON.JSONObject jsonRequest = new Boomlagoon.JSON.JSONObject();
			jsonRequest.Add( "USERKEY", RecvGlobalValue.g_iUserID );
			jsonRequest.Add( "USERDB", RecvGlobalValue.g_iUserDBID );
			jsonRequest.Add( "SESSION", RecvGlobalValue.g_iSessionID );

			// Only the camp digit is used, so the request covers sections that the list is not
			// showing.
			Camp iCampCategory = ( Camp )( selectedCampCategory / 10 );
			Boomlagoon.JSON.JSONArray arrayNpcTableId = new Boomlagoon.JSON.JSONArray();
			if ( m_dicPartyCampSectionListObject.ContainsKey( iCampCategory ) )
			{
				foreach ( KeyValuePair<PartyListSection, NPCListItem> npcList in m_dicPartyCampSectionListObject[iCampCategory] )
				{
					List<NPCData> list = npcList.Value.listNpcData;

					if ( list != null )
					{
						for ( int i = 0; i < list.Count; ++i )
						{
							if ( RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey( list[i].iTableID ) &&
								 RecvGlobalValue.g_dicRecvCollectionNPCList[list[i].iTableID].iStatus == 0 )
							{
								arrayNpcTableId.Add( list[i].iTableID );
							}
						}
					}
				}
			}

			jsonRequest.Add( "NPC_LIST", arrayNpcTableId );

			if ( arrayNpcTableId.Length > 0 )
			{
				// 요청 JSON 데이터를 넣어서 패킷을 만든다.
				string strJSONRequest = jsonRequest.ToString();

				// 서버에 송신 요청한다.
				NpcCompleteNextfunc = func;
				WebPacketModule.kInst.SendPacket( strPacketName, strJSONRequest, Recv_Packet_GuideNpcUpdate, null );
				DataLoadingIcon.ShowLoadingIcon( true );
			}
		}
	}

	/// <summary>
	/// On result 1, m_iRewardTableID above zero only lowers newNpcCount and advances
	/// collectionDataForUpdate. Otherwise every status 0 NPC of the selected camp becomes 1
	/// locally, matching what the request sent, the camp badge is hidden and the callback runs. On
	/// -4 the record is removed and the list is rebuilt. On -1 and -100 control passes to
	/// ExceptionCall and the method returns before the pending state is cleared.
	/// </summary>
	private void Recv_Packet_GuideNpcUpdate( string packet )
	{
		Debug.Log( packet );
		DataLoadingIcon.ShowLoadingIcon( false );

		Boomlagoon.JSON.JSONObject jsonResponse = Boomlagoon.JSON.JSONObject.Parse( packet );

		if ( jsonResponse != null )
		{
			if ( jsonResponse.ContainsKey( "result" ) )
			{
				int iResult = ( int )jsonResponse.GetNumber( "result" );

				if ( iResult == 1 )
				{
					if ( m_iRewardTableID > 0 ) // 도감 상세페이지에서 정보 갱신, 정보 갱신과 함께 뱃지  붙어있으면 삭제
					{
						--newNpcCount;

						if ( collectionDataForUpdate != null )
						{
							collectionDataForUpdate.iStatus += 1;
						}
					}
					else // 도감 목록페이지에서 진입시 정보 갱신
					{
						foreach ( KeyValuePair<int, RecvCollectionNpcData> data in RecvGlobalValue.g_dicRecvCollectionNPCList )
						{
							NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData( NPCUtil.GetUniqueFromNPCTableID( data.Value.iTableID ) );

							if ( uniqueData != null )
							{
								if ( uniqueData.iGroup / 10 == selectedCampCategory / 10 &&
									 data.Value.iStatus == 0 )
								{
									data.Value.iStatus = 1;
								}
							}
						}

						if ( collectionDataForUpdate != null )
						{
							// Advanced only if the camp loop above has not already moved it to 1,
							// so it cannot skip to 2.
							if ( collectionDataForUpdate.iStatus == 0 )
							{
								collectionDataForUpdate.iStatus += 1;
							}
						}

						// The indexer needs a badge registered under selectedCampCategory.
						obj_NPC_CampNewIcon[selectedCampCategory].SetActive( false );

						if ( NpcCompleteNextfunc != null )
						{
							NpcCompleteNextfunc();
						}
						NpcCompleteNextfunc = null;
					}
				}
				else if ( iResult == -1 )
				{
					GameFramework.Instance.ExceptionCall();
					return;
				}
				else if ( iResult == -4 )
				{
					if ( RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey( m_iRewardTableID ) )
					{
						RecvGlobalValue.g_dicRecvCollectionNPCList.Remove( m_iRewardTableID );
					}

					NPCCollectionRefresh = true;
					UpdateUI();
				}
				else if ( iResult == -100 )
				{
					GameFramework.Instance.ExceptionCall( eGameMessage.MESSAGE_NEW_CONNECT );
					return;
				}
			}
		}

		m_iRewardTableID = 0;
		collectionDataForUpdate = null;
	}

	/// <summary>
	/// Stores the set ID and item table ID for the handler and sends both. Offline, nothing happens
	/// and nothing is stored.
	/// </summary>
	private void Send_Packet_GuideItemUpdate( int SetID, int id )
	{
		if ( GlobalVersionDefine.g_bIsNetwork )
		{
			rewardItemCollectionID = SetID;
			m_iRewardTableID = id;

			string strPacketName = "Packet_GuideItemUpdate";

			Boomlagoon.JSON.JSONObject jsonRequest = new Boomlagoon.JSON.JSONObject();
			jsonRequest.Add( "USERKEY", RecvGlobalValue.g_iUserID );
			jsonRequest.Add( "USERDB", RecvGlobalValue.g_iUserDBID );
			jsonRequest.Add( "SESSION", RecvGlobalValue.g_iSessionID );
			jsonRequest.Add( "ITEMID", id );
			jsonRequest.Add( "CID", SetID );

			// 요청 JSON 데이터를 넣어서 패킷을 만든다.
			string strJSONRequest = jsonRequest.ToString();

			// 서버에 송신 요청한다.
			WebPacketModule.kInst.SendPacket( strPacketName, strJSONRequest, Recv_Packet_GuideItemUpdate, null );
		}
	}

	/// <summary>
	/// Result 1 lowers newItemCount and advances the clicked record. Result -2 rebuilds the armor
	/// tab. Result -4 removes the entry keyed by the stored table ID from its set and rebuilds. The
	/// pending IDs reset afterwards except on -1 and -100, which return early.
	/// </summary>
	private void Recv_Packet_GuideItemUpdate( string packet )
	{
		Debug.Log( packet );

		Boomlagoon.JSON.JSONObject jsonResponse = Boomlagoon.JSON.JSONObject.Parse( packet );

		if ( jsonResponse != null )
		{
			if ( jsonResponse.ContainsKey( "result" ) )
			{
				int iResult = ( int )jsonResponse.GetNumber( "result" );

				if ( iResult == 1 )
				{
					--newItemCount;

					if ( collectionDataForUpdate != null )
					{
						collectionDataForUpdate.iStatus += 1;
					}
				}
				else if ( iResult == -1 )
				{
					GameFramework.Instance.ExceptionCall();
					return;
				}
				else if ( iResult == -2 )
				{
					ItemCollectionRefresh = true;

					UpdateUI();
				}
				else if ( iResult == -4 )
				{
					if ( RecvGlobalValue.g_dicRecvCollectionItemList.ContainsKey( rewardItemCollectionID ) &&
						 RecvGlobalValue.g_dicRecvCollectionItemList[rewardItemCollectionID].ItemList.ContainsKey( m_iRewardTableID ) )
					{
						RecvGlobalValue.g_dicRecvCollectionItemList[rewardItemCollectionID].ItemList.Remove( m_iRewardTableID );
					}

					ItemCollectionRefresh = true;
					UpdateUI();
				}
				else if ( iResult == -100 )
				{
					GameFramework.Instance.ExceptionCall( eGameMessage.MESSAGE_NEW_CONNECT );
					return;
				}
			}
		}

		m_iRewardTableID = 0;
		rewardItemCollectionID = 0;
		collectionDataForUpdate = null;
	}

	/// <summary>
	/// Asks the server for an NPC's completion reward. The handler reads m_iRewardTableID and
	/// collectionDataForUpdate, which this method does not set, so callers must set them first.
	/// </summary>
	private void Send_Packet_GuideNpcComplete( int tableID, NPCCompleteNextFunc func = null )
	{
		if ( GlobalVersionDefine.g_bIsNetwork )
		{
			string strPacketName = "Packet_GuideNpcComplete";

			Boomlagoon.JSON.JSONObject jsonRequest = new Boomlagoon.JSON.JSONObject();
			jsonRequest.Add( "USERKEY", RecvGlobalValue.g_iUserID );
			jsonRequest.Add( "USERDB", RecvGlobalValue.g_iUserDBID );
			jsonRequest.Add( "SESSION", RecvGlobalValue.g_iSessionID );
			jsonRequest.Add( "NPCID", tableID );


			// 요청 JSON 데이터를 넣어서 패킷을 만든다.
			string strJSONRequest = jsonRequest.ToString();

			// 서버에 송신 요청한다.
			WebPacketModule.kInst.SendPacket( strPacketName, strJSONRequest, Recv_Packet_GuideNpcComplete );
			NpcCompleteNextfunc = func;
		}
	}

	/// <summary>
	/// Result 1 adds rewardgarnet to iJuwel, advances the record and runs the callback. Result 2
	/// forces status 3, result -3 resets status to 1 and result -4 removes the record; each of
	/// these rebuilds the party list and shows a message.
	/// </summary>
	private void Recv_Packet_GuideNpcComplete( string packet )
	{
		Debug.Log( packet );
		DataLoadingIcon.ShowLoadingIcon( false );

		Boomlagoon.JSON.JSONObject jsonResponse = Boomlagoon.JSON.JSONObject.Parse( packet );

		if ( jsonResponse != null )
		{
			if ( jsonResponse.ContainsKey( "result" ) )
			{
				int iResult = ( int )jsonResponse.GetNumber( "result" );

				if ( iResult == 1 )
				{
					if ( jsonResponse.ContainsKey( "rewardgarnet" ) )
					{
						int iRewardValue = ( int )jsonResponse.GetNumber( "rewardgarnet" );
						// The top bar is refreshed so the new total shows at once.
						RecvGlobalValue.g_kRecvUserData.iJuwel += iRewardValue;
						TopMenuPanel.UpdateUI();
						ServiceManager.kInst.MarbleLog_Mission( 1, null, iRewardValue, 0, 0 );
					}

					if ( collectionDataForUpdate != null )
					{
						collectionDataForUpdate.iStatus += 1;
					}

					if ( NpcCompleteNextfunc != null )
					{
						NpcCompleteNextfunc();
					}
					NpcCompleteNextfunc = null;
				}
				else if ( iResult == 2 ) // 이미 수령함
				{
					if ( RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey( m_iRewardTableID ) )
					{
						RecvGlobalValue.g_dicRecvCollectionNPCList[m_iRewardTableID].iStatus = 3;
					}

					if ( collectionDataForUpdate != null )
					{
						collectionDataForUpdate.iStatus += 1;
					}

					NPCCollectionRefresh = true;
					UpdateUI();

					DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_GUILD_REWARD_ALREADY_GETREWARD, eMessageBox.MSG_TYPE_OK, null, null, null );
					m_iRewardTableID = 0;
				}
				else if ( iResult == -1 )
				{
					GameFramework.Instance.ExceptionCall();
					return;
				}
				else if ( iResult == -3 )
				{
					if ( collectionDataForUpdate != null )
					{
						collectionDataForUpdate.iStatus = 1;
					}
					else if ( RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey( m_iRewardTableID ) )
					{
						RecvGlobalValue.g_dicRecvCollectionNPCList[m_iRewardTableID].iStatus = 1;
					}

					NPCCollectionRefresh = true;
					UpdateUI();

					DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_COLLECTION_NPC_COMPLETE_ERROR_M3, eMessageBox.MSG_TYPE_OK, null, null, null );
					m_iRewardTableID = 0;
				}
				else if ( iResult == -4 )
				{

					if ( RecvGlobalValue.g_dicRecvCollectionNPCList.ContainsKey( m_iRewardTableID ) )
					{
						RecvGlobalValue.g_dicRecvCollectionNPCList.Remove( m_iRewardTableID );
					}

					NPCCollectionRefresh = true;
					UpdateUI();

					DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_COLLECTION_NPC_COMPLETE_ERROR_M4, eMessageBox.MSG_TYPE_OK, null, null, null );
					m_iRewardTableID = 0;
				}
				else if ( iResult == -100 )
				{
					GameFramework.Instance.ExceptionCall( eGameMessage.MESSAGE_NEW_CONNECT );
					return;
				}
			}
		}

		collectionDataForUpdate = null;
	}

	/// <summary>
	/// Keeps collectionID for the handler, which marks that set as status 2 on success.
	/// </summary>
	private void Send_Packet_GuideItemComplete( int collectionID, ItemCompleteNextFunc func = null )
	{
		if ( GlobalVersionDefine.g_bIsNetwork )
		{
			string strPacketName = "Packet_GuideItemComplete";

			Boomlagoon.JSON.JSONObject jsonRequest = new Boomlagoon.JSON.JSONObject();
			jsonRequest.Add( "USERKEY", RecvGlobalValue.g_iUserID );
			jsonRequest.Add( "USERDB", RecvGlobalValue.g_iUserDBID );
			jsonRequest.Add( "SESSION", RecvGlobalValue.g_iSessionID );
			jsonRequest.Add( "INDEX", collectionID );

			// 요청 JSON 데이터를 넣어서 패킷을 만든다.
			string strJSONRequest = jsonRequest.ToString();

			// 서버에 송신 요청한다.
			WebPacketModule.kInst.SendPacket( strPacketName, strJSONRequest, Recv_Packet_GuideItemComplete );
			itemCompleteNextfunc = func;
			rewardItemCollectionID = collectionID;
		}
	}

	/// <summary>
	/// Results 1 and 2 set the set's status to 2, which hides its reward button on the next armor
	/// rebuild. The reward type chooses which user total grows, and Stat changes none. On the armor
	/// tab only the refresh flag is set, and itemCompleteNextfunc does the rebuild. Results -3 and
	/// -4 reload character info once the message box is confirmed. Every path hides the loading
	/// icon.
	/// </summary>
	private void Recv_Packet_GuideItemComplete( string packet )
	{
		Debug.Log( packet );

		Boomlagoon.JSON.JSONObject jsonResponse = Boomlagoon.JSON.JSONObject.Parse( packet );

		if ( jsonResponse != null )
		{
			if ( jsonResponse.ContainsKey( "result" ) )
			{
				int iResult = ( int )jsonResponse.GetNumber( "result" );

				if ( iResult == 1 )
				{
					if ( RecvGlobalValue.g_dicRecvCollectionItemList.ContainsKey( rewardItemCollectionID ) )
					{
						RecvGlobalValue.g_dicRecvCollectionItemList[rewardItemCollectionID].iItemSetStatus = 2;
					}

					if ( jsonResponse.ContainsKey( "rewardtype" ) )
					{
						int iRewardType = ( int )jsonResponse.GetNumber( "rewardtype" );
						// rewardvalue is read only when rewardtype is present.
						int iRewardValue = ( int )jsonResponse.GetNumber( "rewardvalue" );

						switch ( iRewardType )
						{
							case ( int )CollectionRewardType.SpecialPoint:
								RecvGlobalValue.g_kRecvUserData.iSpecialPoint += iRewardValue;
								break;
							case ( int )CollectionRewardType.Gold:
								RecvGlobalValue.g_kRecvUserData.iGold += iRewardValue;
								break;
							case ( int )CollectionRewardType.Garnet:
								RecvGlobalValue.g_kRecvUserData.iJuwel += iRewardValue;
								break;
							case ( int )CollectionRewardType.Stat:
								break;
						}

						DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_COLLECTION_GET_ITEMREWARD_ALARM, null, null );
						ServiceManager.kInst.MarbleLog_Mission( 2, null, 0, iRewardType, iRewardValue );
						TopMenuPanel.UpdateUI();
					}

					if ( ( int )selectedTab == ( int )CollectionTab.Party )
					{
						partyInfoPanel.SendMessage( "UpdateUI" );
					}
					else
					{
						ItemCollectionRefresh = true;
					}

					if ( itemCompleteNextfunc != null )
					{
						itemCompleteNextfunc();
					}
					itemCompleteNextfunc = null;
				}
				else if ( iResult == 2 ) // 이미 수령함
				{
					if ( RecvGlobalValue.g_dicRecvCollectionItemList.ContainsKey( rewardItemCollectionID ) )
					{
						RecvGlobalValue.g_dicRecvCollectionItemList[rewardItemCollectionID].iItemSetStatus = 2;
					}

					if ( ( int )selectedTab == ( int )CollectionTab.Party )
					{
						partyInfoPanel.SendMessage( "UpdateUI" );
					}
					else
					{
						ItemCollectionRefresh = true;
						UpdateUI();

						DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_GUILD_REWARD_ALREADY_GETREWARD, null, null );
					}
				}
				else if ( iResult == -3 )
				{
					m_iRewardTableID = 0;
					rewardItemCollectionID = 0;

					DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_COLLECTION_ITEM_COMPLETE_ERROR_M3, eMessageBox.MSG_TYPE_OK, ItemErrorCharInfoReload );
				}
				else if ( iResult == -4 )
				{
					m_iRewardTableID = 0;
					rewardItemCollectionID = 0;

					DynamicUIManager.ShowMessageBox( eGameMessage.MESSAGE_COLLECTION_NPC_COMPLETE_ERROR_M4, eMessageBox.MSG_TYPE_OK, ItemErrorCharInfoReload );
				}
				else if ( iResult == -1 )
				{
					GameFramework.Instance.ExceptionCall();
					DataLoadingIcon.ShowLoadingIcon( false );

					return;
				}
				else if ( iResult == -100 )
				{
					GameFramework.Instance.ExceptionCall( eGameMessage.MESSAGE_NEW_CONNECT );
					DataLoadingIcon.ShowLoadingIcon( false );

					return;
				}
			}
		}
		DataLoadingIcon.ShowLoadingIcon( false );
	}

	/// <summary>
	/// Clears g_bNeedRefreshInfo, then requests character info and rebuilds the list in the
	/// callback.
	/// </summary>
	private void ItemErrorCharInfoReload()
	{
		RecvGlobalValue.g_bNeedRefreshInfo = false;
		CommonWebPacketProcess.kInst.Send_Packet_CharInfo( ItemCollectionRefreshAll );
	}

	/// <summary>
	/// Sets only the party refresh flag, so armor rows rebuild only if their own flag is already
	/// set.
	/// </summary>
	private void ItemCollectionRefreshAll()
	{
		NPCCollectionRefresh = true;
		UpdateUI();
	}

	/// <summary>
	/// Public entry for fading the loading group in or out.
	/// </summary>
	public void isLoading( bool isShow )
	{
		StartCoroutine( ShowLoading( isShow ) );
	}

	/// <summary>
	/// Moves Group_Loading alpha by 0.05 at the end of each frame until it passes its bound or
	/// loadingFlag changes direction. A fade-in from 0 takes about 20 to 21 frames, because the
	/// loop runs while alpha is at most 1.
	/// </summary>
	private IEnumerator ShowLoading( bool isShow )
	{
		loadingFlag = isShow;

		if ( isShow )
		{
			float m_alpha = Group_Loading.alpha;
			while ( m_alpha <= 1f && loadingFlag )
			{
				m_alpha += 0.05f;
				Group_Loading.alpha = m_alpha;
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			float m_alpha = Group_Loading.alpha;
			while ( m_alpha >= 0f && !loadingFlag )
			{
				m_alpha -= 0.05f;
				Group_Loading.alpha = m_alpha;
				yield return new WaitForEndOfFrame();
			}
		}
	}

	/// <summary>
	/// Builds one TutorialProgress per tutorialPointButton and overrides by step index. Step 0
	/// carries the user's nickname, 6 points at the first NPC icon in the built list, 7 to 9 turn
	/// off the dim and the guide, 10 targets the title's back button and 12 the armor tab.
	/// </summary>
	private void StartTutorial()
	{
		List<TutorialProgress> guideList = new List<TutorialProgress>();
		GameObject guide = ( GameObject )GameObject.Instantiate( m_guide );
		guide.transform.parent = GameObject.Find( "AnchorBottomRight" ).transform;
		guide.transform.localScale = Vector3.one;

		tutorial_guide = guide.GetComponent<GameResultGuide>();

		for ( int i = 0; i < tutorialPointButton.Count; ++i )
		{
			TutorialProgress data = new TutorialProgress();
			data.TutorialIndex = i;
			data.button_Background = tutorialPointButton[ i ];
			data.startDefineIndex = eTutorial.TUTORIAL_COLLECTION.GetHashCode();

			if ( i == 0 )
			{
				data.wildCard_name = RecvGlobalValue.g_strUserNickName;
			}
			else
			{
				data.wildCard_name = string.Empty;
			}

			if ( i == 6 )
			{
				Transform list = GameUtil.FindChildRecursiveType<Transform>( transform, "Group_Party/Panel_CollectionList" );

				if ( list == null )
				{
					// Step 6 needs a built NPC icon. Without one, the guide is destroyed and
					// tutorialStart is reset, so a later UpdateUI can start the tutorial again.
					tutorialStart = false;
					DestroyImmediate( guide );
					return;
				}

				Transform npc = null;

				for ( int j = 0; j < list.childCount; ++j )
				{
					Transform grid = GameUtil.FindChildRecursiveType<Transform>( list.GetChild( j ), "NPC/Grid_Npc" );

					if ( grid != null )
					{
						if ( grid.childCount == 0 )
						{
							continue;
						}

						npc = grid.GetChild( 0 );
						break;
					}
				}

				if ( npc == null )
				{
					tutorialStart = false;
					DestroyImmediate( guide );
					return;
				}

				data.button_Background = npc.gameObject;
				data.isDimmed = true;
			}

			if ( i >= 7 && i <= 9 )
			{
				data.isDimmed = false;
				data.isGuideActive = false;
			}

			if ( i == 10 )
			{
				if ( PanelTitle.instance.m_transButtonBack != null )
				{
					data.button_Background = PanelTitle.instance.m_transButtonBack.gameObject;
					data.isDimmed = true;
				}
			}
			else if ( i == 12 )
			{
				Transform tab = transform.Find( "Grid_Tab/Button_Item" );

				if ( tab != null )
				{
					data.button_Background = tab.gameObject;
					data.isDimmed = true;
				}
			}

			guideList.Add( data );
		}

		tutorial_guide.SetTutorialProgress( guideList, 0, TutorialType.Collection );
	}

	/// <summary>
	/// Has no effect unless the tutorial was started and its guide still exists.
	/// </summary>
	public void NextTutorial()
	{
		if ( tutorialStart && tutorial_guide != null )
		{
			tutorial_guide.NextTutorial();
		}
	}

	/// <summary>
	/// Ascending section number, so Royal comes before Special, then Normal.
	/// </summary>
	private int SortByPartyListSection( NPCListItem a, NPCListItem b )
	{
		return ( int )a.eSection - ( int )b.eSection;
	}

	/// <summary>
	/// Shows or hides the list, tabs and background together. OnClickCollectionItem hides them
	/// while partyInfoPanel is open.
	/// </summary>
	public void ShowPartyGroup( bool isShow )
	{
		if ( obj_PartyGroup != null )
		{
			obj_PartyGroup.gameObject.SetActive( isShow );
			obj_GridTab.gameObject.SetActive( isShow );
			obj_Background.gameObject.SetActive( isShow );
		}
	}

	/// <summary>
	/// Sets the tab and loading captions. The camp labels sit under Grid_Category children named
	/// "0", "1" and "2", for Light, Dark and Guardian.
	/// </summary>
	private void SetLabelString()
	{
		transform.Find( "Group_Loading/Label_Caption" ).GetComponent<UILabel>().text = StringManager.GetUIString( eUIString.UISTRING_DATA_LOADING );
		transform.Find( "Grid_Tab/Button_NPC/Sprite_Background/Label_Name" ).GetComponent<UILabel>().text = StringManager.GetUIString( eUIString.UISTRING_MAILITEM_18 );
		transform.Find( "Grid_Tab/Button_NPC/Sprite_Checked/Label_Name" ).GetComponent<UILabel>().text = StringManager.GetUIString( eUIString.UISTRING_MAILITEM_18 );
		transform.Find( "Grid_Tab/Button_Item/Sprite_Background/Label_Name" ).GetComponent<UILabel>().text = StringManager.GetUIString( eUIString.UISTRING_GEAR );
		transform.Find( "Grid_Tab/Button_Item/Sprite_Checked/Label_Name" ).GetComponent<UILabel>().text = StringManager.GetUIString( eUIString.UISTRING_GEAR );

		// 카테고리
		Transform GridCategory = transform.Find( "Group_Party/Grid_Category" );
		UILabel CategoryLabel = GameUtil.FindChildRecursiveType<UILabel>( GridCategory, 0.ToString() + "/Label" );
		GameUtil.SetLabelText( CategoryLabel, StringManager.GetUIString( eUIString.UISTRING_CAMP_LIGHT ) );
		CategoryLabel = GameUtil.FindChildRecursiveType<UILabel>( GridCategory, 1.ToString() + "/Label" );
		GameUtil.SetLabelText( CategoryLabel, StringManager.GetUIString( eUIString.UISTRING_CAMP_DARK ) );
		CategoryLabel = GameUtil.FindChildRecursiveType<UILabel>( GridCategory, 2.ToString() + "/Label" );
		GameUtil.SetLabelText( CategoryLabel, StringManager.GetUIString( eUIString.UISTRING_CAMP_GUARDIAN ) );
	}
}
