/*
 * Drives the in-game heads-up display: it starts the game once the scene is up, then sets its info
 * panels, target-tile row, timer slider and booster buttons to match the gameplay manager's mode
 * and state. Start subscribes to event-manager messages and queues the StartGame coroutine, which
 * reads the stored mode number and passes it to the gameplay manager. A later StartGame event runs
 * Init, and StopGame clears the target tiles and the turns text. The start and stop handlers swap
 * their subscriptions, so only one of those two events is listened to at a time. The display
 * methods read current values from the gameplay manager and user data singletons instead of
 * keeping copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using EventSystem;

public class UIHUD : MonoSingleton<UIHUD>
{
    /// <summary>
    /// The target-tile widgets on screen, in the order of the gameplay manager's required tiles
    /// when they were built; GenerateRequiredTiles fills it and ClearUIRequiredTiles empties it.
    /// </summary>
    private List<UIRequiredTile> uIRequiredTiles = new List<UIRequiredTile>();

    [SerializeField]
    private OpenWindowButton settingsButton;
    [SerializeField]
    private OpenWindowButton storeButton;
    [SerializeField]
    private UIInfoTable currentInfoTable;
    [SerializeField]
    private UIInfoTable turnsInfoTable;
    [SerializeField]
    private UIInfoTable timeInfoTable;
    [SerializeField]
    private UIInfoTable dzenInfoTable;

    /// <summary>
    /// Cloned once per required tile into requiredTilesGameObject.
    /// </summary>
    [SerializeField]
    private UIRequiredTile requiredTilePrefab;
    [SerializeField]
    private GameObject requiredTilesGameObject;

    [SerializeField]
    private MyButton shuffleBoosterButton;
    [SerializeField]
    private Image shuffleCountImage;
    [SerializeField]
    private Image bombCountImage;

    [SerializeField]
    private MyButton bombBoosterButton;

    [SerializeField]
    private TMP_Text bombBoosterText;
    [SerializeField]
    private TMP_Text shuffleBoosterText;

    /// <summary>
    /// Shown only in turns mode, where Init sets its range from the gameplay manager's LeftTime.
    /// </summary>
    [SerializeField]
    private Slider sliderTimer;

    /// <summary>
    /// An extra block on the booster buttons, checked alongside the gameplay manager's booster
    /// state and the UI mode in UpdateBoostersButton.
    /// </summary>
    private bool boostersBlocked;

    public bool BoosterBlocked
    {
        get
        {
            return boostersBlocked;
        }

        set
        {
            boostersBlocked = value;
            // Refreshing here keeps the buttons' look in step with the flag without a separate
            // call.
            UpdateBoostersButton();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Only StartGame is subscribed here; StopGame is subscribed once a game starts and swapped
        // back when it stops.
        EventManager.Subscribe("StartGame", GameStarted_Handler);
        EventManager.Subscribe("IncreaseLevel", IncreaseLevel_Handler);
        EventManager.Subscribe("BusterUsed", BusterUsed);
        EventManager.Subscribe("WindowOpened", OnWindowOpened);
        EventManager.Subscribe("WindowClosed", OnWindowClosed);

        shuffleBoosterButton.onClick.AddListener(ShuffleBoosterButton_Handler);
        bombBoosterButton.onClick.AddListener(BombBoosterButton_Handler);

        // Starting from a coroutine lets the game launch wait for the end of this frame.
        StartCoroutine(StartGame());
    }

    /// <summary>
    /// StopGame is removed too because it stays subscribed for as long as a game is running.
    /// </summary>
    protected override void OnDestroy()
    {
        shuffleBoosterButton.onClick.RemoveListener(ShuffleBoosterButton_Handler);
        bombBoosterButton.onClick.RemoveListener(BombBoosterButton_Handler);

        EventManager.Unsubscribe("BusterUsed", BusterUsed);
        EventManager.Unsubscribe("StartGame", GameStarted_Handler);
        EventManager.Unsubscribe("StopGame", GameStoped_Handler);
        EventManager.Unsubscribe("IncreaseLevel", IncreaseLevel_Handler);
        EventManager.Unsubscribe("WindowOpened", OnWindowOpened);
        EventManager.Unsubscribe("WindowClosed", OnWindowClosed);

        base.OnDestroy();
    }

    IEnumerator StartGame()
    {
        // Waits until the end of the current frame before touching the other singletons.
        yield return new WaitForEndOfFrame();

        try
        {
            // Saved user data is loaded from UserData.json only if it has not been loaded yet; an
            // exception is logged and the game still starts.
            if (!MonoSingleton<UserDataControl>.Instance.DataWasLoaded)
            {
                MonoSingleton<GooglePlaySocialManager>.Instance.LoadData("UserData.json");
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex);
        }

        // Maps the stored mode number: 0 is TurnsMod, 1 is TimeMod, 2 is DzenMod, and any other
        // value keeps the TurnsMod default.
        GameMod gameMod = GameMod.TurnsMod;

        if (MonoSingleton<SettingsControl>.Instance.Settings.currentMode == 0)
        {
            gameMod = GameMod.TurnsMod;
        }
        else if (MonoSingleton<SettingsControl>.Instance.Settings.currentMode == 1)
        {
            gameMod = GameMod.TimeMod;
        }
        else if (MonoSingleton<SettingsControl>.Instance.Settings.currentMode == 2)
        {
            gameMod = GameMod.DzenMod;
        }

        MonoSingleton<GameplayManager>.Instance.StartGame(gameMod);

        yield return null;
    }

    /// <summary>
    /// Lays the target tiles out in one row, 180 units apart, centred on the container.
    /// Example: 5 tiles give a row count of 2, so the offsets are -360, -180, 0, 180, 360.
    /// </summary>
    private void GenerateRequiredTiles()
    {
        List<RequiredTile> requiredTiles = MonoSingleton<GameplayManager>.Instance.RequiredTiles;
        Vector3 requiredTilesPosition = (requiredTilesGameObject.transform as RectTransform).localPosition;
        float requiredTilePrefabMinXPosition = (requiredTilePrefab.transform as RectTransform).rect.width;
        Vector3 preScale = (requiredTilePrefab.transform as RectTransform).localScale;
        int index = 0;

        // Half a step for an even count: 4 tiles give 1.5, so the offsets are -270 to 270.
        float currentTilesCountOnTheRow = (requiredTiles.Count - 1) / 2f;

        // Three tiles, for example, give a centre of 1 and offsets of -180, 0 and 180; an empty
        // list creates nothing.
        foreach (RequiredTile requiredTile in requiredTiles)
        {
            UIRequiredTile uIRequiredTile = Instantiate(requiredTilePrefab, requiredTilesGameObject.transform);
            uIRequiredTile.SetUpTile(requiredTile.sprite, requiredTile.count);
            uIRequiredTiles.Add(uIRequiredTile);
            (uIRequiredTile.transform as RectTransform).localPosition = Vector3.zero;

            RectTransform tr = (uIRequiredTile.transform as RectTransform);
            tr.localPosition = tr.localPosition + new Vector3(180 * (index - currentTilesCountOnTheRow), 0);
            index++;
        }
    }

    /// <summary>
    /// Refreshes counts on the existing widgets without rebuilding them: each widget finds its tile
    /// by the sprite it shows, and a widget whose sprite matches no required tile keeps its old
    /// count.
    /// </summary>
    public void UpdateUIRequiredTiles()
    {
        foreach (UIRequiredTile uIRequiredTile in uIRequiredTiles)
        {
            RequiredTile requiredTile = MonoSingleton<GameplayManager>.Instance.FindRequiredTile(uIRequiredTile.tileImage.sprite);

            if (requiredTile != null)
            {
                uIRequiredTile.SetUpTile(requiredTile.sprite, requiredTile.count);
            }
        }
    }

    private void ClearUIRequiredTiles()
    {
        foreach (UIRequiredTile uIRequiredTile in uIRequiredTiles)
            Destroy(uIRequiredTile.gameObject);

        // A new list is assigned so the next GenerateRequiredTiles starts empty; Destroy removes
        // the objects at the end of the frame.
        uIRequiredTiles = new List<UIRequiredTile>();
    }

    /// <summary>
    /// Only interactivity changes here; UpdateBoostersButton also dims the button and count images.
    /// </summary>
    public void BlockBoosters()
    {
        bombBoosterButton.interactable = false;
        shuffleBoosterButton.interactable = false;
    }

    public void UnblockBoosters()
    {
        bombBoosterButton.interactable = true;
        shuffleBoosterButton.interactable = true;
    }

    public void SetScoresText(int scores)
    {
        // Unity's existence check skips a table whose text field is unassigned.
        if (currentInfoTable.scoresText)
        {
            currentInfoTable.scoresText.text = scores.ToString();
        }
    }

    public void SetTurnsText(int turns)
    {
        if (currentInfoTable.turnsText)
        {
            currentInfoTable.turnsText.text = turns.ToString();
        }
    }

    /// <summary>
    /// Blocks and dims both boosters while a booster is in use, while BoosterBlocked is set, or
    /// whenever the UI is not in gameplay; otherwise it enables them at full opacity. Only alpha
    /// changes, so any tint set elsewhere stays.
    /// </summary>
    public void UpdateBoostersButton()
    {
        if (MonoSingleton<GameplayManager>.Instance.IsUsingBooster || boostersBlocked || !MonoSingleton<UIControl>.Instance.IsGameplay)
        {
            BlockBoosters();

            // 128/255 is about 0.5, so the image shows at half opacity.
            bombBoosterButton.image.color = new Color(
            bombBoosterButton.image.color.r,
            bombBoosterButton.image.color.g,
            bombBoosterButton.image.color.b,
            128 / 255f);

            shuffleBoosterButton.image.color = new Color(
            shuffleBoosterButton.image.color.r,
            shuffleBoosterButton.image.color.g,
            shuffleBoosterButton.image.color.b,
            128 / 255f);

            bombCountImage.color = new Color(
            bombCountImage.color.r,
            bombCountImage.color.g,
            bombCountImage.color.b,
            128 / 255f);

            shuffleCountImage.color = new Color(
            shuffleCountImage.color.r,
            shuffleCountImage.color.g,
            shuffleCountImage.color.b,
            128 / 255f);
        }
        else
        {
            UnblockBoosters();

            bombBoosterButton.image.color = new Color(
            bombBoosterButton.image.color.r,
            bombBoosterButton.image.color.g,
            bombBoosterButton.image.color.b,
            1f);

            shuffleBoosterButton.image.color = new Color(
            shuffleBoosterButton.image.color.r,
            shuffleBoosterButton.image.color.g,
            shuffleBoosterButton.image.color.b,
            1f);

            bombCountImage.color = new Color(
            bombCountImage.color.r,
            bombCountImage.color.g,
            bombCountImage.color.b,
            1f);

            shuffleCountImage.color = new Color(
            shuffleCountImage.color.r,
            shuffleCountImage.color.g,
            shuffleCountImage.color.b,
            1f);
        }
    }

    /// <summary>
    /// Counts are read straight from user data, so this has to run again after they change;
    /// BusterUsed does that.
    /// </summary>
    public void UpdateBoosterTexts()
    {
        bombBoosterText.text = MonoSingleton<UserDataControl>.Instance.UserData.bombBoosterCount.ToString();
        shuffleBoosterText.text = MonoSingleton<UserDataControl>.Instance.UserData.shuffleBoosterCount.ToString();
    }

    /// <summary>
    /// In turns mode this sets the slider's range; in time mode there is no slider, so the value is
    /// written as text with its fraction dropped, e.g. 12.7 shows 12. DzenMod ignores the call.
    /// </summary>
    public void ResetMaxValueSliderTimer(float value)
    {
        switch (MonoSingleton<GameplayManager>.Instance.CurrentGameMod)
        {
            case GameMod.TurnsMod:
                sliderTimer.maxValue = value;
                break;

            case GameMod.TimeMod:
                if (currentInfoTable.timeText)
                {
                    currentInfoTable.timeText.text = ((int)value).ToString();
                }
                break;
        }
    }

    /// <summary>
    /// Same split as ResetMaxValueSliderTimer: turns mode moves the slider, time mode writes the
    /// truncated number and DzenMod does nothing.
    /// </summary>
    public void UpdateSliderTimer(float value)
    {
        switch (MonoSingleton<GameplayManager>.Instance.CurrentGameMod)
        {
            case GameMod.TurnsMod:
                sliderTimer.value = value;
                break;

            case GameMod.TimeMod:
                if (currentInfoTable.timeText)
                {
                    currentInfoTable.timeText.text = ((int)value).ToString();
                }
                break;
        }
    }

    /// <summary>
    /// Disables the settings and store buttons as well as both boosters, dimming only the count
    /// images and leaving the button images as they are.
    /// </summary>
    public void BlockHUD()
    {
        if (settingsButton == null)
        {
            Debug.LogError("NULL");
        }
        else
        {
            if (settingsButton.button == null)
            {
                Debug.LogError("NULL2");
            }
        }
        settingsButton.button.interactable = false;
        storeButton.button.interactable = false;
        bombBoosterButton.interactable = false;
        shuffleBoosterButton.interactable = false;

        shuffleCountImage.color = new Color(
        shuffleCountImage.color.r,
        shuffleCountImage.color.g,
        shuffleCountImage.color.b,
        128 / 255f);

        bombCountImage.color = new Color(
        bombCountImage.color.r,
        bombCountImage.color.g,
        bombCountImage.color.b,
        128 / 255f);
    }

    /// <summary>
    /// Re-enables all four buttons without checking BoosterBlocked or booster use; those rules are
    /// only applied again by UpdateBoostersButton.
    /// </summary>
    public void UnblockHUD()
    {
        settingsButton.button.interactable = true;
        storeButton.button.interactable = true;
        bombBoosterButton.interactable = true;
        shuffleBoosterButton.interactable = true;

        shuffleCountImage.color = new Color(
        shuffleCountImage.color.r,
        shuffleCountImage.color.g,
        shuffleCountImage.color.b,
        1f);

        bombCountImage.color = new Color(
        bombCountImage.color.r,
        bombCountImage.color.g,
        bombCountImage.color.b,
        1f);
    }

    /// <summary>
    /// Sets the HUD up for the gameplay manager's current mode: shows one info table, hides the
    /// others and points currentInfoTable at it, then builds the target tiles and fills scores,
    /// turns, time and booster counts. The mode switch has to come first because every later step
    /// writes through currentInfoTable.
    /// </summary>
    public void Init()
    {
        switch (MonoSingleton<GameplayManager>.Instance.CurrentGameMod)
        {
            case GameMod.TurnsMod:
                timeInfoTable.gameObject.SetActive(false);
                dzenInfoTable.gameObject.SetActive(false);
                turnsInfoTable.gameObject.SetActive(true);
                sliderTimer.gameObject.SetActive(true);
                currentInfoTable = turnsInfoTable;
                sliderTimer.maxValue = MonoSingleton<GameplayManager>.Instance.LeftTime;
                // Turns mode starts the slider full, at LeftTime.
                sliderTimer.value = sliderTimer.maxValue;
                break;
            case GameMod.TimeMod:
                timeInfoTable.gameObject.SetActive(true);
                dzenInfoTable.gameObject.SetActive(false);
                turnsInfoTable.gameObject.SetActive(false);
                sliderTimer.gameObject.SetActive(false);
                currentInfoTable = timeInfoTable;
                break;
            case GameMod.DzenMod:
                timeInfoTable.gameObject.SetActive(false);
                dzenInfoTable.gameObject.SetActive(true);
                turnsInfoTable.gameObject.SetActive(false);
                sliderTimer.gameObject.SetActive(false);
                currentInfoTable = dzenInfoTable;
                break;
        }

        // Widgets are appended to uIRequiredTiles, so tiles from a previous game must already be
        // removed, which the StopGame handler does.
        GenerateRequiredTiles();

        SetScoresText(MonoSingleton<GameplayManager>.Instance.Scores);
        SetTurnsText(MonoSingleton<GameplayManager>.Instance.Turns);
        if (currentInfoTable.timeText)
        {
            // Only the whole part of LeftTime is shown.
            currentInfoTable.timeText.text = ((int)MonoSingleton<GameplayManager>.Instance.LeftTime).ToString();
        }

        UpdateBoosterTexts();
    }

    /// <summary>
    /// Only the turns text goes back to 0; scores and time stay until Init writes them again.
    /// </summary>
    private void ClearTexts()
    {
        if (currentInfoTable.turnsText)
        {
            currentInfoTable.turnsText.text = 0.ToString();
        }
    }

    private void GameStarted_Handler(GameEvent gameEvent, object sender)
    {
        // Swapping to StopGame here, and back in the stop handler, keeps Init and the cleanup
        // strictly alternating.
        EventManager.Unsubscribe("StartGame", GameStarted_Handler);
        EventManager.Subscribe("StopGame", GameStoped_Handler);

        Init();
    }

    private void GameStoped_Handler(GameEvent gameEvent, object sender)
    {
        EventManager.Unsubscribe("StopGame", GameStoped_Handler);
        EventManager.Subscribe("StartGame", GameStarted_Handler);

        ClearTexts();
        ClearUIRequiredTiles();
    }

    /// <summary>
    /// Widgets are not rebuilt on a new level, so only those whose sprites are still required get
    /// new counts.
    /// </summary>
    private void IncreaseLevel_Handler(GameEvent gameEvent, object sender)
    {
        SetScoresText(MonoSingleton<GameplayManager>.Instance.Scores);
        SetTurnsText(MonoSingleton<GameplayManager>.Instance.Turns);
        UpdateUIRequiredTiles();
    }

    /// <summary>
    /// Shows or hides the settings and store buttons by activating their objects, apart from the
    /// interactable state that BlockHUD controls.
    /// </summary>
    public void OnButtons()
    {
        settingsButton.gameObject.SetActive(true);
        storeButton.gameObject.SetActive(true);
    }

    public void OffButtons()
    {
        settingsButton.gameObject.SetActive(false);
        storeButton.gameObject.SetActive(false);
    }

    private void BusterUsed(GameEvent gameEvent, object sender)
    {
        UpdateBoosterTexts();
    }

    private void ShuffleBoosterButton_Handler()
    {
    }

    private void BombBoosterButton_Handler()
    {
    }

    private void OnWindowOpened(GameEvent gameEvent, object sender)
    {
    }


    private void OnWindowClosed(GameEvent gameEvent, object sender)
    {
    }
}
