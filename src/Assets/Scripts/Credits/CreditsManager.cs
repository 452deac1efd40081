/*
 * At startup, loads a text file into the credits label and turns its short custom tags into
 * TextMeshPro rich-text tags. The remaining methods hand fixed or passed-in URLs to the operating
 * system through Process.Start, or call the static helpers in QuaroLia.
 */
using UnityEngine;
using TMPro;
using System.IO;

public class CreditsManager : MonoBehaviour
{
    public TextMeshProUGUI txt_credits;

    void Start()
    {
        // ReadAllText throws if the file is missing. Each custom tag is replaced on its own; for
        // example, <title>X</title> becomes <b><smallcaps><size=50>X</b></smallcaps></size>.
        txt_credits.text = File.ReadAllText(Application.dataPath + "/Datenschutzerklärung.txt")
            .Replace("<sm>", "<smallcaps>")
            .Replace("</sm>", "</smallcaps>")
            .Replace("<uc>", "<uppercase>")
            .Replace("</uc>", "</uppercase>")
            .Replace("<title>", "<b><smallcaps><size=50>")
            .Replace("</title>", "</b></smallcaps></size>")
            .Replace("<sub:>", "<b><cspace=-2><size=28>")
            .Replace("</sub:>", "</b></cspace></size>");

    }

    public void OpenCreditsUnity() 
    { 
        System.Diagnostics.Process.Start("https://unity.com/");
    }
    public void OpenCreditsBlender()
    {
        System.Diagnostics.Process.Start("https://www.blender.org/");
    }
    public void OpenCreditsCanva()
    {
        System.Diagnostics.Process.Start("https://www.canva.com");
    }
    public void OpenCreditsDiscord()
    {
        System.Diagnostics.Process.Start("https://discord.com/");
    }
    public void OpenCreditsWebsite()
    {
        QuaroLia.Website.OpenWebsite();
    }

    public void OpenLink(string url)
    {
        System.Diagnostics.Process.Start(url);
    }

    /// <summary>
    /// GetDeveloper returns null for an unknown or differently cased name, and OpenDeveloper then
    /// throws when it reads the id.
    /// </summary>
    public void ContactDeveloper(string name)
    {
        QuaroLia.DiscordMinisterium.OpenDeveloper(QuaroLia.DiscordMinisterium.GetDeveloper(name));
    }

    public void ContactDiscordMinisterium()
    {
        QuaroLia.DiscordMinisterium.OpenDiscordMinisterium();
    }

    public void JoinQuaroLia()
    {
        QuaroLia.OpenInvitation();
    }
}
