/*
 * Shows a guild donation dialog where the amount is picked in whole units on a stepped slider.
 * Awake finds the child widgets, reads the donation limits and reward percentages from
 * RecvGlobalValue, fills the fixed labels and starts the slider at level 0. Slider drags and the
 * plus and minus buttons all move m_iCurSliderLevel, and SetCount turns that level into gold and
 * reward figures. OnDonation checks the user's gold against the chosen amount and either shows a
 * warning or sends the donation request with OnClose as its callback.
 */
using UnityEngine;
public class GuildDonationPanel : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently awakened panel in Init.
    /// </summary>
    public static GuildDonationPanel instance;

    private Transform m_transDonationButton;
    private UILabel m_labelGoldCount;
    private UILabel m_labelGuildCoinCount;
    private UILabel m_labelGuildMoneyCount;
    private UILabel m_labelGuildExpCount;
    private UISlider m_sliderDonation;

    /// <summary>
    /// Highest zero-based slider level, one less than the slider's step count; level n stands for n
    /// + 1 donation units.
    /// </summary>
    private int m_iMaxLevel = 0;
    private int m_iCurSliderLevel = 0;
    private int m_iMaxGold = 0;
    /// <summary>
    /// Gold per donation unit, taken from guild_donation_min; the three reward fields below are
    /// per-unit amounts floored from it.
    /// </summary>
    private int m_iUnitPerGold = 0;
    private int m_iUnitGuildCoin = 0;
    private int m_iUnitGuildMoney = 0;
    private int m_iUnitGuildExp = 0;

    /// <summary>
    /// True between OnSliderPress and OnSliderRelease; only then does a slider value change
    /// recompute the level.
    /// </summary>
    bool m_bIsSliderPress = false;

    private void Awake()
    {
        Init();
        FindChidren();

        // SetUnit reads m_sliderDonation, so it must run after FindChidren.
        SetUnit();
        SetLabel();
        SetSlider(m_iCurSliderLevel);

    }


    private void Init()
    {
        instance = this;
        // Registers this panel's object with GameFramework, which OnClose later asks to close it.
        GameFramework.Instance.Panel_add(gameObject);
    }

    private void FindChidren()
    {
        m_transDonationButton = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button/Button_Donation");
        m_labelGoldCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Donation/Group_Goods/Label_DonationGoldCount");
        m_labelGuildCoinCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Donation/Group_Goods/Label_DonationGuildCoinCount");
        m_labelGuildMoneyCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Donation/Group_Goods/Label_DonationGuildMoneyCount");
        m_labelGuildExpCount = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Donation/Group_Goods/Label_DonationGuildExpCount");
        m_sliderDonation = GameUtil.FindChildRecursiveType<UISlider>(transform, "Group_Donation/Slider_Donation");
    }

    private void SetUnit()
    {
        m_iMaxGold = RecvGlobalValue.g_fUserGuildData.guild_donation_max;
        m_iUnitPerGold = RecvGlobalValue.g_fUserGuildData.guild_donation_min;

        if (m_sliderDonation != null)
        {
            // Integer division drops any remainder: max 1000 and min 300 give 3 steps, levels 0 to
            // 2, so at most 900 gold can be chosen.
            m_sliderDonation.numberOfSteps = m_iMaxGold / m_iUnitPerGold;
            m_iMaxLevel = m_sliderDonation.numberOfSteps - 1;
        }

        float fGuildCoinPercentage = RecvGlobalValue.g_fUserGuildData.guild_donation_payback_percent;
        float fGuildMoneyPercentage = RecvGlobalValue.g_fUserGuildData.guild_donation_gold_percent;
        float fGuildExpPercentage = RecvGlobalValue.g_fUserGuildData.guild_donation_exp_percent;


        // Each reward is floored per unit and only then multiplied by the unit count, e.g. a unit
        // of 100 at 0.15 gives 15 per unit.
        m_iUnitGuildCoin = Mathf.FloorToInt(m_iUnitPerGold * fGuildCoinPercentage);
        m_iUnitGuildMoney = Mathf.FloorToInt(m_iUnitPerGold * fGuildMoneyPercentage);
        m_iUnitGuildExp = Mathf.FloorToInt(m_iUnitPerGold * fGuildExpPercentage);

    }

    void SetSlider(int CurSliderLevel)
    {
        if (m_sliderDonation != null)
        {
            // Level 3 of a maximum of 9 sets the value to about 0.333; level 0 is set directly, so
            // the division is skipped.
            if (CurSliderLevel > 0)
                m_sliderDonation.value = (float)CurSliderLevel / (float)m_iMaxLevel;
            else
                m_sliderDonation.value = 0;
        }
    }

    public void SetCount(int curLevel)
    {
        // The level is zero-based, so level 4 with a 100-gold unit and a 15-coin unit shows 500
        // gold and 75 coin; N0 adds group separators.
        int iCurDonationCount = curLevel + 1;
        int iCurDonationGold = iCurDonationCount * m_iUnitPerGold;
        int iCurGuildCoin = iCurDonationCount * m_iUnitGuildCoin;
        int iCurGuildMoney = iCurDonationCount * m_iUnitGuildMoney;
        int iCurGuildExp = iCurDonationCount * m_iUnitGuildExp;

        GameUtil.SetLabelText(m_labelGoldCount, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_GOLD1), iCurDonationGold.ToString("N0")));
        GameUtil.SetLabelText(m_labelGuildCoinCount, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_REWARDCOIN1), iCurGuildCoin.ToString("N0")));
        GameUtil.SetLabelText(m_labelGuildMoneyCount, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_ACCUMULATE_GOLD_VALUE), iCurGuildMoney.ToString("N0")));
        GameUtil.SetLabelText(m_labelGuildExpCount, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_GAINEXP_VALUE1), iCurGuildExp.ToString("N0")));


    }


    public void OnChangeSliderValue()
    {
        // Outside a press, such as after OnPlus or OnMinus moved the slider, the stored level is
        // kept; during a press a value of 0.5 with a maximum of 9 floors to level 4.
        if (m_bIsSliderPress)
        {
            m_iCurSliderLevel = Mathf.FloorToInt(m_sliderDonation.value * (float)m_iMaxLevel);
        }

        SetCount(m_iCurSliderLevel);
    }

    public void OnSliderPress()
    {
        m_bIsSliderPress = true;
    }

    public void OnSliderRelease()
    {
        m_bIsSliderPress = false;
    }

    public void OnPlus()
    {
        // Keeps the level within 0..m_iMaxLevel; the stored level changes first and the slider is
        // set to match it.
        if (m_iCurSliderLevel < m_iMaxLevel)
        {
            SetSlider(++m_iCurSliderLevel);
        }
    }

    public void OnMinus()
    {
        if (m_iCurSliderLevel > 0)
        {
            SetSlider(--m_iCurSliderLevel);
        }
        
    }

    private void Send_Packet_GuildDonation()
    {
        // Clamps the level into 0..m_iMaxLevel before the amount is computed.
        if (m_iCurSliderLevel > m_iMaxLevel)
        {
            m_iCurSliderLevel = m_iMaxLevel;
        }
        if( m_iCurSliderLevel<0)
        {
            m_iCurSliderLevel= 0;
        }

        int iCurDonationCount = m_iCurSliderLevel + 1;
        int iCurDonationGold = iCurDonationCount * m_iUnitPerGold;
        // The chosen amount is checked against the user's gold; when the gold is short only a
        // warning is shown and no request is sent.
        if (RecvGlobalValue.g_kRecvUserData.iGold < iCurDonationGold)
        {
            GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_WARNING1));
        }
        else
        {
            // OnClose is passed along as the callback of the request.
            CommonWebPacketProcess.kInst.Send_Packet_GuildDonation(iCurDonationGold, OnClose);
        }
    }


    public void OnDonation()
    {
        Send_Packet_GuildDonation();
    }

    public void OnClose()
    {
        // Closes through GameFramework instead of destroying the object; destroying is left to
        // CloseCallBack.
        GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
    }

    public void CloseCallBack()
    {
        Destroy(gameObject); 
    }

    void SetLabel()
    {
        //Group_Background
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Background/Label_Title"), StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GDONATE));
        //Group_Button
        
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Donation/Label_Donation"), StringManager.GetUIString(eUIString.UISTRING_GUILD_MAIN_GDONATE));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Cancel/Label_Cancel"), StringManager.GetUIString(eUIString.UISTRING_BUTTON5));
        //Group_Description

        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_UserDonationCount"),StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_LIMIT_HELP1));
        // The description texts show the raw percentage values, not the per-unit amounts computed
        // in SetUnit.
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_GuildCoinGetting"),string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_LIMIT_HELP2), RecvGlobalValue.g_fUserGuildData.guild_donation_payback_percent.ToString()));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Description/Label_GuildExpGetting"),string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_GAINEXP_INFO), RecvGlobalValue.g_fUserGuildData.guild_donation_exp_percent.ToString()));
        //Group_Donation/Group_Goods
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Donation/Group_Goods/Label_DonationGold"), StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_GOLD));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Donation/Group_Goods/Label_GuildCoin"), StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_REWARDCOIN));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Donation/Group_Goods/Label_GuildMoney"), StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_ACCUMULATE_GOLD));
        GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Donation/Group_Goods/Label_GuildExp"), StringManager.GetUIString(eUIString.UISTRING_GUILD_DONATE_GAINEXP));
    }
}
