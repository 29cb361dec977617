/*
 * One slide slot of the main scene: an index, the transform that units move to, and the units
 * standing there now. SetUnit adds a unit only if that same reference is not already listed, and
 * DelUnit ignores absent units. This lets SceneMainUnit move units between slots without creating
 * duplicates.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlidePos
{
    public int _iIndex;
    public Transform _vPos;
    public List<SceneMainUnit> _listUnit = new List<SceneMainUnit>();

	public SlidePos (int iIndex, Transform vPos)
    {
        _iIndex = iIndex;
        _vPos = vPos;
    }

    public void SetUnit( SceneMainUnit kUnit )
    {
        bool bFind = false;
        foreach( SceneMainUnit unit in _listUnit)
        {
            if( unit == kUnit )
            {
                bFind = true;
                break;
            }
        }
        if( bFind == false )
        {
            _listUnit.Add( kUnit );
        }
    }

    public void DelUnit( SceneMainUnit kUnit )
    {
        _listUnit.Remove( kUnit );
    }

    public void ClearAllUnit()
    {
        _listUnit.Clear();
    }

    public int GetUnitCount()
    {
        return _listUnit.Count;
    }
}
