/*
 * VIP information panel that registers with the framework on Awake. On Start it shows the player's
 * grade title and number badge, that grade's info lines, an experience slider and a
 * points-to-target label. The up and down handlers browse other grades by changing the local
 * vipGrade and redrawing with SetText, wrapping at the ends of the VIP table. The buy handler
 * opens the shop's cash tab, either by messaging the shop scene object or by loading the shop
 * scene, and closing goes through the framework.
 */
using System;
using UnityEngine;

public class WigetVip : MonoBehaviour {
    public UILabel lblNowVipLevel;
    public UITextList lblList;
    public UILabel lblNowExp;
    public UILabel lblExp;
    public UISlider sldVipExp;
    
    /// <summary>
    /// The grade on display, which can differ from the player's grade after browsing.
    /// </summary>
    int vipGrade;
    
	public GameObject[] go_VipTitle;

    public GameObject[] go_Number;

    private void Awake()
    {
        GameFramework.Instance.Panel_add(gameObject);
    }

	// Use this for initialization
    void Start()
    {
        vipGrade = RecvGlobalValue.g_iVipGrade;
		
		SetText(vipGrade);
		SetPointSlider();
		
		SetLabelString();

        // Hidden after SetText has filled it.
        lblNowExp.gameObject.SetActive(false);
    }


    void SetText(int vipGrade)
    {
        for (int i = 0; i < go_Number.Length; ++i)
        {
            go_Number[i].SetActive(false);
        }

        // Grade 0 shows the first title and no number; grade n shows go_Number[n - 1], so there
        // must be one number object for each grade from 1 up.
        if (vipGrade == 0)
        {
			go_VipTitle[0].SetActive(true);
			go_VipTitle[1].SetActive(false);
		}
        else
        {
			go_VipTitle[0].SetActive(false);
			go_VipTitle[1].SetActive(true);
			go_Number[vipGrade - 1].SetActive(true);
		}

		string formatMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_VIPPOINT);
		// Uses the player's stored grade rather than the browsed one, so this label stays the same
		// while browsing.
		lblNowVipLevel.text = GameUtil.GetLineFeed(String.Format(formatMessage, RecvGlobalValue.g_iVipGrade));

		formatMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_VIPPOINT);
		lblNowExp.text = GameUtil.GetLineFeed(String.Format(formatMessage, RecvGlobalValue.g_iVipPoint));

		
		// The message is picked by offset: grade 0 gives MESSAGE_VIPINFO1 and grade 2 gives the
		// value two past it, so the info messages must be consecutive enum values.
		string info = GameUtil.GetLineFeed(StringManager.GetGameMessage((eGameMessage)(eGameMessage.MESSAGE_VIPINFO1 + vipGrade)));
		string[] str = info.Split('\n');

		lblList.Clear();

		for (int i = 0; i < str.Length; ++i)
		{
			lblList.Add(str[i]);
		}
		
		lblList.scrollBar.value = 0;
  }
	
	void SetPointSlider()
	{
		VIPData nowVipTable = null;
		VIPData nextVipTable = null;
        int grade = RecvGlobalValue.g_iVipGrade;
        
        int nextGrade = grade + 1;

		// Capped at 6, so at grade 6 both lookups fetch grade 6's row.
		if(nextGrade >= 6)
		{
			nextGrade = 6;
		}


        if (GameFramework.Instance._VIPTable.GetData(grade, out nowVipTable)&&
			GameFramework.Instance._VIPTable.GetData(nextGrade, out nextVipTable))
        {
			
			// The fill is the points above the current grade's min divided by the next grade's max
			// minus its min: with a current min of 100, a next min of 300, a next max of 800 and
			// 350 points, the result is 250 / 500 = 0.5. Zero points or a zero next min leave the
			// slider empty.
			if(nextVipTable.minPoint > 0 && RecvGlobalValue.g_iVipPoint > 0)
			{
				float gradeValue = nextVipTable.minPoint - RecvGlobalValue.g_iVipPoint;


				// Points exactly equal to the next grade's min also empty the slider.
				if(gradeValue == 0)		// VIP 경험치값이 최대값에 도달했을 경우 처리
				{
					sldVipExp.value = 0;
				}
				else
				{
					float getValue = nextVipTable.maxPoint - nextVipTable.minPoint;
					float curValue = RecvGlobalValue.g_iVipPoint- nowVipTable.minPoint;
					float value = curValue / getValue;
					
					sldVipExp.value = value;
				}
			}
			else
			{
				sldVipExp.value = 0;
			}

			VIPData lastVIPTable = null;
            int lastPoint = RecvGlobalValue.g_iVipGrade + 1;

            // Once grade + 1 reaches the table length minus one, the target is read from
            // nextVipTable: its max for grade 6, otherwise its min. Below that, the min of row
            // grade + 1 is used, and a missing row hides the label.
            if (lastPoint >= GameFramework.Instance._VIPTable.GetDataLength() - 1)
            {
                if (nextVipTable.grade == 6)
                {
                    SetNextPoint(RecvGlobalValue.g_iVipPoint, nextVipTable.maxPoint);
                }
                else
                {
                    SetNextPoint(RecvGlobalValue.g_iVipPoint, nextVipTable.minPoint);
                }
               
            }
            else if (GameFramework.Instance._VIPTable.GetData(lastPoint, out lastVIPTable))
            {
                SetNextPoint(RecvGlobalValue.g_iVipPoint, lastVIPTable.minPoint);
            }
            else
            {
                lblExp.gameObject.SetActive(false);
            }

          
        }
		
		
	}

  void SetNextPoint(int nowPoint, int nextPoint)
  {
		string formatMessage =StringManager.GetGameMessage(eGameMessage.MESSAGE_VIPTEXT);
	  // Produces the prefix text followed by "now / target", for example 350 / 300.
	  lblExp.text = string.Format("{0}{1} / {2}", formatMessage, nowPoint, nextPoint);
  }



  void OnClickHelp()
  {
      DynamicBallonMsg.ShowBallonBox(eGameMessage.MESSAGE_BALLON_HELP_VIP);
  }


  void OnClickClose()
  {
      GameFramework.Instance.Panel_close(string.Empty, PanelType.None);

  }

  void CloseCallBack()
  {
      Destroy(gameObject);
  }

  void OnClickBuy()
  {   
      string currScene = GameFramework.Instance.GetCurrSceneName();
      // Inside the shop, the tab is switched to Cash by message and the panel closes; elsewhere,
      // the category and the VIP flag are stored before the shop scene loads.
      if (currScene == "SceneShop")
      {
          GameObject tempObj = GameObject.Find("SceneShop");
          if (tempObj != null)
          {
              tempObj.SendMessage("UpdateTabUI", ShopCategoryType.Cash, SendMessageOptions.DontRequireReceiver);
          }
          OnClickClose();
      }
      else
      {
          SceneShop.reservedCategory = ShopCategoryType.Cash;
          RecvGlobalValue.g_VipReady = true;
          GameFramework.Instance.GotoScene("SceneShop");
      }
  }

  void OnClickUpVip()
  {
      ++vipGrade;

      // Valid grades run from 0 to table length minus one; going up past the last wraps to 0, and
      // going down below 0 wraps to the last.
      if (vipGrade > (GameFramework.Instance._VIPTable.GetDataLength() - 1))
      {
          vipGrade = 0;
      }

      SetText(vipGrade);
  }

  void OnClickDownVip()
  {
      --vipGrade;

      if (vipGrade < 0)
      {
         vipGrade = GameFramework.Instance._VIPTable.GetDataLength() - 1;
      }
			
      SetText(vipGrade);
  }
	
	void SetLabelString()
	{
		UILabel label = GameUtil.FindChildRecursiveType<UILabel>(transform, "ShopBotton/Label");
		GameUtil.SetLabelText(label, StringManager.GetUIString(eUIString.UISTRING_GOLDCLASS_BUYGARNET));
		
	}
}
