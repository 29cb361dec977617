/*
 * Shows one special-coin shop entry with a character image, name, price, troop class, story and
 * active skill. On buy, it passes the entry's shop table ID to buyHandler. Awake loads a shared
 * alpha material, finds the child widgets, and gives each of the two textures its own copy of that
 * material. UpdateItem looks up the special-coin item, then the cash shop, NPC and unique NPC
 * data, and destroys the object when any of those last three lookups fails.
 */
using UnityEngine;

public class ShopSpecialItem : MonoBehaviour {

	public delegate void BuyHandler(int shopTableID);
	public BuyHandler buyHandler;

	private Transform m_GroupImage;
	private Transform m_GroupDescription;

	private UITexture m_TextureCharImage;
	private UISprite m_SpriteCharNameBackground;
	private UISprite m_SpriteCommonCharNameBackground;
	private UILabel m_LabelCharName;
	private UILabel m_LabelAmonut;

	private UITexture m_TextureDescriptionBackground;
	private UILabel m_LabelStory;
	private UISprite m_SpriteSkill;
	private UILabel m_LabelSkillCaption;
	private UILabel m_LabelSkillDescription;

	private UISprite m_SpriteType;
	private UILabel m_LabelType;

	private Material m_MatSpecailShopItemAlpha;

	private Material m_MatCharImage;
	private Material m_MatDecriptionBackground;

	/// <summary>
	/// Holds 0 until UpdateItem sets it; OnClickBuy forwards only values that are not negative.
	/// </summary>
	private int m_iShopTableID;

	/// <summary>
	/// The order matters. The material must load before Init copies it, FindChildren must find the
	/// textures Init assigns, and SetLabelString needs m_GroupDescription.
	/// </summary>
	void Awake()
	{
		SetResourceData();
		FindChildren();
		Init();
		SetLabelString();
	}

	private void FindChildren()
	{
		m_GroupImage = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_CharacterImage");
		m_GroupDescription = GameUtil.FindChildRecursiveType<Transform>(transform, "Group_Description");
		m_TextureCharImage = GameUtil.FindChildRecursiveType<UITexture>(m_GroupImage, "Texture_CharImage");
		m_SpriteCharNameBackground = GameUtil.FindChildRecursiveType<UISprite>(m_GroupImage, "Group_CharName/Sprite_BackGround");
		m_SpriteCommonCharNameBackground = GameUtil.FindChildRecursiveType<UISprite>(m_GroupImage, "Group_CharName/Sprite_CommonBackGround");
		m_LabelCharName = GameUtil.FindChildRecursiveType<UILabel>(m_GroupImage, "Group_CharName/Label_CharName");
		m_LabelAmonut = GameUtil.FindChildRecursiveType<UILabel>(m_GroupImage, "Button_Buy/Label_Amonut");
		m_SpriteType	= GameUtil.FindChildRecursiveType<UISprite>(m_GroupImage, "Group_Type/Sprite_Type");
		m_LabelType		= GameUtil.FindChildRecursiveType<UILabel>(m_GroupImage, "Group_Type/Label_Type");

		m_TextureDescriptionBackground = GameUtil.FindChildRecursiveType<UITexture>(m_GroupDescription, "Group_BackGround/Texture_BackGround");
		m_LabelStory = GameUtil.FindChildRecursiveType<UILabel>(m_GroupDescription, "Group_Story/Label_Story");
		m_SpriteSkill = GameUtil.FindChildRecursiveType<UISprite>(m_GroupDescription, "Group_Skill/Sprite_Skill");
		m_LabelSkillCaption = GameUtil.FindChildRecursiveType<UILabel>(m_GroupDescription, "Group_Skill/Label_Caption");
		m_LabelSkillDescription = GameUtil.FindChildRecursiveType<UILabel>(m_GroupDescription, "Group_Skill/Label_SkillDescription");
	}

	private void SetResourceData()
	{
		m_MatSpecailShopItemAlpha = FindResourceData<Material>("SpecailShopItemAlpha");
	}

	private void Init()
	{
		// If the material failed to load, the textures keep their existing materials and
		// SetCharTexture writes into those.
		if(m_MatSpecailShopItemAlpha != null)
		{
			// Each texture gets its own instance, so setting _MainTex on one does not change the
			// other or the loaded asset.
			m_MatCharImage = Instantiate(m_MatSpecailShopItemAlpha) as Material;
			m_MatDecriptionBackground = Instantiate(m_MatSpecailShopItemAlpha) as Material;

			m_TextureCharImage.material = m_MatCharImage;
			m_TextureDescriptionBackground.material = m_MatDecriptionBackground;
		}
	}

	private void SetLabelString()
	{
		UILabel labelCaptionStory = GameUtil.FindChildRecursiveType<UILabel>(m_GroupDescription, "Group_Story/Label_Caption");
		GameUtil.SetLabelText(labelCaptionStory, StringManager.GetUIString(eUIString.UISTRING_COLLECTION_ON_STORY));
	}

	public void UpdateItem(int shopTableID)
	{
		m_iShopTableID = shopTableID;

		ShopSpecialCoinItem item;
		RecvGlobalValue.g_mapShopSpecialCoinData.TryGetValue((uint)shopTableID, out item);

		CashShopData shopData = GetShopData(shopTableID);
		NPCData npcData = GetNPCData(item.npcID);
		NpcUniqueData uniquedata = GetUniqueData(item.npcID);

		// The description background always uses the "ItemInfo" image, even when the entry is
		// about to be destroyed.
		SetCharTexture(m_TextureDescriptionBackground, "ItemInfo");

		if(shopData != null && npcData != null && uniquedata != null)
		{
			SetCharTexture(m_TextureCharImage, shopData.iconName);

			// Entries whose icon is "ItemCommon" use the common name background; all others, and
			// the case where that sprite was not found, use the regular one.
			if(m_SpriteCommonCharNameBackground != null && shopData.iconName == "ItemCommon")
			{
				m_SpriteCommonCharNameBackground.gameObject.SetActive(true);
			}
			else
			{
				m_SpriteCharNameBackground.gameObject.SetActive(true);
			}

			GameUtil.SetLabelText(m_LabelCharName, shopData.name);
			// The price is formatted with group separators, so 12000 shows as "12,000".
			GameUtil.SetLabelText(m_LabelAmonut, shopData.iSpecial.ToString("N0"));
			GameUtil.SetUISprite(m_SpriteType, GameUtil.GetTroopClassSpriteLarge(uniquedata.eTroopClassType));
			GameUtil.SetLabelText(m_LabelType, GameUtil.GetNpcClassString(uniquedata.eTroopClassType));

			GameUtil.SetLabelText(m_LabelStory, DescriptionTable.GetDescriptionString((uint)npcData.iDescriptionTableID));

			// The skill is looked up at the NPC's maximum skill level; the skill widgets are
			// filled only when that ID exists in the skill table.
			int skillTableID	= GameUtil.GetSkillTableIDFromSkillLevel(npcData.ActiveSkillID, npcData.iMaxSkillLv, npcData.iTableID);
			Skill skillData;

			if (GameFramework.Instance._SkillTable.GetData((uint)skillTableID, out skillData))
			{
				GameUtil.SetUISprite(m_SpriteSkill, skillData.skillIcon);
				GameUtil.SetLabelText(m_LabelSkillCaption, string.Format(StringManager.GetUIString(eUIString.UISTRING_SHOP_GACHA_SKILL), skillData.Name));
				GameUtil.SetLabelText(m_LabelSkillDescription, skillData.desc);
			}
		}
		else
		{
			// Destroy takes effect at the end of the frame, unlike the immediate removal used in
			// ItemInventory.
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Returns null for a missing entry, so UpdateItem can check all three lookups in one
	/// condition.
	/// </summary>
	private CashShopData GetShopData(int shopTableID)
	{
		CashShopData kInGameShopStateData;
		if (GameFramework.Instance._CashShopTable.GetData((uint)shopTableID, out kInGameShopStateData))
		{
			return kInGameShopStateData;
		}

		return null;
	}

	private NPCData GetNPCData(int npcTableID)
	{
		NPCData npcData;
		if (GameFramework.Instance._NPCTable.GetDataFromTableID(npcTableID, out npcData))
		{
			return npcData;
		}

		return null;
	}

	/// <summary>
	/// UpdateItem passes the NPC ID here; NPCUtil turns it into a unique ID and looks up that
	/// unique data.
	/// </summary>
	private NpcUniqueData GetUniqueData(int shopTableID)
	{
		int iUniqueID = NPCUtil.GetUniqueFromNPCTableID(shopTableID);

		return NPCUtil.GetNpcUniqueData(iUniqueID);
	}

	public void OnClickBuy()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);

		// Negative IDs are not forwarded.
		if(m_iShopTableID > -1)
		{
			buyHandler(m_iShopTableID);
		}
	}

	private T FindResourceData<T> (string path) where T : UnityEngine.Object
	{
		// Every resource comes from one fixed folder; for example, "ItemInfo" loads
		// LocalWidget/SpecailShop/ItemInfo.
		string strPath = "LocalWidget/SpecailShop/";
		return ResourceManager.Load<T>(strPath + path, false) as T;
	}

	private void SetCharTexture(UITexture texture, string imagePath)
	{
		Texture charTexture = FindResourceData<Texture>(imagePath);
		// Writes into the widget's own material, so with Init's per-widget copies each texture
		// shows its own image.
		texture.material.SetTexture("_MainTex", charTexture);
	}
}
