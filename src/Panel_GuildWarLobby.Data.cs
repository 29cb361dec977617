/*
 * Two plain holders cache references into instantiated guild war lobby widgets so other code can
 * update them without repeated lookups. GuildWarUser wraps one member row and GuildWarGroup wraps
 * one guild side. Neither class creates objects: _widget or _root must be assigned before
 * SettingValue runs. SettingValue then finds the child components and, for a member row, writes
 * localized captions into each status label.
 */
using UnityEngine;

public class GuildWarUser
{
    /// <summary>
    /// SettingValue never sets _userID or _strNick; the caller fills them.
    /// </summary>
    public long _userID;
    
    public GameObject _widget;

    public UILabel _nickLabel;
    public string _strNick;

    /// <summary>
    /// Star sprites found under the row's Star child; the two attack sprites below are found under
    /// its Attack child.
    /// </summary>
    public UISprite _Star1;
    public UISprite _Star2;
    public UISprite _Star3;
    
    public UISprite _Attack1;
    public UISprite _Attack2;

    public Transform _Status;

    public GameObject _Status_Button_Visit_Call;
    public GameObject _Status_Button_Enemy_Attack;
    public GameObject _Status_Lose;
    public GameObject _Status_NotReady;
    public GameObject _Status_Ready;
    public GameObject _Status_BattleEnd;

    public GameObject _Status_Battle;
    public GameObject _Status_Battle_Attack;
    public GameObject _Status_Battle_Defense;
    public UILabel _Status_Label_Battle_Tagter;

    public UILabel _Lv;
    public UISprite _ClassMark;

    public GameObject _Button_User_Call_My;
    public GameObject _Button_User_Call_Enmy;

    public void SettingValue()
    {
        _nickLabel = GameUtil.FindChildRecursiveType<UILabel>(_widget.transform, "Name");

        Transform Star = GameUtil.FindChildRecursiveType<Transform>(_widget.transform, "Star");
        _Star1 = GameUtil.FindChildRecursiveType<UISprite>(Star, "Star1");
        _Star2 = GameUtil.FindChildRecursiveType<UISprite>(Star, "Star2");
        _Star3 = GameUtil.FindChildRecursiveType<UISprite>(Star, "Star3");

        Transform Attack = GameUtil.FindChildRecursiveType<Transform>(_widget.transform, "Attack");
        _Attack1 = GameUtil.FindChildRecursiveType<UISprite>(Attack, "Attack1");
        _Attack2 = GameUtil.FindChildRecursiveType<UISprite>(Attack, "Attack2");

        _Status = GameUtil.FindChildRecursiveType<Transform>(_widget.transform, "Status");
        // Each status object is found with FindChild directly under Status. A missing one makes
        // .gameObject throw on the null result.
        _Status_Button_Visit_Call = _Status.FindChild("Button_Visit_Call").gameObject;
        _Status_Button_Enemy_Attack = _Status.FindChild("Button_Enemy_Attack").gameObject;
        _Status_Lose = _Status.FindChild("Lose").gameObject;
        _Status_NotReady = _Status.FindChild("NotReady").gameObject;
        _Status_Ready = _Status.FindChild("Ready").gameObject;
        _Status_BattleEnd = _Status.FindChild("BattleEnd").gameObject;
        _Status_Battle = _Status.FindChild("Battle").gameObject;
        _Status_Battle_Attack = _Status.FindChild("BattleAttack").gameObject;
        _Status_Battle_Defense = _Status.FindChild("BattleDefense").gameObject;
        // The battle target label is searched recursively and starts out empty.
        _Status_Label_Battle_Tagter = GameUtil.FindChildRecursiveType<UILabel>(_Status, "Label_Battle_Tagter");

        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(_Status_Button_Visit_Call.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_1));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(_Status_Button_Enemy_Attack.transform, "Background/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_2));
        // Battle and BattleAttack share the same caption, while BattleDefense gets its own.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(_Status_Battle.transform, "Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_3));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(_Status_Battle_Attack.transform, "Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_3));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(_Status_Battle_Defense.transform, "Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_4));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(_Status_Lose.transform, "Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_5));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(_Status_NotReady.transform, "Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_6));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(_Status_Ready.transform, "Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_7));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(_Status_BattleEnd.transform, "Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_BATTLE_USER_STATUS_8));
        GameUtil.SetLabelText(_Status_Label_Battle_Tagter, string.Empty);

        _Lv = GameUtil.FindChildRecursiveType<UILabel>(_widget.transform, "Lv");
        // The level label starts blank.
        GameUtil.SetLabelText(_Lv, string.Empty);
        _ClassMark = GameUtil.FindChildRecursiveType<UISprite>(_widget.transform, "ClassMark");

        // Both call buttons must be direct children of the widget root.
        _Button_User_Call_My = _widget.transform.FindChild("Button_User_Call_My").gameObject;
        _Button_User_Call_Enmy = _widget.transform.FindChild("Button_User_Call_Enmy").gameObject;
    }
}

public class GuildWarGroup
{
    /// <summary>
    /// Sequence of the guild shown on this side; SettingValue does not set it.
    /// </summary>
    public long _guildSeq;

    public UIScrollView _scrollView;
    public UIGrid _uiGrid;
    public Transform _root;
    public UILabel _label;
    public UILabel _ratingLabel;
    public UILabel _ranking;
    public UISprite _ratingBar;
    public UISprite _mark;
    public UISprite _mark_Lose;
    public UISprite _mark_Wing;
    public UISprite _mark_Lose_Wing;
    /// <summary>
    /// SettingValue sets neither _iScore nor _bLeft; _bLeft starts true.
    /// </summary>
    public int _iScore;
    public bool _bLeft = true;

    public void SettingValue()
    {
        // Every lookup searches under _root, which must be assigned first.
        _label = GameUtil.FindChildRecursiveType<UILabel>(_root, "GuildName");
        _ratingLabel = GameUtil.FindChildRecursiveType<UILabel>(_root, "GuildRating");
        _ranking = GameUtil.FindChildRecursiveType<UILabel>(_root, "Ranking");
        _ratingBar = GameUtil.FindChildRecursiveType<UISprite>(_root, "GuildRatingBar");
        _mark = GameUtil.FindChildRecursiveType<UISprite>(_root, "GuildMark");
        _mark_Lose = GameUtil.FindChildRecursiveType<UISprite>(_root, "GuildMarkLose");
        _mark_Wing = GameUtil.FindChildRecursiveType<UISprite>(_root, "GuildMarkWing");
        _mark_Lose_Wing = GameUtil.FindChildRecursiveType<UISprite>(_root, "GuildMarkLoseWing");
        _scrollView = GameUtil.FindChildRecursiveType<UIScrollView>(_root, "ScrollView");
        // The grid is found by path inside the ScrollView child.
        _uiGrid = GameUtil.FindChildRecursiveType<UIGrid>(_root, "ScrollView/Grid");
    }
}
