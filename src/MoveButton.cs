/*
 * Binds a battle button to one move and tells a tap from a hold. Pressing an interactable button
 * sets pressing and starts a 0.35 s timer; if pressing is still set when the timer ends, the info
 * panel opens and pressing is cleared, so no move fires. Clicked fires the move only while
 * pressing is set, the cooldown is zero and no info panel is open. Cooldown updates arrive through
 * the move's event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class MoveButton : MonoBehaviour
{
    public Image ButtonBack;
    public TextMeshProUGUI CoolDownText;
    public TextMeshProUGUI MoveNameText;
    public Button TargetButton;
    private MoveInfo moveInfo;
    [SerializeField]
    private CanvasGroup canvasGroup;
	public MoveInfoPanel MoveInfoPanel;

    [SerializeField]
    private BattleScreen battleScreen;

    private EventTrigger eventTrigger;

    private bool pressing = false;

	private TextMeshProUGUI[] childText;

    private void Awake()
	{
        eventTrigger = gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((data) => { Pressed((PointerEventData)data); });
        eventTrigger.triggers.Add(entry);
        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener((data) => { Released((PointerEventData)data); });
        eventTrigger.triggers.Add(entry);
		childText = GetComponentsInChildren<TextMeshProUGUI>();
	}

    public void SetMove(MoveInfo moveInfo)
	{
        // Removes the handler from the previous move so that move's cooldown changes stop
        // rewriting this button.
        if (this.moveInfo != null)
		{
            this.moveInfo.CoolDownChanged -= CoolDownChanged;
		}
		this.moveInfo = moveInfo;
		
        MoveNameText.text = moveInfo.moveName;
		ButtonBack.sprite = moveInfo.Icon;
		moveInfo.CoolDownChanged += CoolDownChanged;
		// Called once directly so the button shows the new move's state before any event arrives.
		CoolDownChanged();
	}

	private void CoolDownChanged()
	{
		// A cooldown of 2 shows the sprite followed by 2 TURNS and greys the back; a cooldown of
		// zero clears the text and restores white.
		CoolDownText.text = "<sprite=3> " + moveInfo.CoolDownLeft.ToString("N0") + " TURNS";
		if (moveInfo.CoolDownLeft != 0)
		{
			ButtonBack.color = new Color(0.4f,0.4f,0.4f);
		}
		else
		{
			ButtonBack.color = Color.white;
			CoolDownText.text = string.Empty;
		}
	}

	public void InfoPressed()
	{
		MoveInfoPanel.SetMove(moveInfo);
	}

	public void Clicked()
	{
		if (MoveInfoPanel.Instance != null && MoveInfoPanel.Instance.gameObject.activeSelf)
        {
			return;
		}
		if (pressing && moveInfo.CoolDownLeft == 0)
		{
            battleScreen.TriggerUserMove(moveInfo);
            pressing = false;
        }
    }



	public void Pressed(PointerEventData data)
	{
        //is button enabled?
        if (TargetButton.interactable)
		{
			pressing = true;
			StartCoroutine(ShowInfo());
		}
	}

    private IEnumerator ShowInfo()
	{
		//wait for short period
		yield return new WaitForSeconds(0.35f);
		if (pressing)
		{
			//show info
			InfoPressed();
			pressing = false;
			PulseButton pulse = GetComponentInChildren<PulseButton>();
			if (pulse != null)
			{
				pulse.Click();
			}
		}
	}

	public void Released(PointerEventData data)
	{
		if (TargetButton.interactable)
		{
			if (pressing)
			{
				pressing = false;
			}
		}
	}


	void Update()
	{
		if (!TargetButton.interactable)
		{
			// Every child text except the cooldown takes either the disabled colour or the back's
			// tint, so the move name greys out along with a cooldown.
			foreach (var text in childText)
			{
				if (text != CoolDownText)
				{
					text.color = TargetButton.colors.disabledColor;
				}
			}
		}
		else
		{
			foreach (var text in childText)
			{
				if (text != CoolDownText)
				{
					text.color = ButtonBack.color;
				}
			}
		}
	}
}
