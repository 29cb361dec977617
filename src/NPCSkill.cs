/*
 * Shows one skill slot. Awake caches the icon, the equip label and two buttons by direct child
 * name. Start looks up tableID in the skill table, sets the icon sprite and attaches a SlotIcon
 * tooltip, so tableID must be set before Start runs.
 */
using UnityEngine;

public class NPCSkill : MonoBehaviour {

	public int tableID;

	private UISprite		iconSprite;
	private UILabel		equipLabel;
	private UIButton	equipButton;
	private UIButton	cancelButton;

	void Awake() {
		iconSprite 		= transform.FindChild( "Sprite_Icon" ).GetComponent< UISprite >();
		equipLabel 		= transform.FindChild( "Label_Equip" ).GetComponent< UILabel >();
		equipButton 	= transform.FindChild( "Button_Equip" ).GetComponent< UIButton >();
		cancelButton 	= transform.FindChild( "Button_Cancel" ).GetComponent< UIButton >();
	}
	
	void Start() {
		Skill skillData;
		if( GameFramework.Instance._SkillTable.GetData( ( uint )tableID, out skillData ) == false )
		{
			// An ID missing from the skill table leaves the prefab icon and adds no tooltip.
			return;
		}
		
		iconSprite.spriteName = ( string )skillData.skillIcon;
		// 툴팁 넘겨주자.
		iconSprite.gameObject.AddComponent< SlotIcon >().UpdateTooltipInfo( tableID );
	}
	
	private void SetEquip( bool equip ) {
		equipLabel.gameObject.SetActive( equip );
	}
	
	private void ShowButtons( bool show ) {
		// The equip and cancel buttons are always shown or hidden together.
		equipButton.gameObject.SetActive( show );
		cancelButton.gameObject.SetActive( show );
	}
}
