/*
 * Keeps one persistent loading indicator and shows it while at least one caller has asked for it.
 * ShowLoadingIcon loads the prefab on first use, counts shows and hides, and puts the icon on the
 * highest layer requested. The last hide resets the count and layer and deactivates the object.
 * AnimationNextFunc turns on the particle child and lifts its particles just above the panel's
 * render queue.
 */
using System.Collections;
using UnityEngine;

public class DataLoadingIcon : MonoBehaviour
{
	public int m_iShowCount = 0;

	public static DataLoadingIcon	instance = null;
	
	TweenAlpha tween_alpha = null;
	
	public bool m_bShowIcon = false;

    Transform m_transParticle = null;

    UIPanel m_panel = null;

    ParticleSystem[] m_arrParticleSystem = null;
    int[] m_iParticleDefaultRenderQueue = null;
    public int m_iCurrLayer = -100;
	
	void Awake()
	{
		// A second copy destroys itself, so only the first one stays.
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		instance = this;
		
		tween_alpha = transform.GetComponent<TweenAlpha>();
        m_panel = this.GetComponent<UIPanel>();
		m_transParticle = GameUtil.FindChildRecursiveType<Transform>( this.transform, "FX_ETC_UI_Loading" );
		
        m_arrParticleSystem = transform.GetComponentsInChildren<ParticleSystem>();
        if (m_arrParticleSystem != null)
        {
            // Create Particle Queue Array
            m_iParticleDefaultRenderQueue = new int[m_arrParticleSystem.Length];
            for (int i = 0; i < m_arrParticleSystem.Length; i++)
            {
                m_iParticleDefaultRenderQueue[i] = m_arrParticleSystem[i].renderer.material.renderQueue;
            }
        }

        // The particle child stays off until AnimationNextFunc turns it on.
        m_transParticle.gameObject.SetActive(false);

        // Runs the hide path, which drops the count to 0 and deactivates the new icon until a
        // caller shows it.
        ShowLoadingIcon(false);
	}
	
	void OnEnable()
	{
		UILabel label = GameUtil.FindChildRecursiveType<UILabel>( transform, "Label" );
		
		GameUtil.SetLabelText( label , StringManager.GetLocalString(eLocalString.LOCAL_MESSAGE_DATALOADINGICON));
		tween_alpha.ResetToBeginning();
		tween_alpha.enabled = true;
	}
	public void AnimationNextFunc()
	{
        if (m_transParticle != null)
        {
            m_transParticle.gameObject.SetActive(true);

            if (m_arrParticleSystem != null)
            {
                // Switches the panel to explicit ordering just to read its starting render queue,
                // then back to automatic. The particles are placed one queue above that value.
                m_panel.renderQueue = UIPanel.RenderQueue.Explicit;
                int iBaseRenderQueue = m_panel.startingRenderQueue;
                m_panel.renderQueue = UIPanel.RenderQueue.Automatic;
                Debug.Log(iBaseRenderQueue.ToString());

                for (int i = 0; i < m_arrParticleSystem.Length; i++)
                {
                    m_arrParticleSystem[i].renderer.material.renderQueue = iBaseRenderQueue + 1;
                }
            }
        }
    }

	void OnDestroy()
	{
		instance = null;
	}

	/// <summary>
	/// Show and hide calls pair up. Two shows followed by one hide leave the icon visible, and the
	/// second hide clears it. Extra hides clamp the count at 0.
	/// </summary>
	public static void	ShowLoadingIcon( bool bActive = true, int _iLayer = -100 )
	{
		if( instance == null )
		{			
			GameObject go = Instantiate( ResourceManager.Load<GameObject>( "LocalWidget/DataLoadingIcon", false ) ) as GameObject;			
			if( go != null )			
			{			
				instance = go.GetComponent<DataLoadingIcon>();
			}
		}
		
		if (bActive )
		{
            // The layer only rises while the icon is visible. -100 means no layer was requested,
            // which selects the UI_Tutorial layer.
            if (instance.m_iCurrLayer < _iLayer)
            {
                instance.m_iCurrLayer = _iLayer;
            }
            if (instance.m_iCurrLayer == -100)
            {
                instance.m_iCurrLayer = LayerMask.NameToLayer("UI_Tutorial");
            }
            GlobalUtils.SetLayer(instance.gameObject, instance.m_iCurrLayer);
            instance.m_bShowIcon = true;
		 
			instance.m_iShowCount++;

			instance.gameObject.SetActive(true);
		}
		else
		{
            instance.m_iShowCount--;

            if (instance.m_iShowCount <= 0)
            {
                instance.m_bShowIcon = false;
                instance.m_iShowCount = 0;
                instance.m_iCurrLayer = -100;
                if (instance.m_transParticle != null)
                {
                    instance.m_transParticle.gameObject.SetActive(false);
                }
                instance.gameObject.SetActive(false);
            }
		}
	}
};
