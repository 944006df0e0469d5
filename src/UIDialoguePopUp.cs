using UnityEngine;

/// <summary>
/// Popup with a question and OK and Cancel buttons.
/// </summary>
public class UIDialoguePopUp : UIPopUp
{
    [SerializeField] private MyButton cancelButton;

    protected override void Start()
    {
        cancelButton.onClick.AddListener(CancelButton_Handler);
        base.Start();
    }

    protected override void OnDestroy()
    {
        cancelButton.onClick.RemoveListener(CancelButton_Handler);
        base.OnDestroy();
    }

    private void CancelButton_Handler()
    {
        data.cancelCallback.Invoke();
    }
}
