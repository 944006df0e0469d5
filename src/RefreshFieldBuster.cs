/*
 * Drives the shuffle booster, whose count mirrors shuffleBoosterCount in the saved user data.
 * Pressing the button asks for confirmation on first use, sends a UseBuster event directly on
 * later uses, or offers the shop when none are left. Use, when the count is positive, announces
 * ShuffleBuster, starts Field.RefreshField without waiting for it, runs the base Use and then
 * cancels the sibling ClearTilesOfTypeBuster. Pressing also sets that sibling's buttonPressed
 * flag, and the sibling is cancelled along with this booster.
 */
using System.Collections;
using UnityEngine;

public class RefreshFieldBuster : Buster
{
    protected override void Start()
    {
        type = BusterType.ShuffleBooster;
        // Count is read from user data before base.Start runs.
        count = MonoSingleton<UserDataControl>.Instance.UserData.shuffleBoosterCount;
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();    
    }

    public override void UpdateCount()
    {
        count = MonoSingleton<UserDataControl>.Instance.UserData.shuffleBoosterCount;
        base.UpdateCount();
    }

    public override IEnumerator Use()
    {
        if (count > 0)
        {         
            EventSystem.EventManager.Notify(new EventSystem.GameEvent("ShuffleBuster"), this);
            // RefreshField runs as its own coroutine, so Use carries on while the field is still
            // being re-rolled.
            StartCoroutine(MonoSingleton<Field>.Instance.RefreshField());
            yield return StartCoroutine(base.Use());
            GetComponent<ClearTilesOfTypeBuster>().CancelUse();
            buttonPressed = false;
            yield return null;
        }
    }

    protected override void ButtonPressed()
    {
        // A second press cancels both this booster and the clear-tiles sibling.
        if (buttonPressed)
        {
            GetComponent<ClearTilesOfTypeBuster>().CancelUse();
            CancelUse();
        }
        else
        {
            GetComponent<ClearTilesOfTypeBuster>().buttonPressed = true;
            buttonPressed = true;
            // Outside gameplay, or while a tile is being dragged, nothing is shown and
            // buttonPressed stays set until the next press cancels.
            if (MonoSingleton<UIControl>.Instance.IsGameplay && MonoSingleton<GameplayManager>.Instance.DraggingTile == null)
            {
                if (MonoSingleton<UserDataControl>.Instance.UserData.shuffleBoosterCount > 0)
                {
                    // The first use goes through a confirmation popup whose confirm button sends
                    // UseBuster with the shuffle type; later uses send it straight away.
                    if (!MonoSingleton<UserDataControl>.Instance.UserData.isShuffleBoosterUsed)
                    {
                        var data = new UIPopUp.PopupData("booster_2_new", () =>
                        {                            
                            MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIDialoguePopUp>().ID);
                            EventSystem.EventManager.Notify(new EventSystem.GameEvent("UseBuster", (int)BusterType.ShuffleBooster), this);
                            GetComponent<ClearTilesOfTypeBuster>().CancelUse();
                            buttonPressed = false;
                        },
                        () => 
                        {                            
                             MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIDialoguePopUp>().ID);
                            GetComponent<ClearTilesOfTypeBuster>().CancelUse();
                            buttonPressed = false;
                        });
                        MonoSingleton<UIControl>.Instance.ShowDialogPopUp(data);
                    }                    
                    else
                    {
                        EventSystem.EventManager.Notify(new EventSystem.GameEvent("UseBuster", (int)BusterType.ShuffleBooster), this);
                    }
                }
                else
                {
                    // With no boosters left, the confirm button opens the store window instead;
                    // both popup buttons close the dialog and reset the pressed state.
                    var data = new UIPopUp.PopupData("goShop_pop", () =>
                    {
                        MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIDialoguePopUp>().ID);
                        MonoSingleton<UIControl>.Instance.OpenWindow("store_window", "Sedusing popUp");
                        GetComponent<ClearTilesOfTypeBuster>().CancelUse();
                        buttonPressed = false;
                    },
                    () =>
                    {
                        MonoSingleton<UIControl>.Instance.CloseWindow(FindObjectOfType<UIDialoguePopUp>().ID);
                        GetComponent<ClearTilesOfTypeBuster>().CancelUse();
                        buttonPressed = false;
                    });
                    MonoSingleton<UIControl>.Instance.ShowDialogPopUp(data);
                }
            }
        }        
    }
}
