/*
 * Drives a dissolve-style shader value on a UI Image. Start gives this object its own copy of the
 * Image's material, Update writes threshold into that copy every frame, and OnDestroy frees the
 * copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class DissolveUpdater : MonoBehaviour {

    [SerializeField]
    private Image image;

    [SerializeField]
    [Range(0, 1.01f)]
    public float threshold;

    private Material material;

    private void Start()
    {
        if(image == null)
        {
            image = GetComponent<Image>();
        }

        material = Instantiate<Material>(image.material);
        SetThreshold(threshold);
    }

    private void Update()
    {
        SetThreshold(threshold);
    }

    private void OnDestroy()
    {
        Destroy(material);
    }

    /// <summary>
    /// Start must run first, because this writes to the material copy that Start creates.
    /// </summary>
    public void SetThreshold(float value)
    {
        material.SetFloat("_Threshold", value);
        image.material = material;
    }
}
