/*
 * Fills a move card with the move's icon, name, description and cooldown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MonsterMoveInfoPanel : MonoBehaviour {
    [SerializeField] private Image background;
    [SerializeField] private TextMeshProUGUI moveNameText;
    [SerializeField] private TextMeshProUGUI moveDescriptionText;
    [SerializeField] private TextMeshProUGUI moveCoolDownText;
    
    public void SetMove(MoveInfo moveInfo) {
        background.sprite = moveInfo.Icon;
        moveNameText.text = moveInfo.moveName;
        moveDescriptionText.text = moveInfo.moveDesctiption;
        // A cooldown of 2 shows the inline TextMeshPro sprite tag followed by "2 TURNS", while
        // zero clears the line.
        if (moveInfo.CoolDownDuration != 0) {
            moveCoolDownText.text = "<sprite=3> " + moveInfo.CoolDownDuration.ToString("N0") + " TURNS";
        } else {
            moveCoolDownText.text = string.Empty;
        }
    }
    
    
}
