/*
 * Keeps one flag that other code reads: a BlockInput event sets IsBlocked and an UnblockInput
 * event clears it. It starts false, so input is free until the first BlockInput, and after that
 * the latest of the two events decides.
 */
using EventSystem;

/// <summary>
/// Tells whether the player's input is blocked, between "BlockInput" and "UnblockInput".
/// </summary>
public class InputControl : MonoSingleton<InputControl>
{
    public bool IsBlocked { get; private set; }

    private void Start()
    {
        EventManager.Subscribe("BlockInput", BlockInput_Handler);
        EventManager.Subscribe("UnblockInput", UnblockInput_Handler);
    }

    protected override void OnDestroy()
    {
        EventManager.Unsubscribe("BlockInput", BlockInput_Handler);
        EventManager.Unsubscribe("UnblockInput", UnblockInput_Handler);
        base.OnDestroy();
    }

    private void BlockInput_Handler(GameEvent gameEvent, object sender)
    {
        IsBlocked = true;
    }

    private void UnblockInput_Handler(GameEvent gameEvent, object sender)
    {
        IsBlocked = false;
    }
}
