/*
 * ScriptableObject asset holding the player's saved state: booster counts, best scores per game
 * mode, the total score, usage and tutorial flags, a date string and an e-mail string.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UserData", menuName = "ScriptableObjects/UserData", order = 1)]
[System.Serializable]
public class UserData : ScriptableObject
{
    public int bombBoosterCount;
    public int shuffleBoosterCount;
    public int turnModTopScores;
    public int timeModTopScores;
    public int dzenModTopScores;
    public int scores;

    public bool isBombBoosterUsed;
    public bool isShuffleBoosterUsed;
    public bool isTutorial;
    public string stringDateTime;
    public string eMail;

    /// <summary>
    /// A fresh instance starts with five of each booster, the tutorial on, and DateTime.MinValue
    /// stored as text.
    /// </summary>
    public UserData()
    {
        this.bombBoosterCount = 5;
        this.shuffleBoosterCount = 5;
        this.isTutorial = true;
        this.stringDateTime = System.DateTime.MinValue.ToString();
        this.eMail = string.Empty;
    }
}
