/*
 * Shows one mail category tab. UpdateItem stores the category, writes its localized name into both
 * the normal and checked labels, and toggles the new-mail marker. OnClickCategory later reports
 * the stored category through clickHandler, but only while the tab's GameObject is active.
 */
using UnityEngine;

public class MailCategory : MonoBehaviour
{
    public delegate void ClickHandler(MailCategoryType category);

    // event
    public ClickHandler clickHandler = null;

    // local variables
    private MailCategoryType category;

    // methods
    public void UpdateItem(MailCategoryType category, bool hasMail)
    {
        // The category is kept so that OnClickCategory can report it later without needing any
        // argument of its own.
        this.category = category;

        string text = string.Empty;
        // A category not matched by any case leaves text empty, so both labels end up blank.
        switch (category)
        {
            case MailCategoryType.Life:     text = StringManager.GetUIString(eUIString.UISTRING_MAILCATEGORY_LIFE);     break;
            case MailCategoryType.Friend:   text = StringManager.GetUIString(eUIString.UISTRING_MAILCATEGORY_FRIEND);   break;
            case MailCategoryType.Lottery:  text = StringManager.GetUIString(eUIString.UISTRING_MAILCATEGORY_LOTTERY);  break;
            case MailCategoryType.Present:  text = StringManager.GetUIString(eUIString.UISTRING_MAILCATEGORY_PRESENT);  break;
            case MailCategoryType.Package: text = StringManager.GetUIString(eUIString.UISTRING_MAILCATEGORY_PACKAGE); break;
        }

        transform.FindChild("Sprite_Background").FindChild("Label").GetComponent<UILabel>().text = text;
        // The checked-state label gets the same text, so the tab reads the same whether it is
        // selected or not.
        transform.FindChild("Sprite_Checked").FindChild("Label").GetComponent<UILabel>().text = text;

        // The new-mail marker is shown only when hasMail is true.
        transform.Find("Sprite_New").gameObject.SetActive(hasMail);

        SetSpritePosition();
    }

    /// <summary>
    /// Raises clickHandler with the category stored by UpdateItem, and does nothing when the object
    /// is inactive or no handler is set.
    /// </summary>
    private void OnClickCategory()
    {
        if (gameObject.activeSelf == true)
        {
            if (clickHandler != null)
            {
                clickHandler(category);
            }
        }
    }

    private void SetSpritePosition()
    {
        Vector3 spriteV1Position = transform.FindChild("Sprite_Checked").FindChild("Sprite_V").transform.localPosition;

        UILabel label_Non = transform.FindChild("Sprite_Background").FindChild("Label").GetComponent<UILabel>();
    }
}
