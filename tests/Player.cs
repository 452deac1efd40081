using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the player for each test, as the example starts it: its own player folder with the player data,
/// its own stand-in servers' folder, the project's statics as a new process has them, the scene loaded and settled.
/// </summary>
public abstract class Player : IDisposable
{
    /// <summary>
    /// A new folder per test keeps saved settings and served files from leaking between tests.
    /// </summary>
    protected readonly string folder = Path.Combine(Path.GetTempPath(), "SchoolAppTest-" + Guid.NewGuid().ToString("N"));
    protected readonly string servers;

    protected Player()
    {
        servers = Path.Combine(folder, "Servers");
        // Invariant culture keeps numbers and dates in the texts the same on every host.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        CopyFolder(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SchoolApp_Data"), Path.Combine(folder, "SchoolApp_Data"));
        // Relative paths the program uses, such as the shortcut and old versions, resolve inside
        // the test folder.
        Environment.CurrentDirectory = folder;
        Application.dataPath = Path.Combine(folder, "SchoolApp_Data");
        Application.version = "1.0.0";
        Program.PrepareServers(servers);
    }

    /// <summary>
    /// Saves settings as a returning user's, before the start.
    /// </summary>
    protected void SaveSettings(Action<AccountManager.Settings> change)
    {
        ReloadDomain();
        change(AccountManager.settings);
        AccountManager.Settings.Save(AccountManager.Settings.Type.all);
    }

    protected void Start()
    {
        // The reload makes the start read settings back from their file, as a new process would,
        // not from statics left by SaveSettings.
        ReloadDomain();
        Scene.Load();
        Settle();
    }

    protected static void Settle()
    {
        PlayerLoop.RunUntilSettled();
    }

    protected static void Do(string line)
    {
        Program.Execute(line);
        Settle();
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        // Inactive objects are found too; First throws when none exists.
        return Resources.FindObjectsOfTypeAll<T>().First();
    }

    protected static bool ErrorShown
    {
        get { return ExceptionHandler.errorScreen.activeSelf; }
    }

    /// <summary>
    /// Unity starts each play with fresh statics: the project's types get theirs back.
    /// </summary>
    static void ReloadDomain()
    {
        // Servers keeps its state so the served files survive the reload; types whose names begin
        // with "<" and open generic types are skipped, as their statics cannot be set this way.
        foreach (Type t in typeof(MainManager).Assembly.GetTypes().Where(t => t.Namespace == null && t != typeof(Servers) && !t.Name.StartsWith("<") && !t.ContainsGenericParameters))
        {
            // Constants are skipped because they cannot be assigned.
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            // Rerunning the static constructor restores field initializers; types without one have
            // none to run.
            t.TypeInitializer?.Invoke(null, null);
        }
    }

    static void CopyFolder(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (string file in Directory.GetFiles(from))
            File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
        foreach (string dir in Directory.GetDirectories(from))
            CopyFolder(dir, Path.Combine(to, Path.GetFileName(dir)));
    }

    public virtual void Dispose()
    {
        // The folder cannot be deleted while it is the current directory.
        Environment.CurrentDirectory = Path.GetTempPath();
        try
        {
            // A file still held open must not fail a test that has passed.
            Directory.Delete(folder, true);
        }
        catch (IOException)
        {
        }
    }
}
