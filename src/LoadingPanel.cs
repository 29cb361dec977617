/*
 * Shows a full-screen loading overlay that survives scene loads as one static instance. The static
 * Show method creates it from a prefab; Awake registers the instance and fills a randomly chosen
 * layout from the loading display table. ProcessProgress then pauses game time and animates the
 * slider. Callers report progress through the static setters, which return false when no panel
 * exists. When the bar is full, time scale is restored and the panel destroys itself. ResetCamera
 * moves the panel to the layer of the highest-depth camera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingPanel : MonoBehaviour
{
	static private LoadingPanel instance = null;
	/// <summary>
	/// Cleared only by Show; other code reads and writes it through Controlled.
	/// </summary>
	static private bool controlled = false;
	
	static public bool Controlled
	{
		get { return controlled; }
		set { controlled = value; }
	}
	
	static public bool Visible
	{
		get
		{
			return instance != null;
		}
	}
	
	private float preloadProgress = 0.0f;
	/// <summary>
	/// Weight of the preload phase, between 0 and 1; 0 turns off the blend in ProcessProgress.
	/// </summary>
	private float preloadProgressMax = 0.0f;
	private float progress = 0.0f;        
	
	public UITexture	LayoutTexture;
	public UISlider 	loadingProgress;
	public GameObject 	Group_Layout;
	private int m_iMaxLoadImageCount = 3;

	private List<GameObject> m_LayoutList;
	static int iLastImageIndex = 0;
	
	void Awake()
	{
		instance = this;
		
		DontDestroyOnLoad(gameObject);
		
		Resources.UnloadUnusedAssets();
	
		loadingProgress.value = 0f;
		
		preloadProgress = 0.0f;
		preloadProgressMax = 0.0f;
		progress = 0.0f;
		
        FindLayout();
        // The integer Random.Range excludes its upper bound, so the index runs from 1 to the table
        // count; a count of 5 gives 1 to 5.
        SetLoadingData(Random.Range(0, GameFramework.Instance._LoadingDisplayTable.GetMaxCount()) + 1);
	} // End Awake(Monobehavior) ...

    private void FindLayout()
    {
        if(Group_Layout != null)
        {
            m_LayoutList = new List<GameObject>();
            for (int i = 0; i < Group_Layout.transform.childCount; i++)
            {
                Transform layoutTransform = Group_Layout.transform.GetChild(i);
                m_LayoutList.Add(layoutTransform.gameObject);
            }
        }


    } // End FindLayout(MonoBehavior) ...

    private void SetLoadingData(int index)
    {
		LoadingDisplayData tData = new LoadingDisplayData();
		if (GameFramework.Instance._LoadingDisplayTable.GetData(index, out tData))
		{
            GameObject activeLayout = ActiveLayout(tData.LayoutType);
            if(activeLayout != null)
            {
                LabelsSetting(activeLayout.GetComponentsInChildren<UILabel>(true), tData.DescriptionID);
                TextureSetting(tData.ImageName);
            }
		}
    } // End SetLoadingData(MonoBehavior) ...

    /// <summary>
    /// layoutIndex is 1-based: layout 1 turns on the first child. Other children keep the state
    /// they have in the prefab.
    /// </summary>
    private GameObject  ActiveLayout(int layoutIndex)
    {
        if(m_LayoutList != null && m_LayoutList.Count > 0)
        {
            m_LayoutList[layoutIndex - 1].gameObject.SetActive(true);
            return m_LayoutList[layoutIndex - 1].gameObject;
        }
        return null;
    }

	/// <summary>
	/// Labels come in hierarchy order, including inactive ones, and each takes the description ID
	/// at the same position. A description of "0" leaves the label blank. The ID array must be at
	/// least as long as the label list.
	/// </summary>
	private void LabelsSetting(UILabel[] arr_label, int[] arr_descritionIndex)
    {
        for (int cnt = 0; cnt < arr_label.Length; cnt++)
        {
            string description = DescriptionTable.GetDescriptionString( (uint)arr_descritionIndex[cnt] );
            if ( IsUsefulData(description) )
            {
                GameUtil.SetLabelText(arr_label[cnt], description);
            }
            else
            {
                GameUtil.SetLabelText(arr_label[cnt], string.Empty);
            }
        }
    } // End LabelsSetting(MonoBehavior) ...

    private void TextureSetting(string[] arr_TextureName)
    {
        // Only the first image name is used.
        string path = "LocalWidget/LoadingTexture/" + arr_TextureName[0];
        LayoutTexture.mainTexture = UnityEngine.Resources.Load(path) as Texture;
    } // End TextureSetting(MonoBehavior) ...

    private bool IsUsefulData(string data)
    {
        if (!data.Equals("0"))
        {
            return true;
        }
        else
        {
            return false;
        }
    } // End IsUsefulData(MonoBehavior) ...

	void OnLevelWasLoaded(int level)
	{
		ResetCamera();
	} // End OnLevelWasLoaded(MonoBehavior) ...

	void OnEnable()
	{
		ResetCamera();
	} // End OnEnable ...

	void OnDestroy()
	{
		instance = null;
	} // End OnDestroy ...
	
	/// <summary>
	/// Finds the camera with the greatest depth above -1000 and uses the highest set bit of its
	/// culling mask as the layer. For example, mask 32 shifts 5 times, giving layer 5. Masks 0 and
	/// 1, and negative masks, give layer 0. Every anchor then follows that camera.
	/// </summary>
	void ResetCamera()
	{
		Camera highestDepth = null;
		int layerIndex = 0;
		float depth = -1000;
		foreach (Camera camera in Camera.allCameras)
		{
			if (camera.depth > depth)
			{
				highestDepth = camera;
				layerIndex = 0;
				int mask = highestDepth.cullingMask;
				
				while (mask > 1)
				{
					mask >>= 1;
					layerIndex++;
				}
				depth = highestDepth.depth;
			}
		}
		
		gameObject.layer = layerIndex;
		foreach (UIAnchor anchor in GetComponentsInChildren<UIAnchor>())
		{
			anchor.uiCamera = highestDepth;
			anchor.enabled = true;
		}
	} // End ResetCamera ...

	void _Show(float forceDuration)
	{
		preloadProgress = 0.0f;
		preloadProgressMax = 0.0f;
		StartCoroutine(ProcessProgress(forceDuration));
	} // End _Show ...

	void _Hide()
	{
		Destroy(this.gameObject);
		
		// Destroy takes effect later; unused assets are unloaded now.
		Resources.UnloadUnusedAssets();
	} // End _Hide ...

	void _SetPreloadProgress(float progress)
	{
		preloadProgress = progress;
	} // End _SetPreloadProgress ...

	void _SetPreloadProgressMax(float progress)
	{
		preloadProgressMax = progress;
	} // End _SetPreloadProgressMax ...

	void _SetProgress(float progress)
	{
		this.progress = progress;
	} // End _SetProgress ...

	IEnumerator ProcessProgress(float forceDuration)
	{
		float oldTimeScale = Time.timeScale;
		// With time frozen, the loop measures time with realtimeSinceStartup.
		Time.timeScale = 0;
		
		float startTime = Time.realtimeSinceStartup;
		float prevTime = startTime;
		
		while (Mathf.Abs(1 - loadingProgress.value) > 0.01f)
		{
			float currTime = Time.realtimeSinceStartup;
			// The target is capped by elapsed time: with a duration of 2 and 1 s elapsed, the cap
			// is 0.5.
			float calculatorProgress = (float)(currTime - startTime) / forceDuration;
			float realProgress = progress;
			if (preloadProgressMax > 0)
			{
				// Blend example: weight 0.3, preload 1 and progress 0.5 give 0.3 + 0.35 = 0.65.
				realProgress = preloadProgress * preloadProgressMax + progress * (1 - preloadProgressMax);
			}
			
			if (realProgress < calculatorProgress)
			{
				calculatorProgress = realProgress;
			}
			
			// Rising values ease in through Lerp at four times the frame's real delta; falling
			// values snap at once. The loop ends within 0.01 of full.
			if (calculatorProgress > loadingProgress.value)
			{
				loadingProgress.value = Mathf.Lerp(loadingProgress.value, calculatorProgress,(currTime - prevTime) * 4);
			}
			else
			{
				loadingProgress.value = calculatorProgress;
			}
			
			prevTime = currTime;
			yield return null;
		}
		
		loadingProgress.value = 1;
		preloadProgress = 0.0f;
		preloadProgressMax = 0.0f;
		
		Time.timeScale = oldTimeScale;
		
		// Waits one frame so the full bar is drawn before the panel is destroyed.
		yield return null;
		
		_Hide();
	} // End ProcessProgress(IEnumerator) ...

	static public bool Show(float forceDuration = 2.0f)
	{
		// An existing panel is left running; the call does not restart its progress.
		if (instance != null)
			return true;
		
		if (!Create()) return false;

		controlled = false;
		instance._Show(forceDuration);
		
		return true;
	} // End Show ...

	static public bool SetPreloadProgress(float progress)
	{
		if (instance == null)
			return false;
		
		instance._SetPreloadProgress(progress);
		
		return true;
	} // End SetPreloadProgress ...

	static public bool SetPreloadProgressMax(float progress)
	{
		if (instance == null)
			return false;
		
		instance._SetPreloadProgressMax(progress);
		
		return true;
	} // End SetPreloadProgressMax ...

	static public bool SetProgress(float progress)
	{
		if (instance == null)
			return false;
		
		instance._SetProgress(progress);
		return true;
	} // End SetProgress ...

	static private bool Create()
	{
		GameObject prefabPanel = ResourceManager.Load<GameObject>("LocalWidget/LoadingPanel");
		if (prefabPanel == null)
			return false;
		
		Instantiate(prefabPanel);
		
		// Relies on the prefab's Awake setting instance during Instantiate.
		if (instance == null)
			return false;
		
		return true;
	} // End Create ...
} // End Class ...
