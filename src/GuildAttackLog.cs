/*
 * Holds a log-row widget and, after SettingValue, its BattleLog component.
 */
using UnityEngine;

public class GuildAttackLog
{
    public GameObject _widget;
    public BattleLog _BattleLog;
    public void SettingValue()
    {
        _BattleLog = _widget.GetComponent<BattleLog>();
    }
}
