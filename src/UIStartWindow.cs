/*
 * Start screen that lets the player pick one of three game modes, start a game in that mode, or
 * confirm quitting through a dialog. The mode toggles only post a "UITapped" event when switched
 * on. The chosen mode is read from the toggle states at the moment Start is pressed.
 */
using EventSystem;
using UnityEngine;
using UnityEngine.UI;

public class UIStartWindow : UIWindow
{
    [SerializeField] private MyButton startButton;
    [SerializeField] private MyButton exitButton;
    [SerializeField] private Toggle turnsModToggle;
    [SerializeField] private Toggle timeModToggle;
    [SerializeField] private Toggle dzenModToggle;
    
    protected override void Start()
    {
        startButton.onClick.AddListener(StartButtonOnClick);
        exitButton.onClick.AddListener(ExitButtonOnClick);
        turnsModToggle.onValueChanged.AddListener(PlayClickUISound);
        timeModToggle.onValueChanged.AddListener(PlayClickUISound);
        dzenModToggle.onValueChanged.AddListener(PlayClickUISound);

        base.Start();
    }

    private void OnDestroy()
    {
        startButton.onClick.RemoveListener(StartButtonOnClick);
        exitButton.onClick.RemoveListener(ExitButtonOnClick);
        turnsModToggle.onValueChanged.RemoveListener(PlayClickUISound);
        timeModToggle.onValueChanged.RemoveListener(PlayClickUISound);
        dzenModToggle.onValueChanged.RemoveListener(PlayClickUISound);
    }
    
    /// <summary>
    /// Moves straight to ACTIVE on the initialization update, without calling the base handler.
    /// </summary>
    protected override void InitializationStateUpdateHandler()
    {
        SetState(UIWindow.EUIWindowState.ACTIVE);
    }
    
    private void StartButtonOnClick()
    {
        // If user data has not been loaded yet, a load of "UserData.json" is requested before the
        // game starts.
        if (!UserDataControl.Instance.DataWasLoaded)
        {
            GooglePlaySocialManager.Instance.LoadData("UserData.json");
        }

        // The toggles are checked in the order turns, time, dzen, and the first one that is on
        // wins; with none on, turns mode is used.
        GameMod startMod = GameMod.TurnsMod;
        
        if (turnsModToggle.isOn)
        {
            startMod = GameMod.TurnsMod;
        }
        else if (timeModToggle.isOn)
        {
            startMod = GameMod.TimeMod;
        }
        else if (dzenModToggle.isOn)
        {
            startMod = GameMod.DzenMod;
        }
        
        GameplayManager.Instance.StartGame(startMod);
        
        CloseThisWindow();
    }

    private void PlayClickUISound(bool value)
    {
        if (value)
        {
            EventManager.Notify(new GameEvent("UITapped"), this);
        }
    }

    private void ExitButtonOnClick()
    {
        // Confirming saves user data before calling Application.Quit. Declining closes the dialog
        // by the ID of the UIDialoguePopUp found in the scene.
        UIControl.Instance.ShowDialogPopUp(new UIPopUp.PopupData("quit_pop"
            , () =>
            {
                UserDataControl.Instance.SaveData();
                Application.Quit();
            }
            , () =>
            {
                UIControl.Instance.CloseWindow(FindObjectOfType<UIDialoguePopUp>().ID);
            }));
    }
}
