/*
 * Shows the end-of-stage banner: a success, failure or challenge-end title with its own colour
 * gradient, the stage name, the lap time, an optional three-star time hint and a star particle.
 * SetDungeonClearEffect depends on the labels Awake finds, so it must run after Awake. SetResult
 * stores a callback that ShowResult fires once. LabelTweenEndFunc destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonClearEffect : MonoBehaviour {

    UILabel m_labelStageName;
    UILabel Label_Adventure_Result;

    Transform m_transStarGatheringEffectPos;
    public List<Transform> StarGatheringEffectPrefab;

    UILabel m_labelMyLapTime;
    UILabel m_labelStarGatheringHelp;

    CallbackFun m_callbackShowResult;

    /// <summary>
    /// Children are found by name anywhere below this transform. The stage name and the star hint
    /// start hidden, so they appear only when SetDungeonClearEffect turns them on.
    /// </summary>
    void Awake(){
        Label_Adventure_Result = GameUtil.FindChildRecursiveType<UILabel>( transform, "Label_Adventure_Result" );
        m_labelStageName = GameUtil.FindChildRecursiveType<UILabel>( transform, "Label_StageName" );
        m_labelStageName.gameObject.SetActive(false);

        m_transStarGatheringEffectPos = GameUtil.FindChildRecursiveType<Transform>( transform, "StarGathringEffectPos" );

        m_labelMyLapTime = GameUtil.FindChildRecursiveType<UILabel>( transform, "Label_MyLapTime" );
        m_labelStarGatheringHelp = GameUtil.FindChildRecursiveType<UILabel>( transform, "Label_StarGatheringHelp" );

        m_labelStarGatheringHelp.gameObject.SetActive( false );
    }

    /// <summary>
    /// A wave result only shows the challenge-end title, with no stage name, lap time, hint or
    /// particle. Otherwise stageData is read for a clear in a Normal dungeon with fewer than the
    /// maximum stars, so it must be non-null in that case.
    /// </summary>
    public void SetDungeonClearEffect( bool bIsClear, string strDungeonName, bool isWave = false, StageData stageData = null, DungeonType dungeonType = DungeonType.Normal )
    {
        if( isWave == false)
        {
            m_labelStageName.gameObject.SetActive(true);
            GameUtil.SetLabelText( m_labelStageName, strDungeonName );

            if( bIsClear == true )
            {
                Label_Adventure_Result.text = StringManager.GetUIString(eUIString.UISTRING_ADVANTURE_SUEECSS);
                // Channels are written as 0-255 values divided by 255, because Color takes
                // components from 0 to 1.
                Label_Adventure_Result.gradientTop = new Color(255.0f/255.0f,237.0f/255.0f,44.0f/255.0f);
                Label_Adventure_Result.gradientBottom = new Color(255.0f/255.0f,148.0f/255.0f,4.0f/255.0f);
            }
            else
            {
                Label_Adventure_Result.text = StringManager.GetUIString(eUIString.UISTRING_ADVANTURE_FAIL);
                Label_Adventure_Result.gradientTop = new Color(252.0f/255.0f,83.0f/255.0f,42.0f/255.0f);
                Label_Adventure_Result.gradientBottom = new Color(215.0f/255.0f,0.0f/255.0f,24.0f/255.0f);
            }

            if( StarGatheringEffectPrefab != null )
            {
                // The star count is also the index into StarGatheringEffectPrefab. A count equal
                // to or above the list length is replaced by the stage maximum constant.
                int nTerger = GameManager.instance.m_iGetStarCount;
                if( StarGatheringEffectPrefab.Count <= nTerger )
                {
                    nTerger = DungeonMapPanel.MAX_STAR_GATHERING_COUNT_IN_STAGE;
                }

                setMyLapTimeText();

                if( bIsClear == true)
                {
                    // The three-star hint shows only on a clear with fewer than the maximum stars
                    // in a Normal dungeon. A full-star clear or a failure hides it. Other dungeon
                    // types leave it as it was.
                    if( nTerger <= DungeonMapPanel.MAX_STAR_GATHERING_COUNT_IN_STAGE -1 )
                    {
                        if (dungeonType == DungeonType.Normal)
                        {
                            setStarGatheringHelpText(stageData);
                            showStarGatheringHelp(true);
                        }
                    }
                    else
                    {
                        showStarGatheringHelp(false);
                    }
                }
                else
                {
                    showStarGatheringHelp(false);
                }

                // The particle spawns at the marker's position and rotation, is parented to the
                // marker and uses the marker's layer.
                ObjectManager.instance.CreateParticle(
                        StarGatheringEffectPrefab[nTerger]
                        , m_transStarGatheringEffectPos.position
                        , m_transStarGatheringEffectPos.rotation
                        , m_transStarGatheringEffectPos, true, m_transStarGatheringEffectPos.gameObject.layer);
            }
        }
        else
        {
            m_labelStageName.gameObject.SetActive(false);
            Label_Adventure_Result.text = StringManager.GetUIString(eUIString.UISTRING_CHALLENGE_END);
            Label_Adventure_Result.gradientTop = new Color(255.0f/255.0f,211.0f/255.0f,44.0f/255.0f);
            Label_Adventure_Result.gradientBottom = new Color(191.0f/255.0f,108.0f/255.0f,26.0f/255.0f);
        }
    }

    /// <summary>
    /// Rounds the clear time to whole seconds. Under 60 it uses the seconds-only message, otherwise
    /// the minutes-and-seconds one. For example, 125.4 rounds to 125 and shows 2 and 5.
    /// </summary>
    void setMyLapTimeText()
    {
        int nLapTime = Mathf.RoundToInt( GameManager.instance.fClearLapTime );
        string strMyText = string.Empty;

        if( nLapTime < 60 )
        {
            strMyText = string.Format(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_STARGATERING_HELP_3),  nLapTime );
        }
        else
        {
            strMyText = string.Format( StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_STARGATERING_HELP_2), GetMinute( nLapTime ), GetSecond(nLapTime) );
        }
        
        m_labelMyLapTime.text = strMyText;
    }

    /// <summary>
    /// Same split as setMyLapTimeText, applied to the stage's three-star target time and the hint
    /// label.
    /// </summary>
    void setStarGatheringHelpText( StageData stageData )
    {
        int nLapTime = Mathf.RoundToInt( stageData.LapTimeEarn3Star );
        string strHelpText = string.Empty;

        if( nLapTime < 60 )
        {
            strHelpText = string.Format(StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_STARGATERING_HELP_1), nLapTime );
        }
        else
        {
            strHelpText = string.Format( StringManager.GetGameMessageFeed(eGameMessage.MESSAGE_STARGATERING_HELP), GetMinute( nLapTime ), GetSecond(nLapTime) );
        }
        
        m_labelStarGatheringHelp.text = strHelpText;
    }

    /// <summary>
    /// Integer division, with GetSecond giving the remainder. For example, 60 gives 1 and 0.
    /// </summary>
    int GetMinute( int second )
    {
        return second / 60;
    }

    int GetSecond( int second )
    {
        return second % 60;
    }

    void showStarGatheringHelp( bool isShow )
    {
        m_labelStarGatheringHelp.gameObject.SetActive( isShow );
    }

    /// <summary>
    /// Destroys the whole effect object, so nothing else on this component should be called
    /// afterwards.
    /// </summary>
    public void LabelTweenEndFunc()
    {
        GameObject.Destroy(gameObject);
    }

    public void SetResult(CallbackFun func)
    {
        m_callbackShowResult = func;
    }

    /// <summary>
    /// Clearing the callback after the call means a second ShowResult does nothing until SetResult
    /// supplies a new one.
    /// </summary>
    public void ShowResult()
    {
        if(m_callbackShowResult != null)
        {
            m_callbackShowResult();
            m_callbackShowResult = null;
        }
    }
}
