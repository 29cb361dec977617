using UnityEngine;

/// <summary>
/// Name card above a lobby character: level and name, grade, a hero or main-troop tag, or a lock
/// hint when the character is not yet unlocked.
/// </summary>
public class LobbyNameCard : MonoBehaviour
{
	/// <summary>
	/// Name Card Type
	/// </summary>
	public enum NameCardType
	{
		/// <summary>
		/// Values double as indexes into backgroundSprites, so Count must stay last and equal the
		/// array length.
		/// </summary>
		Default = 0,
		Player,		//each player
		MainTroop,	//main force npc
		Count,
	}

	//widget depth
	private static int MAX_WIDGET_DEPTH = 10;


	private UILabel nameLabel;				// 이름 레이블
	private UILabel gradeLabel;				// 승급 레이블
	private UISprite[] backgroundSprites;	
	private NameCardType type;	//name card type

	//if main troop is not unlocked
	private Transform m_transGroupName;
	private UILabel m_labelHero;
	private UILabel m_labelMainTroop;

	private Transform m_transGroupLock;
	private UILabel m_labelUnlockStageInfo;
	private UISprite m_spriteUnlockStageInfo;
	private string m_Name;
	private int m_Level;


	/// <summary>
	/// Group_Name and Group_Lock must be found here; every later call reads these fields without
	/// null checks.
	/// </summary>
	void Awake()
	{
		// 이름 정보
		m_transGroupName = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Name");
		nameLabel = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupName, "Label_Name");
		gradeLabel = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupName, "Label_Grade");
		m_labelHero = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupName, "Label_Hero");
		m_labelMainTroop = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupName, "Label_MainTroop");

		// 배경 Sprite
		backgroundSprites = new UISprite[(int)NameCardType.Count];
		//[0] : default
		backgroundSprites[1] = GameUtil.FindChildRecursiveType<UISprite>(m_transGroupName, "Sprite_Background_Player");
		// Slot 0 (Default) is left null, so a Default card shows no background.
		backgroundSprites[2] = GameUtil.FindChildRecursiveType<UISprite>(m_transGroupName, "Sprite_Background_MainTroop");

		// lock information in case of not opening
		m_transGroupLock = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Lock");
		m_labelUnlockStageInfo = GameUtil.FindChildRecursiveType<UILabel>(m_transGroupLock, "Label_UnlockInfo");
		m_spriteUnlockStageInfo = GameUtil.FindChildRecursiveType<UISprite>(m_transGroupLock, "Sprite_Locked");

		// Lock group starts hidden; only SetNpcLocked shows it.
		m_transGroupLock.gameObject.SetActive(false);

		// Fixed tag texts are set once here, before any type is assigned.
		SetLabelText();
	}

	//need name card type for dynamic data assigned.  (ex/ background )
	public void SetNameCardType(NameCardType type)
	{
		// Type also picks the name colour in UpdateNameLabel, so set it before SetName or
		// RefreshLevel.
		this.type = type;

		// Both tags are hidden first so that Default shows neither.
		m_labelHero.gameObject.SetActive(false);
		m_labelMainTroop.gameObject.SetActive(false);

		if( type == NameCardType.Player)
			m_labelHero.gameObject.SetActive(true);

		if( type == NameCardType.MainTroop)
			m_labelMainTroop.gameObject.SetActive(true);

		// hide sprite for others
		for (int i = 0; i < (int)NameCardType.Count; ++i)
		{
			// Null slots are skipped, which covers Default at index 0.
			if (backgroundSprites[i] != null)
				backgroundSprites[i].gameObject.SetActive((i == (int)type));
		}
	}

	public NameCardType GetNameCardType()
	{
		return this.type;
	}

	/// <summary>
	/// Only stores the level; the label changes on the next SetName or RefreshLevel.
	/// </summary>
	public void SetLevel(int level)
	{
		this.m_Level = level;
	}

	public void SetName(string name)
	{
		this.m_Name = name;

		// 이름 정보 Label 갱신
		UpdateNameLabel();
	}

	/// <summary>
	/// Stores the level and redraws the label with the current name.
	/// </summary>
	public void RefreshLevel(int iLevel)
	{
		SetLevel(iLevel);

		// 이름 정보 Label 갱신
		UpdateNameLabel();
	}

	/// <summary>
	/// Player names get a cyan level prefix, all others yellow; the name itself is white, with
	/// "[-]" closing the colour.
	/// </summary>
	private void UpdateNameLabel()
	{
		//update level & name
		nameLabel.text = (
			(type == NameCardType.Player ? "[16E7F9]" : "[FFFF00]") 
			+ GameUtil.GetLevelString(m_Level, false) +" " 
			+ "[FFFFFF]" + this.m_Name + "[-]");
	}


	// 정보 표시할 곳에 승급 정보 갱신

	public void SetGrade(int grade)
	{
		gradeLabel.text = grade.ToString();
	}

	// 이름 Visible
	public void ShowName(bool show)
	{
		nameLabel.gameObject.SetActive(show);
	}



	//---for not-opened main troop  (ex/ boss)

	//need unlock stage number for npc
	public void SetNpcLocked(uint unlockStageNo, int index)
	{
		// Hides the name group, so name, grade and tags stay hidden while the lock hint is shown.
		m_transGroupName.gameObject.SetActive(false);
		m_transGroupLock.gameObject.SetActive(true);

		StageData unlockStageData;
		string stageName = string.Empty;
		// If the stage is not in the table, the hint label is set to an empty string.
		if (GameFramework.Instance._StageTable.GetData(unlockStageNo, out unlockStageData))
		{
			string spriteString = unlockStageData.SpriteString;
			string infoFormat = StringManager.GetUIString(eUIString.UISTRING_UNLOCKED_NPC_CARD);

			stageName = GameUtil.GetLineFeed(string.Format(infoFormat, spriteString));
		}

		GameUtil.SetLabelText(m_labelUnlockStageInfo, stageName);

		// Widget Depth 설정
		int depth = MAX_WIDGET_DEPTH - index;
		// Depth counts down from MAX_WIDGET_DEPTH, e.g. index 3 gives depth 7, so lower indexes
		// draw above higher ones.
		m_labelUnlockStageInfo.depth = depth;
		m_spriteUnlockStageInfo.depth = depth;

	}
	private void SetLabelText()
	{
		m_labelHero.text			= StringManager.GetUIString(eUIString.UISTRING_GRADE_4);		//hero
		m_labelMainTroop.text	= StringManager.GetUIString(eUIString.UISTRING_MAIN_NPC);		//main troop
	}

}
