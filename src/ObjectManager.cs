/*
 * Spawns copies of prefab transforms for the scene. For particle effects it also sets their layer
 * and attaches ParticleAutoDestroy so they remove themselves. The static instance looks up the
 * scene's ObjectManager on first use and is cleared in OnDestroy, so the next access searches
 * again.
 */
using UnityEngine;

public class ObjectManager : MonoBehaviour
{
    static ObjectManager kInst = null;

    public static ObjectManager instance
    {
        get
        {
            if(kInst == null)
            {
                kInst = FindObjectOfType(typeof(ObjectManager)) as ObjectManager;
            }
            return kInst;
        }
    }

    void OnDestroy()
    {
        kInst = null;
    }

    public Transform CreateInstance(Transform source, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        // Returns null both for a null source and when the clone is not a Transform. The parent is
        // assigned after spawning, so the world position and rotation given here are kept.
        if(null == source) return null;

        Transform transform = Instantiate(source, position, rotation) as Transform;
        if(null == transform) return null;

        transform.parent = parent;

        return transform;
    }

    public Transform CreateInstance(Transform source)
    {
        return null == source ? null : Instantiate(source) as Transform;
    }

    public Transform CreateParticle(Transform source, Vector3 position, Quaternion rotation, Transform parent = null, bool autoDestroy = true, int layer = 0)
    {
        Transform prefab = CreateInstance(source, position, rotation, parent);

        if (null == prefab) return null;

        // 레이어 세팅.
        if (layer != prefab.gameObject.layer)
        {
            // Passing true includes inactive children, so every descendant gets the layer. The
            // whole step is skipped when the root is already on that layer, even if children
            // differ.
            Transform[] childs = prefab.GetComponentsInChildren<Transform>(true);
            foreach (Transform trans in childs)
            {
                trans.gameObject.layer = layer;
            }
        }

        // An existing ParticleAutoDestroy is reused rather than added a second time.
        if(true == autoDestroy
            && null == prefab.gameObject.GetComponent<ParticleAutoDestroy>())
        {
            prefab.gameObject.AddComponent<ParticleAutoDestroy>();
        }
        
        return prefab;
    }
}
