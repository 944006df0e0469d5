/*
 * A Button that raises a "UITapped" game event on every click, adding the listener in Start and
 * removing it in OnDestroy.
 */
using EventSystem;
using UnityEngine;
using UnityEngine.UI;

public class MyButton : Button
{
    protected override void Start()
    {
        base.Start();
        this.onClick.AddListener(MakeClickSound);
    }

    protected override void OnDestroy()
    {
        onClick.RemoveListener(MakeClickSound);
        base.OnDestroy();
    }

    private void MakeClickSound()
    {
        EventManager.Notify(new GameEvent("UITapped"), this);
    }
}
