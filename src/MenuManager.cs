/*
 * Owns the one active Menu and switches between screens, and also sets up ads, purchases,
 * notifications and the rating prompt. Awake publishes the static instance. Start leaves only the
 * start screen active and runs MyStart on each managed screen. Update then forwards each frame to
 * the current menu and sends the Escape key to BackPressed. Each Show method prepares its target
 * screen and runs the ShowMenu coroutine, which swaps currentMenu, sets the bars, banner and
 * background from the new menu's cameraSettings, and then checks for unhatched eggs and pending
 * evolutions. Overlay panels are toggled directly rather than through ShowMenu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour {
	
	/// <summary>
	/// Assigned in Awake and read by other components through Instance.
	/// </summary>
	private static MenuManager instance;

	[Header("Menus")]
	[SerializeField]
	private Menu startScreen;

	[SerializeField]
	private BattleScreen battleScreen;

	[SerializeField]
	private MapScreen mapScreen;

	[SerializeField]
	private EndBattleScreen endBattleScreen;

	[SerializeField]
	private TournamentInfoScreen tournamentScreen;

	[SerializeField]
	private CharacterSelectScreen characterSelectScreen;

	[SerializeField]
	private SettingsScreen settingsMenu;

	[SerializeField]
	private PlayerLevelMenu playerLevelMenu;

	public ShopScreen ItemShopScreen;

	[SerializeField]
	private CompletedTournamentScreen tournamentCompleteScreen;



	[SerializeField]
	private TopBar topBar;

	[SerializeField]
	private BaseBar baseBar;

	[SerializeField]
	private GameObject background;


	[SerializeField]
	private HatchPanel hatchPanel;

	[SerializeField]
	private CharacterInfoScreen characterInfoPanel;

	[SerializeField]
	private EvolveMonsterPanel evolveMonsterPanel;

	[SerializeField]
	private OpenBoxPanel openBoxPanel;

	[SerializeField]
	private IAPScreen iAPScreen;

	[Header("Camera Transition")]
	public SimpleBlit cameraCover;
	public Material fadeMaterial;
	public const float TRANSITION_TIME = 0.3f;

	public GameObject adAdjuster;

	[Header("Battle Lines")]
	public BattleIntroLines IntroLines;

	/// <summary>
	/// The screen ShowMenu last switched to. Update and BackPressed forward to it, and ShowMenu
	/// disables it on the next switch.
	/// </summary>
	private Menu currentMenu;

	private GameController gameController;

	public Material PulseMaterial;

	/// <summary>
	/// Counts down the eligible interstitial calls left before the next ad; starting at 0 lets the
	/// first eligible call show one.
	/// </summary>
	private int toNextShow = 0;

	public GameObject HouseAd;

	/// <summary>
	/// Number of ads shown so far; it decides when the house ad is used instead of an interstitial.
	/// </summary>
	private int shows;

	/// <summary>
	/// Tick zero, so the 120-second check passes on the first eligible call.
	/// </summary>
	private DateTime lastShow = new DateTime(0);

	/// <summary>
	/// True only while the battle fade loop runs, and reported through StartingBattle.
	/// </summary>
	bool menuTransition = false;

    [SerializeField]
    SimpleBlit simpleBlit;

    public static MenuManager Instance
	{
		get
		{
			return instance;
		}
	}

	public TopBar MenuTopBar
	{
		get
		{
			return topBar;
		}
	}


    internal void RefreshMonsterSelectScroll()
    {
        characterSelectScreen.RefreshScroll();
    }

    /// <summary>
    /// On pause, schedules the next two Mondays and Saturdays at 12:00 local time; on resume,
    /// cancels all pending notifications.
    /// With notifications off, pause schedules nothing.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause && SaveData.Notifications)
        {
            var offset = (12);

            // Midnight of the current day plus the offset, which gives 12:00 today.
            DateTime tomorrow = DateTime.Now.Date;
            tomorrow = tomorrow.AddHours(offset);

            // Days from today to the next Saturday, from 0 to 6. On a Wednesday (3) it is (6 - 3 +
            // 7) % 7 = 3. On a Saturday it is 0, so the first notice falls at noon today.
            int saturday = ((int)DayOfWeek.Saturday - (int)tomorrow.DayOfWeek + 7) % 7;

            DateTime saturdaySnd = tomorrow.AddDays((double)saturday);

            // Same formula for Monday: on a Wednesday it is (1 - 3 + 7) % 7 = 5.
            int monday = ((int)DayOfWeek.Monday - (int)tomorrow.DayOfWeek + 7) % 7;

            Debug.Log("DAYS UNTIL SATURDAY = " + saturday);
            Debug.Log("DAYS UNTIL MONDAY = " + monday);


            DateTime monDate = tomorrow.AddDays(monday);

            var msgSmash = "👊";
            var msgDollar = "💎"; //0x1F48E


            msgSmash = string.Empty;
            msgDollar = string.Empty;

            Debug.Log("Saturday = " + saturdaySnd);

            // Each call passes its own last argument, 0 to 3, and the second pair repeats the
            // first pair one week later.
            PluginInterface.NativeInstance.SetNotification(monDate, "Monster Battles" + msgSmash, "Get Your Monday off to a SMASHY start!", 0);
            PluginInterface.NativeInstance.SetNotification(saturdaySnd, "Monster Pack Sale " + msgDollar, "This weekend ONLY double currency!", 1);

            PluginInterface.NativeInstance.SetNotification(monDate.AddDays(7), "Monster Battles" + msgSmash, "Get Your Monday off to a SMASHY start!", 2);
            PluginInterface.NativeInstance.SetNotification(saturdaySnd.AddDays(7), "Monster Pack Sale " + msgDollar, "This weekend ONLY double currency!", 3);
        }
        else if (!pause)
        {
            PluginInterface.NativeInstance.CancelNotifications();
        }
    }

    internal bool IsIAPScreenShowing()
    {
        return iAPScreen.gameObject.activeSelf;
    }

    internal string GetCurrentScreenName()
    {
        return currentMenu.gameObject.name;
    }

    public GameController GameController
	{
		get
		{
			// Found once by a scene search and then cached; if none is found, the search runs
			// again on the next access.
			if (gameController == null)
			{
				gameController = FindObjectOfType<GameController> ();
			}

			return gameController;
		}
	}

	internal void ShowOpenBoxScreen()
	{
		openBoxPanel.gameObject.SetActive(true);
	}

    void Awake()
	{
		// Set in Awake so that components reading Instance in their Start, such as the pulse
		// effect's use of PulseMaterial, find it already assigned, because Unity runs Awake before
		// Start for objects loaded with the scene.
		instance = this;
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

        PluginInterface.HouseAdInstance.GetXMLFromServer(true);

		AudioListener.volume = SaveData.Volume;
	}

	internal bool StartingBattle()
	{
		return menuTransition;
	}

    private void SetUpPurchases()
    {

        // Replaces the product list with the nine entries from the IAP screen, and calls Create
        // only after the list is filled.
        PluginInterface.products = new List<PluginInterface.AVIAP>();
        PluginInterface.products.Add(iAPScreen.coins1);
        PluginInterface.products.Add(iAPScreen.coins2);
        PluginInterface.products.Add(iAPScreen.coins3);
        PluginInterface.products.Add(iAPScreen.coins4);

        PluginInterface.products.Add(iAPScreen.gems1);
        PluginInterface.products.Add(iAPScreen.gems2);
        PluginInterface.products.Add(iAPScreen.gems3);

        PluginInterface.products.Add(iAPScreen.resourcePack);
        PluginInterface.products.Add(iAPScreen.resourceSalePack);

        PluginInterface.BillingInstance.Create();

    }
    
    void BuyCoins1()
    {
        

    }



	public void ShowInterstitial()
	{
		// Ads are considered only after the first tournament in the list is completed and ads are
		// enabled.
		if (Tournaments.Instance.TournamentList[0].Completed &&
            SaveData.ShowAds)
        {
			// After a show the counter resets to 3, so calls go 2, 1, 0 and the third later call
			// shows again. It shows sooner if more than 120 seconds have passed since the last ad.
			toNextShow--;

			if (toNextShow <= 0 || DateTime.Now.Subtract (lastShow).TotalSeconds > 120) {

				shows++;

				// Shows 3, 6, 9 and so on activate the house ad; every other show goes to the ad
				// network interstitial.
				if (shows % 3 == 0) {
					HouseAd.SetActive (true);
				} else {
					PluginInterface.AdmobInstance.ShowIntersitial ();
				}
				lastShow = DateTime.Now;

				toNextShow = 3;


			}
		}
	}

    void Start()
	{

        // The ad network is created only when ads are enabled; ShowMenu also checks ShowAds before
        // it shows the banner.
        if (SaveData.ShowAds)
        {
            PluginInterface.AdmobInstance.Create();
            PluginInterface.AdmobInstance.SetBannerConfiguration(PluginInterface.AVAdPositionConfiguration.eAdConfigBottomCenter);
        }
            AVAchievementManager achMan = AVAchievementManager.Instance;
        PluginInterface.GameServicesInstance.SignIn();

		BGMManager.Instance.SwitchBGM(BGMManager.BGM.MENU);

        SetUpPurchases();

        PluginInterface.UnityAdsInstance.NoVideoAvailable += NoVideoAvailable;

        // Every managed screen except the start screen is deactivated before the MyStart calls, so
        // those calls run while the screens are inactive.
        startScreen.gameObject.SetActive (true);
		battleScreen.gameObject.SetActive (false);
		mapScreen.gameObject.SetActive (false);
		endBattleScreen.gameObject.SetActive (false);
		tournamentScreen.gameObject.SetActive (false);

		characterSelectScreen.gameObject.SetActive (false);

		settingsMenu.gameObject.SetActive (false);

		playerLevelMenu.gameObject.SetActive (false);

		ItemShopScreen.gameObject.SetActive (false);



		tournamentCompleteScreen.gameObject.SetActive (false);


		startScreen.MyStart ();
		battleScreen.MyStart ();
		mapScreen.MyStart ();
		endBattleScreen.MyStart ();
		tournamentScreen.MyStart ();

		characterSelectScreen.MyStart ();

		settingsMenu.MyStart ();

		playerLevelMenu.MyStart ();

		ItemShopScreen.MyStart ();

		tournamentCompleteScreen.MyStart ();

		hatchPanel.gameObject.SetActive (false);
		characterInfoPanel.gameObject.SetActive (false);
		evolveMonsterPanel.gameObject.SetActive (false);

		openBoxPanel.gameObject.SetActive(false);

		// ShowMenu compares against and disables currentMenu, so it has to be set here before any
		// screen switch.
		currentMenu = startScreen;

		topBar.EnableBackButton (currentMenu.cameraSettings.CanPressBack);

		// The base bar stays hidden until the first monster is hatched; later, ShowMenu sets it
		// from each menu's ShowBaseBar.
		if (!SaveData.HatchedFirstMonster)
		{
			baseBar.gameObject.SetActive (false);
		}

		startScreen.MyEnable();


		// When the launch notification string is non-empty, it is logged as an analytics event.
		string note = PluginInterface.NativeInstance.FromNotification();

		if (note != string.Empty)
		{
			PluginInterface.GoogleAnalyticsInstance.LogEvent("Notification", note, string.Empty, 0);
		}


	}

	void NoVideoAvailable(string obj)
	{
		AVMsgBox.Show("No Video Available", "No Video Available");
	}

	void Update ()
	{
		// Only the current menu gets MyUpdate each frame. Unity maps the Android back button to
		// Escape.
		currentMenu.MyUpdate ();

		if (Input.GetKeyDown (KeyCode.Escape))
		{
			BackPressed ();
		}
	}

	public void BackPressed ()
	{
		// Back closes only the topmost layer, in this order: an open dialog, then the IAP screen,
		// character info, the hatch panel, the open box panel, and last the current menu if its
		// settings allow back.
		if (AVMsgBox.IsShowingDialog ())
		{
			Debug.Log ("Dismiss");
			AVMsgBox.Dismiss ();
		}
		else
		{
			if (IsIAPScreenShowing())
			{
				iAPScreen.gameObject.SetActive(false);
			}
            else if (characterInfoPanel.gameObject.activeSelf){
                characterInfoPanel.gameObject.SetActive(false);
            }
			else if (hatchPanel.gameObject.activeSelf)
			{
				hatchPanel.BackPressed ();
			}
			else if (openBoxPanel.gameObject.activeSelf)
			{
				openBoxPanel.BackPressed();
			}
			else if (currentMenu.cameraSettings.CanPressBack)
			{
				currentMenu.BackPressed ();
			}
		}
	}


	IEnumerator ShowMenu (Menu menu, Action enableAction = null)
	{
		// Asking for the menu already shown does nothing, and the music does not change either.
		if (menu == currentMenu)
		{
			yield break;
		}

		BGMManager.Instance.SwitchBGM (menu.cameraSettings.backgroundSound);

		// Only the battle screen fades. _Cutoff rises with the elapsed time from 0 to at least 1,
		// which takes about one second at one step per frame, and StartingBattle reports true
		// during that time.
		if (menu == battleScreen)
		{
            menuTransition = true;
            simpleBlit.enabled = true;

			float time = 0;

			while (time < 1)
			{
				time += Time.deltaTime;
				fadeMaterial.SetFloat ("_Cutoff", time);
				yield return new WaitForEndOfFrame();
			}



			characterInfoPanel.gameObject.SetActive (false);
            menuTransition = false;
            simpleBlit.enabled = false;
        }


		// The banner and adAdjuster are shown or hidden together, so the layout follows the
		// banner.
		if (menu.cameraSettings.showAdMobBanner && SaveData.ShowAds)
		{
			PluginInterface.AdmobInstance.ShowBanner();
			adAdjuster.SetActive (true);
		}
		else
		{
			PluginInterface.AdmobInstance.HideBanner();
			adAdjuster.SetActive (false);
		}

		IntroLines.enabled = menu.cameraSettings.PlayLines;

		// The old menu is deactivated before its MyDisable, and the new one is activated before
		// its MyEnable. Screens such as settings save their values in MyDisable.
		currentMenu.gameObject.SetActive (false);
		currentMenu.MyDisable ();

		currentMenu = menu;

		baseBar.SetCurrentScreen (menu);
		menu.gameObject.SetActive (true);
		menu.MyEnable ();

		topBar.gameObject.SetActive (currentMenu.cameraSettings.ShowTopBar);
		baseBar.gameObject.SetActive (currentMenu.cameraSettings.ShowBaseBar);

		background.SetActive (currentMenu.cameraSettings.ShowBackground);

		topBar.EnableBackButton (currentMenu.cameraSettings.CanPressBack);

		// After every switch, any golden or free egg prompts a hatch unless the hatch panel is
		// already open; pressing OK opens it.
		if (SaveData.GoldenEggs > 0 || SaveData.FreeEggs > 0)
		{
			if (!hatchPanel.gameObject.activeSelf)
			{
				AVMsgBox.Show("Free Egg", "Oh wow you've earned an egg, lets hatch it to see what monster it is", AVMsgBoxType.OK, response => {
					if (response == AVMsgBoxResponse.OK)
						Instance.ShowMonsterMenu();
					});
			}
		}

		// Only one pending evolution is handled per switch.
		Monster toEvolve = GetMonsterToEvolve ();

		if (toEvolve != null)
		{
			evolveMonsterPanel.EvolveMonster (toEvolve);
		}

		fadeMaterial.SetFloat ("_Cutoff", 0);
	}

	public void AskToRate()
	{
		if (!SaveData.AskedToRate)
		{
			AVMsgBox.Show("Are you enjoying this game?", "Are you enjoying this game?", AVMsgBoxType.YES_NO, (response) => {
				if (response == AVMsgBoxResponse.YES)
				{
					AVMsgBox.Show("Would you rate this game 5 Star?", "Would you rate this game 5 Star?" + Environment.NewLine + "<sprite=4><sprite=4><sprite=4><sprite=4><sprite=4>", AVMsgBoxType.YES_NO, (response2) => {
						if (response2 == AVMsgBoxResponse.YES)
						{
							PluginInterface.NativeInstance.OpenStoreToRate();
						}
					});

				}
			});

			// Set as soon as the first question is shown, whatever the answers, so the prompt
			// appears at most once.
			SaveData.AskedToRate = true;
		}
	}

	Monster GetMonsterToEvolve()
	{
		// Returns the first monster, in AllMonsters order, that needs to evolve, or null if none
		// does.
		foreach (Monster monster in MonsterPrefabs.Instance.AllMonsters) {
			if (monster.NeedsToEvolve())
			{
				return monster;
			}
		}

		return null;
	}

	public void ShowStartScreen ()
	{
		StartCoroutine (ShowMenu (startScreen));
	}

	public void ShowMapScreen (Tournaments.Tournament tournament, bool panToRight = false)
	{
        mapScreen.SetTournament (tournament, panToRight);
		StartCoroutine (ShowMenu (mapScreen));
	}

	public void ShowMapScreen ()
	{
        // Before the first monster is hatched, a map request opens the hatch panel instead.
        if (!SaveData.HatchedFirstMonster)
        {
            ShowMonsterMenu();
            return;
        }

		mapScreen.SetTournament (null, false);
		StartCoroutine (ShowMenu (mapScreen));
	}

	public void ShowTournamentInfoScreen (Tournaments.Tournament tournament)
	{
        // Coming from the battle or end battle screen, the info screen keeps the previous menu it
        // already had.
        if (currentMenu != endBattleScreen &&
			currentMenu != battleScreen)
		{
			tournamentScreen.SetPreviousMenu (currentMenu);
		}

        battleScreen.ClearBattle();

		tournamentScreen.SetTournament (tournament);

		StartCoroutine (ShowMenu (tournamentScreen));
	}

	public void ShowTournamentCompleteScreen (Tournaments.Tournament tournament)
	{
        // ShowMenu yields only for the battle screen, so StartCoroutine runs this whole switch,
        // including MyEnable, before SetTournament is called.
        StartCoroutine (ShowMenu (tournamentCompleteScreen));

		tournamentCompleteScreen.SetTournament (tournament);
	}

	public void ShowCharacterSelectScreen (Tournaments.Tournament tournament, int roundNumber)
	{
        characterSelectScreen.SetPreviousMenu (currentMenu);

		characterSelectScreen.SetRoundInfo (tournament, roundNumber);


        StartCoroutine(ShowMenu(characterSelectScreen));
	}

    internal void ShowCharacterInfoScreenGauntlett(Monster monster)
    {
        characterInfoPanel.SetMonsterInfoGauntlett(monster);
        characterInfoPanel.Show();
    }

    public void ShowCharacterSelectScreenForGauntlett()
    {
        characterSelectScreen.SetPreviousMenu(currentMenu);
        characterSelectScreen.SetGauntlettMode();
        StartCoroutine(ShowMenu(characterSelectScreen));
    }

    public void ShowCharacterInfoScreen(Tournaments.Tournament tournament, int roundNumber, Monster monster, bool ignorePrevious = false, bool showClose = true)
    {
        characterInfoPanel.SetMonsterInfo(monster, tournament, roundNumber, showClose);
		characterInfoPanel.Show();
	}




	/// <summary>
	/// An iterator, so nothing runs unless it is started as a coroutine; it finishes only after the
	/// battle fade and the switch are complete.
	/// </summary>
	public IEnumerator ShowBattleScreen (Tournaments.Tournament tournament, int roundNumber, Monster monster)
	{
        battleScreen.ClearBattle();
        battleScreen.SetUpBattle(tournament, roundNumber, monster);

		yield return StartCoroutine(ShowMenu (battleScreen));
	}

	public IEnumerator ShowBattleScreenGauntlett(Monster monster)
	{
        battleScreen.ClearBattle();
        battleScreen.SetUpGauntlett(monster);

		yield return StartCoroutine(ShowMenu (battleScreen));
	}

	public void ShopShopScreen()
	{
        ItemShopScreen.SetPreviousMenu (currentMenu);

		StartCoroutine (ShowMenu (ItemShopScreen));
	}

	public void ShowEndBattleScreen (Monster myMonsterPrefab, Monster myMonster, Monster enemyMonster, Tournaments.Tournament tournament, int roundNumber)
	{
        battleScreen.ClearBattle();

		// The switch, including MyEnable, completes inside StartCoroutine, before the monsters are
		// set.
		StartCoroutine (ShowMenu (endBattleScreen));

        endBattleScreen.SetTournamentMonsters (myMonsterPrefab, myMonster, enemyMonster, tournament, roundNumber);
	}

	public void ShowEndBattleScreen (Monster myMonsterPrefab, Monster myMonster, List<Monster> enemyMonsters)
	{
        battleScreen.ClearBattle();
        StartCoroutine (ShowMenu (endBattleScreen));

        endBattleScreen.SetMonsters(myMonster, myMonsterPrefab, enemyMonsters);
	}

	public void ShowSettingsScreen()
	{
		// Recorded before ShowMenu replaces currentMenu, so that back on the settings screen
		// returns to this menu.
		settingsMenu.SetPreviousMenu (currentMenu);

		StartCoroutine (ShowMenu (settingsMenu));
	}

	public void ShowPlayerLevelMenu()
	{
		playerLevelMenu.SetPreviousMenu (currentMenu);

		StartCoroutine (ShowMenu (playerLevelMenu));
	}

	public void ShowMonsterMenu(bool forceFreeHatch = false)
	{
		hatchPanel.Show (forceFreeHatch);
	}

	/// <summary>
	/// Screens call this from BackPressed with the previous menu they stored.
	/// </summary>
	internal void ReturnToPreviousMenu(Menu previousMenu)
	{
		StartCoroutine (ShowMenu (previousMenu));
	}

	public void ShowIAPScreen()
	{
		iAPScreen.gameObject.SetActive (true);
	}

	public void ShowTop()
	{
		topBar.gameObject.SetActive (true);
	}

	public void HideTop()
	{
		topBar.gameObject.SetActive (false);
	}
}
