/*
 * Base class for a toolbar booster that links a UI button and the global "UseBuster" event to a
 * shared "booster in use" flag on GameplayManager. Start registers both handlers and OnDestroy
 * removes them. A matching UseBuster event sets the flag and runs Use, which spends one charge,
 * broadcasts "BusterUsed" and clears the flag after half a second. While the flag is set,
 * DetectCancel watches clicks. CancelUse stops this component's coroutines and clears the flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EventSystem;

public class Buster : MonoBehaviour
{
    [SerializeField]
    public MyButton button;
    protected BusterType type;

    [SerializeField]
    public bool buttonPressed;
    [SerializeField]
    protected int count;

    public BusterType Type { get => type; private set => type = value; }

    protected virtual void Start()
    {
        button.onClick.AddListener(ButtonPressed);
        EventManager.Subscribe("UseBuster", Handler_Use);
    }

    protected virtual void OnDestroy()
    {
        button.onClick.RemoveListener(ButtonPressed);
        EventManager.Unsubscribe("UseBuster", Handler_Use);
    }

    public virtual void UpdateCount() { }

    public virtual IEnumerator Use()
    {
        // count-- gives the old value and lowers the count at once, and the coroutine then waits a
        // single frame before notifying.
        yield return count--;
        EventManager.Notify(new GameEvent("BusterUsed", (int)type), this);
        yield return new WaitForSeconds(0.5f);
        MonoSingleton<GameplayManager>.Instance.IsUsingBooster = false;
    }

    // Отмена использования бустера по нажатию на фон или другую туллбар кнопку
    public virtual IEnumerator DetectCancel()
    {
        while (MonoSingleton<GameplayManager>.Instance.IsUsingBooster)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Casts up to 700 units from the camera through the cursor, and a click that hits
                // nothing cancels.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 700))
                {
                    if (hit.collider != null)
                    {
                        GameObject currentHitObject = hit.transform.gameObject;
                        // Clicks on this booster's own button keep it active, clicks on a Tile are
                        // left to the booster logic, and any other collider cancels.
                        if (currentHitObject == button.gameObject) button.interactable = true;
                        else if (currentHitObject == null || currentHitObject.GetComponent<Tile>() == null) { CancelUse(); }
                    }
                    else { CancelUse(); }
                }
                else { CancelUse(); }
            }
            yield return null;
        }
    }

    protected void Handler_Use(GameEvent gameEvent, object sender)
    {
        BusterType buster = (BusterType)gameEvent.intParam;
        // Every booster receives each UseBuster event, and only the one whose type equals the
        // event's integer reacts.
        if (type == buster)
        {
            MonoSingleton<GameplayManager>.Instance.IsUsingBooster = true;
            StartCoroutine(Use());
        }
    }

    public virtual void CancelUse()
    {
        // This also ends a running DetectCancel and Use, so a cancelled Use never reaches the line
        // that clears the flag.
        StopAllCoroutines();
        MonoSingleton<GameplayManager>.Instance.IsUsingBooster = false;
        buttonPressed = false;
    }

    protected virtual void ButtonPressed()
    {
    }

    public virtual void Add(int count)
    {
        this.count += count;
    }
}
