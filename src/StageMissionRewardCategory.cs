/*
 * Drives one difficulty button in the reward popup: UpdateItem stores the difficulty and writes
 * its localized name to both the normal and the checked label, and a click forwards that
 * difficulty to clickHandler.
 */
using UnityEngine;

public class StageMissionRewardCategory : MonoBehaviour {

    public delegate void ClickHandler(StageCategoryType category);

    private StageCategoryType category;

    public ClickHandler clickHandler;

    // UI 업데이트!
    public void UpdateItem(StageCategoryType category)
    {
        this.category = category;

        var name =  string.Empty;
        // A value outside the three cases leaves both labels empty.
        switch (category)
        {
            case StageCategoryType.Normal:
                name = StringManager.GetUIString(eUIString.UISTRING_GRADE_1);
                break;
            case StageCategoryType.Hard:
                name = StringManager.GetUIString(eUIString.UISTRING_DUNGEON_DIFFICULTY_HARD);
                break;
            case StageCategoryType.Veryhard:
                name = StringManager.GetUIString(eUIString.UISTRING_DUNGEON_DIFFICULTY_VERYHARD);
                break;
        }

        var up = transform.FindChild("Sprite_Background");
        var up1 = transform.FindChild("Sprite_Checked");

        up.Find("Label_Name").GetComponent<UILabel>().text = name;
        up1.Find("Label_Name").GetComponent<UILabel>().text = name;
    }


    // Event Handler
    private void OnClickCategory()
    {

        // Forwards the stored category only while the object is active and a handler is set;
        // PanelStageMissionReward assigns its own OnClickCategory here.
        if (this.gameObject.activeSelf == true)
        {

            if (this.clickHandler != null)
            {
                this.clickHandler(this.category);
            }
        }

        
    }
}
