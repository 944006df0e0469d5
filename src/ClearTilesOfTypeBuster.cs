using System.Collections;
using System.Collections.Generic;
using EventSystem;
using UnityEngine;

/// <summary>
/// Bomb booster: clears every tile of the kind the player taps when there are charges, otherwise
/// offers the store.
/// </summary>
public class ClearTilesOfTypeBuster : Buster
{
    private Tile chosenTile;

    protected override void Start()
    {
        type = BusterType.BombBooster;
        count = MonoSingleton<UserDataControl>.Instance.UserData.bombBoosterCount;
        EventManager.Subscribe("ClickOnTile", ClickOnTile_Handler);
        base.Start();
    }

    protected override void OnDestroy()
    {
        EventManager.Unsubscribe("ClickOnTile", ClickOnTile_Handler);
        base.OnDestroy();
    }

    public override void UpdateCount()
    {
        count = MonoSingleton<UserDataControl>.Instance.UserData.bombBoosterCount;
        base.UpdateCount();
    }

    public override IEnumerator Use()
    {
        // With no charges the coroutine ends at once and nothing is cleared or spent.
        if (count > 0)
        {
            // A tap off the board cancels until a tile is chosen.
            chosenTile = null;
            Coroutine cancelCoroutine = StartCoroutine(DetectCancel());
            while (chosenTile == null)
            {
                yield return null;
            }
            StopCoroutine(cancelCoroutine);

            EventManager.Notify(new GameEvent("ExposiveBuster"), this);
            List<Tile> tiles = MonoSingleton<Field>.Instance.FindAllTilesOfType(chosenTile.Image.sprite);

            // Cleared as Field clears matches: only the last tile's animation is waited on.
            for (int i = 0; i < tiles.Count; i++)
            {
                tiles[i].PlayDestroyAnimation();
                yield return null;
                if (i == tiles.Count - 1)
                {
                    while (tiles[i].currentAnimState != Tile.AnimState.Destroyed && tiles[i].Image.sprite != null)
                    {
                        yield return null;
                    }
                }
            }
            yield return null;
            EventManager.Notify(new GameEvent("TileMatched", tiles), this);
            foreach (var tile in tiles)
            {
                tile.SetNullSprite();
            }
            yield return new WaitForEndOfFrame();
            MonoSingleton<Field>.Instance.FindNullTiles();

            yield return StartCoroutine(base.Use());
            // Both booster buttons share the pressed state, so the other booster's selection is
            // cleared too.
            GetComponent<RefreshFieldBuster>().CancelUse();
            buttonPressed = false;
            yield return null;
        }
    }

    protected override void ButtonPressed()
    {
        // A second press toggles the selection off for both boosters.
        if (buttonPressed)
        {
            GetComponent<RefreshFieldBuster>().CancelUse();
            CancelUse();
        }
        else
        {
            GetComponent<RefreshFieldBuster>().buttonPressed = true;
            buttonPressed = true;
            if (MonoSingleton<UIControl>.Instance.IsGameplay && MonoSingleton<GameplayManager>.Instance.DraggingTile == null)
            {
                if (MonoSingleton<UserDataControl>.Instance.UserData.bombBoosterCount > 0)
                {
                    // The first use explains the bomb and asks to confirm; later uses start at once.
                    if (!MonoSingleton<UserDataControl>.Instance.UserData.isBombBoosterUsed)
                    {
                        var data = new UIPopUp.PopupData("booster_1_new", () =>
                        {
                            // Unlike the shuffle, the bomb still waits for a tile here, so both
                            // selections stay pressed until Use ends or is cancelled.
                            MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIDialoguePopUp>().ID);
                            EventManager.Notify(new GameEvent("UseBuster", (int)BusterType.BombBooster), this);
                        },
                        () =>
                        {
                            MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIDialoguePopUp>().ID);
                            GetComponent<RefreshFieldBuster>().CancelUse();
                            buttonPressed = false;
                        });
                        MonoSingleton<UIControl>.Instance.ShowDialogPopUp(data);
                    }
                    else
                    {
                        EventManager.Notify(new GameEvent("UseBuster", (int)BusterType.BombBooster), this);
                    }
                }
                else
                {
                    // With no charges left the player is offered the store instead.
                    var data = new UIPopUp.PopupData("goShop_pop", () =>
                    {
                        MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIDialoguePopUp>().ID);
                        MonoSingleton<UIControl>.Instance.OpenWindow("store_window", "Sedusing popUp");
                        GetComponent<RefreshFieldBuster>().CancelUse();
                        buttonPressed = false;
                    },
                    () =>
                    {
                        MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIDialoguePopUp>().ID);
                        GetComponent<RefreshFieldBuster>().CancelUse();
                        buttonPressed = false;
                    });
                    MonoSingleton<UIControl>.Instance.ShowDialogPopUp(data);
                }
            }
        }
    }

    /// <summary>
    /// A cancel clears the shared pressed state of both boosters.
    /// </summary>
    public override void CancelUse()
    {
        base.CancelUse();
        GetComponent<RefreshFieldBuster>().buttonPressed = false;
    }

    private void ClickOnTile_Handler(GameEvent gameEvent, object sender)
    {
        chosenTile = sender as Tile;
    }
}
