/*
 * Drives the app's main window: on Awake it puts each screen into its start state, hands the error
 * screen to ExceptionHandler, loads the stored settings (or opens the welcome flow for a new user)
 * and starts AfterStart. AfterStart either finishes an update that just happened, by deleting the
 * previous install named in new.txt, or calls CheckForUpdates. CheckForUpdates compares dotted
 * version strings, downloads and unpacks a newer build beside the current install folder, carries
 * over calendar data and settings, writes new.txt for the next start and launches the new
 * executable. LoadSettings and SetMainMenuButtons copy AccountManager.settings into the UI and
 * gate the main buttons by permission.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using System.IO.Compression;
using System;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MainManager : MonoBehaviour
{
    [Header("Screens")]
    public GameObject mainMenuScreen;
    public GameObject schoolcalendarScreen;
    public GameObject vertretungsplanScreen;
    public GameObject settingsScreen;
    public GameObject welcomeScreen;
    public GameObject calculatorScreen;
    public GameObject datetimeSubScreenScreen;
    public GameObject autoUpdateScreen;
    public GameObject oberstufenBeraterScreen;
    public GameObject creditsScreen;
    public GameObject exitButton;
    public GameObject descriptionScreen;

    [Header("SchoolCalendarScreens")]
    public GameObject calendar_NewEventScreen;
    public GameObject calendar_EventInformationScreen;
    public GameObject calendar_EventSubjectScreen;
    public GameObject calendar_EventTypeScreen;

    [Header("ErrorScreen")]
    public GameObject errorScreen;
    public TextMeshProUGUI txt_infoTitle;
    public TextMeshProUGUI txt_infoMessage;
    public TextMeshProUGUI txt_exceptionMessage;

    [Header("CreditScreen")]
    public GameObject ScrollScreen;
    public GameObject CreditsScreen;
    public GameObject DatenschutzerklärungScreen;

    [Header("Buttons")]
    public Button bt_calculator;
    public Button bt_vertretungsplan;
    public Button bt_schoolcalendar;

    [Header("Sprites")]
    public Sprite image_btcalculator_enabled;
    public Sprite image_btcalculator_darkmode_enabled;
    public Sprite image_btvetretungsplan_enabled;
    public Sprite image_btvetretungsplan_darkmode_enabled;
    public Sprite image_btvetretungsplan_disabled;
    public Sprite image_btvetretungsplan_darkmode_disabled;
    public Sprite image_btschoolcalendar_enabled;
    public Sprite image_btschoolcalendar_darkmode_enabled;
    public Sprite image_btschoolcalendar_disabled;
    public Sprite image_btschoolcalendar_darkmode_disabled;

    [Header("Texts")]
    public TextMeshProUGUI txt_username;
    public TextMeshProUGUI txt_datetime;
    public TextMeshProUGUI txt_permission;
    public TextMeshProUGUI txt_updateState;
    /// <summary>
    /// {version} for current version 
    /// {platform} for platform
    /// </summary>
    public TextMeshProUGUI[] txt_Credits_Replacements;

    [Header("Toogle")]
    public Toggle toggle_autostart;
    public Toggle toggle_showyesterday;
    public Toggle toggle_showtoday;
    public Toggle toggle_compactMode;
    public Toggle toggle_fullVersion;
    public Toggle toggle_fullScreen;

    [Header("Slider")]
    public Slider slider_maxDays;
    public Slider slider_maxEvents;
    public Slider slider_refreshTime;

    [Header("Scripts")]
    public AccountManager accountManager;
    public LanguageManager lanManager;
    public AppearanceManager appearanceManager;

    /// <summary>
    /// Runs before Start, so the ExceptionHandler fields and AccountManager.settings are filled
    /// before Start, AfterStart or CheckForUpdates use them.
    /// </summary>
    void Awake()
    {
        // Start-Screen setting
        mainMenuScreen.SetActive(true);
        schoolcalendarScreen.SetActive(false);
        vertretungsplanScreen.SetActive(false);
        settingsScreen.SetActive(false);
        welcomeScreen.SetActive(false);
        datetimeSubScreenScreen.SetActive(false);
        exitButton.SetActive(false);
        autoUpdateScreen.SetActive(false);
        creditsScreen.SetActive(false);
        oberstufenBeraterScreen.SetActive(false);
        calculatorScreen.SetActive(false);

        calendar_EventInformationScreen.SetActive(false);
        calendar_NewEventScreen.SetActive(false);
        calendar_EventSubjectScreen.SetActive(false);
        calendar_EventTypeScreen.SetActive(false);


        // The credits panel opens on its credits view, with DatenschutzerklärungScreen hidden.
        ScrollScreen.SetActive(true);
        CreditsScreen.SetActive(true);
        DatenschutzerklärungScreen.SetActive(false);

        //Error screen
        ExceptionHandler.errorScreen = errorScreen;
        ExceptionHandler.txt_infoTitle = txt_infoTitle;
        ExceptionHandler.txt_infoMessage = txt_infoMessage;
        ExceptionHandler.txt_exceptionMessage = txt_exceptionMessage;

        //Disable vertratungsplan and calendar
        bt_vertretungsplan.enabled = false;
        bt_schoolcalendar.enabled = false;

        // Fills the static settings that LoadSettings and other scripts read; this runs even when
        // Exist reports no stored settings.
        AccountManager.settings = AccountManager.Settings.Get();
        // Not awaited: after Awake returns, the loop keeps refreshing the clock once a minute
        // through Unity's main-thread continuation.
        UpdateDatetime();

        //Checks if settings exist
        if (AccountManager.Settings.Exist())
        {
            LoadSettings();
        }
        else //if not, then let new User exist
        {
            welcomeScreen.SetActive(true);
            mainMenuScreen.SetActive(false);
            accountManager.SetUpWelcomeScreen();
            // A new user gets a 960x540 window instead of the resolution that LoadSettings would
            // apply.
            Screen.SetResolution(960, 540, false);
        }

        StartCoroutine(AfterStart());
    }
    private void Start()
    {
        LoadCredits();

        // FindObjectsOfTypeAll also returns inactive objects, so tagged elements on hidden screens
        // get the description too; each run of Start adds a new GameobjectDescription.
        foreach (RectTransform t in Resources.FindObjectsOfTypeAll<RectTransform>()) // Sets Description "Bald verfügbar" for functions that are not available yet.
        {
            if (t.tag == "AvailableSoon")
            {
                GameobjectDescription description = t.gameObject.AddComponent<GameobjectDescription>();
                description.txtDeutsch = "Bald verfügbar";
                description.txtEnglisch = "Available soon";
            }
        }
    }

    /// <summary>
    /// Cleans up the old version after an update, otherwise checks for a new one.
    /// </summary>
    /// <returns></returns>
    private IEnumerator AfterStart()
    {
        // The two end-of-frame waits let the update screen render before the file work below holds
        // up the frame.
        autoUpdateScreen.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // dataPath minus its last segment is the install folder, e.g.
        // …/SchoolApp-1.2.0/SchoolApp_Data gives …/SchoolApp-1.2.0.
        string newFilePath = Application.dataPath.Remove(Application.dataPath.LastIndexOf("/")) + "/new.txt";

        // CheckForUpdates writes new.txt into a freshly installed version with the old install
        // folder as content, so its presence marks the first start after an update.
        if (File.Exists(newFilePath))
        {
            string oldVersionPath = File.ReadAllText(newFilePath);
            DeleteFilesInFolder(oldVersionPath);
            File.Delete(newFilePath);

            // Removing the shortcut in the user's Startup folder turns autostart off after an
            // update; LoadSettings derives the autostart toggle from this same file.
            string shortcutPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), Application.productName + ".lnk");
            if (File.Exists(shortcutPath))
            {
                File.Delete(shortcutPath);
            }
            // In the other branch the update screen stays visible until CheckForUpdates hides it.
            autoUpdateScreen.SetActive(false);
        }
        else
        {
            // Not awaited; the coroutine ends and the task continues on its own.
            CheckForUpdates();
        }
    }

    /// <summary>
    /// Async update datetime.
    /// </summary>
    /// <returns></returns>
    private async Task UpdateDatetime()
    {
        while (true)
        {
            txt_datetime.text = DateTime.Now.ToShortTimeString() + "\n" + DateTime.Today.ToLongDateString();
            // Sleeps to the next full minute: at 10:15:42 it waits (60 - 42) * 1000 = 18000 ms, so
            // the shown minute changes close to the boundary.
            await Task.Delay((60 - DateTime.Now.Second) * 1000);
        }
    }

    /// <summary>
    /// Sets up some Settings for the correct UI like Appearance and Buttons.
    /// </summary>
    public void LoadSettings()
    {
        AccountManager.Settings settings = AccountManager.settings;

        //Load settings

        SetMainMenuButtons();

        txt_username.text = settings.userdata.username;
        lanManager.setLanguage(settings.userdata.language);

        // SetAppearance is called only when the stored mode differs from
        // AppearanceManager.selectedAppearanceMode.
        if (settings.userdata.appearance != AppearanceManager.selectedAppearanceMode)
        {
            appearanceManager.SetAppearance();
        }

        // Full screen forces 1920x1080 and shows the clock panel and exit button; windowed mode
        // keeps the current width and height and hides both.
        if (settings.userdata.fullScreen)
        {
            Screen.SetResolution(1920, 1080, true);
            datetimeSubScreenScreen.SetActive(true);
            exitButton.SetActive(true);
        }
        else
        {
            Screen.SetResolution(Screen.width, Screen.height, false);
            datetimeSubScreenScreen.SetActive(false);
            exitButton.SetActive(false);
        }

        // Autostart is read from whether the shortcut exists in the Startup folder, not from the
        // stored value, and the stored value is overwritten to match.
        toggle_autostart.isOn = File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), Application.productName + ".lnk"));
        AccountManager.settings.userdata.autoStart = File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), Application.productName + ".lnk"));

        toggle_showtoday.isOn = AccountManager.settings.schoolCalendar.showToday;
        toggle_showyesterday.isOn = AccountManager.settings.schoolCalendar.showYesterday;
        toggle_compactMode.isOn = AccountManager.settings.schoolCalendar.compactMode;
        toggle_fullVersion.isOn = AccountManager.settings.vertretungsplan.fullVersion;
        toggle_fullScreen.isOn = AccountManager.settings.userdata.fullScreen;

        slider_maxDays.value = AccountManager.settings.schoolCalendar.maxDays;
        slider_maxEvents.value = AccountManager.settings.schoolCalendar.maxEvents;
        slider_refreshTime.value = AccountManager.settings.schoolCalendar.calendarRefreshTimeSpan;
    }

    private void LoadCredits()
    {
        foreach (var t in txt_Credits_Replacements)
        {
            t.text = t.text.Replace("{version}", "v" + Application.version).Replace("{platform}", Application.platform.ToString());
        }
    }

    /// <summary>
    /// Each call first resets both permission-gated buttons to disabled with their disabled
    /// sprites, then enables by permission: school enables only the vertretungsplan button, klasse
    /// enables it and the school calendar, any other state leaves both off. The calculator button
    /// is never disabled here.
    /// </summary>
    public void SetMainMenuButtons()
    {
        // Disables als buttons and gives them the right sprite. Enabled the ones that are permitted.
        bt_calculator.image.sprite = AppearanceManager.SetSprite(image_btcalculator_enabled, image_btcalculator_darkmode_enabled);

        bt_schoolcalendar.enabled = false;
        bt_schoolcalendar.image.sprite = AppearanceManager.SetSprite(image_btschoolcalendar_disabled, image_btschoolcalendar_darkmode_disabled);

        bt_vertretungsplan.enabled = false;
        bt_vertretungsplan.image.sprite = AppearanceManager.SetSprite(image_btvetretungsplan_disabled, image_btvetretungsplan_darkmode_disabled);

        // Reads the settings again through Settings.Get() rather than AccountManager.settings.
        AccountManager.Settings settings = AccountManager.Settings.Get();

        if (settings.userdata.permissionState == AccountManager.PermissionState.school)
        {
            bt_vertretungsplan.enabled = true;
            bt_vertretungsplan.image.sprite = AppearanceManager.SetSprite(image_btvetretungsplan_enabled, image_btvetretungsplan_darkmode_enabled);
        }

        if (settings.userdata.permissionState == AccountManager.PermissionState.klasse)
        {
            bt_vertretungsplan.enabled = true;
            bt_vertretungsplan.image.sprite = AppearanceManager.SetSprite(image_btvetretungsplan_enabled, image_btvetretungsplan_darkmode_enabled);
            bt_schoolcalendar.enabled = true;
            bt_schoolcalendar.image.sprite = AppearanceManager.SetSprite(image_btschoolcalendar_enabled, image_btschoolcalendar_darkmode_enabled);
        }
    }

    /// <summary>
    /// Quits the Application.
    /// </summary>
    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Async. Download the newest version from the Website and installs it. Then shows a (error) screen about the process.
    /// </summary>
    /// <returns></returns>
    public async Task CheckForUpdates()
    {
        // Shown first; the editor and offline early returns both hide it again before leaving.
        autoUpdateScreen.SetActive(true);

        txt_updateState.text = LanguageManager.SetText("Suche nach Updates", "Searching for Updates");

        // In the editor dataPath is the project's Assets folder, so the install-folder paths below
        // would not point at a build.
        if (Application.isEditor)
        {
            autoUpdateScreen.SetActive(false);
            return;
        }

        try
        {
            // Offline starts skip the check silently, with no error screen.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                autoUpdateScreen.SetActive(false);
                return;
            }



            using (WebClient client = new WebClient())
            {
                // Trimming keeps a trailing newline from reaching int.Parse below.
                string version = (await client.DownloadStringTaskAsync("https://updates.example/SchoolApp/Data/version.txt")).Trim();

                string[] currentVersion = Application.version.Split('.');
                string[] downloadedVersion = version.Split('.');

                // Compares dotted parts left to right and the first differing part decides.
                // Current 1.2.3 against remote 1.3.0: part 0 is equal, part 1 has 2 < 3, so the
                // install starts. Current 1.4.0 against remote 1.3.9: part 1 has 4 > 3, so the
                // loop stops with no update. Equal versions run the loop to its end without
                // updating.
                for (int i = 0; i < currentVersion.Length; i++)
                {
                    if (int.Parse(currentVersion[i]) > int.Parse(downloadedVersion[i]))
                        break;

                    if (int.Parse(currentVersion[i]) < int.Parse(downloadedVersion[i]))
                    {
                        txt_updateState.text = LanguageManager.SetText("Installiere Updates", "Installing Updates");

                        // A random 1000–9999 suffix keeps the zip and temporary folder names on
                        // the Desktop apart from leftovers of earlier attempts.
                        int index = new System.Random().Next(1000, 10000);

                        string sourcePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\SchoolAppBuild-" + version + "-zip" + index + ".zip";
                        // Strips two segments from dataPath to reach the folder that holds the
                        // install folder, so the new version lands beside the old one:
                        // …/Apps/SchoolApp-1.2.0/SchoolApp_Data becomes …/Apps\SchoolApp-1.3.0.
                        string destinationPath = Application.dataPath.Remove(Application.dataPath.LastIndexOf("/")).Remove(Application.dataPath.Remove(Application.dataPath.LastIndexOf("/")).LastIndexOf("/")) + "\\SchoolApp-" + version;
                        string copyPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "\\SchoolAppBuild-" + version + "-folder" + index;

                        await client.DownloadFileTaskAsync("https://updates.example/SchoolApp/archive/Data.zip", sourcePath);
                        // The archive must contain a top-level SchoolApp-Data folder; it is moved
                        // into place, after which the non-recursive Delete removes the temporary
                        // folder only if nothing else was in it.
                        ZipFile.ExtractToDirectory(sourcePath, copyPath);
                        File.Delete(sourcePath);

                        Directory.Move(copyPath + "\\SchoolApp-Data", destinationPath);
                        Directory.Delete(copyPath);


                        txt_updateState.text = LanguageManager.SetText("Kopiere Daten", "Copying files");

                        // new.txt in the new install records the old install folder; AfterStart in
                        // the new version reads it to delete that folder.
                        File.Create(destinationPath + "\\new.txt").Close();
                        File.WriteAllText(destinationPath + "\\new.txt", Application.dataPath.Remove(Application.dataPath.LastIndexOf("/")));

                        if (Directory.Exists(Application.dataPath.Remove(Application.dataPath.LastIndexOf("/")) + "/SchoolCalendarData.json"))
                        {
                            Directory.Move(Path.Combine(Application.dataPath.Remove(Application.dataPath.LastIndexOf("/")), "SchoolCalendarData.json"), Path.Combine(destinationPath, "SchoolCalendarData.json"));
                        }

                        if (AccountManager.Settings.Exist())
                        {
                            // Settings are moved, not copied, into the new install's
                            // SchoolApp_Data/Settings, so they are gone from the old folder before
                            // it is deleted.
                            Directory.Move(AccountManager.FpSettings(), Path.Combine(new string[] { destinationPath, "SchoolApp_Data", "Settings" }));
                        }
                        txt_updateState.text = LanguageManager.SetText("Starte neue Version", "Starting new version");

                        // The working directory is the new install folder; this process then quits
                        // and the break ends the comparison loop.
                        System.Diagnostics.Process.Start(new ProcessStartInfo(destinationPath + "/SchoolApp.exe") { WorkingDirectory = destinationPath });

                        Application.Quit();

                        break;
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // Any failure in the check, download, extraction or moves is logged and then shown on
            // the error screen; files already moved stay where they are.
            ExceptionHandler.ThrowLogError(new ExceptionData()
            {
                exceptionMessage = ex.Message,
                exceptionStackTrace = ex.StackTrace
            });
            ExceptionHandler.ShowErrorScreen(new ExceptionData()
            {
                infoTitle = LanguageManager.SetText("Update fehlgeschlagen", "Updating failed"),
                infoMessage = LanguageManager.SetText("Überprüfe deine Internetverbindung oder kontaktiere Developer./nDu kannst die neue Version auch manuell über unsere Website installieren.",
                "Check your connection to the internet or contact developers./n You ccan also download the new version from our Website."),
                exceptionStackTrace = ex.StackTrace,
                exceptionMessage = ex.Message,
            });
        }


        // Reached after an error or when no newer version was found.
        autoUpdateScreen.SetActive(false);
    }

    /// <summary>
    /// Deletes a folder tree depth-first: its files, then each subfolder recursively, then the
    /// emptied folder itself. An exception ends that call without being reported, so part of the
    /// tree can remain.
    /// </summary>
    void DeleteFilesInFolder(string folderPath)
    {
        try
        {
            foreach (string filePath in Directory.GetFiles(folderPath))
            {
                File.Delete(filePath);
            }

            foreach (string subfolderPath in Directory.GetDirectories(folderPath))
            {
                DeleteFilesInFolder(subfolderPath);
            }

            Directory.Delete(folderPath);
        }
        catch { }
    }
}
