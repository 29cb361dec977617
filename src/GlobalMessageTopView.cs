/*
 * Keeps a single top-of-screen message view alive across scene loads. The first instance found
 * keeps its root, and any later copy destroys its own root. SetData writes the text and restarts
 * the scale and alpha tweens from the start, so each new message replays the animation.
 */
using UnityEngine;

public class GlobalMessageTopView : MonoBehaviour
{
    private static GlobalMessageTopView s_inst;
    private UIPanel alphaPanel;
    private UILabel labelText;
    private TweenAlpha m_tweenAlpha = null;
    private TweenScale m_tweenScale = null;

    public static GlobalMessageTopView Instance
    {
        get
        {
            if (s_inst == null)
            {
                // Searched only while no instance is cached.
                s_inst = FindObjectOfType(typeof(GlobalMessageTopView)) as GlobalMessageTopView;
            }

            return s_inst;
        }
    }

    private void Awake()
    {
        if (Instance != this)
        {
            // Destroys the whole root, not just this component, so the duplicate hierarchy goes
            // away.
            Destroy(transform.root.gameObject);
            return;
        }

        DontDestroyOnLoad(transform.root.gameObject);

        labelText = GameUtil.FindChildRecursiveType<UILabel>(transform, "Panel/Label");
        alphaPanel = GameUtil.FindChildRecursiveType<UIPanel>(transform, "Panel");
        m_tweenAlpha = GameUtil.FindChildRecursiveType<TweenAlpha>(transform, "Panel");
        m_tweenScale = GameUtil.FindChildRecursiveType<TweenScale>(transform, "Panel");
    }

    public void SetData(string msg)
    {
        GameUtil.SetLabelText(labelText, msg);
        m_tweenScale.ResetToBeginning();
        m_tweenScale.PlayForward();

        m_tweenAlpha.ResetToBeginning();
        m_tweenAlpha.PlayForward();
    }
}
