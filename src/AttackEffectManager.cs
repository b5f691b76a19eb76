/*
 * Dispatches an effect enum value to its serialized controller and starts that controller's
 * PlayEffect coroutine on this manager. A few effects also play a sound through the AudioManager
 * singleton first. Only FIREWORK, SOUND_WAVES and ELEPHANT_WATER forward the attach point,
 * position and rotation; every other case plays at the controller's current placement.
 */
using UnityEngine;

public class AttackEffectManager : MonoBehaviour
{
    /// <summary>
    /// NONE has no case in PlayAttackEffect, so passing it does nothing. Every other value has its
    /// own case.
    /// </summary>
    public enum AttackEffects {
        NONE,
        RAMPAGE_CHARGE,
        FAST_LINES,
        FIREWORK,
        GROUND_SMASH,
        GROUND_SMASH_DOUBLE,
        PARTICLES,
        PUNCH,
        SLASH,
        SLASH_DOUBLE,
        SLASH_MULTI,
        SOUND_WAVES,
        SPIN,
        TEETH,
        TEETH_MULTI,
        WHIRLWIND,
        THROW_FIRE,
        RAIN_FIRE,
        MUD_BEAM,
        ELEPHANT_WATER,
        RAIN_COINS,
        MUD_SLIDE,
    }
    /// <summary>
    /// There is one controller per effect, and each must be assigned in the inspector. A missing
    /// one throws only when its own case runs.
    /// </summary>
    [SerializeField]
    AttackEffectController RampageCharge;
    [SerializeField]
    AttackEffectController FastLines;
    [SerializeField]
    AttackEffectController FireWork;
    [SerializeField]
    AttackEffectController GroundSmash;
    [SerializeField]
    AttackEffectController GroundSmashDouble;
    [SerializeField]
    AttackEffectController Particles;
    [SerializeField]
    AttackEffectController Punch;
    [SerializeField]
    AttackEffectController Slash;
    [SerializeField]
    AttackEffectController SlashDouble;
    [SerializeField]
    AttackEffectController SlashMulti;
    [SerializeField]
    AttackEffectController SoundWaves;
    [SerializeField]
    AttackEffectController Spin;
    [SerializeField]
    AttackEffectController Teeth;
    [SerializeField]
    AttackEffectController TeethMulti;
    [SerializeField]
    AttackEffectController WhirlWind;
    [SerializeField]
    AttackEffectController ThrowFire;
    [SerializeField]
    AttackEffectController RainFire;
    [SerializeField]
    AttackEffectController MudBeam;
    [SerializeField]
    AttackEffectController ElephantWater;
    [SerializeField]
    AttackEffectController RainCoins;
    [SerializeField]
    AttackEffectController MudSlide;

    /// <summary>
    /// The coroutine runs on this manager, not on the controller, because the controller's object
    /// is inactive after its Awake and Unity cannot start coroutines on inactive objects.
    /// Destroying or disabling this manager stops any effect that is still playing.
    /// </summary>
    public void PlayAttackEffect(AttackEffects effect, Transform attachPoint = null, Vector3 position = new Vector3(), Quaternion rotation = new Quaternion()) {
        switch(effect) {
            // The sound starts in the same frame as the effect, before the coroutine's first step.
            case AttackEffects.RAMPAGE_CHARGE: 
                AudioManager.Instance.PlayChargeRampageSound();
                StartCoroutine(RampageCharge.PlayEffect()); 
                break;
            case AttackEffects.FAST_LINES: 
                StartCoroutine(FastLines.PlayEffect()); 
                break;
            // This is one of the three placed effects: the firework attaches to attachPoint at the
            // given offset and rotation.
            case AttackEffects.FIREWORK:
                AudioManager.Instance.PlayFireworkSound();
                StartCoroutine(FireWork.PlayEffect(attachPoint, position, rotation));
                break;
            case AttackEffects.GROUND_SMASH: 
                StartCoroutine(GroundSmash.PlayEffect()); 
                break;
            case AttackEffects.GROUND_SMASH_DOUBLE: 
                StartCoroutine(GroundSmashDouble.PlayEffect()); 
                break;
            case AttackEffects.PARTICLES: 
                StartCoroutine(Particles.PlayEffect()); 
                break;
            case AttackEffects.PUNCH: 
                StartCoroutine(Punch.PlayEffect()); 
                break;
            case AttackEffects.SLASH: 
                StartCoroutine(Slash.PlayEffect()); 
                break;
            case AttackEffects.SLASH_DOUBLE: 
                StartCoroutine(SlashDouble.PlayEffect()); 
                break;
            case AttackEffects.SLASH_MULTI: 
                StartCoroutine(SlashMulti.PlayEffect()); 
                break;
            // Sound waves take the caller's placement, like the firework, but play no extra sound.
            case AttackEffects.SOUND_WAVES: 
                StartCoroutine(SoundWaves.PlayEffect(attachPoint, position, rotation));
                break;
            case AttackEffects.SPIN: 
                StartCoroutine(Spin.PlayEffect()); 
                break;
            case AttackEffects.TEETH: 
                StartCoroutine(Teeth.PlayEffect()); 
                break;
            case AttackEffects.TEETH_MULTI: 
                StartCoroutine(TeethMulti.PlayEffect()); 
                break;
            // The cases follow a different order from the enum declaration. A switch matches by
            // value, so the order has no effect.
            case AttackEffects.ELEPHANT_WATER:
                StartCoroutine(ElephantWater.PlayEffect(attachPoint, position, rotation));
                break;
            case AttackEffects.THROW_FIRE:
                StartCoroutine(ThrowFire.PlayEffect()); 
                break;
            case AttackEffects.RAIN_FIRE:
                StartCoroutine(RainFire.PlayEffect()); 
                break;
            case AttackEffects.RAIN_COINS:
                StartCoroutine(RainCoins.PlayEffect()); 
                break;
            // The controller runs its beam path only if its animator and particles fields are both
            // unassigned.
            case AttackEffects.MUD_BEAM:
                StartCoroutine(MudBeam.PlayEffect()); 
                break;
            case AttackEffects.MUD_SLIDE:
                StartCoroutine(MudSlide.PlayEffect()); 
                break;
            // WhirlWind is the last handled case. Values with no case fall through silently.
            case AttackEffects.WHIRLWIND:
                StartCoroutine(WhirlWind.PlayEffect()); 
                break;
        }
    }
}
