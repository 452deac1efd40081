using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Appearance_Text : MonoBehaviour
{
    /// <summary>
    /// Inverts color of the text with TextMeshPro Component. Doesn't touch alpha.
    /// </summary>
    public void ChangeColor()
    {
        TextMeshProUGUI txt = gameObject.GetComponent<TextMeshProUGUI>();
        // Objects without a TextMeshProUGUI are skipped silently, unlike the other Appearance
        // scripts.
        if (txt == null)
            return;
        txt.color = AppearanceManager.InvertColor(txt.color);
    }
}
