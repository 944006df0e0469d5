/*
 * Holds one mode's score, turns and time text references.
 */
using UnityEngine;
using TMPro;

public class UIInfoTable : MonoBehaviour
{
    public TextMeshProUGUI scoresText;
    public TextMeshProUGUI turnsText;
    public TextMeshProUGUI timeText;
}
