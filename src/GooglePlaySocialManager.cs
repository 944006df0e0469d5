using System.Text;
using EventSystem;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Google Play Games: signs in at start and keeps the user data in a saved game.
/// </summary>
public class GooglePlaySocialManager : MonoSingleton<GooglePlaySocialManager>
{
    /// <summary>
    /// True from LoadData until the saved game has been read or has failed.
    /// </summary>
    public bool IsLoading { get; private set; }

    #region Start
    void Start()
    {
        PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(success =>
        {
            EventManager.Notify(new GameEvent(success ? "SignedIn" : "FailSignIn"), this);
        });
    }
    #endregion Start

    #region Load&Save
    /// <summary>
    /// Reads the saved game into UserData; sends "DataLoaded" or "FailDataLoading".
    /// </summary>
    public void LoadData(string fileName)
    {
        IsLoading = true;
        SavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
        savedGame.Open(fileName, (status, game) =>
        {
            if (status == SavedGameRequestStatus.Success)
            {
                savedGame.ReadBinaryData(game, DataRead);
            }
            else
            {
                DataRead(status, null);
            }
        });
    }

    private void DataRead(SavedGameRequestStatus status, byte[] data)
    {
        IsLoading = false;
        if (status != SavedGameRequestStatus.Success)
        {
            EventManager.Notify(new GameEvent("FailDataLoading"), this);
            return;
        }

        // An empty saved game has nothing to read; the local data stays.
        if (data.Length > 0)
        {
            JsonUtility.FromJsonOverwrite(Encoding.UTF8.GetString(data), MonoSingleton<UserDataControl>.Instance.UserData);
            // The boosters counted their charges at start, before the loaded data.
            FindObjectOfType<RefreshFieldBuster>().UpdateCount();
            FindObjectOfType<ClearTilesOfTypeBuster>().UpdateCount();
            MonoSingleton<UIHUD>.Instance.UpdateBoosterTexts();
        }
        MonoSingleton<UserDataControl>.Instance.DataWasLoaded = true;
        EventManager.Notify(new GameEvent("DataLoaded"), this);
    }

    /// <summary>
    /// Writes UserData to the saved game.
    /// </summary>
    public void SaveData(string fileName)
    {
        byte[] data = Encoding.UTF8.GetBytes(JsonUtility.ToJson(MonoSingleton<UserDataControl>.Instance.UserData));
        SavedGameClient savedGame = PlayGamesPlatform.Instance.SavedGame;
        savedGame.Open(fileName, (status, game) =>
        {
            if (status == SavedGameRequestStatus.Success)
            {
                savedGame.CommitUpdate(game, data);
            }
            else
            {
                Debug.Log(string.Format("Saving {0} failed: {1}", fileName, status), this);
            }
        });
    }
    #endregion Load&Save
}
