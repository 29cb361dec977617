/*
 * Steps a friend-list tutorial through a fixed series of messages, one per click, and highlights
 * one button at some steps. StartTutorial shows the object, hides every button and the message
 * group, and starts UiAlpha. UiAlpha fades the background in and then shows the first message.
 * Each later OnClick advances tutorial_step, and the final click hides the object and sends the
 * tutorial end flag. When LocalDataUtil.TutorialStart returns true for the friend list, Start
 * hides the object and StartTutorial does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Dialog_Friend_Tutorial : MonoBehaviour
{
	/// <summary>
	/// SetMessage steps through these in an order that differs from their numbers: GameFriend (4)
	/// comes before NewFriend (3).
	/// </summary>
	private enum MessageTap
	{
		None = 0,
		KakaoFriend = 1,
		KakaoInvite = 2,
		NewFriend = 3,
		GameFriend = 4,
		Indemnify = 5,
		EndMessage = 6,
		End = 7,
	}
	
	public UILabel lbl_msg;
	public UISprite spr_bg;
	public GameObject Guide;
	public GameObject Group_Message;

	public GameObject btn_GameFriend;
	public GameObject btn_KakaoFriend;
	public GameObject btn_KakaoInvite;
	public GameObject btn_NewGameFriend;

	private MessageTap tutorial_step;
	
	// Use this for initialization
	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		// 튜토리얼 코드
		if (LocalDataUtil.TutorialStart(TutorialType.FriendList))
		{
			gameObject.SetActive(false);
			return;
		}
		
		// Starts at None so that the first SetMessage shows message 0.
		tutorial_step = MessageTap.None;
		spr_bg.alpha = 0;
	}

	// Update is called once per frame
	void Update()
	{
	}
	
	
	public void StartTutorial()
	{
		if (LocalDataUtil.TutorialStart(TutorialType.FriendList))
		{
			return;
		}
		
		gameObject.SetActive(true);
		StartCoroutine("UiAlpha");
		
		btn_GameFriend.SetActive(false);
		btn_KakaoFriend.SetActive(false);
		btn_KakaoInvite.SetActive(false);
		btn_NewGameFriend.SetActive(false);

		Guide.SetActive(false);
		Group_Message.SetActive(false);		
	}
	
	void OnClick()
	{
		SetMessage();
	}

	void SetMessage()
	{
		// All buttons are hidden first, so at most one is highlighted per step.
		btn_GameFriend.SetActive(false);
		btn_KakaoFriend.SetActive(false);
		btn_KakaoInvite.SetActive(false);
		btn_NewGameFriend.SetActive(false);
		
		string msg = null;
		// Each case shows the message for the current step and moves to the next. The first four
		// messages insert the player's nickname; the later ones take no arguments.
		switch(tutorial_step)
		{
		case MessageTap.None:
			msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_FRIEND_0);
			lbl_msg.text = string.Format(msg, RecvGlobalValue.g_strUserNickName);
			tutorial_step = MessageTap.KakaoFriend;
			break;
		case MessageTap.KakaoFriend:
			msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_FRIEND_1);
			lbl_msg.text = string.Format(msg, RecvGlobalValue.g_strUserNickName);
			tutorial_step = MessageTap.KakaoInvite;
			btn_KakaoFriend.SetActive(true);
			break;
		case MessageTap.KakaoInvite:
			msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_FRIEND_2);
			lbl_msg.text = string.Format(msg, RecvGlobalValue.g_strUserNickName);
			tutorial_step = MessageTap.GameFriend;
			btn_KakaoInvite.SetActive(true);
			break;
		case MessageTap.GameFriend:
		    msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_FRIEND_3);
			lbl_msg.text = string.Format(msg, RecvGlobalValue.g_strUserNickName);
			tutorial_step = MessageTap.NewFriend;
			btn_GameFriend.SetActive(true);
			break;
		case MessageTap.NewFriend:
			msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_FRIEND_4);
			lbl_msg.text = string.Format(msg);
			tutorial_step = MessageTap.Indemnify;
			btn_NewGameFriend.SetActive(true);
			break;
		// This step highlights the same button as the third step.
		case MessageTap.Indemnify:
			msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_FRIEND_5);
			lbl_msg.text = string.Format(msg);
			tutorial_step = MessageTap.EndMessage;
			btn_KakaoInvite.SetActive(true);
			break;
		case MessageTap.EndMessage:
			msg = StringManager.GetGameMessage(eGameMessage.MESSAGE_TUTORIAL_FRIEND_6);
			lbl_msg.text = string.Format(msg);
			tutorial_step = MessageTap.End;
			break;
		// The click after the last message hides the dialog and reports the tutorial's end with
		// flag 1.
		case MessageTap.End:
			gameObject.SetActive(false);
			CommonWebPacketProcess.kInst.Send_Packet_TutorialEndFlag(1);
			break;
		}
	}

	private IEnumerator UiAlpha()
	{
		while (true)
		{		
			// Raises alpha by 0.1 every 0.1 seconds and leaves the loop once alpha is above 1.0.
			yield return new WaitForSeconds(0.1f);
			
			spr_bg.alpha += 0.1f;
			if (spr_bg.alpha > 1.0f)
			{
				break;
			}
		}
		// The message and guide appear only after the fade ends, with message 0 shown and the step
		// already advanced.
		SetMessage();
		Guide.SetActive(true);
		Group_Message.SetActive(true);
	}
}
