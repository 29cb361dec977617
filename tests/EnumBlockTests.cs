using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Numbers the program computes with: a popup built from a run of UI strings, and a UI string found
// by adding a mail's item type to the start of the mail item names.
public class EnumBlockTests : IDisposable
{
	readonly GameServer.Server m_server = WebScene.Start(new StringWriter());

	public void Dispose()
	{
		WebScene.Stop(m_server);
	}

	// The hero screen as the lobby instantiates it (HeroJobTests.HeroStatusPrefab).
	static HeroStatusPanel OpenHeroStatus(out UIPopupList popup, out ScrollViewPlayerParts parts)
	{
		new GameObject("GlobalFontManager").AddComponent<GlobalFontManager>();
		GameFramework.Instance.gameObject.AddComponent<SoundManager>();
		GameObject panel = (GameObject)UnityEngine.Object.Instantiate(HeroJobTests.HeroStatusPrefab());
		EngineLoop.Step();
		parts = panel.GetComponentInChildren<ScrollViewPlayerParts>();
		popup = panel.GetComponentInChildren<UIPopupList>();
		return panel.GetComponent<HeroStatusPanel>();
	}

	[Fact]
	public void ComputedBlocks_LandOnTheNamesTheCodeMeans()
	{
		// A knight who has seen the hero screen's guide, with a sword and a newer bow of the same grade.
		GameFramework fw = GameFramework.Instance;
		RecvGlobalValue.g_tutorial_flag = 1L << (int)TutorialType.HeroStatus;
		fw.PlayerKey.TableID = 901000001;
		fw.supplyPartsList.Add(new ItemKey { genericID = 1, TableID = 101010100 });
		fw.supplyPartsList.Add(new ItemKey { genericID = 2, TableID = 102010100 });

		// One popup entry per sort option, in the option's order; the first is the plain order.
		OpenHeroStatus(out UIPopupList popup, out ScrollViewPlayerParts parts);
		Assert.Equal(new[] { StringManager.GetUIString(eUIString.UISTRING_HEROSTATUS_ITEMSORT_POPUP_INDEX_0), StringManager.GetUIString(eUIString.UISTRING_UNITTIP_PROGRESS_ABLE) }, popup.items);
		Assert.Equal(Enum.GetValues<ItemSortOption>().Length, popup.items.Count);
		Assert.Equal(new long[] { 2, 1 }, fw.GetSortedSupplyPartsList(parts.itemSortOption).Select(key => key.genericID));

		// The second entry puts what the knight can wear first.
		popup.value = popup.items[1];
		Assert.Equal(ItemSortOption.ProgressAble, parts.itemSortOption);
		Assert.Equal(new long[] { 1, 2 }, fw.GetSortedSupplyPartsList(parts.itemSortOption).Select(key => key.genericID));

		// A claimed gold mail (item type 2) is summed up under UISTRING_MAILITEM_2, the gold name.
		GameObject box = EngineLoop.NewPrefab("SingleIconBox");
		WebScene.Add<UISprite>(box, "Group_Item/Sprite_Item");
		WebScene.Add<UILabel>(box, "Group_Item/Label_Discription");
		WebScene.Child(box, "Group_OneButton");
		WebScene.Child(box, "Group_TwoButton");
		box.AddComponent<SingleIconMsgBox>();
		Resources.Register("Prefeb/UI/SingleIconBox", box);
		DynamicSingleIconMsg.m_TransformRoot = new GameObject("SingleIconRoot").transform;

		MailPanel mail = WebPacketTests.OpenMailPanel();
		Assert.True(EngineLoop.RunUntil(() => mail.GetComponentsInChildren<MailItem>().Length == 1, 100));
		mail.GetComponentsInChildren<MailItem>()[0].SendMessage("OnClickReceive");
		Func<SingleIconMsgBox> shown = () => DynamicSingleIconMsg.m_TransformRoot.GetComponentInChildren<SingleIconMsgBox>();
		Assert.True(EngineLoop.RunUntil(() => shown() != null, 100));
		Assert.Equal(string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_RECIVEPOSTMESSAGE), "Gold", "300" + StringManager.GetUIString(eUIString.UISTRING_MAIL_MEASURE_ITEM_COUNT)), shown().transform.Find("Group_Item/Label_Discription").GetComponent<UILabel>().text);
	}
}
