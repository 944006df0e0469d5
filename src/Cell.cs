/*
 * Holds one grid position's Image, Tile and adress, taking the Image from its own object in Awake
 * when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class Cell : MonoBehaviour
{
    [SerializeField]
    private Image image;
    public Vector2Int adress;

    public bool IsEmpty { get; set; }
    public Image Image { get { return image; } }
    public Tile tile;


    private void Awake()
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }
    }
}
