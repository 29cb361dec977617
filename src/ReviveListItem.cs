/*
 * Shows one friend as a row in the revive list. Awake finds the name label, the profile texture
 * and the invite button label, and SetData fills them in, loading the profile picture in a
 * coroutine. OnButtonInvite opens a yes/no box whose yes callback is sendReviveMessage. sendPacket
 * asks the GameResultGuide to send the dungeon-revival packet, with KakaoMessageSendComplete as
 * its completion callback; that callback records the invite, confirms it and revives on OK.
 * KakaoMessageSendFail turns an error code into a localized message box. SetData, the invite and
 * completion messages and several failure messages read the data field, so it must be set first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ReviveListItem : MonoBehaviour {

	public RecvFriendData data;
	
	private UITexture profileImg;               // 목록 아이템 프로필 이미지
	private UILabel label_name;
	
	
	/// <summary>
	/// This runs before SetData. These lookups have to find their objects, because SetData writes
	/// label_name and the coroutine writes profileImg without null checks.
	/// </summary>
	void Awake() 
	{
		label_name = GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Name");

		profileImg = GameUtil.FindChildRecursiveType<UITexture>(transform, "ProfileImg");
		
		UILabel actionLabel = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_SendMessage/Label");		
		GameUtil.SetLabelText(actionLabel, StringManager.GetUIString(eUIString.UISTRING_ACTION_INVITE));
		
	}
	
	/// <summary>
	/// Uses the data field, not _data, for both the name and the image URL. ReviveListPanel assigns
	/// data on the same object just before it calls this.
	/// </summary>
	public void SetData(RecvFriendData _data) {
		
		label_name.text = data.nickname;
		
		StartCoroutine(LoadImg(data.imgURL));
	}
	
	/// <summary>
	/// The nickname fills the first placeholder of the guide text, and sendReviveMessage runs only
	/// if the player picks yes.
	/// </summary>
	void OnButtonInvite()
	{	
		string formatLabel = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_REVIVE_FRIEND_REQUEST);			
		string msgText = string.Format(formatLabel, data.nickname);
		DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (msgText), eMessageBox.MSG_TYPE_YES_NO,sendReviveMessage);		
	}
	
	/// <summary>
	/// This is the confirmation callback of OnButtonInvite; it only reports a fixed text through
	/// GameFramework.Instance.SDK_Warring.
	/// </summary>
	void sendReviveMessage() {
		
		// 던전부활 푸시
		string label = StringManager.GetUIString(eUIString.UISTRNIG_GUIDE_REVIVE_KAKAO_MESSAGE);
		
		GameFramework.Instance.SDK_Warring("KaKao SDK Delete sendReviveMessage()", true);
	}
	
	/// <summary>
	/// Sends the dungeon-revival request through the GameResultGuide component on
	/// GameManager.instance.m_guide, which must exist. KakaoMessageSendComplete is passed in to run
	/// once the send completes.
	/// </summary>
	void sendPacket() {
		
		GameManager.instance.m_guide.GetComponent<GameResultGuide>().Send_Packet_DungeonRevival(this.KakaoMessageSendComplete);
		
	}

	/// <summary>
	/// Marks this friend's id as invited before showing the confirmation. Revive runs only after
	/// the player presses OK.
	/// </summary>
	void KakaoMessageSendComplete() {
		
		// 초대 리스트 추가
		FriendLoad.KakaoInviteAdd(data.KakaID,true);
		
		string formatLabel = StringManager.GetGameMessage(eGameMessage.MESSAGE_GUIDE_REVIVE_FRIEND_COMPLETE);			
		string msgText = string.Format(formatLabel, data.nickname);
		// The text may hold a literal backslash followed by n. The first Replace turns each such
		// pair into a real newline, and the second drops any backslash left over, so A\nB written
		// that way shows A and B on two lines.
		msgText = msgText.ToString().Replace("\\n", "\n");
		msgText = msgText.ToString().Replace("\\", string.Empty);
		
		DynamicUIManager.ShowMessageBox (msgText, eMessageBox.MSG_TYPE_OK, Revive);	
	}

	void Revive() {
		
		GameManager.instance.Revival();
		
	}

	/// <summary>
	/// Maps the error code string to a message. Codes with a friend-specific text format the
	/// nickname into it, -500 shows the text supplied with the error, and an unknown code shows
	/// that text as is, without GetLineFeed.
	/// </summary>
	void KakaoMessageSendFail(string error_code, string kakao_error_message) {
		
		
		string formatLabel = string.Empty;
		string message = string.Empty;
		
		switch( error_code ) {
				
			case "8":
				message = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_8);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "10":
				message =  StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_10);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
				
			case "-9798":
				message =  StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M9798);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
				
			case "-500":
				// 내부서버 문제
				message = kakao_error_message;
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-451":
				// 메시지를 받을 수 없는 사용자.
				// %s 님은 초대 메시지를 받을 수 없는 사용자입니다.
				formatLabel = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M451);
				message = string.Format(formatLabel, data.nickname);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-400":
				message = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M400);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-200":
				message = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M200);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-100":
				message = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M100);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-32":
				message = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M32);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-31":
				// %s 님은 남은 초대 가능 건수가 없습니다.
				formatLabel = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M31);
				message = string.Format(formatLabel, data.nickname);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-17":
				formatLabel = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M17);
				message = string.Format(formatLabel, data.nickname);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-16":
				formatLabel = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M16);
				message = string.Format(formatLabel, data.nickname);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-15":
				message = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M15);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-14":
				formatLabel = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M14);
				message = string.Format(formatLabel, data.nickname);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-13":
				message = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M13);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-12":
				message = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M12);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-11":
				formatLabel = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M11);
				message = string.Format(formatLabel, data.nickname);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
				
			case "-10":
				formatLabel = StringManager.GetGameMessage(eGameMessage.MESSAGE_KAKAO_ERROR_M10);
				message = string.Format(formatLabel, data.nickname);
				DynamicUIManager.ShowMessageBox (GameUtil.GetLineFeed (message), eMessageBox.MSG_TYPE_OK);				
				break;
			default:
				DynamicUIManager.ShowMessageBox (kakao_error_message, eMessageBox.MSG_TYPE_OK);				
				break;
		}
		
	}
	
	/// <summary>
	/// An empty URL leaves the texture unchanged. Otherwise the coroutine waits for the download
	/// and applies the texture only when the request reports no error, so a failed download keeps
	/// the existing image.
	/// </summary>
	IEnumerator LoadImg(string url)
	{
		if(url != string.Empty) {
			
			WWW img = new WWW(url);
			yield return img;
			
			if (img.error == null) {
				
				profileImg.mainTexture = img.texture;
			}
		}
	}
}
