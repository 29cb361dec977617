/*
 * Holds the hero, the party NPCs and the five slide slots of the main scene in static fields, and
 * passes per-frame updates, picking and slide commands to every unit. SetHero and SetNPC place
 * models and register them in a slot. LeftSlidePos and RightSlidePos shift every unit one slot at
 * once. AllDelete destroys models, while Terminate only forgets them. The slot list is filled
 * elsewhere and must exist before SetNPC or a slide runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMainUnitManager
{
    /// <summary>
    /// The hero instance is created once and reused; SetHero swaps its model, not the object.
    /// </summary>
    public static SceneMainUnit m_Hero = new SceneMainUnit();
    /// <summary>
    /// Party units are keyed by the caller's ID, and an ID seen again reuses its unit.
    /// </summary>
    public static Dictionary<int, SceneMainUnit> listParty = new Dictionary<int,SceneMainUnit>();
    public static List<SlidePos> m_listSlidePos = new List<SlidePos>();

    public static bool m_bTouched = false;
    public static bool m_bTouching = false;

    public static SceneMainUnit SetHero(Transform kObj, Transform kObjFX)
    {
        // The model's own child light named "Point light" is switched off here.
        Transform light = kObj.Find("Point light");
        if( light != null )
        {
            light.gameObject.SetActive( false );
        }

        // The hero always starts in the centre slot, index 2.
        m_Hero.SetSlidePos( 2 );
        m_Hero.SetRealSlidePos( 2 );
        m_Hero.DeleteBody();
        m_Hero.SetBody(kObj, kObjFX);
        m_Hero.SetIsHero( true );
        // The hero is registered only when slot 2 exists, so SetHero can run before the slots are
        // built.
        if( m_listSlidePos.Count > 2 )
        {
            m_listSlidePos[2].SetUnit( m_Hero );
        }
        return m_Hero;
    }

    public static SceneMainUnit SetNPC(int iID, Transform kObj, Transform kObjFX, int iSlidePos, NPCData kTableData, PropertyType eType )
    {
        SceneMainUnit unit = null;

        // The logical slot is kept as given and only the registered slot is clamped to 0..4. For
        // example, -1 stores -1 and registers slot 0.
        int iRealSlidePos = iSlidePos;
        if( iRealSlidePos < 0 )
        {
            iRealSlidePos = 0;
        }
        if( iRealSlidePos > 4 )
        {
            iRealSlidePos = 4;
        }

        if( listParty.TryGetValue(iID, out unit) == true )
        {
            // 캐릭터 다시 채ㅜㅜ움
            unit.DeleteBody();
            unit.SetBody(kObj, kObjFX);
            unit.SetSlidePos( iSlidePos );
            unit.SetRealSlidePos( iRealSlidePos );
        }
        else
        {
            unit = new SceneMainUnit();
            unit.SetBody(kObj, kObjFX);
            listParty.Add( iID, unit );
            unit.SetSlidePos( iSlidePos );
            unit.SetRealSlidePos( iRealSlidePos );
        }
        
        // Passing 0 reads the main-scene scale from the NPC unique table. On reuse the body has
        // just been replaced, so the multiplier is applied once to the new model.
        unit.SetNpcTableData( kTableData );
        unit.SetScale( 0.0f );
        unit.SetPropertyType( eType );
        m_listSlidePos[iRealSlidePos].SetUnit( unit );
        
        return unit;
    }

    public static void DeleteNpc( int iID )
    {
        SceneMainUnit unit = null;
        
        // The unit stays in listParty and in its SlidePos; only its model is destroyed.
        if( listParty.TryGetValue( iID, out unit ) == true )
        {
            unit.DeleteBody();
        }
    }

    public static void Update()
    {   
        if( m_Hero != null )
        {   
            m_Hero.Update();
            // While a touch is held, every unit receives true, and only the unit under the pointer
            // spins.
            if( m_bTouching == true )
            {
                m_Hero.PickUnitProcess( true );
            }
        }

        foreach( KeyValuePair<int, SceneMainUnit> iter in listParty )
        {
            SceneMainUnit kObj = iter.Value;
            kObj.Update();

            if( m_bTouching == true )
            {
                kObj.PickUnitProcess( true );
            }
        }
    }

    /// <summary>
    /// The hero stays allocated, but every slot list is emptied afterwards, including the hero's
    /// slot.
    /// </summary>
    public static void AllDelete()
    {
        if( m_Hero != null )
        {
            m_Hero.DeleteBody();
        }

        foreach( KeyValuePair<int, SceneMainUnit> iter in listParty )
        {
            SceneMainUnit kObj = iter.Value;
            kObj.DeleteBody();
        }
        listParty.Clear();
        
        foreach( SlidePos pos in m_listSlidePos )
        {
            pos.ClearAllUnit();
        }
    }

    public static void Terminate()
    {
        // Forgets the slots and the party without destroying any model; the hero object is kept.
        m_listSlidePos.Clear();
        listParty.Clear();
    }

    public static void LeftSlidePos()
    {
        Debug.Log( "LeftSlide" );
        // A left slide happens only when slot 3 has a unit. Every unit then moves one index lower:
        // the hero goes from 2 to 1 and the unit in 3 goes to 2, so the centre is filled.
        if( m_listSlidePos[3].GetUnitCount() > 0 )
        {
            m_Hero.SubSlidePos();
            foreach( KeyValuePair<int, SceneMainUnit> iter in listParty )
            {
                SceneMainUnit kObj = iter.Value;
                kObj.SubSlidePos();
            }
        }
    }

    public static void RightSlidePos()
    {
        Debug.Log( "RightSlide" );
        // Mirror of LeftSlidePos: it needs a unit in slot 1 and raises every index by one.
        if( m_listSlidePos[1].GetUnitCount() > 0 )
        {
            m_Hero.AddSlidePos();
            foreach( KeyValuePair<int, SceneMainUnit> iter in listParty )
            {
                SceneMainUnit kObj = iter.Value;
                kObj.AddSlidePos();
            }
        }
    }

    public static void PickProcess( bool bTouching )
    {
        if( m_Hero != null )
        {
            m_Hero.PickUnitProcess( bTouching );
        }
        foreach( KeyValuePair<int, SceneMainUnit> iter in listParty )
        {
            SceneMainUnit kObj = iter.Value;
            kObj.PickUnitProcess( bTouching );
        }
    }
}
