/*
 * Shows one monster as a selectable button. SetMonster stores the monster and its owning screen,
 * then fills in the name, portrait, level, bars, lock state, element icon and rarity label; later
 * presses report back to that screen. A static energy-refresh event redraws the button while it
 * exists, but only once a monster has been set. Optional widgets are null-checked, so one script
 * serves layouts that leave some of them out.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectButton : MonoBehaviour {

    public Image Portrait;
    public TextMeshProUGUI LevelText;

    [SerializeField] private Sprite common;
    [SerializeField] private Sprite unCommon;
    [SerializeField] private Sprite rare;
    [SerializeField] private Sprite epic;

    [SerializeField] private Sprite red;
    [SerializeField] private Sprite blue;
    [SerializeField] private Sprite green;
    [SerializeField] private Sprite yellow;
    [SerializeField] private Sprite purple;
    [SerializeField] private TextMeshProUGUI characterNameText;

    private CharacterSelectScreen characterSelectScreen;
    private Monster monster;
    [SerializeField] private InfoBar rampageBar;
    [SerializeField] private InfoBar energyBar;
    [SerializeField] private InfoBar xpBar;
    [SerializeField] private Image monsterType;

    [SerializeField] private Image lockedImage;

    [Header("Stuff for monster list")]
    [SerializeField] private Image background;
    [SerializeField] private Button back;
    [SerializeField] private Sprite unlocked;
    [SerializeField] private Sprite locked;
    [SerializeField] private TextMeshProUGUI monsterRarityText;
    [SerializeField] private Sprite commonColor;
    [SerializeField] private Sprite uncommonColor;
    [SerializeField] private Sprite rareColor;
    [SerializeField] private Sprite epicColor;



    /// <summary>
    /// This subscribes to a static event, so OnDestroy has to remove the handler, or the event
    /// would keep calling into a destroyed button.
    /// </summary>
    private void Awake() {
        EnergyRefiller.EnergyRefresh += EnergyRefresh;
    }
    private void OnDestroy() {
        EnergyRefiller.EnergyRefresh -= EnergyRefresh;

    }

    private void EnergyRefresh() {
        // The event can fire before SetMonster has run, and without this guard RefreshInformation
        // would dereference a null monster.
        if (monster != null) {
            RefreshInformation();
        }
    }
    public void SetMonster(Monster monster, CharacterSelectScreen characterSelectScreen) {

        this.monster = monster;
        this.characterSelectScreen = characterSelectScreen;



        RefreshInformation();

        // A type or rarity not listed here falls to default and keeps whatever sprite or text was
        // already shown, from the prefab or from an earlier monster.
        switch (monster.Type) {
            case Monster.MonsterType.BLUE:
                monsterType.sprite = blue;
                break;
            case Monster.MonsterType.RED:
                monsterType.sprite = red;
                break;
            case Monster.MonsterType.GREEN:
                monsterType.sprite = green;
                break;
            case Monster.MonsterType.YELLOW:
                monsterType.sprite = yellow;
                break;
            case Monster.MonsterType.PURPLE:
                monsterType.sprite = purple;
                break;
            default:
                break;
        }
        switch (monster.CharacterRarity) {
            case Monster.Rarity.COMMON:
                monsterRarityText.text = "Common";
                break;
            case Monster.Rarity.UNCOMMON:
                monsterRarityText.text = "Uncommon";
                break;
            case Monster.Rarity.RARE:
                monsterRarityText.text = "Rare";
                break;
            case Monster.Rarity.EPIC:
                monsterRarityText.text = "Epic";
                break;
            default:
                break;
        }
    }




    /// <summary>
    /// SetMonster has to have run first, because the screen reference is null until then.
    /// </summary>
    public void ButtonPressed() {
        characterSelectScreen.SelectMonster(monster, this);
        AudioManager.Instance.PlayPositiveButton();
    }

    internal void RefreshInformation() {
        characterNameText.text = monster.CharacterName;
        Portrait.sprite = monster.Portrait;

        if (LevelText != null) {
            // N0 adds group separators and no decimals, so level 1200 shows as Lv1,200 under an
            // English culture.
            LevelText.text = "Lv" + monster.Level.ToString("N0");
        }

        if (rampageBar != null) {
            // The rampage fraction is cut down to whole tenths out of ten, so 0.37 becomes 3 of 10
            // and a bar width of 0.3.
            rampageBar.SetInfo((int)(monster.PrefabRampagePerc * 10), 10);
        }

        if (energyBar != null) {
            energyBar.SetMonsterEnergy(monster);
        }

        if (xpBar != null) {
            xpBar.DisplayForMonsterXP(monster);
        }

        if (lockedImage != null) {
            lockedImage.enabled = !monster.Unlocked;
        }

        // Locked monsters get a grey tint as well as the lock image. background is not
        // null-checked, so every layout using this script has to assign it.
        if (monster.Unlocked) {
            background.color = Color.white;
        } else {
            background.color = Color.gray;
        }
    }
}
