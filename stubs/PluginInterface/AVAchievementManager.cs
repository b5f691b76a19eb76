// Stand-in for the maker's native plugin's achievements: progress per achievement kept in
// PlayerPrefs; the one-run progress is cleared when a run ends.
using UnityEngine;

public class AVAchievementID
{
    public enum AchievementType { HatchMonster, PlayGauntlet, BeatGautletMonster }
}

public class AVAchievementManager
{
    static AVAchievementManager instance;

    public static AVAchievementManager Instance { get { return instance ?? (instance = new AVAchievementManager()); } }

    public void AddProgressToAchievements(AVAchievementID.AchievementType type, float amount)
    {
        PlayerPrefs.SetFloat("Achievement" + type, PlayerPrefs.GetFloat("Achievement" + type, 0) + amount);
    }

    public void ResetOneRunAchievements()
    {
        PlayerPrefs.SetFloat("Achievement" + AVAchievementID.AchievementType.BeatGautletMonster, 0);
    }
}
