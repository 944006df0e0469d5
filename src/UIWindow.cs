/*
 * Moves a window through its states: SetState stores the new state and calls that state's entry
 * handler, and Update calls the current state's per-frame handler, which in this base class moves
 * straight on. UIControl starts opening and closing through SetState. The window shows or hides
 * its GameObject, raises WindowOpened on becoming ACTIVE and WindowClosed on becoming INACTIVE.
 */
using EventSystem;
using UnityEngine;

/// <summary>
/// A window driven by its state: each state has a handler on entering it and one run every frame
/// while it lasts.
/// </summary>
public class UIWindow : MonoBehaviour
{
    public enum EUIWindowState
    {
        INITIALIZATION,
        OPEN_ANIMATION,
        ACTIVE,
        CLOSE_ANIMATION,
        INACTIVE
    }

    [SerializeField]
    private string id;
    private EUIWindowState state = EUIWindowState.INITIALIZATION;

    public string ID => id;
    public EUIWindowState State => state;

    protected virtual void Start()
    {
    }

    /// <summary>
    /// ACTIVE and INACTIVE have no per-frame work. An inactive GameObject gets no Update, so an
    /// opening window is woken by SetActive in the entry handler.
    /// </summary>
    private void Update()
    {
        switch (state)
        {
            case EUIWindowState.INITIALIZATION:
                InitializationStateUpdateHandler();
                break;
            case EUIWindowState.OPEN_ANIMATION:
                OpenAnimationStateUpdateHandler();
                break;
            case EUIWindowState.CLOSE_ANIMATION:
                CloseAnimationStateUpdateHandler();
                break;
        }
    }

    public void SetState(EUIWindowState newState)
    {
        // The state is stored before the entry handler runs, so a handler that calls SetState
        // again leaves the later state in place.
        state = newState;
        switch (state)
        {
            case EUIWindowState.OPEN_ANIMATION:
                OpenAnimationStateInitHandler();
                break;
            case EUIWindowState.ACTIVE:
                ActiveStateInitHandler();
                break;
            case EUIWindowState.INACTIVE:
                InactiveStateInitHandler();
                break;
        }
    }

    public void CloseThisWindow()
    {
        MonoSingleton<UIControl>.Instance.CloseWindow(ID);
    }

    #region State handlers
    // A window starts hidden unless it overrides this.
    protected virtual void InitializationStateUpdateHandler()
    {
        SetState(EUIWindowState.INACTIVE);
    }

    protected virtual void OpenAnimationStateInitHandler()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Base windows have no animation: on the first Update after OpenWindow the window becomes
    /// ACTIVE and WindowOpened is sent.
    /// </summary>
    protected virtual void OpenAnimationStateUpdateHandler()
    {
        SetState(EUIWindowState.ACTIVE);
    }

    protected virtual void ActiveStateInitHandler()
    {
        EventManager.Notify(new GameEvent("WindowOpened", ID), this);
    }

    protected virtual void CloseAnimationStateUpdateHandler()
    {
        SetState(EUIWindowState.INACTIVE);
    }

    protected virtual void InactiveStateInitHandler()
    {
        gameObject.SetActive(false);
        EventManager.Notify(new GameEvent("WindowClosed", ID), this);
    }
    #endregion State handlers
}
