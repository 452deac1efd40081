using UnityEngine;
using TMPro;

/// <summary>
/// Outdated language script.
/// </summary>
public class Language : MonoBehaviour
{
    public string deutsch;
    public string englisch;

    /// <summary>
    /// Sets text based on account language.
    /// </summary>
    /// <param name="lan"></param>
    public void SetLanguage(AccountManager.Languages lan)
    {
        // Any other language leaves the text unchanged. The literal "/n" typed in the inspector
        // strings becomes a real line break.
        if(lan == AccountManager.Languages.deutsch)
        {
            gameObject.GetComponent<TextMeshProUGUI>().text = deutsch.Replace("/n", "\n");
            return;
        }
        if(lan == AccountManager.Languages.english)
        {
            gameObject.GetComponent<TextMeshProUGUI>().text = englisch.Replace("/n", "\n");
        }
    }
}
