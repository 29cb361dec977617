/*
 * Runs a review-request popup. Start sets the next-button label and shows only the send panel.
 * Each button stores a choice in the shared RecvGlobalValue.g_Review flag, and SendPacket posts
 * that flag with the user, database and session ids. SendPacket hides this object before the reply
 * arrives. RecvPacket then either reactivates it to show the result panel and mark the review
 * finished, or destroys it.
 */
using UnityEngine;
using System;
using Boomlagoon.JSON;


public class ReviewWindow : MonoBehaviour {


	void Start()
	{
		// Once the next count has reached the end count, the next press sends END (see BtnNext),
		// so the label is changed to match.
		if(RecvGlobalValue.g_Review.nNextCnt >= RecvGlobalValue.g_Review.nEndCnt)
		{
			lbl_next.text = "그만 볼래요"; 
		}
		SetText();
		SendPanel.SetActive(true);
		ResultPanel.SetActive(false);
		ReviewPanel.SetActive(false);
	}

	void Update()
	{
	}

	void BtnGood()
	{
		if(ServiceManager.buildInfo.IsTStore())
			Application.OpenURL(LocalVersion.g_strClientURL_TSTORE);
		else
			Application.OpenURL(LocalVersion.g_strClientURL_GLOBAL);
		
		RecvGlobalValue.g_Review.SetFlag(CheckReviewData.REVIEWFLAG.GOOD);
		SendPacket();
		SendPanel.SetActive(false);
	}

	void BtnNomal()
	{
		this.gameObject.SetActive(false);
		RecvGlobalValue.g_Review.SetFlag(CheckReviewData.REVIEWFLAG.NOMAL);
		
		GameFramework.Instance.SDK_Warring( "SDK Delete ServiceManager.kInst.ReplyWebview() ", true);
	}

	void BtnSend()
	{
		RecvGlobalValue.g_Review.SetFlag(CheckReviewData.REVIEWFLAG.NOMAL);
		SendPacket();
	}

	void BtnNext()
	{
		// The check runs before the count is raised. With nEndCnt 3, a press at nNextCnt 3 records
		// END, while a press at 2 records NEXT and then raises the count.
		if(RecvGlobalValue.g_Review.nNextCnt >= RecvGlobalValue.g_Review.nEndCnt)
		{
			RecvGlobalValue.g_Review.SetFlag(CheckReviewData.REVIEWFLAG.END);
		}
		else
		{
			RecvGlobalValue.g_Review.SetFlag(CheckReviewData.REVIEWFLAG.NEXT);
		}

		RecvGlobalValue.g_Review.AddNectCnt();
		SendPacket();
	}

	void BtnOk()
	{
		SendPanel.SetActive(true);
		ResultPanel.SetActive(false);
		ReviewPanel.SetActive(false);

		Destroy(this.gameObject);		
	}
	
	void SendPacket()
	{
		string	alias	= "Packet_Review";
		
		JSONObject json = new JSONObject();		
		json.Add("USERKEY", RecvGlobalValue.g_iUserID);		
		json.Add("USERDB", RecvGlobalValue.g_iUserDBID);	
		json.Add("REVIEW", RecvGlobalValue.g_Review.GetFlag());
		json.Add("SESSION", RecvGlobalValue.g_iSessionID);
		string body = json.ToString();
		
		WebPacketModule.kInst.SendPacket(alias, body, new RecvCallbackFun(RecvPacket), null, true, true );	

		SendPanel.SetActive(false);
		ReviewPanel.SetActive(false);
		this.gameObject.SetActive(false);
	}

	void RecvPacket(string packet)
	{
		JSONObject payload = JSONObject.Parse(packet);

		if(payload != null)
		{
			int nResult = (int)payload.GetNumber("result");
			int nSend = 0;
			if(payload.ContainsKey("resultsend"))
				nSend = (int)payload.GetNumber("resultsend");

			// Only result 1 with resultsend 1 keeps the window. A missing resultsend counts as 0.
			// A reply that fails to parse, a result other than 1 or a zero send each destroy the
			// object.
			if(nResult == 1)
			{
				if(nSend == 1)
				{
					this.gameObject.SetActive(true);
					ResultPanel.SetActive(true);
					RecvGlobalValue.g_Review.SetFlag(CheckReviewData.REVIEWFLAG.END);
					TopMenuPanel.ShowMailNewIcon(true);
				}
				else
					Destroy(this.gameObject);
			}
			else
				Destroy(this.gameObject);
		}
		else
			Destroy(this.gameObject);
	}
	
	void SetText()
	{
		GlobalData data;
		if(GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Review_RewardGarnet, out data))
		{
			string msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_REVIEW_MESSAGE);
			if(msg != null)
			{
				// Literal backslash-n pairs become real line breaks first, and only then are
				// leftover backslashes stripped; reversing the order would also remove the
				// line-break markers.
				msg = msg.ToString().Replace( "\\n", "\n" );
				msg = msg.ToString().Replace( "\\", string.Empty );

				lbl_rube.text = string.Format(msg);
			}
		}
	}


	public GameObject SendPanel;
	public GameObject ResultPanel;
	public GameObject ReviewPanel;
	public UILabel lbl_next;
	public UILabel lbl_rube;
}
