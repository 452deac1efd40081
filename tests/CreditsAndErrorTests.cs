/*
 * Tests the credits and privacy text, the developer lookup, the credits scroll, the error screen
 * and its webhook report, the hover labels, the formula zoom, the formula PDFs and the hashing and
 * page reads. The constructor saves a returning user named Mia with id id42 before starting, so
 * every report carries that user. The servers folder mirrors hosts and paths as files: a webhook
 * post can be read back from the file at the webhook's path, and a page is read from the file at
 * its URL's path.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

public class CreditsAndErrorTests : Player
{
    MainManager main;

    public CreditsAndErrorTests()
    {
        SaveSettings(s => { s.userdata.username = "Mia"; s.identity.id = "id42"; });
        Start();
        main = Find<MainManager>();
    }

    /// <summary>
    /// Location of the file where a post to the webhook lands, so a test can read back the last
    /// report sent, or check that none was sent.
    /// </summary>
    string Webhook
    {
        get { return Path.Combine(servers, "discord.com", "api", "webhooks", "WEBHOOK_ID", "WEBHOOK_TOKEN"); }
    }

    /// <summary>
    /// Returns a list that fills with every message logged after this call, so it must be called
    /// before the action whose log is checked.
    /// </summary>
    List<string> Logged()
    {
        var logged = new List<string>();
        Application.logMessageReceived += (condition, stackTrace, type) => logged.Add(condition);
        return logged;
    }

    [Fact]
    public void CreditsShowThePrivacyTextWithItsTagsFormatted()
    {
        string text = Find<CreditsManager>().txt_credits.text;
        // The markup must come out formatted in the text, with the opening tags at the very start.
        Assert.StartsWith("<b><smallcaps><size=50>Datenschutzerklärung</b></smallcaps></size>", text);
        Assert.Contains("<b><cspace=-2><size=28>Was SchoolApp sendet</b></cspace></size>", text);
        Assert.Contains("<smallcaps>SchoolApp_Data/Settings</smallcaps>", text);
        Assert.Contains("<uppercase>QuaroLia</uppercase>", text);
    }

    [Fact]
    public void DevelopersAreFoundByNameAndById()
    {
        Assert.Equal("200000000000000001", QuaroLia.DiscordMinisterium.GetDeveloper("ElviLix").id);
        // An unknown name gives null, not an exception, and so does an unknown id below.
        Assert.Null(QuaroLia.DiscordMinisterium.GetDeveloper("Niemand"));
        Assert.Equal("PixelFox", QuaroLia.DiscordMinisterium.GetDeveloperById("200000000000000004").username);
        Assert.Null(QuaroLia.DiscordMinisterium.GetDeveloperById("1"));
    }

    [Fact]
    public void CreditsScrollRunsUntilAKeySpeedsItUp()
    {
        Do("MainManager.creditsScreen = true");
        Do("UiAnimationManager.PlayCreditsScreenScroll ScrollScreen");
        Animator animator = main.ScrollScreen.GetComponent<Animator>();
        // Before any key the animator runs the Scroll state at normal speed 1; Space raises it to
        // 100.
        Assert.Equal("Scroll", animator.state);
        Assert.Equal(1, animator.speed);
        Do("key Space");
        Assert.Equal(100, animator.speed);
    }

    [Fact]
    public void ErrorScreenShowsTitleMessageAndDetailsOrTheDefaults()
    {
        Assert.False(ErrorShown);
        // The "/n" in the message is turned into a real line break, as the second expected value
        // shows.
        ExceptionHandler.ShowErrorScreen(new ExceptionData { infoTitle = "Titel", infoMessage = "Zeile 1/nZeile 2", exceptionMessage = "kaputt" });
        Assert.True(ErrorShown);
        // The exception text gets the prefix "Details: ".
        Assert.Equal(new[] { "Titel", "Zeile 1\nZeile 2", "Details: kaputt" }, new[] { main.txt_infoTitle.text, main.txt_infoMessage.text, main.txt_exceptionMessage.text });

        // With empty data the English defaults appear and the details stay empty, with no
        // "Details: " prefix.
        AccountManager.settings.userdata.language = AccountManager.Languages.english;
        ExceptionHandler.ShowErrorScreen(new ExceptionData());
        Assert.Equal(new[] { "An Error occured", "Something went wrong... Try again later!", "" }, new[] { main.txt_infoTitle.text, main.txt_infoMessage.text, main.txt_exceptionMessage.text });
    }

    [Fact]
    public void LoggedErrorsAndExceptionsShowTheUnknownErrorButLogsDoNot()
    {
        // A plain log leaves the screen hidden; only errors and exceptions open it.
        Debug.Log("nur eine Nachricht");
        Assert.False(ErrorShown);
        Debug.LogError("etwas fehlt");
        Assert.True(ErrorShown);
        Assert.Equal("Ein unbekannter Fehler ist aufgetreten", main.txt_infoTitle.text);
        Assert.Equal("Details: etwas fehlt", main.txt_exceptionMessage.text);

        // Hides the screen again so the check after the exception shows that the exception opened
        // it anew.
        Do("MainManager.errorScreen = false");
        Debug.LogException(new System.InvalidOperationException("kaputt"));
        Assert.True(ErrorShown);
        // For an exception the details are its type name and message.
        Assert.Equal("Details: InvalidOperationException: kaputt", main.txt_exceptionMessage.text);
    }

    [Fact]
    public void ErrorReportsGoToTheWebhookWithTheUser()
    {
        ExceptionHandler.ShowErrorScreen(new ExceptionData { infoTitle = "Titel", infoMessage = "Nachricht", exceptionMessage = "kaputt", exceptionStackTrace = new string('x', 2000) });

        // The report is one embed whose fields are, in order, title, exception, stack trace and
        // user.
        JArray fields = (JArray)JObject.Parse(File.ReadAllText(Webhook))["embeds"][0]["fields"];
        Assert.Equal(new[] { "Titel", "Exception", "StackTrace", "User" }, fields.Select(f => (string)f["name"]));
        Assert.Equal("Nachricht", (string)fields[0]["value"]);
        Assert.Equal("kaputt", (string)fields[1]["value"]);
        // The 2000-character stack trace is cut to 1019 characters.
        Assert.Equal(1019, ((string)fields[2]["value"]).Length);
        // User field: name, "#" and id, then the version and the platform, with two spaces around
        // the version.
        Assert.Equal("Mia #id42 |  v1.0.0  " + Application.platform, (string)fields[3]["value"]);

        // Each post overwrites the webhook file, so the title read next is that of this log
        // message.
        Assert.False(DiscordWebhook.SendLogMessage("Neuer Nutzer", "Mia", "id42", "LinuxPlayer", "65280").exceptionOccured);
        Assert.Equal("Neuer Nutzer", (string)JObject.Parse(File.ReadAllText(Webhook))["embeds"][0]["title"]);
    }

    [Fact]
    public void TheEditorSendsNoReport()
    {
        // Reset right after the call, before the asserts, so a failing assert cannot leave the
        // editor flag on.
        Application.isEditor = true;
        ExceptionHandler.ShowErrorScreen(new ExceptionData { infoTitle = "Titel" });
        Application.isEditor = false;
        Assert.True(ErrorShown);
        // The screen still shows in the editor, but nothing is posted.
        Assert.False(File.Exists(Webhook));
    }

    [Fact]
    public void AWebhookThatRefusesIsLogged()
    {
        // Removing the webhook's folder makes the post fail.
        Directory.Delete(Path.GetDirectoryName(Webhook));
        List<string> logged = Logged();
        ExceptionHandler.ShowErrorScreen(new ExceptionData { infoTitle = "Titel" });
        Assert.Equal("Titel", main.txt_infoTitle.text);
        // The failure is only logged; the screen keeps the report's own title.
        Assert.Contains(logged, l => l.Contains("Sending Webhook failed"));

        Do("MainManager.errorScreen = false");
        // A failing log message reports the exception in its result and also opens the error
        // screen, whose details name the webhook path.
        Assert.True(DiscordWebhook.SendLogMessage("Neuer Nutzer", "Mia", "id42", "LinuxPlayer", "65280").exceptionOccured);
        Assert.True(ErrorShown);
        Assert.Contains("WEBHOOK_TOKEN", main.txt_exceptionMessage.text);
    }

    [Fact]
    public void ComingFeaturesShowALabelUnderThePointer()
    {
        // Collects the labels that currently read "Bald verfügbar", found afresh on each call.
        System.Func<TMPro.TextMeshProUGUI[]> labels = () => Find<Canvas>().GetComponentsInChildren<TMPro.TextMeshProUGUI>().Where(t => t.text == "Bald verfügbar").ToArray();
        Do("point bt_oberstufenberater");
        // The label sits at the pointer.
        Assert.Equal((Vector3)Input.mousePosition, labels().Single().transform.parent.position);

        Do("point MainManager.bt_calculator");
        // Moving to another button removes the label, and returning brings back exactly one, not a
        // second.
        Assert.Empty(labels());
        Do("point bt_oberstufenberater");
        Assert.Single(labels());
    }

    [Fact]
    public void ScrollingZoomsWithinItsLimits()
    {
        Do("MainManager.calculatorScreen = true");
        Do("CalculationManager.calculationScreen = true");
        Do("point Formelbild");
        Transform image = Find<UI>().transform;
        Do("scroll 5");
        // Five scroll units take the scale to 1.5; far larger scrolls stop at the limits 10 and 1.
        Assert.Equal(1.5f, image.localScale.x, 4);
        Do("scroll 500");
        Assert.Equal(10, image.localScale.x);
        Do("scroll -500");
        Assert.Equal(1, image.localScale.x);
    }

    [Fact]
    public void FormulaPdfsOpenFromThePlayerData()
    {
        List<string> logged = Logged();
        Do("PDFManager.showPDF 0");
        Do("PDFManager.showPDF 1");
        string pdf = Application.dataPath + "/PDF/";
        // Index 0 opens the triangle PDF and index 1 the linear functions PDF from the data
        // folder; the list holding only these two messages shows nothing else was logged.
        Assert.Equal(new[] { "OpenURL " + pdf + "DreieckPDF.pdf", "OpenURL " + pdf + "LineareFunktionen.pdf" }, logged);
        Assert.True(File.Exists(pdf + "DreieckPDF.pdf") && File.Exists(pdf + "LineareFunktionen.pdf"));
    }

    [Fact]
    public void PasswortHashesAndReadsPagesOfTheServers()
    {
        Assert.Equal("ba7636373b41d9e2f21ad155e806639ad2ece9a3b7841b1c721466f4d865d212", Passwort.EncodeSha256("abc"));
        // A URL is read from the file at the same host and path under the servers folder.
        Assert.Equal("1.0.0", Passwort.GetString("https://updates.example/SchoolApp/Data/version.txt"));
        // No file exists for the Vertretungsplan URL, so the read throws.
        Assert.Throws<System.Net.WebException>(() => Passwort.GetString(Passwort.UrlVertretungsplan));
    }
}
