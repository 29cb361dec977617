/*
 * Plays an evolution cutscene for one NPC and its material NPCs. Awake caches the animator, the
 * target slot and the numbered material slots, turns them to face the camera and target, adds an
 * optional background model, and then hides the panel. Show is a coroutine that places the
 * pre-evolution model and one model per material slot, plays a UI sound, and waits until
 * m_bPlayingAnimation is cleared. The methods that take an AnimationEvent are not called here, so
 * they run as the animation's events fire. Between them they swap in the evolved model, queue
 * ceremony clips, spawn particles, play sounds and finally end Show's wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionEventPanel : MonoBehaviour
{
    private static string EVOLUTION_ANIMATION_CLIP_NAME = "UI_NpcEvolution";

    /// <summary>
    /// Optional background prefab that Awake instantiates once under ObjectPosition; null means no
    /// background.
    /// </summary>
    public GameObject m_objBackground3DObject; 

    /// <summary>
    /// Clip the pre-evolution model plays when spawned; SetEvolutionCeremony also compares it
    /// against SceneMain.strIdle to choose the clip queued after the ceremony.
    /// </summary>
    public string m_strTargetAnimationName = "idle";
    public string m_strCeremonyAnimationName = "idle2";
    public string m_strMaterialAnimationName = "idle";

    private Animator animator;

    private Transform targetGroup;
    /// <summary>
    /// Filled by Awake in index order, so slot i receives materialCharkeyList[i] in Show.
    /// </summary>
    private List<Transform> materialGroupList = new List<Transform>();

    /// <summary>
    /// Parent for particles spawned by ShowMaterialEffect; it is emptied on every Show call and on
    /// every material effect event.
    /// </summary>
    private Transform m_transMaterialEffectPos;

    /// <summary>
    /// Evolved character key stored by Show and used later by ShowTargetNextGradeModel.
    /// </summary>
    private CharKey m_kTargetKey;

    private Transform m_transTarget3DObject;

    /// <summary>
    /// Set by Show and cleared only by AnimationEnd; Show's coroutine keeps yielding while it is
    /// true.
    /// </summary>
    private bool m_bPlayingAnimation;
    /// <summary>
    /// Expects AnimationObject to contain Camera, Target and Group_Material children.
    /// </summary>
    private void Awake()
    {
        Transform transAnimationObject = GameUtil.FindChildRecursiveType<Transform>(transform, "AnimationObject");
        Transform transCamera = GameUtil.FindChildRecursiveType<Transform>(transAnimationObject, "Camera");

        animator = transAnimationObject.GetComponent<Animator>();

        AnimationEventReceiver animationEventReceiver = transAnimationObject.GetComponent<AnimationEventReceiver>();
        if (animationEventReceiver != null)
        {
            animationEventReceiver.m_transSendMessageTarget = transform;
        }
        
        targetGroup = transAnimationObject.Find("Target");
        Vector3 targetPosition = targetGroup.position;
        Vector3 cameraPosition = transCamera.position;
        // Uses the camera's x and z with the target's own y, so LookAt only turns the target
        // horizontally toward the camera and never tilts it.
        Vector3 transform2D = new Vector3(cameraPosition.x, targetPosition.y, cameraPosition.z);
        targetGroup.LookAt(transform2D);

        Transform transGroup_Case = transAnimationObject.Find("Group_Material");
        int meterialIndex = 0;
        // Probes Material0, Material1 and so on, stopping at the first missing name; with
        // Material0, Material1 and Material3 present, Material3 is never used. Each slot is also
        // yawed to face the target.
        while(true)
        {
            Transform transIndex = transGroup_Case.Find("Material" + meterialIndex);
            if(transIndex != null)
            {                
                Vector3 transPosition = transIndex.position;
                Vector3 transform2D2 = new Vector3(targetPosition.x, transPosition.y, targetPosition.z);
                transIndex.LookAt(transform2D2);
                materialGroupList.Add(transIndex);

                meterialIndex++;
            }
            else
            {
                break;
            }
        }

        m_transMaterialEffectPos = GameUtil.FindChildRecursiveType<Transform>(transform, "AnimationObject/Group_MaterialEffect");
        Transform transEffect = GameUtil.FindChildRecursiveType<Transform>(transform, "AnimationObject/ObjectPosition");        
        // DestroyImmediate lowers childCount at once; a deferred Destroy would leave the count
        // unchanged and this loop would never end.
        while (transEffect.childCount > 0)
        {
            GameObject.DestroyImmediate(transEffect.GetChild(0).gameObject);
        }

        if( m_objBackground3DObject != null )
        {
            GameObject objBackgroundPrefab = (GameObject)GameObject.Instantiate(m_objBackground3DObject) as GameObject;
            GlobalUtils.SetLayer(objBackgroundPrefab, gameObject.layer);
            objBackgroundPrefab.transform.parent = transEffect;
            objBackgroundPrefab.transform.localScale = Vector3.one;
            objBackgroundPrefab.transform.localPosition = Vector3.zero;
            objBackgroundPrefab.transform.localRotation = Quaternion.identity;
        }

        // The panel stays hidden until Show activates it.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// targetOriginKey is the model shown first and targetKey is the evolved one. A null origin key
    /// or a null material list hides the panel and ends the coroutine straight away; otherwise a
    /// caller yielding on it resumes only after AnimationEnd.
    /// </summary>
    public IEnumerator Show(CharKey targetOriginKey, CharKey targetKey, List<CharKey> materialCharkeyList)
    {
        gameObject.SetActive(true);
        animator.StopPlayback();
        m_kTargetKey = targetKey;

        // 샘플링 이펙트 삭제
        while (m_transMaterialEffectPos.childCount > 0)
        {
            GameObject.DestroyImmediate(m_transMaterialEffectPos.GetChild(0).gameObject);
        }

        if(targetOriginKey != null)
        {
            while (targetGroup.childCount > 0)
            {
                GameObject.DestroyImmediate(targetGroup.GetChild(0).gameObject);
            }

            m_transTarget3DObject = Create3DObject(targetOriginKey, targetGroup, m_strTargetAnimationName);
        }
        else
        {
            ErrorBreakFunc();
            yield break;
        }

        if(materialCharkeyList != null)
        {
            // Iterates over the slots rather than the keys: with 3 slots and 2 keys, Material0 and
            // Material1 get models and Material2 is hidden; keys beyond the slot count are
            // ignored.
            for (int meterialIndex = 0; meterialIndex < materialGroupList.Count; meterialIndex++)
            {
                while (materialGroupList[meterialIndex].childCount > 0)
                {
                    GameObject.DestroyImmediate(materialGroupList[meterialIndex].GetChild(0).gameObject);
                }

                if(meterialIndex < materialCharkeyList.Count )
                {
                    materialGroupList[meterialIndex].gameObject.SetActive(true);
                    Create3DObject(materialCharkeyList[meterialIndex], materialGroupList[meterialIndex], m_strMaterialAnimationName);
                }
                else
                {
                    materialGroupList[meterialIndex].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            ErrorBreakFunc();
            yield break;
        }
        
        SoundManager.kInst.PlayUISound(eUISound.UISOUND_NPC_STRENTHEN_ANI, false);

        m_bPlayingAnimation = true;
        while (m_bPlayingAnimation)
        {
            yield return null;
        }        
    }

    public void HideEventPanel()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns null without creating anything if the key, the table row, the unique data, the
    /// prefab name or the loaded prefab is missing. The prefab comes from a resource path or from
    /// the UNIT_ bundle, depending on the bundle flag.
    /// </summary>
    Transform Create3DObject(CharKey charKey, Transform parent, string defaultAnimation = "idle")
    {
        if (charKey == null)
        {
            return null;
        }

        NPCData npcData;
        if (GameFramework.Instance._NPCTable.GetDataFromTableID(charKey.TableID, out npcData) == false)
        {
            return null;
        }

        NpcUniqueData npcUniqueData = NPCUtil.GetNpcUniqueData(npcData.iUnique);
        if (npcUniqueData == null)
        {
            return null;
        }

        if (npcData.GetPrefabs(0) == null)
        {
            return null;
        }

        GameObject prefabsInstacne = null;
        string prefabName = npcData.GetPrefabs(0);        
        if (GlobalVersionDefine.g_bIsUseBundle == false)
        {
            prefabsInstacne = ResourceManager.Load<GameObject>("Prefeb/Unit/NPC/" + npcUniqueData.strBundleAddress + "/" + prefabName, false);
        }
        else
        {
            prefabsInstacne = ResourceManager.LoadFromBundle<GameObject>("UNIT_" + npcUniqueData.strBundleAddress, prefabName, false);
        }

        if (prefabsInstacne == null)
        {
            return null;
        }

        Entity instanceEntity = null;
        if (prefabsInstacne != null)
        {
            instanceEntity = prefabsInstacne.GetComponent<Entity>();
        }

        if (instanceEntity != null)
        {
            // These flags are set on the loaded prefab itself, so the instance created below
            // starts with Entity and NavMeshAgent disabled.
            instanceEntity.__fbEnable = false;

            instanceEntity.GetComponent<Entity>().enabled = false;
            instanceEntity.GetComponent<UnityEngine.NavMeshAgent>().enabled = false;
        }

        GameObject instanceObject = (GameObject.Instantiate(prefabsInstacne) as GameObject);
        GlobalUtils.SetLayer(instanceObject, parent.gameObject.layer);

        Transform instanceTransform = instanceObject.transform;
        // Reparenting changes localScale to preserve world scale, so the prefab's own scale is
        // restored and then multiplied; for example, 1 × fMainSceneScale 0.8 gives 0.8 relative to
        // the slot.
        Vector3 originScale = instanceTransform.localScale;
        instanceTransform.parent = parent;
        instanceTransform.localScale = originScale;
        instanceTransform.localScale *= npcUniqueData.fMainSceneScale;
        instanceTransform.localPosition = Vector3.zero;
        instanceTransform.localRotation = Quaternion.identity;

        Entity charEntity = instanceObject.GetComponent<Entity>();

        // point light object OFF
        Transform pointLightObject = instanceTransform.Find("Point light");
        if(pointLightObject != null)
        {
            pointLightObject.gameObject.SetActive(false);
        }

        charEntity.Init();

        instanceObject.SetActive(true);

        // This is false when the parent slot is inactive, and no clip is then started. When the
        // default clip is SceneMain.strIdle, SceneMain picks the idle clip instead.
        if (instanceObject.activeInHierarchy)
        {
            if (defaultAnimation == SceneMain.strIdle)
            {
                SceneMain.NormalIdleFindAndPlay(instanceObject.GetComponentInChildren<Animation>());
            }
            else
            {
                instanceObject.GetComponentInChildren<Animation>().Play(defaultAnimation);
            }
            
        }

        // Shader refresh runs only for bundle-loaded models.
        if (GlobalVersionDefine.g_bIsUseBundle)
        {
            GlobalUtils.ShaderRefresh(instanceTransform);
        }

        return instanceTransform;
    }

    void ErrorBreakFunc()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroy is deferred, so the old and new models coexist until the end of the frame. The new
    /// model uses Create3DObject's default "idle" clip and is not stored in m_transTarget3DObject.
    /// </summary>
    void ShowTargetNextGradeModel(AnimationEvent animationEvent)
    {
        GameObject.Destroy(m_transTarget3DObject.gameObject);        
        Create3DObject(m_kTargetKey, targetGroup);
    }

    /// <summary>
    /// PlayNow starts the ceremony at once and the idle clip is queued to follow it. If the target
    /// idle name equals SceneMain.strIdle and the model has a strIdleNormal clip, strIdleNormal is
    /// queued instead.
    /// </summary>
    void SetEvolutionCeremony(AnimationEvent animationEvent)
    {
        if (targetGroup != null )
        {
            Animation charAnimation = targetGroup.GetComponentInChildren<Animation>();
            charAnimation.PlayQueued(m_strCeremonyAnimationName, QueueMode.PlayNow);

            string currGradeDefaultAnimation = SceneMain.strIdle;

            if (m_strTargetAnimationName == currGradeDefaultAnimation && charAnimation.GetClip(SceneMain.strIdleNormal) != null)
            {
                currGradeDefaultAnimation = SceneMain.strIdleNormal;
            }

            charAnimation.PlayQueued(currGradeDefaultAnimation);
        }
    }

    /// <summary>
    /// Spawns the event's prefab at the target model's Hit_Low point and parents it to targetGroup;
    /// nothing happens without a GameObject parameter or a Hit_Low child.
    /// </summary>
    void ShowTargetEffect(AnimationEvent animationEvent)
    {
        GameObject effectPrefab = animationEvent.objectReferenceParameter as GameObject;
        if (effectPrefab != null)
        {
            Transform pointTransform = GameUtil.FindChildRecursive(targetGroup, "Hit_Low");
            if (pointTransform != null)
            {
                ObjectManager.instance.CreateParticle(effectPrefab.transform, pointTransform.position, pointTransform.rotation, targetGroup, true, targetGroup.gameObject.layer);
            }
        }
    }

    /// <summary>
    /// Clears earlier effects first so repeated events do not stack. It then spawns one particle
    /// per slot that has a Hit_Low child, and slots emptied by Show have none.
    /// </summary>
    void ShowMaterialEffect(AnimationEvent animationEvent)
    {
        // 샘플링 이펙트 삭제
        while (m_transMaterialEffectPos.childCount > 0)
        {
            GameObject.DestroyImmediate(m_transMaterialEffectPos.GetChild(0).gameObject);
        }

        GameObject effectPrefab = animationEvent.objectReferenceParameter as GameObject;
        if (effectPrefab != null)
        {
            for (int i = 0; i < materialGroupList.Count; i++)
            {
                if (materialGroupList != null)
                {
                    Transform pointTransform = GameUtil.FindChildRecursive(materialGroupList[i], "Hit_Low");
                    if (pointTransform != null)
                    {
                        ObjectManager.instance.CreateParticle(effectPrefab.transform, pointTransform.position, pointTransform.rotation, m_transMaterialEffectPos, true, m_transMaterialEffectPos.gameObject.layer);
                    }
                }
            }
        }
    }

    void PlaySound(AnimationEvent animationEvent)
    {
        AudioClip audioClip = animationEvent.objectReferenceParameter as AudioClip;
        if (audioClip == null)
        {
            return;
        }

        // A positive float parameter sets the base volume, otherwise 1 is used, and the result is
        // scaled by the UI volume; 0.5 with UI volume 0.8 gives 0.4, and 0 with 0.8 gives 0.8.
        float originVolume = animationEvent.floatParameter > 0.0f ? animationEvent.floatParameter : 1.0f;
        if (SoundManager.kInst != null)
        {
            originVolume *= SoundManager.kInst.GetUIVolume();
        }

        AudioSource.PlayClipAtPoint(audioClip, transform.position, originVolume);
    }

    /// <summary>
    /// Lets Show's waiting loop finish.
    /// </summary>
    void AnimationEnd(AnimationEvent animationEvent)
    {
        m_bPlayingAnimation = false;
    }
}
