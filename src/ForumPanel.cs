/*
 * Shows a forum board for one NPC, lets the player post a reply, and switches between newest and
 * best sorting. The static OnBoardList sends a board query and keeps the target panel, table id
 * and page number in static fields until Recv_Packet_NpcBoardSel runs. That callback creates the
 * single panel through CreateInstance if none exists, or refills the existing one through
 * SetBoardList. Posting goes through OnWriteReply, whose response reloads page 1. Closing goes
 * through GameFramework, which is expected to call CloseCallBack to destroy the rows and clear the
 * static instance.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using Boomlagoon.JSON;

public class ForumPanel : MonoBehaviour 
{
	public Transform forumReplyInstance;
	
	/// <summary>
	/// The one open panel. Static callbacks and CreateInstance work through it, and CloseCallBack
	/// sets it back to null.
	/// </summary>
	static ForumPanel instance = null;
	
	UILabel labelWarning;
	UISprite spriteCharacter;
	UILabel labelName;
	UIInput inputBox;
	UIGrid boardGrid;
	UIScrollView boardScrollView;
	UISprite spriteNewestBoardSelect;
	UISprite spriteBestBoardSelect;
	
	/// <summary>
	/// Filled grade stars, in the order their Sprite_N children were found. SetCharacterGrade
	/// indexes into this list.
	/// </summary>
	List<UISprite> m_listGradeSprite = new List<UISprite>();
	/// <summary>
	/// Background grade slots, built the same way as m_listGradeSprite from Group_Grade_Default.
	/// </summary>
	List<UISprite> m_listGradeSpriteBG = new List<UISprite>();
	
	/// <summary>
	/// Table id of the NPC whose board is shown. It stays -1 until CreateInstance sets it through
	/// NpcTableId.
	/// </summary>
	int npcTableId = -1;
	
	/// <summary>
	/// True while the newest sort is shown. It decides the sort of every reload and keeps the
	/// category buttons from sending the same query twice.
	/// </summary>
	bool isNewestBoard = true;
	
	public int NpcTableId
	{
		set	{ npcTableId = value; }
	}
	
	void Awake()
	{
		labelWarning = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_HighDepth/Label_Warning");
		labelWarning.enabled = false;
		spriteCharacter = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_HighDepth/Sprite_Character");
		labelName = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_HighDepth/Label_HeroName");
		inputBox = GameUtil.FindChildRecursiveType<UIInput>(transform, "Group_Input");
		boardGrid = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_List/Grid_Button");
		boardScrollView = GameUtil.FindChildRecursiveType<UIScrollView>(transform, "Group_List");
		spriteNewestBoardSelect = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Category/Group_Newest/Newest_Select");
		spriteBestBoardSelect = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_Category/Group_Best/Best_Select");
		spriteBestBoardSelect.enabled = false;
		
		Transform groupHighDepth = transform.Find("Group_HighDepth");
		Transform groupGrade = null;
		if(groupHighDepth != null)
		{
			groupGrade = groupHighDepth.transform.Find("Group_Grade");
		}
		if(groupGrade != null)
		{
			Transform groupGradeGrade = groupGrade.transform.Find("Group_Grade");
			if(groupGradeGrade != null)
			{
				// Children are looked up as Sprite_0 up to Sprite_(childCount-1). A missing name
				// is skipped, so later sprites move down one place in the list.
				for(int i = 0; i < groupGradeGrade.childCount; ++i)
				{
					UISprite gradeSprite = GameUtil.FindChildRecursiveType<UISprite>(groupGradeGrade, "Sprite_" + i.ToString());
					if(gradeSprite != null)
					{
						m_listGradeSprite.Add(gradeSprite);
						gradeSprite.enabled = false;
					}
				}
				UIGrid gradeGrid = groupGradeGrade.GetComponent<UIGrid>();
				if(gradeGrid != null)
				{
					gradeGrid.Reposition();
				}
			}
			Transform groupGradeDefault = groupGrade.transform.Find("Group_Grade_Default");
			if(groupGradeDefault != null)
			{
				for(int i = 0; i < groupGradeDefault.childCount; ++i)
				{
					UISprite gradeSpriteBG = GameUtil.FindChildRecursiveType<UISprite>(groupGradeDefault, "Sprite_" + i.ToString());
					if(gradeSpriteBG != null)
					{
						m_listGradeSpriteBG.Add(gradeSpriteBG);
						gradeSpriteBG.enabled = false;
					}
				}
				UIGrid gradeGrid = groupGradeDefault.GetComponent<UIGrid>();
				if(gradeGrid != null)
				{
					gradeGrid.Reposition();
				}
			}
		}
		// Fills the static labels from StringManager as soon as the child references are found.
		SetLabelString();
	}
	
	void Start () 
	{
	}
	
	void OnDestroy()
	{	
	}
	
	
	void Update () 
	{
	}
	
	public void OnClickClose()
	{
		// Does nothing unless a panel was registered through CreateInstance.
		if(instance == null)
			return;		

		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}
	
	/// <summary>
	/// Removes every row from the grid before destroying the panel. Clearing instance lets the next
	/// board response create a fresh panel.
	/// </summary>
	public void CloseCallBack()
	{
		List<Transform> childList = boardGrid.GetChildList();
		foreach(Transform trans in childList)
		{
			boardGrid.RemoveChild(trans);
			Destroy(trans.gameObject);
		}
		
		Destroy(gameObject);
		instance = null;
	}
	
	/// <summary>
	/// Switches to the best sort and requests page 1. A second click while best is already shown
	/// returns without sending anything.
	/// </summary>
	public void GetBestList()
	{
		if(!isNewestBoard)
			return;
		
		isNewestBoard = false;
		spriteBestBoardSelect.enabled = true;
		spriteNewestBoardSelect.enabled = false;
		
		OnBoardList(npcTableId, false, 1, null);
	}
	
	public void GetNewestList()
	{
		if(isNewestBoard)
			return;
		
		isNewestBoard = true;
		spriteBestBoardSelect.enabled = false;
		spriteNewestBoardSelect.enabled = true;
		OnBoardList(npcTableId, true, 1, null);
	}
	
	public void OnClickWrite()
	{
		inputBox.SendMessage("OnSelect", true);
	}
	
	/// <summary>
	/// Posts the input text as a new reply. Empty text returns at once, and text caught by the chat
	/// filter is cleared instead of sent. The content is encoded with GlobalUtils.Base64Incoding,
	/// and g_bPacketLoad stays true with the loading icon shown until Recv_Packet_NpcBoardIns
	/// answers.
	/// </summary>
	public void OnWriteReply()
	{
		if(inputBox.value.Length <= 0)
			return;
		
		if(StringManager.GetExistChatFilter(inputBox.value))
		{
			// 불량 단어가 포함되어 있습니다.
			inputBox.value = string.Empty;
			DynamicUIManager.ShowMessageBoxLocal(eLocalString.LOCAL_MESSAGE12);
			return;
		}
		
		if(GlobalVersionDefine.g_bIsNetwork)
		{	
			int iCharacterUnique = NPCUtil.GetUniqueFromNPCTableID(npcTableId);

			RecvGlobalValue.g_bPacketLoad = true;
			DataLoadingIcon.ShowLoadingIcon (true);
			
			string packetName = "Packet_NpcBoardIns";
			string insertText = GlobalUtils.Base64Incoding(inputBox.value);
			
			JSONObject jsonData	= new JSONObject ();
			jsonData.Add ("USERKEY", RecvGlobalValue.g_iUserID);
			jsonData.Add ("USERDB", RecvGlobalValue.g_iUserDBID);
			jsonData.Add ("SESSION", RecvGlobalValue.g_iSessionID);
			jsonData.Add ("NPCUNIQUEID", iCharacterUnique);
			jsonData.Add ("CONTENT", insertText);
			
			string packet = jsonData.ToString();
			WebPacketModule.kInst.SendPacket(packetName, packet, Recv_Packet_NpcBoardIns, null);
		}
	}
	
	/// <summary>
	/// Handles the post response. Result 1 clears and unfocuses the input, and result 14 shows the
	/// insert-error warning. Any other result, or a body that does not parse, only hides the
	/// loading icon.
	/// </summary>
	void Recv_Packet_NpcBoardIns(string packet)
	{
		Debug.Log(packet);
		RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon(false);
		
		JSONObject jsonArray = JSONObject.Parse(packet);
		if(jsonArray != null)
		{
			int result = (int)jsonArray.GetNumber("result");
			
			if(result == 1)
			{
				inputBox.value = string.Empty;
				// After a post, the newest board always reloads page 1. The best board reloads
				// only while it holds fewer than 7 rows, for example 5 rows, so a longer best list
				// keeps its current rows.
				if(isNewestBoard == true || 
					(isNewestBoard == false && boardGrid.GetChildList().Count < 7 ))
				{
					OnBoardList(npcTableId, isNewestBoard, 1, null);
				}
				
				inputBox.RemoveFocus();
				inputBox.SendMessage("OnSelect", false);
			}
			else if(result == 14)
			{
				string str = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_FORUM_INSERT_ERROR));
				SetWarning(str);
			}
		}
	}
	
	/// <summary>
	/// Page number of the last board query. The view-more button asks for this plus one, so after
	/// page 2 it requests page 3.
	/// </summary>
	static int lastBoardPageNo = 1;
	public void OnWantMoreViewByReply()
	{
		OnBoardList(npcTableId, isNewestBoard, lastBoardPageNo + 1, null);
	}
	
	/// <summary>
	/// These statics carry the request context to the static response callback. They support one
	/// query in flight at a time.
	/// </summary>
	static Transform tempForumPanelInstance;
	static int tempTableId;
	static bool tempIsInit = true;
	/// <summary>
	/// Sends a board query. Sort 1 is newest and 2 is best. A page of 1 or below marks the response
	/// as a full reload, and a higher page marks it as an append. When networking is off, nothing
	/// is sent and no panel is created. panelInstance is only used if no panel exists yet when the
	/// response arrives.
	/// </summary>
	public static void OnBoardList(int npcTableId, bool isNewest, int boardPageNo, Transform panelInstance)
	{
		if(GlobalVersionDefine.g_bIsNetwork)
		{		
			int sortType = 2;
			if(isNewest)
				sortType = 1;
			else
				sortType = 2;
			
			long pageNo = boardPageNo;
			tempForumPanelInstance = panelInstance;
			tempTableId = npcTableId;
			tempIsInit = (boardPageNo <= 1);
			lastBoardPageNo = boardPageNo;
			
			int iCharacterUnique = NPCUtil.GetUniqueFromNPCTableID(tempTableId);
			
			RecvGlobalValue.g_bPacketLoad = true;
			DataLoadingIcon.ShowLoadingIcon (true);
			
			string packetName = "Packet_NpcBoardSel";
	
			JSONObject jsonData	= new JSONObject ();
			jsonData.Add ("USERKEY", RecvGlobalValue.g_iUserID);
			jsonData.Add ("USERDB", RecvGlobalValue.g_iUserDBID);
			jsonData.Add ("NPCUNIQUEID", iCharacterUnique);
			jsonData.Add ("PAGENO", boardPageNo);
			jsonData.Add ("SORT", sortType);
	
			string packet = jsonData.ToString();
			WebPacketModule.kInst.SendPacket(packetName, packet, Recv_Packet_NpcBoardSel, null);
		}
	}
	
	/// <summary>
	/// Builds or refreshes the panel from the best and list arrays. The temp statics are reset
	/// after every response, even one that fails to parse.
	/// </summary>
	public static void Recv_Packet_NpcBoardSel(string packet)
	{
		Debug.Log(packet);
		RecvGlobalValue.g_bPacketLoad = false;
		DataLoadingIcon.ShowLoadingIcon(false);
		
		JSONObject jsonArray = JSONObject.Parse(packet);
		if(jsonArray != null)
		{			
			JSONArray npcBoardBest = jsonArray.GetArray("npc_board_best");
			JSONArray npcBoardList = jsonArray.GetArray("npc_board_list");
						
			if(instance == null)
			{
				CreateInstance(tempForumPanelInstance, tempTableId, npcBoardBest, npcBoardList);
			}
			else
			{
				instance.SetBoardList(npcBoardBest, npcBoardList, tempIsInit);
			}
		}
		tempForumPanelInstance = null;
		tempTableId = 0;
		tempIsInit = true;
	}
	
	/// <summary>
	/// Shows maxGrade background slots and curGrade filled stars, each limited by the number of
	/// sprites found. With maxGrade 5 and curGrade 3, slots 0 to 4 and stars 0 to 2 are turned on
	/// and the rest are turned off.
	/// </summary>
	public void SetCharacterGrade(int maxGrade, int curGrade)
	{
		for(int i = 0; i < m_listGradeSpriteBG.Count; ++i)
		{
			if(i < maxGrade)
				m_listGradeSpriteBG[i].enabled = true;
			else
				m_listGradeSpriteBG[i].enabled = false;
		}
				
		for(int i = 0; i < m_listGradeSprite.Count; ++i)
		{
			if(i < curGrade)
				m_listGradeSprite[i].enabled = true;
			else
				m_listGradeSprite[i].enabled = false;
		}
	}
		
	public void SetCharacterName(string name)
	{
		labelName.text = name;
	}
	
	/// <summary>
	/// Looks the sprite up again when the field is null, so this also works if it runs before Awake
	/// has stored it.
	/// </summary>
	public void SetCharacterFace(string spriteName)
	{
		if(spriteCharacter == null)
		{
			spriteCharacter = GameUtil.FindChildRecursiveType<UISprite>(transform, "Group_HighDepth/Sprite_Character");
		}
		
		spriteCharacter.spriteName = spriteName;
	}
	
	/// <summary>
	/// Creates the panel from the prefab, fills the character header and first board page, and then
	/// registers it with GameFramework. A second call while a panel exists does nothing. If the
	/// component, NPC data or unique data is missing, the created object is destroyed and the panel
	/// is not added.
	/// </summary>
	public static void CreateInstance(Transform panelInstance, int npcTableId, JSONArray npcBoardBest, JSONArray npcBoardList)
	{
		if(instance != null)
			return;
		
		Transform findPanel = ObjectManager.instance.CreateInstance(panelInstance);
		
		if(findPanel == null)
			return;
		
		instance = findPanel.GetComponent<ForumPanel>();
		if(instance == null)
		{
			Destroy(findPanel.gameObject);
			return;
		}
		
		
		// The grade is read from the table id, while the maximum grade comes from the NPC's unique
		// data.
		int grade  = NPCUtil.GetGradeFromTableID(npcTableId);
		NPCData npcData = null;
		
		GameFramework.Instance._NPCTable.GetDataFromTableID(npcTableId, out npcData);
			
		if(npcData == null)
		{	
			Destroy(findPanel.gameObject);
			return;
		}
		
		NpcUniqueData uniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
		if(uniqueData == null)
		{
			Destroy(findPanel.gameObject);
			return;
		}
		
		instance.NpcTableId = npcTableId;
		instance.SetCharacterGrade(uniqueData.iMaxGrade, grade);
		instance.SetCharacterFace(npcData.GetPrefabs(0));
		instance.SetCharacterName(NameStringTable.GetNameString(npcData.iNameCode));
		instance.SetBoardList(npcBoardBest, npcBoardList, true);
		
		GameFramework.Instance.Panel_add(findPanel.gameObject);
	}
	
	/// <summary>
	/// Rebuilds or extends the reply grid. A reload destroys every row, while an append removes
	/// only the old view-more row so new rows follow the existing ones. DestroyImmediate takes rows
	/// out right away, so the count in SortReply does not include them.
	/// </summary>
	void SetBoardList(JSONArray npcBoardBest, JSONArray npcBoardList, bool isInit)
	{
		boardScrollView.enabled = true;
		
		if(isInit)
		{
			List<Transform> childList;
			childList = boardGrid.GetChildList();
			foreach(Transform trans in childList)
			{
				boardGrid.RemoveChild(trans);
				DestroyImmediate(trans.gameObject);
			}
			
			ForumReply.ClearReplayCount();
		}
		else
		{
			List<Transform> childList = boardGrid.GetChildList();
			foreach(Transform trans in childList)
			{
				ForumReply forumReply = trans.GetComponent<ForumReply>();
				if(forumReply && forumReply.IsViewMoreBtn())
				{
					boardGrid.RemoveChild(trans);
					trans.parent = null;
					DestroyImmediate(trans.gameObject);
				}
			}
		}
		
		if(npcBoardBest != null)
		{
			List<Transform> childList = boardGrid.GetChildList();
			// Best replies are added only on a reload, because of the isInit test in the loop
			// condition. Appended pages therefore show only normal replies.
			for(int i = 0; i < npcBoardBest.Length && isInit; ++i)
			{
				JSONObject jsonItem = npcBoardBest[i].Obj;
				
				long boardSeq = (long)jsonItem.GetNumber("board_seq");
				long npcUniqueId  = (long)jsonItem.GetNumber("npc_unique_id");
				int recommendCount = (int)jsonItem.GetNumber("recommend_cnt");
				string nickName = jsonItem.GetString("nick_name");
				int grade = (int)jsonItem.GetNumber("delegate_npc_level");
				string content = jsonItem.GetString("content");
				int isNewest = (int)jsonItem.GetNumber("is_new");
				int enableDelete = (int)jsonItem.GetNumber("enable_delete");
				int enableRecommend = (int)jsonItem.GetNumber("enable_recommend");
				string regDate = jsonItem.GetString("reg_date");
				
				// Nickname and content arrive Base64 encoded and are decoded before display.
				nickName = GlobalUtils.Base64Decoding(nickName);
				content = GlobalUtils.Base64Decoding(content);
				
				Transform findReplyPrefab = ObjectManager.instance.CreateInstance(instance.forumReplyInstance);
				
				if(findReplyPrefab == null)
					continue;
				
				ForumReply findForumReply = findReplyPrefab.GetComponent<ForumReply>();
				if(findForumReply == null)
				{
					Destroy(findReplyPrefab);
					continue;
				}
				
				findForumReply.SetBestReply(true);
				findForumReply.SetViewMoreBtn(false);
				findForumReply.OwnerPanel = instance;
				findForumReply.boardSeq = boardSeq;
				findForumReply.SetWriterLv(grade);
				findForumReply.SetWriterName(nickName);
				findForumReply.SetReplyContent(content);
				findForumReply.SetMyReply(enableDelete);
				findForumReply.SetReplyWantYouCount(recommendCount);
				
				instance.boardGrid.AddChild(findReplyPrefab);
				// Copies the template's scale onto each new row after it is added to the grid.
				findReplyPrefab.localScale = instance.forumReplyInstance.localScale;
			}
		}
		
		if(npcBoardList != null)
		{
			for(int i = 0; i < npcBoardList.Length; ++i)
			{
				JSONObject jsonItem = npcBoardList[i].Obj;
				
				long boardSeq = (long)jsonItem.GetNumber("board_seq");
				long npcUniqueId  = (long)jsonItem.GetNumber("npc_unique_id");
				int recommendCount = (int)jsonItem.GetNumber("recommend_cnt");
				string nickName = jsonItem.GetString("nick_name");
				int grade = (int)jsonItem.GetNumber("delegate_npc_level");
				string content = jsonItem.GetString("content");
				int enableDelete = (int)jsonItem.GetNumber("enable_delete");
				int enableRecommend = (int)jsonItem.GetNumber("enable_recommend");
				string regDate = jsonItem.GetString("reg_date");
				
				nickName = GlobalUtils.Base64Decoding(nickName);
				content = GlobalUtils.Base64Decoding(content);
				
				Transform findReplyPrefab = ObjectManager.instance.CreateInstance(instance.forumReplyInstance);
				
				if(findReplyPrefab == null)
					continue;;
				
				ForumReply findForumReply = findReplyPrefab.GetComponent<ForumReply>();
				if(findForumReply == null)
				{
					Destroy(findReplyPrefab);

				}
				else
				{
					findForumReply.SetBestReply(false);
					findForumReply.SetViewMoreBtn(false);
					findForumReply.OwnerPanel = instance;
					findForumReply.boardSeq = boardSeq;
					findForumReply.SetWriterLv(grade);
					findForumReply.SetWriterName(nickName);
					findForumReply.SetReplyContent(content);
					findForumReply.SetMyReply(enableDelete);
					findForumReply.SetReplyWantYouCount(recommendCount);
				
					instance.boardGrid.AddChild(findReplyPrefab);
					findReplyPrefab.localScale = instance.forumReplyInstance.localScale;
				}
			}
		}
		
		// A list of 10 or more entries is treated as a possibly longer board, so a view-more row
		// is added at the end. A shorter page ends the list without one.
		if(npcBoardList != null && npcBoardList.Length >= 10)
		{
			Transform findReplyPrefab = ObjectManager.instance.CreateInstance(instance.forumReplyInstance);
			if(findReplyPrefab != null)
			{
				ForumReply findForumReply = findReplyPrefab.GetComponent<ForumReply>();
				if(findForumReply != null)
				{
					findForumReply.SetViewMoreBtn(true);
					findForumReply.OwnerPanel = instance;
					instance.boardGrid.AddChild(findReplyPrefab);
					findReplyPrefab.localScale = instance.forumReplyInstance.localScale;
				}
				else
				{
					Destroy(findReplyPrefab);
				}
			}
		}
		
		SortReply();
	}
	
	/// <summary>
	/// Resets the scroll position and allows scrolling only when the grid holds at least 7 rows.
	/// The view-more row is counted as one of them.
	/// </summary>
	public void SortReply()
	{
		boardScrollView.ResetPosition();
		
		List<Transform> childList;
		childList = boardGrid.GetChildList();
		
		if(childList.Count >= 7)
		{
			boardScrollView.enabled = true;
		}
		else
		{
			boardScrollView.enabled = false;
		}
		
	}
	
	/// <summary>
	/// Called to take one reply off the board. It rechecks scrolling and recolors the rows that
	/// remain.
	/// </summary>
	public void RemoveReply(Transform reply)
	{
		boardGrid.RemoveChild(reply);
		
		DestroyImmediate(reply.gameObject);
		
		SortReply();
		SortReplyColor();
	}
	
	/// <summary>
	/// Resets the count kept by ForumReply and then calls SetColor on each row in grid order, so
	/// the colors are worked out again after a row is removed.
	/// </summary>
	public void SortReplyColor()
	{
		ForumReply.ClearReplayCount();
		
		List<Transform> childList = boardGrid.GetChildList();
		foreach(Transform reply in childList)
		{
			ForumReply forumReply = reply.GetComponent<ForumReply>();
			if( forumReply) forumReply.SetColor();
		}
	}
	
	/// <summary>
	/// Shows the label and restarts its TweenAlpha from the beginning, so a repeated warning plays
	/// the fade again.
	/// </summary>
	public void SetWarning(string str)
	{
		labelWarning.enabled = true;
		labelWarning.text = str;
		TweenAlpha tween = labelWarning.GetComponent<TweenAlpha>();
		tween.enabled = true;
		tween.ResetToBeginning();
	}
	
	public void WarningFinish()
	{
		labelWarning.enabled = false;
	}
	
	/// <summary>
	/// Shows the insert-error warning once the text reaches 50 characters. Shorter text returns
	/// without changing anything.
	/// </summary>
	public void OnInputChange()
	{
		if(inputBox.value.Length < 50)
		{	
			return;
		}

		string str = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_FORUM_INSERT_ERROR));
		SetWarning(str);
	}
	
	public void SetLabelString()
	{
		UILabel labelTitle = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_HighDepth/Label_Title");
		labelTitle.text = StringManager.GetUIString(eUIString.UISTRING_FORUM_TITLE);
		
		UILabel labelInput = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Input/Label_Input");
		labelInput.text = StringManager.GetUIString(eUIString.UISTRING_FORUM_INPUT_CONTENT);
		
		UILabel labelWrite = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Input/Button_Write/Label_Write");
		labelWrite.text = StringManager.GetUIString(eUIString.UISTRING_FORUM_INPUT_BUTTON);
		
		UILabel labelBoardType1 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Category/Group_Newest/Newest_Label");
		labelBoardType1.text = StringManager.GetUIString(eUIString.UISTRING_FORUM_BOARD_TYPE_NEWEST);
		
		UILabel labelBoardType2 = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Category/Group_Best/Best_Label");
		labelBoardType2.text = StringManager.GetUIString(eUIString.UISTRING_FORUM_BOARD_TYPE_RECOMMEND);
	}
}
