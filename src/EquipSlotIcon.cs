/*
 * On wake, points this slot button's messages at the party status panel's character list object.
 */
using UnityEngine;

public class EquipSlotIcon : MonoBehaviour
{
    public NpcEquipSlot m_eNpcEquipSlot;

    void Awake()
    {
        UIButtonMessage NpcSlot_UIButtonMessage = this.GetComponent<UIButtonMessage>();
        NpcSlot_UIButtonMessage.target = PartyStatusPanel.instance.charList.gameObject;
    }
}
