/*
 * Tests the update check at start and the settings screen. The update tests write or delete the
 * version file the start reads from the servers folder and compare the outcome with the player's
 * version 1.0.0. An older version just closes the update screen. A newer one starts a download
 * that ends in the failed-update screen, and a missing file shows that screen too. The settings
 * tests start through StartWith, open and set up the settings screen, then drive it with Do lines
 * and check both the screen and the settings read back from the saved file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class UpdateTests : Player
{
    string VersionFile
    {
        get { return Path.Combine(servers, "updates.example", "SchoolApp", "Data", "version.txt"); }
    }

    [Fact]
    public void OlderVersionClosesTheUpdateScreen()
    {
        // Saves default settings, so the start finds an existing account.
        SaveSettings(s => { });
        File.WriteAllText(VersionFile, "0.9.9");
        Start();

        Assert.False(Find<MainManager>().autoUpdateScreen.activeSelf);
        Assert.False(ErrorShown);
    }

    [Fact]
    public void NewerVersionStartsTheDownloadOfTheUpdate()
    {
        SaveSettings(s => { });
        File.WriteAllText(VersionFile, "1.0.1");
        Start();

        Assert.True(ErrorShown);
        Assert.Equal("Update fehlgeschlagen", Find<MainManager>().txt_infoTitle.text);
        // The error details name the archive path that the download asked for.
        Assert.Contains("archive/Data.zip", Find<MainManager>().txt_exceptionMessage.text);
    }

    /// <summary>
    /// The program downloads to its Windows path, a file named "Desktop\SchoolAppBuild-…" beside the desktop folder.
    /// </summary>
    public override void Dispose()
    {
        string desktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
        // Searches the parent of the desktop folder for files whose names begin with the desktop
        // folder's name, a backslash and the build name, and removes what the newer-version test
        // downloaded.
        foreach (string download in Directory.GetFiles(Path.GetDirectoryName(desktop), Path.GetFileName(desktop) + "\\SchoolAppBuild-1.0.1-zip*"))
            File.Delete(download);
        base.Dispose();
    }

    [Fact]
    public void MissingVersionShowsTheFailedUpdate()
    {
        SaveSettings(s => { });
        File.Delete(VersionFile);
        Start();

        Assert.True(ErrorShown);
        Assert.Equal("Update fehlgeschlagen", Find<MainManager>().txt_infoTitle.text);
        Assert.False(Find<MainManager>().autoUpdateScreen.activeSelf);
    }

    [Fact]
    public void AfterAnUpdateTheOldVersionIsDeletedAndNoCheckRuns()
    {
        SaveSettings(s => { });
        string old = Path.Combine(folder, "SchoolApp-0.9");
        Directory.CreateDirectory(Path.Combine(old, "SchoolApp_Data"));
        File.WriteAllText(Path.Combine(old, "SchoolApp_Data", "a.txt"), "old");
        // new.txt holds the old version's folder path; the start deletes that folder, new.txt
        // itself and the shortcut.
        File.WriteAllText(Path.Combine(folder, "new.txt"), old);
        File.WriteAllText(Path.Combine(folder, "SchoolApp.lnk"), "shortcut");
        // Without a version file a check would end in the failed-update screen, so finding no
        // error screen shows that no check ran.
        File.Delete(VersionFile);
        Start();

        Assert.False(Directory.Exists(old));
        Assert.False(File.Exists(Path.Combine(folder, "new.txt")));
        Assert.False(File.Exists(Path.Combine(folder, "SchoolApp.lnk")));
        Assert.False(Find<MainManager>().autoUpdateScreen.activeSelf);
        Assert.False(ErrorShown);
    }
}

public class SettingsTests : Player
{
    SettingsManager settings;
    MainManager main;

    /// <summary>
    /// Saves the given changes, starts, and opens the settings screen already set up, filling the
    /// settings and main fields for the test.
    /// </summary>
    void StartWith(System.Action<AccountManager.Settings> change)
    {
        SaveSettings(change);
        Start();
        settings = Find<SettingsManager>();
        main = Find<MainManager>();
        Do("MainManager.settingsScreen = true");
        Do("SettingsManager.SetUpSettingsScreen");
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        StartWith(s => { });
        Do("MainManager.Quit");
        Assert.True(PlayerLoop.quitRequested);
    }

    [Fact]
    public void SettingsScreenShowsTheSavedAccountAndOneSubScreen()
    {
        // The saved values show as placeholders. The buttons for the current choices, light mode
        // and English, are disabled, while the other language stays enabled.
        StartWith(s => { s.userdata.username = "Mia"; s.userdata.klasse = "10b"; s.userdata.permissionState = AccountManager.PermissionState.klasse; s.userdata.language = AccountManager.Languages.english; });

        Assert.Equal("Mia", settings.IF_Username_Placeholder.text);
        Assert.Equal("10b", settings.IF_Klasse_Placeholder.text);
        Assert.Equal(settings.colorSelected, settings.txt_permissions_class.color);
        Assert.False(settings.bt_light.enabled);
        Assert.False(settings.bt_english.enabled);
        Assert.True(settings.bt_deutsch.enabled);

        Do("SettingsManager.OpenSubScreen 2");
        // There are five sub-screens, and only the opened one, index 2, is active.
        Assert.Equal(new[] { false, false, true, false, false }, System.Array.ConvertAll(settings.subScreens, s => s.activeSelf));
    }

    [Fact]
    public void UsernameMustHaveTwoLetters()
    {
        StartWith(s => { s.userdata.username = "Mia"; });
        // A one-letter name is refused with a message, and the saved name is kept.
        Do("SettingsManager.SaveUsername L");
        Assert.Equal("Benutzername zu kurz", settings.txt_username_description.text);
        Assert.Equal("Mia", AccountManager.Settings.Get().userdata.username);

        Do("SettingsManager.SaveUsername Leo");
        Assert.Equal("Leo", settings.IF_Username_Placeholder.text);
        Assert.Equal("Leo", AccountManager.Settings.Get().userdata.username);
        // The main menu shows the new name only after its settings are loaded again.
        Do("MainManager.LoadSettings");
        Assert.Equal("Leo", main.txt_username.text);
    }

    [Fact]
    public void ClassIsSavedAndTheVertretungsplanReloads()
    {
        StartWith(s => { });
        // Marked as loaded so the check after saving shows that a new class clears the flag.
        VertretungsplanManager.vertretungsplanIsLoaded = true;
        Do("SettingsManager.SaveKlasse 7a");
        Assert.Equal("7a", AccountManager.Settings.Get().userdata.klasse);
        Assert.Equal("7a", settings.IF_Klasse_Placeholder.text);
        Assert.False(VertretungsplanManager.vertretungsplanIsLoaded);
    }

    [Fact]
    public void DarkAppearanceInvertsEveryElementOnceAndBack()
    {
        StartWith(s => { });
        Color background = Find<Appearance_Image>().GetComponent<UnityEngine.UI.Image>().color;
        Color buttonNormal = Find<Appearance_Button>().GetComponent<UnityEngine.UI.Button>().colors.normalColor;

        // Mode 1 is dark. Applying it twice still inverts each color only once, so the second call
        // does not flip them back.
        Do("SettingsManager.SetAppearanceMode 1");
        Do("SettingsManager.OpenSubScreen 4");
        Do("AppearanceManager.SetAppearance");
        Do("AppearanceManager.SetAppearance");
        Assert.Equal(AppearanceManager.InvertColor(background), Find<Appearance_Image>().GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(Color.white, Find<Appearance_Text>().GetComponent<TMPro.TextMeshProUGUI>().color);
        Assert.Equal(AppearanceManager.InvertColor(buttonNormal), Find<Appearance_Button>().GetComponent<UnityEngine.UI.Button>().colors.normalColor);
        Assert.Equal(Color.white, main.toggle_fullScreen.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color);
        // In dark mode SetColor returns its second argument.
        Assert.Equal(Color.white, AppearanceManager.SetColor(Color.black, Color.white));
        Do("MainManager.LoadSettings");
        // Dark mode also swaps the calculator button to its dark sprite.
        Assert.Same(main.image_btcalculator_darkmode_enabled, main.bt_calculator.image.sprite);

        Do("SettingsManager.OpenSubScreen 0");
        // Mode 0 brings back the original colors saved before the switch.
        Do("SettingsManager.SetAppearanceMode 0");
        Do("AppearanceManager.SetAppearance");
        Assert.Equal(background, Find<Appearance_Image>().GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(buttonNormal, Find<Appearance_Button>().GetComponent<UnityEngine.UI.Button>().colors.normalColor);
    }

    [Fact]
    public void StartAppliesASavedDarkMode()
    {
        StartWith(s => { s.userdata.appearance = AccountManager.AppearanceMode.dark; });
        Assert.Equal(AccountManager.AppearanceMode.dark, AppearanceManager.selectedAppearanceMode);
        Assert.Equal(Color.white, Find<Appearance_Text>().GetComponent<TMPro.TextMeshProUGUI>().color);
    }

    [Fact]
    public void EnglishSwitchesMenuTextsAndLanguageComponents()
    {
        StartWith(s => { });
        // Set beforehand to show that switching the language resets it to None.
        CalculationManager.currentCalculationType = CalculationManager.CalculationTypes.Kreis;
        Do("SettingsManager.SetLanguage 1");
        Do("LanguageManager.setLanguage english");

        Assert.Equal("Smart calculator", main.bt_calculator.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("Main menu", Find<Language>().GetComponent<TMPro.TextMeshProUGUI>().text);
        // With English selected, SetText returns its English argument.
        Assert.Equal("Yes", LanguageManager.SetText("Ja", "Yes"));
        Assert.Equal(CalculationManager.CalculationTypes.None, CalculationManager.currentCalculationType);
        // The switch moves the last refresh back more than four minutes.
        Assert.True(CalendarManager.lastRefresh < System.DateTime.Now.AddMinutes(-4));
        Assert.Equal(AccountManager.Languages.english, AccountManager.Settings.Get().userdata.language);
    }

    [Fact]
    public void RaisingThePermissionIsRefusedWithoutTheSchoolServersPassword()
    {
        StartWith(s => { s.userdata.permissionState = AccountManager.PermissionState.basic; });
        Do("SettingsManager.OpenSubScreen 3");
        // Raising basic to state 2 shows the password and class fields.
        Do("SettingsManager.SetPermissionsState 2");
        Assert.True(settings.IF_Password.gameObject.activeSelf);
        Assert.True(settings.IF_Klasse.gameObject.activeSelf);

        // A password the servers refuse opens the error screen and keeps the state basic; a later
        // Return saves nothing either.
        Do("SettingsManager.IF_Password = geheim");
        Do("SettingsManager.SavePermissionsState");
        Assert.True(ErrorShown);
        Assert.Equal(AccountManager.PermissionState.basic, AccountManager.Settings.Get().userdata.permissionState);
        Do("key Return");
        Assert.Equal(AccountManager.PermissionState.basic, AccountManager.Settings.Get().userdata.permissionState);
    }

    [Fact]
    public void LoweringThePermissionNeedsNoPasswordAndEnterSaves()
    {
        StartWith(s => { s.userdata.permissionState = AccountManager.PermissionState.klasse; });
        Assert.True(main.bt_schoolcalendar.enabled);
        Do("SettingsManager.OpenSubScreen 3");
        // State 1 is school; going down from klasse asks for no password, so the field hides.
        Do("SettingsManager.SetPermissionsState 1");
        Assert.False(settings.IF_Password.gameObject.activeSelf);

        // Return saves the choice and shows the success text.
        Do("key Return");
        Assert.True(settings.txt_Success.enabled);
        Assert.Equal(AccountManager.PermissionState.school, AccountManager.Settings.Get().userdata.permissionState);
        // The main menu buttons follow the new state once set again: Vertretungsplan on, school
        // calendar off.
        Do("MainManager.SetMainMenuButtons");
        Assert.True(main.bt_vertretungsplan.enabled);
        Assert.False(main.bt_schoolcalendar.enabled);
        Assert.False(ErrorShown);
    }

    [Fact]
    public void CalendarPreferencesAreSavedShownAndLoaded()
    {
        StartWith(s => { });
        // Each toggle and slider is saved as soon as it changes, and its label shows the value.
        Do("MainManager.toggle_showyesterday = true");
        Do("MainManager.toggle_showtoday = false");
        Do("MainManager.toggle_compactMode = true");
        Do("MainManager.slider_maxDays = 7");
        Do("MainManager.slider_maxEvents = 9");
        Do("MainManager.slider_refreshTime = 11");
        Assert.Equal(new[] { "7", "9", "11" }, new[] { settings.txt_maxDays.text, settings.txt_maxEvents.text, settings.txt_refreshTimespan.text });

        AccountManager.Settings.SchoolCalendar saved = AccountManager.Settings.Get().schoolCalendar;
        Assert.Equal(new object[] { true, false, true, 7, 9, 11 }, new object[] { saved.showYesterday, saved.showToday, saved.compactMode, saved.maxDays, saved.maxEvents, saved.calendarRefreshTimeSpan });

        // Starting again loads the saved values back; the sliders hold them as floats.
        Start();
        main = Find<MainManager>();
        Assert.Equal(new object[] { true, false, true, 7f, 9f, 11f }, new object[] { main.toggle_showyesterday.isOn, main.toggle_showtoday.isOn, main.toggle_compactMode.isOn, main.slider_maxDays.value, main.slider_maxEvents.value, main.slider_refreshTime.value });
    }

    [Fact]
    public void FullVersionIsSaved()
    {
        StartWith(s => { });
        Do("MainManager.toggle_fullVersion = true");
        Assert.True(AccountManager.Settings.Get().vertretungsplan.fullVersion);
    }

    [Fact]
    public void FullScreenSetsTheResolutionAndTheStartShowsDateAndExit()
    {
        StartWith(s => { });
        Do("MainManager.toggle_fullScreen = true");
        // Full screen uses 1920 by 1080, and leaving it uses 960 by 540.
        Assert.Equal(new object[] { 1920, 1080, true }, new object[] { Screen.width, Screen.height, Screen.fullScreen });
        Assert.True(AccountManager.Settings.Get().userdata.fullScreen);
        Do("MainManager.toggle_fullScreen = false");
        Assert.Equal(new object[] { 960, 540, false }, new object[] { Screen.width, Screen.height, Screen.fullScreen });

        // A saved full-screen setting shows the date sub-screen and the exit button at start. The
        // date uses the long date format of the invariant culture the player sets.
        StartWith(s => { s.userdata.fullScreen = true; });
        Assert.True(main.datetimeSubScreenScreen.activeSelf);
        Assert.True(main.exitButton.activeSelf);
        Assert.Contains(System.DateTime.Today.ToLongDateString(), main.txt_datetime.text);
    }

    [Fact]
    public void AutostartWritesTheShortcutThroughTheWindowsScriptHost()
    {
        StartWith(s => { });
        Do("SettingsManager.SaveAutostart true");
        // The shortcut is written as lines of key=value text. Its target is the exe that sits
        // beside the data folder, and its working directory is the player folder with forward
        // slashes and no trailing slash.
        string shortcut = Path.Combine(folder, "\\SchoolApp.lnk");
        Assert.Contains("TargetPath=" + Application.dataPath.Replace("SchoolApp_Data", "SchoolApp.exe"), File.ReadAllLines(shortcut));
        Assert.Contains("WorkingDirectory=" + folder.Replace('\\', '/').TrimEnd('/'), File.ReadAllLines(shortcut));
        Assert.True(AccountManager.Settings.Get().userdata.autoStart);

        // Places a shortcut in the player folder, so turning autostart off can be seen deleting
        // it.
        File.WriteAllText(Path.Combine(folder, "SchoolApp.lnk"), "shortcut");
        Do("SettingsManager.SaveAutostart false");
        Assert.False(File.Exists(Path.Combine(folder, "SchoolApp.lnk")));
        Assert.False(AccountManager.Settings.Get().userdata.autoStart);
    }

    [Fact]
    public void ToggleSwitchesFlipTheirAnimator()
    {
        StartWith(s => { });
        // Each call flips the animator's "on" flag, so a second call turns it off again.
        Do("UiAnimationManager.ToggleFullscren_SwitchOn toggle_fullScreen");
        Assert.True(main.toggle_fullScreen.GetComponent<Animator>().GetBool("on"));
        Do("UiAnimationManager.ToggleFullscren_SwitchOn toggle_fullScreen");
        Assert.False(main.toggle_fullScreen.GetComponent<Animator>().GetBool("on"));
        Do("UiAnimationManager.ToggleAutostart_SwitchOn toggle_autostart");
        Assert.True(main.toggle_autostart.GetComponent<Animator>().GetBool("on"));
    }
}
