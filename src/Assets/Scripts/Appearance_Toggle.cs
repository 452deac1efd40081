using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Script for turning the colors of an element.
/// </summary>
public class Appearance_Toggle : MonoBehaviour
{
    /// <summary>
    /// Inverts all colors of the toggle and its checkbox. Doesn't touch alphas.
    /// </summary>
    public void ChangeColor()
    {
        Toggle tg = gameObject.GetComponent<Toggle>();
        tg.colors = AppearanceManager.InverseColorBlock(tg.colors);
        // Searches this object and its active children only, so an inactive checkmark keeps its
        // color.
        foreach (var image in tg.GetComponentsInChildren<Image>())
        {
            // Matched by exact name, so renaming the checkmark object stops its inversion.
            if (image.name == "Checkmark")
            {
                image.color = AppearanceManager.InvertColor(image.color);
            }
        }
    }
}
