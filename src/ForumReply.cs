/*
 * Drives one row of a forum reply list: it fills the writer, level, content and recommendation
 * labels, switches between the reply body and a view-more button, and sends recommend and delete
 * requests for the entry in boardSeq. Requests go through WebPacketModule with a loading icon
 * shown and the global g_bPacketLoad flag raised, and each response handler lowers both before
 * reading the result code. The owning ForumPanel, set through OwnerPanel, receives warnings,
 * removals and view-more requests. A static counter shared by all rows alternates the background
 * tones.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class ForumReply : MonoBehaviour
{
	public GameObject groupReply;
	public GameObject buttonMore;
	public UISprite spriteBest;
	public UILabel labelLv;
	public UILabel labelName;
	public UILabel labelContent;
	public GameObject buttonRemove;
	public UILabel labelWantYouCount;
	private int wantYouCount = 0;
	private bool isMine = false;
	private bool isWantYou = true;
	public UILabel labelMore;
	public UISprite spriteBackground;
	public long boardSeq;
	
	/// <summary>
	/// Counts rows coloured so far; SetColor reads and increments it, OnDestroy decrements it, and
	/// ClearReplayCount resets it to 0.
	/// </summary>
	private static int replyCount = 0;
	private ForumPanel ownerPanel = null;
	public ForumPanel OwnerPanel
	{
		get { return ownerPanel; }
		set { ownerPanel = value; }
	}

	void Awake()
	{
	}
	
	void Start()
	{
		if(labelName)
		{
			labelName.fontStyle = FontStyle.Bold;
		}
		if(labelContent)
		{
			labelContent.fontStyle = FontStyle.Bold;
		}
		if(labelMore)
		{
			labelMore.text = StringManager.GetUIString(eUIString.UISTRING_FORUM_MORE_VIEW);
		}
		
		SetColor();
	}
	
	void OnDestroy()
	{
		replyCount--;
		OwnerPanel = null;
	}
	
	public static void ClearReplayCount()
	{
		replyCount = 0;
	}

	void Update()
	{
	}
	
	public void SetColor()
	{
		// Even counts get the first tone and odd counts the second, so rows coloured in order
		// alternate: 0, 2 and 4 share one colour, and 1, 3 and 5 share the other.
		int id = replyCount % 2;
		
		if(id == 0)
		{
			spriteBackground.color = new Color(0x2b / 255f, 0x28 / 255f, 0x22 / 255f, 1);
		}
		else
		{
			spriteBackground.color = new Color(0x23 / 255f, 0x21 / 255f, 0x1c / 255f, 1);
		}
		
		replyCount++;
	}

	public void SetViewMoreBtn(bool isBtn)
	{
		if (isBtn)
		{
			groupReply.SetActive(false);
			buttonMore.SetActive(true);
		}
		else
		{
			groupReply.SetActive(true);
			buttonMore.SetActive(false);
		}
	}
	
	public bool IsViewMoreBtn()
	{
		// True only when the reply body is hidden and the more button is shown, which is the state
		// SetViewMoreBtn(true) leaves.
		if (!groupReply.activeSelf && buttonMore.activeSelf)
		{
			return true;
		}
		
		return false;
	}

	public void OnWantYou()
	{
		// The local flags are checked before any request, so a recommendation already refused by
		// an earlier response costs no round trip.
		if (isWantYou == false)
		{
			string content = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_FORUM_RECOMMEND_ERROR));
			ownerPanel.SetWarning(content);
			return;
		}
		
		if (isMine == true)
		{
			string content = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_FORUM_RECOMMEND_ERROR_1));
			ownerPanel.SetWarning(content);
			return;
		}
		
		// Without network mode, no request is sent and nothing is shown.
		if (GlobalVersionDefine.g_bIsNetwork == false)
		{
			return;
		}
		RecvGlobalValue.g_bPacketLoad = true;
    	DataLoadingIcon.ShowLoadingIcon(true, -100);
        string strMSG = "Packet_NpcBoardRecommend";
        JSONObject json = new JSONObject();
        json.Add("USERKEY", RecvGlobalValue.g_iUserID);
        json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        json.Add("SESSION", RecvGlobalValue.g_iSessionID);
        json.Add("BOARDSEQ", boardSeq);
        string strPacket = json.ToString();
		WebPacketModule.kInst.SendPacket(strMSG, strPacket, Recv_Packet_NpcBoardRecommend, null, true);
	}

	private void Recv_Packet_NpcBoardRecommend(string packet)
	{
		Debug.Log(packet);
		
		RecvGlobalValue.g_bPacketLoad = false;
    	DataLoadingIcon.ShowLoadingIcon(false, -100);
		
		JSONObject jsonObject = JSONObject.Parse(packet);
		if (jsonObject != null)
		{
			int nResult = (int)jsonObject.GetNumber("result");
			
			// Result 1 raises the shown count by one and blocks further recommending; 20 and 30
			// show their warnings and set the flag that OnWantYou checks next time.
			if (nResult == 1)
			{
				SetReplyWantYouCount(wantYouCount + 1);
				isWantYou = false;
			}
			else if (nResult == 20)
			{
				string content = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_FORUM_RECOMMEND_ERROR));
				ownerPanel.SetWarning(content);
				isWantYou = false;
			}
			else if (nResult == 30)
			{
				string content = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_FORUM_RECOMMEND_ERROR_1));
				ownerPanel.SetWarning(content);
				isMine = true;
			}
		}
	}
	
	public void OnRemoveReply()
	{
		string content = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_FORUM_DELETE_WARNING));
		// RemoveReply is passed as the callback for the yes/no box.
		DynamicUIManager.ShowMessageBox(content, eMessageBox.MSG_TYPE_YES_NO, RemoveReply);
	}
	
	public void RemoveReply()
	{
		if (GlobalVersionDefine.g_bIsNetwork == false)
		{
			return;
		}
		RecvGlobalValue.g_bPacketLoad = true;
    	DataLoadingIcon.ShowLoadingIcon(true, -100);
        string strMSG = "Packet_NpcBoardDel";
        JSONObject json = new JSONObject();
        json.Add("USERKEY", RecvGlobalValue.g_iUserID);
        json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
        json.Add("SESSION", RecvGlobalValue.g_iSessionID);
        json.Add("BOARDSEQ", boardSeq);
        string strPacket = json.ToString();
        WebPacketModule.kInst.SendPacket(strMSG, strPacket, Recv_Packet_NpcBoardDel, null, true);
	}

	private void Recv_Packet_NpcBoardDel(string packet)
	{
		Debug.Log(packet);
		
		RecvGlobalValue.g_bPacketLoad = false;
    	DataLoadingIcon.ShowLoadingIcon(false, -100);
		
		JSONObject jsonObject = JSONObject.Parse(packet);
		if (jsonObject != null)
		{
			int nResult = (int)jsonObject.GetNumber("result");
			if (nResult == 1)
			{
				// On success the owning panel removes this row's transform; result 50 shows a
				// delete error instead, and other codes are ignored.
				OwnerPanel.RemoveReply(this.transform);
			}
			else if (nResult == 50)
			{
				string content = GameUtil.GetLineFeed(StringManager.GetUIString(eUIString.UISTRING_FORUM_DELETE_ERROR));
				DynamicUIManager.ShowMessageBox(content, eMessageBox.MSG_TYPE_OK);
			}
		}
	}

	public void OnViewMore()
	{
		ownerPanel.OnWantMoreViewByReply();
	}
	
	public void SetBestReply(bool isBest)
	{
		spriteBest.enabled = isBest;
	}
	
	public void SetWriterLv(int lv)
	{
		labelLv.text = "Lv." + lv.ToString();
	}
	
	public void SetWriterName(string name)
	{
		labelName.text = name;
	}
	
	public void SetReplyContent(string content)
	{
		labelContent.text = content;
	}
	
	public void SetMyReply(int enableDelete)
	{
		// Any value of 1 or more shows the delete button; 0 or a negative value hides it.
		if (enableDelete >= 1)
		{
			buttonRemove.SetActive(true);
		}
		else
		{
			buttonRemove.SetActive(false);
		}
	}
	
	public void SetReplyWantYouCount(int recommendCnt)
	{
		labelWantYouCount.text = recommendCnt.ToString();
		// The stored count is the base that a successful recommendation adds one to.
		wantYouCount = recommendCnt;
	}
}
