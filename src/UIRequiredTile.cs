/*
 * A target-tile widget that shows a sprite and count, plus the RequiredTile data behind it, whose
 * count is reset from a baseCount that only grows.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIRequiredTile : MonoBehaviour
{
    public Image tileImage;
    public TextMeshProUGUI countText;

    public UIRequiredTile(Sprite sprite, int count)
    {
        SetUpTile(sprite, count);
    }

    public void SetUpTile(Sprite sprite, int count)
    {
        tileImage.sprite = sprite;
        countText.text = count.ToString();
    }
}

public class RequiredTile
{
    public Sprite sprite;
    public int count;
    public int baseCount;

    public RequiredTile(Sprite sprite, int baseCount)
    {
        this.sprite = sprite;
        this.baseCount = baseCount;
        count = this.baseCount;
    }

    /// <summary>
    /// Raises baseCount, then copies it into count: a baseCount of 3 gives 4 for both, and the
    /// overload adds its argument, so 3 plus 2 gives 5.
    /// </summary>
    public void IncreaseAndResetCount()
    {
        IncreaseCount();
        ResetCount();
    }

    public void IncreaseAndResetCount(int count)
    {
        IncreaseCount(count);
        ResetCount();
    }

    public void IncreaseCount()
    {
        baseCount++;
    }

    public void IncreaseCount(int count)
    {
        baseCount = baseCount + count;
    }

    public void ResetCount()
    {
        count = baseCount;
    }
}
