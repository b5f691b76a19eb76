/*
 * Scene singleton holding the tournament list and four starter tutorials. Awake copies one
 * tutorial into the first slot, chosen by the first hatched monster type. Each Tournament keeps
 * its rounds and rewards and stores its progress in PlayerPrefs under "Tournament" plus Name.
 * Because of ExecuteInEditMode, Awake, and so this replacement, also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Tournaments : MonoBehaviour
{
    public static Tournaments Instance;
    public Tournament[] TournamentList;
    public Tournament RedStarterTutorial;
    public Tournament BlueStarterTutorial;
    public Tournament GreenStarterTutorial;
    public Tournament YellowStarterTutorial;

    [System.Serializable]
    public class Tournament
    {
        public string Name;
        public string Description;
        public BattleStage battleStagePrefab;
        public Round[] Rounds;
        [System.Serializable]
        public class Round
        {
            public Monster EnemyPrefab;
            public int EnemyLevel;
            public int XPReward;
            public int PlayerXPReward;
            public int CashReward;
            public int GemReward;
            public bool GivesEggFirstTime;
            public int FirstCashReward, FirstGemReward;
            public EnemyAI EnemyController;
            /// <summary>
            /// EnergyCost defaults to 5.
            /// </summary>
            public int EnergyCost = 5;
        }
        public bool Playable = true;
        public int GemReward;
        public int CoinReward;
        public int EggReward;
        public bool RandomItemReward;
        public int BattlePosition;
        /// <summary>
        /// Every set that leaves the tournament complete adds achievement progress, so with 3
        /// rounds, setting Progress to 3 twice counts twice.
        /// </summary>
        public int Progress { get { return PlayerPrefs.GetInt("Tournament" + Name, 0); }
            set
            {
                PlayerPrefs.SetInt("Tournament" + Name, value);
                if(Completed)
                {
                    AVAchievementManager.Instance.AddProgressToAchievements(achievementOnComplete, 1);
                }
            }
        }

        /// <summary>
        /// A tournament with no rounds never counts as complete.
        /// </summary>
        public bool Completed { get { return Progress >= Rounds.Length && Rounds.Length>0; } }
        public AVAchievementID.AchievementType achievementOnComplete;
    }

    void Awake()
    {
        Instance = this;
        SetUpTutorial();
    }

    /// <summary>
    /// Overwrites slot 0 on every call. RED and any unlisted type get the red tutorial, and an
    /// empty list throws.
    /// </summary>
    internal void SetUpTutorial()
    {
        switch (SaveData.FirstHatchedMonsterType)
        {
            case Monster.MonsterType.BLUE:
                TournamentList[0] = BlueStarterTutorial;
                break;
            case Monster.MonsterType.GREEN:
                TournamentList[0] = GreenStarterTutorial;
                break;
            case Monster.MonsterType.YELLOW:
                TournamentList[0] = YellowStarterTutorial;
                break;
            default:
                TournamentList[0] = RedStarterTutorial;
                break;
        }
    }
}
