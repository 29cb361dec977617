/*
 * Runs the guild mark picker popup. It registers itself with GameFramework's panel list, builds
 * one thumbnail for each entry of GuildMainPanel.MarkName, and shows the chosen mark in a large
 * preview. Confirming sends the selected index by SendMessage to the admin option panel's
 * MarkChange, which stores and uploads it, and then closes the popup.
 */
using System;
using UnityEngine;

public class GuildMarkSelect : MonoBehaviour
{
	/// <summary>
	/// The preview starts on the same atlas as the left panel's guild mark.
	/// </summary>
	private void Awake()
	{
		GameFramework.Instance.Panel_add(base.gameObject);
		this.Grid = GameUtil.FindChildRecursiveType<Transform>(base.transform, "Group_Panel/Group_Grid");
		this.MainSprite = GameUtil.FindChildRecursiveType<UISprite>(base.transform, "Group_Panel/Sprite_View");
		this.MainSprite.atlas = GuildMainPanel.instance.Left.GetComponent<SetLeft>().GuildMark.atlas;
		this.SetLabelString();
		this.SetThumbNail();
	}

	/// <summary>
	/// Each thumbnail gets its list index as MarkID and sends its button messages to this object.
	/// The thumbnail matching the stored mark is selected through OnButtonThumbItem, so the picker
	/// opens on the current mark. Reposition lays out the grid after all items exist.
	/// </summary>
	private void SetThumbNail()
	{
		this.selectMarkID = RecvGlobalValue.g_fUserGuildData.GuildMarkNum;
		for (int i = 0; i < GuildMainPanel.instance.MarkName.Count; i++)
		{
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.ThumbItem);
			gameObject.transform.parent = this.Grid;
			gameObject.transform.localScale = Vector3.one;
			gameObject.GetComponent<UIButtonMessage>().target = base.gameObject;
			GameUtil.SetActive(gameObject.transform.FindChild("Check"), false);
			gameObject.GetComponent<GuildMarkItem>().MarkID = i;
			gameObject.GetComponent<GuildMarkItem>().Set(this.MainSprite.atlas, GuildMainPanel.instance.MarkName[i]);
			if (i == this.selectMarkID)
			{
				this.OnButtonThumbItem(gameObject);
			}
		}
		this.Grid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// A click on the thumbnail already selected does nothing. Otherwise the old check mark goes
	/// off, the new one goes on, and the preview copies the thumbnail's atlas and sprite.
	/// </summary>
	private void OnButtonThumbItem(GameObject obj)
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if (this.SelectThumb == obj.transform)
		{
			return;
		}
		if (this.SelectThumb != null)
		{
			GameUtil.SetActive(this.SelectThumb.FindChild("Check"), false);
		}
		this.selectMarkID = obj.GetComponent<GuildMarkItem>().MarkID;
		this.SelectThumb = obj.transform;
		GameUtil.SetActive(this.SelectThumb.FindChild("Check"), true);
		this.MainSprite.atlas = this.SelectThumb.FindChild("Sprite_Mark").GetComponent<UISprite>().atlas;
		GameUtil.SetUISprite(this.MainSprite, this.SelectThumb.FindChild("Sprite_Mark").GetComponent<UISprite>().spriteName);
	}

	/// <summary>
	/// Ignored while a packet is loading, so no mark change is sent during a pending request.
	/// </summary>
	private void OnButtonOk()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if (RecvGlobalValue.g_bPacketLoad)
		{
			return;
		}
		GuildMainPanel.instance.AdminOption.SendMessage("MarkChange", this.selectMarkID);
		this.OnButtonClose();
	}

	/// <summary>
	/// Refreshes the left panel's mark from the stored mark index and closes the popup.
	/// </summary>
	private void MarkChange()
	{
		GameUtil.SetUISprite(GuildMainPanel.instance.Left.GetComponent<SetLeft>().GuildMark, GuildMainPanel.instance.MarkName[RecvGlobalValue.g_fUserGuildData.GuildMarkNum]);
		this.OnButtonClose();
	}

	private void OnButtonClose()
	{
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		GameFramework.Instance.Panel_close(string.Empty, PanelType.None);
	}

	private void SetLabelString()
	{
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_Panel/Label"), StringManager.GetUIString(eUIString.UISTRING_GUILD_MARK_SELECT_INFO));
		GameUtil.SetLabelText(GameUtil.FindChildRecursiveType<UILabel>(base.transform, "Group_Panel/Button_OK/Label"), StringManager.GetUIString(eUIString.UISTRING_CHANGE_COMPLETE));
	}

	public GameObject ThumbItem;

	private UISprite MainSprite;

	private Transform Grid;

	private Transform SelectThumb;

	/// <summary>
	/// MarkName index of the highlighted thumbnail; it starts at the stored mark.
	/// </summary>
	private int selectMarkID;
}
