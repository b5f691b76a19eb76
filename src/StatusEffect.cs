/*
 * Data component for one status: health change, multiplicative stat modifiers, damage block,
 * duration, flags, visuals to play and an opposing effect.
 */
using UnityEngine;

public class StatusEffect : MonoBehaviour
{
    public string Name;
    public Sprite Icon;

    public float HealthChange;
    /// <summary>
    /// The multipliers default to 1, the neutral value.
    /// </summary>
    public float AttackModifier = 1;
    public float DefenceModifier = 1;
    public float SpeedMultiplyer = 1;
    public float CriticalHitModifier = 1;
    public int DamageBlock;
    public int Duration = -1;
    public bool Stun;
    public bool Sleep;
    public bool HealBlock;
    public bool Stackable;

    public StatusEffectManager.StatusEffects[] EffectsToPlay;

    public StatusEffect OpposingEffect;

    public bool IsNegative;
}
