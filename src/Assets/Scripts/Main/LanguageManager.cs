/*
 * Applies a language choice. The texts array is filled from parallel German and English arrays,
 * the choice is forwarded to every Language component (inactive ones included, via
 * Resources.FindObjectsOfTypeAll), and two caches in other managers are reset. SetText picks
 * between two strings by the saved user language.
 */
using UnityEngine;
using TMPro;

public class LanguageManager : MonoBehaviour
{
    public TextMeshProUGUI[] texts;
    public string[] deutsch;
    public string[] english;

    public void setLanguage(AccountManager.Languages language)
    {
        /// set main menu text
        if (language == AccountManager.Languages.deutsch)
        {
            // deutsch and english must be at least as long as texts, since one index reads all
            // three; "/n" becomes a real line break.
            for (int i = 0; i < texts.Length; i++)
                texts[i].text = deutsch[i].Replace("/n", "\n");
        }else if(language == AccountManager.Languages.english)
        {
            for (int i = 0; i < texts.Length; i++)
                texts[i].text = english[i].Replace("/n", "\n");
        }

        /// set diffrent language objects
        foreach(Language lang in Resources.FindObjectsOfTypeAll<Language>())
        {
            lang.SetLanguage(language);
        }

        //reset cache
        CalendarManager.lastRefresh = System.DateTime.Now.AddMinutes(-5);
        CalculationManager.currentCalculationType = CalculationManager.CalculationTypes.None;

    }

    public static string SetText(string deutsch, string english)
    {
        if (AccountManager.settings.userdata.language == AccountManager.Languages.english)
        {
            return english;
        }
        else if(AccountManager.settings.userdata.language == AccountManager.Languages.deutsch)
        {
            return deutsch;
        }

        // Any language value other than the two handled above falls back to English.
        return english;
    }
}
