using TMPro;
using UnityEngine;

/// <summary>
/// Popup with a text, a value and an OK button.
/// </summary>
public class UIInfoPopUp : UIPopUp
{
    [SerializeField] private TextMeshProUGUI valueText;

    public override void SetData(PopupData data)
    {
        base.SetData(data);
        valueText.text = data.value.ToString();
    }
}
