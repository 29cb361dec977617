/*
 * Shows a message box with an optional item icon and one or two buttons. Awake finds the child
 * widgets, builds icon-name dictionaries from the inspector pairs and records the icon's starting
 * size. SetItemData then resolves a sprite name from a CashUseType or MailItemType value and loads
 * it from whichever atlas contains it; with no name, it hides the icon and moves the message into
 * its place. Item-type icons are looked up in the game tables by DynamicSingleIconMsg.resoruceID,
 * and the buttons call callbacks stored on DynamicSingleIconMsg.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleIconMsgBox : MonoBehaviour
{
	[System.Serializable]
	public struct ItemTypeIconNamePair
	{
		public CashUseType type;
		public string IconName;
	}

	[System.Serializable]
	public struct MailItemTypeIconNamePair
	{
		public MailItemType type;
		public string IconName;
	}

	
	
	public Transform m_transGroupOneButton;
	public Transform m_transGroupTwoButton;
	
	/// <summary>
	/// GetAtlas searches these in list order, and the first atlas that contains the sprite name is
	/// used.
	/// </summary>
	public List<UIAtlas> m_atlasList = new List<UIAtlas>();
	public List<ItemTypeIconNamePair> m_ItemTypeNamePair = new List<ItemTypeIconNamePair>();
	public List<MailItemTypeIconNamePair> m_MailItemTypeNamePair = new List<MailItemTypeIconNamePair>();

	Dictionary<CashUseType, string> m_mapCashUseIconData = new Dictionary<CashUseType, string>();
	Dictionary<MailItemType, string> m_mapMailItemIconData = new Dictionary<MailItemType, string>();

 	UISprite					m_spriteIcon 		= null;
	UILabel						m_labelDiscription	= null;

	int							m_ibaseWidht		= 0;
	int							m_ibaseHeight		= 0;

	/// <summary>
	/// The order matters: SetBaseSize reads m_spriteIcon, which FindChildren assigns, and both
	/// dictionaries must be filled before any SetItemData call resolves a name.
	/// </summary>
	void Awake ()
	{
		FindChildren();
		SetLabel();
		SetIconMap();
		SetBaseSize();
	}

	void FindChildren()
 	{
 		m_spriteIcon 		= transform.FindChild( "Group_Item/Sprite_Item" ).GetComponent<UISprite>();
		m_labelDiscription	= transform.FindChild( "Group_Item/Label_Discription" ).GetComponent<UILabel>();
		
		m_transGroupOneButton= transform.FindChild( "Group_OneButton");
		m_transGroupTwoButton= transform.FindChild( "Group_TwoButton");	
	}
	
	void SetLabel()
	{
		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "Group_OneButton/Button_OK/Label_OK");
		GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
	}

	void SetIconMap()
	{
		for(int i = 0; i < m_ItemTypeNamePair.Count; ++i)
		{
			// Dictionary.Add throws on a duplicate key, so each type may appear only once in each
			// inspector list.
			m_mapCashUseIconData.Add(m_ItemTypeNamePair[i].type, m_ItemTypeNamePair[i].IconName);
		}

		for(int i = 0; i < m_MailItemTypeNamePair.Count; ++i)
		{
			m_mapMailItemIconData.Add(m_MailItemTypeNamePair[i].type, m_MailItemTypeNamePair[i].IconName);
		}
	}
	
	void SetBaseSize()
	{
		m_ibaseWidht	= m_spriteIcon.width;
		m_ibaseHeight	= m_spriteIcon.height;
	}

	public void SetItemData( string Message, object type)
	{
		string IconName = GetIconName( type );
		if( !string.IsNullOrEmpty( IconName ) )
		{
			UIAtlas atlas = GetAtlas( IconName );
			SetSprite( m_spriteIcon, atlas, IconName );			
		}
		else
		{
			SetHideSpriteIcon();
		}
		
		SetMessage( Message );
	}
	
	/// <summary>
	/// Also writes the left and right button captions. Neither overload activates a button group;
	/// ActiveOneButton or ActiveTwoButton must be called for that.
	/// </summary>
	public void SetItemData( string Message, object type, string leftButtonMsg, string rightButtonMsg )
	{
		string IconName = GetIconName( type );
		if( !string.IsNullOrEmpty( IconName ) )
		{
			UIAtlas atlas = GetAtlas( IconName );
 			SetSprite( m_spriteIcon, atlas, IconName );
		}
		else
 		{
			SetHideSpriteIcon();
		}
		
 		SetButtonString("Group_TwoButton/Button_Left/Label_Left", leftButtonMsg);
 		SetButtonString("Group_TwoButton/Button_Right/Label_Right", rightButtonMsg);
		
		SetMessage( Message );
	}

	public void SetButtonString( string path, string msg)
 	{
 		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, path);
		GameUtil.SetLabelText(label, msg);
	}

	/// <summary> 출력할 아이콘 이름을 얻어온다. </summary> 
	/// type에 따라 Cash 아이콘 이름을 얻어올지 또는 우편함 전용 이름을 얻어올지 분기한다.
	string GetIconName( object type )
 	{
		string IconName		= string.Empty;
		// Compares the boxed value's exact runtime type. Any other type, such as a plain int,
		// leaves the name empty and the icon hidden, and a null argument throws here.
		if(type.GetType().Equals(typeof(CashUseType)))
		{
			IconName	= GetIconNameForCashType( (CashUseType)type );
		}
		else if(type.GetType().Equals(typeof(MailItemType)))
		{
			IconName	= GetIconNameForMailItemType( (MailItemType)type );
		}
 	  
 		return IconName;
 	}

	string GetIconNameForCashType(CashUseType type)
 	{
		string IconName	= string.Empty;

		if(type == CashUseType.Item)
		{
			// The item id comes from the static DynamicSingleIconMsg.resoruceID, not from the
			// argument, so it must be set before SetItemData runs.
			uint	itemID		= DynamicSingleIconMsg.resoruceID;
			TableType tableType = GameFramework.Instance.GetTableType( itemID );

			// Weapon, armor and accessory ids read IconImage from their own tables, and every
			// other table type falls back to the cash shop table's iconName. A failed lookup
			// leaves the name empty.
			switch(tableType)
			{
			  case TableType._Weapon:
				  {
					WeaponData	tableData	= null;
					if(GameFramework.Instance._WeaponTable.GetData(itemID, out tableData))
					{
						IconName	= tableData.IconImage;
					}
				  }
				break;
			  case TableType._Armor:
				  {
					ArmorData	tableData	= null;
					if(GameFramework.Instance._ArmorTable.GetData(itemID, out tableData))
					{
						IconName	= tableData.IconImage;
					}
				  }
				break;
			  case TableType._Accesory:
				  {
					AccessoryData	tableData	= null;
					if(GameFramework.Instance._AccessoryTable.GetData(itemID, out tableData))
					{
						IconName	= tableData.IconImage;
					}
				  }
				break;		
			  default:
				  {
					CashShopData	tableData	= null;
					if(GameFramework.Instance._CashShopTable.GetData(itemID, out tableData))
					{
						IconName	= tableData.iconName;
					}
				  }
				break;
			}

		}
		else
		{
			// TryGetValue writes null on a miss, which SetItemData treats like an empty name and
			// hides the icon.
			m_mapCashUseIconData.TryGetValue(type, out IconName);	
		}
  
 		return IconName;
 	}

 	string GetIconNameForMailItemType(MailItemType type)
 	{
 		string IconName		= string.Empty;
		if(type == MailItemType.Item)
		{
			uint	itemID		= DynamicSingleIconMsg.resoruceID;
			TableType tableType = GameFramework.Instance.GetTableType( itemID );
			switch(tableType)
			{
			  case TableType._Weapon:
				{
					WeaponData	tableData	= null;
					if(GameFramework.Instance._WeaponTable.GetData(itemID, out tableData))
					{
						IconName	= tableData.IconImage;
					}
				}
				break;
			  case TableType._Armor:
				{
					ArmorData	tableData	= null;
					if(GameFramework.Instance._ArmorTable.GetData(itemID, out tableData))
					{
						IconName	= tableData.IconImage;
					}
				}
				break;
			  case TableType._Accesory:
				{
					AccessoryData	tableData	= null;
					if(GameFramework.Instance._AccessoryTable.GetData(itemID, out tableData))
					{
						IconName	= tableData.IconImage;
					}
				}
				break;		
			  default:
				{
					CashShopData	tableData	= null;
					if(GameFramework.Instance._CashShopTable.GetData(itemID, out tableData))
					{
						IconName	= tableData.iconName;
					}
				}
				break;
			}
			
		}
		else if( type == MailItemType.Wing)
		{
			// Wing mail items use a fixed sprite name instead of the dictionary.
			IconName = "Shop_Icon80";
		}
		else
		{
			m_mapMailItemIconData.TryGetValue(type, out IconName);	
		}
  
 		return IconName;
 	}

	UIAtlas GetAtlas(string IconName)
	{
		for(int iPos=0; iPos<m_atlasList.Count; iPos++)
		{
 			UISpriteData data	= m_atlasList[iPos].GetSprite(IconName);
			
			if(data != null)
			{
				return m_atlasList[iPos];
			}
		}
		
		// Returns null when no atlas holds the sprite, and SetSprite then assigns that null atlas.
		return null;
	}
	
	void SetSprite(UISprite sprite, UIAtlas atlas, string iconName)
	{
		sprite.atlas		= atlas;
		sprite.spriteName	= iconName;

		// The widget is resized to the atlas sprite's own size only when that sprite exceeds the
		// size recorded in Awake on either axis. For example, with a base of 80x80 a 100x60 sprite
		// makes the widget 100x60, while a 64x64 sprite keeps the current dimensions.
		if( IsIconOverSize(sprite) )
		{
			UISpriteData sprite1		= sprite.GetAtlasSprite();
			sprite.SetDimensions(sprite1.width, sprite1.height);
		}
	}
	
	void SetHideSpriteIcon()
	{
		// The description takes the icon's place. Its top anchor is reset, it is moved to the
		// icon's position raised by half its own height, and then the icon is hidden.
		m_labelDiscription.topAnchor = new UIRect.AnchorPoint(0.0f);
	
		var spritePos = m_spriteIcon.transform.localPosition;
		m_labelDiscription.transform.localPosition = new Vector3(spritePos.x, spritePos.y + m_labelDiscription.height * 0.5f, spritePos.z);
		
		m_spriteIcon.gameObject.SetActive(false);
	}
	
	bool IsIconOverSize(UISprite sprite)
	{	
		UISpriteData sprite1		= sprite.GetAtlasSprite();
		if( sprite1 != null && ( sprite1.width > m_ibaseWidht || sprite1.height > m_ibaseHeight ) )
 		{
 			return true;
		}
 		
 		return false;
	}
	
	void SetMessage(string message)
	{
		m_labelDiscription.text			= GameUtil.GetLineFeed( message );
	}
 
 	public void ActiveOneButton() { m_transGroupOneButton.gameObject.SetActive(true);}
 	public void ActiveTwoButton() { m_transGroupTwoButton.gameObject.SetActive(true);}
 
	public void OnCenterButton()
	{
		// With no center callback the center button just closes the box. The left and right
		// buttons do nothing without their callbacks.
		if( DynamicSingleIconMsg.m_CenterButtonFunc != null )
		{
			DynamicSingleIconMsg.m_CenterButtonFunc();
		}
		else
		{
			OnClose();
		}
	}
	
	public void OnLeftButton()
	{
		if( DynamicSingleIconMsg.m_LeftButtonFunc != null )
		{
			DynamicSingleIconMsg.m_LeftButtonFunc();
		}
	}
	
	public void OnRightButton()
	{
		if( DynamicSingleIconMsg.m_RightButtonFunc != null )
		{
			DynamicSingleIconMsg.m_RightButtonFunc();
		}
	}

	void OnClose()
	{
		DynamicSingleIconMsg.HideIconBox();
	}
}
