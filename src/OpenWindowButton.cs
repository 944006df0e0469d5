using UnityEngine;

/// <summary>
/// A button that opens the window with the given ID.
/// </summary>
public class OpenWindowButton : MonoBehaviour
{
    public MyButton button;
    [SerializeField] private string windowID;

    private void Start()
    {
        button.onClick.AddListener(Button_Handler);
    }

    private void OnDestroy()
    {
        button.onClick.RemoveListener(Button_Handler);
    }

    private void Button_Handler()
    {
        MonoSingleton<UIControl>.Instance.OpenWindow(windowID, name);
    }
}
