/*
 * Base for menu screens, with empty virtual lifecycle hooks that subclasses such as MapScreen
 * override, plus serialized MenuSettings holding per-screen options for ads, audio, analytics,
 * bars, background and the back button.
 */
using System;
using UnityEngine;

public class Menu : MonoBehaviour {

    protected Menu previousMenu;

    [Serializable]
    public class MenuSettings {
        [Header("Adverts")]
        public bool showAdMobBanner;
        public bool PlayLines;
        public BGMManager.BGM backgroundSound;

        [Header("Analytics")]
        public string screenName = string.Empty;

        [Header("Bars")]
        public bool ShowTopBar = true;
        public bool ShowBaseBar = true;

        [Header("Background")]
        public bool ShowBackground = true;

        [Header("Back button")]
        public bool CanPressBack = true;
    }

    public MenuSettings cameraSettings;

    public virtual void MyStart() {

    }

    public virtual void MyEnable() {

    }

    public virtual void MyDisable() {

    }

    public virtual void MyUpdate() {

    }

    public virtual void BackPressed() {

    }

	public virtual void RemoveFromScreen() {
		gameObject.SetActive(false);
	}

    /// <summary>
    /// A menu passed itself is ignored, so previousMenu never points back at the same screen.
    /// </summary>
    internal void SetPreviousMenu(Menu previousMenu) {
        if (previousMenu != this) {
            this.previousMenu = previousMenu;
        }
    }
}
