/*
 * Drives one character model in the main scene: its animation state, its glide between five slide
 * slots, touch picking and spinning, scale, attribute tint and the level on its name card.
 * SceneMainUnitManager creates the instances, places models through SetBody and the setters, and
 * calls Update and PickUnitProcess on every unit from its own Update. Slot moves go through the
 * shared SceneMainUnitManager.m_listSlidePos, which must hold at least five SlidePos entries. They
 * set a target that Update approaches over 4.5 seconds.
 */
using UnityEngine;
using System;

public class SceneMainUnit
{
    /// <summary>
    /// Distance along -z the hero is pulled when AddSlidePos or SubSlidePos lands it in the centre
    /// slot, index 2.
    /// </summary>
    static public float g_fHeroFrontValue = 1.0f ;
    private Transform _kBody;
    private Transform _kBodyFX;
    private Animation _animation;
    private int _iMotion;
    private Entity _kEntity;
    
    /// <summary>
    /// _slidePos is the unbounded logical slot and may run past either end. _realSlidePos is that
    /// value clamped to 0..4, and it names the slot whose SlidePos list holds this unit.
    /// </summary>
    private int _slidePos = -1;
    private int _realSlidePos = -1;
    private bool _bHero;
    /// <summary>
    /// Vector3.zero means no move is pending, so a target exactly at the origin is never
    /// approached.
    /// </summary>
    private Vector3 _vNextTargetPos = Vector3.zero;
    private TimeHelper _kTime = new TimeHelper(false, false);
    private NPCData _kNpcData;
    private PropertyType _propertyType;
    private LobbyNameCard _nameCard;
    private CharKey _charKey;

    private bool _bTurnLeft = true;
    /// <summary>
    /// Level last sent to the name card. Because it starts at 0, the first non-zero level seen
    /// triggers a refresh.
    /// </summary>
    private int _oldLevel;

    //-------------------------------------------------------------------------------------

    public void PlayMotion(int iMotion)
    {
        // Motion 0 hands idle selection to SceneMain. Motion 1 plays idle2, or attack when the
        // model has no idle2 clip, and is not restarted while it is still playing. Motion 2
        // crossfades skill5. Any other value plays nothing but is still stored.
        if (iMotion == 0)
        {
			SceneMain.NormalIdleFindAndCrossFade(_animation);
        }
        else if (iMotion == 1)
        {
            if (_iMotion == iMotion && _animation.isPlaying)
                return;

            string animationName = "idle2";
            if (_animation.GetClip(animationName) == null)
                animationName = "attack";

            _animation.Play(animationName);
        }
        else if (iMotion == 2)
        {
            _animation.CrossFade("skill5");
        }

        _iMotion  = iMotion;
  
    }

    public void Update ()
    {
        // A non-zero motion falls back to idle once its clip stops, which makes motions 1 and 2
        // one-shot.
        if (_iMotion != 0)
        {
            if (_animation.isPlaying == false)
            {
                PlayMotion(0);
            }
        }

        // move position
        if (_vNextTargetPos != Vector3.zero && _kBody != null && _kBodyFX != null )
        {
            float totalTime = 4.5f;
            float elTime = _kTime.GetElapsedTimeFloat();
            if( elTime < totalTime )
            {
                // Lerp starts from the current position each frame, so each frame closes a share
                // of the remaining gap. At 2.25 s the factor is 0.5, and half of what is left is
                // covered in that frame. The FX transform lerps from the already-moved body.
                _kBody.position = Vector3.Lerp(_kBody.position, _vNextTargetPos, elTime / totalTime );
                _kBodyFX.position = Vector3.Lerp(_kBody.position, _vNextTargetPos, elTime / totalTime );
            }
            else
            {
                // Past 4.5 s the factor is 1, which snaps both transforms onto the target.
                // Clearing the target then stops movement until the timer is reset by a slot
                // change.
                elTime = totalTime;
                _kBody.position = Vector3.Lerp(_kBody.position, _vNextTargetPos, elTime / totalTime );
                _kBodyFX.position = Vector3.Lerp(_kBody.position, _vNextTargetPos, elTime / totalTime );
                _vNextTargetPos = Vector3.zero;
            }
        }

        if( _charKey != null )
        {
            int level = 0;
            // For NPC table entries the level comes from the key itself; other table types look it
            // up through GameUtil.
            TableType charType = GameFramework.Instance.GetTableType( (uint)_charKey.TableID );

            if( charType == TableType._NPC )
            {
                level = _charKey.iLevel;
            }
            else
            {
                level = GameUtil.GetLevel (_charKey.TableID);
            }

            // The name card is touched only when the level changes, not every frame.
            if( _oldLevel != level )
            {
                if( _nameCard != null )
                {
                    _nameCard.RefreshLevel( level );
                }
            }

            _oldLevel = level;
        }
    }

    public void PickUnitProcess( bool bToucing )
    {
        if( _kEntity != null && _kEntity.ModelCollider != null )
        {
            // Hit-tests the pointer ray against this unit's own model collider only.
            Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
            RaycastHit hit;
            hit = new RaycastHit();

            if( _kEntity.ModelCollider.Raycast( ray, out hit, float.PositiveInfinity ) )
            {
                // A tap (not touching) plays motion 1. A held touch spins the body around the up
                // axis at 160 degrees per second, in the direction chosen by _bTurnLeft.
                if( bToucing == false )
                {
                    PlayMotion( 1 );
                }
                else
                { 
                    if( _bTurnLeft == true )
                    {
                        _kBody.Rotate( Vector3.up, Time.deltaTime * 160.0f );
                    }
                    else
                    {
                        _kBody.Rotate( Vector3.up, Time.deltaTime * -160.0f );
                    }
                }
            }
        }
    }

    public Transform GetBody()
    {
        return _kBody;
    }

    public void SubSlidePos()
    {
        // The unit leaves its old slot before moving, so each SlidePos lists only the units in it.
        // LeftSlidePos and RightSlidePos rely on those counts.
        SceneMainUnitManager.m_listSlidePos[_realSlidePos].DelUnit( this );
        // Example: _slidePos 5 becomes 4 and the unit lands in slot 4. From 6 it becomes 5, but
        // the unit still stays in slot 4, so units past either end stack there until they come
        // back in range.
        _realSlidePos = --_slidePos;
        if( _realSlidePos < 0 )
        {
            _realSlidePos = 0;
        }
        if( _realSlidePos > 4 )
        {
            _realSlidePos = 4;
        }
        SceneMainUnitManager.m_listSlidePos[_realSlidePos].SetUnit( this );

        // The target comes from the new slot's anchor transform. Resetting _kTime afterwards
        // starts the 4.5 s glide in Update.
        _vNextTargetPos = SceneMainUnitManager.m_listSlidePos[_realSlidePos]._vPos.position;
        if( _realSlidePos == 2 && _bHero == true )
        {
            _vNextTargetPos.z -= g_fHeroFrontValue;
        }
        _kTime.Reset();
    }

    public void AddSlidePos()
    {
        SceneMainUnitManager.m_listSlidePos[_realSlidePos].DelUnit( this );
        // Same as SubSlidePos with the index raised by one. Clamping keeps units beyond slot 4
        // parked in slot 4.
        _realSlidePos = ++_slidePos;
        if( _realSlidePos < 0 )
        {
            _realSlidePos = 0;
        }
        if( _realSlidePos > 4 )
        {
            _realSlidePos = 4;
        }
        SceneMainUnitManager.m_listSlidePos[_realSlidePos].SetUnit( this );

        // 계산 
        _vNextTargetPos = SceneMainUnitManager.m_listSlidePos[_realSlidePos]._vPos.position;
        if( _realSlidePos == 2 && _bHero == true )
        {
            _vNextTargetPos.z -= g_fHeroFrontValue;
        }
        _kTime.Reset();
    }

    /// <summary>
    /// Sets only the logical slot. Callers pair it with SetRealSlidePos and register the unit in a
    /// SlidePos themselves.
    /// </summary>
    public void SetSlidePos( int iPos )
    {
        _slidePos = iPos;
    }

    public void SetRealSlidePos( int iPos )
    {
        _realSlidePos = iPos;
    }

    public int GetSlidePos()
    {
        return _slidePos;
    }

    public int GetRealSlidePos()
    {
        return _realSlidePos;
    }

    public void SetBody( Transform kBody, Transform kBodyFX )
    {   
        _kBody = kBody;
        _kBodyFX = kBodyFX;        
        // Animation and Entity are looked up once here and cached for PlayMotion and
        // PickUnitProcess, so SetBody has to run before those.
        _animation = _kBody.GetComponentInChildren<Animation>();
        _kEntity = _kBody.GetComponentInChildren<Entity>();
        if( _kEntity != null )
        {
            _kEntity.Init();
        }
    }

    public void SetIsHero( bool bValue )
    {
        _bHero = bValue;
    }

    public void DeleteBody()
    {
        if( _kBody != null )
        {
            GameObject.Destroy( _kBody.gameObject );
            _kBody = null;
        }
        if( _kBodyFX != null )
        {
            GameObject.Destroy( _kBodyFX.gameObject );
            _kBodyFX = null;
        }
        // Clearing the pending move and the motion keeps Update from animating or moving the empty
        // unit until SetBody runs again.
        _vNextTargetPos = Vector3.zero;
        _iMotion = 0;
    }
    private void DoOnlyFX( string strFXName )
    {
        // An empty name or "0" means no effect. The effect is parented to the body at zero local
        // offset so it follows the unit, and ParticleAutoDestroy is added to it.
        if( !string.IsNullOrEmpty( strFXName ) && strFXName != "0" )
        {
            if( _kBody != null )
            {
                GameObject fxPrefab =  GameUtil.LoadVfx( strFXName, false );
                Vector3 effectDefaultPosition = _kBody.position;
                
                GameObject go = null;
                if( fxPrefab != null )
                {
                    go = UnityEngine.Object.Instantiate( fxPrefab, effectDefaultPosition, _kBody.rotation ) as GameObject;
                }
                
                if( go != null )
                {
                    go.transform.parent = _kBody;
                    go.transform.localPosition = Vector3.zero;
                    go.AddComponent<ParticleAutoDestroy>();
                }
            }
        }
    }

    public void SwitchTurnLeft()
    {
        bool changeTurn = true;
        // XOR with true flips the spin direction used by PickUnitProcess.
        _bTurnLeft ^= changeTurn;
    }

    public void SetNpcTableData( NPCData kTableData )
    {
        _kNpcData = kTableData;
    }

    /// <summary>
    /// 0 이면 NPCData로부터 read
    /// 0 이 아니면 인자로 들어온 값을 사용
    /// </summary>
    public void SetScale( float fScale = 0 )
    {
        // The current localScale is multiplied rather than replaced, so repeated calls compound: a
        // body at scale 1 with fMainSceneScale 1.5 becomes 1.5, then 2.25 on a second call. With
        // no NPC data the scale is left alone, and with no table entry it is multiplied by 1.
        if( _kBody != null )
        {
            Vector3 vScale = _kBody.localScale;

            if( fScale == 0.0f )
            {
                if( _kNpcData != null )
                {
                    float fNpcScale = 1.0f;
                    NpcUniqueData kNpcUniqueData;
                    if( GameFramework.Instance._NpcUniqueTable.GetData( _kNpcData.iUnique, out kNpcUniqueData ) )
                    {
                        fNpcScale = kNpcUniqueData.fMainSceneScale;
                    }
                    vScale *= fNpcScale;
                }
            }
            else
            {
                vScale *= fScale;
            }
            _kBody.localScale = vScale;

        }
    }

     
    public void SetPropertyType( PropertyType eValue )
    {
        // Storing the type and recolouring together keeps the tint in step with the stored
        // attribute.
        _propertyType = eValue;
        SettingAttrColor ();
    }

    public void SettingAttrColor()
    {
        Color attrColor =  TypeUtil.GetPropertyColor( _propertyType );
        // The tint comes from TypeUtil.GetPropertyColor, so non-elemental types get its grey.
        GlobalUtils.SetPatternColor( _kBody, attrColor );
    }

    public void SetNameCard( LobbyNameCard kNameCard )
    {
        _nameCard = kNameCard;
    }

    public void SetCharKey( CharKey kCharKey )
    {
        _charKey = kCharKey;
    }

    public CharKey GetCharKey()
    {
        return _charKey;
    }
}
