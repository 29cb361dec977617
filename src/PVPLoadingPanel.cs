/*
 * Shows the PVP match-found loading screen with two cards, the local player's at index 0 and the
 * opponent's at index 1, each filled with nickname, rating, rank and class portrait, then spawns
 * optional versus and per-card particle effects after their delays. Awake caches every card widget
 * by fixed child paths and writes the caption labels once. ShowPVPLoading adds the panel, takes
 * over UICamera's generic event handler and fills in the values. CloseLoadingComplete puts the
 * saved handler back and closes the panel, so it must follow ShowPVPLoading, which is where that
 * handler is saved.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Widget references for one side's card; card is the Group_0 or Group_1 root and every other field
/// is found beneath it.
/// </summary>
class cardInfo
{
    public Transform card;
    public UISprite m_classSprite;
    public UILabel m_Nickname;
    public UILabel m_LargeName;
    public UILabel m_Rating;
    public UILabel m_Rank;
}

public class PVPLoadingPanel : MonoBehaviour
{
    /// <summary>
    /// Holds whatever UICamera.genericEventHandler was before ShowPVPLoading replaced it, so
    /// CloseLoadingComplete can restore it; null until ShowPVPLoading runs.
    /// </summary>
    GameObject m_kOldgenericEventHandler;

    public Transform Versus_effect = null;
    /// <summary>
    /// Each delay is passed to EffectShow as its wait; zero or less skips the wait and spawns the
    /// effect at once.
    /// </summary>
    public float DelayVersusEffectSeconds = 0; // 보여지기까지 딜레이걸림.

    public Transform Group0_effect = null;
    public float DelayGroup0EffectSeconds = 0; // 보여지기까지 딜레이걸림.

    public Transform Group1_effect = null;
    public float DelayGroup1EffectSeconds = 0; // 보여지기까지 딜레이걸림.

    //숄드 포지션
    Vector3 Group0_EffectPosition;
    /// <summary>
    /// World positions of each card's Group_Card, read once in Awake; the card effects spawn at
    /// these even if the cards move later.
    /// </summary>
    Vector3 Group1_EffectPosition;

    private cardInfo[] card_info;

    void Awake()
    {
        // card init
        card_info = new cardInfo[2];
        card_info[0] = new cardInfo();
        card_info[1] = new cardInfo();

        card_info[0].card = transform.FindChild("Group_0");
        card_info[1].card = transform.FindChild("Group_1");

        // FindChild returns null for a missing child, so a prefab without these paths stops Awake
        // with a NullReferenceException.
        Group0_EffectPosition = card_info[0].card.FindChild("Group_Card").position;
        Group1_EffectPosition = card_info[1].card.FindChild("Group_Card").position;

        for (int i = 0; i < card_info.Length; i++)
        {
            // Value labels live under Group_IndexValue; the caption labels under Group_Index are
            // filled separately by SetLabelString.
            card_info[i].m_classSprite = card_info[i].card.FindChild("Group_Card").FindChild("ProfileImg").GetComponent<UISprite>();
            card_info[i].m_Nickname = card_info[i].card.FindChild("Group_Card").FindChild("Label_Name").GetComponent<UILabel>();
            card_info[i].m_LargeName = card_info[i].card.FindChild("Label_NickName").GetComponent<UILabel>();
            card_info[i].m_Rating = card_info[i].card.FindChild("Group_IndexValue").FindChild("Label_0").GetComponent<UILabel>();
            card_info[i].m_Rank = card_info[i].card.FindChild("Group_IndexValue").FindChild("Label_1").GetComponent<UILabel>();

        }

        SetLabelString();
    }

    /// <summary>
    /// PVP매칭 성공하였음을 알리는 로딩화면 열기
    /// </summary>
    /// <param name="tableID">상대 TableID("HERO_CLASS_TYPE_ID")</param>
    public void ShowPVPLoading(int tableID, string enemy_nick, int enemy_rating, int enemy_winningCount, int enemy_rank, string imgURL = "")
    {
        //로딩 화면 열기.
        GameFramework.Instance.Panel_add(gameObject);

        m_kOldgenericEventHandler = UICamera.genericEventHandler;
        UICamera.genericEventHandler = gameObject;

        // 자신.
        card_info[0].m_Nickname.text = RecvGlobalValue.g_strUserNickName;
        card_info[0].m_LargeName.text = RecvGlobalValue.g_strUserNickName;
        // g_PVPInfo holds rank at index 0 and rating at index 1. A rating of zero or less shows
        // the default "1,000", otherwise N0 adds group separators, e.g. 1523 becomes "1,523"; a
        // rank of zero or less shows "-".
        card_info[0].m_Rating.text = (RecvGlobalValue.g_PVPInfo[1] <= 0) ? "1,000" : RecvGlobalValue.g_PVPInfo[1].ToString("N0");
        card_info[0].m_Rank.text = (RecvGlobalValue.g_PVPInfo[0] <= 0) ? "-" : RecvGlobalValue.g_PVPInfo[0].ToString("N0");
        card_info[0].m_classSprite.spriteName = GameUtil.GetHeroClassSpriteLarge(GameFramework.Instance.PlayerKey.TableID);

        // 상대방 이름.
        card_info[1].m_Nickname.text = enemy_nick;
        card_info[1].m_LargeName.text = enemy_nick;
        // The opponent gets the same defaults: rating zero or less shows "1,000", rank zero or
        // less shows "-".
        card_info[1].m_Rating.text = (enemy_rating <= 0) ? "1,000" : enemy_rating.ToString("N0");
        card_info[1].m_Rank.text = (enemy_rank <= 0) ? "-" : enemy_rank.ToString("N0");
        card_info[1].m_classSprite.spriteName = GameUtil.GetHeroClassSpriteLarge(tableID);

        //사운드.
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_PVP_MATCHING_BGM , true);

        if (Versus_effect != null)
        {
            // "Title" 우선순위 앞으로 변경
            StartCoroutine(EffectShow(Versus_effect, DelayVersusEffectSeconds, transform.FindChild("Group_Top"), transform.FindChild("Group_Top").position, transform.FindChild("Group_Top"), LayerMask.NameToLayer("UI_1"), eUISound.None , false));
        }

        if (Group0_effect != null)
        {
            // "Group_Card" 우선순위 앞으로 변경
            StartCoroutine(EffectShow(Group0_effect, DelayGroup0EffectSeconds, card_info[0].card, Group0_EffectPosition, card_info[0].card.FindChild("Group_Card"), LayerMask.NameToLayer("UI_Tutorial"), eUISound.UISOUND_PVP_MATCHING_LEFT));
        }

        if (Group1_effect != null)
        {
            // "Group_Card" 우선순위 앞으로 변경
            StartCoroutine(EffectShow(Group1_effect, DelayGroup1EffectSeconds, card_info[1].card, Group1_EffectPosition, card_info[1].card.FindChild("Group_Card"), LayerMask.NameToLayer("UI_Tutorial"), eUISound.UISOUND_PVP_MATCHING_RIGHT));
        }

    }

    public void CloseLoadingComplete()
    {
        // Must run before the panel closes so clicks stop going to this panel.
        UICamera.genericEventHandler = m_kOldgenericEventHandler;

        GameFramework.Instance.Panel_close("complete", PanelType.None);
    }


    /// <summary>
    /// Coroutine that waits second seconds only when positive, spawns effect through ObjectManager
    /// under parent at setPosition with the effect's own local rotation and the given layer, then
    /// plays _eUISound unless it is None.
    /// </summary>
    private IEnumerator EffectShow(Transform effect, float second, Transform parent, Vector3 setPosition, Transform LayerTransform, int layer, eUISound _eUISound, bool AutoDestroy = true)
    {

        if (second > 0)
            yield return new WaitForSeconds(second);

        ObjectManager.instance.CreateParticle(effect, setPosition, effect.localRotation, parent, AutoDestroy, layer);
       
        if(_eUISound != eUISound.None)
            SoundManager.kInst.PlayUISound(_eUISound, true);

        yield return new WaitForSeconds(1.0f);

    }
    // 라벨 세팅
    private void SetLabelString()
    {
        // Writes the fixed captions (current score, global rank) into each card's Group_Index
        // labels; the numbers themselves go to Group_IndexValue.
        for (int i = 0; i < card_info.Length; i++)
        {
            UILabel component = GameUtil.FindChildRecursiveType<UILabel>(card_info[i].card, "Group_Index/Label_0");
            GameUtil.SetLabelText(component, StringManager.GetUIString(eUIString.UISTRING_NOW_SCORE));

            component = GameUtil.FindChildRecursiveType<UILabel>(card_info[i].card, "Group_Index/Label_1");
            GameUtil.SetLabelText(component, StringManager.GetUIString(eUIString.UISTRING_GLOBAL_RANK));
        }
        
    }

}
