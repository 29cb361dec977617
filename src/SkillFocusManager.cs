/*
 * Drives the skill cut-in. OnFocus tweens the game speed down and freezes every other entity,
 * bullet and effect. It also fades in a dimming overlay in front of this camera and pushes the
 * target onto a stack of SkillFocusEntityInfo records. OnDefocus pops one record and points the
 * follow camera at the newest remaining owner; once the stack is empty or no target is given, it
 * fades the overlay out, restores the saved speed and resumes everything. The static helpers reach
 * the single live component through instance for coroutines and the registered effect list, and
 * they also set layers, tint skinned materials, and pause, resize, recolor or loop particle
 * systems under a transform.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SkillFocusManager : MonoBehaviour
{
	/// <summary>
	/// Overlay whose direct children hold the Transparent/Diffuse materials collected in Start;
	/// Update keeps it facing the camera and ToAlphaSetting shows or hides it.
	/// </summary>
	public GameObject dimmedObj;
	public Vector3 dimmedObjLocalPos = Vector3.zero;
	/// <summary>
	/// Layer name handed to each SkillFocusEntityInfo when a focus target or extra focus object is
	/// added.
	/// </summary>
	public string focusLayer = "UI_3dObject";
	
	[HideInInspector]
	public static SkillFocusManager instance = null;
	
	/// <summary>
	/// True from the first OnFocus until a full reset in OnDefocus; IsFocusing and IsFocusObject
	/// read it.
	/// </summary>
	private bool isFocusing = false;
	/// <summary>
	/// Game speed saved before the first focus of a session and restored by the full defocus tween.
	/// </summary>
	private float prevTimeScale = 0;
	private Camera thisCamera = null;
	
	/// <summary>
	/// Stack of focus records: OnFocus appends, and after a partial defocus the last entry is the
	/// one the follow camera tracks.
	/// </summary>
	private List<SkillFocusEntityInfo> pushFocusObjs = new List<SkillFocusEntityInfo>();
	private List<Material> dimmedObjMats = new List<Material>();
	
	/// <summary>
	/// Durations in seconds of the fade-in and slow-down on focus, and of the fade-out and speed
	/// restore on defocus.
	/// </summary>
	private float focusTime = 0.3f;
	private float defocusTime = 0.9f;
	
	/// <summary>
	/// Alpha on a 0..255 scale that the overlay fades in to on focus.
	/// </summary>
	private static int dimmedAlpha = 128;
	/// <summary>
	/// Current overlay alpha on a 0..255 scale; the defocus fade starts from whatever value it
	/// holds at that moment.
	/// </summary>
	private static int toAlphaSetting = 220;
	public static int ToAlphaSetting {
		get {
			return toAlphaSetting;
		}
		// Writes the alpha to every collected overlay material, for example 128 becomes 128/255,
		// about 0.5. At 0 or below the overlay is deactivated, so a fully faded overlay is not
		// drawn.
		set {
			toAlphaSetting = value;
			if(instance != null)
			{
				if(toAlphaSetting <= 0 && instance.dimmedObj.activeSelf)
				{
					instance.dimmedObj.SetActive(false);
				}
				else if(toAlphaSetting > 0 && !instance.dimmedObj.activeSelf)
				{
					instance.dimmedObj.SetActive(true);
				}
				
				foreach(Material mat in instance.dimmedObjMats)
				{
					Color matColor = mat.color;
					matColor.a = toAlphaSetting / 255.0f;
					mat.color = matColor;
				}
			}
		}
	}

	/// <summary>
	/// Effect objects registered through AddEffect; their particle systems are frozen and resumed
	/// together with the focus.
	/// </summary>
	private List<GameObject> hasEffectList = new List<GameObject>();

	public static float toColorRatio = 0.45f;

	public static float effectSpeed = 0.8f;	// 게임 속도 비율 (0~1)

	
	void Awake () {
		// The static helpers and other scripts reach this component through instance; OnDestroy
		// clears it again.
		instance = this;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Puts this transform at its parent's origin so the overlay offset below is relative to
		// the parent.
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		
		dimmedObj.SetActive(false);
		dimmedObj.transform.localPosition = dimmedObjLocalPos;
		dimmedObj.transform.localRotation = Quaternion.identity;
		
		// 비활성화되고 있는 오브젝트에 대한 materials 잡기
		for(int i = 0; i < instance.dimmedObj.transform.childCount; ++i)
		{
			Transform child = instance.dimmedObj.transform.GetChild(i);
			if(child != null && child.gameObject.renderer != null)
			{
				for(int j = 0; j < child.gameObject.renderer.materials.Length; ++j)
				{
					Material mat = child.gameObject.renderer.materials[j];
					// Only direct children are scanned, and only Transparent/Diffuse materials are
					// kept, without duplicates; these are the materials ToAlphaSetting recolors.
					if(mat.shader.name == "Transparent/Diffuse" && !dimmedObjMats.Contains(mat))
					{
						dimmedObjMats.Add(mat);
					}
				}
			}
		}
		
		if(GameManager.instance)
		{
			// While a focus is active, entities spawned later are frozen too, through AddEntity.
			GameManager.instance.AddEntityAddCallback(AddEntity);
		}
	
		thisCamera = GetComponent<Camera>();
		if(thisCamera)
		{
			// The camera is drawn only during a focus: OnFocus and ResumeFocus enable it, and a
			// full OnDefocus or PauseFocus turns it off.
			thisCamera.enabled = false;
		}
	}
	
	void OnDestroy ()
	{
		// Disabling first makes OnDefocus skip its fade and speed tweens. Emptying the stack sends
		// an active focus down the full reset path, which still re-enables bullets and effects.
		enabled = false;
		pushFocusObjs.Clear();
		OnDefocus(null);
		
		instance = null;
		
		if(GameManager.instance)
		{
			GameManager.instance.RemoveEntityAddCallback(AddEntity);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Billboards the overlay: its forward axis is turned toward the camera, then the overlay
		// is spun half a turn about that axis.
		Quaternion inverseToCam = Quaternion.AngleAxis(180, Vector3.forward);
		dimmedObj.transform.rotation = Quaternion.LookRotation(-Camera.main.transform.forward) * inverseToCam;
	}
	
	public void OnFocus(GameObject target)
	{
		// When the cut-in option is zero or less, no focus happens at all.
		if(RecvGlobalValue.g_iOptionSkillCutIn <= 0)
		{
			return;
		}
		
		if(target == null)
		{
			return;
		}
		
		isFocusing = true;
		
		if(thisCamera && !thisCamera.enabled)
		{
			thisCamera.enabled = true;
		}
		
		if(GameManager.instance)
		{
			// Saves the speed only on the first focus of a session, so nested focus does not
			// record an already-slowed speed.
			if(pushFocusObjs.Count <= 0)
			{
				prevTimeScale = GameManager.instance.GameTimeSpeed;
			}
			
			// Slows down from the current speed rather than the saved one, so nested focuses
			// compound. At speed 1 with effectSpeed 0.8, the first focus tweens to 0.8 and a
			// second one to 0.64.
			StartCoroutine(TweenGameSpeed(focusTime, GameManager.instance.GameTimeSpeed, GameManager.instance.GameTimeSpeed * effectSpeed));
			
			List<Entity> entities = GameManager.instance.FindEntities();
			foreach(Entity entity in entities)
			{
				// The new target and the owners of earlier focuses keep moving; every other entity
				// is frozen.
				if(entity && entity.gameObject != target && !IsFocusObject(entity.gameObject))
				{
					entity.AnimationPause();
					entity.MovePause();
					entity.EffectPause();
				}
			}
		}

		SkillFocusEntityInfo sendInfo = new SkillFocusEntityInfo();
		sendInfo.OnFocus(target, focusLayer);
		// Pushed before the bullet pass below, so IsFocusObject already counts the new target and
		// its own bullets stay enabled.
		pushFocusObjs.Add(sendInfo);
		
		DestroySender sender = target.GetComponent<DestroySender>();
		if(sender == null)
		{
			sender = target.AddComponent<DestroySender>();
		}

		// Registers RemoveFocus with the target's DestroySender, which is added first if the
		// target has none.
		sender.AddCaller(RemoveFocus);
		
		TargetAttachCamera.kInst.SkillFocusObject = target;
		
		// The fade-in starts only while the overlay is hidden, so a nested focus does not restart
		// it.
		if(!dimmedObj.activeSelf)
		{
			dimmedObj.SetActive(true);
			StartCoroutine(TweenAlpha(focusTime, 0, dimmedAlpha));
		}

		NonTargetingBullet[] nonTargetingBullets = FindObjectsOfType<NonTargetingBullet>();
		foreach(NonTargetingBullet bullet in nonTargetingBullets)
		{	
			// Bullets of non-focused attackers are frozen. Bullets with no attacker, or fired by a
			// focus owner, are re-enabled explicitly, since an earlier focus may have frozen them.
			if(bullet.GetAttacker() != null && !IsFocusObject(bullet.GetAttacker().gameObject))
			{
				bullet.enabled = false;
				bullet.EffectPause();
			}
			else
			{
				bullet.enabled = true;
				bullet.EffectResume();
			}
		}
		
		Bullet[] bullets = FindObjectsOfType<Bullet>();
		foreach(Bullet bullet in bullets)
		{	
			if(bullet.GetAttacker() != null && !IsFocusObject(bullet.GetAttacker().gameObject))
			{
				bullet.enabled = false;
				bullet.EffectPause();
			}
			else
			{
				bullet.enabled = true;
				bullet.EffectResume();
			}
		}
		
		// Soul, transfer-heal and damage-number components are frozen whoever owns them.
		SoulEffect[] souls = FindObjectsOfType<SoulEffect>();
		foreach(SoulEffect soul in souls)
		{	
			soul.enabled = false;
			soul.EffectPause();
		}
		
		TransferHealEffect[] transferHealEffects = FindObjectsOfType<TransferHealEffect>();
		foreach(TransferHealEffect effect in transferHealEffects)
		{	
			effect.enabled = false;
			effect.EffectPause();
		}
		
		scDamageScore[] damageScores = FindObjectsOfType<scDamageScore>();
		foreach(scDamageScore scr in damageScores)
		{	
			scr.enabled = false;
		}


		// Freezes the particle systems of every registered effect object.
		EffectPause();
	}
	
	public void ResumeFocus()
	{
		// Counterpart to PauseFocus: shows the camera again and resumes only the focus owners,
		// leaving every other entity frozen.
		if(thisCamera && !thisCamera.enabled)
		{
			thisCamera.enabled = true;
		}
		
		foreach(SkillFocusEntityInfo info in pushFocusObjs)
		{
			Entity entity = info.focusOwner ? info.focusOwner.GetComponent<Entity>() : null;
			if(entity)
			{
				entity.AnimationResume();
				entity.MoveResume();
				entity.EffectResume();
			}
		}
	}
	
	public void PauseFocus()
	{
		if(thisCamera && thisCamera.enabled)
		{
			thisCamera.enabled = false;
		}
	}
	
	/// <summary>
	/// Matches only stack owners, not extra objects added through AddFocus; returns false whenever
	/// no focus is active or no instance exists.
	/// </summary>
	public static bool IsFocusObject(GameObject target)
	{
		if(IsFocusing() == false)
		{
			return false;
		}
		
		foreach(SkillFocusEntityInfo info in instance.pushFocusObjs)
		{
			if(info.focusOwner == target)
			{
				return true;
			}
		}

		return false;
	}
	
	public static bool IsFocusing()
	{
		if(instance == null)
		{
			return false;
		}

		return instance.isFocusing;
	}
	
	/// <summary>
	/// Callback registered in Start; it freezes a living entity spawned mid-focus so it matches the
	/// rest of the frozen scene.
	/// </summary>
	public void AddEntity(Entity entity)
	{
		if(isFocusing && entity && entity.IsAlive)
		{
			entity.AnimationPause();
			entity.MovePause();
			entity.EffectPause();
		}
	}
	
	/// <summary>
	/// Attaches target, on focusLayer, to every record owned by focus; nothing happens when focus
	/// is not on the stack.
	/// </summary>
	public void AddFocus(GameObject focus, GameObject target)
	{
		if(focus == null || target == null)
		{
			return;
		}
	
		foreach(SkillFocusEntityInfo info in pushFocusObjs)
		{
			if(info.focusOwner == focus)
			{
				info.AddFocus(target, focusLayer);
			}
		}
	}
	
	/// <summary>
	/// Detaches target from every record; OnFocus registers this method with each focus target's
	/// DestroySender.
	/// </summary>
	public void RemoveFocus(GameObject target)
	{
		if(target == null)
		{
			return;
		}

		foreach(SkillFocusEntityInfo info in pushFocusObjs)
		{
			info.RemoveFocus(target);
		}
	}
	
	public void OnDefocus(GameObject target)
	{
		// There is nothing to undo when no focus is active and the stack is empty.
		if(isFocusing == false && pushFocusObjs.Count <= 0)
		{
			return;
		}
		
		// With a target, only its record is popped; a null target goes straight to the full reset.
		if(target != null)
		{
			for(int i = 0; i < pushFocusObjs.Count; ++i)
			{
				if(pushFocusObjs[i].focusOwner == target)
				{
					SkillFocusEntityInfo sendInfo = pushFocusObjs[i];
					pushFocusObjs.RemoveAt(i);
					
					// The flag passed tells the record whether other focuses remain once it has
					// been removed.
					sendInfo.OnDefocus(pushFocusObjs.Count > 0);
					break;
				}
			}
			
			// Partial defocus: the camera follows the most recently pushed owner and the scene
			// stays frozen. This also returns when target was not on the stack but other records
			// are.
			if(pushFocusObjs.Count > 0)
			{
				if(TargetAttachCamera.kInst)
				{
					TargetAttachCamera.kInst.SkillFocusObject = pushFocusObjs[pushFocusObjs.Count - 1].focusOwner;
				}
				return;
			}
		}
		
		// Full reset, reached with a null target or once the last record was popped.
		if(TargetAttachCamera.kInst)
		{
			TargetAttachCamera.kInst.SkillFocusObject = null;
		}
		
		foreach(SkillFocusEntityInfo info in pushFocusObjs)
		{
			info.OnDefocus(false);
		}
		pushFocusObjs.Clear();
		isFocusing = false;
		
		
		// 그려주는 트윈이 최우선, 다른 작업들은 그 다음
		// The fade-out runs on every full reset while enabled.
		if(enabled)
		{
			// Fades from the current alpha to 0 over 0.9 seconds, for example from 128 after a
			// completed fade-in. A still-running fade-in stops by itself because IsFocusing has
			// changed since it started.
			StartCoroutine(TweenAlpha(defocusTime, toAlphaSetting, 0));
		}
		
		if(GameManager.instance && enabled)
		{
			// Restores the speed saved by the first OnFocus; starting this tween also stops any
			// speed tween still running (see TweenGameSpeed).
			StartCoroutine(TweenGameSpeed(defocusTime, GameManager.instance.GameTimeSpeed, prevTimeScale));
			
			List<Entity> entities = GameManager.instance.FindEntities();
			foreach(Entity entity in entities)
			{
				if(entity)
				{
					entity.AnimationResume();
					entity.MoveResume();
					entity.EffectResume();
				}
			}
		}
		
		// Unlike OnFocus, every bullet and effect is re-enabled here without checking its owner.
		NonTargetingBullet[] nonTargetingBullets = FindObjectsOfType<NonTargetingBullet>();
		foreach(NonTargetingBullet bullet in nonTargetingBullets)
		{	
			bullet.enabled = true;
			bullet.EffectResume();
		}
		
		Bullet[] bullets = FindObjectsOfType<Bullet>();
		foreach(Bullet bullet in bullets)
		{	
			bullet.enabled = true;
			bullet.EffectResume();
		}
		
		SoulEffect[] souls = FindObjectsOfType<SoulEffect>();
		foreach(SoulEffect soul in souls)
		{	
			soul.enabled = true;
			soul.EffectResume();
		}
		
		TransferHealEffect[] transferHealEffects = FindObjectsOfType<TransferHealEffect>();
		foreach(TransferHealEffect effect in transferHealEffects)
		{	
			effect.enabled = true;
			effect.EffectResume();
		}
		
		scDamageScore[] damageScores = FindObjectsOfType<scDamageScore>();
		foreach(scDamageScore scr in damageScores)
		{	
			scr.enabled = true;
		}


		EffectResume();
		
		// Hidden again until the next OnFocus or ResumeFocus.
		if(thisCamera)
		{
			thisCamera.enabled = false;
		}
	}
	
	/// <summary>
	/// Registered objects must stay alive or be removed through RemoveEffect, because EffectPause
	/// and EffectResume read each entry's transform.
	/// </summary>
	public static void AddEffect(GameObject effectObj)
	{
		if(instance == null)
		{
			return;
		}
		
		instance.hasEffectList.Add(effectObj);
	}
	
	public static void RemoveEffect(GameObject effectObj)
	{
		if(instance == null)
		{
			return;
		}
		
		instance.hasEffectList.Remove(effectObj);
	}
	
	/// <summary>
	/// Returns the live list rather than a copy, so a caller's changes alter what gets paused;
	/// returns null when no instance exists.
	/// </summary>
	public static List<GameObject> GetEffectList()
	{
		if(instance == null)
		{
			return null;
		}
		
		return instance.hasEffectList;
	}
	
	public static void EffectResume()
	{
		if(instance == null)
		{
			return;
		}
		
		foreach(GameObject effect in instance.hasEffectList)
		{
			ParticleSystemPlayStateRecursively(effect.transform, true);
		}
	}
	
	public static void EffectPause()
	{
		if(instance == null)
		{
			return;
		}

		foreach(GameObject effect in instance.hasEffectList)
		{
			ParticleSystemPlayStateRecursively(effect.transform, false);
		}
	}

	/// <summary>
	/// Sets the layer on obj and on every descendant.
	/// </summary>
	public static void ChangeLayersRecursively(Transform obj, int layer)
	{
		if(obj == null)
		{
			return;
		}
		
		obj.gameObject.layer = layer;
		
		for(int i = 0; i < obj.childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			child.gameObject.layer = layer;
			ChangeLayersRecursively(child, layer);
		}
	}
	
	/// <summary>
	/// Tints only obj's descendants, not obj itself, and passes the same backup dictionary down so
	/// it collects every touched material.
	/// </summary>
	public static void ChangeMainColorRecursively(Transform obj, float ratio, ref Dictionary<Material, Color> backupColor)
	{
		if(obj == null)
		{
			return;
		}
		
		for(int i = 0; i < obj.childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			ChangeMainColor(child.gameObject, ratio, ref backupColor);
			ChangeMainColorRecursively(child, ratio, ref backupColor);
		}
	}
	
	/// <summary>
	/// Brightens each material of a skinned-mesh renderer by ratio per channel, clamped to 0..1,
	/// leaving alpha unchanged. With ratio 0.45, red 0.4 becomes 0.58 and 0.8 becomes 1.0; a
	/// negative ratio darkens.
	/// </summary>
	public static void ChangeMainColor(GameObject obj, float ratio, ref Dictionary<Material, Color> backupColor)
	{
		if(obj.renderer != null)
		{
			Renderer rend = obj.renderer;
			if(rend.GetComponent<SkinnedMeshRenderer>())
			{
				for(int i = 0; i < rend.materials.Length; ++i)
				{
					Material mat = rend.materials[i];
					Color prevColor = mat.color;
					Color toColor = new Color(prevColor.r, prevColor.g, prevColor.b, prevColor.a);
					// Only the first color seen is backed up, so repeated tinting still reverts to
					// the untinted color.
					if(backupColor.ContainsKey(mat) == false)
					{
						backupColor.Add(mat, prevColor);
					}
					
					toColor.r += toColor.r * ratio;
					if(toColor.r > 1.0f)
					{
						toColor.r = 1.0f;
					}
					else if(toColor.r < 0)
					{
						toColor.r = 0;
					}
					
					toColor.g += toColor.g * ratio;
					if(toColor.g > 1.0f)
					{
						toColor.g = 1.0f;
					}
					else if(toColor.g < 0)
					{
						toColor.g = 0;
					}
					
					toColor.b += toColor.b * ratio;
					if(toColor.b > 1.0f)
					{
						toColor.b = 1.0f;
					}
					else if(toColor.b < 0)
					{
						toColor.b = 0;
					}
					
					instance.StartCoroutine(TweenMaterialColor(0.3f, mat, mat.color, toColor));
					rend.materials[i].color = toColor;
				}
			}
		}
	}
	
	/// <summary>
	/// Walks descendants only, mirroring ChangeMainColorRecursively.
	/// </summary>
	public static void RevertMainColorRecursively(Transform obj, Dictionary<Material, Color> revertColor)
	{
		if(obj == null)
		{
			return;
		}
		
		for(int i = 0; i < obj.childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			RevertMainColor(child, revertColor);
			RevertMainColorRecursively(child, revertColor);
		}
	}
	
	/// <summary>
	/// Tweens each backed-up material back to its stored color over 0.3 seconds and drops its
	/// entry; materials with no entry are left alone.
	/// </summary>
	public static void RevertMainColor(Transform obj, Dictionary<Material, Color> revertColor)
	{
		if(obj == null)
		{
			return;
		}
		
		if(obj.renderer == null)
		{
			return;
		}
		
		Renderer rend = obj.renderer;
		if(rend.GetComponent<SkinnedMeshRenderer>())
		{
			for(int i = 0; i < rend.materials.Length; ++i)
			{
				Material mat = rend.materials[i];
				if(revertColor.ContainsKey(mat))
				{
					Color toColor = revertColor[mat];
					instance.StartCoroutine(TweenMaterialColor(0.3f, mat, mat.color, toColor));
					revertColor.Remove(rend.materials[i]);
				}
			}
		}
	}
	
	/// <summary>
	/// Moves ToAlphaSetting linearly from from to to on the 0..255 scale. For example, from 0 to
	/// 128 over 0.3 seconds gives 0 - (0 - 128) * 0.5 = 64 at 0.15 seconds.
	/// </summary>
	private static IEnumerator TweenAlpha(float time, float from, float to)
	{
		// Captured so that the tween abandons itself once focus turns on or off, letting a newer
		// fade take over.
		bool isFocused = IsFocusing();

		float elapsedTime = 0;
		float ratio = from;
		
		while(time > elapsedTime)
		{
		    // No time accumulates while the game is paused; the tween just waits.
		    while(GameManager.isPauseGame)
		    {
		        yield return null;
		    }
		    
			elapsedTime += Time.deltaTime;
			if(elapsedTime > time)
			{
				elapsedTime = time;
			}
			ratio = from - (from - to) * (elapsedTime / time);
			if(ratio > 255.0f)
			{
				ratio = 255.0f;
			}
			else if(ratio < 0)
			{
				ratio = 0;
			}
			
			ToAlphaSetting = (int)ratio;
			
			yield return null;
			
			if(isFocused != IsFocusing())
			{
				yield break;
			}
		}
		
		// Reached only when the loop runs to its end, so the value snaps to the exact target.
		ToAlphaSetting = (int)to;
	}
	
	/// <summary>
	/// Same linear interpolation per color channel; the clamp on elapsedTime makes the last step
	/// land exactly on to.
	/// </summary>
	private static IEnumerator TweenMaterialColor(float time, Material mat, Color from, Color to)
	{
		float elapsedTime = 0;
		Color ratio = from;
		
		while(time > elapsedTime)
		{
		    while(GameManager.isPauseGame)
		    {
		        yield return null;
		    }
		    
			elapsedTime += Time.deltaTime;
			if(elapsedTime > time)
			{
				elapsedTime = time;
			}
			
			ratio = from - (from - to) * (elapsedTime / time);

			mat.color = ratio;
			
			yield return null;
		}
	}

	/// <summary>
	/// Each TweenGameSpeed start toggles this flag; a running tween compares it with the value it
	/// saw when it started.
	/// </summary>
	private static bool flagTweeningGameSpeed = false;
	public static IEnumerator TweenGameSpeed(float time, float from, float to)
	{
		// Each new call flips the flag, so the previous tween stops after its next frame. The
		// first call sees false and sets true; the second sees true and sets false, and the first
		// tween then finds the flag equal to its own false and breaks.
		bool flagOwner = flagTweeningGameSpeed;
		flagTweeningGameSpeed = !flagTweeningGameSpeed;
		
		float elapsedTime = 0;
		while(time > elapsedTime)
		{
		    while(GameManager.isPauseGame)
		    {
		        yield return null;
		    }
		    
			elapsedTime += Time.deltaTime;
			if(elapsedTime > time)
			{
				elapsedTime = time;
			}
			// Writes the interpolated value straight into GameManager's speed every frame.
			GameManager.instance.GameTimeSpeed = from - (from - to) * (elapsedTime / time);
			
			yield return null;
			
			if(flagTweeningGameSpeed == flagOwner)
			{
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Freezes or resumes particle systems by setting playbackSpeed to 0 or 1, so on resume any
	/// other playback speed is replaced with 1.
	/// </summary>
	public static void ParticleSystemPlayStateRecursively(Transform obj, bool isPlay)
	{
		if(obj == null)
		{
			return;
		}
		
		if(obj.particleSystem)
		{
			if(isPlay)
			{
	            obj.particleSystem.playbackSpeed = 1.0f;
	        }
	        else
	        {
	            obj.particleSystem.playbackSpeed = 0.0f;
	        }
		}
		
		for(int i = 0; i < obj.childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			
			if(child.particleSystem)
			{
				if(isPlay)
				{
                    child.particleSystem.playbackSpeed = 1.0f;
                }
                else
                {
                    child.particleSystem.playbackSpeed = 0.0f;
                }
			}
					
			ParticleSystemPlayStateRecursively(child, isPlay);
		}
	}
	
	/// <summary>
	/// Sets only the default clip's AnimationState speed to 1 or 0; other states are untouched, and
	/// nodes without a default clip are skipped.
	/// </summary>
	public static void AnimationPlayStateRecursively(Transform obj, bool isPlay)
	{
		if(obj == null)
		{
			return;
		}
		
		if(obj.animation)
		{
			if(isPlay)
			{
				if(obj.animation.clip != null)
				{
					AnimationState state = obj.animation[obj.animation.clip.name];
					if(state)
					{
						state.speed = 1.0f;
					}
				}
			}
			else
			{
				if(obj.animation.clip != null)
				{
					AnimationState state = obj.animation[obj.animation.clip.name];
					if(state)
					{
						state.speed = 0;
					}
				}
			}
		}
		
		for(int i = 0; i < obj.childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			
			if(child.animation)
			{
				if(isPlay)
				{
					if(child.animation.clip != null)
					{
						AnimationState state = child.animation[child.animation.clip.name];
						if(state)
						{
							state.speed = 1.0f;
						}
					}
				}
				else
				{
					if(child.animation.clip != null)
					{
						AnimationState state = child.animation[child.animation.clip.name];
						if(state)
						{
							state.speed = 0;
						}
					}
				}
			}
					
			AnimationPlayStateRecursively(child, isPlay);
		}
	}
	
	/// <summary>
	/// Multiplies startSize rather than setting it, so each call compounds with the current size.
	/// </summary>
	public static void ParticleSystemSizeRecursively(Transform obj, float size)
	{
		if(obj == null)
		{
			return;
		}
		
		if(obj.particleSystem)
		{
			obj.particleSystem.startSize *= size;
		}
		
		for(int i = 0; i < obj.childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			
			if(child.particleSystem)
			{
				child.particleSystem.startSize *= size;
			}
					
			ParticleSystemSizeRecursively(child, size);
		}
	}
	
	/// <summary>
	/// Replaces the start color's RGB while keeping each particle system's own alpha.
	/// </summary>
	public static void ParticleSystemColorRecursively(Transform obj, Color color)
	{
		if(obj == null)
		{
			return;
		}
		
		if(obj.particleSystem)
		{
	        ParticleSystem curParticle = obj.particleSystem;
	        color.a = curParticle.startColor.a;
	        curParticle.startColor = color;
		}
		
		for(int i = 0; i < obj.childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			
			if(child.particleSystem)
			{
				ParticleSystem curParticle = child.particleSystem;
    			color.a = curParticle.startColor.a;
				curParticle.startColor = color;
			}
					
			ParticleSystemColorRecursively(child, color);
		}
	}
	
	/// <summary>
	/// Sets the loop flag on obj and on every particle system below it.
	/// </summary>
	public static void ParticleSystemLoopRecursively(Transform obj, bool isLoop)
	{
		if(obj == null)
		{
			return;
		}
		
		if(obj.particleSystem)
		{
			ParticleSystem curParticle = obj.particleSystem;
			curParticle.loop = isLoop;
		}
		
		for(int i = 0; i < obj.childCount; ++i)
		{
			Transform child = obj.GetChild(i);
			
			if(child.particleSystem)
			{
				ParticleSystem curParticle = child.particleSystem;
				curParticle.loop = isLoop;
			}
					
			ParticleSystemLoopRecursively(child, isLoop);
		}
	}
}
