/*
 * Serializable attack settings: id, sequencialAttackID and its cut time, delay, damage-motion skip
 * flag, animation name and push power.
 */
using System;

[Serializable]
public class AttackData
{
    public string id;

    public string sequencialAttackID;

    public float sequencialAttackCutTime;

    public float attackDelay;

    public bool skipDamageMotion;

    public string animationName;

    public float pushPower;
}
