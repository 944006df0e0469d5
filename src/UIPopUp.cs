/*
 * A window that shows a localized text from the data it is handed and runs that data's OK callback
 * when its OK button is clicked. SetData has to run before the button is clicked, because the
 * handler reads the stored data. Subclasses add their own fields on top of this. PopupData has one
 * constructor per popup kind, and any field a constructor does not take stays null or zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A window that shows the data it is given: the localized text, and an OK button that runs the
/// callback; its callbacks close it.
/// </summary>
public class UIPopUp : UIWindow
{
    public class PopupData
    {
        public string titleKey;
        public string textKey;
        public UnityAction okCallback;
        public UnityAction cancelCallback;
        public Sprite sprite;
        public int value;

        public PopupData(string textKey, UnityAction callback, int value)
        {
            this.textKey = textKey;
            this.okCallback = callback;
            this.value = value;
        }

        public PopupData(string titleKey, string textKey, UnityAction callback, Sprite sprite, int value)
        {
            this.titleKey = titleKey;
            this.textKey = textKey;
            this.okCallback = callback;
            this.sprite = sprite;
            this.value = value;
        }

        public PopupData(string textKey, UnityAction okCallback, UnityAction cancelCallback)
        {
            this.textKey = textKey;
            this.okCallback = okCallback;
            this.cancelCallback = cancelCallback;
        }
    }

    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private MyButton okButton;
    protected PopupData data;

    protected override void Start()
    {
        okButton.onClick.AddListener(OkButton_Handler);
        base.Start();
    }

    /// <summary>
    /// Declared virtual here rather than overriding, since UIWindow has no OnDestroy;
    /// UIDialoguePopUp overrides it so that its own listener is removed as well.
    /// </summary>
    protected virtual void OnDestroy()
    {
        okButton.onClick.RemoveListener(OkButton_Handler);
    }

    public virtual void SetData(PopupData data)
    {
        this.data = data;
        text.text = LocalizationManager.GetText(data.textKey);
    }

    private void OkButton_Handler()
    {
        data.okCallback.Invoke();
    }
}
