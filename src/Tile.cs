/*
 * A single grid piece drawn as a UI Image, with its grid address, animation state and movability.
 * Its mouse callbacks turn presses, releases, enters and exits into drag events for
 * GameplayManager, gated by blocked input, the gameplay screen, pause, movability and tutorial
 * rules. Entering a neighbour of the dragged tile swaps the two in Field's cell array and in the
 * transform hierarchy, moving the dragged tile at once and sliding the other. FindAllMatches scans
 * the four straight lines from the tile for runs of the same sprite.
 */
using EventSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Tile : MonoBehaviour
{
    /// <summary>
    /// GameplayManager's Dzen level-up waits for every tile to reach Idle; the state changes only
    /// through SetAnimState.
    /// </summary>
    public enum AnimState
    {
        Creating = 0,
        Idle = 1,
        Scaling = 2,
        Destroying = 3,
        Destroyed = 4,
    }

    #region --MAIN GAME--
    /// <summary>
    /// Cleared by SetToUnmoveable; an unmoveable tile cannot be pressed or swapped into, and it
    /// joins matches only when isMoveableInTutorial is set.
    /// </summary>
    [HideInInspector] public bool isMoveable = true;
    [HideInInspector] public bool isMoveableInTutorial = false;
    public AnimState currentAnimState = AnimState.Creating;
    public Animator animator;

    [SerializeField] private Color color;
    [SerializeField] private Image image;
    private bool isSelected = false;

    public Image Image { get => image; }
    public bool IsMoving { get; set; }
    public bool IsDraggingOne { get; set; }
    public bool WasSwapped { get; set; }

    [SerializeField] private float movementTime;

    private void Start()
    {
        // Replaces any Animator assigned in the Inspector with the one on this object.
        animator = GetComponent<Animator>();
        IsMoving = false;
        WasSwapped = false;
    }
    public void SetNullSprite()
    {
        image.sprite = null;
    }
    public void SetAnimState(AnimState animState)
    {
        currentAnimState = animState;
    }
    public void PlayCreateAnimation()
    {
        animator.SetTrigger("Create");
    }
    public void PlayDestroyAnimation()
    {
        animator.SetTrigger("Destroy");
    }
    public void PlayMatchScaleAnimation()
    {
        if (animator)
            animator.SetTrigger("Scale");
    }
    public void SetSprite(Sprite sprite)
    {
        image.sprite = sprite;
    }
    public void MoveTo(Vector3 toPos)
    {
        StartCoroutine(MoveCoroutine(toPos, movementTime));
    }
    #endregion

    // ADJACENT TILES

    #region --ADJACENT TILES--
    private Vector2Int[] adjacentDirections = new Vector2Int[]
    {
        Vector2Int.up,
        Vector2Int.down,
        Vector2Int.left,
        Vector2Int.right,
        new Vector2Int(1, 1),
        new Vector2Int(1, -1),
        new Vector2Int(-1, -1),
        new Vector2Int(-1, 1),
    };

    /// <summary>
    /// A snapshot refreshed only by UpdateAdjacentTiles, covering the four straight and four
    /// diagonal neighbours, so diagonal swaps are allowed.
    /// </summary>
    public List<Tile> adjacentTiles = new List<Tile>();
    /// <summary>
    /// Index into Field.field; it has to stay in step with the cell the tile is parented to, and
    /// SwapToTile updates both together.
    /// </summary>
    public Vector2Int adress; 
    public int scoresForTile;

    public void UpdateAdjacentTiles()
{
    adjacentTiles = GetAllAdjacentTiles();
}

/// <summary>
/// Out-of-grid neighbours are skipped, so a corner tile at (0,0) gets 3 neighbours, up, right and
/// (1,1), while an interior tile gets 8.
/// </summary>
public List<Tile> GetAllAdjacentTiles()
{
    List<Tile> adjacentTiles = new List<Tile>();
    for (int i = 0; i < adjacentDirections.Length; i++)
    {
            Vector2Int newPosition = adress + adjacentDirections[i];

            if (newPosition.x < MonoSingleton<Field>.Instance.Size.x && newPosition.x >= 0)
                if (newPosition.y < MonoSingleton<Field>.Instance.Size.y && newPosition.y >= 0)
                    adjacentTiles.Add(MonoSingleton<Field>.Instance.field[newPosition.x, newPosition.y].tile);   
    }

    return adjacentTiles;
}
    /// <summary>
    /// Each frame lerps from the current position rather than the start, so the move eases out, and
    /// the final assignment snaps exactly to the target; with time at zero or below it only snaps.
    /// IsMoving stays true meanwhile and blocks swaps into this tile.
    /// </summary>
    private IEnumerator MoveCoroutine(Vector3 toPos, float time)
    {
        IsMoving = true;
        float elapsedTime = 0;
        while (elapsedTime < time) 
        {
            transform.GetComponent<RectTransform>().localPosition = Vector3.Lerp(transform.localPosition, toPos, elapsedTime / time);
            elapsedTime += Time.deltaTime;
            yield return null;
        }
        transform.GetComponent<RectTransform>().localPosition = toPos;
        IsMoving = false;
    }
    #endregion

    // CHANGE CELLS, SWAP CELLS

    #region --CHANGE CELLS--
    private void SwapToTile(Tile tileToSwap)
    {
        // Invoked on the dragged tile from OnMouseEnter, so draggedTile and this are the same
        // tile.
        Tile draggedTile = MonoSingleton<GameplayManager>.Instance.DraggingTile;
        Cell[,] field = MonoSingleton<Field>.Instance.field;

        if (tileToSwap != null && draggedTile.adjacentTiles.Contains(tileToSwap))
        {
            Vector2Int draggedTilePosition = draggedTile.adress;
            Vector2Int tileToSwapPosition = tileToSwap.adress;

            tileToSwap.transform.parent = field[draggedTilePosition.x, draggedTilePosition.y].transform;
            tileToSwap.adress = draggedTilePosition;
            field[draggedTilePosition.x, draggedTilePosition.y].tile = tileToSwap;

            draggedTile.transform.parent = field[tileToSwapPosition.x, tileToSwapPosition.y].transform;
            draggedTile.adress = tileToSwapPosition;
            field[tileToSwapPosition.x, tileToSwapPosition.y].tile = draggedTile;

            // This is the dragged tile's former cell; putting it last among siblings draws the
            // sliding tile above its neighbours.
            field[tileToSwap.adress.x, tileToSwap.adress.y].transform.SetAsLastSibling();
            // The dragged tile jumps straight to its new cell's centre, while the other tile
            // slides in.
            draggedTile.transform.GetComponent<RectTransform>().localPosition = field[draggedTile.adress.x, draggedTile.adress.y].transform.GetComponent<RectTransform>().rect.center;
            tileToSwap.MoveTo(field[tileToSwap.adress.x, tileToSwap.adress.y].transform.GetComponent<RectTransform>().rect.center);

            // Neighbours are recomputed from the new address, so the drag can go on swapping from
            // the new spot.
            draggedTile.UpdateAdjacentTiles();
            // Makes StopDraggingTile send EndTurn when the drag ends.
            draggedTile.WasSwapped = true;
            EventManager.Notify(new GameEvent("SwapTile"), this);
        }
    }
    #endregion

    // FIND MATCH FOR AD CHECKING SPRITE IN TILE

    #region --FIND MATCH AND MATCH SPRITE CHECKING--
    private bool IsSameSpritesInTiles(Tile tile1, Tile tile2)
    {
        // Compares sprite references, unlike GameplayManager.FindRequiredTile, which compares
        // names.
        if (tile1.image.sprite == tile2.image.sprite)
            return true;
        return false;
    }
    /// <summary>
    /// Walks outward from the neighbour in castDir while sprites equal this tile's, stopping at the
    /// first difference or the edge; this tile is never included. Any direction other than the four
    /// straight ones returns an empty list.
    /// </summary>
    private List<Tile> FindMatch(Vector2Int castDir)
    {
        Field field = MonoSingleton<Field>.Instance;
        List<Tile> matchedTiles = new List<Tile>();
        Vector2Int newPosition = adress + castDir;

        if (castDir == Vector2Int.up)
        {
            for (int i = newPosition.y; i < field.Size.y; i++)
            {
                if (!IsSameSpritesInTiles(this, field.field[adress.x, i].tile))
                    break;
                matchedTiles.Add(field.field[adress.x, i].tile);
            }
        }
        else if (castDir == Vector2Int.down)
        {
            for (int i = newPosition.y; i >= 0; i--)
            {
                if (!IsSameSpritesInTiles(this, field.field[adress.x, i].tile))
                    break;
                matchedTiles.Add(field.field[adress.x, i].tile);
            }
        }
        else if (castDir == Vector2Int.right)
        {
            for(int i = newPosition.x; i < field.Size.x; i++)
            {
                if (!IsSameSpritesInTiles(this, field.field[i, adress.y].tile))
                    break;
                matchedTiles.Add(field.field[i, adress.y].tile);
            }
        }
        else if (castDir == Vector2Int.left)
        {
            for (int i = newPosition.x; i >= 0; i--)
            {
                if (!IsSameSpritesInTiles(this, field.field[i, adress.y].tile))
                    break;
                matchedTiles.Add(field.field[i, adress.y].tile);
            }
        }   
        return matchedTiles;
    }
    /// <summary>
    /// Each direction counts only with at least two equal tiles beyond this one. With equal sprites
    /// at (2,1) and (2,2) above a tile at (2,0), both are added but this tile is not, and one equal
    /// tile above plus one below gives nothing, since up and down are checked separately.
    /// </summary>
    public List<Tile> FindAllMatches()
    {
        List<Tile> matches = new List<Tile>();

        Vector2Int[] castDirs = new Vector2Int[]
        {
            Vector2Int.up,
            Vector2Int.down,
            Vector2Int.right,
            Vector2Int.left
        };
        foreach (Vector2Int castDir in castDirs)
        {
            List<Tile> matchedTiles = FindMatch(castDir);
            if (matchedTiles.Count > 1)
            {
                foreach (var tile in matchedTiles)
                {
                    if (tile.isMoveable || tile.isMoveableInTutorial)
                        if (!matches.Contains(tile))
                            matches.Add(tile);
                }
            }
        }
        return matches;
    }
    #endregion

    // SET TO UNMOVEABLE

    #region --SET TO UNMOVEABLE--
    public void SetToUnmoveable()
    {
        isMoveable = false;
        image.sprite = MonoSingleton<ResourceManager>.Instance.UnmoveableSprite;
        image.color = Color.gray;
    }
    #endregion

    // MOUSE EVENTS

    #region --MOUSE EVENTS--
    private void OnMouseUp()
    {
        // Unity sends OnMouseUp to the tile that got OnMouseDown, i.e. the dragged tile, whose
        // adress has followed its swaps. In the tutorial, ending on the end tile or in the row
        // just above or below it finishes the drag, and ending anywhere else restarts the
        // tutorial.
        if (MonoSingleton<UserDataControl>.Instance.UserData.isTutorial == false)
        {
            if (!MonoSingleton<InputControl>.Instance.IsBlocked && MonoSingleton<UIControl>.Instance.IsGameplay)
            {
                EventManager.Notify(new GameEvent("StopDraggingTile"), this);
            }
        }
        else
        {
            if (!MonoSingleton<InputControl>.Instance.IsBlocked && MonoSingleton<UIControl>.Instance.IsGameplay)
            {
                if (adress == MonoSingleton<Field>.Instance.endTutorialTileAdress ||
                    adress.y == MonoSingleton<Field>.Instance.endTutorialTileAdress.y + 1 ||
                    adress.y == MonoSingleton<Field>.Instance.endTutorialTileAdress.y - 1)
                {
                    EventManager.Notify(new GameEvent("StopDraggingTile"), this);
                }
                else if (MonoSingleton<GameplayManager>.Instance.DraggingTile != null)
                {
                    EventManager.Notify(new GameEvent("StopDraggingTile"), this);
                    MonoSingleton<Field>.Instance.RestartTutorial();
                }
            }
        }
    }
    private void OnMouseDown()
    {
        // ClickOnTile is sent even while a booster is in use, but a drag starts only without one;
        // the tutorial accepts only its start tile.
        if (MonoSingleton<UserDataControl>.Instance.UserData.isTutorial == false)
        {
            if (!MonoSingleton<InputControl>.Instance.IsBlocked && MonoSingleton<UIControl>.Instance.IsGameplay && isMoveable && !MonoSingleton<GameplayManager>.Instance.IsPaused)
            {
                EventManager.Notify(new GameEvent("ClickOnTile"), this);
                if (!MonoSingleton<GameplayManager>.Instance.IsUsingBooster)
                    EventManager.Notify(new GameEvent("StartDraggingTile"), this);
            }
        }
        else
        {
            if (!MonoSingleton<InputControl>.Instance.IsBlocked && MonoSingleton<UIControl>.Instance.IsGameplay && isMoveable && !MonoSingleton<GameplayManager>.Instance.IsPaused)
            {
                if (adress == MonoSingleton<Field>.Instance.startTutorialTile.adress)
                {
                    EventManager.Notify(new GameEvent("ClickOnTile"), this);
                    if (!MonoSingleton<GameplayManager>.Instance.IsUsingBooster)
                        EventManager.Notify(new GameEvent("StartDraggingTile"), this);
                }
            }
        }
    }
    private void OnMouseEnter()
    {
        if (!MonoSingleton<InputControl>.Instance.IsBlocked && MonoSingleton<UIControl>.Instance.IsGameplay && isMoveable && !MonoSingleton<GameplayManager>.Instance.IsPaused)
        {
            // Entering swaps only when another tile is being dragged, this tile is not that one,
            // it is in that tile's neighbour snapshot, and it is not still sliding.
            if (MonoSingleton<GameplayManager>.Instance.DraggingTile && !IsDraggingOne && MonoSingleton<GameplayManager>.Instance.DraggingTile.adjacentTiles.Contains(this))
            {
                if (!IsMoving)
                    MonoSingleton<GameplayManager>.Instance.DraggingTile.SwapToTile(this);
            }
        }
    }
    private void OnMouseExit()
    {
        if (!MonoSingleton<InputControl>.Instance.IsBlocked && MonoSingleton<UIControl>.Instance.IsGameplay && !MonoSingleton<GameplayManager>.Instance.IsPaused)
        {
            if (MonoSingleton<GameplayManager>.Instance.DraggingTile)
            {
                // Sent while a drag is in progress, whether or not the cursor left the dragged
                // tile.
                EventManager.Notify(new GameEvent("CursorOut"), this);
            }
        }
    }
    #endregion
}
