/*
 * Holds one mail's data: sender and receiver ids and names, the attached resource, its category
 * and item type, a message index or raw text, post and expiry times, a count, and optional nested
 * NPC or item details.
 */
using UnityEngine;
using System;

public class MailInfo
{
    public long ID = 0;
    public long senderID = 0;
    public string senderName;
    public string senderNickName;
    public long receiverID = 0;
    public int resourceID = 0;
    public MailCategoryType categoryType;
    public MailItemType itemType;
    /// <summary>
    /// MailItem shows content verbatim as the sender line when this is 0, and otherwise casts it to
    /// a game message id.
    /// </summary>
    public int content_index = 0;
    public string content;
    public DateTime postDate;
    /// <summary>
    /// MailItem treats an expireDate earlier than postDate as having no time limit.
    /// </summary>
    public DateTime expireDate;
    public bool canReceiveAll = false;
    public int count = 0;
    public NpcInfo npcInfo = null;
    /// <summary>
    /// MailItem reads propertyValue from this for Discount mail whose count is 1 to 4, so it must
    /// be set in that case.
    /// </summary>
    public ItemInfo itemInfo = null;
    public bool isPackage = false;
    public int createtype = 0;
    public int NameID = 0;

    public class NpcInfo
    {
        public long exp = 0;
        public int grade = 0;
        public int skillID = 0;
        public int skillLevel = 0;
        public int maxLevel = 0;
        public PropertyType propertyType;
    }

    public class ItemInfo
    {
        public PropertyType propertyType;
        public int propertyValue = 0;
    }
}
