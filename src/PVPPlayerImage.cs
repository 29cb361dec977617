/*
 * Renders the local player's hero as a 3D model that feeds a UI sprite. Start first scales the
 * render camera's depth, then builds the model. It looks up hero data from the player key's table
 * ID, loads the prefab from Resources or a bundle and replaces any earlier model under
 * StatusCharacter. It then applies equipment, turns off the gameplay components and plays "win" or
 * "lose". On a victory, Update crossfades back to idle each time a clip ends.
 */
using UnityEngine;

public class PVPPlayerImage : MonoBehaviour {
	scRenderEvent renderTargetSprite;
	Camera renderObjectCamera;
	
	private Animation m_heroAnimation;
	
	void Awake() {
		renderTargetSprite = transform.Find("Sprite_Party").GetComponent<scRenderEvent>();
		renderObjectCamera = transform.Find("Group_3DRender/Camera").GetComponent<Camera>();
	}
	
	void Start() {
		ResetCamera();
		Reset3DRender();
	}
	
	void Update()
	{
		if(m_heroAnimation != null && 
			m_heroAnimation.isPlaying == false && 
			RecvGlobalValue.g_bIsVictory)
		{
			SceneMain.NormalIdleFindAndCrossFade(m_heroAnimation);
		}
	}

	
	void Reset3DRender() {
		ItemKey key = GameFramework.Instance.PlayerKey;
		// A table ID of -1 means no hero is set, so nothing is built.
		if (key.TableID == -1) {
			Debug.LogError("Failed Creating Hero : None Table ID");
			return;
		}
		
		GameDataHero heroData = new GameDataHero();
		if (GameFramework.Instance._HeroTable.GetData((uint)key.TableID, out heroData) == false)
		{
			return;
		}
			
		Entity entity = null;
		if(heroData != null) {
			GameObject targetPrefeb = null;
			
			// Without bundles the prefab loads from a Resources path; with bundles the bundle name
			// is "UNIT_" plus the hero's bundle address.
			if(!GlobalVersionDefine.g_bIsUseBundle)
			{
				string path = "Prefeb/Unit/HERO/" + heroData.Prefabs;
				targetPrefeb = ResourceManager.Load<GameObject>(path, false);
			}
			else
			{
				targetPrefeb = ResourceManager.LoadFromBundle<GameObject>("UNIT_" + heroData.strBundleAddress, heroData.Prefabs);
			}
			
			if(targetPrefeb != null)
			{
				entity = targetPrefeb.GetComponent<Entity>();				
			}
		}
		
		if (entity == null) {
			Debug.LogError("PVPPlayerImage.cs Reset3DRender()  Failed Creating Hero : None Prefeb      strBundleAddress : " + heroData.strBundleAddress + "         PrefabsName : " + heroData.Prefabs);
			return;
		}
		
		// Reset
		Transform renderGroupTrs = transform.Find("Group_3DRender").Find("StatusCharacter");
		// Destroy takes effect at the end of the frame, so stepping through childCount by index
		// still reaches every old child.
		for(int ii=0; ii<renderGroupTrs.childCount; ++ii) {
			Destroy(renderGroupTrs.GetChild(ii).gameObject);
		}
		
		GameObject targetObject = GameObject.Instantiate(entity.gameObject, Vector3.zero, Quaternion.identity) as GameObject;
		targetObject.transform.parent = renderGroupTrs.transform;
		targetObject.transform.localPosition = Vector3.zero;
		targetObject.transform.localRotation = Quaternion.identity;
		
		targetObject.SetActive(true);
		
		Transform temp = targetObject.transform.Find("Point light");
		if(temp != null) {
			temp.gameObject.SetActive(false);
		}
		
		// Equipment is applied to the copy, which must carry a SwitchEquipment component.
		SwitchEquipment se = targetObject.GetComponent<SwitchEquipment>();
		se.ChangeArmor_();
		se.ChangeWeapon_R();
		se.ChangeWeapon_L();
		se.ChangeWing ();
		
		Entity heroEntity = targetObject.GetComponent<Entity>();
		// The Entity and NavMeshAgent are switched off so the model only displays and does not run
		// unit logic.
		heroEntity.enabled = false;
		
		targetObject.GetComponent<NavMeshAgent>().enabled = false;
		
		SceneMain.NormalIdleFindAndCrossFade(targetObject.GetComponentInChildren<Animation>());
		
		renderTargetSprite.Reset();
		
		// The model takes the render group's layer so it matches the layer used under
		// Group_3DRender.
		NGUITools.SetLayer(targetObject, renderGroupTrs.gameObject.layer);
		
        m_heroAnimation = targetObject.GetComponentInChildren<Animation>();
		if(m_heroAnimation != null)
		{
			// The idle crossfade above is replaced by "win" or "lose". After a loss the prop bones
			// are hidden and the pose stays, since Update acts only on a victory.
			if(RecvGlobalValue.g_bIsVictory)
			{
				m_heroAnimation.Stop();
				m_heroAnimation.Play("win");
			}
			else
			{
				Transform prop1 = SwitchEquipment.FindChildByName("Bip01 Prop1", targetObject.transform);
				if(prop1 != null)
				{
					prop1.gameObject.SetActive(false);
				}
				
				Transform prop2 = SwitchEquipment.FindChildByName("Bip01 Prop2", targetObject.transform);
				if(prop2 != null)
				{
					prop2.gameObject.SetActive(false);
				}
				
				m_heroAnimation.Stop();
				m_heroAnimation.Play("lose");
			}
		}
	}
	
	/// <summary>
	/// Multiplies the camera's local z by the UI camera's orthographic size, so -10 at size 1.5
	/// becomes -15. It returns false when no UI camera is found for layer "UI_0", and each call
	/// multiplies again.
	/// </summary>
	bool ResetCamera() {
		UICamera uiCamera = UICamera.FindCameraForLayer(LayerMask.NameToLayer("UI_0"));
		if(uiCamera == null) {
			return false;
		}
		
		Camera tempCamera = renderObjectCamera;
		
		Vector3 pos = tempCamera.transform.localPosition;
		pos.z *= uiCamera.camera.orthographicSize;
		tempCamera.transform.localPosition = pos;
		
		return true;
	}
}
