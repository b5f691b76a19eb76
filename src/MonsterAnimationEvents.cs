/*
 * Forwards animation event calls to Action delegates assigned by other code. PlayMouthAttack
 * reuses BothAttack, and calling a method whose delegate is unassigned throws
 * NullReferenceException.
 */
using UnityEngine;
using System;

public class MonsterAnimationEvents : MonoBehaviour {

    public Action LeftAttack;
    public Action RightAttack;
    public Action BothAttack;
    public Action LeftFootAttack;

    public void PlayLeftAttack()
    {
        LeftAttack();
    }

    public void PlayRightAttack()
    {
        RightAttack();
    }

    public void PlayBothAttack()
    {
        BothAttack();
    }

    public void AttackLeftFoot()
    {
        LeftFootAttack();
    }

    public void PlayMouthAttack()
    {
        BothAttack();
    }
}
