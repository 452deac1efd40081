using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script for turning the colors of an element.
/// </summary>
public class Appearance_Button : MonoBehaviour
{
    /// <summary>
    /// Inverts all colors of the button. Doesn't touch alphas.
    /// </summary>
    public void ChangeColor()
    {
        // Without a Button on this object the next line throws.
        Button bt = gameObject.GetComponent<Button>();
        bt.colors = AppearanceManager.InverseColorBlock(bt.colors);
    }
}
