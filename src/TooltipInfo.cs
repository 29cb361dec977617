/*
 * Plain data holders that describe what a tooltip popup shows. SpriteInfo names a sprite by atlas
 * and name, ButtonInfo adds button text and state, OptionInfo pairs a sprite with text, and
 * SlotIconInfo holds an item key with two sprite names. TooltipInfo gathers these through its Set
 * and Add methods. Each of its collections stays null until its first Add creates it, so readers
 * must check for null. Text lines are stored in contents under keys that AddContent builds as
 * group*10+line.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteInfo
{
	public enum Atlas
	{
		None,
		Portrait,
		Item,
		Skill,
		Background,
		LocalWidget,
	}

	public Atlas atlas;
	public string spriteName;
	public int tableID;
	public int skillLevel;
	public bool flipHorizontal;

	public SpriteInfo() {}
	public SpriteInfo(Atlas atlas, string spriteName, int tableID = 0, int skillLevel = 0, bool flipHorizontal = false)
	{
		this.atlas = atlas;
		this.spriteName = spriteName;
		this.tableID = tableID;
		this.skillLevel = skillLevel;
		this.flipHorizontal = flipHorizontal;
	}
}

public delegate void TooltipButtonClickHandler(TooltipButtonIndex buttonIndex);

public class ButtonInfo : SpriteInfo
{
	public string text;
	public bool enabled;
	public bool highlight;

	public ButtonInfo() {}
	/// <summary>
	/// Of the inherited fields, only atlas and spriteName are set here; tableID, skillLevel and
	/// flipHorizontal keep 0, 0 and false.
	/// </summary>
	public ButtonInfo(string text, bool enabled, bool highlight, Atlas atlas, string spriteName)
	{
		this.text = text;
		this.enabled = enabled;
		this.highlight = highlight;

		this.atlas = atlas;
		this.spriteName = spriteName;
	}
}

public class OptionInfo
{
	public SpriteInfo spriteInfo;
	public string text;
	
	public OptionInfo() {}
	/// <summary>
	/// Builds its own SpriteInfo from the sprite arguments, so one call fills both the picture and
	/// the text.
	/// </summary>
	public OptionInfo(SpriteInfo.Atlas atlas, string spriteName, string text, int tableID = 0, int skillLevel = 0, bool flipHorizontal = false)
	{
		spriteInfo = new SpriteInfo(atlas, spriteName, tableID, skillLevel, flipHorizontal);
		this.text = text;
	}
}

public class SlotIconInfo
{
	public ItemKey itemKey;
	public string iconSpriteName;
	public string gradeSpriteName;

	public SlotIconInfo() {}
	public SlotIconInfo(ItemKey itemKey, string iconSpriteName, string gradeSpriteName)
	{
		this.itemKey = itemKey;
		this.iconSpriteName = iconSpriteName;
		this.gradeSpriteName = gradeSpriteName;
	}
}

public class TooltipInfo
{
	public TooltipButtonClickHandler buttonClickHandler;

	public string title;
	public SpriteInfo iconSpriteInfo;
	public SpriteInfo classIconSpriteInfo;
	public SpriteInfo backgroundSpriteInfo;

	public string iconDescription;
	/// <summary>
	/// price, property and tableID start at -1, and itemGrade starts at 1, until their setters run.
	/// </summary>
	public int price = -1;
	public SpriteInfo priceIconSpriteInfo;

	public int grade;

	public int itemGrade = 1;
	public int property = -1;
	public string skillName = string.Empty;
	public string NpcTypeSpriteName = string.Empty;

	public string description;
	public float expProgress;
	public string expText;

	public Dictionary<int, string> contents;
	public List<SpriteInfo> sprites;
	public Dictionary<int, ButtonInfo> buttons;
	public List<OptionInfo> options;
	public List<string> titleContents;
	public List<string> compareContents;
	public List<SlotIconInfo> slotIcons;

	public bool m_bIsEnemy;
	/// <summary>
	/// Overwritten by Tooltip.Show: true on the main info and false on the sub info.
	/// </summary>
	public bool bSellPrice;

	public int tableID = -1;
	long genericID = -1;

	/// <summary>
	/// The last key written by AddContent; the next call without arguments derives its group and
	/// line from it.
	/// </summary>
	int currentLineIndex;

	// Characater Key
	public CharKey charKey;

	public TooltipInfo() {}

	public void SetIsEnemy( bool isEnemy )
	{
		m_bIsEnemy = isEnemy;
	}

	public void SetTableID( int tableID )	{	this.tableID = tableID;	}

	public void SetCharKey( CharKey _charKey )	{		charKey = _charKey;	}

	public void SetTitle(string title, string color = "", string colorEnd = "")
	{
		// color and colorEnd are joined around the title exactly as given; with the empty
		// defaults, the title is stored unchanged.
		this.title = color + title + colorEnd;
	}

	public void SetDescription(string description)
	{
		this.description = description;
	}

	public void SetPrice(int price, SpriteInfo priceIconSpriteInfo = null)
	{
		this.price = price;

		this.priceIconSpriteInfo = priceIconSpriteInfo;
	}

	public void SetIcon(SpriteInfo.Atlas atlas, string spriteName, string descrption = null)
	{
		// Each call replaces the icon with a fresh SpriteInfo whose tableID, skillLevel and
		// flipHorizontal are 0, 0 and false; the description may stay null.
		iconSpriteInfo = new SpriteInfo(atlas, spriteName,0, 0, false);
		iconDescription = descrption;
	}

	public void SetClassIcon(SpriteInfo.Atlas atlas, string spriteName)
	{
		classIconSpriteInfo = new SpriteInfo(atlas, spriteName, 0, 0 ,false);
	}

	public void SetBackgroundSprite(SpriteInfo.Atlas atlas, string spriteName)
	{
		backgroundSpriteInfo = new SpriteInfo(atlas, spriteName, 0 ,0 ,false);
	}

	public void SetGrade(int grade)
	{
		this.grade = grade;
	}

	public void AddContent(string content, int group = -1, int line = -1)
	{
		if (contents == null)
		{
			contents = new Dictionary<int, string>();
		}

		if (line < 0)
		{
			if (group < 0)
			{
				line = (currentLineIndex % 10) + 1;
			}
			else
			{
				line = 0;
			}
		}
		// The group is derived whether or not a line was given, so an explicit line with no group
		// stays in the current group.
		if (group < 0)
		{
			group = currentLineIndex / 10;
		}

		currentLineIndex = (group * 10) + line;

		contents.Add(currentLineIndex, content);
	}

	public void AddSprite(SpriteInfo.Atlas atlas, string spriteName, int tableID = 0 ,int skillLevel = 0 , bool flipHorizontal = false)
	{
		if (sprites == null)
		{
			sprites = new List<SpriteInfo>();
		}

		sprites.Add(new SpriteInfo(atlas, spriteName, tableID, skillLevel ,flipHorizontal));
	}

	/// <summary>
	/// Buttons are keyed by index; adding the same index twice throws from Dictionary.Add.
	/// </summary>
	public void AddButton(int index, string text, bool enabled = true, bool highlight = false, SpriteInfo.Atlas atlas = SpriteInfo.Atlas.None, string spriteName = null)
	{
		if (buttons == null)
		{
			buttons = new Dictionary<int, ButtonInfo>();
		}

		buttons.Add(index, new ButtonInfo(text, enabled, highlight, atlas, spriteName));
	}

	public void AddOption(SpriteInfo.Atlas atlas, string spriteName, string text, int tableID = 0 ,int skillLevel = 0, bool flipHorizontal = false)
	{
		if (options == null)
		{
			options = new List<OptionInfo>();
		}

		options.Add(new OptionInfo(atlas, spriteName, text, tableID, skillLevel, flipHorizontal));
	}

	public void AddTitleContent(string text)
	{
		if (titleContents == null)
		{
			titleContents = new List<string>();
		}

		titleContents.Add(text);
	}

	public void AddCompareContent(string text)
	{
		if (compareContents == null)
		{
			compareContents = new List<string>();
		}

		compareContents.Add(text);
	}

	public void SetItemGrade(int grade)
	{
		this.itemGrade = grade;
	}

	public void SetProperty(int _property)
	{
		this.property = _property;
	}

	public void SetSkillName(string _name)
	{
		this.skillName = _name;
	}

	public void SetNpcTypeSpriteName( string _spriteName )
	{
		this.NpcTypeSpriteName = _spriteName;
	}

	public void AddSlotIcon(ItemKey itemKey, string iconSpriteName, string gradeSpriteName)
	{
		if (slotIcons == null)
		{
			slotIcons = new List<SlotIconInfo>();
		}

		slotIcons.Add(new SlotIconInfo(itemKey, iconSpriteName, gradeSpriteName));
	}

	public void SetExp(float expProgress, string expText)
	{
		this.expProgress = expProgress;
		this.expText = expText;
	}
}
