/*
 * Shows an item's name and icon on a card, reading them from the weapon, armor or accessory table
 * according to the table type of tableID, and passes clicks on the card to clickHandler while the
 * card is enabled. Awake caches the child widgets, and Start then fills them. So tableID has to be
 * assigned after the card is created and before its first Start.
 */
using UnityEngine;

/// <summary>
/// 장비 및 기타 아이템 카드에 대한 컴포넌트입니다
/// </summary>
public class ItemCard : MonoBehaviour
{
	public delegate void ClickHandler(ItemCard itemCard);

	/// <summary>
	/// Not serialized, so a value set in a prefab is not kept; code must assign it before Start
	/// runs.
	/// </summary>
	[System.NonSerialized]		// don't support prefab
	public int tableID;
	public ClickHandler clickHandler;

	UILabel nameLabel;
	UISprite iconSprite;
	UISprite cardSprite;
	
	bool m_active = true;

	void Awake()
	{
		nameLabel   = transform.FindChild("Label_Name").GetComponent<UILabel>();
		iconSprite  = transform.FindChild("Sprite_Icon").GetComponent<UISprite>();
		cardSprite  = transform.FindChild("Sprite_Card").GetComponent<UISprite>();
	}

	// Use this for initialization
	void Start()
	{
		// Any other table type leaves the name and icon as they are, but the tooltip below is
		// still updated.
		TableType tableType = GameFramework.Instance.GetTableType((uint)tableID);
		switch (tableType)
		{
			case TableType._Weapon:
				ShowWeaponUI(tableID);
				break;
			case TableType._Armor:
				ShowArmorUI(tableID);
				break;
			case TableType._Accesory:
				ShowAccessoryUI(tableID);
				break;
		}
	
		iconSprite.GetComponent<SlotIcon>().UpdateTooltipInfo(tableID, null, true, false);
	}

	private void ShowWeaponUI(int tableID)
	{
		WeaponData weaponData;
		if (!GameFramework.Instance._WeaponTable.GetData((uint)tableID, out weaponData))
			return;

		nameLabel.text = weaponData.Name;
		iconSprite.spriteName = weaponData.IconImage;
	}

	private void ShowArmorUI(int tableID)
	{
		ArmorData armorData;
		if (!GameFramework.Instance._ArmorTable.GetData((uint)tableID, out armorData))
			return;

		nameLabel.text = armorData.Name;
		iconSprite.spriteName = armorData.IconImage;
	}

	private void ShowAccessoryUI(int tableID)
	{
		AccessoryData accessoryData;
		if (!GameFramework.Instance._AccessoryTable.GetData((uint)tableID, out accessoryData))
			return;

		nameLabel.text = accessoryData.Name;
		iconSprite.spriteName = accessoryData.IconImage;
	}


	void OnClick()
	{
		// A click is ignored while EnableCard(false) is in effect or while no handler is assigned.
		if (m_active && clickHandler != null)
			clickHandler(this);
	}

	public void SpriteChange(string spritename, int width = 0, int height = 0)
	{		
		cardSprite.spriteName = spritename;
		
		// The size changes only when both values are positive, so the default 0, 0 keeps the
		// current size.
		if (width > 0 && height > 0)
		{			
			cardSprite.SetDimensions(width, height);
		}
	}

	public void EnableCard(bool enable)
	{
		m_active = enable;
	}

	public void EnableTooltip(bool enable)
	{	
		iconSprite.collider.enabled = enable;
	}
}
