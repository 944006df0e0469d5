/*
 * Shows the tutorial overlay when a "StartTutorial" event arrives and user data still marks the
 * tutorial as pending, after waiting for GooglePlaySocialManager to stop loading.
 */
using System.Collections;
using EventSystem;
using UnityEngine;

public class UITutorial : MonoBehaviour
{
    [SerializeField] private GameObject tutorialObject;
    
    void Start()
    {
        EventManager.Subscribe("StartTutorial", StartTutorialHandler);
    }

    private void OnDestroy()
    {
        EventManager.Unsubscribe("StartTutorial", StartTutorialHandler);
    }

    public void ShowTutorial()
    {
        if (UserDataControl.Instance.UserData.isTutorial)
        {
            StartCoroutine(Tutorial());
        }
    }

    /// <summary>
    /// The flag is checked again after loading, since the loaded data may have changed it. The
    /// overlay then stays up with the HUD blocked until the flag is cleared elsewhere, checked once
    /// per frame.
    /// </summary>
    private IEnumerator Tutorial()
    {
        while (GooglePlaySocialManager.Instance.IsLoading)
        {
            yield return null;
        }

        if (UserDataControl.Instance.UserData.isTutorial)
        {
            tutorialObject.SetActive(true);
            UIHUD.Instance.BlockHUD();
            while (UserDataControl.Instance.UserData.isTutorial)
            {
                yield return null;
            }

            tutorialObject.SetActive(false);
        }
    }

    private void StartTutorialHandler(GameEvent gameEvent, object sender)
    {
        ShowTutorial();
    }
}
