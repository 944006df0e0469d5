using System.IO;
using EventSystem;
using UnityEngine;

/// <summary>
/// Keeps the player's data: loads it from the local file on start and saves it locally and, when
/// the settings ask for it, to the cloud.
/// </summary>
public class UserDataControl : MonoSingleton<UserDataControl>
{
    [SerializeField]
    private string fileName = "UserData.json";

    public UserData UserData { get; private set; }

    /// <summary>
    /// Set once the saved game was read from the cloud.
    /// </summary>
    public bool DataWasLoaded { get; set; }

    private string FilePath => Path.Combine(Application.persistentDataPath, fileName);

    #region Start&Destroy
    private void Awake()
    {
        // A new asset keeps the starting values when there is no saved file yet.
        UserData = ScriptableObject.CreateInstance<UserData>();
        if (File.Exists(FilePath))
        {
            JsonUtility.FromJsonOverwrite(File.ReadAllText(FilePath), UserData);
        }
    }

    private void Start()
    {
        EventManager.Subscribe("BusterUsed", BusterUsed_Handler);
    }

    protected override void OnDestroy()
    {
        EventManager.Unsubscribe("BusterUsed", BusterUsed_Handler);
        base.OnDestroy();
    }
    #endregion Start&Destroy

    #region Saving
    public void SaveLocalData()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonUtility.ToJson(UserData));
    }

    public void SaveData()
    {
        SaveLocalData();
        if (MonoSingleton<SettingsControl>.Instance.Settings.saveUserDataOnCloud)
        {
            MonoSingleton<GooglePlaySocialManager>.Instance.SaveData(fileName);
        }
    }
    #endregion Saving

    #region Scores
    // Store balance; saved with the next save.
    public void AddScores(int scores)
    {
        UserData.scores += scores;
    }

    public void SpendScores(int scores)
    {
        UserData.scores -= scores;
    }

    // The mode's top score keeps the highest value.
    public void UpdateTopScore(int score, GameMod mode)
    {
        switch (mode)
        {
            case GameMod.TurnsMod:
                if (score > UserData.turnModTopScores)
                    UserData.turnModTopScores = score;
                break;
            case GameMod.TimeMod:
                if (score > UserData.timeModTopScores)
                    UserData.timeModTopScores = score;
                break;
            case GameMod.DzenMod:
                if (score > UserData.dzenModTopScores)
                    UserData.dzenModTopScores = score;
                break;
        }
    }
    #endregion Scores

    #region Tutorial&Boosters
    public void EndTutorial()
    {
        UserData.isTutorial = false;
        SaveData();
        // UITutorial blocked the HUD while the tutorial ran.
        MonoSingleton<UIHUD>.Instance.UnblockHUD();
    }

    public void AddBombBooster(int count)
    {
        UserData.bombBoosterCount += count;
        SaveData();
        MonoSingleton<UIHUD>.Instance.UpdateBoosterTexts();
        FindObjectOfType<ClearTilesOfTypeBuster>().UpdateCount();
    }

    public void AddShuffleBooster(int count)
    {
        UserData.shuffleBoosterCount += count;
        SaveData();
        MonoSingleton<UIHUD>.Instance.UpdateBoosterTexts();
        FindObjectOfType<RefreshFieldBuster>().UpdateCount();
    }

    private void BusterUsed_Handler(GameEvent gameEvent, object sender)
    {
        switch ((BusterType)gameEvent.intParam)
        {
            case BusterType.ShuffleBooster:
                UserData.shuffleBoosterCount--;
                UserData.isShuffleBoosterUsed = true;
                break;
            case BusterType.BombBooster:
                UserData.bombBoosterCount--;
                UserData.isBombBoosterUsed = true;
                break;
        }
        SaveData();
        // The HUD may have read the count before this handler ran, so it is refreshed here.
        MonoSingleton<UIHUD>.Instance.UpdateBoosterTexts();
    }
    #endregion Tutorial&Boosters
}
