/*
 * Shows one friend's gift request and sends the player's accept or decline to the server. Init
 * must run after userName and userClass are set, to fill the name label and class icon. BtnOk and
 * BtnCancel send the same packet, differing only in ACCEPT (1 or 0), and mark the row handled at
 * once, before any reply. On reply the packet is logged, an accept log is sent for KakaID, and the
 * optional deletefunsion callback runs so the owner can remove the row.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class GiftPleaseItme : MonoBehaviour {

	public string KakaID = string.Empty;
	public string userName;
	public int userClass;
	public long friendSeq;
	public UILabel lbl_name;
	public UISprite spr_class;
	public UIGrid grid;
	public UIScrollView grid_view;
	/// <summary>
	/// Indexed directly by userClass: 1 to 3 pick a class icon, 0 gives an empty sprite name, and
	/// any other value throws an index exception.
	/// </summary>
	private string[] class_sprite = {
		string.Empty,
		"Player_Knight",
		"Player_Ranger",
		"Player_Cleric",
	};

	public bool deleteState;
	public long friendDB;
	public long pester_seq;

	public UILabel lbl_ok;
	public UILabel lbl_cancel;
	public deleteItem deletefunsion;

	// Use this for initialization
	void Start () {
		deleteState = false;

		lbl_ok.text = StringManager.GetGameMessage(eGameMessage.MESSAGE_BUTTEN_OK);
		lbl_cancel.text = StringManager.GetGameMessage(eGameMessage.MESSAGE_BUTTEN_CENCEL);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Init(){
		lbl_name.text = userName;
		spr_class.spriteName = class_sprite[userClass];
	}

	private void BtnOk(){
		SendPacket (1);
		deleteState = true;
	}

	private void BtnCancel(){
		SendPacket (0);
		deleteState = true;
	}


	void SendPacket(int accept)
	{
		// With networking off nothing is sent and no reply arrives, so deletefunsion never runs,
		// though deleteState is still set.
		if(!GlobalVersionDefine.g_bIsNetwork)
			return;
		
		string funcName = "Packet_FriendCall";
		
		JSONObject jsonObj = new JSONObject();
		
		jsonObj.Add("USERKEY"		, RecvGlobalValue.g_iUserID);
		jsonObj.Add("FRIENDKEY"		, friendSeq);
		jsonObj.Add("USERDB"		, RecvGlobalValue.g_iUserDBID);
		jsonObj.Add("SESSION"		, RecvGlobalValue.g_iSessionID);
		jsonObj.Add("FLAG"			, (int)protocol.FRIEND_ETC_GIFT);
		jsonObj.Add("FRIENDDB"		, friendDB);
		jsonObj.Add("ACCEPT"		, accept);
		jsonObj.Add("PESTER_SEQ"	, pester_seq);

		string jsonBody = jsonObj.ToString();
		
		WebPacketModule.kInst.SendPacket(funcName, jsonBody, Recv_Packet_FriendCall_GiftPlease);
	}

	void Recv_Packet_FriendCall_GiftPlease(string packet){
		Debug.Log (packet);
		ServiceManager.kInst.MarbleLog_RequestAccept (KakaID);
		if (deletefunsion != null) {	
			deletefunsion ();
		}
	}

}
