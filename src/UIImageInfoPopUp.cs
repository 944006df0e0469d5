using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup with a title, a text, an image, a value and an OK button.
/// </summary>
public class UIImageInfoPopUp : UIPopUp
{
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private TextMeshProUGUI valueText;
    [SerializeField] private Image image;

    public override void SetData(PopupData data)
    {
        base.SetData(data);
        titleText.text = LocalizationManager.GetText(data.titleKey);
        valueText.text = data.value.ToString();
        image.sprite = data.sprite;
    }
}
