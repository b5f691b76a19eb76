using UnityEngine;

/// <summary>
/// Screen cover that MenuManager enables while the screen fades into a battle.
/// </summary>
public class SimpleBlit : MonoBehaviour
{
}
