/*
 * Helpers for an overlay. OffObject deactivates this GameObject. UnblockInput raises an
 * "UnblockInput" game event and then unpauses the game through GameplayManager.
 */
using UnityEngine;
using EventSystem;

public class UIBlack : MonoBehaviour
{
    [SerializeField]
    private GameObject tutorialObject;

    public void OffObject()
    {
        this.gameObject.SetActive(false);
    }

    public void UnblockInput()
    {
        EventManager.Notify(new GameEvent("UnblockInput"), this);
        MonoSingleton<GameplayManager>.Instance.UnpauseGame();
    }
}
