using System;
using System.IO;
using EventSystem;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// EventManager, the singletons and the engine are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets a data folder of its own, an empty cloud and the host's scene, played with the
/// player's input.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataPath = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        Application.persistentDataPath = dataPath;
        SavedGameClient.ClearAll();
        UnityEngine.Random.InitState(7);
    }

    public void Dispose()
    {
        Engine.Unload();
        EventManager.UnsubscribeAll();
        Directory.Delete(dataPath, true);
    }

    protected static UserData Data => MonoSingleton<UserDataControl>.Instance.UserData;

    protected static GameplayManager Gameplay => MonoSingleton<GameplayManager>.Instance;

    /// <summary>
    /// Saves user data and settings as an earlier session would have left them.
    /// </summary>
    protected void Saved(Action<UserData> user = null, Action<Settings> settings = null)
    {
        var data = ScriptableObject.CreateInstance<UserData>();
        data.isTutorial = false;
        user?.Invoke(data);
        File.WriteAllText(Path.Combine(dataPath, "UserData.json"), JsonUtility.ToJson(data));
        var stored = new Settings();
        settings?.Invoke(stored);
        File.WriteAllText(Path.Combine(dataPath, "Settings.json"), JsonUtility.ToJson(stored));
    }

    /// <summary>
    /// Starts the game and plays the intro to the start window.
    /// </summary>
    protected static void Launch()
    {
        Scene.Load();
        Scene.Settle();
    }

    /// <summary>
    /// Launches and closes the start window with Start.
    /// </summary>
    protected static void Play()
    {
        Launch();
        Click("Start");
    }

    protected static void Click(string name)
    {
        Assert.True(Scene.Click(name), name);
        Scene.Settle();
    }

    protected static void Drag(params int[] cells)
    {
        Scene.Drag(cells);
        Scene.Settle();
    }

    protected static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<TMPro.TMP_Text>().text;
    }

    protected static bool IsOpen(string id)
    {
        return GameObject.Find(id) != null;
    }

    /// <summary>
    /// Lays out the board by sprites, a string a row from y = 4 down to y = 0 (letters A to E).
    /// </summary>
    protected static void Board(params string[] rows)
    {
        var sprites = MonoSingleton<ResourceManager>.Instance.TileSprites;
        for (int y = 0; y < rows.Length; y++)
            for (int x = 0; x < rows[y].Length; x++)
                Scene.TileAt(x, rows.Length - 1 - y).SetSprite(sprites[rows[y][x] - 'A']);
    }
}
