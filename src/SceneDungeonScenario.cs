/*
 * Plays a dungeon theme's story text as lines that appear one at a time over a theme background,
 * then leaves the scene. Awake resolves child widgets and rejects an unusable theme, Start builds
 * one hidden label per '$'-separated segment of the theme's UI string, and ShowLabel and NextTimer
 * then chain each other to reveal the lines. A line advances when fNextLabelDelay seconds pass or
 * OnButtonNext is called. m_bPlayAlphaAnimation is the shared flag that blocks advancing and stops
 * the timer loop. When the lines run out, or OnButtonClose is called, the buttons are hidden and
 * the game returns to SceneDungeonList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneDungeonScenario : MonoBehaviour {
    public int iDungeonTheme;

    public GameObject m_objScenarioLabel;
    public List<Texture> m_textureScenarioBackground;

    private UITexture m_textureBackground;
    private Transform m_transButtonGroup;
    private UIGrid m_gridGroupScenarioList;
    private Transform m_transLabelStartPoint;
    private List<UILabel> m_listScenarioLabel;
    private UILabel m_labelCurrObject;
    private int m_iCurrPage;

    private static int MAX_THEME_INDEX = 3;
    private static float LABEL_ALPHA_ANIMATION_TIME = 0.2f;
    /// <summary>
    /// Theme to show, set from outside before this object starts; -1 means none, and Start resets
    /// it to -1 once it has consumed it.
    /// </summary>
    public static int g_iClearedThemeIndex = -1;
    private float m_fFrameRate;
    private float m_fAlphaValue;
    public float fNextLabelDelay = 2f;

    private bool m_bPlayAlphaAnimation;
    private bool m_bScenarioEnd;

    void Awake() {
        m_textureBackground = GameUtil.FindChildRecursiveType<UITexture>(transform, "Texture_Background");
        m_gridGroupScenarioList = GameUtil.FindChildRecursiveType<UIGrid>(transform, "Group_ScenarioList/Grid");
        m_transLabelStartPoint = GameUtil.FindChildRecursiveType<Transform>(transform, "obj_LabelStartPoint");
        m_transButtonGroup = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Button");

        // Without a running GameFramework the inspector value iDungeonTheme is used instead.
        if (GameFramework.Instance == null)
            g_iClearedThemeIndex = iDungeonTheme;

        // Valid themes are 0 to MAX_THEME_INDEX inclusive, so four; m_textureScenarioBackground
        // needs an entry for each.
        if (g_iClearedThemeIndex < 0 || MAX_THEME_INDEX < g_iClearedThemeIndex) {
            OnButtonClose();
            return;
        }

        if (m_textureBackground == null || m_objScenarioLabel == null || m_gridGroupScenarioList == null) {
            OnButtonClose();
            return;
        }

        // Removes any labels already in the grid so that only the ones built in Start are laid
        // out.
        while (m_gridGroupScenarioList.transform.childCount > 0)
            DestroyImmediate(m_gridGroupScenarioList.transform.GetChild(0).gameObject);

        UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_Button/Button_Skip/Label");
        GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_SKIP));
    }

    void Start() {
        if (g_iClearedThemeIndex < 0 || MAX_THEME_INDEX < g_iClearedThemeIndex)
            return;

        m_textureBackground.mainTexture = m_textureScenarioBackground[g_iClearedThemeIndex];

        // Each theme's text is the enum value offset from theme 1's by the index; for example,
        // text "A$B$C" gives three labels.
        string str = StringManager.GetUIString(eUIString.UISTRING_DUNGEON_THEME1_SCENARIO + g_iClearedThemeIndex);
        string[] strArr = str.Split('$');

        m_listScenarioLabel = new List<UILabel>();
        for (int i = 0; i < strArr.Length; i++) {
            var newObject = Instantiate(m_objScenarioLabel) as GameObject;
            GlobalUtils.SetLayer(newObject, m_gridGroupScenarioList.gameObject.layer);
            var transform = newObject.transform;
            transform.name = i.ToString();
            transform.parent = m_gridGroupScenarioList.transform;
            transform.localScale = Vector3.one;
            transform.position = m_transLabelStartPoint.position;
            var label = newObject.GetComponent<UILabel>();
            label.text = GameUtil.GetLineFeed(strArr[i]);
            // Labels start transparent and inactive; ShowLabel activates them in order.
            label.alpha = 0f;
            newObject.SetActive(false);
            m_listScenarioLabel.Add(label);
        }
        m_iCurrPage = 0;
        m_fFrameRate = 1f / Application.targetFrameRate;
        // Per-frame alpha step: at a target of 30 fps the frame time is 1/30, so the step is
        // (1/30)/0.2, about 0.167.
        m_fAlphaValue = 1f * m_fFrameRate / LABEL_ALPHA_ANIMATION_TIME;
        StartCoroutine(ShowLabel());
        g_iClearedThemeIndex = -1;
    }

    IEnumerator ShowLabel() {
        // Shifts the line that was previously shown up by one local unit before the next one is
        // shown.
        if (m_labelCurrObject != null) {
            Vector3 vec = m_labelCurrObject.transform.localPosition;
            vec.y++;
            m_labelCurrObject.transform.localPosition = vec;
        }

        // Past the last line the scenario counts as finished, so OnButtonClose skips the click
        // sound.
        if (m_iCurrPage >= m_listScenarioLabel.Count) {
            m_bScenarioEnd = true;
            OnButtonClose();
            yield break;
        }

        m_labelCurrObject = m_listScenarioLabel[m_iCurrPage];
        m_iCurrPage++;
        m_labelCurrObject.gameObject.SetActive(true);
        m_gridGroupScenarioList.Reposition();
        
        // While this flag is set, OnButtonNext ignores input; for one frame the new line stays at
        // alpha 0 and then jumps to full alpha.
        m_bPlayAlphaAnimation = true;
        yield return null;
        m_labelCurrObject.alpha = 1f;
        m_bPlayAlphaAnimation = false;

        StartCoroutine(NextTimer());
    }

    IEnumerator NextTimer() {
        float fTime = 0;
        // Loops only while no reveal is running and lines remain; after the delay it calls
        // OnButtonNext, which starts the next ShowLabel.
        while (!m_bPlayAlphaAnimation && m_iCurrPage < m_listScenarioLabel.Count) {
            yield return null;
            fTime += Time.deltaTime;
            if (fTime >= fNextLabelDelay)
                OnButtonNext();
        }
    }

    void OnButtonNext() {
        if (m_bPlayAlphaAnimation)
            return;

        Debug.Log("touch");

        StopCoroutine(NextTimer());
        StartCoroutine(ShowLabel());
    }

    void OnButtonClose() {
        if (GameFramework.Instance != null) {
            if (!m_bScenarioEnd && SoundManager.kInst != null)
                SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);

            // Setting the flag blocks further advancing and ends the NextTimer loop.
            m_bPlayAlphaAnimation = true;
            m_transButtonGroup.gameObject.SetActive(false);
            GameFramework.Instance.GotoScene("SceneDungeonList", false, false);
        }
        else {
            m_bPlayAlphaAnimation = true;
            m_transButtonGroup.gameObject.SetActive(false);
            Debug.Log("ScenarioEnd");
        }
    }
}
