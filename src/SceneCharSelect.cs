/*
 * Runs a character selection screen where the characters stand on a group that rotates to bring
 * the picked one to the front. Startup, a press on a character or a horizontal drag sets
 * pickingCharIndex. Update turns the group toward that slot, and selectedCharIndex catches up once
 * the angle is within rotateStopAngle. Each new pick refreshes the labels and decides whether the
 * button creates or selects. OnClickCharSelect then either sends a create request, whose response
 * moves to the main scene, or sets up the player and moves to the main scene directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boomlagoon.JSON;

public class SceneCharSelect : MonoBehaviour
{
	/// <summary>
	/// One entry per slot. Its index matches listDummy and selectEffects, and index+1 is used as
	/// the class number.
	/// </summary>
	[System.Serializable]
	public class PlayerDefaultSetting
	{
		public Transform	charObject;
		public bool			canSelect;
		public string		emblemSprite;
		public string		graphSprite;
		public CharKey		itemKey;
		public List<ItemKey>	supplyPartyList;
		public List<ItemKey>	supplyPartsList;
	}
	
	/// <summary>
	/// Multiplied by frame time to give the fraction of the remaining angle covered each frame.
	/// </summary>
	public float                    rotateSpeed = 2.0f;
	/// <summary>
	/// Horizontal drag delta, per drag event, needed to step one slot.
	/// </summary>
	public float                    dragDelta = 20.0f;
	/// <summary>
	/// Degrees from the target at which rotation stops and the pick is committed.
	/// </summary>
	public float                    rotateStopAngle = 1.0f;
	
	public Transform                charRotateGroup;
	public List<GameObject>         selectEffects;           
	public List<PlayerDefaultSetting>   playerSettings;
	public UILabel                  jobLabel;
	public UILabel                  descriptionLabel;
	public UISprite                 emblemSprite;
	public UISprite					lockSprite;
	public UILabel					selectButtonLabel;
	public GameObject				FX_SelectButtonEffect;
	public GameObject				FX_CreateButtonEffect;
	
	public List<DummySelectObject> listDummy = new List<DummySelectObject>();
	private ParticleSystem			SelectButtonEffect;
	private ParticleSystem			CreateButtonEffect;

	/// <summary>
	/// Group yaw captured in Awake. Slot i faces front at baseAngle - i*360/count; with 3 slots and
	/// base 0, slot 1 is at -120.
	/// </summary>
	float                           baseAngle;
	int                             selectedCharIndex;
	int                             pickingCharIndex;
	/// <summary>
	/// Set when a press hits a different character; it blocks dragging until the next press clears
	/// it.
	/// </summary>
	bool                            isPicking = false;
	bool                            isRotating = false;
	/// <summary>
	/// True when the button would create a character rather than select an existing one.
	/// </summary>
	private bool                    isCreateMode = false;
	private bool					m_bSendPacket = false;

	void Awake()
	{
		// Makes UICamera send OnPress and OnDrag here for all input. OnDestroy clears it again.
		UICamera.genericEventHandler = gameObject;    

		if( charRotateGroup != null)
			baseAngle = charRotateGroup.localEulerAngles.y;
	}
	
	void Start() 
	{
		TopMenuPanel.Show(false);

		for(int i=0; i<playerSettings.Count; i++)
		{
			// Each slot needs a matching selectEffects entry, since the same index is used for
			// both lists.
			DummySelectObject dummy = new DummySelectObject(playerSettings[i].charObject.GetComponentInChildren<Animation>(), i, playerSettings[i].charObject);
			dummy.SetSelectEffectPrefab(selectEffects[i]);
			
			listDummy.Add(dummy);
		}
		
		UnityEngine.Random.seed = System.Environment.TickCount;		
		Debug.Log("Random Seed : " + UnityEngine.Random.seed);
		
		// Each effect is placed under the button label's parent at the label's position. The layer
		// is set on the root and its direct children, and the effect starts hidden until
		// UpdateCharacterUI shows it.
		if(FX_CreateButtonEffect != null)
		{
			GameObject CreateInst = (GameObject)Instantiate(FX_CreateButtonEffect);
			CreateInst.transform.parent = selectButtonLabel.transform.parent;
			CreateInst.transform.localPosition = selectButtonLabel.transform.localPosition;
			CreateInst.layer = LayerMask.NameToLayer("UI_0");
			
			for( int kk=0; kk < CreateInst.transform.childCount; kk++)
			{
				CreateInst.transform.GetChild(kk).gameObject.layer = LayerMask.NameToLayer("UI_0");
			}
			
			CreateButtonEffect = CreateInst.GetComponent<ParticleSystem>();
			CreateButtonEffect.gameObject.SetActive(false);
		}
		
		if(FX_SelectButtonEffect != null)
		{
			GameObject SelectInst = (GameObject)Instantiate(FX_SelectButtonEffect);
			SelectInst.transform.parent = selectButtonLabel.transform.parent;
			SelectInst.transform.localPosition = selectButtonLabel.transform.localPosition;
			SelectInst.layer = LayerMask.NameToLayer("UI_0");
			
			for( int kk=0; kk < SelectInst.transform.childCount; kk++)
			{
				SelectInst.transform.GetChild(kk).gameObject.layer = LayerMask.NameToLayer("UI_0");
			}
			
			SelectButtonEffect = SelectInst.GetComponent<ParticleSystem>();
			SelectButtonEffect.gameObject.SetActive(false);
		}
		
		// Stored class numbers are 1-based, hence the -1. With no characters or no selected class,
		// the last selected class is used, or else a random slot 0 to 2, because the integer Range
		// excludes its upper bound.
		if( RecvGlobalValue.g_iRecvCharCount == 0 || RecvGlobalValue.GetSelectClassIndex() == 0 )
		{
			if( RecvGlobalValue.g_iLastSelectClass > 0 )
				ForceSelectChar( RecvGlobalValue.g_iLastSelectClass-1 );
			else
				ForceSelectChar( UnityEngine.Random.Range(0, 3) );
		}
		else
			ForceSelectChar(RecvGlobalValue.GetSelectClassIndex()-1);
	}
	
	void OnDestroy()
	{
		UICamera.genericEventHandler = null;
	}
	
	void Update()
	{
		if(charRotateGroup == null || playerSettings.Count <= 0)
			return;

		if( isRotating )
		{
			// Target yaw for the picked slot. With 3 slots, base 0 and index 2 it is -240;
			// DeltaAngle compares across the wrap.
			float curAngle = baseAngle - (pickingCharIndex * 360.0f / (float)playerSettings.Count);

			Vector3 localAngles = charRotateGroup.localEulerAngles;
			if (Mathf.Abs(Mathf.DeltaAngle(curAngle, localAngles.y)) < rotateStopAngle)
			{
				selectedCharIndex = pickingCharIndex;
				isRotating = false;
			}
			else
			{
				// Lerping by a fraction of the remaining angle slows the turn as it nears the
				// target.
				localAngles.y = Mathf.LerpAngle(localAngles.y, curAngle, Time.deltaTime * rotateSpeed);
			}

			charRotateGroup.localEulerAngles = localAngles;
		
			// Resets each child's world yaw to 0 so the characters keep facing the same way while
			// the group turns.
			for( int i = 0 ; i < charRotateGroup.childCount; ++i )
			{
				Vector3 v = charRotateGroup.GetChild( i ).eulerAngles;
				v.y = 0;
				charRotateGroup.GetChild( i ).eulerAngles = v;
			}
		}
		
		// Dummies are processed every frame, rotating or not.
		for(int i=0; i<listDummy.Count; ++i)
		{
			listDummy[i].Process();
		}
	}
	
	/// <summary>
	/// Returns the first slot in list order whose collider the mouse ray hits, not the nearest one,
	/// or -1 if none is hit.
	/// </summary>
	private int PickPlayer()
	{
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
	
		for (int i = 0; i < playerSettings.Count; i++)
		{
			Collider collider = playerSettings[i].charObject.GetComponentInChildren<Collider>();
			if (collider == null)
				continue;
			
			RaycastHit hitInfo = new RaycastHit();
			if (collider.Raycast(ray, out hitInfo, Mathf.Infinity))
			{
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Only clamps from above, to slot 2.
	/// </summary>
	private void ForceSelectChar(int iIndex)
	{
		if(2 < iIndex)
			iIndex = 2;
		
		pickingCharIndex = iIndex;

		isRotating = true;
		UpdateCharacterUI();
	}
	
	private void UpdateCharacterUI()
	{
		PlayerDefaultSetting setting = playerSettings[pickingCharIndex];

		// Consecutive eUIString values are assumed per slot: the fighter entry plus the slot
		// index.
		jobLabel.text = StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_FIGHTER + pickingCharIndex));
		descriptionLabel.text = StringManager.GetUIString((eUIString)((int)eUIString.UISTRING_CHARSELECT_FIGHTER_DESC + pickingCharIndex));
		
		emblemSprite.spriteName = setting.emblemSprite;
		
		if(selectButtonLabel != null)
		{
			// With no characters every slot is in create mode and the effects are left as they
			// are. Otherwise an owned class (slot+1) selects, and an unowned one shows the lock
			// and creates.
			if(RecvGlobalValue.g_iRecvCharCount == 0)
			{
				lockSprite.enabled = false;
				selectButtonLabel.text = StringManager.GetUIString(eUIString.UISTRING_BUTTON1);
				isCreateMode = true;
			}
			else
			{
				if(RecvGlobalValue.GetExistClassInCharList(pickingCharIndex+1))
				{
					lockSprite.enabled = false;
					isCreateMode = false;
					selectButtonLabel.text = StringManager.GetUIString(eUIString.UISTRING_BUTTON2);
					if(CreateButtonEffect != null)
						CreateButtonEffect.gameObject.SetActive(false);
					if(SelectButtonEffect != null)
						SelectButtonEffect.gameObject.SetActive(true);
				}
				else
				{
					lockSprite.enabled = true;
					isCreateMode = true;
					selectButtonLabel.text = string.Empty;
					if(CreateButtonEffect != null)
						CreateButtonEffect.gameObject.SetActive(true);
					if(SelectButtonEffect != null)
						SelectButtonEffect.gameObject.SetActive(false);
				}
			}
		}
		
		listDummy[pickingCharIndex].PlayMotion(1);
	}
	
	private void OnPress(bool isDown)
	{
		if(DynamicUIManager.GetIsShowMessageBox())
			return;
		
		if (isDown)
		{
			// A press first commits the current pick, even if the rotation has not finished.
			selectedCharIndex = pickingCharIndex;

			isPicking = false;
	
			int newPicking = PickPlayer();
	
			// Pressing the already selected character or empty space only clears isPicking.
			if (newPicking >= 0 && selectedCharIndex != newPicking)
			{
				pickingCharIndex = newPicking;

				isPicking = true;

				isRotating = true;
				UpdateCharacterUI();
			}
		}
	}
	
	private void OnDrag(Vector2 delta)
	{
		if(DynamicUIManager.GetIsShowMessageBox())
			return;
		
 		if (playerSettings.Count <= 0 || isPicking)
			return;

		// Steps only once rotation has settled. With 3 slots and slot 0 selected, a left drag
		// gives (0-1+3)%3 = 2.
		if (pickingCharIndex == selectedCharIndex)
		{
			if (delta.x < -dragDelta)
			{
				pickingCharIndex = (selectedCharIndex - 1 + playerSettings.Count) % playerSettings.Count;
				isRotating = true;
				UpdateCharacterUI();
			}
			else if (delta.x > dragDelta)
			{
				pickingCharIndex = (selectedCharIndex + 1) % playerSettings.Count;
				isRotating = true;
				UpdateCharacterUI();
			}
		}
	}
	
	void OnClickCharSelect()
	{		
		selectedCharIndex = pickingCharIndex;

		PlayerDefaultSetting setting = playerSettings[selectedCharIndex];
		
		SoundManager.kInst.PlayUISound(eUISound.UISOUND_CLICK1, false);
		if(GlobalVersionDefine.g_bIsNetwork)
		{
			if(isCreateMode)
			{
				GlobalData globalData = null;
				
				// Creation costs gold for the second and third character. With no characters,
				// globalData stays null and creation proceeds for free.
				if(RecvGlobalValue.g_iRecvCharCount == 1)
				{
					GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Second_CreateClass_Gold, out globalData);				
				}
				else if(RecvGlobalValue.g_iRecvCharCount == 2)
				{
					GameFramework.Instance._GlobalTable.GetData(GlobalContentsDefine.GLOBAL_Third_CreateClass_Gold, out globalData);
				}
				
				if(globalData != null)
				{
					// Shows the required and current gold. Literal "\n" sequences become newlines,
					// then any remaining backslashes are removed.
					if(RecvGlobalValue.g_kRecvUserData.iGold < (int)globalData.Value)
					{
						string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MESSAGE19);
						string temp = string.Format(strMessage, globalData.Value.ToString(), RecvGlobalValue.g_kRecvUserData.iGold.ToString());
                        temp = temp.ToString().Replace("\\n", "\n");
                        temp = temp.ToString().Replace("\\", string.Empty);
                        DynamicUIManager.ShowMessageBox(temp.ToString(), eMessageBox.MSG_TYPE_OK);
						return;
					}
				}
				else
				{
					// With characters present but no cost entry found, for example three or more
					// characters, nothing happens.
					if(RecvGlobalValue.g_iRecvCharCount > 0)
						return;
				}
			}
			
			RecvGlobalValue.g_iSelectClass = selectedCharIndex + 1;
			// m_bSendPacket blocks another create request until the response to this one arrives.
			if(m_bSendPacket == false && isCreateMode)
			{
				DataLoadingIcon.ShowLoadingIcon(true, -100);
				m_bSendPacket = true;
				
				string kPacketName = "Packet_CharCreate";
				JSONObject json = new JSONObject();
				json.Add("USERKEY", RecvGlobalValue.g_iUserID);
				json.Add("USERDB", RecvGlobalValue.g_iUserDBID);
				json.Add("SESSION", RecvGlobalValue.g_iSessionID);
				json.Add("CHOISE", selectedCharIndex+1);
				string kParamString = json.ToString();
				
				WebPacketModule.kInst.SendPacket(kPacketName, kParamString, Recv_Packet_CharCreate);
			}
			
			// Runs in create mode as well, before the server has answered.
			ActionManager.kInst.Play(eGameEventAction.Action_CharSelect, selectedCharIndex, 0, 0, 0);
		}
		else
		{
			GameFramework.Instance.SetPlayer(setting.itemKey);
			foreach(ItemKey key in setting.supplyPartyList)
				GameFramework.Instance.AddsupplyCharList(key.TableID);

			foreach(ItemKey key in setting.supplyPartsList)
			{
				ItemKey parts = GameFramework.Instance.AddsupplyPartsList(key.TableID);
				// Parts with a negative id are skipped; equipped ones are stored by their parts
				// type.
				if(parts.genericID < 0)
					continue;
				
				if(key.Equip == true)
				{
					PartsType type = GameFramework.Instance.GetPartsType(parts.TableID);
					
					GameFramework.Instance.EquipParts[(int)type] = parts;
					parts.Equip = true;
				}
			}
		}
		
		// Networked creation waits for Recv_Packet_CharCreate to change the scene; every other
		// path leaves immediately.
		if(!GlobalVersionDefine.g_bIsNetwork || !isCreateMode)
		{
			GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
		}
	}
	
	private void Recv_Packet_CharCreate(string packet)
	{
		// Hides the loading icon and allows another create request whatever the result.
		DataLoadingIcon.ShowLoadingIcon(false, -100);
		m_bSendPacket = false;
		
		Debug.Log(packet);

		// An empty packet or one that fails to parse leaves the screen as it is with no message.
		if(packet.Length > 0)
		{
			JSONObject SJSON = JSONObject.Parse(packet);
			if(SJSON != null)
			{
				int iResult = (int)(SJSON.GetNumber("result"));
				
				// On success, gold is updated, jewels too if sent, and the character list from
				// "selclass" replaces the count before moving to the main scene.
				if(iResult == 1)
				{
					JSONArray kCharArray = SJSON.GetArray("selclass");
					
					int iGold = (int)SJSON.GetNumber("gold");
					RecvGlobalValue.g_kRecvUserData.iGold = iGold;
					
					if(SJSON.ContainsKey("juwel"))
					{
						int iJuwel = (int)SJSON.GetNumber("juwel");
						RecvGlobalValue.g_kRecvUserData.iJuwel = iJuwel;
					}
					
					if(kCharArray != null)
					{
						RecvGlobalValue.g_iRecvCharCount = kCharArray.Length;
						
						if(RecvGlobalValue.g_iRecvCharCount > 0)
							RecvGlobalValue.SetRecvCharData(kCharArray);
					}
						
					GameFramework.Instance.GotoScene(SceneMain.sceneName, false, false);
				}		
				else if(iResult == -1) //예외
				{
					GameFramework.Instance.ExceptionCall();
				}
				else if(iResult == -100) //예외
				{
					GameFramework.Instance.ExceptionCall(eGameMessage.MESSAGE_NEW_CONNECT);
				}					
				else if(iResult == 200)
				{
					string strMessage = StringManager.GetGameMessage(eGameMessage.MESSAGE_MESSAGE18);
                    strMessage = strMessage.ToString().Replace("\\n", "\n");
                    strMessage = strMessage.ToString().Replace("\\", string.Empty);
                    DynamicUIManager.ShowMessageBox(strMessage.ToString(), eMessageBox.MSG_TYPE_OK);
				}
			}
		}
	}
}
