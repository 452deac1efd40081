using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Script for turning the color of an element.
/// </summary>
public class Appearance_Image : MonoBehaviour
{
    /// <summary>
    /// Passed unchanged to AppearanceManager.InvertColor on every call; defaults to 1.
    /// </summary>
    public float difference = 1;
    /// <summary>
    /// Inverts the color of the image. Doesn't touch alpha.
    /// </summary>
    public void ChangeColor()
    {
        Image im = gameObject.GetComponent<Image>();
        im.color = AppearanceManager.InvertColor(im.color, difference);
    }
}
