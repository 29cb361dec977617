/*
 * Shows a wave title banner. The static ShowWaveStageTitle loads the WaveTitle prefab from
 * Resources or a bundle, instantiates it at the origin and calls ShowTitle. ShowTitle writes the
 * wave number, shifts the text tween so name and number stay centered, and then enables the
 * background, decoration and text tweens. OnAnimationEnd destroys the banner instance.
 */
using UnityEngine;

public class WaveCenterMessage : MonoBehaviour {
    public int StageNumCount = 10;

    /// <summary>
    /// Gap between the name and the number, used only in the width estimate in ShowTitle.
    /// </summary>
    const float m_fNameToNumberSpace = 20.0f;

    TweenHeight m_tweenBackground = null;
    TweenScale m_tweenDeco = null;
    TweenPosition m_tweenString = null;
    UILabel Label_WaveName = null;
    UILabel Label_WaveNum = null;

    void Awake()
    {
        m_tweenBackground = this.transform.Find("Texture_Background").GetComponent<TweenHeight>();
        m_tweenDeco = this.transform.Find("Texture_Deco").GetComponent<TweenScale>();

        Transform group_String = this.transform.Find("Group_String");
        m_tweenString = group_String.GetComponent<TweenPosition>();
        Label_WaveName = group_String.Find("Label_WaveName").GetComponent<UILabel>();
        Label_WaveNum = group_String.Find("Label_WaveNum").GetComponent<UILabel>();

        SetUIString();
    }

    public void ShowTitle(string waveName)
    {
        // Only the digits of waveName are kept. With no digits, the number label keeps its prefab
        // text.
        string Stagenum = GameUtil.GetOnlyNumberInString(waveName);
        if (!string.IsNullOrEmpty(Stagenum))
            Label_WaveNum.text = Stagenum;

        int numSizeX = Label_WaveNum.width;
        int nameSizeX = Label_WaveName.width;

        // For example, a name width of 100, a number width of 30 and two digits give 100 + 20 + 60
        // = 180. Then adjustPos = 54 - 30 = 24, so both tween ends move 24 units left.
        int tweenSizeX = Label_WaveName.width + (int)m_fNameToNumberSpace + (numSizeX * Stagenum.Length);
        float adjustPos = (tweenSizeX * 0.3f) - (Label_WaveName.width * 0.3f);

        // Both ends of the tween are moved before it is enabled, so the whole slide is offset.
        m_tweenString.from.x -= adjustPos;
        m_tweenString.to.x -= adjustPos;

        m_tweenBackground.enabled = true;
        m_tweenDeco.enabled = true;
        m_tweenString.enabled = true;
    }

    public static void ShowWaveStageTitle(string waveName)
    {
        GameObject Dungeon_wavetitle = null;
        // The bundle flag selects the Resources path or the first UI bundle holding WaveTitle.
        if (!GlobalVersionDefine.g_bIsUseBundle)
        {
            Dungeon_wavetitle = ResourceManager.Load<GameObject>("Prefeb/UI/WaveTitle");
        }
        else
        {
            Dungeon_wavetitle = ResourceManager.LoadFromFirst<GameObject>("UI", "WaveTitle");
        }

        if (Dungeon_wavetitle != null)
        {
            GameObject WaveTitlepang = Instantiate(Dungeon_wavetitle) as GameObject;
            WaveTitlepang.transform.position = Vector3.zero;
            WaveTitlepang.GetComponent<WaveCenterMessage>().ShowTitle(waveName);
        }
    }

    public void OnAnimationEnd()
    {
        Destroy(this.gameObject);
    }

    void SetUIString()
    {
        GameUtil.SetLabelText(Label_WaveName, StringManager.GetUIString(eUIString.UISTRING_TITLE_NAME15));
    }
}
