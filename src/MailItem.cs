/*
 * Renders one mail row and its receive button. UpdateItem stores the MailInfo and builds a
 * two-line description, sender message then reward text, from resource id, table type and item
 * type. It then picks the icon through GetIconSprite and restarts a coroutine that counts down to
 * expiry. GetIconSprite chooses the atlas and sprite name for each item type, and
 * SetIconBackground sizes the icon to the sprite's aspect ratio. Awake must run first because it
 * caches the child widgets every other method uses. The atlas fields are not serialized, so the
 * owner has to assign them before icons can show.
 */
using UnityEngine;
using System.Collections;

public class MailItem : MonoBehaviour
{
    /// <summary>
    /// Signature of the callback that OnClickReceive raises with the mail's ID.
    /// </summary>
    public delegate void ReceiveHandler(long mailID);

    // event
    public ReceiveHandler receiveHandler = null;

    // references
    [System.NonSerialized]
    public UIAtlas LocalWidgetAtlas = null;
    [System.NonSerialized]
    public UIAtlas PartsAtlas = null;
    [System.NonSerialized]
    public UIAtlas PortraitAtlas = null;
    [System.NonSerialized]
    public UIAtlas CashShopAtlas = null;
    [System.NonSerialized]
    public UIAtlas TopMenuAtlas = null;

    // object
    private UISprite iconSprite = null;
    /// <summary>
    /// Child of the icon sprite. It is shown only for item types drawn on a framed background, and
    /// its visibility also picks the icon size in SetIconBackground.
    /// </summary>
    private GameObject iconSpriteBackground = null;
    /// <summary>
    /// Cleared at the start of every UpdateItem so a grade frame from earlier mail does not remain.
    /// Only Item, MPPotion and Treasure icons set it.
    /// </summary>
    private UISprite gradeSprite = null;
    private UILabel descriptionLabel = null;
    private UILabel remainTimeLabel = null;

    // local slot info
    private MailInfo mailInfo = null;

    /// <summary>
    /// Caches the children named Sprite_Icon, Sprite_Grade, Label_Description and
    /// Label_RemainTime_Value, hides the icon background, and fills the fixed captions. A missing
    /// child would make these lookups fail.
    /// </summary>
    private void Awake()
    {
        iconSprite = transform.Find("Sprite_Icon").GetComponent<UISprite>();
        iconSpriteBackground = iconSprite.transform.FindChild("Sprite_Background").gameObject;
        iconSpriteBackground.SetActive(false);

        gradeSprite = transform.FindChild("Sprite_Grade").GetComponent<UISprite>();
        descriptionLabel = transform.Find("Label_Description").GetComponent<UILabel>();
        remainTimeLabel = transform.Find("Label_RemainTime_Value").GetComponent<UILabel>();

        SetLabelString();
    }

    /// <summary>
    /// Fills the row for one mail and always returns true. The order matters: mailInfo is assigned
    /// first because GetIconSprite and OnClickReceive read the field rather than the parameter.
    /// </summary>
    public bool UpdateItem(MailInfo mailInfo)
    {
        // 데이터 받기
        this.mailInfo = mailInfo;

        // 데이터 처리 임시 변수
        string sender = string.Empty;
        string receives = string.Empty;
        string mailAll = string.Empty;
        string reward = string.Empty;
        string value = string.Empty;

        // reset
        gradeSprite.spriteName = string.Empty;

        // A positive resourceID names a table entry, whose type picks how the reward is worded.
        // Zero or below means a plain currency or count reward, handled in the else branch.
        if (mailInfo.resourceID > 0)
        {
            // A resourceID of exactly 100 skips the table lookup. The reward name comes from
            // NameStringTable using NameID, so count and itemType do not appear in the text.
            if (mailInfo.resourceID == 100)
            {
                sender = StringManager.GetGameMessage((eGameMessage)mailInfo.content_index);
                if (mailInfo.content_index == (int)eGameMessage.MAIL_RAID_ATTACKER_TOP3)
                    sender = string.Format(sender, mailInfo.senderName + mailInfo.senderNickName);

                receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_GOLD_INFO);
                value = mailInfo.count.ToString("N0");

                if (mailInfo.itemType == MailItemType.Lottery || mailInfo.itemType == MailItemType.Item)
                    value = string.Empty;

                // The result fills the single placeholder of the MESSAGE_MAIL_GOLD_INFO text.
                string rewardValue = NameStringTable.GetNameString(mailInfo.NameID);
                reward = string.Format(receives, rewardValue );
            }
            else
            {
                // GetTableType maps the id to the table it belongs to. Each case below then reads
                // that table, and the default case covers every other table type.
                TableType tableType = GameFramework.Instance.GetTableType((uint)mailInfo.resourceID);

                switch (tableType)
                {
                    case TableType._NPC:
                        NPCData npcData;
                        bool ret = GameFramework.Instance._NPCTable.GetDataFromTableID(mailInfo.resourceID, out npcData);
                        // When the NPC id is not found, sender and reward both stay empty, so the
                        // description is just a newline unless content_index is 0.
                        if (ret)
                        {
                            sender = StringManager.GetGameMessage((eGameMessage)mailInfo.content_index);
                            if (mailInfo.content_index == (int)eGameMessage.MAIL_RAID_ATTACKER_TOP3)
                                sender = string.Format(sender, mailInfo.senderName + mailInfo.senderNickName);

                            receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_GOLD_INFO);
                            reward = string.Format(receives, NameStringTable.GetNameString(npcData.iNameCode));
                        }
                        break;
                    case TableType._Weapon:
                        sender = StringManager.GetGameMessage((eGameMessage)mailInfo.content_index);
                        if (mailInfo.content_index == (int)eGameMessage.MAIL_RAID_ATTACKER_TOP3)
                            sender = string.Format(sender, mailInfo.senderName + mailInfo.senderNickName);

                        receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_GOLD_INFO);

                        WeaponData weaponData;
                        if (GameFramework.Instance._WeaponTable.GetData((uint)mailInfo.resourceID, out weaponData))
                            reward = string.Format(receives, weaponData.Name);
                        else
                            reward = string.Format(receives, StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_MAILCONTENTTYPE_WEAPON + (int)mailInfo.itemType)) + mailInfo.count.ToString("N0"));

                        break;
                    case TableType._Armor:
                        sender = StringManager.GetGameMessage((eGameMessage)mailInfo.content_index);
                        if (mailInfo.content_index == (int)eGameMessage.MAIL_RAID_ATTACKER_TOP3)
                            sender = string.Format(sender, mailInfo.senderName + mailInfo.senderNickName);

                        receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_GOLD_INFO);

                        ArmorData armorData;
                        if (GameFramework.Instance._ArmorTable.GetData((uint)mailInfo.resourceID, out armorData))
                            reward = string.Format(receives, armorData.Name + mailInfo.count.ToString("N0"));
                        else
                            reward = string.Format(receives, StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_MAILCONTENTTYPE_WEAPON + (int)mailInfo.itemType)) + mailInfo.count.ToString("N0"));

                        break;
                    case TableType._Accesory:
                        sender = StringManager.GetGameMessage((eGameMessage)mailInfo.content_index);
                        // Unlike the weapon and armor cases, this one also formats the message
                        // that follows MAIL_RAID_ATTACKER_TOP3 with the sender's name and
                        // nickname.
                        if (mailInfo.content_index == (int)eGameMessage.MAIL_RAID_ATTACKER_TOP3 || mailInfo.content_index == (int)eGameMessage.MAIL_RAID_ATTACKER_TOP3 + 1)
                            sender = string.Format(sender, mailInfo.senderName + mailInfo.senderNickName);

                        receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_GOLD_INFO);
                        // This is the default suffix for the Lottery/Item, Period, Wing and
                        // Discount branches below, which may replace it or leave it unused.
                        value = mailInfo.count.ToString("N0");

                        AccessoryData accessoryData;
                        if (GameFramework.Instance._AccessoryTable.GetData((uint)mailInfo.resourceID, out accessoryData))
                        {
                            // Stackable accessories switch to MESSAGE_MAIL_ITEM_INFO with the name
                            // and the count as two arguments. Non-stackable ones show only the
                            // name in the gold-info text.
                            if ((int)mailInfo.itemType == (int)MailItemType.Lottery || (int)mailInfo.itemType == (int)MailItemType.Item)
                            {
                                if (accessoryData.Overlap)
                                {
                                    value = mailInfo.count.ToString("N0");
                                    receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_ITEM_INFO);
                                    reward = string.Format(receives, accessoryData.Name, value);
                                }
                                else
                                {
                                    reward = string.Format(receives, accessoryData.Name);
                                }
                            }
                            else if (mailInfo.itemType == MailItemType.Period)
                            {
                                value = accessoryData.Name;
                                // Period mail shows the type caption, a space, then the accessory
                                // name.
                                reward = string.Format(receives, StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_MAILCONTENTTYPE_WEAPON + (int)mailInfo.itemType)) + " " + value);
                            }
                            else if (mailInfo.itemType == MailItemType.Wing)
                            {
                                value = accessoryData.Name;
                                reward = string.Format(receives, value);
                            }
                            else if (mailInfo.itemType == MailItemType.Discount)
                            {
                                // The coupon caption id is
                                // UISTRING_DISCOUNT_CASH_COUPON_TOOLTIP_NAME_1 offset by count.
                                // For example, count 2 selects the string two entries after it
                                // and, because 2 is in 1..4, prefixes it with
                                // itemInfo.propertyValue.
                                int eUIValue = (int)eUIString.UISTRING_DISCOUNT_CASH_COUPON_TOOLTIP_NAME_1;
                                eUIValue = eUIValue + mailInfo.count;

                                string discountStrValue;
                                if (mailInfo.count > 0 && mailInfo.count < 5)
                                {
                                    discountStrValue = mailInfo.itemInfo.propertyValue.ToString();
                                }
                                else
                                {
                                    // A count of 0, a negative count, or one of 5 or more gets no
                                    // property value. With 0 the suffix is dropped entirely,
                                    // because eUIValue then equals the base id.
                                    discountStrValue = string.Empty;
                                }

                                string discountValue = string.Empty;
                                if (eUIValue != (int)eUIString.UISTRING_DISCOUNT_CASH_COUPON_TOOLTIP_NAME_1)
                                {
                                    discountValue = " " + discountStrValue + StringManager.GetUIString((eUIString)eUIValue );
                                }

                                reward = string.Format(receives, StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_MAILCONTENTTYPE_WEAPON + (int)mailInfo.itemType)) + discountValue);
                            }
                            else
                            {
                                // Any other item type gets the caption with the count directly
                                // appended.
                                reward = string.Format(receives, StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_MAILCONTENTTYPE_WEAPON + (int)mailInfo.itemType)) + value);
                            }
                        }
                        else
                        {
                            reward = string.Format(receives, StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_MAILCONTENTTYPE_WEAPON + (int)mailInfo.itemType)) + value);
                        }

                        // This runs after the lookup and is skipped when a failed GetData
                        // left accessoryData null.
                        if (mailInfo.itemType == MailItemType.Friend && accessoryData != null)
                        {
                            // Friend mail reports any amount beyond accessoryData.CashUseValue as
                            // an extra line. For example, count 300 with CashUseValue 100 appends
                            // the multiplier message formatted with "200". A difference of zero or
                            // less adds nothing.
                            int remainValue = mailInfo.count - accessoryData.CashUseValue;
                            if (remainValue > 0)
                            {
                                string getFriendPoint = StringManager.GetGameMessage(eGameMessage.MESSAGE_VIP_FRIENDPOINT_MULTIPLE_VALUE);
                                string getFriendPointValue = string.Format(getFriendPoint, remainValue.ToString("N0"));

                                reward += GameUtil.GetLineFeed(getFriendPointValue);
                            }
                        }

                        break;
                    default:
                        // Tables not handled above use the generic wording. Lottery and Item drop
                        // the count from the suffix.
                        sender = StringManager.GetGameMessage((eGameMessage)mailInfo.content_index);
                        if (mailInfo.content_index == (int)eGameMessage.MAIL_RAID_ATTACKER_TOP3)
                            sender = string.Format(sender, mailInfo.senderName + mailInfo.senderNickName);

                        receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_GOLD_INFO);
                        value = mailInfo.count.ToString("N0");

                        if (mailInfo.itemType == MailItemType.Lottery || mailInfo.itemType == MailItemType.Item)
                            value = string.Empty;

                        reward = string.Format(receives, StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_MAILCONTENTTYPE_WEAPON + (int)mailInfo.itemType)) + value);
                        break;
                }
            }
        }
        else
        {
            // With no resource, the reward wording depends only on itemType. Here too the message
            // after MAIL_RAID_ATTACKER_TOP3 is formatted with the sender's name.
            sender = StringManager.GetGameMessage((eGameMessage)mailInfo.content_index);
            if (mailInfo.content_index == (int)eGameMessage.MAIL_RAID_ATTACKER_TOP3 || mailInfo.content_index == (int)eGameMessage.MAIL_RAID_ATTACKER_TOP3 + 1)
                sender = string.Format(sender, mailInfo.senderName + mailInfo.senderNickName);

            // Gold and Friend show the caption, a space and the count, such as the caption
            // followed by " 1,500".
            if (mailInfo.itemType == MailItemType.Gold || mailInfo.itemType == MailItemType.Friend)
            {
                receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_GOLD_INFO);

                reward = string.Format(receives, StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_MAILCONTENTTYPE_WEAPON + (int)mailInfo.itemType)) + " " + mailInfo.count.ToString("N0"));
            }
            else if (mailInfo.itemType == MailItemType.GuildCoin)
            {
                receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_GOLD_INFO);

                // GuildCoin uses its own UISTRING_MAILITEM_31 caption instead of the offset
                // caption.
                reward = string.Format(receives, StringManager.GetUIString(eUIString.UISTRING_MAILITEM_31) + " " + mailInfo.count.ToString("N0"));
            }
            else
            {
                receives = StringManager.GetGameMessage(eGameMessage.MESSAGE_MAIL_ITEM_INFO);

                // Every other type uses MESSAGE_MAIL_ITEM_INFO, which takes the caption and the
                // count as separate arguments.
                reward = string.Format(receives, StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_MAILCONTENTTYPE_WEAPON + (int)mailInfo.itemType)), mailInfo.count.ToString("N0"));
            }
        }

        // This runs after every branch, so a content_index of 0 always replaces the computed
        // sender message with the mail's raw text.
        if (mailInfo.content_index == 0)
        {
            sender = mailInfo.content;
        }

        // The description is always two lines: sender first, reward second.
        mailAll = sender + "\n" + reward;

        GetIconSprite(mailInfo);

        descriptionLabel.text = mailAll;

        // A new countdown starts on every update after any earlier one on this row is stopped.
        StopAllCoroutines();
        StartCoroutine(ProcessRemainTimeTick(mailInfo));

        return true;
    }

    /// <summary>
    /// Picks atlas, sprite and grade frame by info.itemType, but looks entries up with the field
    /// mailInfo.resourceID. It relies on UpdateItem having stored the same mail first.
    /// </summary>
    private void GetIconSprite(MailInfo info)
    {
        UIAtlas atlas = null;
        string iconSpriteName = string.Empty;
        WeaponData weaponData = null;
        ArmorData armorData = null;
        AccessoryData accessoryData = null;
        NPCData npcData = null;
        bool showIconBackground = false;

        // Item types with no case here leave atlas null and the sprite name empty, and the grade
        // sprite stays cleared.
        switch (info.itemType)
        { 
            case MailItemType.Life:
                atlas = CashShopAtlas;
                iconSpriteName = "Shop_Icon13";
                showIconBackground = false;
                break;
            case MailItemType.Friend:
                atlas = LocalWidgetAtlas;
                iconSpriteName = "friend ship icon";
                showIconBackground = true;
                break;
            case MailItemType.Lottery:
                // If the accessory is not found, atlas stays null and no icon is drawn.
                if (GameFramework.Instance._AccessoryTable.GetData((uint)mailInfo.resourceID, out accessoryData))
                {
                    atlas = CashShopAtlas;
                    iconSpriteName = accessoryData.IconImage;
                }
                showIconBackground = false;
                break;
            case MailItemType.Gold:
                atlas = CashShopAtlas;
                iconSpriteName = "Shop_Icon7";
                showIconBackground = false;
                break;
            case MailItemType.Item:
                // PartsAtlas is the default for items. The default case below switches to
                // CashShopAtlas only when a cash shop entry exists.
                atlas = PartsAtlas;

                TableType tableType = GameFramework.Instance.GetTableType((uint)mailInfo.resourceID);

                switch (tableType)
                {
                    case TableType._Weapon:
                        if (GameFramework.Instance._WeaponTable.GetData((uint)mailInfo.resourceID, out weaponData))
                        {
                            gradeSprite.spriteName = GameUtil.GetItemGradeSprite(weaponData.Grade);
                            iconSpriteName = weaponData.IconImage;
                        }
                        break;
                    case TableType._Armor:
                        if (GameFramework.Instance._ArmorTable.GetData((uint)mailInfo.resourceID, out armorData))
                        {
                            gradeSprite.spriteName = GameUtil.GetItemGradeSprite(armorData.Grade);
                            iconSpriteName = armorData.IconImage;
                        }
                        break;
                    case TableType._Accesory:
                        if (GameFramework.Instance._AccessoryTable.GetData((uint)mailInfo.resourceID, out accessoryData))
                        {
                            gradeSprite.spriteName = GameUtil.GetItemGradeSprite(accessoryData.Grade);
                            iconSpriteName = accessoryData.IconImage;
                        }
                        break;
                    // Ids from any other table are tried against the cash shop table. If none
                    // matches, PartsAtlas remains with an empty sprite name.
                    default:
                        CashShopData cashShopData;
                        if (GameFramework.Instance._CashShopTable.GetData((uint)mailInfo.resourceID, out cashShopData))
                        {
                            atlas = CashShopAtlas;
                            iconSpriteName = cashShopData.iconName;
                        }
                        break;
                }

                showIconBackground = false;

                break;
            case MailItemType.Juwel:
                atlas = CashShopAtlas;
                iconSpriteName = "Shop_Icon19";
                showIconBackground = false;
                break;

            case MailItemType.MPPotion:
                atlas = PartsAtlas;
                if (GameFramework.Instance._AccessoryTable.GetData((uint)mailInfo.resourceID, out accessoryData))
                {
                    gradeSprite.spriteName = GameUtil.GetItemGradeSprite(accessoryData.Grade);
                    iconSpriteName = accessoryData.IconImage;
                }
                showIconBackground = false;
                break;

            case MailItemType.NPC:
                atlas = PortraitAtlas;
                if (GameFramework.Instance._NPCTable.GetDataFromTableID(mailInfo.resourceID, out npcData))
                {
                    iconSpriteName = npcData.GetPrefabs(0);
                }
                showIconBackground = true;
                break;

            case MailItemType.PartyCost:
                atlas = CashShopAtlas;
                iconSpriteName = "Shop_Icon29";
                showIconBackground = false;
                break;

            case MailItemType.ExpandNPC:
                atlas = CashShopAtlas;
                iconSpriteName = "Shop_Icon30";
                showIconBackground = false;
                break;

            case MailItemType.ExpandItem:
                atlas = CashShopAtlas;
                iconSpriteName = "Shop_Icon31";
                showIconBackground = false;
                break;

            case MailItemType.SpecialPoint:
                atlas = CashShopAtlas;
                iconSpriteName = "Shop_Icon48";
                showIconBackground = false;
                break;
            case MailItemType.Period:
                atlas = CashShopAtlas;
                // Period mail tries the cash shop table first and then the accessory table. If
                // neither has the id, the sprite name is empty.
                iconSpriteName = string.Empty;

                CashShopData periodShopData;
                AccessoryData periodData;
                if (GameFramework.Instance._CashShopTable.GetData((uint)mailInfo.resourceID, out periodShopData))
                {
                    iconSpriteName = periodShopData.iconName;
                }
                else if (GameFramework.Instance._AccessoryTable.GetData((uint)mailInfo.resourceID, out periodData))
                {
                    iconSpriteName = periodData.IconImage;
                }
                else
                {
                    iconSpriteName = string.Empty;
                }
                showIconBackground = false;
                break;
            case MailItemType.PVPLife:
                atlas = CashShopAtlas;
                iconSpriteName = "Shop_Icon46";
                showIconBackground = false;
                break;
            case MailItemType.SpecialCoin:
                atlas = LocalWidgetAtlas;
                iconSpriteName = "icon_sc_001";
                showIconBackground = true;
                break;
            case MailItemType.Discount:
                atlas = CashShopAtlas;

                if (GameFramework.Instance._AccessoryTable.GetData((uint)mailInfo.resourceID, out accessoryData))
                {
                    iconSpriteName = accessoryData.IconImage;
                }

                showIconBackground = false;
                break;
            case MailItemType.Treasure:
                atlas = PartsAtlas;
                // Treasure always shows the grade-1 frame with a fixed cube sprite, with no table
                // lookup.
                gradeSprite.spriteName = GameUtil.GetItemGradeSprite(1);
                iconSpriteName = "Cube_1";
                showIconBackground = false;
                break;
            case MailItemType.Wing:
                atlas = CashShopAtlas;

                if (GameFramework.Instance._AccessoryTable.GetData((uint)mailInfo.resourceID, out accessoryData))
                {
                    // The accessory's own icon is used only if CashShopAtlas contains it.
                    // Otherwise the accessory's Level is used as a cash shop id to borrow that
                    // entry's icon.
                    UISpriteData spriteData = atlas.GetSprite(accessoryData.IconImage);
                    if (spriteData != null)
                    {
                        iconSpriteName = accessoryData.IconImage;
                    }
                    else
                    {
                        CashShopData cash;
                        if (GameFramework.Instance._CashShopTable.GetData((uint)accessoryData.Level, out cash))
                        {
                            iconSpriteName = cash.iconName;
                        }
                    }
                }

                showIconBackground = false;
                break;

            case MailItemType.Guild:
                atlas = CashShopAtlas;
                iconSpriteName = "Shop_Icon49";
                showIconBackground = false;
                break;
            case MailItemType.GuildCoin:
                atlas = TopMenuAtlas;
                iconSpriteName = "IconGuildCoin";
                showIconBackground = true;
                break;
        }

        // Atlas and sprite name are always written, even when null or empty, so the previous
        // mail's icon is replaced.
        iconSprite.atlas = atlas;
        iconSprite.spriteName = iconSpriteName;

        SetIconBackground(showIconBackground);
    }

    /// <summary>
    /// Sizes the icon to a fixed height and to the sprite's aspect ratio, and shows or hides the
    /// framed background. When the chosen sprite has no atlas data, sizes and background visibility
    /// are left as they were.
    /// </summary>
    private void SetIconBackground(bool _show)
    {
        UISpriteData spriteData = iconSprite.GetAtlasSprite();
        if (spriteData != null)
        {
            float fix = 0;

            if (_show == true)
            {
                iconSpriteBackground.SetActive(true);
                // With the background shown the icon shrinks to 65.45 units so it fits inside the
                // frame. Without it the icon takes the full 80.
                fix = 65.45f;
            }
            else
            {
                iconSpriteBackground.SetActive(false);
                fix = 80f;
                if(gradeSprite != null)
                {
                    // The grade frame is resized to 80 by 80 only in the no-background case. The
                    // background case leaves its size unchanged.
                    gradeSprite.width = (int)fix;
                    gradeSprite.height = (int)fix;                    
                }
            }

            int paddingLeft = 0;
            int paddingRight = 0;
            // Horizontal padding counts toward the width only for atlases whose name contains
            // Item_Icon_Atlas.
            if (iconSprite.atlas.name.Contains("Item_Icon_Atlas"))
            {
                paddingLeft = spriteData.paddingLeft;
                paddingRight = spriteData.paddingRight;
            }            
            
            int spriteWidth = spriteData.width + paddingLeft + paddingRight;            
            int spriteHeight = spriteData.height;
            // Example: a 60 by 80 sprite with no padding gives a ratio of 0.75. At fix 80 that is
            // 60 by 80, and at 65.45 it is 49 by 65 after truncation.
            float ratio = (float)spriteWidth / (float)spriteHeight;            

            iconSprite.width = (int)(fix * ratio);
            iconSprite.height = (int)fix;

        }
    }

    /// <summary>
    /// Updates the remaining-time label every half second. It loops until stopped, which happens
    /// when the next UpdateItem calls StopAllCoroutines.
    /// </summary>
    private IEnumerator ProcessRemainTimeTick(MailInfo mailInfo)
    {
        if (mailInfo == null)
            yield break;

		// A negative span, meaning expiry before posting, shows the unlimited caption once and
		// ends the coroutine.
		var timeSpan = (mailInfo.expireDate - mailInfo.postDate).TotalSeconds;

		if(timeSpan < 0) {
			remainTimeLabel.text = StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_UNLIMIT);
			yield break;
		}

        while (true)
        {
            var currentDate = GlobalUtils.GetNowTime(false);

            // The time left is measured from GlobalUtils.GetNowTime(false) and clamped at 0, so
            // expired mail shows 0 minutes 0 seconds instead of negative values.
            int remainTime = Mathf.Max((int)(mailInfo.expireDate - currentDate).TotalSeconds, 0);

            // Example: 90061 seconds gives 1 day, 1 hour, 1 minute and 1 second. Only the two
            // largest units are shown, so the label reads 1 day 1 hour.
            int second = remainTime % 60;
            int minute = (remainTime / 60) % 60;
            int hour = (remainTime / 60 / 60) % 24;
            int day = (remainTime / 60 / 60 / 24);

            if (day > 0)
            {
                remainTimeLabel.text = day.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS) + " " + hour.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS) + " ";
            }
            else if (hour > 0)
            {
                // Under a day, hours and minutes are shown. For example, 3725 seconds gives 1 hour
                // 2 minutes.
                remainTimeLabel.text = hour.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS) + " " + minute.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES) + " ";
            }
            else
            {
                remainTimeLabel.text = minute.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES) + " " + second.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
            }

            // A half-second wait keeps the seconds display current without updating every frame.
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Raises receiveHandler with the stored mail's ID while the object is active. It expects
    /// UpdateItem to have set mailInfo.
    /// </summary>
    private void OnClickReceive()
    {
        if (gameObject.activeSelf == true)
        {
            if (receiveHandler != null)
            {
                receiveHandler(mailInfo.ID);
            }
        }
    }

    /// <summary>
    /// Fills the fixed captions once from Awake: the receive button text and the remaining-time
    /// title.
    /// </summary>
    private void SetLabelString()
    {
        UILabel Label_Get = GameUtil.FindChildRecursiveType<UILabel>(transform, "Button_Receive/Label_Receive");
        GameUtil.SetLabelText(Label_Get, StringManager.GetUIString(eUIString.UISTRING_GET));

        UILabel Label_RemainTime_Title = GameUtil.FindChildRecursiveType<UILabel>(transform, "Label_RemainTime_Title");
        GameUtil.SetLabelText(Label_RemainTime_Title, StringManager.GetUIString(eUIString.UISTRING_MAIL_REMAIN_TIME_CAPTION));
    }
}
