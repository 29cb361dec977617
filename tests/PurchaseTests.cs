using System;
using System.IO;
using System.Linq;
using NetmarbleS.IAP;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop's in-app purchase of a gem pack (CashShop 301, store product juwel_600) on the phone:
/// registration with the game server (Packet_IAP cmd 0), the store, then verification (cmd 1).
/// </summary>
public class PurchaseTests : IDisposable
{
	readonly StringWriter m_log = new LockedLog();
	GameServer.Server m_server;
	CashShopData m_gemPack;

	void Start(string replies)
	{
		m_server = WebScene.Start(m_log, replies);
		RecvGlobalValue.g_bGuestLogin = true;
		RecvGlobalValue.g_strGuestUserID = "guest-1";
		RecvGlobalValue.g_kRecvUserData.iJuwel = 100;
		LocalVersion.g_bIAPEnable = true;	// the CDN info's IAP switch
		NMIAPManager.WaitingRegistReponseFromGameServer = false;
		NMIAPManager.instance = null;
		new GameObject("NMIAPManager").AddComponent<NMIAPManager>();
		EngineLoop.Step();
		Assert.True(GameFramework.Instance._CashShopTable.GetData(301, out m_gemPack));
	}

	static int StorePurchasesLeft()
	{
		int left = -1;
		IAP.getRemainTransactions((result, purchases) => left = purchases.Count);
		return left;
	}

	public void Dispose()
	{
		WebScene.Stop(m_server);
	}

	string[] IapRequests()
	{
		return m_log.ToString().Split('\n').Where(l => l.StartsWith("[web] Packet_IAP {")).ToArray();
	}

	// The store sheet gives the app its focus back, which ends the wait for the registration, so
	// the shop can buy again.
	[Fact]
	public void UnpaidPurchaseGrantsNothingAndIsNotVerified()
	{
		Start("web");
		NMIAPManager.instance.sendIAPRegist(m_gemPack);
		Assert.True(EngineLoop.RunUntil(() => IapRequests().Length == 1, 100));
		Assert.True(EngineLoop.RunUntil(() => !NMIAPManager.WaitingRegistReponseFromGameServer, 300));	// the reply and the store sheet
		EngineLoop.Run(30);

		Assert.Contains("\"cmd\":0", IapRequests()[0]);
		Assert.Contains("\"shopid\":301", IapRequests()[0]);
		Assert.Single(IapRequests());
		Assert.Equal(100, RecvGlobalValue.g_kRecvUserData.iJuwel);
		Assert.Null(WebScene.MessageBox());
		Assert.False(NMIAPManager.WaitingRegistReponseFromGameServer);

		NMIAPManager.instance.sendIAPRegist(m_gemPack);
		Assert.True(EngineLoop.RunUntil(() => IapRequests().Length == 2, 100));
		Assert.Contains("\"cmd\":0", IapRequests()[1]);
	}

	[Fact]
	public void PaidPurchaseIsVerifiedGrantedAndConsumed()
	{
		Start("web");
		IAP.PayNextPurchase(m_gemPack.android);
		NMIAPManager.instance.sendIAPRegist(m_gemPack);
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_kRecvUserData.iJuwel != 100, 100));

		Assert.Equal(2, IapRequests().Length);
		Assert.Contains("\"cmd\":1", IapRequests()[1]);
		Assert.Contains("\"productId\":\"juwel_600\"", IapRequests()[1]);
		Assert.Equal(700, RecvGlobalValue.g_kRecvUserData.iJuwel);
		Assert.False(NMIAPManager.WaitingRegistReponseFromGameServer);
		Assert.Equal(string.Format(StringManager.GetGameMessage(eGameMessage.MESSAGE_IAP_BUY_JUWEL_SUCCESS), 600), WebScene.MessageBox().MessageLabel.text);
		Assert.Equal(0, StorePurchasesLeft());
	}

	// A paid purchase whose receipt the server refuses grants nothing and is not consumed, so
	// the next shop visit (createIAP(true)) offers it again and delivers it.
	[Fact]
	public void RefusedReceiptKeepsThePurchaseForTheNextShopVisit()
	{
		Start("web/rejected");
		IAP.PayNextPurchase(m_gemPack.android);
		NMIAPManager.instance.sendIAPRegist(m_gemPack);
		Assert.True(EngineLoop.RunUntil(() => WebScene.MessageBox() != null, 100));
		Assert.Equal(GameUtil.GetLineFeed(StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_FAIL_IAP2)), WebScene.MessageBox().MessageLabel.text);
		Assert.Equal(100, RecvGlobalValue.g_kRecvUserData.iJuwel);
		Assert.Equal(1, StorePurchasesLeft());
		WebScene.MessageBox().SendMessage("OnOkButton");

		NMIAPManager.instance.createIAP(true);
		Assert.True(EngineLoop.RunUntil(() => WebScene.MessageBox() != null, 10));
		WebScene.MessageBox().SendMessage("OnOkButton");
		Assert.True(EngineLoop.RunUntil(() => RecvGlobalValue.g_kRecvUserData.iJuwel == 700, 100));
		Assert.Equal(3, IapRequests().Length);
		Assert.Equal(0, StorePurchasesLeft());
	}
}
