/*
 * On Awake, starts one coroutine per LabelItem that sets every UILabel under its LabelObject,
 * inactive ones included, to the UI string named by eUIStringType.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SetUIString : MonoBehaviour {
	public List<LabelItem> m_LabelList = new List<LabelItem>();
	
	// Use this for initialization
	void Awake () {
		
		SetLabel();
		
	}
	
	private void SetLabel()
	{
		for( int i = 0 ; i < m_LabelList.Count; i++ )
		{
			StartCoroutine( IESetText( m_LabelList[i] ) );
		}
	}	
	
	private IEnumerator IESetText( LabelItem item )
	{
		if( item.LabelObject != null ){
			UILabel[] labels = item.LabelObject.GetComponentsInChildren<UILabel>(true);
			eUIString type = PaserEnum( item.eUIStringType );		
			for( int i = 0 ; i < labels.Length; i++ )
			{
				// A name that fails to parse comes back as UISTRING_MAX and sets nothing;
				// otherwise one label is set per frame.
				if( type != eUIString.UISTRING_MAX )
				{
					GameUtil.SetLabelText(labels[i] , StringManager.GetUIString( type ) );
					yield return null;
				}
			}
		}
	}
	private eUIString PaserEnum( string value )
	{		
		try{
			eUIString etype =  (eUIString)Enum.Parse( typeof(eUIString) , value );		
			return etype;		
		}catch( Exception ){			
			return eUIString.UISTRING_MAX;
		}
	}
}
