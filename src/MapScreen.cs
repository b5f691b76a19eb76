/*
 * Map menu screen that owns a MapRenderer instance while enabled and shows the selected
 * tournament's name, XP range, rounds and lock state. Awake routes the EventTrigger's drag,
 * end-drag and click events to the renderer; MyEnable creates the renderer, restores the
 * remembered tournament and subscribes to FlagChanged, and MyDisable destroys it. Button handlers
 * move the selection or open other screens, first remembering the current tournament so the next
 * MyEnable returns to it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MapScreen : Menu {
    [SerializeField]
    private TextMeshProUGUI tournamentNameText;

    [SerializeField]
    private TextMeshProUGUI tournamentRewardText;

    [SerializeField]
    private GameObject tournamentLocked;

    [SerializeField]
    private Button smashButton;

    [SerializeField]
    private MapRenderer mapRendererPrefab;
    private MapRenderer mapRenderer;

    [SerializeField]
    private EventTrigger eventTrigger;

    private Tournaments.Tournament targetTournament;
    private bool panToNextTournament;

    [SerializeField]
    private RoundSlot[] roundSlots;

    [SerializeField]
    private Button gauntlettButton;

    [SerializeField]
    private GameObject gauntlettLock;

    [SerializeField]
    private Image gauntlettButtonImage;

    [SerializeField]
    private Button leftButton, rightButton;

    [SerializeField]
    private TextMeshProUGUI energyTxt;

    private void Awake() {
        // Only the first trigger entry of each type is rewired, and its existing listeners are
        // replaced with this screen's handler.
        foreach (var entry in eventTrigger.triggers) {
            if (entry.eventID == EventTriggerType.Drag) {
                entry.callback.RemoveAllListeners();
                entry.callback.AddListener((data) => { OnDrag((PointerEventData)data); });
                break;
            }
        }
        foreach (var entry in eventTrigger.triggers) {
            if (entry.eventID == EventTriggerType.EndDrag) {
                entry.callback.RemoveAllListeners();
                entry.callback.AddListener((data) => { EndDrag((PointerEventData)data); });
                break;
            }
        }
        foreach (var entry in eventTrigger.triggers) {
            if (entry.eventID == EventTriggerType.PointerClick) {
                entry.callback.RemoveAllListeners();
                entry.callback.AddListener((data) => { MapClicked((PointerEventData)data); });
                break;
            }
        }
    }

    public override void MyEnable() {
        base.MyEnable();
        PluginInterface.GoogleAnalyticsInstance.LogPageView("Map Screen");
        mapRenderer = Instantiate(mapRendererPrefab);
        // The renderer makes its first selection synchronously before the handler below is
        // attached, so those FlagChanged calls reach no one; UpdateDisplayInfo is called
        // explicitly to cover them.
        mapRenderer.SetDefaultTournament(targetTournament, panToNextTournament);
        mapRenderer.FlagChanged += FlagChanged;
        UpdateDisplayInfo();

        gauntlettButton.gameObject.SetActive(SaveData.UnlockedGauntlett);
        gauntlettButtonImage.color = SaveData.UnlockedGauntlett ? Color.white : Color.gray;
        gauntlettLock.SetActive(false);
    }

    [SerializeField]
    private RectTransform mapImage;

    public override void MyDisable() {
        base.MyDisable();
        // Each enable instantiates a new renderer, so the one from this visit is destroyed here.
        if (mapRenderer != null) {
            Destroy(mapRenderer.gameObject);
        }
    }

    private void FlagChanged() {
        UpdateDisplayInfo();
    }

    public void SmashPressed() {
        // Remembered so that coming back to this screen reselects the same tournament without
        // panning onward.
        panToNextTournament = false;
        targetTournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()];
        MenuManager.Instance.ShowTournamentInfoScreen(Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()]);
    }

    public override void MyUpdate() {
        base.MyUpdate();

        if(EnergyRefiller.Instance.AllMonsterFull()) {
            energyTxt.text = "Maximum <sprite=1>Energy";
        } else {
            energyTxt.text = "More <sprite=1>Energy in " + EnergyRefiller.Instance.GetTimeToRefill();
        }
    }

    /// <summary>
    /// Refreshes even when there is no left neighbour; when the move happens, FlagChanged has
    /// already refreshed once.
    /// </summary>
    public void LeftClick() {
        mapRenderer.GoToLeftTournament();
        UpdateDisplayInfo();
    }

    public void RightClick() {
        mapRenderer.GoToRightTournament();
        UpdateDisplayInfo();
    }

    public void OnDrag(PointerEventData eventData) {
        mapRenderer.OnDrag(eventData);
    }
    public void EndDrag(PointerEventData eventData) {
        mapRenderer.EndDrag(eventData);
    }

    private void UpdateDisplayInfo() {
        Tournaments.Tournament mapTournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()];
        tournamentNameText.text = mapTournament.Name;

        // With no rounds the loop never runs and the text shows int.MaxValue as the minimum and 0
        // as the maximum.
        int minXP = int.MaxValue;
        int maxXP = 0;
        foreach (Tournaments.Tournament.Round round in mapTournament.Rounds) {
            if (round.XPReward < minXP) {
                minXP = round.XPReward;
            }
            if (round.XPReward > maxXP) {
                maxXP = round.XPReward;
            }
        }
        tournamentRewardText.text = "Reward: " + minXP + "-" + maxXP + "XP";
        // Slot i shows round i; slots past the tournament's round count hide themselves in
        // SetRound.
        for (int i = 0; i < roundSlots.Length; i++) {
            roundSlots[i].SetRound(mapTournament, i);
        }

        // The first flag, having no left neighbour, is never locked; any other flag is locked
        // unless the previous tournament is completed and this one is playable.
        bool locked = false;
        if(mapRenderer.CurrentFlag.LeftTarget != null) {
            Tournaments.Tournament prevTournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.LeftTarget.GetTournamentID()];
            Tournaments.Tournament currentTournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()];
            if (!prevTournament.Completed || !currentTournament.Playable) {
                locked = true;
            }
        }
        if (locked) {
            tournamentLocked.SetActive(true);
            smashButton.interactable = false;
        } else {
            tournamentLocked.SetActive(false);
            smashButton.interactable = true;
        }

        leftButton.interactable = mapRenderer.CanLeft();
        rightButton.interactable = mapRenderer.CanRight();
    }

    public override void BackPressed() {
        MenuManager.Instance.ShowStartScreen();
    }

    /// <summary>
    /// Only stored; it takes effect when MyEnable next builds the renderer.
    /// </summary>
    internal void SetTournament(Tournaments.Tournament tournament, bool panToNextTournament) {
        this.targetTournament = tournament;
        this.panToNextTournament = panToNextTournament;
    }

    /// <summary>
    /// Stores the current tournament before leaving, as SmashPressed does; while the mode is locked
    /// it only shows a message.
    /// </summary>
    public void GauntlettClicked() {
        if (SaveData.UnlockedGauntlett) {
            panToNextTournament = false;
            targetTournament = Tournaments.Instance.TournamentList[mapRenderer.CurrentFlag.GetTournamentID()];
            MenuManager.Instance.ShowCharacterSelectScreenForGauntlett();
        } else {
            AVMsgBox.Show("Locked", "Coming Soon");
        }
    }

    public void MapClicked(PointerEventData eventData) {
        mapRenderer.HandleClick(DebugPoint(eventData, mapImage));
    }

    /// <summary>
    /// Converts the press into the map image's local space and divides by its size, giving the
    /// fraction HandleClick samples at; a point that cannot be converted yields (0,0). The fraction
    /// runs 0 to 1 only when the rect's pivot sits at its lower-left corner.
    /// </summary>
    private Vector2 DebugPoint(PointerEventData ped, RectTransform mapRender) {
        Vector2 rat;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(mapRender, ped.position, ped.pressEventCamera, out rat)) {
            return Vector2.zero;
        }
        return new Vector2(rat.x / mapImage.rect.width, rat.y / mapImage.rect.height);
    }
}
