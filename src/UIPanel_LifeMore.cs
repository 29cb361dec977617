/*
 * Panel for the DungeonNotEnoughLife title: it fills its labels in Awake and hides itself in
 * Start. SetPanel registers it with GameFramework and shows a title whose back action is ClickOk.
 * Its buttons close it, go to the shop's Life category, or open the friend list. Static flags in
 * RecvGlobalValue carry state into the next scene.
 */
using UnityEngine;

public class UIPanel_LifeMore : MonoBehaviour {

	public UIPanel_LifeMore () {}
	void Awake()
	{
		SetLabelString();
	}

	void Start () {
		// Hides the panel on its first frame; Awake has already set its text.
		gameObject.SetActive(false);
	}
	
	void SetPanel()
	{
		GameFramework.Instance.Panel_add ( gameObject );
		// Shows the title only if a different panel type is current, so a repeat call doesn't
		// reshow it.
		if (PanelTitle.instance.CurrPanelType != PanelType.DungeonNotEnoughLife) {
			PanelTitle.ShowPanelTitle ( PanelType.DungeonNotEnoughLife, false, new BackFunc(ClickOk), -1);
		}
	}

	void ClickOk()
	{
		SoundManager.kInst.PlayUISound( eUISound.UISOUND_CANCEL1 );
		GameFramework.Instance.Panel_close (string.Empty, PanelType.None);
	}

	void OnClickLifeBuy()
	{
		// Ignores further clicks once a scene change has begun; the flag is set before GotoScene.
		if( RecvGlobalValue.g_bIsSceneOut == true )
			return;
		SoundManager.kInst.PlayUISound (eUISound.UISOUND_CLICK1);
		RecvGlobalValue.g_bIsSceneOut = true;
		RecvGlobalValue.g_DungeonReplay = true;
		// Tells the shop scene to open on its Life category.
		SceneShop.reservedCategory = ShopCategoryType.Life;
		// 상점씬으로
		GameFramework.Instance.GotoScene("SceneShop" , false , false);
	}
	
	void OnClickLifeFriend()
	{
		SoundManager.kInst.PlayUISound (eUISound.UISOUND_CLICK1);
		
		Dialog_Friend.selecttab = FriendType.SocialFriend;
		
		SceneMain.OpenPanel (PanelType.FriendList);
		// Set on this path as on the shop path.
		RecvGlobalValue.g_DungeonReplay = true;
	}
	
	void CloseCallBack()
	{
		PanelTitle.HidePanelTitle();
		gameObject.SetActive(false);
	}

	// UI 텍스트 설정.
	void SetLabelString()
	{
		// Child paths are relative to this transform and must match the panel's hierarchy.
		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(this.transform , "Group_Main/lbl_text");
		GameUtil.SetLabelText(label , StringManager.GetGameMessage(eGameMessage.MESSAGE_MESSAGE14));
		
		UILabel btnLabel1 = GameUtil.FindChildRecursiveType<UILabel>(this.transform , "Group_Button/Button_Cancel/UILabel");
		GameUtil.SetLabelText(btnLabel1 , StringManager.GetUIString(eUIString.UISTRING_BUTTON4));
		UILabel btnLabel2 = GameUtil.FindChildRecursiveType<UILabel>(this.transform , "Group_Button/Button_GoToShop/UILabel");
		GameUtil.SetLabelText(btnLabel2 , StringManager.GetUIString(eUIString.UISTRING_DUNGEON_LIFEMESSAGE_BUYLIFE));
		UILabel btnLabel3 = GameUtil.FindChildRecursiveType<UILabel>(this.transform , "Group_Button/Button_GoToFriend/UILabel");
		GameUtil.SetLabelText(btnLabel3 , StringManager.GetUIString(eUIString.UISTRING_DUNGEON_LIFEMESSAGE_INVITELIFE));
	}
	
}
