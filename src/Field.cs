/*
 * Builds and runs the match grid. On StartGame it destroys any previous cells and fills a size.x
 * by size.y grid of Cell instances under the background object, using either random sprites that
 * avoid equal neighbours or the fixed tutorialLevel layout. Each EndTurn starts ClearAllMatches,
 * which gathers matching tiles, animates and blanks them, then has FindNullTiles refill the blanks
 * column by column through GetNewSprite. IncreaseLevel and the shuffle booster run RefreshField to
 * re-roll every moveable tile, and CreateUnmoveableTile blocks random tiles up to a cap. The
 * sprite pool is loaded in Start, before any handler can build a field.
 */
using System.Collections;
using System.Collections.Generic;
using EventSystem;
using UnityEngine;
using UnityEngine.UI;

public sealed class Field : MonoSingleton<Field>
{
    /// <summary>
    /// Prefab instantiated once per grid position; its RectTransform size and x scale also set the
    /// spacing between cells.
    /// </summary>
    [SerializeField]
    public Cell cellPrefab;

    /// <summary>
    /// Grid dimensions in cells; every loop and neighbour bound in this class is taken from it.
    /// </summary>
    [SerializeField]
    private Vector2Int size;

    /// <summary>
    /// Sprite pool the tiles draw from; Start replaces it with ResourceManager.TileSprites, and the
    /// tutorial layout indexes into it.
    /// </summary>
    private List<Sprite> sprites = new List<Sprite>();
    private bool isFirstGenerating = true;
    /// <summary>
    /// Count of tiles turned unmoveable this game, reset to zero on StartGame and StopGame;
    /// Handler_CreateUnmoveableTile stops at maxUnmoveableSprites, so at most five per game.
    /// </summary>
    private short currentUnmoveableSprites = 0;
    private short maxUnmoveableSprites = 5;

    /// <summary>
    /// Grid of cells indexed [x, y], with x growing along local x and y along local y; each cell's
    /// adress equals its indices.
    /// </summary>
    public Cell[,] field;
    public Vector2Int Size
    {
        get
        {
            return size;
        }
    }

    /// <summary>
    /// Addresses still eligible to become unmoveable: every address is added during creation,
    /// ClearField empties the list, and it shrinks by one each time a tile is made unmoveable.
    /// </summary>
    private List<Vector2Int> possibleAdressesUnmoveable = new List<Vector2Int>();
    /// <summary>
    /// Tile at (0,3) that the tutorial starts from; set only by CreateTutorialFIeld.
    /// </summary>
    [HideInInspector]
    public Tile startTutorialTile;
    /// <summary>
    /// The three tiles that must all be in the matched set for ClearAllMatches to finish the
    /// tutorial.
    /// </summary>
    private List<Tile> tutorialTiles = new List<Tile>();
    /// <summary>
    /// Tile at (2,3) in the tutorial layout; its address is cached in endTutorialTileAdress.
    /// </summary>
    [HideInInspector]
    public Tile endTutorialTile;
    [HideInInspector]
    public Vector2Int endTutorialTileAdress;
    public GameObject background;

    /// <summary>
    /// Sprite indices for the tutorial field, read as tutorialLevel[x, y], so each written row is
    /// one column of the grid and both sizes must not exceed 5. Tracing it, (0,3), (2,2) and (2,4)
    /// hold index 0 while (2,3) holds 1, so (2,2), (2,3) and (2,4) would line up vertically if
    /// (2,3) held index 0.
    /// </summary>
    private int[,] tutorialLevel = new int[,]
    {
        {0, 1, 2, 0, 1 },
        {3, 2, 4, 3, 2 },
        {0, 3, 0, 1, 0 },
        {3, 4, 4, 2, 4 },
        {1, 3, 2, 4, 1 }
    };

    /// <summary>
    /// Loads the sprite pool before subscribing, so no StartGame handler can build a field before
    /// the sprites are known.
    /// </summary>
    private void Start()
    {
        sprites = MonoSingleton<ResourceManager>.Instance.TileSprites;
        EventManager.Subscribe("EndTurn", Handler_EndTurn); 
        EventManager.Subscribe("StartGame", Handler_StartGame);
        EventManager.Subscribe("StopGame", Handler_StopGame);
        EventManager.Subscribe("IncreaseLevel", Handler_IncreaseLevel);
        EventManager.Subscribe("CreateUnmoveableTile", Handler_CreateUnmoveableTile);
    }

    /// <summary>
    /// Drops every subscription made in Start so the event manager keeps no handler of a destroyed
    /// field, then runs the singleton base's own teardown.
    /// </summary>
    protected override void OnDestroy()
    {
        EventManager.Unsubscribe("EndTurn", Handler_EndTurn);
        EventManager.Unsubscribe("StartGame", Handler_StartGame);
        EventManager.Unsubscribe("StopGame", Handler_StopGame);
        EventManager.Unsubscribe("IncreaseLevel", Handler_IncreaseLevel);
        EventManager.Unsubscribe("CreateUnmoveableTile", Handler_CreateUnmoveableTile);
        base.OnDestroy();
    }

    /// <summary>
    /// Clears the old grid first so a rebuild never stacks new cells over old ones, then picks the
    /// layout from the saved tutorial flag.
    /// </summary>
    private void Init()
    {
        ClearField();
        if(!MonoSingleton<UserDataControl>.Instance.UserData.isTutorial)
        {
            CreateField();
        }
        else
        {
            CreateTutorialFIeld();
        }
        
    }

    #region Field creation

    // Creates the game field
    private void CreateField()
    {
        // Boosters stay blocked while cells are created and are released at the end, even when the
        // sprite list is null.
        MonoSingleton<UIHUD>.Instance.BoosterBlocked = true;
        if (sprites != null)
        {
            // Allocates a fresh array; cells from a previous build were already destroyed by
            // ClearField in Init.
            field = new Cell[size.x, size.y];
            
            // Cell step is the prefab rect scaled by its x scale plus a 3-unit gap on each axis; a
            // 100x100 prefab at scale 1 gives a step of 103, so cell (2,1) sits at offset (206,
            // 103) from the prefab's own local position.
            Vector2 cellSize = (cellPrefab.transform as RectTransform).rect.size * (cellPrefab.transform as RectTransform).localScale.x;
            cellSize.x += 3;
            cellSize.y += 3;
            // previousLeft[y] holds the sprite placed at (x-1, y); previousBelow holds the one
            // placed just before this cell, which is (x, y-1), or the top of the previous column
            // when y is 0.
            Sprite[] previousLeft = new Sprite[size.y];
            Sprite previousBelow = null;

            for (int x = 0; x < size.x; x++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    // Parented under background, so positions are local to it; rotation is copied
                    // from the prefab afterwards.
                    var cell = Instantiate(cellPrefab, background.transform);
                    var rt = cell.transform as RectTransform;
                    rt.localPosition = new Vector3(rt.localPosition.x + cellSize.x * x,
                        rt.localPosition.y + cellSize.y * y,
                        0);
                    rt.rotation = cellPrefab.transform.rotation;
                    field[x, y] = cell;
                    cell.adress = new Vector2Int(x, y);
                    cell.gameObject.name = string.Format("Cell {0},{1}", x, y);

                    // Picks from the pool minus the left and lower neighbours' sprites, so no two
                    // orthogonally adjacent cells start equal. With pool {A,B,C,D,E}, left A and
                    // below B, the pick is one of C, D and E. Removing a null or absent sprite
                    // leaves the list unchanged.
                    var differentSprites = new List<Sprite>();
                    differentSprites.AddRange(sprites);
                    differentSprites.Remove(previousLeft[y]);
                    differentSprites.Remove(previousBelow);
                    var sprite = differentSprites[Random.Range(0, differentSprites.Count)];
                    // The tile keeps its own copy of the address, which the tutorial checks and
                    // the GetNewSprite calls read.
                    cell.tile.adress = cell.adress;
                    cell.tile.SetSprite(sprite);
                    previousLeft[y] = sprite;
                    previousBelow = sprite;
                    // Every created cell starts as a candidate for becoming unmoveable.
                    possibleAdressesUnmoveable.Add(cell.adress);
                }
            }
        }
        else
        {
            Debug.LogError("The Sprites List is null! Check the FieldManager Sprites List in the Inspector!", this);
        }
        MonoSingleton<UIHUD>.Instance.BoosterBlocked = false;
    }

    // Creates the field for the tutorial
    public void CreateTutorialFIeld()
    {
        // Same grid construction as CreateField, but sprites come from tutorialLevel and
        // moveability is restricted afterwards.
        MonoSingleton<UIHUD>.Instance.BoosterBlocked = true;
        if (sprites != null)
        {
            field = new Cell[size.x, size.y];

            Vector2 cellSize = (cellPrefab.transform as RectTransform).rect.size * (cellPrefab.transform as RectTransform).localScale.x;
            cellSize.x += 3;
            cellSize.y += 3;
          

            for (int x = 0; x < size.x; x++)
            {
                for (int y = 0; y < size.y; y++)
                {
                    var cell = Instantiate(cellPrefab, background.transform);
                    var rt = cell.transform as RectTransform;
                    rt.localPosition = new Vector3(rt.localPosition.x + cellSize.x * x,
                        rt.localPosition.y + cellSize.y * y,
                        0);
                    rt.rotation = cellPrefab.transform.rotation;
                    field[x, y] = cell;
                    cell.adress = new Vector2Int(x, y);
                    cell.gameObject.name = string.Format("Cell {0},{1}", x, y);

                   
                    // The pool needs at least five sprites, because the largest index in
                    // tutorialLevel is 4.
                    var sprite = GetSpriteFromInt(tutorialLevel[x, y]);
                    cell.tile.adress = cell.adress;
                    cell.tile.SetSprite(sprite);
                    
                    possibleAdressesUnmoveable.Add(cell.adress);
                }
            }

            // Tutorial anchors are fixed grid positions, so the grid must be at least 3 wide and 5
            // tall for these lookups.
            startTutorialTile = field[0, 3].tile;
            tutorialTiles = new List<Tile>()
            {
                field[0,3].tile,
                field[2, 2].tile,
                field[2, 4].tile
            };
            endTutorialTile = field[2, 3].tile;
            endTutorialTileAdress = endTutorialTile.adress;

            // Only cells (0,3), (1,3) and (2,3) keep isMoveable; (2,2) and (2,4) are flagged
            // moveable-in-tutorial, which lets ClearAllMatches animate them even though isMoveable
            // is false.
            foreach (var item in field)
            {
                if (item.tile.adress != new Vector2Int(0, 3) && item.tile.adress != new Vector2Int(1, 3) && item.tile.adress != new Vector2Int(2, 3))
                {
                    item.tile.isMoveable = false;
                }

                if (item.tile.adress == new Vector2Int(2, 2) || item.tile.adress == new Vector2Int(2, 4))
                {
                    item.tile.isMoveableInTutorial = true;
                }
            }
        }
        else
        {
            Debug.LogError("The Sprites List is null! Check the FieldManager Sprites List in the Inspector!", this);
        }
        MonoSingleton<UIHUD>.Instance.BoosterBlocked = false;
    }

    // Resets the tutorial field
    public void RestartTutorial()
    {
        // Goes through Init, which rebuilds from the tutorial layout only while the saved tutorial
        // flag is still set.
        Init();
    }
    #endregion

    /// <summary>
    /// Maps a tutorialLevel value to the sprite at that index in the pool.
    /// </summary>
    private Sprite GetSpriteFromInt(int i)
    {
        return sprites[i];
    }

    /// <summary>
    /// Destroys each cell's game object; Unity completes Destroy at the end of the frame, and the
    /// array keeps the references until the next build replaces it.
    /// </summary>
    private void ClearField()
    {
        if (field != null)
        {
            foreach (var item in field)
            {
                if (field != null && item != null)
                    Destroy(item.gameObject);
            }
        }
        // The next creation pass refills the unmoveable candidates, so the list must start empty.
        possibleAdressesUnmoveable.Clear();
    }

    // Updates all sprites which are null
    private void UpdateSprites(int x, int yStart)
    {
        // Fills every blank tile from yStart to the top of column x. Cells above a blank may still
        // be blank when it is filled, and GetNewSprite then ignores them, because removing null
        // changes nothing.
        for (int j = yStart; j < size.y; j++)
        {
            Tile tile = field[x, j].tile;
            if (tile.Image.sprite == null)
            {
                // A blank unmoveable tile gets the shared unmoveable sprite instead of a random
                // one.
                if (!tile.isMoveable)
                {
                    tile.Image.sprite = MonoSingleton<ResourceManager>.Instance.UnmoveableSprite;
                }
                else
                {
                    tile.Image.sprite = GetNewSprite(tile.adress.x, tile.adress.y);
                }
                tile.PlayCreateAnimation();
            }
        }
    }

    // Updates the sprite if it is null
    private void UpdateSprite(int x, int y)
    {
        // Single-cell form of UpdateSprites, with the same rules.
        Tile tile = field[x, y].tile;
        if (tile.Image.sprite == null)
        {
            if (!tile.isMoveable)
            {
                tile.Image.sprite = MonoSingleton<ResourceManager>.Instance.UnmoveableSprite;
            }
            else
            {
                tile.Image.sprite = GetNewSprite(tile.adress.x, tile.adress.y);
            }
            tile.PlayCreateAnimation();
        }
    }

    // Returns new sprite out of given ones
    public Sprite GetNewSprite(int x, int y, Sprite excludeSprite = null)
    {
        // Starts from the full pool and removes excludeSprite and the current sprites of up to
        // four orthogonal neighbours; edge cells look only at neighbours that exist. At (0,2) on a
        // 5x5 grid it removes the sprites at (1,2), (0,1) and (0,3).
        var differentSprites = new List<Sprite>();
        differentSprites.AddRange(sprites);
        if (excludeSprite != null)
        {
            differentSprites.Remove(excludeSprite);
        }

        // left
        if (x > 0 && x < size.x - 1)
        {
            differentSprites.Remove(field[x - 1, y].tile.Image.sprite);
            differentSprites.Remove(field[x + 1, y].tile.Image.sprite);
        }
        else if (x == 0)
        {
            differentSprites.Remove(field[x + 1, y].tile.Image.sprite);
        }
        else if (x == size.x - 1)
        {
            differentSprites.Remove(field[x - 1, y].tile.Image.sprite);
        }

        // down
        if (y > 0 && y < size.y - 1)
        {
            differentSprites.Remove(field[x, y - 1].tile.Image.sprite);
            differentSprites.Remove(field[x, y + 1].tile.Image.sprite);
        }
        else if (y == 0)
        {
            differentSprites.Remove(field[x, y + 1].tile.Image.sprite);
        }
        else if (y == size.y - 1)
        {
            differentSprites.Remove(field[x, y - 1].tile.Image.sprite);
        }


        // When every sprite is excluded, for example a pool of four and four different neighbours,
        // it falls back to any pool sprite, which may repeat a neighbour.
        if (differentSprites.Count > 0)
        {
            return differentSprites[Random.Range(0, differentSprites.Count)];
        }
        else
        {
            return sprites[Random.Range(0, sprites.Count)];
        }
    }

    // Unblock all tiles (For tutorial finishing)
    public void UnblockTiles()
    {
        // Lifts the tutorial restriction from every tile; ClearAllMatches does the same when the
        // tutorial match succeeds.
        foreach (var item in field)
        {
            item.tile.isMoveable = true;
        }
    }

    // Finds tiles which matched
    private IEnumerator ClearAllMatches()
    {
        // Input and boosters stay blocked, and a timed game stays paused, until the whole
        // resolution below is done; the unblock calls at the end run on every path through the
        // method.
        MonoSingleton<UIHUD>.Instance.BlockBoosters();
        EventManager.Notify(new GameEvent("BlockInput"), this);
        if (MonoSingleton<GameplayManager>.Instance.CurrentGameMod == GameMod.TimeMod)
        {
            MonoSingleton<GameplayManager>.Instance.PauseGame();
        }
        // Union of every cell's matches; Contains keeps each tile once, since the same tile may
        // come back from different starting cells.
        List<Tile> allMatchingTiles = new List<Tile>();

        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                List<Tile> tiles = field[x, y].tile.FindAllMatches();
                foreach (var item in tiles)
                {
                    if (!allMatchingTiles.Contains(item))
                    {
                        allMatchingTiles.Add(item);
                    }
                }
            }
        }

        bool matched = false;
        // Nothing is cleared unless at least two distinct tiles were gathered.
        if (allMatchingTiles.Count >= 2)
        {
            // if it is a tutorial and tiles for tutorial are matched
            if (MonoSingleton<UserDataControl>.Instance.UserData.isTutorial && allMatchingTiles.Contains(tutorialTiles[0]) && allMatchingTiles.Contains(tutorialTiles[1]) && allMatchingTiles.Contains(tutorialTiles[2]))
            {
                // In the tutorial a match counts only when it contains all three tutorialTiles;
                // the tutorial then ends and every tile becomes freely moveable.
                MonoSingleton<UserDataControl>.Instance.EndTutorial();
                foreach (var item in field)
                {
                    item.tile.isMoveable = true;
                    item.tile.isMoveableInTutorial = false;
                }

                // The event name follows the distinct tile count: 2 sends Matched3Tiles, 3
                // Matched4Tiles, 4 Matched5Tiles, and 5 or more Matched6OrMoreTiles.
                if (allMatchingTiles.Count == 2)
                {
                    EventSystem.EventManager.Notify(new EventSystem.GameEvent("Matched3Tiles"), this);
                }
                else if (allMatchingTiles.Count == 3)
                {
                    EventSystem.EventManager.Notify(new EventSystem.GameEvent("Matched4Tiles"), this);
                }
                else if (allMatchingTiles.Count == 4)
                {
                    EventSystem.EventManager.Notify(new EventSystem.GameEvent("Matched5Tiles"), this);
                }
                else if (allMatchingTiles.Count >= 5)
                {
                    EventSystem.EventManager.Notify(new EventSystem.GameEvent("Matched6OrMoreTiles"), this);
                }

                // After these sorts the list is in ascending y, which sets the order in which the
                // tiles animate below.
                allMatchingTiles.Sort(delegate (Tile a, Tile b)
                {
                    return a.adress.y.CompareTo(b.adress.y);
                });
                allMatchingTiles.Sort(delegate (Tile a, Tile b)
                {
                    return a.adress.x.CompareTo(b.adress.x);
                });
                allMatchingTiles.Sort(delegate (Tile a, Tile b)
                {
                    return a.adress.y.CompareTo(b.adress.y);
                });

                for (int i = 0; i < allMatchingTiles.Count; i++)
                {
                    Tile matchedTile = allMatchingTiles[i];
                    // Tiles flagged moveable-in-tutorial animate too. After each scale animation
                    // the coroutine waits one fifth of the tile's current clip length on animator
                    // layer 0, which must have a clip playing at that moment.
                    if (matchedTile.isMoveable || matchedTile.isMoveableInTutorial)
                    {
                        matchedTile.PlayMatchScaleAnimation();
                        yield return new WaitForSeconds(matchedTile.animator.GetCurrentAnimatorClipInfo(0)[0].clip.length * 0.2f);
                    }
                }

                for (int i = 0; i < allMatchingTiles.Count; i++)
                {
                    Tile matchedTile = allMatchingTiles[i];

                    if (matchedTile.isMoveable || matchedTile.isMoveableInTutorial)
                    {                  
                        // Destroy animations start one frame apart; only after the last tile does
                        // it wait, until that tile reports Destroyed or its sprite is gone.
                        matchedTile.PlayDestroyAnimation();
                        yield return null;
                        if (i == allMatchingTiles.Count - 1)
                        {
                            while (matchedTile.currentAnimState != Tile.AnimState.Destroyed && matchedTile.Image.sprite != null)
                            {
                                yield return null;
                            }
                        }
                    }                    
                }
                yield return null;
                // Listeners get the list before SetNullSprite runs on the tiles; FindNullTiles
                // refills the blanks afterwards.
                EventManager.Notify(new GameEvent("TileMatched", allMatchingTiles), this);
                foreach (var matchedTile in allMatchingTiles)
                {
                    matchedTile.SetNullSprite();
                }
                matched = true;
            }
            // if it is not a tutorial
            else if (!MonoSingleton<UserDataControl>.Instance.UserData.isTutorial)
            {

                // Same sequence as the tutorial branch, but only isMoveable decides which tiles
                // animate.
                if (allMatchingTiles.Count == 2)
                {
                    EventSystem.EventManager.Notify(new EventSystem.GameEvent("Matched3Tiles"), this);
                }
                else if (allMatchingTiles.Count == 3)
                {
                    EventSystem.EventManager.Notify(new EventSystem.GameEvent("Matched4Tiles"), this);
                }
                else if (allMatchingTiles.Count == 4)
                {
                    EventSystem.EventManager.Notify(new EventSystem.GameEvent("Matched5Tiles"), this);
                }
                else if (allMatchingTiles.Count >= 5)
                {
                    EventSystem.EventManager.Notify(new EventSystem.GameEvent("Matched6OrMoreTiles"), this);
                }

                allMatchingTiles.Sort(delegate (Tile a, Tile b)
                {
                    return a.adress.y.CompareTo(b.adress.y);
                });
                allMatchingTiles.Sort(delegate (Tile a, Tile b)
                {
                    return a.adress.x.CompareTo(b.adress.x);
                });
                allMatchingTiles.Sort(delegate (Tile a, Tile b)
                {
                    return a.adress.y.CompareTo(b.adress.y);
                });
                
                for (int i = 0; i < allMatchingTiles.Count; i++)
                {
                    Tile matchedTile = allMatchingTiles[i];
                    if (matchedTile.isMoveable)
                    {
                        matchedTile.PlayMatchScaleAnimation();
                        yield return new WaitForSeconds(matchedTile.animator.GetCurrentAnimatorClipInfo(0)[0].clip.length * 0.2f);
                    }
                }

                for (int i = 0; i < allMatchingTiles.Count; i++)
                {
                    Tile matchedTile = allMatchingTiles[i];

                    if (matchedTile.isMoveable)
                    {                     
                        matchedTile.PlayDestroyAnimation();
                        yield return null;
                        if (i == allMatchingTiles.Count - 1)
                        {
                            while (matchedTile.currentAnimState != Tile.AnimState.Destroyed && matchedTile.Image.sprite != null)
                            {
                                yield return null;
                            }
                        }
                    }
                }
                yield return null;
                EventManager.Notify(new GameEvent("TileMatched", allMatchingTiles), this);
                foreach (var matchedTile in allMatchingTiles)
                {
                    matchedTile.SetNullSprite();
                }
                matched = true;

            }

            // matched stays false only when neither branch ran, which is a tutorial turn without
            // all three tutorial tiles; then nothing is refilled or saved.
            if (matched)
            {
                yield return new WaitForEndOfFrame();
                FindNullTiles();
                MonoSingleton<UserDataControl>.Instance.SaveLocalData();
            }
        }
        // A timed game resumes unless GameplayManager reports the required tiles collected;
        // tutorial turns spend no turn.
        if(!MonoSingleton<GameplayManager>.Instance.IsRequiredTilesCollected)
            MonoSingleton<GameplayManager>.Instance.UnpauseGame();
        if (!MonoSingleton<UserDataControl>.Instance.UserData.isTutorial)
        {
            MonoSingleton<GameplayManager>.Instance.SpendTurn();
        }

        EventSystem.EventManager.Notify(new EventSystem.GameEvent("UnblockInput"), this);
        MonoSingleton<UIHUD>.Instance.UnblockBoosters();
    }


    // Finds all the tiles with null sprite and refreshes spawning of new ones
    public void FindNullTiles()
    {
        // For each column it finds the lowest blank tile, refills from there to the top, then
        // breaks, since UpdateSprites already covered the rest of that column. Blanks at (2,1) and
        // (2,3) are both filled by UpdateSprites(2, 1).
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                if (field[x, y].tile.Image.sprite == null)
                {
                    UpdateSprites(x, y);
                    break;
                }
            }
        }

    }

    // Slowly destroys all tiles and creates a new field
    public IEnumerator RefreshField(bool ad = false, int currentLevel = 0)
    {
        // Phase one plays destroy animations on moveable tiles, one cell per frame. Phase two
        // gives every moveable tile a new sprite with the same left-and-below exclusion as
        // CreateField.
        MonoSingleton<UIHUD>.Instance.BoosterBlocked = true;
        EventSystem.EventManager.Notify(new EventSystem.GameEvent("BlockInput"), this);
       
        Sprite[] previousLeft = new Sprite[size.y];
        Sprite previousBelow = null;
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                if (field[x, y].tile.isMoveable)
                {
                    field[x, y].tile.PlayDestroyAnimation();
                }

                yield return null;
                // At the last cell it waits on the first moveable tile among that cell, up to four
                // cells below it in the last column, and then the cell to its left; if none of
                // these is moveable it goes on without waiting.
                if(x == size.x - 1 && y == size.y - 1)
                {
                    if (field[x, y].tile.isMoveable)
                    {
                        while (field[x, y].tile.currentAnimState != Tile.AnimState.Destroyed && field[x, y].tile.Image.sprite != null)
                        {
                            yield return null;
                        }
                    }
                    else if(field[x, y - 1].tile.isMoveable)
                    {
                        while (field[x, y - 1].tile.currentAnimState != Tile.AnimState.Destroyed && field[x, y - 1].tile.Image.sprite != null)
                        {
                            yield return null;
                        }
                    }
                    else if (field[x, y - 2].tile.isMoveable)
                    {
                        while (field[x, y - 2].tile.currentAnimState != Tile.AnimState.Destroyed && field[x, y - 2].tile.Image.sprite != null)
                        {
                            yield return null;
                        }
                    }
                    else if (field[x, y - 3].tile.isMoveable)
                    {
                        while (field[x, y - 3].tile.currentAnimState != Tile.AnimState.Destroyed && field[x, y - 3].tile.Image.sprite != null)
                        {
                            yield return null;
                        }
                    }
                    else if (field[x, y - 4].tile.isMoveable)
                    {
                        while (field[x, y - 4].tile.currentAnimState != Tile.AnimState.Destroyed && field[x, y - 4].tile.Image.sprite != null)
                        {
                            yield return null;
                        }
                    }
                    else if(field[x - 1, y].tile.isMoveable)
                    {
                        while (field[x - 1, y].tile.currentAnimState != Tile.AnimState.Destroyed && field[x - 1, y].tile.Image.sprite != null)
                        {
                            yield return null;
                        }
                    }
                }                    
            }
        }


            for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                if (field[x, y].tile.isMoveable)
                {              
                   
                    var differentSprites = new List<Sprite>();
                    differentSprites.AddRange(sprites);
                    differentSprites.Remove(previousLeft[y]);
                    differentSprites.Remove(previousBelow);
                    // Same pick rule as CreateField: the pool minus the last re-rolled sprite to
                    // the left in this row and the one re-rolled just before in scan order.
                    var newSprite = differentSprites[Random.Range(0, differentSprites.Count)];
                    field[x, y].tile.SetSprite(newSprite);
                    field[x, y].tile.PlayCreateAnimation();
                    // Only the final cell is awaited, until it is back to Idle or its sprite is
                    // null, before input is unblocked.
                    if (x == size.x - 1 && y == size.y - 1)
                    {
                        while (field[x, y].tile.currentAnimState != Tile.AnimState.Idle && field[x, y].tile.Image.sprite != null)
                        {
                            yield return null;
                        }
                    }
                    // These are updated only for moveable tiles, so unmoveable cells are skipped
                    // when neighbours are compared.
                    previousLeft[y] = newSprite;                   
                    previousBelow = newSprite;
                }
            }
        }
        EventSystem.EventManager.Notify(new EventSystem.GameEvent("UnblockInput"), this);
        MonoSingleton<UIHUD>.Instance.BoosterBlocked = false;
    }

    /// <summary>
    /// Random pick from the remaining candidate addresses; the list must not be empty.
    /// </summary>
    public Vector2Int GetRandomAdress()
    {
        return possibleAdressesUnmoveable[Random.Range(0, possibleAdressesUnmoveable.Count)];
    }


    // Finds all tiles with the given sprite
    public List<Tile> FindAllTilesOfType(Sprite sprite)
    {
        // Compares sprite references, so passing null collects every blank tile.
        List<Tile> tiles = new List<Tile>();
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                if (field[x, y].tile.Image.sprite == sprite)
                {
                    tiles.Add(field[x, y].tile);
                }
            }
        }
        return tiles;
    }

    // Finds all tiles with the given sprite name
    public List<Tile> FindAllTilesOfType(string spriteName)
    {
        // Compares by sprite name, so every tile must have a sprite when this runs.
        List<Tile> tiles = new List<Tile>();
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                if (field[x, y].tile.Image.sprite.name == spriteName)
                {
                    tiles.Add(field[x, y].tile);
                }
            }
        }
        return tiles;
    }

    public List<Tile> FindAllTilesOfType(Tile tile)
    {
        // Compares tile references, so the result holds the given tile once for each cell whose
        // tile it is, and is empty when it is not on the grid.
        List<Tile> tiles = new List<Tile>();
        for (int x = 0; x < size.x; x++)
        {
            for (int y = 0; y < size.y; y++)
            {
                if (field[x, y].tile == tile)
                {
                    tiles.Add(field[x, y].tile);
                }
            }
        }
        return tiles;
    }

    private void Handler_StartGame(GameEvent gameEvent, object sender)
    {        
        // Builds the field and then resets the unmoveable counter, so counts from a previous game
        // do not carry over.
        Init();
        currentUnmoveableSprites = 0;
    }

    private void Handler_StopGame(GameEvent gameEvent, object sender)
    {
        ClearField();
        currentUnmoveableSprites = 0;
    }

    private void Handler_EndTurn(GameEvent gameEvent, object sender)
    {
        // Boosters are blocked before the coroutine starts; ClearAllMatches unblocks them when it
        // finishes.
        MonoSingleton<UIHUD>.Instance.BlockBoosters();
        StartCoroutine(ClearAllMatches());    
        
    }

    private void Handler_IncreaseLevel(GameEvent gameEvent, object sender)
    {
        // Passes the event's integer parameter as the level. The grid is re-rolled, not rebuilt,
        // so its cells and unmoveable tiles stay.
        StartCoroutine(RefreshField(true, gameEvent.intParam));
    }

    private void Handler_CreateUnmoveableTile(GameEvent gameEvent, object sender)
    {
        // Keeps drawing random candidates until one is still moveable, so at least one moveable
        // tile must remain among the candidates or the loop never ends. The chosen address leaves
        // the list, so it cannot be drawn again.
        if (currentUnmoveableSprites < maxUnmoveableSprites)
        {
            Vector2Int adress = GetRandomAdress();
            while (field[adress.x, adress.y].tile.isMoveable == false)
            {
                adress = GetRandomAdress();
            }
            field[adress.x, adress.y].tile.SetToUnmoveable();
            possibleAdressesUnmoveable.Remove(adress);
            currentUnmoveableSprites++;
        }
    }
}
