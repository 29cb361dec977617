/*
 * Fills one row of a wave ranking list and handles its visit actions. Awake caches the row's child
 * labels, sprites and visit button, and SetWaveRankItem either fills them from a RecvWaveRankData
 * record or blanks them. The record stays in m_kRankData, and the click handlers read its fields
 * without a null check, so a non-null record must be set before a click. A visit click sends a
 * friend-visit packet. Its success callback switches Panel_SpecialMode into visit mode and loads
 * the visited user's units, and its failure callback re-enables the button and offers a retry.
 */
using System.Collections.Generic;
using UnityEngine;

using Boomlagoon.JSON;


public class WaveRankingListItem : MonoBehaviour
{
    // 유저 랭킹 아이템의 DB값
    RecvWaveRankData m_kRankData = null;

	// Label
	UILabel m_labelRankItemLevel = null;
	UILabel m_labelRankItemName = null;
	UILabel m_labelRankItemRanking = null;
	UILabel m_labelRankItemArea = null;
	UILabel m_labelRankItemRecord = null;

	// sprite
	UISprite m_spriteHeroPortrait = null;
	UISprite m_spriteNpcPortrait = null;

	// 버튼
	Transform m_transVisitButton = null;		// 로비 방문 버튼

    /// <summary>
    /// 오브젝트가 처음 생성될떄 한번만 처리된다
    /// </summary>
    void Awake()
    {
		// element 들 받아옴
		m_labelRankItemLevel = transform.Find("Label_Level").GetComponent<UILabel>();
		m_labelRankItemName = transform.Find("Label_Name").GetComponent<UILabel>();
		m_labelRankItemRanking = transform.Find("Label_Rank").GetComponent<UILabel>();
		m_labelRankItemArea = transform.Find("Label_Area").GetComponent<UILabel>();
		m_labelRankItemRecord = transform.Find("Label_Record").GetComponent<UILabel>();

		m_spriteHeroPortrait = transform.Find("Sprite_HeroPortrait").GetComponent<UISprite>();
		m_spriteNpcPortrait = transform.Find("Sprite_NpcPortrait").GetComponent<UISprite>();

		m_transVisitButton = transform.Find("Button_Visit");
    }

	/// <summary>
	/// Stores the record, then either fills every label and sprite from it or clears them all when
	/// it is null.
	/// </summary>
	public void SetWaveRankItem(RecvWaveRankData _rankData)
	{
        m_kRankData = _rankData;

		// The button starts disabled, so a null record leaves it disabled and only the non-null
		// branch can turn it back on.
		GameUtil.NGUI_Button_Enable(m_transVisitButton, false);

		if(m_kRankData != null)
		{
			// 내용 채워줌
			string strNickName = string.Empty;
			strNickName = m_kRankData.userNick;

			string strRankFormat = StringManager.GetUIString(eUIString.UISTRING_RANK_FORMAT);
			
			// A positive rank is formatted with group separators, so 1234 shows as "1,234" in
			// cultures that use commas, while 0 or a negative rank shows "- ".
			string strRanking = string.Format(strRankFormat, m_kRankData.iRank > 0 ? m_kRankData.iRank.ToString("N0") : "- ");

			string strLastArea = string.Empty;
			
			// The area name falls back to the need-clear text both when no area is recorded and
			// when the wave table has no entry for it.
			if(m_kRankData.iLastArea > 0)
			{
				// 마지막 클리어한 지역
				WaveData waveData;
				if(GameFramework.Instance._WaveTable.GetData(m_kRankData.iLastArea, out waveData))
				{
					strLastArea = waveData.strSceneName;
				}
				else
				{
					strLastArea = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
				}
			}
			else
			{
				strLastArea = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
			}
		
			string strLapTime = string.Empty;
			
			// Without a live Panel_SpecialMode the lap time cannot be formatted, so the need-clear
			// text is shown instead.
			if(Panel_SpecialMode.instance != null)
			{
				strLapTime = Panel_SpecialMode.instance.GetClearLapTimeString(m_kRankData.iClearLap);
			}
			else 
			{
				strLapTime = StringManager.GetUIString(eUIString.UISTRING_FRIEND_NEEDCLEAR);
			}

			string strHeroLevel = string.Empty;
			string strHeroSprite = string.Empty;

			// 영웅 아이템 아이디가 정상적으로 넘어온경우에만 처리
			GameDataHero gameDataHero;
			// Level and portrait stay empty strings unless the hero id is positive and found in
			// the hero table.
			if(_rankData.iHeroID > 0 && 
				GameFramework.Instance._HeroTable.GetData((uint)_rankData.iHeroID, out gameDataHero))
			{
				strHeroLevel = GameUtil.GetLevelString(gameDataHero.Level, false);
                // The class type is taken from the id's millions digits. For example, 903000123
                // gives 3000123, times 0.000001 is 3.000123, and the int cast truncates that to 3.
                int iHeroClassType = (int)((_rankData.iHeroID - 900000000) * 0.000001);
				strHeroSprite = GameUtil.GetHeroClassSpriteSmall(iHeroClassType);
			}
			
			string strNpcSprite = string.Empty;
			NPCData npcData;
			if(_rankData.iMainNpcID > 0 &&
				GameFramework.Instance._NPCTable.GetDataFromTableID(_rankData.iMainNpcID, out npcData))
			{
				strNpcSprite = npcData.GetPrefabs(0);
			}

			// The visit button's caption label sits under the child path "Sprite/Label" and is
			// relabelled on every fill.
			UILabel control = GameUtil.FindChildRecursiveType<UILabel>(m_transVisitButton, "Sprite/Label");
			GameUtil.SetLabelText(control, StringManager.GetUIString(eUIString.UISTRING_VISIT));
						
			// 채워줌
            m_labelRankItemLevel.text = strHeroLevel;
			m_labelRankItemName.text = strNickName;
			m_labelRankItemRanking.text = strRanking;
			m_labelRankItemArea.text = strLastArea;
			m_labelRankItemRecord.text = strLapTime;
			
			m_spriteHeroPortrait.spriteName = strHeroSprite;
			m_spriteNpcPortrait.spriteName = strNpcSprite;
						
			// 우리 팀일 경우는 방문버튼 표시 x
			if(m_kRankData.userSeq == RecvGlobalValue.g_iUserID)
			{
				GameUtil.NGUI_Button_Enable(m_transVisitButton, false);
			}
			else
			{
				GameUtil.NGUI_Button_Enable(m_transVisitButton, true);
			}
		}
		else
		{
			// 내용 지워줌
            m_labelRankItemLevel.text = string.Empty;
			m_labelRankItemName.text = string.Empty;
			m_labelRankItemRanking.text = string.Empty;
			m_labelRankItemArea.text = string.Empty;
			m_labelRankItemRecord.text = string.Empty;
			
			// On clear, the sprite names are set to a single space rather than an empty string.
			m_spriteHeroPortrait.spriteName = " ";
			m_spriteNpcPortrait.spriteName = " ";
		}
	}

	/// <summary>
	/// Ignored while the panel's start button has been pressed. A deleted user gets an error box
	/// and a permanently disabled button. Otherwise a packet is sent only when networking is on and
	/// userDB is positive.
	/// </summary>
	void OnButtonVisit()
    {
		// 모든 클릭이 방해됨 (이 창이 닫히는 트랜지션에 영향이 있음)
		if(Panel_SpecialMode.instance.m_bIsStartButtonClick)
		{
			return;
		}
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);

		if(m_kRankData.iDeleteUserFlag > 0)
		{
			DynamicUIManager.ShowMessageBox(eGameMessage.MESSAGE_USERVISIT_LOSTUSER_ERROR, eMessageBox.MSG_TYPE_OK, null, null, null);
			GameUtil.NGUI_Button_Enable(m_transVisitButton.gameObject, false);
			return;
		}

		if(GlobalVersionDefine.g_bIsNetwork && 0 < m_kRankData.userDB)
		{
			// The button is disabled until a callback runs, so repeated clicks cannot send
			// duplicate requests.
			GameUtil.NGUI_Button_Enable(m_transVisitButton, false);

			string packet_id = "Packet_FriendVisitSelect";

			JSONObject sendData = new JSONObject();

			sendData.Add("FRIENDKEY", m_kRankData.userSeq);
			sendData.Add("FRIENDDB", m_kRankData.userDB);
			
			string buff = sendData.ToString();
			Debug.Log(buff);
			WebPacketModule.kInst.SendPacket(packet_id, buff, Recv_Packet_FriendVisitSelect, Recv_Packet_FriendVisitSelect_Fail, true);
		}
    }

	/// <summary>
	/// Every field in the response is optional. Missing "items" or "npcs" leave their dictionaries
	/// null, and those nulls are passed on to LoadUnitFromRecvData. If parsing returns null,
	/// nothing happens and the button stays disabled.
	/// </summary>
	void Recv_Packet_FriendVisitSelect(string packet)
	{
		JSONObject resultData = JSONObject.Parse(packet);

		if(resultData != null)
		{
			// 아이템
			Dictionary<long, RecvItemData> kDic_Items = null;
			if(resultData.ContainsKey("items"))
			{
				kDic_Items = new Dictionary<long, RecvItemData>();
				
				JSONArray itemJsonArray = resultData.GetArray("items");
				RecvGlobalValue.SetRecvItemData(itemJsonArray, kDic_Items);
			}

			// NPC
			Dictionary<long, RecvNpcData> kDic_Npcs = null;
			if(resultData.ContainsKey("npcs"))
			{
				kDic_Npcs = new Dictionary<long, RecvNpcData>();
				
				JSONArray npcJsonArray = resultData.GetArray("npcs");
				RecvGlobalValue.SetRecvNpcData(npcJsonArray, kDic_Npcs);
			}

			// 유저명
			string userNick = null;
			if(resultData.ContainsKey("nickname"))
			{
                userNick = GlobalUtils.Base64Decoding(resultData.GetString("nickname"));
			}
			
			// Vid
			double playerId = 0;
			if(resultData.ContainsKey("playerid"))
			{
				playerId = resultData.GetNumber("playerid");
			}

			// 프로필이미지
			string profile_url = string.Empty;
			// The profile image is used only when the response has it and the record's open option
			// allows profile images.
			if(resultData.ContainsKey("profile_url") && LocalDataUtil.OpenOptionCheck(m_kRankData.iOpenOption, OpenOptionType.ProfileImg))
			{
				profile_url = GlobalUtils.Base64Decoding(resultData.GetString("profile_url"));
			}
			
			// 방문 UI로 변경
			Panel_SpecialMode.instance.MemberVisit();
			
			GameUtil.NGUI_Button_Enable(m_transVisitButton, true);
			// The return callback is set on SceneMain before the units load, so leaving the visit
			// goes back through MemberVisitBack.
			SceneMain.instance.viewNextFunc = new ViewModeNextFunc(Panel_SpecialMode.instance.MemberVisitBack);
			SceneMain.instance.LoadUnitFromRecvData(userNick, (int)playerId, kDic_Items, kDic_Npcs, profile_url);
		}
	}
	
	/// <summary>
	/// Re-enables the button and hands OnButtonVisit to RetryCall so the same visit can be sent
	/// again.
	/// </summary>
	void Recv_Packet_FriendVisitSelect_Fail(string packet)
	{
		GameUtil.NGUI_Button_Enable(m_transVisitButton, true);

		// 재시도 메세지
		GameFramework.Instance.RetryCall(OnButtonVisit);
	}
	
	/// <summary>
	/// 유저 랭킹 아이템 방문 버튼
	/// </summary>
	void OnButtonVisitGuild()
	{
		// 모든 클릭이 방해됨 (이 창이 닫히는 트랜지션에 영향이 있음)
		if(Panel_SpecialMode.instance.m_bIsStartButtonClick)
		{
			return;
		}
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1);
		
		// Only rows with a positive guild sequence can start a guild visit.
		if(m_kRankData.userGuildSeq > 0)
		{
			GameUtil.NGUI_Button_Enable(m_transVisitButton, false);

			// 길드 방문 1.3
			GuildVisitData guildVisitData = new GuildVisitData();
			guildVisitData.guild_seq = m_kRankData.userGuildSeq;
			guildVisitData.FromMainScene = true;
			guildVisitData.VisitCloseNextFunc = Panel_SpecialMode.instance.MemberVisitBack;
			Panel_SpecialMode.instance.MemberVisit();

			// The visit data is placed in the static reservVisitData before the Guild panel is
			// opened, so it is already set when that panel opens.
			GuildMainPanel.reservVisitData = guildVisitData;
			SceneMain.OpenPanel(PanelType.Guild);
		}
	}
}
