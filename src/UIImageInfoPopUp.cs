using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup with a title, a text, an image, a value and an OK button.
/// </summary>
public class UIImageInfoPopUp : UIPopUp
{
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TextMeshProUGUI valueText;
    [SerializeField] private Image image;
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
        titleText.text = LocalizationManager.GetText(data.titleKey);
        text.text = LocalizationManager.GetText(data.textKey);
        valueText.text = data.value.ToString();
        image.sprite = data.sprite;
    }

    private void OkButton_Handler()
    {
        data.okCallback.Invoke();
    }
}
