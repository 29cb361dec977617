/*
 * Popup that shows the VIP level before and after, stores the new grade and has the top menu
 * refresh it; OnClickClose destroys it.
 */
using UnityEngine;

public class VipLevelUp : MonoBehaviour {

    public UILabel LNumberLabel;
    public UILabel RNumberLabel;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
		
    void OnClickClose()
    {
        Destroy(gameObject);
    }

    public void SetVipLevel(int now, int After)
    {
        LNumberLabel.text = now.ToString();
        RNumberLabel.text = After.ToString();

        // Both labels are always set, but the new grade is stored only when a top menu exists.
        if (TopMenuPanel.instance == null)
            return;
		
		RecvGlobalValue.g_iVipGrade = After;
		
        TopMenuPanel.instance.SetVipLevel();

    }
}
