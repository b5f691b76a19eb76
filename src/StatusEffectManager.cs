/*
 * Maps each StatusEffects value to a sound and a StatusEffectController visual, which callers
 * await through PlayStatusEffect. Poison effects also tint the monster's material by running
 * FlashMonster alongside, without waiting for it. The controller coroutines run on this manager,
 * so switching a controller's own object off does not stop them.
 */
using UnityEngine;
using System.Collections;

public class StatusEffectManager : MonoBehaviour
{
    [SerializeField] StatusEffectController heal;
    [SerializeField] StatusEffectController poison;
    [SerializeField] StatusEffectController attackUp;
    [SerializeField] StatusEffectController attackDown;
    [SerializeField] StatusEffectController defenceUp;
    [SerializeField] StatusEffectController defenceDown;
    [SerializeField] StatusEffectController stun;
    [SerializeField] StatusEffectController sleep;
    [SerializeField] StatusEffectController shield;

    public Color PoisonColor;

    public enum StatusEffects { NONE, HEAL, POISON, ATTACK_UP, ATTACK_DOWN, DEFENCE_UP, DEFENCE_DOWN, STUN, SLEEP, SPEED_UP, SPEED_DOWN, HEAL_BLOCK, LEVEL_UP, POISON_DAMAGE, SHIELD }

    public IEnumerator PlayStatusEffect(StatusEffects effect, Material monsterMaterial)
    {
        switch(effect)
        {
            case StatusEffects.HEAL:
                yield return StartCoroutine(heal.PlayEffect());
                break;
            // The flash runs alongside the poison visual; this case finishes when the visual does.
            case StatusEffects.POISON:
                StartCoroutine(FlashMonster(monsterMaterial, PoisonColor));
                yield return StartCoroutine(poison.PlayEffect());
                break;
            // Only the flash starts here; the coroutine returns at once without waiting for it.
            case StatusEffects.POISON_DAMAGE:
                StartCoroutine(FlashMonster(monsterMaterial, PoisonColor));
                break;
            case StatusEffects.ATTACK_UP:
                AudioManager.Instance.PlayBuffUpSound();
                yield return StartCoroutine(attackUp.PlayEffect());
                break;
            case StatusEffects.ATTACK_DOWN:
                AudioManager.Instance.PlayBuffDownSound();
                yield return StartCoroutine(attackDown.PlayEffect());
                break;
            case StatusEffects.DEFENCE_UP:
                AudioManager.Instance.PlayBuffUpSound();
                yield return StartCoroutine(defenceUp.PlayEffect());
                break;
            case StatusEffects.DEFENCE_DOWN:
                AudioManager.Instance.PlayBuffDownSound();
                yield return StartCoroutine(defenceDown.PlayEffect());
                break;
            case StatusEffects.STUN:
                AudioManager.Instance.PlayStunSound();
                yield return StartCoroutine(stun.PlayEffect());
                break;
            case StatusEffects.SLEEP:
                yield return StartCoroutine(sleep.PlayEffect());
                break;
            case StatusEffects.SHIELD:
                yield return StartCoroutine(shield.PlayEffect());
                break;
            // These four values have no controller of their own and reuse the stun visual.
            case StatusEffects.SPEED_UP:
            case StatusEffects.SPEED_DOWN:
            case StatusEffects.HEAL_BLOCK:
            case StatusEffects.LEVEL_UP:
                yield return StartCoroutine(stun.PlayEffect());
                break;
            // Every named value except NONE has a case, so this branch handles NONE and cast
            // values; it only waits one frame.
            default:
                yield return new WaitForEndOfFrame();
                break;
        }
    }

    /// <summary>
    /// Fades the tint from white to the given colour and back again, each half at 3 units per
    /// second, about 0.33 seconds each.
    /// </summary>
    IEnumerator FlashMonster(Material monsterMaterial, Color color)
    {
        
        float time = 0;
        Color start = Color.white;
        while(time < 1)
        {
            time += Time.deltaTime * 3;
            yield return new WaitForEndOfFrame();
            // Color.Lerp clamps time, so any overshoot past 1 or below 0 holds the end colour.
            monsterMaterial.color = Color.Lerp(start, color, time);
        }
        while (time >0)
        {
            time -= Time.deltaTime * 3;
            yield return new WaitForEndOfFrame();
            monsterMaterial.color = Color.Lerp(start, color, time);
        }
        // Always ends on white, whatever colour the material had before.
        monsterMaterial.color = start;
    }
}
