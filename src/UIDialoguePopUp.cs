using TMPro;
using UnityEngine;

/// <summary>
/// Popup with a question and OK and Cancel buttons.
/// </summary>
public class UIDialoguePopUp : UIPopUp
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private MyButton okButton;
    [SerializeField] private MyButton cancelButton;

    protected override void Start()
    {
        okButton.onClick.AddListener(OkButton_Handler);
        cancelButton.onClick.AddListener(CancelButton_Handler);
        base.Start();
    }

    private void OnDestroy()
    {
        okButton.onClick.RemoveListener(OkButton_Handler);
        cancelButton.onClick.RemoveListener(CancelButton_Handler);
    }

    public override void SetData(PopupData data)
    {
        base.SetData(data);
        text.text = LocalizationManager.GetText(data.textKey);
    }

    private void OkButton_Handler()
    {
        data.okCallback.Invoke();
    }

    private void CancelButton_Handler()
    {
        data.cancelCallback.Invoke();
    }
}
