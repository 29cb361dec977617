/*
 * Swaps the equipment visuals on a character model. Awake strips the model's own skinned meshes
 * and everything under the two prop bones. Each public Change method detaches a slot and then
 * attaches it again. Attaching reads the equipment list passed to SetEquipParts, or
 * GameFramework.Instance.EquipParts when none was set, by fixed index: 0 armour, 1 right weapon, 2
 * left weapon, 4 wing. Armour is rebuilt as skinned meshes bound to this model's bones, weapons
 * are instantiated under the prop bones, and wings go through GameUtil.AttachWing. SetEquipParts
 * and SetClassType must be called before a Change method for their values to apply.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwitchEquipment : MonoBehaviour
{
    private GameObject _ObjParts;
    private List<GameObject> _ObjPartsList = new List<GameObject>();
    private GameObject _ObjWeapon_R;
    private GameObject _ObjWeapon_L;
    private GameObject _ObjWing;

    /// <summary>
    /// Null means the global equipment list is used; SetEquipParts stores the caller's list itself,
    /// so later edits to that list show up at the next attach.
    /// </summary>
    List<ItemKey> m_EquipParts;
    /// <summary>
    /// Left at the enum's zero value, the attach methods use RecvGlobalValue.g_iSelectClass
    /// instead.
    /// </summary>
    ClassType m_ClassType;

    #region Unity virturl function
    /// <summary>
    /// DestroyImmediate removes the objects at once rather than at frame end, so the model is bare
    /// before any attach searches its hierarchy.
    /// </summary>
    void Awake()
    {
        SkinnedMeshRenderer[] skinnedRender = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer _renderer in skinnedRender)
        {
            DestroyImmediate(_renderer.gameObject);
        }

        Transform proTrans = SwitchEquipment.FindChildByName("Bip01 Prop1", transform);
        if (proTrans != null)
        {
			foreach (Transform item in proTrans)
			{
				DestroyImmediate(item.gameObject);
			}
		}

        proTrans = SwitchEquipment.FindChildByName("Bip01 Prop2", transform);
        if (proTrans != null)
        {
			foreach (Transform item in proTrans)
			{
				DestroyImmediate(item.gameObject);
			}
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
    #endregion

    #region Public Method
    /// <summary>
    /// Detaching first destroys the old objects; otherwise the attach would overwrite the fields
    /// and leave the old parts in the scene.
    /// </summary>
    public void ChangeArmor_()
    {
        DetachArmor();
        AttachArmor();
    }

    public void ChangeWeapon_R()
    {
        DetachWeapon_R();
        AttachWeapon_R(Vector3.one);
    }

    public void ChangeWeapon_L()
    {
        DetachWeapon_L();
        AttachWeapon_L(Vector3.one);
    }

    /// <summary>
    /// vScale is multiplied component by component with the weapon prefab's own local scale in
    /// AttachWeapon_R.
    /// </summary>
    public void ChangeWeapon_R(Vector3 vScale)
    {
        DetachWeapon_R();
        AttachWeapon_R(vScale);
    }

    public void ChangeWeapon_L(Vector3 vScale)
    {
        DetachWeapon_L();
        AttachWeapon_L(vScale);
    }
    public void ChangeWing()
    {
        DetachWing();
        AttachWing(Vector3.one);
    }

    public void ChangeWing(Vector3 vScale)
    {
        DetachWing();
        AttachWing(vScale);
    }
    #endregion

    #region Private Method
    private void AttachArmor()
    {
        // Returns only when there is neither an override list nor any global parts.
        if (m_EquipParts == null && GameFramework.Instance.EquipParts.Count == 0)
            return;

        ItemKey armor = null;
        if (m_EquipParts == null)
        {
            armor = GameFramework.Instance.EquipParts[0];
        }
        else
        {
            armor = m_EquipParts[0];
        }

        // A class of zero falls back to the globally selected class.
        ClassType currentClass = m_ClassType != 0 ? m_ClassType : (ClassType)RecvGlobalValue.g_iSelectClass;
        int itemId = armor.TableID;
        // An unequipped slot uses the class's default armour, so the body still shows some armour.
        if (armor.Equip == false)
            itemId = GameUtil.GetDefaultItemID(currentClass, PartsType.Armor);

        GameObject prefab = null;
        ArmorData data;
        // With no table row the prefab stays null and, since DetachArmor already ran, the model is
        // left without armour.
        if (GameFramework.Instance._ArmorTable.GetData((uint)itemId, out data))
        {
            if (!GlobalVersionDefine.g_bIsUseBundle)
            {
                string path = "Prefeb/Parts/";

                // The folder comes from the item id's class, not currentClass. Example: a Melee
                // item loads "Prefeb/Parts/Knight/Armor/" plus PrefabsName. Any other class leaves
                // the path without a class folder.
                ClassType classType = GameFramework.GetClassType((uint)itemId);
                switch (classType)
                {
                    case ClassType.Melee:
                        path += "Knight/Armor/" + data.PrefabsName;
                        break;
                    case ClassType.Range:
                        path += "Ranger/Armor/" + data.PrefabsName;
                        break;
                    case ClassType.Magic:
                        path += "Mage/Armor/" + data.PrefabsName;
                        break;
                }

                prefab = ResourceManager.Load<GameObject>(path, false);
            }
            else
                prefab = ResourceManager.LoadFromBundle<GameObject>("Parts", data.PrefabsName, false);
        }

        if (prefab == null)
            return;

        // The prefab is never instantiated; only the meshes and materials of its renderers are
        // reused, and passing true includes renderers on inactive objects.
        SkinnedMeshRenderer[] part2Renders = prefab.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        foreach (SkinnedMeshRenderer render in part2Renders)
        {
            ProcessBonedObject(render);
        }
    }

    private void DetachArmor()
    {
        // Destroy is deferred to the end of the frame, but the list is cleared now, so the next
        // attach starts a fresh list.
        foreach (GameObject part in _ObjPartsList)
            Destroy(part);
        _ObjPartsList.Clear();
        _ObjParts = null;
    }

    /// <summary>
    /// Builds a child object with a new SkinnedMeshRenderer that shares the source mesh and
    /// materials. Its bones are remapped by name onto this model's skeleton, so the part deforms
    /// with this character's animation. A bone name missing here leaves a null entry in the bone
    /// array.
    /// </summary>
    private void ProcessBonedObject(SkinnedMeshRenderer ThisRenderer)
    {
        // _ObjParts keeps only the last renderer built, while _ObjPartsList keeps every one, so
        // DetachArmor removes all skinned meshes of an armour prefab.
        _ObjParts = new GameObject(ThisRenderer.gameObject.name);
        _ObjPartsList.Add(_ObjParts);
        _ObjParts.transform.parent = this.transform;
        _ObjParts.layer = this.gameObject.layer;

        SkinnedMeshRenderer NewRenderer = _ObjParts.AddComponent(typeof(SkinnedMeshRenderer)) as SkinnedMeshRenderer;
        Transform[] ThisTransforms = new Transform[ThisRenderer.bones.Length];

        for (int i = 0; i < ThisRenderer.bones.Length; i++)
        {
            ThisTransforms[i] = FindChildByName(ThisRenderer.bones[i].name, this.transform);
        }
        NewRenderer.bones = ThisTransforms;
        NewRenderer.sharedMesh = ThisRenderer.sharedMesh;
        NewRenderer.sharedMaterials = ThisRenderer.sharedMaterials;
    }

    /// <summary>
    /// Depth-first search that checks the node itself first and returns the first transform whose
    /// name matches, or null when none does.
    /// </summary>
    public static Transform FindChildByName(string ThisName, Transform ThisGObj)
    {
        if (ThisGObj.name == ThisName)
            return ThisGObj.transform;

        foreach (Transform child in ThisGObj)
        {
            Transform go = FindChildByName(ThisName, child);

            if (go != null)
                return go;
        }
        return null;
    }

    private bool AttachWeapon_R(Vector3 vScale)
    {
        if (m_EquipParts == null && GameFramework.Instance.EquipParts.Count == 0)
            return false;

        ItemKey weapon = null;
        if (m_EquipParts == null)
        {
            // Index 1 is the right-hand weapon; the global list is indexed directly without a
            // length check.
            weapon = GameFramework.Instance.EquipParts[1];
        }
        else
        {
            weapon = m_EquipParts[1];
        }

        ClassType currentClass = m_ClassType != 0 ? m_ClassType : (ClassType)RecvGlobalValue.g_iSelectClass;
        int itemId = weapon.TableID;
        if (weapon.Equip == false)
            itemId = GameUtil.GetDefaultItemID(currentClass, PartsType.Weapon_P);

        // Returns false when the model has no Bip01 Prop1 bone, leaving the right hand empty.
        Transform target = FindChildByName("Bip01 Prop1", transform);
        if (target == null)
            return false;

        WeaponData data;
        if (!GameFramework.Instance._WeaponTable.GetData((uint)itemId, out data))
            return false;

        GameObject prefab = null;
        if (!GlobalVersionDefine.g_bIsUseBundle)
        {
            string path = "Prefeb/Parts/";

            ClassType classType = GameFramework.GetClassType((uint)itemId);
            switch (classType)
            {
                case ClassType.Melee:
                    path += "Knight/Weapon_P/" + data.PrefabsName;
                    break;
                case ClassType.Range:
                    path += "Ranger/Weapon_P/" + data.PrefabsName;
                    break;
                case ClassType.Magic:
                    path += "Mage/Weapon_P/" + data.PrefabsName;
                    break;
            }

            prefab = ResourceManager.Load<GameObject>(path, false);
        }
        else
            prefab = ResourceManager.LoadFromBundle<GameObject>("Parts", data.PrefabsName, false);

        if (prefab == null)
            return false;

        // The world position and rotation are copied before parenting, and the parent setter keeps
        // world pose, so the weapon sits exactly at the bone with no local offset.
        _ObjWeapon_R = Instantiate(prefab) as GameObject;
        _ObjWeapon_R.transform.position = target.position;
        _ObjWeapon_R.transform.rotation = target.rotation;
        _ObjWeapon_R.transform.parent = target;
        _ObjWeapon_R.transform.renderer.enabled = true;
        _ObjWeapon_R.layer = this.gameObject.layer;
        // The local scale read here is the one after parenting, which Unity has adjusted to keep
        // world scale. Example: vScale (2,2,2) with local scale (1,1,0.5) gives (2,2,1).
        vScale.Scale(_ObjWeapon_R.transform.localScale);
        _ObjWeapon_R.transform.localScale = vScale;

        return true;
    }

    /// <summary>
    /// The field is cleared immediately, so a following attach can store its new object even though
    /// Destroy only takes effect at frame end.
    /// </summary>
    public void DetachWeapon_R()
    {
        Destroy(_ObjWeapon_R);
        _ObjWeapon_R = null;
    }

    private bool AttachWeapon_L(Vector3 vScale)
    {
        if (m_EquipParts == null && GameFramework.Instance.EquipParts.Count == 0)
            return false;

        ItemKey weapon = null;
        if (m_EquipParts == null)
        {
            weapon = GameFramework.Instance.EquipParts[2];
        }
        else
        {
            weapon = m_EquipParts[2];
        }

        ClassType currentClass = m_ClassType != 0 ? m_ClassType : (ClassType)RecvGlobalValue.g_iSelectClass;
        int itemId = weapon.TableID;
        if (weapon.Equip == false)
            itemId = GameUtil.GetDefaultItemID(currentClass, PartsType.Weapon_S);

        Transform target = FindChildByName("Bip01 Prop2", transform);
        if (target == null)
            return false;

        GameObject prefab = null;
        ClassType classType = GameFramework.GetClassType((uint)itemId);

        // Melee reads the left-hand item from the armour table and only when it is equipped, so an
        // unequipped melee slot stays empty despite the default id computed above. Range uses the
        // weapon table, and every other class attaches nothing.
        if (classType == ClassType.Melee)
        {
            ArmorData data;
            if (weapon.Equip && GameFramework.Instance._ArmorTable.GetData((uint)itemId, out data))
            {
                if (!GlobalVersionDefine.g_bIsUseBundle)
                {
                    string path = "Prefeb/Parts/" + "Knight/Weapon_S/" + data.PrefabsName;
                    prefab = ResourceManager.Load<GameObject>(path, false);
                }
                else
                    prefab = ResourceManager.LoadFromBundle<GameObject>("Parts", data.PrefabsName, false);
            }
        }
        else if (classType == ClassType.Range)
        {
            WeaponData data;
            if (GameFramework.Instance._WeaponTable.GetData((uint)itemId, out data))
            {
                if (!GlobalVersionDefine.g_bIsUseBundle)
                {
                    string path = "Prefeb/Parts/" + "Ranger/Weapon_S/" + data.PrefabsName;
                    prefab = ResourceManager.Load<GameObject>(path, false);
                }
                else
                    prefab = ResourceManager.LoadFromBundle<GameObject>("Parts", data.PrefabsName, false);
            }
        }

        if (prefab == null)
            return false;

        _ObjWeapon_L = Instantiate(prefab) as GameObject;
        _ObjWeapon_L.transform.position = target.position;
        _ObjWeapon_L.transform.rotation = target.rotation;
        _ObjWeapon_L.transform.parent = target;
        _ObjWeapon_L.transform.renderer.enabled = true;
        _ObjWeapon_L.layer = this.gameObject.layer;
        vScale.Scale(_ObjWeapon_L.transform.localScale);
        _ObjWeapon_L.transform.localScale = vScale;

        return true;
    }

    public void DetachWeapon_L()
    {
        Destroy(_ObjWeapon_L);
        _ObjWeapon_L = null;
    }
    private bool AttachWing(Vector3 vScale)
    {
        if (m_EquipParts == null && GameFramework.Instance.EquipParts.Count == 0)
            return false;

        ItemKey wing = null;
        if (m_EquipParts == null)
        {
            wing = GameFramework.Instance.EquipParts[4];
        }
        else
        {
            wing = m_EquipParts[4];
        }

        // An unequipped wing attaches nothing; unlike the other slots, there is no default item.
        if (wing.Equip == false)
            return false;

        // The object GameUtil.AttachWing returns is kept so DetachWing can destroy it.
        _ObjWing = GameUtil.AttachWing(this.transform, wing.TableID);

        return true;
    }

    public void DetachWing()
    {
        Destroy(_ObjWing);
        _ObjWing = null;
    }

    public void SetEquipParts(List<ItemKey> listEquip)
    {
        m_EquipParts = listEquip;
    }

    /// <summary>
    /// Takes effect only on the next attach; zero restores the global class fallback.
    /// </summary>
    public void SetClassType(ClassType classType)
    {
        m_ClassType = classType;
    }
    #endregion

}
