/*
 * Models one battling monster: saved progress (level, XP, energy, unlock flag, stored rampage)
 * lives in PlayerPrefs under keys built from CharacterName, while AI-controlled copies keep their
 * level in a field. Stats come from per-stat curves interpolated by level and then multiplied by
 * the active status effects. Before PerformMove runs, a battle controller has to supply the arena,
 * the camera controller, the enemy and both effect managers. PerformMove drives one turn in a
 * fixed order: ability check, rampage spend, cooldowns, camera, hit and effect rolls, timed
 * animation, damage, heal, recoil, status application, then the per-turn status tick. Hurt, Heal
 * and the status list all share the health and rampage state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Awake creates child copies of the five move prefabs. All battle code here works on those copies
/// (Move1 to Move4 and Rampage), so cooldowns and effect flags belong to this monster.
/// </summary>
public class Monster : MonoBehaviour
{
    /// <summary>
    /// Elemental type that GetTypeAdvantage compares between attacker and defender.
    /// </summary>
    public enum MonsterType
    {
        RED = 0,
        BLUE,
        GREEN,
        YELLOW,
        PURPLE
    }

    public enum Rarity
    {
        COMMON = 0,
        UNCOMMON,
        RARE,
        EXOTIC,
        EPIC,
    }

    /// <summary>
    /// Result of GetTypeAdvantage. EvaluateDamage turns Advantage into a 1.15 damage factor,
    /// Disadvantage into 0.85 and Neutral into 1.
    /// </summary>
    public enum TypeAdvantage
    {
        Advantage,
        Neutral,
        Disadvantage
    }

    // Action Events
    public Action CriticalHitLanded;
    /// <summary>
    /// MoveMissed is raised only behind a null check. CriticalHitLanded is invoked directly from
    /// EvaluateDamage, so it needs a subscriber whenever a move can crit.
    /// </summary>
    public Action MoveMissed;
    /// <summary>
    /// Receives the signed change: positive for heals and negative for damage. Hurt, Heal and
    /// PerformMove invoke it without a null check, so a handler must be attached.
    /// </summary>
    public Action<int> HealthChanged;
    public Rarity CharacterRarity;
    public Sprite Portrait;

    // Raised when a monster is unlocked
    public static Action MonsterUnlocked;

    [Header( "Stats" )]
    public MonsterType Type;

    /// <summary>
    /// Prefix of every PlayerPrefs key this class uses (level, unlock, energy, XP, rampage), so two
    /// monsters with the same name share saved progress.
    /// </summary>
    public String CharacterName = "Monster";

    /// <summary>
    /// Level store used instead of PlayerPrefs once isAI is set, so an enemy copy never overwrites
    /// the player's saved level for that name.
    /// </summary>
    private int aIlevel = 1;
    /// <summary>
    /// Damage-charged rampage meter. Awake reloads it from PlayerPrefs, using this serialized value
    /// as the fallback. Hurt, PerformMove and FillRampage write it back whenever they change it.
    /// </summary>
    [SerializeField]
    private int rampageValue = 0;

    // Stats of the monster
    private int health = 100;
    /// <summary>
    /// Each curve holds the level-1 stat in x and the far end of the range in y. ValueForStat
    /// interpolates between them; Attack, Defence and Speed then apply status multipliers.
    /// </summary>
    public Vector2 HealthCurve = new Vector2( 10f, 100f );
    public Vector2 DefenceCurve = new Vector2( 10f, 100f );
    public Vector2 AttackCurve = new Vector2( 10f, 100f );
    public Vector2 SpeedCurve = new Vector2( 10f, 100f );


    [Header( "Attack Values" )]
    [SerializeField]
    public MoveInfo move1Prefab;
    [SerializeField]
    public MoveInfo move2Prefab;
    [SerializeField]
    public MoveInfo move3Prefab;
    [SerializeField]
    public MoveInfo move4Prefab;
    [SerializeField]
    public MoveInfo rampagePrefab;

    /// <summary>
    /// Per-monster copies created in Awake. Cooldowns, attack-effect flags and hit particle systems
    /// are read from these, never from the prefabs.
    /// </summary>
    [HideInInspector]
    public MoveInfo Move1;
    [HideInInspector]
    public MoveInfo Move2;
    [HideInInspector]
    public MoveInfo Move3;
    [HideInInspector]
    public MoveInfo Move4;
    [HideInInspector]
    public MoveInfo Rampage;
    public int RampageLevel = 1;
    /// <summary>
    /// Caps XP-driven levelling and is the divisor in both ValueForStat overloads.
    /// </summary>
    public int MaxLevel = 20;

    [SerializeField]
    [Tooltip( "Percentage of damage from full health needed to fill rampage bar" )]
    private float rampageLimit = 1f;

    /// <summary>
    /// Evolution target. NeedsToEvolve reports true once Level reaches EvolutionLevel while the
    /// target is still locked.
    /// </summary>
    public Monster MonsterToEvolveTo;
    public int EvolutionLevel;
    [Header( "Evolution" )]
    public bool Hatchable = true;

    /// <summary>
    /// Parent transform for the mouth-launched effects in PlayAttackEffects.
    /// </summary>
    public Transform MouthAttachPoint;


    [Header( "Components" )]
    public Animator Animator;

    /// <summary>
    /// Decides where Level is stored, turns off rampage gain in Hurt, and skips the player-only
    /// camera steps in PerformMove. Only SetAIControlled sets it.
    /// </summary>
    private bool isAI = false;
    /// <summary>
    /// Set through SetCameraController. PerformMove's camera steps and the animation-event shake
    /// handlers call it, so it has to be set before either runs.
    /// </summary>
    private GameCameraController gameCameraHolder = null;


    public Material monsterMaterial;

    /// <summary>
    /// Active effects, each an instantiated copy made by AddStatusEffect. Stat multipliers,
    /// shields, sleep and stun are all read from this list.
    /// </summary>
    [SerializeField]
    private List<StatusEffect> statusEffects = new List<StatusEffect>();

    // Flow Control
    [SerializeField]
    private EnemyAI defaultAIControllerPrefab;
    /// <summary>
    /// Created by SetAIControlled. PerformAITurn with a BattleScreen needs it to exist.
    /// </summary>
    private EnemyAI aiController;
    private BattleStage battleStage;

    /// <summary>
    /// Camera focus point. Awake creates one at a fixed local offset if none is assigned, and
    /// enemies' targets are used when the camera moves to the enemy front.
    /// </summary>
    [SerializeField]
    private Transform CameraTarget;

    public Transform PreviewCameraPosition;

    [HideInInspector]
    public bool IsEnemy = false;

    /// <summary>
    /// Both managers are created by SetStatusEffectController and SetAttackEffectController.
    /// PerformMove, AddStatusEffect and PlayAttackEffects assume those calls have already happened.
    /// </summary>
    private StatusEffectManager statusEffectmanager;
    private AttackEffectManager attackEffectmanager;

    /// <summary>
    /// Linear interpolation by the current Level. Example: curve (10, 100), MaxLevel 20, Level 5
    /// gives (5-1)/20 = 0.2, then 10 + 90 * 0.2 = 28. Level 20 gives 0.95, which is 95.5 and
    /// truncates to 95.
    /// </summary>
    private int ValueForStat( Vector2 stat )
    {
        float percentage = ((float)Level - 1f) / (float)MaxLevel;
        return (int)( stat.x + (stat.y - stat.x) * percentage );
    }

    /// <summary>
    /// Same formula for an arbitrary level. GetFormattedStatsChange uses it to compare two levels
    /// without changing Level.
    /// </summary>
    private int ValueForStat( Vector2 stat, int level )
    {
        float percentage = ((float)level - 1f) / (float)MaxLevel;
        return (int)( stat.x + (stat.y - stat.x) * percentage );
    }

    /// <summary>
    /// Only adds while below the cap and clamps the sum. Example: 18 energy plus 5 stores 20. A
    /// monster already at 20 is left unchanged.
    /// </summary>
    internal void AddEnergy( int amount )
    {
        int energy = EnergyRemaining;
        int maxEnergy = MaxEnergy;
        if( energy < maxEnergy )
        {
            energy += amount;
            if( energy > maxEnergy )
            {
                EnergyRemaining = maxEnergy;
            }else
            {
                EnergyRemaining = energy;
            }
        }
    }

    internal void RefillEnergy()
    {
        // The cap is the fixed value from MaxEnergy.
        EnergyRemaining = MaxEnergy;
    }

    // Monster Level
    public int Level
    {
        get
        {
            // AI copies read the field, so SetAIControlled must set isAI before writing Level.
            if( isAI )
            {
                return aIlevel;
            }else
            {
                // A player monster that has never been saved starts at level 5.
                return PlayerPrefs.GetInt( CharacterName + " Level", 5 );
            }
        }
        set
        {
            if( isAI )
            {
                aIlevel = value;
            }else
            {
                PlayerPrefs.SetInt( CharacterName + " Level", value );
            }
        }
    }

    // Is Monster Unlocked
    public bool Unlocked
    {
        get
        {
            // This key has no space before "Unlocked", unlike the other keys.
            return PlayerPrefs.GetInt( CharacterName + "Unlocked", 0 ) == 1;
        }
        set
        {
            PlayerPrefs.SetInt( CharacterName + "Unlocked", value ? 1 : 0 );
            // The static event fires only when the flag is set true, never when it is cleared.
            if( value && MonsterUnlocked != null )
            {
                MonsterUnlocked();
            }
        }
    }


    // Gets Max Health
    public int MaxHealth
    {
        get
        {
            // No status multiplier applies to health, so MaxHealth only changes with Level.
            return ValueForStat( HealthCurve );
        }
    }

    // Gets Health
    public int CurrentHealth
    {
        get
        {
            // health can go below zero in Hurt. Reads clamp it back to 0 and store the clamped
            // value.
            if( health < 0 )
            {
                health = 0;
            }
            return health;
        }
    }

    // Percentage of Health
    public float HealthPerc
    {
        get
        {
            // Fraction of MaxHealth left, using the clamped CurrentHealth, so it never goes below
            // 0.
            return CurrentHealth / (float)MaxHealth;
        }
    }

    // Return the amount of damage block the monster has from status effects
    public int CurrentShield
    {
        get
        {
            int r = 0;
            // Sum of DamageBlock over every active effect. Hurt consumes these blocks in list
            // order before touching health.
            foreach( StatusEffect e in statusEffects )
            {
                r += e.DamageBlock;
            }
            return r;
        }
    }

    // Percentage of shield
    public float ShieldPerc
    {
        get
        {
            float shield = CurrentShield;
            // Shield measured against MaxHealth, not against current health, so large stacked
            // shields can exceed 1.
            return shield / (float)MaxHealth;
        }
    }

    // Get Defence stat
    public int Defence
    {
        get
        {
            // The curve value is multiplied by the product of all effects' DefenceModifier and
            // then truncated. Example: base 40 with two 0.5 modifiers gives 40 * 0.25 = 10.
            float m = GetStatusEffectsDefenceMultiplyer();
            return (int)( ValueForStat( DefenceCurve ) * m );
        }
    }

    // Get Attack Stat
    public int Attack
    {
        get
        {
            float m = GetStatusEffectsAttackMultiplyer();
            return (int)( ValueForStat( AttackCurve ) * m );
        }
    }


    // Get Speed Stat
    public int Speed
    {
        get
        {
            float m = GetStatusEffectsSpeedMultiplyer();
            return (int)( ValueForStat( SpeedCurve ) * m );
        }
    }

    /// <summary>
    /// Forwards the opponent to all five move copies. It relies on Awake having created them.
    /// </summary>
    internal void SetEnemy( Monster enemyMonster )
    {
        Move1.SetEnemy( enemyMonster );
        Move2.SetEnemy( enemyMonster );
        Move3.SetEnemy( enemyMonster );
        Move4.SetEnemy( enemyMonster );
        Rampage.SetEnemy( enemyMonster );
    }

    internal void SetArena( BattleStage stage )
    {
        // MoveHits and the rampage building destruction both read this stage, so it must be set
        // before any move is performed.
        battleStage = stage;
    }

    // Remaining Energy
    public int EnergyRemaining
    {
        get
        {
            // If nothing has been saved, the monster starts with full energy.
            return PlayerPrefs.GetInt( CharacterName + " energyRemaining", MaxEnergy );
        }
        set
        {
            PlayerPrefs.SetInt( CharacterName + " energyRemaining", value );
        }
    }

    // How many fights can it fight overall
    public static int MaxEnergy
    {
        get
        {
            // Fixed cap shared by every monster.
            return 20;
        }
    }

    // How much Xp needed before the next level up
    public int NextLevelXP
    {
        get
        {
            // Indexes the shared XP table by the level being reached. At level 5 it reads entry 6,
            // so the table must reach index MaxLevel.
            return SaveData.Instance.XPPerLevel[Level + 1];
        }
    }

    // Xp amount
    public int XP
    {
        get
        {
            return PlayerPrefs.GetInt( CharacterName + " XP", 0 );
        }
        set
        {
            // Excess XP rolls over through as many level-ups as it covers. Example with entries 6
            // = 100 and 7 = 150, at level 5: setting 260 leaves 160 at level 6, then 10 at level
            // 7, and 10 is stored. A monster already at MaxLevel ignores the set, so its stored XP
            // stays unchanged.
            if( Level < MaxLevel )
            {
                int xp = value;
                while( xp >= NextLevelXP )
                {
                    xp -= NextLevelXP;
                    Level++;

                    // No more XP after level cap
                    if( Level >= MaxLevel )
                    {
                        // Zeroing at the cap ends the loop, as long as the next table entry is
                        // positive, and discards the surplus.
                        xp = 0;
                    }
                }
                PlayerPrefs.SetInt( CharacterName + " XP", xp );
            }
        }
    }

    // Rampage needed amount
    public int RampageLimit
    {
        get
        {
            // One full bar in damage points. With rampageLimit 1 and MaxHealth 95, taking 95
            // damage fills it.
            return (int)( rampageLimit * MaxHealth );
        }
    }

    internal void Revive( float percentHeal )
    {
        // Rounds up. Example: MaxHealth 95 and 0.5 gives ceil(47.5) = 48. Reviving also re-enables
        // the Animator, which a fall-down may have left stopped.
        health = (int)Mathf.Ceil( MaxHealth * percentHeal );
        Animator.enabled = true;
        Animator.Play( "Idle" );
    }

    public int RampageValue
    {
        get
        {
            return rampageValue;
        }
    }

    public float RampagePerc
    {
        get
        {
            // Capped at 1, so a stored double rampage still shows as one full bar.
            return Mathf.Min( (float)RampageValue / (float)RampageLimit, 1f);
        }
    }

    public float PrefabRampagePerc
    {
        get
        {
            // Reads the saved meter instead of the live field. This lets a monster show its bar
            // outside battle, before Awake's copy matters.
            float v = PlayerPrefs.GetInt( CharacterName + " RampageValue", 0 );
            return Mathf.Min( v / RampageLimit, 1f );
        }
    }

    public bool HasDoubleRampage
    {
        get
        {
            // Compares against two whole bars without truncating. FillRampage(2) stores the
            // rounded-up value, so it passes this test.
            return RampageValue >= rampageLimit  * 2 * MaxHealth;
        }
    }

    internal bool NeedsToEvolve()
    {
        // An evolution that is already unlocked never triggers again, and a missing target means
        // no evolution.
        if( MonsterToEvolveTo != null && ! MonsterToEvolveTo.Unlocked )
        {
            return Level >= EvolutionLevel;
        }
        return false;
    }

    internal void UnlockAtLevel( int level )
    {
        // The unlock event fires before the level is written, so handlers that read Level still
        // see the previous value.
        Unlocked = true;
        Level = level;
    }

    // Awake is called when the script instance is loaded
    private void Awake()
    {
        // At Awake time isAI is still false, so this uses the saved player level. SetAIControlled
        // recomputes health after it changes the level.
        health = MaxHealth;

        // Create Move Instances
        Move1 = Instantiate( move1Prefab, transform, false );
        Move2 = Instantiate( move2Prefab, transform, false );
        Move3 = Instantiate( move3Prefab, transform, false );
        Move4 = Instantiate( move4Prefab, transform, false );
        Rampage = Instantiate( rampagePrefab, transform, false );

        // The relay sits on the Animator's object so animation clips can raise its events. All
        // four events lead to camera shakes here.
        MonsterAnimationEvents ae = Animator.gameObject.AddComponent<MonsterAnimationEvents>();
        ae.LeftAttack += LeftAttack;
        ae.RightAttack += RightAttack;
        ae.BothAttack += BothAttack;
        ae.LeftFootAttack += LeftFootAttack;

        // Restores any meter saved by an earlier battle or by FillRampage.
        rampageValue = PlayerPrefs.GetInt( CharacterName + " RampageValue", rampageValue);

        // Since in builds the monster is replicated instead of instantiated, Unity doesn't work out how to access instance materials... no biggy, we just update that here.
        CorrectUVScrollShaders();


        // Create camera target if one hasn't been provided
        if( CameraTarget == null )
        {
            // Fallback focus point slightly above the monster's origin.
            GameObject target = new GameObject();
            target.transform.parent = transform;
            target.transform.localPosition = new Vector3( 0f, 0.26f, 0f );
            CameraTarget = target.transform;
        }

        // Create PreviewCamera Position if not set
        if( PreviewCameraPosition == null )
        {
            // Fallback preview camera pose: behind and to the side, turned 45 degrees about the
            // vertical axis.
            GameObject cam = new GameObject();
            cam.transform.parent = transform;
            cam.transform.localPosition = new Vector3( -4.81f, 0.8f, -4.97f );
            cam.transform.localRotation = Quaternion.Euler( 0f, 45f, 0f );
            PreviewCameraPosition = cam.transform;
        }
    }

    // Monster consumes the energy cost of the selected round
    public void ConsumeEnergy( Tournaments.Tournament tournament, int roundNumber )
    {
        // Looks up the round's cost by index. Energy is not clamped here, so it can go below zero.
        EnergyRemaining -= tournament.Rounds[roundNumber].EnergyCost;
    }

    // Monster consumes amount of energy
    public void ConsumeEnergy( int amount )
    {
        // Also unclamped, so callers check EnergyRemaining first if a negative value matters.
        EnergyRemaining-=amount;
    }

    private void OnDestroy()
    {
        if( ! isAI )
        {
            // Writes the level under the same key the getter reads. AI copies are skipped so they
            // never store their enemy level.
            PlayerPrefs.SetInt( CharacterName + " Level", Level );
        }
    }

    internal void SetCameraController( GameCameraController gameCameraHolder )
    {
        this.gameCameraHolder = gameCameraHolder;
    }

    internal void SetAIControlled( Tournaments.Tournament.Round roundInfo )
    {
        // isAI must be set before Level, otherwise the enemy level would be written to the
        // player's saved key.
        isAI = true;
        Level = roundInfo.EnemyLevel;
        if( roundInfo.EnemyController != null )
        {
            // A round-specific controller takes precedence over the default one. Either way it is
            // parented to this monster.
            aiController = Instantiate( roundInfo.EnemyController, transform);
        }else
        {
            aiController = Instantiate( defaultAIControllerPrefab, transform );
        }

        // Recomputed after the level change, because MaxHealth depends on Level.
        health = MaxHealth;

    }

    internal void SetAIControlled( int level )
    {
        isAI = true;
        Level = level;
        // Same order as the round-based overload, always with the default controller.
        aiController = Instantiate( defaultAIControllerPrefab, transform );
        health = MaxHealth;
    }


    // Calculate the AI move and execute it
    public IEnumerator PerformAITurn( BattleScreen battleScreen, Monster enemy )
    {
        // Hands the whole decision to the controller. The monster must have been made
        // AI-controlled first, or aiController is null.
        yield return StartCoroutine( aiController.CalculateMove( battleScreen, this, enemy ) );
    }

    // Perform the first move on the enemy
    public IEnumerator PerformAITurn( Monster enemy )
    {
        // Always uses the first move, with no controller involved.
        yield return StartCoroutine( PerformMove( enemy, Move1 ) );
    }

    // Performs a rampage move
    public IEnumerator PerformRampage( Monster enemy )
    {
        yield return StartCoroutine( PerformMove( enemy, Rampage ) );
    }

    internal string GetFormattedStats()
    {
        // Shows current stats with status multipliers applied. The pos tags align the numbers into
        // a second column.
        return "<pos=0%>DEFENCE: <pos=65%>" + Defence + Environment.NewLine +
            "<pos=0%>ATTACK: <pos=65%>" + Attack + Environment.NewLine +
            "<pos=0%>SPEED: <pos=65%>" + Speed;
    }
    internal string GetFormattedStatsChange( int fromLevel, int newLevel )
    {
        // Uses the raw curves at both levels, so status effects are left out. Example: AttackCurve
        // (10, 100) from level 5 to 6 gives 28 to 32, which is shown as 32 +4.
        int addedAttack = ValueForStat( AttackCurve, newLevel ) - ValueForStat( AttackCurve, fromLevel );
        int addedDefence = ValueForStat( DefenceCurve, newLevel ) - ValueForStat( DefenceCurve, fromLevel );
        int addedSpeed = ValueForStat( SpeedCurve, newLevel ) - ValueForStat( SpeedCurve, fromLevel );

        return "<pos=0%>DEFENCE: <pos=65%>" + ValueForStat( DefenceCurve, newLevel ) + "<color=#4ce857>+" + addedDefence + Environment.NewLine +
            "<color=#f1eded><pos=0%>ATTACK: <pos=65%>" + ValueForStat( AttackCurve, newLevel ) + "<color=#4ce857>+" + addedAttack + Environment.NewLine +
            "<color=#f1eded><pos=0%>SPEED: <pos=65%>" + ValueForStat( SpeedCurve, newLevel ) + "<color=#4ce857>+" + addedSpeed;
    }
    // Preforms a move on the provided enemy
    public IEnumerator PerformMove( Monster enemy, MoveInfo move )
    {

        // The monster is unable to move
        if( !GetStatusEffectsIsAbleToAttack() )
        {
            // The ability check just above also rolls sleep wake-ups and removes expired effects.
            // This branch only logs the reason, but the status tick at the end still runs, so
            // durations keep counting down on lost turns.
            if( IsStunned() )
            {
                yield return StartCoroutine( statusEffectmanager.PlayStatusEffect( StatusEffectManager.StatusEffects.STUN, monsterMaterial ) );
                BattleLog.Instance.SetNextLine( "<color=#93c1f6>" + CharacterName + "<color=#f1eded> is stunned" ); ;
            }else
            if( IsAsleep() )
            {
                yield return StartCoroutine( statusEffectmanager.PlayStatusEffect( StatusEffectManager.StatusEffects.SLEEP, monsterMaterial ) );
                BattleLog.Instance.SetNextLine( "<color=#93c1f6>" + CharacterName + "<color=#f1eded> is asleep" ); ;
            }
        }else
        {

            // Consume rampage if it is a rampage move
            if( move == Rampage )
            {
                // Spends exactly one bar, rounded up, and saves the rest. With a double rampage
                // stored, one bar remains afterwards.
                rampageValue -= (int)Mathf.Ceil( rampageLimit * MaxHealth );
                if( rampageValue < 0 )
                {
                    rampageValue = 0;
                }
                PlayerPrefs.SetInt( CharacterName + " RampageValue", rampageValue );

                // Destory any buildings near the monster
                battleStage.RampageDestroyBuildings();
            }

            // Show move Message
            if( IsEnemy )
            {
                // Enemy names are tinted red and player names blue. The rest of the line is
                // shared.
                BattleLog.Instance.SetNextLine( "<color=#f75a5a>" + CharacterName + "<color=#f1eded> used <color=#faca09>" + move.moveName );
            }else
            {
                BattleLog.Instance.SetNextLine( "<color=#93c1f6>" + CharacterName + "<color=#f1eded> used <color=#faca09>" + move.moveName );
            }
            

            // Reduce cooldown on all moves
            Move1.CoolDownLeft -= 1;
            Move2.CoolDownLeft -= 1;
            Move3.CoolDownLeft -= 1;
            Move4.CoolDownLeft -= 1;

            // Gain Coins
            SaveData.Money += move.CoinReward;

            // When player has an action to play
            bool playingRampageBackground = false;
            // Set after the tick so the move just used starts at its full cooldown, not one less.
            // Rampage's cooldown is never ticked here. Coins above are granted before the hit
            // roll, so a miss still pays.
            move.CoolDownLeft = move.CoolDownDuration;
            if( ! isAI )
            {

                // Move Camera to focus on their monster if needed
                if( move.MoveCameraPosition1 == GameCameraController.CameraPosition.PLAYER_MONSTER_FRONT )
                {
                    // The player-front shot focuses on this monster's target, timed to end half a
                    // second before the second camera move.
                    yield return StartCoroutine( gameCameraHolder.MoveCameraToPosition( move.MoveCameraPosition1, this, enemy,
                        true, CameraTarget, move.RampageMoveToTarget, move.MoveCameraPosition2Time - 0.5f ) );
                }else
                {
                    yield return StartCoroutine( gameCameraHolder.MoveCameraToPosition( move.MoveCameraPosition1, this, enemy, false ) );
                }

                // Rampage Background Effects
                if( move.CameraRampageBackground != GameCameraController.RampageBackground.NONE )
                {
                    // Remembered so the background effect is ended after the move, even on a miss.
                    playingRampageBackground = true;
                    yield return StartCoroutine( gameCameraHolder.StartRampageEffect( move.CameraRampageBackground, this.Type ) );
                }
            }

            // Determine if move hits
            bool moveHits = MoveHits( enemy, move );

            // Deterime if Effect pass Probability
            bool myEffectHits = false;
            // Effect rolls are independent of the hit roll. A passed roll only applies its status
            // effects later if the move also hits.
            bool enemyEffectHits = false;
            if( move.EffectOnMe != null )
            {
                myEffectHits = UnityEngine.Random.Range( 0f, 1f ) <= move.EffectOnMeProbability;
            }
            if( move.EffectOnOpponent != null )
            {
                enemyEffectHits = UnityEngine.Random.Range( 0f, 1f ) <= move.EffectOnOpponentProbability;
            }


            int damage = 0;
            // Counts strikes. The final strike after the spin loop is always one of them, so a
            // single-hit move ends with 1.
            int hits = 1;
            if( move.PlaysAnimation )
            {
                // Start the animation
                Animator.Play( move.AnimationName );

                // Play Effects
                StartCoroutine( PlayAttackEffects( move ) );

                // Play sound
                if( move.PlaysMultiSound )
                {
                    AudioManager.Instance.PlaySound( move.MultiSound[UnityEngine.Random.Range( 0, move.MultiSound.Length )] );
                }

                // Extra strikes happen only for animated moves that hit. Example with
                // MultiHitMaxStrikes 3: the loop can strike at hits 1 and 2, stops when hits
                // reaches 3, and the final strike makes three in total. It also stops early on a
                // failed chance roll or when the enemy's health reaches zero.
                if( moveHits && move.MultiHitChance > 0f )
                {
                    do
                    {
                        // While multi hit landed, do more damage
                        if( move.AttackDamage != 0f )
                        {
                            int strikeDamage = EvaluateDamage( this, enemy, move, false );
                            damage += strikeDamage;
                            // Each loop strike lands immediately, passing the move's
                            // CarryAfterShield flag.
                            enemy.Hurt( strikeDamage, move.CarryAfterShield );
                        }

                        // Wait for the attack to complete before doing more damage
                        yield return new WaitForSeconds( move.MoveDuration );
                        hits ++;

                        // Play sound
                        if( move.PlaysMultiSound )
                        {
                            AudioManager.Instance.PlaySound( move.MultiSound[UnityEngine.Random.Range( 0, move.MultiSound.Length )] );
                        }

                        // Start the animation
                        Animator.Play( move.AnimationName );

                        // Play Effects
                        StartCoroutine( PlayAttackEffects( move ) );

                    }while( UnityEngine.Random.Range( 0f, 1f ) < move.MultiHitChance && enemy.health > 0 && hits < move.MultiHitMaxStrikes );
                }
            }

            


            // Play what is on me, what effects needed to play after attack finished, plays the last effect playing while performing things
            if( moveHits && myEffectHits )
            {
                // Every effect but the last is awaited in turn. The last one is started without
                // waiting, so it overlaps the rest of the move.
                for( int i = 0; i< move.MyEffectsToPlay.Length; i++ )
                {
                    StatusEffectManager.StatusEffects effect = move.MyEffectsToPlay[i];
                    if( i == move.MyEffectsToPlay.Length - 1 )
                    {
                        StartCoroutine( statusEffectmanager.PlayStatusEffect( effect,monsterMaterial ) );
                    }else
                    {
                        yield return StartCoroutine( statusEffectmanager.PlayStatusEffect( effect, monsterMaterial ) );
                    }
                }
            }


            // Each flag makes its step run once during the timed loop below.
            bool movedTo2 = false;
            bool playedEnemyParticle = false;
            bool playedSound = false;
            // while the move hasn't finished, just spin
            float time = 0f;
            // Time advances by one frame's delta per pass. A pass that yields to a camera move
            // therefore adds only one frame, and the loop takes longer in real time than
            // MoveDuration.
            while( time < move.MoveDuration )
            {
                time += Time.deltaTime;

                // Play Enemy particle effect if it has one
                if( move.EnemyHitParticleSystem != null && time > move.EnemyHitParticleDelay)
                {
                    // Activated on every frame after the delay. The particle object stays active
                    // until the end of PerformMove turns it off.
                    move.EnemyHitParticleSystem.gameObject.SetActive( true );
                }

                if( ! playedSound && move.PlaysSound && time > move.SoundTime )
                {
                    playedSound = true;
                    AudioManager.Instance.PlaySound( move.Sound[UnityEngine.Random.Range(0, move.Sound.Length)] );
                }


                // When apporiate, move camera to and from target as desired
                if( ! movedTo2 && time > move.MoveCameraPosition2Time )
                {
                    // A rampage forces this monster's effect animation and puts the enemy into its
                    // hurt state at the same moment as the second camera move.
                    if( move == Rampage )
                    {
                        // If it is a rampage move

                        // Force the attack effect animation
                        Animator.Play( "Attack Effect" );

                        // Force enemy monster into hurt state
                        enemy.StartRampageHit();
                    }

                    // This step is not limited to the player, so AI monsters also need a camera
                    // controller.
                    if( move.MoveCameraPosition2 == GameCameraController.CameraPosition.ENEMY_MONSTER_FRONT )
                    {
                        yield return StartCoroutine( gameCameraHolder.MoveCameraToPosition( move.MoveCameraPosition2, this, enemy,
                            true, enemy.CameraTarget ) );
                    }else
                    {
                        yield return StartCoroutine( gameCameraHolder.MoveCameraToPosition( move.MoveCameraPosition2, this, enemy, false ) );
                    }
                    movedTo2 = true;
                }

                // Play Enemy particle effect if it has one and the effect playes in the middle of execution
                if( ! playedEnemyParticle && time > move.EnemyHitParticleDelay && enemyEffectHits)
                {
                    // Runs once, gated only on the effect roll and the particle delay, not on
                    // whether the move hit.
                    playedEnemyParticle = true;

                    // Play what is on the enemy, what effects needed to play after attack finished, plays the last effect playing while performing things
                    for( int i = 0; i < move.EnemyEffectsToPlay.Length ; i++ )
                    {
                        StatusEffectManager.StatusEffects effect = move.EnemyEffectsToPlay[i];
                        if( i == move.EnemyEffectsToPlay.Length - 1 )
                        {
                            StartCoroutine( enemy.StatusEffectmanager.PlayStatusEffect( effect, enemy.monsterMaterial ) );
                        }
                        else
                        {
                            yield return StartCoroutine( enemy.StatusEffectmanager.PlayStatusEffect( effect, enemy.monsterMaterial ) );
                        }
                    }
                }

                yield return new WaitForEndOfFrame();
            }

            if( moveHits )
            {
                // If the move did damage, do it here
                if( move.AttackDamage != 0f )
                {
                    // The final strike is rolled after the timed loop. The logged figure is the
                    // total across all strikes of this move.
                    int finalStrikeDamage = EvaluateDamage( this, enemy, move, false );
                    damage += finalStrikeDamage;
                    if( damage > 0 )
                    {
                        BattleLog.Instance.AppendLastLine("<color=#f1eded><color=#f75a5a>" + " (-" + damage.ToString() + ")" );
                    }
                    // Unlike the loop strikes, this call leaves the shield-bypass argument at its
                    // default.
                    enemy.Hurt( finalStrikeDamage );
                }

                // Only multi-strike moves add this line.
                if( hits > 1 )
                {
                    BattleLog.Instance.SetNextLine( "<color=#faca09>" + move.moveName + "<color=#f1eded> hit " + hits + " times" );
                }

                // If the move healed the player, do it here
                if( move.HealAmount != 0 )
                {
                    // The heal comes from EvaluateHeal, and the handler is told before health
                    // changes. Overheal is clamped a few steps later.
                    int healAmount = EvaluateHeal( this, move );
                    HealthChanged( healAmount );
                    health += healAmount;
                    BattleLog.Instance.AppendLastLine("<color=#f1eded><color=#4ce857>" + " (+" + healAmount.ToString() + ")" );
                }

                // Add self damage
                if( move.SelfDamage != 0f )
                {
                    yield return new WaitForSeconds( 0.3f );
                    // Recoil is a fraction of the total damage dealt this move. Example: 40 damage
                    // with SelfDamage 0.25 hurts this monster for 10, and that also charges its
                    // rampage if it is the player.
                    int selfDamage = (int)( damage * move.SelfDamage );
                    Hurt( selfDamage );

                    if( IsEnemy )
                    {
                        BattleLog.Instance.SetNextLine( "<color=#f75a5a>" + CharacterName + "<color=#f1eded> is hurt by recoil <color=#f75a5a>(" + selfDamage + ")" );
                    }
                    else
                    {
                        BattleLog.Instance.SetNextLine( "<color=#93c1f6>" + CharacterName + "<color=#f1eded> is hurt by recoil <color=#f75a5a>(" + selfDamage + ")" );
                    }
                }

                // Clamps after both the heal and the recoil.
                if( health > MaxHealth )
                {
                    health = MaxHealth;
                }

                // If the move was successfully hit, apply any attack effects onto the monsters
                if( myEffectHits )
                {
                    // Each effect is added in list order and its visuals are awaited before the
                    // next.
                    foreach( StatusEffect effect in move.EffectOnMe )
                    {
                        yield return StartCoroutine( AddStatusEffect( effect ) );
                    }
                }
                if( enemyEffectHits )
                {
                    foreach( StatusEffect effect in move.EffectOnOpponent )
                    {
                        yield return StartCoroutine( enemy.AddStatusEffect( effect) );
                    }
                }
            }else
            {
                // The players move missed, Show on the UI for this to happen
                BattleLog.Instance.SetNextLine("<color=#faca09>" + move.moveName + "<color=#f1eded> missed");
                // A miss skips damage, heal, recoil and status application, but the status tick
                // below still runs.
                if( MoveMissed != null)
                {
                    MoveMissed();
                }
            }

            // When player has an action to play
            if( ! isAI )
            {
                // End rampage background effects
                if( playingRampageBackground )
                {
                    // Undoes the background started earlier, before the camera returns.
                    yield return StartCoroutine( gameCameraHolder.EndRampageEffect() );
                }

                // Return camera to the starting position
                yield return StartCoroutine( gameCameraHolder.MoveCameraToPosition( GameCameraController.CameraPosition.STANDARD, this, enemy, true ) );

                // If it is a rampage move, finish the hurt state
                if( move == Rampage )
                {
                    // Ends the enemy's rampage hurt state. This happens only on the player's path.
                    enemy.EndRampageHit();
                }
            }

            // Gives the damage or heal animations room before the per-turn tick applies
            // health-changing effects.
            if( HaveAnyHealthChangeStatusEffects() )
            {
                yield return new WaitForSeconds( 1f );
            }
        }
        // End of move stuff

        // Process status effects on the character
        ProcessStatusEffects();

        // Deactivate enemy hit particles
        if( move.EnemyHitParticleSystem != null )
        {
            // Turns off what the timed loop switched on, on both the blocked and the normal path.
            move.EnemyHitParticleSystem.gameObject.SetActive( false );
        }
    }


    /// <summary>
    /// Fires each of the move's timed attack effects once, then ends after the longest delay has
    /// passed.
    /// </summary>
    IEnumerator PlayAttackEffects( MoveInfo move )
    {
        float duration = 0;
        foreach( MoveInfo.AttackEffectDelay delay in move.AttackEffect )
        {
            // The played flags live on the move copy and persist between uses, so they are cleared
            // and the longest delay is found before timing starts.
            delay.played = false;
            if ( duration < delay.delay )
            {
                duration = delay.delay;
            }
        }

        float time = 0;
        // Each pass checks every effect and fires those whose delay has just passed. An empty list
        // ends after a single frame.
        while( time <= duration )
        {
            time += Time.deltaTime;
            for( int i = 0; i< move.AttackEffect.Length; i ++ )
            {
                if( ! move.AttackEffect[i].played && time > move.AttackEffect[i].delay )
                {
                    move.AttackEffect[i].played = true;

                    // Play Effects from Monster Mouth
                    if( move.AttackEffect[i].Effect == AttackEffectManager.AttackEffects.SOUND_WAVES ||
                        move.AttackEffect[i].Effect == AttackEffectManager.AttackEffects.ELEPHANT_WATER  || 
                        move.AttackEffect[i].Effect == AttackEffectManager.AttackEffects.FIREWORK )
                    {
                        // These three effects are launched from the mouth point with a fixed
                        // upward offset and a 90-degree tilt.
                        AttackEffectmanager.PlayAttackEffect( move.AttackEffect[i].Effect, MouthAttachPoint, new Vector3(0f, 0.8f, 0f), 
                            Quaternion.Euler(90, 0, 0));
                    }else
                    // Play other effects
                    {
                        // All other effects are played with no parent and default placement.
                        AttackEffectmanager.PlayAttackEffect( move.AttackEffect[i].Effect, null, new Vector3(), new Quaternion() );
                    }
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    public void StartRampageHit()
    {
        // Jumps straight into the hit clip. The bool holds the animator in that state until
        // EndRampageHit clears it.
        Animator.Play( "Rampage Hit" );
        Animator.SetBool( "RampageHit", true );
    }

    public void EndRampageHit()
    {
        Animator.SetBool( "RampageHit", false );
    }

    internal void Heal( int healAmount )
    {
        // The handler gets the full requested amount, even when the clamp below cuts the actual
        // gain.
        health += healAmount;
        HealthChanged( healAmount );
        if( health > MaxHealth )
        {
            health = MaxHealth;
        }
    }

    private bool MoveHits( Monster enemy, MoveInfo move )
    {
        // When the stage disables misses, every move hits. An Accuracy of 0 also means a
        // guaranteed hit, not a certain miss.
        if( battleStage.MovesCanMiss )
        {
            if( move.Accuracy == 0)
            {
                return true;
            }else
            {
                return UnityEngine.Random.Range( 0f, 1f ) <= move.Accuracy;
            }
        }else
        {
            return true;
        }
    }

    private float GetCriticalHitChance( Monster attacker, Monster defender )
    {
        // 10% base chance, doubled to 20% only when the attacker is strictly faster. Equal speeds
        // stay at 10%.
        float criticalChance = 0.1f;
        if( attacker.Speed > defender.Speed )
        {
            criticalChance = 0.2f;
        }
        return criticalChance;
    }

    public TypeAdvantage GetTypeAdvantage( Monster enemy )
    {
        // RED beats BLUE, BLUE beats GREEN, GREEN beats YELLOW and YELLOW beats RED, each losing
        // the reverse matchup. PURPLE beats every other type.
        switch( Type )
        {
            case MonsterType.RED:

                switch( enemy.Type )
                {
                    case MonsterType.BLUE:
                        return TypeAdvantage.Advantage;
                    case MonsterType.YELLOW:
                        return TypeAdvantage.Disadvantage;
                    case MonsterType.PURPLE:
                        return TypeAdvantage.Disadvantage;
                }
                // Unlisted pairs, such as RED against GREEN or RED against RED, leave the switch
                // and end up Neutral.
                break;

            case MonsterType.BLUE:
                switch( enemy.Type )
                {
                    case MonsterType.GREEN:
                        return TypeAdvantage.Advantage;
                    case MonsterType.RED:
                        return TypeAdvantage.Disadvantage;
                    case MonsterType.YELLOW:
                        return TypeAdvantage.Neutral;
                    case MonsterType.PURPLE:
                        return TypeAdvantage.Disadvantage;
                }
                break;

            case MonsterType.GREEN:
                switch( enemy.Type )
                {
                    case MonsterType.YELLOW:
                        return TypeAdvantage.Advantage;
                    case MonsterType.BLUE:
                        return TypeAdvantage.Disadvantage;
                    case MonsterType.RED:
                        return TypeAdvantage.Neutral;
                    case MonsterType.PURPLE:
                        return TypeAdvantage.Disadvantage;
                }
                break;

            case MonsterType.YELLOW:
                switch( enemy.Type )
                {
                    case MonsterType.RED:
                        return TypeAdvantage.Advantage;
                    case MonsterType.BLUE:
                        return TypeAdvantage.Neutral;
                    case MonsterType.GREEN:
                        return TypeAdvantage.Disadvantage;
                    case MonsterType.PURPLE:
                        return TypeAdvantage.Disadvantage;
                }
                break;

            case MonsterType.PURPLE:
                // Every other type lists PURPLE as a Disadvantage, so this table is consistent
                // from both sides.
                switch( enemy.Type )
                {
                    case MonsterType.RED:
                        return TypeAdvantage.Advantage;
                    case MonsterType.BLUE:
                        return TypeAdvantage.Advantage;
                    case MonsterType.GREEN:
                        return TypeAdvantage.Advantage;
                    case MonsterType.YELLOW:
                        return TypeAdvantage.Advantage;
                    case MonsterType.PURPLE:
                        return TypeAdvantage.Neutral;
                }
                break;
        }
        // Reached by every pair that no case returned for.
        return TypeAdvantage.Neutral;
    }


    /// <summary>
    /// Damage is (move power + stat difference), scaled by a random 0.85 to 1 roll, a 1.5 crit
    /// factor and the type factor. The result is then held against the move's minimum-health rule
    /// and a floor of 1.
    /// </summary>
    private int EvaluateDamage( Monster attacker, Monster defender, MoveInfo move, bool attackingSelf )
    {
        if( move.AttackDamage == 0f )
        {
            Debug.Log( "Move is 0" );
            // No damage is done
            return 0;
        }

        // Do I make a critical hit, chance determined by speed
        bool isCriticalHit = false;
        // The crit multiplier comes from this monster's effects, which matches the attacker in
        // every call in this class.
        if( move.CanCriticalHit && UnityEngine.Random.Range( 0f, 1f ) < GetCriticalHitChance( attacker, defender ) * GetStatusEffectsCriticalHitMultiplyer())
        {
            isCriticalHit = true;
            CriticalHitLanded();
        }

        // Type Advantage modifier
        float typeModifier = 1f;
        switch( GetTypeAdvantage( defender ) )
        {
            case TypeAdvantage.Advantage:
                typeModifier = 1.15f;
                break;

            case TypeAdvantage.Disadvantage:
                typeModifier = 0.85f;
                break;
        }

        // Calculate level advantage
        int levelAdvantageDamage = attacker.Attack - defender.Defence;
        // A negative difference is halved and C# truncates toward zero. Example: Attack 30 against
        // Defence 40 gives -10 / 2 = -5. Attack 30 against Defence 20 gives +10. With move power
        // 20, a 0.9 roll and Advantage, that is 0.9 * 30 * 1.15 = 31.05, stored as 31.
        if( defender.Defence > attacker.Attack )
        {
            levelAdvantageDamage /= 2;
        }

        // (Move Power + Bonus Damage) X Critical Hit Modifier X Type Advantage Damage Modifier
        int finalDamage = (int)( UnityEngine.Random.Range( 0.85f, 1f ) * (move.AttackDamage + levelAdvantageDamage) * ( isCriticalHit ? 1.5 : 1) * typeModifier);

        // Stop at least this much Health being left
        if( move.LeaveAtLeastThisMuchHealth != 0 && defender.CurrentHealth - finalDamage < move.LeaveAtLeastThisMuchHealth )
        {
            // A value of 0 turns this rule off. Example: defender at 50, leave 10, rolled 45: 50 -
            // 45 = 5 is below 10, so it returns 40. This path skips the 1-damage floor and can
            // return 0.
            return System.Math.Max( 0, defender.CurrentHealth - move.LeaveAtLeastThisMuchHealth );
        }

        // Deal at least 1 damage
        if( finalDamage < 1 )
        {
            // Only reached when no minimum-health rule applied.
            finalDamage = 1;
        }

        return finalDamage;
    }

    private static int EvaluateHeal( Monster attacker, MoveInfo move )
    {
        // l = 2 * Level / 5 + 2. Example: level 5 and HealAmount 50 give l = 4, then 4 * 50 / 50 +
        // 2 = 6, times 10 times a 0.85 to 1 roll, which lands between 51 and 60.
        float l = ( (2 * attacker.Level) / 5f + 2 );
        float healAmount = move.HealAmount;
        return (int)(10f * UnityEngine.Random.Range( 0.85f, 1f ) * ( ( l * healAmount ) / 50f + 2f ));
    }

    public void FillRampage( int howManyTimes )
    {
        // Sets the meter to a whole number of bars, rounded up, and saves it. Passing 2 is the way
        // a double rampage is stored, because Hurt caps gains at one bar.
        rampageValue = (int)Mathf.Ceil( rampageLimit * MaxHealth * howManyTimes );
        PlayerPrefs.SetInt( CharacterName + " RampageValue", rampageValue );
    }

    /// <summary>
    /// Damage is applied in order: a wake-up roll, rampage gain from the raw amount, shields, then
    /// health.
    /// </summary>
    public void Hurt( int damage, bool bypassShield = false )
    {
        // Remove sleep if attacted
        if( UnityEngine.Random.Range(0f,1f) < 0.5f )
        {
            // The 50% wake-up roll happens on every call, even when the damage turns out to be
            // fully blocked or 0.
            RemoveSleep();
        }

        // Increase rampage
        if( rampageValue < rampageLimit * MaxHealth && !isAI )
        {
            // Only player monsters charge, and only while below one bar. The raw damage counts
            // before shields, and the total is capped at exactly one bar.
            rampageValue += damage;
            if( rampageValue > rampageLimit * MaxHealth )
            {
                rampageValue = (int)( rampageLimit * MaxHealth );
            }
            PlayerPrefs.SetInt( CharacterName + " RampageValue", rampageValue );
        }


        // Decrease shield first if possible, if not continue with damage
        {
            bool removeStatuses = false;
            // Shields are drained in list order. Example: blocks of 5 and 10 against 12 damage:
            // the first is used up, leaving 7, and that effect expires. The second drops to 3, and
            // health is untouched.
            for( int i = 0; i < statusEffects.Count && damage > 0; i ++ )
            {
                StatusEffect e = statusEffects[i];
                if( e.DamageBlock >= 1 )
                {
                    if( e.DamageBlock > damage )
                    {
                        e.DamageBlock -= damage;
                        damage = 0;
                    }
                    else
                    {
                        damage -= e.DamageBlock;
                        e.DamageBlock = 0;
                        e.Duration = 0;
                        removeStatuses = true;
                    }
                }
            }

            if( removeStatuses )
            {
                // Drops the effects whose shields were used up, along with any others already at
                // duration 0.
                RemoveExpiredStatuses();
            }

            if( damage > 0 )
            {
                // Damaged through the shield, if the monster is dead start the death animation
                AudioManager.Instance.PlayHitSound();

                // health may go negative here. CurrentHealth clamps it on the next read.
                health -= damage;
                HealthChanged( -damage );

                if( health <= 0 )
                {
                    // Any hit that reaches zero or below starts the fall, which Revive later
                    // undoes.
                    this.Animator.Play( "Fall Down" );

                }else
                {
                    this.Animator.Play( "Hit Once" );
                }

            }
        }

        
    }

    public void CorrectUVScrollShaders()
    {
        // Matches each renderer's shared material against each scroller's material and gives the
        // scroller the renderer's own copy from Renderer.materials, so scrolling affects what this
        // monster draws.
        UVScroll[] scrollers = GetComponentsInChildren<UVScroll>();
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();

        for( int i = 0; i < renderers.Length; i ++ )
        {
            Material[] mats = new Material[renderers[i].sharedMaterials.Length];
            for( int m = 0; m < renderers[i].sharedMaterials.Length; m++ )
            {
                mats[m] = renderers[i].sharedMaterials[m];
            }

            for( int m = 0; m < renderers[i].sharedMaterials.Length; m++ )
            {
                for( int s = 0; s < scrollers.Length; s++ )
                {
                    if( mats[m] == scrollers[s].material )
                    {
                        renderers[i].materials[m] = scrollers[s].material;
                        scrollers[s].MaterialInstance = renderers[i].materials[m];
                    }
                }
            }
        }
    }

    public void LeftAttack()
    {
        // Animation-event handlers wired in Awake. Each one needs gameCameraHolder to be set.
        gameCameraHolder.PlayEffect( GameCameraController.CameraEffect.SHAKE );
    }
    public void RightAttack()
    {
        gameCameraHolder.PlayEffect( GameCameraController.CameraEffect.SHAKE );
    }
    public void BothAttack()
    {
        gameCameraHolder.PlayEffect( GameCameraController.CameraEffect.SHAKE_BIG );
    }
    public void LeftFootAttack()
    {
        gameCameraHolder.PlayEffect( GameCameraController.CameraEffect.SHAKE );
    }

    public List<StatusEffect> StatusEffects
    {
        get
        {
            // Returns the live list, so callers' changes affect this monster directly.
            return statusEffects;
        }
    }

    public IEnumerator AddStatusEffect( StatusEffect statusEffect )
    {
        // If we don't stack effect, we don't keep on adding it to the monster
        if( ! statusEffect.Stackable )
        {
            // A non-stackable effect that is already present is ignored entirely, and its visuals
            // are not played.
            foreach( StatusEffect e in statusEffects )
            {
                if( e.Name.Equals( statusEffect.Name ) )
                {
                    yield break;
                }
            }
        }

        bool opposingEffect = false;
        // If this monster has the opposing effect, the two cancel: the opposing one is removed and
        // the new one is not added.
        if( statusEffect.OpposingEffect != null )
        {
            // Check we don't already have the opposing spell, if we do remove it
            opposingEffect = HasStatusEffect( statusEffect.OpposingEffect.Name );
        }
        

        if( ! opposingEffect )
        {
            // No oppisings effects found, instantiate it and add it onto the character
            StatusEffect e = Instantiate( statusEffect, statusEffectmanager.transform, false );
            // The list holds an instantiated copy parented under the status manager, so duration
            // and shield changes never touch the source effect.
            statusEffects.Add( e );

        }else
        {
            // We have found the opposing effect, remove it
            RemoveStatus( statusEffect.OpposingEffect.Name );
        }

        // Play each effect in turn, waiting for it to finish
        for( int i = 0; i < statusEffect.EffectsToPlay.Length; i++ )
        {
            // The visuals play even when the effect cancelled an opposing one, and each is awaited
            // in order.
            StatusEffectManager.StatusEffects effect = statusEffect.EffectsToPlay[i];
            if( i == statusEffect.EffectsToPlay.Length - 1 )
            {
                yield return StartCoroutine( statusEffectmanager.PlayStatusEffect( effect, monsterMaterial ) );
            }
            else
            {
                yield return StartCoroutine( statusEffectmanager.PlayStatusEffect( effect, monsterMaterial ) );
            }
        }
    }

    private void RemoveSleep()
    {
        // Wake up from sleep if attacked
        foreach( StatusEffect s in statusEffects )
        {
            // Every sleep effect is expired and logs its own wake-up line.
            if( s.Sleep )
            {
                s.Duration = 0;
                BattleLog.Instance.SetNextLine( "<color=#93c1f6>" + CharacterName + "<color=#f1eded> woke up" );
            }
        }
        // Removes every zero-duration effect, not only sleeps.
        RemoveExpiredStatuses();
    }

    private void ProcessStatusEffects()
    {
        // Ticks each effect once per turn. Duration -1 means the effect never expires. A copy is
        // walked, as a hurt can remove expired effects from the list.
        List<StatusEffect> ticking = new List<StatusEffect>( statusEffects );
        for( int i = 0; i < ticking.Count; i ++ )
        {
            StatusEffect s = ticking[i];
            if( s.HealthChange < 0f )
            {
                // Poision / Bleed etc
                int damage = (int)System.Math.Ceiling( MaxHealth * -s.HealthChange );
                // Damage is a rounded-up fraction of MaxHealth. Example: HealthChange -0.1 on
                // MaxHealth 95 gives ceil(9.5) = 10. It goes through Hurt, so shields absorb it
                // and the player's rampage charges.
                Hurt( damage );
                BattleLog.Instance.SetNextLine( "<color=#93c1f6>" + CharacterName + "<color=#f1eded> is Hurt by <color=#faca09>" + s.Name + "<color=#f75a5a>" + " (-" + damage + ")" );
                StartCoroutine( statusEffectmanager.PlayStatusEffect( StatusEffectManager.StatusEffects.POISON_DAMAGE, monsterMaterial ) );
            }else
            if( s.HealthChange > 0f )
            {
                // Heal the player
                Heal( (int)System.Math.Ceiling( MaxHealth * s.HealthChange ) );
                BattleLog.Instance.SetNextLine( "<color=#93c1f6>" + CharacterName + "<color=#f1eded> is Healed by <color=#4ce857>" + s.Name );
            }

            // Example: duration 3 becomes 2. Duration 1 becomes 0 and is removed just below.
            if( s.Duration != -1 )
            {
                // Reduce its duration
                s.Duration--;
            }
        }
        // Expiry happens after every effect has applied this turn's health change.
        RemoveExpiredStatuses();
    }

    public StatusEffectManager StatusEffectmanager
    {
        get
        {
            return statusEffectmanager;
        }
    }

    internal void SetStatusEffectController( StatusEffectManager statusEffecManagerPrefab )
    {
        // Only the first call creates the manager. Later prefabs are ignored.
        if( statusEffectmanager == null )
        {
            // Parented to this monster's parent rather than to the monster itself.
            statusEffectmanager = Instantiate( statusEffecManagerPrefab, transform.parent, false );
        }
    }


    public AttackEffectManager AttackEffectmanager
    {
        get
        {
            return attackEffectmanager;
        }
    }

    internal void SetAttackEffectController( AttackEffectManager attackEffectmanagerPrefab )
    {
        if( attackEffectmanager == null )
        {
            // Same first-call-only rule and parent choice as the status manager.
            attackEffectmanager = Instantiate( attackEffectmanagerPrefab, transform.parent, false );
        }
    }

    private bool HaveAnyHealthChangeStatusEffects()
    {
        foreach( StatusEffect s in statusEffects )
        {
            // Any nonzero health change counts, whether heal or damage.
            if( s.HealthChange != 0 )
            {
                return true;
            }
        }
        return false;
    }
    public bool HasNegativeStatusEffect()
    {
        foreach( StatusEffect s in statusEffects )
        {
            if( s.IsNegative )
            {
                return true;
            }
        }
        return false;
    }

    public bool HasStatusEffect( string statusName )
    {
        foreach( StatusEffect s in statusEffects )
        {
            if( s.Name.Equals( statusName ) )
            {
                return true;
            }
        }
        return false;
    }
    public void RemoveNegativeStatuses()
    {
        List<StatusEffect> toRemove = new List<StatusEffect>();

        // Matches are collected first, because removing from a list during foreach over it would
        // throw.
        foreach( StatusEffect s in statusEffects )
        {
            if( s.IsNegative )
            {
                toRemove.Add( s );         
            }
        }

        foreach( StatusEffect s in toRemove )
        {
            statusEffects.Remove( s );
        }
    }

    public void RemoveStatus( string statusName )
    {
        foreach( StatusEffect s in statusEffects )
        {
            if( s.Name.Equals( statusName ) )
            {
                // Only the first match is removed. The break also ends the foreach before the
                // changed list is enumerated again.
                statusEffects.Remove( s );
                break;
            }
        }
    }

    private float GetStatusEffectsDefenceMultiplyer()
    {
        // Product of every effect's modifier. An empty list gives 1, leaving the stat unchanged.
        float multiply = 1f;
        foreach( StatusEffect s in statusEffects )
        {
            multiply *= s.DefenceModifier;
        }
        return multiply;
    }

    private bool GetStatusEffectsIsAbleToAttack()
    {
        bool canAtak = true;
        foreach( StatusEffect s in statusEffects )
        {
            // 30 of the time you will wake up
            if( s.Sleep )
            {
                // Each sleep effect rolls on its own. A wake sets its duration to 0 so the removal
                // below drops it.
                if( UnityEngine.Random.Range( 0f, 1f ) < 0.3f )
                {
                    BattleLog.Instance.SetNextLine( "<color=#93c1f6>" + CharacterName + "<color=#f1eded> woke up" );
                    s.Duration = 0;
                }else
                {
                    canAtak = false;
                }
            }

            // Stun, ALWAYS UNABLE TO ATTACK
            if( s.Stun )
            {
                // Stun blocks the turn regardless of any sleep roll.
                canAtak = false;
            }
        }

        // Removes woken sleeps before returning, so IsAsleep afterwards only sees sleeps that
        // held.
        RemoveExpiredStatuses();

        return canAtak;
    }

    private void RemoveExpiredStatuses()
    {
        List<StatusEffect> toRemove = new List<StatusEffect>();
        foreach( StatusEffect s in statusEffects )
        {
            // -1 marks an effect that never expires. Only an exact 0 is removed.
            if( s.Duration != -1 && s.Duration == 0 )
            {
                toRemove.Add( s );
            }
        }
        foreach( StatusEffect s in toRemove )
        {
            statusEffects.Remove( s );
        }
    }

    private bool IsStunned()
    {
        // True if any active effect stuns. PerformMove checks this before sleep when choosing the
        // message.
        foreach( StatusEffect s in statusEffects )
        {
            if( s.Stun )
            {
                return true;
            }
        }
        return false;
    }

    private bool IsAsleep()
    {
        foreach( StatusEffect s in statusEffects )
        {
            if( s.Sleep )
            {
                return true;
            }
        }
        return false;
    }

    private float GetStatusEffectsAttackMultiplyer()
    {
        float multiply = 1f;
        foreach( StatusEffect s in statusEffects )
        {
            // Multiplied the same way as defence, feeding Attack and so EvaluateDamage's stat
            // difference.
            multiply *= s.AttackModifier;
        }
        return multiply;
    }



    private float GetStatusEffectsSpeedMultiplyer()
    {
        float multiply = 1f;
        foreach( StatusEffect s in statusEffects )
        {
            // Feeds Speed, which decides GetCriticalHitChance.
            multiply *= s.SpeedMultiplyer;
        }
        return multiply;
    }

    private float GetStatusEffectsCriticalHitMultiplyer()
    {
        float multiply = 1f;
        foreach( StatusEffect s in statusEffects )
        {
            // Scales the 10% or 20% crit chance inside EvaluateDamage's roll.
            multiply *= s.CriticalHitModifier;
        }
        return multiply;
    }

}
