using TMPro;
using UnityEngine;

/// <summary>
/// Popup with a text, a value and an OK button.
/// </summary>
public class UIInfoPopUp : UIPopUp
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TextMeshProUGUI valueText;
    [SerializeField] private MyButton okButton;

    protected override void Start()
    {
        okButton.onClick.AddListener(OkButton_Handler);
        base.Start();
    }

    private void OnDestroy()
    {
        okButton.onClick.RemoveListener(OkButton_Handler);
    }

    public override void SetData(PopupData data)
    {
        base.SetData(data);
        text.text = LocalizationManager.GetText(data.textKey);
        valueText.text = data.value.ToString();
    }

    private void OkButton_Handler()
    {
        data.okCallback.Invoke();
    }
}
