/*
 * Detail pane of the guild shop: it shows the selected item's name, description, icon and price,
 * and it runs the purchase. UpdateItem looks the id up in RecvGlobalValue.g_GuildShopList and
 * caches the id, package, name and both prices in fields that OnClickBuy and SedBuy read later. A
 * positive guild_coin price is checked against the player's coins. Otherwise a positive
 * guild_money price needs local grade 0 and enough guild money. After a purchase reply,
 * RecvPacketGuildShopBuy reports success, and for the free buff package it also requests character
 * info and redraws the pane.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static GuildEnum;

public class GuildShopDetail : MonoBehaviour 
{
	UILabel LabelDescription 		= null;
	
	UILabel LabelName 				= null;

	UILabel LabelBuyButtonName 	 	= null;
	UISprite LabelBuyButtonSprite = null;
	UISprite Icon				 	= null;

	Transform Mark;
	UILabel MarkLabel;
	UILabel LabelBuyButtonFreeBuff;

	/// <summary>
	/// -1 means nothing is selected. OnClickBuy refuses to buy when no list entry has this id.
	/// </summary>
	int shopTableID	= -1;
	GuildShopPackageType package = GuildShopPackageType.None;
	string itemName = string.Empty;
	/// <summary>
	/// Prices cached from the selected entry. Coin takes precedence over money in
	/// SettingLabelBuyButtonName, OnClickBuy and SedBuy.
	/// </summary>
	int guild_coin = 0;
	int guild_money = 0;

	// Use this for initialization
	void Awake()		
	{	
		LabelDescription		= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Description");
		
		LabelName				= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Label_Name");
		
		LabelBuyButtonName	 	= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_Buy/Group_Discount/Label_Discount");
		LabelBuyButtonSprite = GameUtil.FindChildRecursiveType<UISprite>(this.transform, "Button_Buy/Group_Discount/Sprite_Coin");

		Icon					= GameUtil.FindChildRecursiveType<UISprite>(this.transform, "Sprite_Icon");

		Mark					= GameUtil.FindChildRecursiveType<Transform>(this.transform, "Mark");
		MarkLabel				= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Mark/Label");

		LabelBuyButtonFreeBuff	= GameUtil.FindChildRecursiveType<UILabel>(this.transform, "Button_Buy/Label_FreeBuff");
	}

	/// <summary>
	/// Resets the pane to its no-selection state and clears the cached fields, so OnClickBuy then
	/// reports that nothing is selected. Awake must have run first, because the buy button child
	/// objects are dereferenced directly.
	/// </summary>
	public void SetDefault()
	{
		GameUtil.SetLabelText(LabelDescription, "");		
		GameUtil.SetLabelText(LabelName, StringManager.GetUIString(eUIString.UISTRING_GUILDSHOP_SELECT_ITEM));
		GameUtil.SetLabelText(LabelBuyButtonName, "");
		GameUtil.SetUISprite(Icon, "Shop_Icon23");

		shopTableID = -1;
		package = GuildEnum.GuildShopPackageType.None;
		itemName = string.Empty;
		guild_coin = 0;
		guild_money = 0;

		GameUtil.SetActive(Mark, false);

		GameUtil.SetActive(LabelBuyButtonName.gameObject, false);
		GameUtil.SetActive(LabelBuyButtonSprite.gameObject, false);
		GameUtil.SetActive(LabelBuyButtonFreeBuff.gameObject, false);
	}

	public void UpdateItem(int ShopID)
	{
		// The id is stored even if no entry matches. In that case the labels keep their previous
		// contents.
		shopTableID = ShopID;

		// Scans every entry instead of stopping at the first match, so with duplicate ids the last
		// matching entry wins.
		foreach(KeyValuePair<uint, GuildShopData> kv in RecvGlobalValue.g_GuildShopList)
		{
			if(kv.Value.id == ShopID)
			{				
				GetDebug(kv.Value);

				SettingLabelDescription(kv.Value);				
				itemName = NameStringTable.GetNameString(System.Convert.ToInt32(kv.Value.name_id));
				GameUtil.SetLabelText(LabelName, itemName);

				guild_coin = kv.Value.guild_coin;
				guild_money = kv.Value.guild_money;
			
				GameUtil.SetUISprite(Icon, kv.Value.iconName);

				// The free buff shows a single price label. Other packages show the number next to
				// a coin sprite, and the pair is then repositioned.
				if(kv.Value.package == GuildEnum.GuildShopPackageType.FreeBuff)
				{			
					GameUtil.SetActive(LabelBuyButtonName.gameObject, false);
					GameUtil.SetActive(LabelBuyButtonSprite.gameObject, false);
					GameUtil.SetActive(LabelBuyButtonFreeBuff.gameObject, true);
					GameUtil.SetLabelText(LabelBuyButtonFreeBuff, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_GSHOP_BUYPRICE), kv.Value.guild_money));
				}
				else
				{
					GameUtil.SetActive(LabelBuyButtonName.gameObject, true);
					GameUtil.SetActive(LabelBuyButtonSprite.gameObject, true);
					GameUtil.SetActive(LabelBuyButtonFreeBuff.gameObject, false);

					SettingLabelBuyButtonName(kv.Value);
					GameUtil.RePostionSettonUISpriteAndUILabel(LabelBuyButtonSprite, LabelBuyButtonName, true, 5.0f, 10.0f, 1.0f);
				}

				#region build1.79

				package = kv.Value.package;

				if(kv.Value.package == GuildEnum.GuildShopPackageType.FreeBuff)
				{			
					GameUtil.SetActive(Mark, true);

					// Remaining buff time is the guild's stored time minus the local clock. A
					// result of zero or less hides the mark.
					TimeSpan Tremain = RecvGlobalValue.g_fUserGuildData.remain_guild_free_buff_time - DateTime.Now;

					if(Tremain <= TimeSpan.Zero)
					{
						GameUtil.SetActive(Mark, false);
					}
					else
					{
						// Five minutes are added before truncating to whole days. For example, 1 d
						// 23 h 57 min becomes 2 d 2 min and shows 2. Anything under 23 h 55 min
						// shows the less-than-a-day string.
						TimeSpan tm = new TimeSpan(0, 5, 0);
						Tremain += tm;

						int rDays = (int)Tremain.TotalDays;

						if(rDays == 0)
						{
							GameUtil.SetLabelText(MarkLabel, StringManager.GetUIString(eUIString.UISTRING_GUILD_GSHOP_REMAIN_BUFF_DAYLESS));
						}
						else
						{
							GameUtil.SetLabelText(MarkLabel, string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_GSHOP_REMAIN_BUFF), rDays));
						}
					}
				}
				else
				{
					GameUtil.SetActive(Mark, false);
				}

				#endregion
			}
		}
	}

	/// <summary>
	/// The description combines count, the unit string and the get or acquire wording. The free
	/// buff uses a fixed string, and other packages get an empty description.
	/// </summary>
	void SettingLabelDescription(GuildShopData data)
	{
		string textEa			= StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_ITEM_EA);
		string textGet			= StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_ITEM_GET);
		string textAcquire		= StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_ITEM_ACQUIRE);

		switch(data.package)
		{
		case GuildEnum.GuildShopPackageType.DaggerAndAx:
			GameUtil.SetLabelText(LabelDescription, data.count + textEa + " " + textGet);
			break;
		case GuildEnum.GuildShopPackageType.Stone:
		case GuildEnum.GuildShopPackageType.Box:
		case GuildEnum.GuildShopPackageType.AccBox:
			GameUtil.SetLabelText(LabelDescription, data.count + textEa + " " + textAcquire);
			break;
		case GuildEnum.GuildShopPackageType.FreeBuff:
			GameUtil.SetLabelText(LabelDescription, StringManager.GetUIString(eUIString.UISTRING_GUILD_GSHOP_DESC_BUFF));
			break;
		default:
			GameUtil.SetLabelText(LabelDescription, string.Empty);
			break;
		}

		// The font size is set on every call because the same label serves every package: 24 for
		// the free buff, 31 otherwise.
		if(data.package == GuildEnum.GuildShopPackageType.FreeBuff)
		{
			LabelDescription.fontSize = 24;
		}
		else
		{
			LabelDescription.fontSize = 31;
		}
	}

	/// <summary>
	/// If both prices are zero, the label is left as it was.
	/// </summary>
	void SettingLabelBuyButtonName(GuildShopData data)
	{
		if(data.guild_coin > 0)
		{
			GameUtil.SetLabelText(LabelBuyButtonName, data.guild_coin.ToString());
		}
		else if(data.guild_money > 0)
		{
			GameUtil.SetLabelText(LabelBuyButtonName, data.guild_money.ToString());
		}
	}

	void OnClickBuy()
	{
		bool isItem = false;

		// Confirms that the cached id still exists in the current shop list before any price
		// check.
		foreach (KeyValuePair<uint, GuildShopData> kv in RecvGlobalValue.g_GuildShopList) 
		{
			if (kv.Value.id == shopTableID) 
			{
				isItem = true;
			}
		}

		if(isItem == false)
		{
			GameUtil.MessageTopView(StringManager.GetUIString(eUIString.UISTRING_SHOP_SELECT_ITEM));
			return;
		}

		string buyMessage	= string.Empty;

		// Coin prices are checked against the player's own coins. Money prices are allowed only
		// for local grade 0 and are checked against the guild's money, while other grades get a
		// warning. If both prices are zero, nothing is shown.
		if(guild_coin > 0)
		{
			if(RecvGlobalValue.g_kRecvUserData.iGuildCoin >= guild_coin)
			{				
				buyMessage	= GameUtil.GetLineFeed(string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_NORMAL_MEMBER_WARNING1), 
					guild_coin));				

				DynamicUIManager.ShowMessageBox(
					buyMessage, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(SedBuy), null);
			}
			else
			{
				GameUtil.MessageTopView(GameUtil.GetLineFeed(
					StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_NORMAL_MEMBER_WARNING2)));
			}
		}
		else if(guild_money > 0)
		{
			if(RecvGlobalValue.g_lMyGuildMemberData.MemberGrade == 0)
			{
				if(RecvGlobalValue.g_fUserGuildData.guild_money >= guild_money)
				{					
					buyMessage	= GameUtil.GetLineFeed(string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_GSHOP_WARNING1), guild_money));
					
					DynamicUIManager.ShowMessageBox(
						buyMessage, eMessageBox.MSG_TYPE_YES_NO, new OkButtonCallbackFun(SedBuy), null);
				}
				else
				{
					GameUtil.MessageTopView(GameUtil.GetLineFeed(StringManager.GetUIString(
						eUIString.UISTRING_GUILD_GSHOP_WARNING2)));
				}
			}
			else
			{
				GameUtil.MessageTopView(GameUtil.GetLineFeed(StringManager.GetUIString(
					eUIString.UISTRING_GUILD_GSHOP_WARNING3)));
			}
		}
	}

	void SedBuy()
	{		
		// The last argument is true for a coin purchase and false for a money purchase. If both
		// prices are zero, no request is sent.
		if(guild_coin > 0)
		{
			CommonWebPacketProcess.kInst.Send_Packet_GuildShopBuy(shopTableID, package, RecvPacketGuildShopBuy, true);
		}
		else if(guild_money > 0)
		{
			CommonWebPacketProcess.kInst.Send_Packet_GuildShopBuy(shopTableID, package, RecvPacketGuildShopBuy, false);
		}
	}

	void RecvPacketGuildShopBuy()
	{
		// For the free buff, character info is requested and the pane is redrawn through
		// UpdateItem, which recomputes the remaining-time mark.
		if(package == GuildEnum.GuildShopPackageType.FreeBuff)
		{
			CommonWebPacketProcess.kInst.Send_Packet_CharInfo(null);
			UpdateItem(shopTableID);
		}

		// Every package gets the success message with the item name, and Box and Stone purchases
		// also get the mail notice appended.
		if(package == GuildEnum.GuildShopPackageType.Box || package == GuildEnum.GuildShopPackageType.Stone)
		{
			GameUtil.MessageTopView(string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_PURCHASE_OK2), itemName) 
				+ StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_PURCHASE_MAIL));
		}
		else
		{
			GameUtil.MessageTopView(string.Concat(string.Format(StringManager.GetUIString(eUIString.UISTRING_GUILD_SHOP_PURCHASE_OK2), itemName)));
		}
	}

	/// <summary>
	/// Passes each labelled field of the entry to s.dbg under LogType.GuildShop. It is called for
	/// every matching entry in UpdateItem.
	/// </summary>
	void GetDebug(GuildShopData data)
	{
		s.dbg(s.LogType.GuildShop, "data.id          :" + data.id);
		s.dbg(s.LogType.GuildShop, "data.item        :" + data.item);
		s.dbg(s.LogType.GuildShop, "data.name_id     :" + data.name_id);
		s.dbg(s.LogType.GuildShop, "data.iconName    :" + data.iconName);
		s.dbg(s.LogType.GuildShop, "data.guild_money :" + data.guild_money);
		s.dbg(s.LogType.GuildShop, "data.guild_coin  :" + data.guild_coin);
		s.dbg(s.LogType.GuildShop, "data.count       :" + data.count);
	}
}
