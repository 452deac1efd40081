using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part of a Unity player: registers the stand-in servers, loads the scene, runs frames, prints what the
/// screen shows, and turns the lines of standard input into UI events.
/// </summary>
public static class Program
{
    /// <summary>
    /// The screen as last printed, keyed by object path. It starts empty, so the first PrintChanges
    /// lists every entry.
    /// </summary>
    static Dictionary<string, string> shown = new Dictionary<string, string>();

    public static int Main(string[] args)
    {
        string playerFolder = AppDomain.CurrentDomain.BaseDirectory;
        Environment.CurrentDirectory = playerFolder;
        Application.version = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
        PrepareServers(Path.Combine(playerFolder, "Servers"));

        Scene.Load();
        PlayerLoop.RunUntilSettled();
        PrintChanges();

        string line;
        // quitRequested is tested before reading, so no line is read after a quit. End of input
        // also ends the loop.
        while (!PlayerLoop.quitRequested && (line = Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0)
                continue;
            Console.WriteLine("> " + line);
            try
            {
                Execute(line.Trim());
            }
            catch (Exception e)
            {
                // Errors from Read land here, such as unknown names, bad numbers or bad key names,
                // so nothing of that line has run.
                Console.WriteLine("? " + e.Message);
            }
            PlayerLoop.RunUntilSettled();
            PrintChanges();
        }
        return 0;
    }

    /// <summary>
    /// The stand-in servers' folder: the update server answers with this program's own version, the webhook takes posts.
    /// </summary>
    public static void PrepareServers(string folder)
    {
        string versionFile = Path.Combine(folder, "updates.example", "SchoolApp", "Data", "version.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(versionFile));
        // An existing version file is kept, so a version written there beforehand is the one the
        // update server serves.
        if (!File.Exists(versionFile))
            File.WriteAllText(versionFile, Application.version);
        Directory.CreateDirectory(Path.Combine(folder, "discord.com", "api", "webhooks", "WEBHOOK_ID"));
        Servers.Register(folder);
    }

    /// <summary>
    /// Reads one line of input into a UI event and sends it. What the scene's code throws is logged, as Unity logs it;
    /// a line that names nothing in the scene throws.
    /// </summary>
    public static void Execute(string line)
    {
        // Read runs outside the try, so its errors reach Main as "?" lines, and only errors of the
        // action itself are logged.
        Action send = Read(line);
        try
        {
            send();
        }
        catch (TargetInvocationException e)
        {
            // Handlers called through MethodInfo.Invoke throw wrapped. The inner exception is what
            // the handler threw.
            Debug.LogException(e.InnerException);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    static Action Read(string line)
    {
        // Splits at the first space only: "Notes.Add buy milk" gives "Notes.Add" and the rest "buy
        // milk". Without a space, rest is null.
        string[] words = line.Split(new[] { ' ' }, 2);
        string rest = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "quit":
                return Application.Quit;
            case "key":
                // Key names are parsed ignoring case and joined by '+', so "key leftcontrol+s"
                // gives LeftControl and S. A wrong name throws here, before anything is sent.
                KeyCode[] keys = rest.Split('+').Select(k => (KeyCode)Enum.Parse(typeof(KeyCode), k.Trim(), true)).ToArray();
                return () =>
                {
                    Input.Press(keys);
                    PlayerLoop.RunFrame();
                };
            case "point":
                Vector3 position = ((Component)AsObject(Resolve(rest))).transform.position;
                return () => StandaloneInputModule.MovePointer(position);
            case "scroll":
                float delta = float.Parse(rest, CultureInfo.InvariantCulture);
                return () => StandaloneInputModule.Scroll(delta);
            case "click":
                return Click(rest);
        }
        // Reached only when the first word is no command. The first '=' splits the line, so the
        // value may hold more '=': "Profile.nameField = a=b" sets "a=b".
        int equals = line.IndexOf('=');
        if (equals > 0)
            return Set(Resolve(line.Substring(0, equals).Trim()), line.Substring(equals + 1).Trim());
        return Call(words[0], rest);
    }

    /// <summary>
    /// Clicks the active button whose name or label is that text, as the user clicks it.
    /// </summary>
    static Action Click(string text)
    {
        // FindObjectsOfTypeAll includes inactive objects, hence the activity filter. A button
        // matches by its exact name or by the exact text of any TMP_Text below it.
        Button button = Resources.FindObjectsOfTypeAll<Button>().Where(b => b.gameObject.activeInHierarchy && b.enabled)
            .FirstOrDefault(b => b.name == text || b.GetComponentsInChildren<TMP_Text>().Any(t => t.text == text))
            ?? throw new ArgumentException("No active button " + text);
        return () =>
        {
            EventSystem.current.SetSelectedGameObject(button.gameObject);
            button.onClick.Invoke();
        };
    }

    static MonoBehaviour Component(string typeName)
    {
        return Resources.FindObjectsOfTypeAll<MonoBehaviour>().FirstOrDefault(m => m.GetType().Name == typeName)
            ?? throw new ArgumentException("No component " + typeName + " in the scene");
    }

    /// <summary>
    /// Component.field: the value of that field of the scene's component; a plain name: the active object of that name.
    /// </summary>
    static object Resolve(string path)
    {
        if (!path.Contains("."))
            return Resources.FindObjectsOfTypeAll<Transform>().FirstOrDefault(t => t.name == path && t.gameObject.activeInHierarchy)
                ?? throw new ArgumentException("No active object " + path);
        string[] parts = path.Split('.');
        MonoBehaviour mb = Component(parts[0]);
        // Only fields are found, public or not, instance or static, and only the first two
        // dot-separated parts are used.
        FieldInfo field = mb.GetType().GetField(parts[1], BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
            ?? throw new ArgumentException("No field " + path);
        return field.GetValue(field.IsStatic ? null : mb);
    }

    static UnityEngine.Object AsObject(object value)
    {
        return value is GameObject go ? go.transform : (UnityEngine.Object)value;
    }

    /// <summary>
    /// The user types into an input field, sets a toggle, slider or dropdown (selecting it), or a button shows or hides a screen.
    /// </summary>
    static Action Set(object target, string value)
    {
        // Each value is parsed when the line is read, so a bad value throws before anything
        // changes. A plain name resolves to a Transform and falls to the default case; only a
        // field holding a GameObject reaches the GameObject case.
        switch (target)
        {
            case TMP_InputField input:
                return () => input.Type(value);
            case Toggle toggle:
                bool on = bool.Parse(value);
                return () => Select(toggle).isOn = on;
            case Slider slider:
                float number = float.Parse(value, CultureInfo.InvariantCulture);
                return () => Select(slider).value = number;
            case TMP_Dropdown dropdown:
                int option = int.Parse(value);
                return () => Select(dropdown).value = option;
            case GameObject go:
                bool show = bool.Parse(value);
                return () => go.SetActive(show);
            default:
                throw new ArgumentException("Cannot set " + target);
        }
    }

    static T Select<T>(T clicked) where T : Selectable
    {
        EventSystem.current.SetSelectedGameObject(clicked.gameObject);
        return clicked;
    }

    /// <summary>
    /// Component.Method [argument]: a button or persistent listener calls that handler. The click takes the selection.
    /// </summary>
    static Action Call(string path, string argument)
    {
        string[] parts = path.Split('.');
        MonoBehaviour mb = Component(parts[0]);
        // The call has one argument when the line has a rest, otherwise none. Only public methods
        // with exactly that many parameters match, so "Calendar.Refresh" finds the parameterless
        // overload.
        int count = argument == null ? 0 : 1;
        MethodInfo method = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public)
            .FirstOrDefault(m => m.Name == parts[1] && m.GetParameters().Length == count)
            ?? throw new ArgumentException("No handler " + path + " taking " + count + " argument(s)");
        object[] args = count == 0 ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) };
        return () =>
        {
            // With nothing selected, a TMP_InputField's isFocused reads false while the handler
            // runs.
            EventSystem.current.SetSelectedGameObject(null);
            method.Invoke(method.IsStatic ? null : mb, args);
        };
    }

    static object Convert(string value, Type type)
    {
        // The argument is converted in this order: a string as it is, an enum by name ignoring
        // case, a Unity object by object name, and anything else through ChangeType with invariant
        // culture, so "3" for an int gives 3.
        if (type == typeof(string))
            return value;
        if (type.IsEnum)
            return Enum.Parse(type, value, true);
        if (typeof(UnityEngine.Object).IsAssignableFrom(type))
        {
            // Searches all objects, inactive ones too, unlike Resolve. For a component type, it
            // takes the first component of that type on the object, and First throws if there is
            // none.
            GameObject go = Resources.FindObjectsOfTypeAll<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == value)
                ?? throw new ArgumentException("No object " + value);
            return type == typeof(GameObject) ? go : (object)go.GetComponents<Component>().First(type.IsInstanceOfType);
        }
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// What the screen shows: active screens, texts, input fields, toggles, sliders, dropdowns, disabled buttons, zoom.
    /// </summary>
    public static Dictionary<string, string> Screenshot()
    {
        var lines = new Dictionary<string, string>();
        foreach (Transform child in Scene.canvas.transform)
            Describe(child.gameObject, "", lines);
        return lines;
    }

    static void Describe(GameObject go, string parent, Dictionary<string, string> lines)
    {
        if (!go.activeSelf)
            return;
        string path = parent + go.name;
        string key = path;
        // Repeated paths get a suffix: a second "List/Row" is stored as "List/Row#2", a third as
        // "List/Row#3". Children still get the unsuffixed path, so their paths repeat and are
        // numbered the same way.
        for (int n = 2; lines.ContainsKey(key); n++)
            key = path + "#" + n;
        string value = null;
        // The first matching case gives the value. An input field shows its text; a text shows
        // only when enabled and not empty; a button shows only when disabled; a scale shows only
        // when not one, giving its x. An object named with "Screen" gets an empty value so it is
        // listed. An object with none of these is not listed, but its children still are.
        if (go.TryGetComponent(out TMP_InputField input))
            value = "= \"" + input.text + "\"";
        else if (go.TryGetComponent(out TMP_Text text) && text.enabled && text.text.Length > 0)
            value = ": " + text.text;
        else if (go.TryGetComponent(out Toggle toggle))
            value = toggle.isOn ? "[x]" : "[ ]";
        else if (go.TryGetComponent(out Slider slider))
            value = "= " + slider.value;
        else if (go.TryGetComponent(out TMP_Dropdown dropdown))
            value = "= " + (dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : dropdown.value.ToString());
        else if (go.TryGetComponent(out Button button) && !button.enabled)
            value = "(disabled)";
        else if (go.transform.localScale != Vector3.one)
            value = "(zoom " + go.transform.localScale.x + ")";
        else if (go.name.Contains("Screen"))
            value = "";
        if (value != null)
            lines[key] = value.Replace("\n", " | ");
        foreach (Transform child in go.transform)
            Describe(child.gameObject, path + "/", lines);
    }

    static void PrintChanges()
    {
        Dictionary<string, string> now = Screenshot();
        foreach (var line in now.Where(l => !shown.TryGetValue(l.Key, out string old) || old != l.Value))
            Console.WriteLine("  " + line.Key + " " + (line.Value.Length > 400 ? line.Value.Substring(0, 400) + "..." : line.Value));
        // Paths that vanished print with "- ". shown must still hold the old screen here, so it is
        // replaced only afterwards.
        foreach (string gone in shown.Keys.Where(k => !now.ContainsKey(k)))
            Console.WriteLine("- " + gone);
        shown = now;
    }
}
