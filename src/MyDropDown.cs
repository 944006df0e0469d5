/*
 * A dropdown that raises "UITapped" on mouse down, which Unity detects through the required
 * BoxCollider2D.
 */
using UnityEngine;
using TMPro;
using EventSystem;

[RequireComponent(typeof(BoxCollider2D))]
public class MyDropDown : TMP_Dropdown
{
    private void OnMouseDown()
    {
        EventManager.Notify(new GameEvent("UITapped"), this);
    }
}
