/*
 * A scrolling battle log built from a fixed set of text lines, with the newest entry in the last
 * slot. SetNextLine shifts every line up one place and drops the oldest, and AppendLastLine adds
 * text to the newest line. The colour constants are rich-text tags that callers put in front of
 * their text.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Current logs that take actions shown in battle.
/// </summary>
public class BattleLog : MonoBehaviour
{
    public static BattleLog Instance;

    public TextMeshProUGUI[] Lines;
    [SerializeField] UnityEngine.UI.LayoutElement rect;

    public const string WHITE_COLOR = "<color=#f1eded>";
    public const string CHARACTER_NAME_COLOR = "<color=#93c1f6>";
    public const string ATTACK_COLOR = "<color=#faca09>";
    public const string HEAL_COLOR = "<color=#4ce857>";
    public const string ITEM_COLOR = "<color=#37e5f5>";
    public const string CRITICAL_HIT_COLOR = "<color=#f39099>";
    public const string STATUS_COLOR = "<color=#a69ffb>";
    public const string ENEMY_COLOR = "<color=#f75a5a>";
    
    public const string DAMAGE_COLOR = "<color=#f75a5a>";

	void Awake()
    {
        Instance = this;
    }

    public void ClearLog()
    {
        foreach (TextMeshProUGUI line in Lines)
        {
            line.text = string.Empty;
        }
    }

    void OnEnable()
    {
        // Each visible line gets 50 units of height, so 3 lines give a preferred height of 150.
        rect.preferredHeight = SaveData.BattleLogLines * 50;
        for (int i = 0; i < Lines.Length; i++)
        {
            // Only the last BattleLogLines entries, which hold the newest text, stay active.
            Lines[i].gameObject.SetActive(i >= Lines.Length - SaveData.BattleLogLines);
        }
    }

    public void SetNextLine(string newLine)
    {
        // Copying from the top down reads each line's text before that line's own slot is
        // overwritten.
        for (int i = 0; i < Lines.Length - 1; i++)
        {
            Lines[i].text = Lines[i+1].text;
        }
        Lines[Lines.Length - 1].text = newLine;
    }

    public void AppendLastLine(string toAppend)
    {
        TextMeshProUGUI last = Lines[Lines.Length - 1];
        last.text = last.text + toAppend;
    }
}
