/*
 * Inspector data for one monster move, covering damage, accuracy, effects, camera, sound and UI
 * settings. It also holds a runtime cooldown counter with a change callback, and SetEnemy, which
 * records the target and moves the hit particles onto it.
 */
using UnityEngine;

public class MoveInfo : MonoBehaviour
{
    /// <summary>
    /// Pairs an attack effect with a delay; played is hidden from the inspector.
    /// </summary>
    [System.Serializable]
    public class AttackEffectDelay
    {
        public AttackEffectManager.AttackEffects Effect;
        public float delay;
        [HideInInspector] public bool played;
    }

    public string moveName;
    public string moveDesctiption;
    public bool PlaysAnimation;
    public AttackEffectDelay[] AttackEffect;
    public StatusEffectManager.StatusEffects[] MyEffectsToPlay;
    public StatusEffectManager.StatusEffects[] EnemyEffectsToPlay;
    public ParticleSystem EnemyHitParticleSystem;
    public float EnemyHitParticleDelay;
    public float AttackDamage;
    /// <summary>
    /// A fraction from 0 to 1; the Range attribute only limits input in the inspector.
    /// </summary>
    [Range(0, 1)]
    public float DefenceNegation;

    public bool CarryAfterShield;
    public int LeaveAtLeastThisMuchHealth;

    [Header("Status Effects")]
    public StatusEffect[] EffectOnMe;
    public StatusEffect[] EffectOnOpponent;

    [Header("Recoil")]
    [Tooltip("Used for moves with recoil")]
    public float SelfDamage;
    public int HealAmount;
    [Header("Payday value")]
    public int CoinReward;
    /// <summary>
    /// Capped at 0.5 in the inspector.
    /// </summary>
    [Range(0f, 0.5f)]
    public float MultiHitChance;

    [Header("Cooldowns")]
    public int CoolDownDuration;
    /// <summary>
    /// Backing field; write through CoolDownLeft so that the clamp and the callback apply.
    /// </summary>
    int coolDownLeft;
    Monster enemy;

    [Header("UI Info")]
    public Sprite Icon;
    public MoveType MoveTypeForUI;

    public enum MoveType
    {
        BASIC_ATTACK,
        STRONG_ATTACK,
        STAT_CHANGE,
        POISON,
        HEAL ,

    }

    [Header("Camera Info")]
    public GameCameraController.CameraEffect MoveCameraEffect;
    public GameCameraController.CameraPosition MoveCameraPosition1;
    public Vector3 RampageMoveToTarget;
    public float MoveCameraPosition2Time;
    public GameCameraController.CameraPosition MoveCameraPosition2;
    public GameCameraController.RampageBackground CameraRampageBackground;

    [Header("Sound")]
    public bool PlaysSound;
    public float SoundTime;
    public AudioClip[] Sound;
    public bool PlaysMultiSound;
    public AudioClip[] MultiSound;

    public string AnimationName = string.Empty;

    public float MoveDuration = 2;
    /// <summary>
    /// Both probabilities default to 1, as does Accuracy on the next line.
    /// </summary>
    [Range(0, 1)] public float EffectOnMeProbability = 1, EffectOnOpponentProbability = 1;
    [Range(0, 1)] public float Accuracy = 1;
    public bool CanCriticalHit = true;
    public int MultiHitMaxStrikes = 1;

    /// <summary>
    /// Negative values clamp to 0, so setting -3 stores 0. CoolDownChanged fires on every set, even
    /// when the value does not change.
    /// </summary>
    public int CoolDownLeft {
        get {
            return coolDownLeft;
        }
        set
        {
            coolDownLeft = value >= 0 ? value : 0;
            if (CoolDownChanged != null)
                CoolDownChanged();
        }
    }
    public System.Action CoolDownChanged;

    public void SetEnemy(Monster enemy)
    {
        this.enemy = enemy;
        // SetParent with worldPositionStays false keeps the particle system's local offset, so it
        // sits at the same place relative to each new enemy.
        if(EnemyHitParticleSystem != null)
        EnemyHitParticleSystem.transform.SetParent(enemy.transform, false);
    }
}
