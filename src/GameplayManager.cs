/*
 * Runs one play session of a grid match game: StartGame sets the mode, the turn and time budgets
 * and a target count for every tile sprite, and the drag and match events then drive the timer,
 * the scores and those targets. Each batch of matched tiles lowers the targets, and when all reach
 * zero the game pauses, a popup in the timed modes or an immediate call in DzenMod leads into
 * IncreaseLevel, and the targets are re-rolled. Running out of turns, or running out of time in
 * TimeMod with targets left, runs Lose, which calls StopGame and offers a restart in the same
 * mode. State shared across these paths is the required-tile list, the Timer on this object and
 * the score counters.
 */
using EventSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public sealed class GameplayManager : MonoSingleton<GameplayManager>
{
    #region --PARAMETRS--
    /// <summary>
    /// Set from the sender of StartDraggingTile and cleared by StopDraggingTile; Tile reads it to
    /// decide which tile an entered neighbour swaps with.
    /// </summary>
    private Tile draggingTile;
    /// <summary>
    /// Remaining moves: set to baseTurns by StartGame, lowered by SpendTurn and raised by baseTurns
    /// on each TurnsMod level-up.
    /// </summary>
    [SerializeField] private short turns;
    /// <summary>
    /// Assigned only in the TurnsMod and TimeMod branches of StartGame, so DzenMod keeps whatever
    /// value the previous session left.
    /// </summary>
    private float leftTime;
    private Timer timer;

    /// <summary>
    /// One entry per sprite from ResourceManager; StopGame replaces it with an empty list, which
    /// matters because SetRequiredTiles appends.
    /// </summary>
    private List<RequiredTile> requiredTiles = new List<RequiredTile>();
    [SerializeField] private short requiredTilesCount = 5;
    private List<Sprite> possibleSprites = new List<Sprite>();

    private GameMod currentGameMod;
    private bool isGameStarted;
    private bool isPaused;

    private bool isUsingBooster;
    [SerializeField] private short baseTurns = 10;
    [SerializeField] private float baseTimeInTurnMod = 10f;
    [SerializeField] private float baseTimeInTimeMod = 60f;
    /// <summary>
    /// Bonus points per remaining turn (TurnsMod) or per remaining rounded second (TimeMod), used
    /// both in IncreaseLevel and in the popup amount.
    /// </summary>
    [SerializeField] private int turnBonusCoef;
    [SerializeField] private int timeBonusCoef;

    #region --GET SET--
    public Tile DraggingTile { get => draggingTile; }
    public GameMod CurrentGameMod { get => currentGameMod; }
    public List<RequiredTile> RequiredTiles { get => requiredTiles; }

    public bool IsUsingBooster
    {
        get => isUsingBooster;
        set
        {
            isUsingBooster = value;
            MonoSingleton<UIHUD>.Instance.UpdateBoostersButton();
        }
        
    }

    public bool IsPaused { get => isPaused; }
    public float LeftTime { get => leftTime; }

    /// <summary>
    /// True when no entry has a count above zero, so an empty list also counts as collected; after
    /// StopGame this makes SpendTurn and the match handler do nothing.
    /// </summary>
    public bool IsRequiredTilesCollected
    {
        get
        {
            foreach (RequiredTile requuredTile in requiredTiles)
                if (requuredTile.count > 0)
                    return false;
            return true;
        }
    }
    #endregion

    #endregion

    #region --MAIN METHODS--
    private void Start()
    {
        // The Timer must sit on the same GameObject, since StartGame and the handlers use it
        // without a null check.
        timer = GetComponent<Timer>();
        possibleSprites.AddRange(MonoSingleton<ResourceManager>.Instance.TileSprites);
        EventManager.Subscribe("StartDraggingTile", StartDraggingTile_Handler);
        EventManager.Subscribe("StopDraggingTile", StopDraggingTile_Handler);
        EventManager.Subscribe("TileMatched", TileMatched_Handler);
    }
    protected override void OnDestroy()
    {
        EventManager.Unsubscribe("StartDraggingTile", StartDraggingTile_Handler);
        EventManager.Unsubscribe("StopDraggingTile", StopDraggingTile_Handler);
        EventManager.Unsubscribe("TileMatched", TileMatched_Handler);
        base.OnDestroy();
    }
    /// <summary>
    /// Ignored while a game runs, so a restart only works after StopGame has cleared isGameStarted.
    /// </summary>
    public void StartGame(GameMod gameMod)
    {
        if (isGameStarted)
            return;
        currentLevel = 1;
        UnpauseGame();
        MonoSingleton<AudioControl>.Instance.StopMusic();
        currentGameMod = gameMod;
        scores = 0;
        scoresByLevel = 0;
        gotenScores = 0;
        turns = baseTurns;
        switch (gameMod)
        {
            case GameMod.TurnsMod:
                leftTime = baseTimeInTurnMod;
                SetRequiredTiles();
                // TurnsMod announces its mode after building the targets; the other two modes
                // announce theirs before doing so.
                EventManager.Notify(new GameEvent("StartTurnMod", true), this);
                break;
            case GameMod.TimeMod:
                EventManager.Notify(new GameEvent("StartTimeMod", true), this);
                leftTime = baseTimeInTimeMod;
                SetRequiredTiles();
                break;
            case GameMod.DzenMod:
                EventManager.Notify(new GameEvent("StartDzenMod", true), this);
                SetRequiredTiles();
                break;
            default:
                break;
        }
        // This only sets and displays the starting value; the countdown starts on the first drag
        // in StartDraggingTile_Handler.
        timer.ResetTimer(leftTime);
        EventManager.Notify(new GameEvent("StartGame"), this);
        // Set last, so listeners of StartGame still see the game as not started.
        isGameStarted = true;
    }
    public void PauseGame() => isPaused = true;
    public void UnpauseGame() => isPaused = false;
    /// <summary>
    /// Ends a session: the StopGame event carries the final score and the mode name, ResetTimer
    /// stops a running countdown, and the targets are emptied before the user data is saved.
    /// </summary>
    public void StopGame()
    {
        if (!isGameStarted)
            return;
        isGameStarted = false;
        MonoSingleton<AudioControl>.Instance.StopMusic();
        EventManager.Notify(new GameEvent("StopGame", scores, currentGameMod.ToString()), this);
        timer.ResetTimer(leftTime);
        requiredTiles = new List<RequiredTile>();
        MonoSingleton<UserDataControl>.Instance.SaveData();
    }
    #endregion

    #region --LEVEL AND SCORES AND TURNS--
    private int scores;
    /// <summary>
    /// Points earned during the current level; IncreaseLevel adds it to gotenScores and zeroes it.
    /// </summary>
    private int scoresByLevel;
    private int gotenScores;
    private int currentLevel = 1;

    public int Scores { get => scores; }
    public int ScoresByLevel { get => scoresByLevel; }
    public int Turns { get => turns; }
    public float Time { get => leftTime; }

    /// <summary>
    /// Order matters: IncreaseRequiredTiles reads turns and the timer before the TurnsMod bonus adds
    /// more turns and the timer is reset.
    /// </summary>
    public void IncreaseLevel()
    {
        // TileMatched_Handler paused the game when the targets were met, so play resumes here.
        UnpauseGame();
        IncreaseRequiredTiles();
        currentLevel++;
        switch (currentGameMod)
        {
            case GameMod.TurnsMod:
                // With 4 turns left and a coefficient of 10 this adds 40 points, then the turns
                // grow by baseTurns, to 14 with the default of 10.
                AddScores(turns * turnBonusCoef);
                turns += baseTurns;
                timer.ResetTimer(baseTimeInTurnMod);
                break;
            case GameMod.TimeMod:
                // The timer is paused here, so this matches the amount shown in the popup; 7.6
                // seconds rounds to 8 before multiplying.
                AddScores((int)Mathf.Round(timer.time) * timeBonusCoef);
                timer.ResetTimer(baseTimeInTimeMod);
                break;
            default:
                break;
        }
        gotenScores += scoresByLevel;
        scoresByLevel = 0;
        // Random.Range with floats includes both ends, so roughly half of all level-ups request an
        // unmoveable tile.
        if (Random.Range(0f, 1f) >= 0.5f)
            EventManager.Notify(new GameEvent("CreateUnmoveableTile"), this);
        EventManager.Notify(new GameEvent("IncreaseLevel", currentLevel, currentGameMod.ToString()), this);
    }
    /// <summary>
    /// The parameter shadows the field, hence this.scores; every gain goes to the session total,
    /// the level total, the stored user data and the mode's top score.
    /// </summary>
    public void AddScores(int scores)
    {
        this.scores += scores;
        scoresByLevel += scores;
        MonoSingleton<UserDataControl>.Instance.AddScores(scores);
        MonoSingleton<UIHUD>.Instance.SetScoresText(this.scores);
        MonoSingleton<UserDataControl>.Instance.UpdateTopScore(this.scores, currentGameMod);
    }
    public void SpendTurn()
    {
        // Turns are counted only in TurnsMod and only while targets remain, so the move that
        // completes a level costs nothing once the targets are met.
        if (currentGameMod == GameMod.TurnsMod && !IsRequiredTilesCollected)
        {
            turns--;
            if (turns <= 0 && !IsRequiredTilesCollected)
                StartCoroutine(Lose());
            MonoSingleton<UIHUD>.Instance.SetTurnsText(turns);
        }
    }
    /// <summary>
    /// Blocks input and pauses for 1.3 seconds of scaled time before StopGame; the popup then shows
    /// the score StopGame left unchanged, and its callback restarts the same mode.
    /// </summary>
    private IEnumerator Lose()
    {
        // The level goes back to 1 before StopGame, so the restart from the popup starts at level
        // 1.
        currentLevel = 1;
        EventManager.Notify(new GameEvent("Lose"), this);
        EventManager.Notify(new GameEvent("BlockInput"), this);
        PauseGame();
        MonoSingleton<AudioControl>.Instance.StopMusic();
        yield return new WaitForSeconds(1.3f);
        StopGame();
        EventManager.Notify(new GameEvent("UnblockInput"), this);
        UnpauseGame();
        MonoSingleton<UIControl>.Instance.ShowInfoPopUp(new UIPopUp.PopupData($"lose", () => 
        {
            MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIInfoPopUp>().ID);   
            StartGame(currentGameMod);
                
        }, scores));
    }
    /// <summary>
    /// Called by Timer at zero. In TurnsMod the timer is a per-move limit, so expiry just ends the
    /// current drag; in TimeMod it is a loss only while targets remain; DzenMod ignores it.
    /// </summary>
    public void TimeIsOver()
    {
        switch (currentGameMod)
        {
            case GameMod.TurnsMod:
                EventManager.Notify(new GameEvent("StopDraggingTile"), this);
                break;
            case GameMod.TimeMod:
                if (!IsRequiredTilesCollected)
                    StartCoroutine(Lose());
                break;
            default:
                break;
        }
    }
    #endregion

    #region --MANAGING TILES--
    /// <summary>
    /// Every possible sprite gets a target of requiredTilesCount, 5 by default.
    /// </summary>
    private void SetRequiredTiles()
    {
        foreach (var sprite in possibleSprites)
            requiredTiles.Add(new RequiredTile(sprite, requiredTilesCount));
    }
    /// <summary>
    /// A null entry, for a sprite with no target, is ignored. While a target is above zero, each
    /// tile lowers it by one and earns one point; otherwise the count is pinned at zero and no
    /// points are given.
    /// </summary>
    private void CollectRequiredTile(RequiredTile requiredTile)
    {
        if (requiredTile != null)
        {
            if (requiredTile.count > 0 && !IsRequiredTilesCollected)
            {
                requiredTile.count--;
                AddScores(1);
            }
            else
                requiredTile.count = 0;
            MonoSingleton<UIHUD>.Instance.UpdateUIRequiredTiles();
        }
    }
    /// <summary>
    /// Matches by sprite name, not by reference, with a linear scan; the sprite must not be null,
    /// and null is returned when no target uses that name.
    /// </summary>
    public RequiredTile FindRequiredTile(Sprite sprite)
    {
        foreach (var requiredTile in requiredTiles)
            if (sprite.name == requiredTile.sprite.name)
                return requiredTile;
        return null;
    }
    #endregion

    #region --MANAGING REQUIRED TILES--
    /// <summary>
    /// Called by IncreaseLevel before the TurnsMod bonus. It calls ResetCount on every target,
    /// picks how many targets to raise from the turns or seconds left (random 2 to 5 in DzenMod),
    /// then raises that many distinct random targets. For example, 4 turns left gives 3 targets,
    /// each raised by 2 or 3.
    /// </summary>
    private void IncreaseRequiredTiles()
    {
        ResetRequiredTiles();
        int tilesToIncrease = 0;
        switch (currentGameMod) 
        { 
            case GameMod.TurnsMod:
                // Float ratios, as in TimeMod: the branches amount to turns in [1,2], [3,5], [6,10]
                // or at least 11.
                if ((float)turns / baseTurns >= 1f / baseTurns && (float)turns / baseTurns <= 2f / baseTurns)
                    tilesToIncrease = 2;
                else if ((float)turns / baseTurns >= 3f / baseTurns && (float)turns / baseTurns <= 5f / baseTurns)
                    tilesToIncrease = 3;
                else if ((float)turns / baseTurns >= 6f / baseTurns && (float)turns / baseTurns <= 10f / baseTurns)
                    tilesToIncrease = 4;
                else if ((float)turns / baseTurns >= 11f / baseTurns)
                    tilesToIncrease = 5;
                break;
            case GameMod.TimeMod:
                // Float ratios: the branches amount to the time left on the timer in [1,2], [3,5],
                // [6,10] or at least 11 seconds. Values in the gaps or below 1 leave tilesToIncrease at 0.
                if (timer.time / baseTimeInTimeMod >= 1f / baseTimeInTimeMod && timer.time / baseTimeInTimeMod <= 2f / baseTimeInTimeMod)
                    tilesToIncrease = 2;
                else if (timer.time / baseTimeInTimeMod >= 3f / baseTimeInTimeMod && timer.time / baseTimeInTimeMod <= 5f / baseTimeInTimeMod)
                    tilesToIncrease = 3;
                else if (timer.time / baseTimeInTimeMod >= 6f / baseTimeInTimeMod && timer.time / baseTimeInTimeMod <= 10f / baseTimeInTimeMod)
                    tilesToIncrease = 4;
                else if (timer.time / baseTimeInTimeMod >= 11f / baseTimeInTimeMod)
                    tilesToIncrease = 5;
                break;
            case GameMod.DzenMod:
                tilesToIncrease = Random.Range(2, 6);
                break;
        }
        // A pool of untouched indexes; removing each pick keeps one target from being raised twice
        // in a level.
        List<int> indexesToIncrease = new List<int>();
        for (int i = 0; i < requiredTiles.Count; i++)
            indexesToIncrease.Add(i);
        for (int i = 0; i < tilesToIncrease; i++) 
        {
            // 2 or 3 targets get a rate of 2 or 3; 4 or 5 targets get a rate from 1 to 4 (integer
            // Random.Range excludes its maximum).
            int increaseRate = 0;
            if (tilesToIncrease >= 2 && tilesToIncrease <= 3)
                increaseRate = Random.Range(2, 4);
            else if (tilesToIncrease > 3)
                increaseRate = Random.Range(1, 5);
            int indexToIncrease = Random.Range(0, indexesToIncrease.Count);
            // If more targets are requested than exist, the pool empties, Random.Range(0, 0)
            // returns 0, and this branch logs an error instead of indexing.
            if (indexToIncrease < indexesToIncrease.Count)
            {
                requiredTiles[indexesToIncrease[indexToIncrease]].IncreaseAndResetCount(increaseRate);
                indexesToIncrease.RemoveAt(indexToIncrease);
                Debug.Log($"[Index increased and removed from 'indexesToEncrease': {indexToIncrease}] [Increase rate: {increaseRate}]");
            }
            else
                Debug.LogError("INDEX IS OUT OF RANGE!", this);
        }
        EventManager.Notify(new GameEvent("LevelEncreased"), this);
    }
    private void ResetRequiredTiles()
    {
        foreach (var requiredTile in requiredTiles)
            requiredTile.ResetCount();
    }
    #endregion

    #region --EVENT HANDLERS--
    /// <summary>
    /// The sender is the pressed Tile. Its neighbours are refreshed so swap checks use its current
    /// address. Outside the tutorial, TurnsMod restarts the per-move countdown on every drag, while
    /// TimeMod starts the shared countdown only once.
    /// </summary>
    private void StartDraggingTile_Handler(GameEvent gameEvent, object sender)
    {
        draggingTile = sender as Tile;
        draggingTile.UpdateAdjacentTiles();
        draggingTile.IsDraggingOne = true;
        if (MonoSingleton<UserDataControl>.Instance.UserData.isTutorial == false)
        {
            switch (currentGameMod)
            {
                case GameMod.TurnsMod:
                    timer.ResetTimer(leftTime);
                    timer.StartTimer();
                    break;
                case GameMod.TimeMod:
                    if (!timer.isStarted)
                        timer.StartTimer();
                    break;
            }
        }
    }
    /// <summary>
    /// A drag that swapped at least once sends EndTurn; in TurnsMod the timer is reset without
    /// being started, so it stays idle until the next drag.
    /// </summary>
    private void StopDraggingTile_Handler(GameEvent gameEvent, object sender)
    {
        if (draggingTile != null)
        {
            if (draggingTile.WasSwapped)
            {
                EventManager.Notify(new GameEvent("EndTurn"), this);
                draggingTile.WasSwapped = false;
            }
            draggingTile.IsDraggingOne = false;
            draggingTile = null;
            if (currentGameMod == GameMod.TurnsMod)
                timer.ResetTimer(baseTimeInTurnMod);
        }
    }
    /// <summary>
    /// objectParam must be a List&lt;Tile&gt;. When this batch meets the last target, the game
    /// pauses, which also freezes the timer, so the bonus shown in the popup equals the one
    /// IncreaseLevel later adds. ShowAD is sent with the upcoming level number.
    /// </summary>
    private void TileMatched_Handler(GameEvent gameEvent, object sender)
    {
        List<Tile> tiles = gameEvent.objectParam as List<Tile>;
        if (tiles != null && !IsRequiredTilesCollected)
        {
            foreach (var tile in tiles)
                CollectRequiredTile(FindRequiredTile(tile.Image.sprite));
            if (IsRequiredTilesCollected)
            {
                PauseGame();
                if (currentGameMod != GameMod.DzenMod)
                {
                    MonoSingleton<UIControl>.Instance.ShowImageInfoPopUp(new UIPopUp.PopupData("well_done", $"{(currentGameMod == GameMod.TimeMod ? "time_bonus" : "moves_bonus")}", () => 
                    { 
                        MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIImageInfoPopUp>().ID); 
                        EventManager.Notify(new GameEvent("ShowAD", currentLevel + 1), this);
                        IncreaseLevel(); 
                    }, MonoSingleton<ResourceManager>.Instance.crystal, currentGameMod == GameMod.TurnsMod ? turns * turnBonusCoef : (int)Mathf.Round(timer.time) * timeBonusCoef));
                }
                else
                {
                    EventManager.Notify(new GameEvent("ShowAD", currentLevel + 1), this);
                    IncreaseLevel();
                }
            }
        }
    }
    /// <summary>
    /// Waits, one frame per check, until the tile in every field cell is Idle, then levels up.
    /// </summary>
    private IEnumerator IncreaseLevelDzen()
    {
        for (int x = 0; x < MonoSingleton<Field>.Instance.Size.x; x++)
            for (int y = 0; y < MonoSingleton<Field>.Instance.Size.y; y++)
            {
                while (MonoSingleton<Field>.Instance.field[x, y].tile.currentAnimState != Tile.AnimState.Idle)
                {
                    yield return null;
                }
            }
        yield return null;
        IncreaseLevel();
    }
    #endregion
}
