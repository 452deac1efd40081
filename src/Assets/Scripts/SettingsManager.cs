/*
 * Backs the settings screen. Its public methods are called by UI controls; each updates the
 * inspector-wired widgets and writes the change into the shared AccountManager.settings object,
 * saving only the section that changed (userdata, schoolcalendar or vertretungsplan).
 * SetUpSettingsScreen loads the stored values into the widgets by passing them through the Set
 * methods, and the appearance and language setters save again as they do so. Permission changes
 * take two steps: SetPermissionsState records a pending choice, and SavePermissionsState checks
 * the password and commits it. While sub-screen 3 is open, pressing Return triggers that commit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Screen;

public class SettingsManager : MonoBehaviour
{
    /// <summary>
    /// Panels of the screen. OpenSubScreen shows the one at the given index, and index 3 is where
    /// Return commits the permission choice.
    /// </summary>
    public GameObject[] subScreens;
    public TextMeshProUGUI txt_maxDays;
    public TextMeshProUGUI txt_maxEvents;
    public TextMeshProUGUI txt_refreshTimespan;
    public TMP_InputField IF_Username;
    public TMP_InputField IF_Password;
    public TMP_InputField IF_Klasse;
    public TextMeshProUGUI IF_Username_Placeholder;
    public TextMeshProUGUI IF_Klasse_Placeholder;
    public TextMeshProUGUI txt_Error;
    public TextMeshProUGUI txt_Success;
    public TextMeshProUGUI txt_username_description;
    public TextMeshProUGUI txt_permissions_description;
    public TextMeshProUGUI txt_permissions_password_description;
    public TextMeshProUGUI txt_permissions_basic;
    public TextMeshProUGUI txt_permissions_school;
    public TextMeshProUGUI txt_permissions_class;
    public Button bt_light, bt_dark, bt_deutsch, bt_english;
    public Image Image_btSavePerms;
    public GameObject image_Basic, image_School, image_Class;
    public GameObject ConfirmSubScreen;
    public Color colorSelected;
    /// <summary>
    /// Level chosen in the UI but not yet saved. SetPermissionsState sets it and
    /// SavePermissionsState validates and commits it.
    /// </summary>
    AccountManager.PermissionState tempSelectedPermissions;
    /// <summary>
    /// Handle of the running WaitForEnter coroutine, kept so it can be stopped before a new one
    /// starts and only one listens for Return at a time.
    /// </summary>
    Coroutine waitForEnter;

    /// <summary>
    /// An index outside the array hides every panel. Index 3 restarts the Return listener rather
    /// than adding a second one, and any other index stops it.
    /// </summary>
    public void OpenSubScreen(int index)
    {
        for (int i = 0; i < subScreens.Length; i++)
        {
            if (i == index)
            {
                subScreens[i].SetActive(true);
            }
            else
            {
                subScreens[i].SetActive(false);
            }
        }
        if(index == 3)
        {
            if (waitForEnter != null) StopCoroutine(waitForEnter);
            waitForEnter = StartCoroutine(WaitForEnter());
        }
        else
        {
            if (waitForEnter != null) StopCoroutine(waitForEnter);
        }
    }


    public void SetUpSettingsScreen()
    {
        OpenSubScreen(0);
        var settings = AccountManager.Settings.Get();
        ConfirmSubScreen.SetActive(false);
        txt_Error.text = string.Empty;
        txt_Success.text = string.Empty;

        // Only the stored level's label is highlighted here; the other labels keep their current
        // color.
        if (settings.userdata.permissionState == AccountManager.PermissionState.basic)
        {
            txt_permissions_basic.color = colorSelected;
        }
        if (settings.userdata.permissionState == AccountManager.PermissionState.school)
        {
            txt_permissions_school.color = colorSelected;
        }
        if (settings.userdata.permissionState == AccountManager.PermissionState.klasse)
        {
            txt_permissions_class.color = colorSelected;
        }
        SetUsername(settings.userdata.username);
        SetKlasse(settings.userdata.klasse);
        // Passing the stored level also makes it the pending choice, so saving at once changes
        // nothing.
        SetPermissionsState((int)settings.userdata.permissionState);
        SetAppearanceMode((int)settings.userdata.appearance);
        SetLanguage((int)settings.userdata.language);
    }
    /// <summary>
    /// Display only, and expects a non-null string. A stored name of two or more characters becomes
    /// the placeholder; a shorter one brings back the prompt and the too-short hint.
    /// </summary>
    public void SetUsername(string username)
    {
        if(username.Length > 1)
        {
            IF_Username_Placeholder.text = username;
            txt_username_description.text = LanguageManager.SetText("Das ist dein Name, mit dem wir dich ansprechen", "This will be the name we call you with. Be creative!");
        }
        else
        {
            txt_username_description.text = LanguageManager.SetText("Benutzername zu kurz", "Username too short");
            IF_Username_Placeholder.text = LanguageManager.SetText("Benutzername", "Username");
        }
    }
    public void SaveUsername(string username)
    {
        // Same two-character minimum as SetUsername; a shorter name is rejected and nothing is
        // saved.
        if(username.Length < 2)
        {
            txt_username_description.text = LanguageManager.SetText("Benutzername zu kurz", "Username too short");
            return;
        }
        IF_Username.text = string.Empty;
        IF_Username_Placeholder.text = username;
        txt_username_description.text = LanguageManager.SetText("Das ist dein Name, mit dem wir dich ansprechen", "This will be the name we call you with. Be creative!");
        AccountManager.settings.userdata.username = username;
        AccountManager.Settings.Save(AccountManager.Settings.Type.userdata);
    }

    public void SetKlasse(string klasse)
    {
        if (klasse.Length > 0)
        {
            IF_Klasse_Placeholder.text = klasse;
        }
        else
        {
            IF_Klasse_Placeholder.text = LanguageManager.SetText("Deine Klasse", "Your Class");
        }
    }
    /// <summary>
    /// Any class text is accepted, including an empty one, which SetKlasse later shows as the
    /// prompt. VertretungsplanManager.vertretungsplanIsLoaded is cleared so the plan no longer
    /// counts as loaded.
    /// </summary>
    public void SaveKlasse(string klasse)
    {
        IF_Klasse.text = string.Empty;
        IF_Klasse_Placeholder.text = klasse;
        VertretungsplanManager.vertretungsplanIsLoaded = false;
        AccountManager.settings.userdata.klasse = klasse;
        AccountManager.Settings.Save(AccountManager.Settings.Type.userdata);
    }

    /// <summary>
    /// 0 is light and 1 is dark. Both buttons are reset to the normal text color and made
    /// clickable, then the chosen one is highlighted and disabled so it can't be pressed again. Any
    /// other value leaves both active but is still cast and saved.
    /// </summary>
    public void SetAppearanceMode(int appearance)
    {
        bt_light.GetComponentInChildren<TextMeshProUGUI>().color = AppearanceManager.SetColor(Color.black, Color.white);
        bt_light.enabled = true;
        bt_dark.GetComponentInChildren<TextMeshProUGUI>().color = AppearanceManager.SetColor(Color.black, Color.white);
        bt_dark.enabled = true;
        if (appearance == 0)
        {
            bt_light.GetComponentInChildren<TextMeshProUGUI>().color = colorSelected;
            bt_light.enabled = false;
        }
        else if (appearance == 1)
        {
            bt_dark.GetComponentInChildren<TextMeshProUGUI>().color = colorSelected;
            bt_dark.enabled = false;
        }
        AccountManager.settings.userdata.appearance = (AccountManager.AppearanceMode)appearance;
        AccountManager.Settings.Save(AccountManager.Settings.Type.userdata);
    }
    /// <summary>
    /// Same pattern as SetAppearanceMode, with 0 for German and 1 for English. The button
    /// backgrounds are also set: white for both, then the highlight color for the chosen one.
    /// </summary>
    public void SetLanguage(int language)
    {
        bt_deutsch.GetComponentInChildren<TextMeshProUGUI>().color = AppearanceManager.SetColor(Color.black, Color.white);
        bt_deutsch.enabled = true;
        bt_english.GetComponentInChildren<TextMeshProUGUI>().color = AppearanceManager.SetColor(Color.black, Color.white);
        bt_english.enabled = true;
        bt_deutsch.GetComponent<Image>().color = Color.white;
        bt_english.GetComponent<Image>().color = Color.white;
        if (language == 0)
        {
            bt_deutsch.GetComponentInChildren<TextMeshProUGUI>().color = colorSelected;
            bt_deutsch.enabled = false;
            bt_deutsch.GetComponent<Image>().color = colorSelected;
        }
        else if (language == 1)
        {
            bt_english.GetComponentInChildren<TextMeshProUGUI>().color = colorSelected;
            bt_english.enabled = false;
            bt_english.GetComponent<Image>().color = colorSelected;
        }
        AccountManager.settings.userdata.language = (AccountManager.Languages)language;
        AccountManager.Settings.Save(AccountManager.Settings.Type.userdata);
    }
    /// <summary>
    /// Previews a level without saving it: 0 is basic, 1 school, 2 klasse. The marker image and
    /// description follow the choice. The save button returns to its neutral color with its alpha
    /// kept, and any old error and typed password are cleared.
    /// </summary>
    public void SetPermissionsState(int permissions)
    {
        image_Basic.SetActive(false);
        image_School.SetActive(false);
        image_Class.SetActive(false);
        Image_btSavePerms.color = AppearanceManager.SetColor(new Color(0, 0, 0, Image_btSavePerms.color.a), new Color(1, 1, 1, Image_btSavePerms.color.a));
        IF_Password.text = string.Empty;
        txt_Error.text = string.Empty;
        txt_Success.enabled = false;
        if (permissions == 0)
        {
            image_Basic.SetActive(true);
            txt_permissions_description.text = LanguageManager.SetText("Zugriff auf den Schlauen Rechner", "Access to the Calculator");
            tempSelectedPermissions = AccountManager.PermissionState.basic;
        }
        else if (permissions == 1)
        {
            image_School.SetActive(true);
            txt_permissions_description.text = LanguageManager.SetText("Zugriff auf den Vertretungsplan", "Access to the Vertretungsplan");
            txt_permissions_password_description.text = LanguageManager.SetText("Das normale Vertretungsplan - Passwort", "The normal password of the Vertretungsplan");
            tempSelectedPermissions = AccountManager.PermissionState.school;
        }
        else if (permissions == 2)
        {
            image_Class.SetActive(true);
            txt_permissions_description.text = LanguageManager.SetText("Zugriff auf den SchulKalender", "Access to the SchoolCalendar");
            txt_permissions_password_description.text = LanguageManager.SetText("Das Klasseninterne - Passwort", "The class intern password");
            tempSelectedPermissions = AccountManager.PermissionState.klasse;
        }
        if(permissions > 0)
        {
            IF_Password.gameObject.SetActive(true);
            IF_Klasse.gameObject.SetActive(true);
        }
        else
        {
            IF_Klasse.gameObject.SetActive(false);
            IF_Password.gameObject.SetActive(false);
        }
        // A password is asked for only when access is being raised. For example, if the stored
        // level casts to 1, choosing 2 keeps the field visible, while choosing 1 hides it.
        if(permissions <= (int)AccountManager.settings.userdata.permissionState)
        {
            IF_Password.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// The listener is restarted first because WaitForEnter ends after one press; this keeps Return
    /// working for the next attempt.
    /// </summary>
    public void SavePermissionsState()
    {
        if (waitForEnter != null) StopCoroutine(waitForEnter);
        waitForEnter = StartCoroutine(WaitForEnter());
        txt_Error.text = LanguageManager.SetText(string.Empty, string.Empty);
        txt_Success.enabled = false;

        if (tempSelectedPermissions > AccountManager.settings.userdata.permissionState) // Wenn du mehr Permissions haben willst als du aktuell hast.
        {
            // && binds tighter than ||, so this reads as (school and not the school password) or
            // (klasse and not the class password), with an exact text match. On a mismatch the
            // button turns red and the stored level stays unchanged.
            if (tempSelectedPermissions == AccountManager.PermissionState.school && IF_Password.text != AccountManager.permissionSchoolPassword || tempSelectedPermissions == AccountManager.PermissionState.klasse && IF_Password.text != AccountManager.permissionClassPassword)
            {
                txt_Error.text = LanguageManager.SetText("Falsches Passwort", "Wrong password");
                Image_btSavePerms.color = new Color(1, 0, 0, Image_btSavePerms.color.a);
                return;
            }
        }

        // Green and the success text appear only when the level really changes; saving the same
        // level again stays silent.
        if(tempSelectedPermissions != AccountManager.settings.userdata.permissionState)
        {
            Image_btSavePerms.color = new Color(0, 1, 0, Image_btSavePerms.color.a);
            txt_Success.enabled = true;
        }

        txt_permissions_basic.color = AppearanceManager.SetColor(Color.black, Color.white);
        txt_permissions_school.color = AppearanceManager.SetColor(Color.black, Color.white);
        txt_permissions_class.color = AppearanceManager.SetColor(Color.black, Color.white);

        if (tempSelectedPermissions == AccountManager.PermissionState.basic)
        {
            txt_permissions_basic.color = colorSelected;
        }
        if (tempSelectedPermissions == AccountManager.PermissionState.school)
        {
            txt_permissions_school.color = colorSelected;
        }
        if (tempSelectedPermissions == AccountManager.PermissionState.klasse)
        {
            txt_permissions_class.color = colorSelected;
        }

        IF_Password.text = string.Empty;

        AccountManager.settings.userdata.permissionState = tempSelectedPermissions;
        AccountManager.Settings.Save(AccountManager.Settings.Type.userdata);
    }


    /// <summary>
    /// Windows only: uses the Windows Script Host COM library to manage a shortcut named after the
    /// product in the user's Startup folder. A shortcut is created only if none exists and deleted
    /// only if one does. The flag is saved in every case.
    /// </summary>
    public void SaveAutostart(bool autostart)
    {
        if(autostart && !File.Exists(string.Format("{0}\\{1}.lnk", Environment.GetFolderPath(Environment.SpecialFolder.Startup), Application.productName)))
        {
            IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
            string shortcutAddress = Environment.GetFolderPath(Environment.SpecialFolder.Startup) + "\\" + Application.productName + ".lnk";
            IWshRuntimeLibrary.IWshShortcut Shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutAddress);
            // Derives the executable from the data folder path: with product name SchoolApp,
            // .../Game/SchoolApp_Data becomes .../Game/SchoolApp.exe. A data folder with another
            // name passes through unchanged.
            Shortcut.TargetPath = Application.dataPath.Replace("SchoolApp_Data", Application.productName + ".exe");
            Shortcut.Description = "Automatically launches SchoolApp when you start your computer to save you some clicks";
            Shortcut.IconLocation = Path.Combine(Application.dataPath, "ApplicationLogo.png");
            // Cutting at the last forward slash leaves the folder that holds the data folder, e.g.
            // .../Game.
            Shortcut.WorkingDirectory = Application.dataPath.Remove(Application.dataPath.LastIndexOf("/"));
            Shortcut.WindowStyle = 0;
            Shortcut.Save();
        }
        else if(!autostart && File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), Application.productName + ".lnk")))
        {
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), Application.productName + ".lnk"));
        }
        AccountManager.settings.userdata.autoStart = autostart;
        AccountManager.Settings.Save(AccountManager.Settings.Type.userdata);
    }

    /// <summary>
    /// This and the next five methods each write one schoolCalendar field and save only that
    /// section.
    /// </summary>
    public void SaveShowYesterday(bool showYesterday)
    {
        AccountManager.settings.schoolCalendar.showYesterday = showYesterday;
        AccountManager.Settings.Save(AccountManager.Settings.Type.schoolcalendar);
    }
    public void SaveShowToday(bool showToday)
    {
        AccountManager.settings.schoolCalendar.showToday = showToday;
        AccountManager.Settings.Save(AccountManager.Settings.Type.schoolcalendar);
    }
    public void SaveCompactMode(bool compactMode)
    {
        AccountManager.settings.schoolCalendar.compactMode = compactMode;
        AccountManager.Settings.Save(AccountManager.Settings.Type.schoolcalendar);
    }
    /// <summary>
    /// The label shows the float as given, while the stored integer is the i field of a Result
    /// built from it. The next two methods use the same conversion.
    /// </summary>
    public void SaveMaxDays(float maxdays)
    {
        txt_maxDays.text = maxdays.ToString();
        AccountManager.settings.schoolCalendar.maxDays = new Result(maxdays, true).i;
        AccountManager.Settings.Save(AccountManager.Settings.Type.schoolcalendar);
    }
    public void SaveMaxEvents(float maxevents)
    {
        txt_maxEvents.text = maxevents.ToString();
        AccountManager.settings.schoolCalendar.maxEvents = new Result(maxevents, true).i;
        AccountManager.Settings.Save(AccountManager.Settings.Type.schoolcalendar);
    }
    public void SaveRefreshTime(float time)
    {
        txt_refreshTimespan.text = time.ToString();
        AccountManager.settings.schoolCalendar.calendarRefreshTimeSpan = new Result(time, true).i;
        AccountManager.Settings.Save(AccountManager.Settings.Type.schoolcalendar);
    }


    public void SaveFullVersion(bool fullVersion)
    {
        AccountManager.settings.vertretungsplan.fullVersion = fullVersion;
        AccountManager.Settings.Save(AccountManager.Settings.Type.vertretungsplan);
    }
    public void SaveFullScreen(bool fullscreen)
    {
        // Fixed sizes, whatever the monitor: 1920x1080 for fullscreen and 960x540, half of each
        // side, for windowed.
        if (fullscreen)
        {
            SetResolution(1920, 1080, fullscreen);
        }
        else
        {
            SetResolution(960, 540, fullscreen);
        }
        AccountManager.settings.userdata.fullScreen = fullscreen;
        AccountManager.Settings.Save(AccountManager.Settings.Type.userdata);
    }

    /// <summary>
    /// Waits for the first frame with Return pressed, then commits the pending choice once.
    /// SavePermissionsState starts a fresh instance, so listening goes on until OpenSubScreen
    /// leaves panel 3.
    /// </summary>
    IEnumerator WaitForEnter()
    {
        yield return new WaitUntil(() => Input.GetKeyDown(KeyCode.Return));
        SavePermissionsState();
    }
}
