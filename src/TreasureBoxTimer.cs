/*
 * Drives a treasure box's countdown label, open-count label and ready effect. SetTimer takes
 * server data and derives the next open time from the last get time plus the box's table minutes.
 * It reads the daily limit and reset hour once and decides whether the next time falls on another
 * calendar day. It then either starts StartTimer or marks the box ready. StartTimer shares
 * nextGetTime, remainTime and bIsOpenMax with SetTimer: it recomputes the remaining time each
 * second and, when that time reaches zero, enables getting and shows the effect if a box exists.
 * OnEnable restarts the coroutine.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// TreasureBox 시간관련 제어 
/// </summary>
public class TreasureBoxTimer : MonoBehaviour {

	[HideInInspector]
	public bool enableGet;
	[HideInInspector]
	public int currentSetOrder;
	public Transform TreasureOnEffect;

	private UILabel		label_Timer;
	private UILabel		label_Count;
	private Transform	Group_Effect;
	private DateTime	nextGetTime;
	public 	TimeSpan	remainTime;
	/// <summary>
	/// -1 means not loaded yet; SetTimer reads the global table only while it holds that value.
	/// </summary>
	public 	int			maxOpenCount = -1;
	public 	int			resetTimeHour;
	
	private bool		bIsOpenMax		= false;
	private Transform	tranformOnEffect = null;

	void Awake()
	{
		label_Timer = transform.FindChild("Label_Timer").GetComponent<UILabel>();
		label_Count = transform.FindChild("Label_Count").GetComponent<UILabel>();
		Group_Effect = transform.FindChild("Group_Effect");
	}


	void OnEnable()
	{
		StopCoroutine("StartTimer");
		// Before SetTimer has run, remainTime is zero, so the loop is skipped and the coroutine
		// finishes at once.
		StartCoroutine(StartTimer());
	}

	public DateTime SetTimer(RecvTreasureBoxData recvTreasureBoxData)
	{
		TreasureBoxInfo treasureBoxInfo;
		if (!GameFramework.Instance._TreasureBoxTable.GetData(recvTreasureBoxData.setOrder, out treasureBoxInfo))
		{
			Debug.LogError("Not found in _TreasureBoxTable, setOrder : " + recvTreasureBoxData.setOrder);
			DestroyImmediate(gameObject);
			// On an unknown setOrder, the object is destroyed and the current time is returned in
			// place of an open time.
			return DateTime.Now;
		}
		currentSetOrder = recvTreasureBoxData.setOrder;
		// The table time is in minutes; a value of 30 gives a next open 1800 seconds after the
		// last get.
		nextGetTime = recvTreasureBoxData.lLastGetTime.AddSeconds(treasureBoxInfo.time * 60);

		// Removes every child under Group_Effect before the state is rebuilt.
		while(Group_Effect.childCount > 0){
			DestroyImmediate(Group_Effect.GetChild(0).gameObject);
		}

		if (maxOpenCount == -1)
		{
			GlobalData globalData;
			if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_TreasureBox_MaxOpenCountByDay, out globalData))
			{
				maxOpenCount = (int)globalData.Value;
			}
			else
			{
				maxOpenCount = 5;
			}

			if (GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_TreasureBox_ResetTime, out globalData))
			{
				resetTimeHour = (int)globalData.Value;
			}
			else
			{
				resetTimeHour = 0; // 리셋 시간이 없으면 자정
			}
		}


		DateTime dtNow = GlobalUtils.GetNowTime();		
		remainTime = nextGetTime - dtNow;

		string strNextDay = nextGetTime.ToString("yyyy-MM-dd");
		string strToday = dtNow.ToString("yyyy-MM-dd");
		// Compares calendar dates only. A next open at 00:20 while it is 23:50 counts as another
		// day, which marks the daily opens as used up and sets currentSetOrder to 0.
		bIsOpenMax = (strNextDay != strToday);

		if (bIsOpenMax)
		{
			currentSetOrder = 0;
		}
		else
		{			
			// With a maximum of 5, setOrder 1 shows 5 remaining and setOrder 5 shows 1.
			int remainCount = maxOpenCount - currentSetOrder + 1;
			label_Count.text = String.Format(StringManager.GetUIString(eUIString.UISTRING_TREASUREBOX_COUNT), remainCount, maxOpenCount);
		}

		if(currentSetOrder > 0)  {
			// 보물상자가 있을 경우 
			if(remainTime.TotalSeconds > 0)  {
				// Started only while active, since coroutines cannot start on an inactive object;
				// OnEnable starts it later.
				if (gameObject.activeInHierarchy)
					StartCoroutine(StartTimer());
			}
			// 보물상자가 있지만 시간이 됐을경우 [획득가능]
			else {
				enableGet = true;
				label_Timer.text = StringManager.GetUIString(eUIString.UISTRING_TREASUREBOX_ENABLE_GET);

				// 획득이 가능하면 이펙트 출현
				SetEffect();
			}
		}
		// 보물상자가 없을 경우 
		else {

			// With bIsOpenMax set, the timer skips its label writes, and with currentSetOrder 0 it
			// shows no effect at the end.
			StartCoroutine(StartTimer());

			enableGet = false;
			label_Count.text = String.Format(StringManager.GetUIString(eUIString.UISTRING_TREASUREBOX_COUNT), currentSetOrder, maxOpenCount);
			label_Timer.text = StringManager.GetUIString(eUIString.UISTRING_TREASUREBOX_EMPTY_COUNT);
		}

		return nextGetTime;
	}

	/// <summary>
	/// 시간 텍스트를 출력 
	/// </summary>
	/// <returns></returns>
	IEnumerator StartTimer()
	{
		string wait_string = StringManager.GetUIString(eUIString.UISTRING_TREASUREBOX_WAITING);
		while (remainTime.TotalSeconds > 0)
		{
			// Recomputed from the clock each tick rather than decremented, so the countdown
			// follows real time even if frames stall.
			remainTime = nextGetTime - GlobalUtils.GetNowTime();
			
			if (!bIsOpenMax) {
				label_Timer.text = String.Format(wait_string, SetTimeString(remainTime));
			}
			yield return new WaitForSeconds(1);
		}

		if (!bIsOpenMax) {
			label_Timer.text = StringManager.GetUIString(eUIString.UISTRING_TREASUREBOX_ENABLE_GET);
		}

		// Getting is enabled only when a box exists, even though the ready text is shown whenever
		// the day is not maxed.
		if (currentSetOrder > 0)
		{
			enableGet = true;	
			SetEffect();
		}

		yield return null;
	}

	/// <summary>
	/// 이펙트 설정 
	/// </summary>
	void SetEffect()
	{
		// The cached Transform keeps the ready effect from being spawned twice by SetTimer and
		// StartTimer.
		if (tranformOnEffect == null)
		{
			tranformOnEffect = ObjectManager.instance.CreateParticle(TreasureOnEffect, Group_Effect.position, Quaternion.identity, Group_Effect, false, LayerMask.NameToLayer("UI_0"));
		}
	}

	/// <summary>
	/// Shows only the largest nonzero unit of the span: 1 h 5 m gives the hour count plus the hours
	/// text, and 45 s gives the seconds text.
	/// </summary>
	string SetTimeString(TimeSpan _timespan)
	{
		string strTimeString = string.Empty;
		int intDay          = _timespan.Days;
		int intHour         = _timespan.Hours;
		int intMin          = _timespan.Minutes;
		int intSec          = _timespan.Seconds;
		
		if (intDay > 0)  {
			strTimeString = intDay.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_DAYS);
		}
		else if (intHour > 0)  {
			strTimeString = intHour.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_HOURS);
		}
		else if (intMin > 0)  {
			strTimeString = intMin.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_MINUTES);
		}
		else {
			strTimeString = intSec.ToString() + StringManager.GetUIString(eUIString.UISTRING_PERIOD_ITEM_TIME_SECONDS);
		}
		
		return strTimeString;
	}
}
