/*
 * Logo screen steps: BlockInput broadcasts a BlockInput event and pauses gameplay; after the
 * fade-out it waits three seconds and fires the animator's Close trigger; OffLogo shows the
 * tutorial and hides the logo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UILogo : MonoBehaviour
{
    public Animator animator;
    public GameObject black;

    public UITutorial tutorial;

    public void BlockInput()
    {
        EventSystem.EventManager.Notify(new EventSystem.GameEvent("BlockInput"), this);
        MonoSingleton<GameplayManager>.Instance.PauseGame();
    }

    public void OnFadeOutEnd()
    {
        StartCoroutine(CloseLogo());
    }

    public IEnumerator CloseLogo()
    {
        yield return new WaitForSeconds(3);
        animator.SetTrigger("Close");
    }

    public void OffLogo()
    {
        tutorial.ShowTutorial();
        gameObject.SetActive(false);
    }

    public void StartBlack()
    {
        black.GetComponent<Animator>().SetTrigger("Close");
    }
}
