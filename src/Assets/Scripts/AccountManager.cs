/*
 * Keeps the app's settings in one static Settings object and stores its parts as JSON files in a
 * Settings folder under Application.dataPath, one file per part. Save writes one part, or all four
 * for Type.all. Get builds a fresh Settings from whichever files exist and returns it without
 * touching the static one. The two password properties fetch their values through Passwort on each
 * access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AccountManager : MonoBehaviour
{
    /// <summary>
    /// JsonUtility stores enum fields as their numbers, so reordering the members of these enums
    /// changes what saved settings mean.
    /// </summary>
    public enum Languages
    {
        deutsch,
        english
    }
    public enum AppearanceMode
    {
        light,
        dark
    }
    public enum PermissionState
    {
        basic,
        school,
        klasse
    }

    /// <summary>
    /// The one shared instance that Save writes. Get does not replace it, so its caller must assign
    /// the result.
    /// </summary>
    public static Settings settings = new Settings();

    /// <summary>
    /// Passwords are never stored in the app: they are read from the school server when they are needed.
    /// </summary>
    public static string permissionSchoolPassword
    {
        get { return Passwort.GetString(Passwort.UrlVertretungsplan); }
    }
    public static string permissionClassPassword
    {
        get { return Passwort.GetString(Passwort.UrlSchoolCalendar); }
    }

    /// <summary>
    /// Folder of the saved settings.
    /// </summary>
    public static string FpSettings()
    {
        return Application.dataPath + "/Settings";
    }

    /// <summary>
    /// Lets the new user exist: gives him an identity and saves all settings.
    /// </summary>
    public void SetUpWelcomeScreen()
    {
        // A fresh GUID in "N" format: 32 hex digits with no hyphens. Each call replaces the stored
        // id.
        settings.identity.id = Guid.NewGuid().ToString("N");
        // Type.all is needed here, since only it writes the identity file.
        Settings.Save(Settings.Type.all);
    }

    /// <summary>
    /// [Serializable] on the nested classes lets JsonUtility read and write them. Settings itself
    /// is never written whole, only its four parts, each to its own file.
    /// </summary>
    [Serializable]
    public class Settings
    {
        public Userdata userdata = new Userdata();
        public SchoolCalendar schoolCalendar = new SchoolCalendar();
        public Vertretungsplan vertretungsplan = new Vertretungsplan();
        public Identity identity = new Identity();

        public enum Type
        {
            userdata,
            schoolcalendar,
            vertretungsplan,
            all
        }

        [Serializable]
        public class Userdata
        {
            public string username = "";
            public string klasse = "";
            public Languages language = Languages.deutsch;
            public AppearanceMode appearance = AppearanceMode.light;
            public PermissionState permissionState = PermissionState.basic;
            public bool fullScreen;
            public bool autoStart;
        }
        [Serializable]
        public class SchoolCalendar
        {
            public bool showToday = true;
            public bool showYesterday;
            public bool compactMode;
            public int maxDays = 14;
            public int maxEvents = 20;
            public int calendarRefreshTimeSpan = 5;
            public List<string> calendarEventsDone = new List<string>();
        }
        [Serializable]
        public class Vertretungsplan
        {
            public bool fullVersion;
        }
        [Serializable]
        public class Identity
        {
            public string id = "";
        }

        static string FilePath(Type type)
        {
            // Type.all has no file of its own, so it names the identity file. Type.all gives
            // .../Settings/identity.json and Type.schoolcalendar gives
            // .../Settings/schoolcalendar.json. Renaming an enum member renames its file, and
            // older saves would no longer be found.
            return FpSettings() + "/" + (type == Type.all ? "identity" : type.ToString()) + ".json";
        }

        /// <summary>
        /// Reads the saved parts of the settings, defaults for the rest.
        /// </summary>
        public static Settings Get()
        {
            Settings loaded = new Settings();
            // A missing file leaves that part at its defaults; for example, maxDays stays 14 when
            // schoolcalendar.json is absent.
            if (File.Exists(FilePath(Type.userdata))) loaded.userdata = JsonUtility.FromJson<Userdata>(File.ReadAllText(FilePath(Type.userdata)));
            if (File.Exists(FilePath(Type.schoolcalendar))) loaded.schoolCalendar = JsonUtility.FromJson<SchoolCalendar>(File.ReadAllText(FilePath(Type.schoolcalendar)));
            if (File.Exists(FilePath(Type.vertretungsplan))) loaded.vertretungsplan = JsonUtility.FromJson<Vertretungsplan>(File.ReadAllText(FilePath(Type.vertretungsplan)));
            if (File.Exists(FilePath(Type.all))) loaded.identity = JsonUtility.FromJson<Identity>(File.ReadAllText(FilePath(Type.all)));
            return loaded;
        }

        /// <summary>
        /// Only the userdata file counts: settings are taken to exist when it does, whatever the
        /// other files.
        /// </summary>
        public static bool Exist()
        {
            return File.Exists(FilePath(Type.userdata));
        }

        /// <summary>
        /// Saves that part of AccountManager.settings, all of them for Type.all.
        /// </summary>
        public static void Save(Type type)
        {
            // File.WriteAllText does not create folders, so the folder is made first.
            // CreateDirectory does nothing when the folder is already there.
            Directory.CreateDirectory(FpSettings());
            if (type == Type.userdata || type == Type.all) File.WriteAllText(FilePath(Type.userdata), JsonUtility.ToJson(settings.userdata, true));
            if (type == Type.schoolcalendar || type == Type.all) File.WriteAllText(FilePath(Type.schoolcalendar), JsonUtility.ToJson(settings.schoolCalendar, true));
            if (type == Type.vertretungsplan || type == Type.all) File.WriteAllText(FilePath(Type.vertretungsplan), JsonUtility.ToJson(settings.vertretungsplan, true));
            if (type == Type.all) File.WriteAllText(FilePath(Type.all), JsonUtility.ToJson(settings.identity, true));
        }
    }
}
