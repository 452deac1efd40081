/*
 * Builds the whole SchoolApp interface in code inside PlayerLoop.LoadScene, which holds back every
 * Awake until Build returns. Build makes a Canvas, an EventSystem and one root GameObject per
 * manager, then builds each screen and stores the new objects in the managers' public fields. The
 * Build helpers wire listeners with AddListener. The factories Go, Ui, Text, Button, Toggle and
 * Slider create the objects. Ui gives each placed element under the canvas its own cell on a
 * 16-column grid, counted by the shared slot field. Fill then uses reflection to create an element
 * for every public field still null, so it has to run after the fields set by hand.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The scene of SchoolApp, built in code where Unity would load it from the scene file: screens, the managers with
/// every serialized field filled, the prefabs, and the persistent listeners of the UI.
/// </summary>
public static class Scene
{
    /// <summary>
    /// Root of the interface, replaced on every Build; Ui places an element only when a Canvas sits
    /// on its parent or on one of the parent's ancestors.
    /// </summary>
    public static GameObject canvas;
    /// <summary>
    /// Next free grid cell for placed elements: cell n sits in column n % 16 and row n / 16. Build
    /// resets it to 0, so every load lays the cells out in the same order.
    /// </summary>
    static int slot;

    public static void Load()
    {
        // LoadScene resets the engine, runs Build with Awake held and then awakens each root, so a
        // manager's Awake already sees every field this class fills.
        PlayerLoop.LoadScene(Build);
    }

    static void Build()
    {
        slot = 0;
        canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        // The EventSystem is a root outside the canvas; BuildCalculation looks it up later with
        // FindObjectOfType.
        Go("EventSystem", null).AddComponent<EventSystem>();
        Transform ui = canvas.transform;

        // Each manager gets a root GameObject named after its type. Managers whose fields are
        // filled below are kept in locals; the others only need to exist.
        MainManager main = Manager<MainManager>();
        AccountManager account = Manager<AccountManager>();
        LanguageManager language = Manager<LanguageManager>();
        AppearanceManager appearance = Manager<AppearanceManager>();
        SettingsManager settings = Manager<SettingsManager>();
        CalendarManager calendar = Manager<CalendarManager>();
        CalculationManager calculation = Manager<CalculationManager>();
        CreditsManager credits = Manager<CreditsManager>();
        Manager<ExceptionHandler>();
        Manager<UiAnimationManager>();
        Manager<PDFManager>();
        OberstufenManager oberstufe = Manager<OberstufenManager>();
        Manager<VertretungsplanManager>();

        // Made with placed false, so the background takes no grid cell.
        Image background = Ui<Image>("Background", ui, false);
        background.color = new Color(0.95f, 0.95f, 0.95f);
        background.gameObject.AddComponent<Appearance_Image>();

        // Main menu
        main.mainMenuScreen = Go("MainMenuScreen", ui);
        Transform menu = main.mainMenuScreen.transform;
        TextMeshProUGUI title = Text("txt_Title", menu, "Hauptmenü");
        title.gameObject.AddComponent<Appearance_Text>();
        Localize(title.gameObject, "Hauptmenü", "Main menu");
        main.bt_calculator = Button("bt_calculator", menu, "Schlauer Rechner");
        main.bt_calculator.gameObject.AddComponent<Appearance_Button>();
        main.bt_vertretungsplan = Button("bt_vertretungsplan", menu, "Vertretungsplan");
        main.bt_schoolcalendar = Button("bt_schoolcalendar", menu, "Schulkalender");
        Button("bt_settings", menu, "Einstellungen");
        // This button is kept in no field and only carries the AvailableSoon tag.
        Button("bt_oberstufenberater", menu, "Oberstufenberater").tag = "AvailableSoon";
        // menu.Cast<Transform>() walks only the direct children of the menu. For each name, First
        // takes the child with that name and throws if there is none. GetComponentInChildren then
        // takes that button's label, the Text child that Button adds. The order fixes the index:
        // texts[1] is the label of bt_vertretungsplan, which matches deutsch[1] "Vertretungsplan"
        // and english[1] "Substitution plan". bt_oberstufenberater is left out of all three
        // arrays.
        language.texts = new[] { "bt_calculator", "bt_vertretungsplan", "bt_schoolcalendar", "bt_settings" }.Select(n => menu.Cast<Transform>().First(t => t.name == n).GetComponentInChildren<TextMeshProUGUI>()).ToArray();
        // Must keep the same length and order as the names on the line above.
        language.deutsch = new[] { "Schlauer Rechner", "Vertretungsplan", "Schulkalender", "Einstellungen" };
        language.english = new[] { "Smart calculator", "Substitution plan", "School calendar", "Settings" };

        main.welcomeScreen = Go("WelcomeScreen", ui);
        // The text starts empty. Localize writes the German string with "/n" turned into a line
        // break and keeps both raw strings on the Language component.
        Localize(Text("txt_Welcome", main.welcomeScreen.transform, "").gameObject, "Willkommen bei SchoolApp!/nRichte dein Konto in den Einstellungen ein.", "Welcome to SchoolApp!/nSet up your account in the settings.");
        main.datetimeSubScreenScreen = Go("DatetimeSubScreen", ui);
        main.txt_datetime = Text("txt_datetime", main.datetimeSubScreenScreen.transform);
        main.exitButton = Button("exitButton", ui, "X").gameObject;
        main.autoUpdateScreen = Go("AutoUpdateScreen", ui);
        main.txt_updateState = Text("txt_updateState", main.autoUpdateScreen.transform);
        main.vertretungsplanScreen = Go("VertretungsplanScreen", ui);
        Button("bt_Vertretungsplan_Export", main.vertretungsplanScreen.transform, "Export").tag = "AvailableSoon";
        main.oberstufenBeraterScreen = Go("OberstufenBeraterScreen", ui);
        // Every OberstufenManager field still null gets an element under the Oberstufenberater
        // screen.
        Fill(oberstufe, main.oberstufenBeraterScreen.transform);

        // Calculator
        main.calculatorScreen = Go("CalculatorScreen", ui);
        BuildCalculation(calculation, main.calculatorScreen.transform);

        // School calendar
        main.schoolcalendarScreen = Go("SchoolcalendarScreen", ui);
        BuildCalendar(main, calendar, main.schoolcalendarScreen.transform);

        // Settings
        main.settingsScreen = Go("SettingsScreen", ui);
        BuildSettings(main, settings, main.settingsScreen.transform);

        // Credits
        main.creditsScreen = Go("CreditsScreen", ui);
        main.ScrollScreen = Go("ScrollScreen", main.creditsScreen.transform);
        main.ScrollScreen.AddComponent<Animator>();
        main.CreditsScreen = Go("CreditsText", main.ScrollScreen.transform);
        main.txt_Credits_Replacements = new[]
        {
            Text("txt_Version", main.CreditsScreen.transform, "SchoolApp {version}"),
            Text("txt_Platform", main.CreditsScreen.transform, "Plattform: {platform}")
        };
        Text("txt_Team", main.CreditsScreen.transform, "Ein Projekt von ElviLix, DorvaVo, Evmevan und PixelFox");
        main.DatenschutzerklärungScreen = Go("DatenschutzerklärungScreen", main.creditsScreen.transform);
        credits.txt_credits = Text("txt_credits", main.DatenschutzerklärungScreen.transform);

        // Error screen, drawn over everything else
        main.errorScreen = Go("ErrorScreen", ui);
        main.txt_infoTitle = Text("txt_infoTitle", main.errorScreen.transform);
        main.txt_infoMessage = Text("txt_infoMessage", main.errorScreen.transform);
        main.txt_exceptionMessage = Text("txt_exceptionMessage", main.errorScreen.transform);

        // The description label is a root with no Canvas above it, so its Text child below gets no
        // grid cell.
        main.descriptionScreen = Prefab("DescriptionLabel");
        main.descriptionScreen.AddComponent<Image>();
        Text("txt_Description", main.descriptionScreen.transform);

        // These references are set before Fill, which skips fields that are not null. Fill(main,
        // menu) runs last, so the screens built above are not replaced, and any MainManager field
        // still empty lands under the main menu.
        main.accountManager = account;
        main.lanManager = language;
        main.appearanceManager = appearance;
        Fill(main, menu);
    }

    static void BuildCalculation(CalculationManager calc, Transform screen)
    {
        calc.mainScreen = Go("Calc_MainScreen", screen);
        calc.calculatorScreen = Go("Calc_CalculatorScreen", screen);
        Transform calculator = calc.calculatorScreen.transform;
        calc.IF_CalculatorInput = Ui<TMP_InputField>("IF_CalculatorInput", calculator);
        calc.IF_CalculatorInput.gameObject.AddComponent<Animator>();
        // The listener is bound to this CalculationManager instance; the changed text is passed
        // straight to it.
        calc.IF_CalculatorInput.onValueChanged.AddListener(calc.CalculatorInput_OnValueChanged);
        calc.txt_CalculatorResult = Text("txt_CalculatorResult", calculator);
        calc.txt_CalculatorMode = Text("txt_CalculatorMode", calculator, "DEG");

        calc.calculationScreen = Go("Calc_CalculationScreen", screen);
        calc.calculationScreenTitle = Text("calculationScreenTitle", calc.calculationScreen.transform);
        calc.calculationInputGroup = Go("Group_Inputs", calc.calculationScreen.transform).transform;
        calc.calculationInputGroup.gameObject.AddComponent<GridLayoutGroup>();
        Ui<Image>("Formelbild", calc.calculationScreen.transform).gameObject.AddComponent<UI>();
        calc.test_img = Ui<ScrollRect>("Graph", calc.calculationScreen.transform);

        // A prefab root, so neither the input field nor its Label child takes a grid cell.
        calc.calculationInputPrefab = Prefab("CalculationInput").AddComponent<TMP_InputField>();
        Text("Label", calc.calculationInputPrefab.transform);
        GameObject hypotenuse = Prefab("ToggleGroup_Hypotenuse");
        calc.toggleGroupPrefab_Dreieck_Hypothenuse = hypotenuse.AddComponent<ToggleGroup>();
        foreach (string side in new[] { "a", "b", "c" })
        {
            Toggle toggle = Toggle("Toggle_Hypotenuse_" + side, hypotenuse.transform);
            toggle.group = calc.toggleGroupPrefab_Dreieck_Hypothenuse;
            // All three toggles share one ToggleGroup, and only c starts on, so the c side is the
            // one selected at start.
            toggle.isOn = side == "c";
        }

        calc.unitConverterScreen = Go("Calc_UnitConverterScreen", screen);
        calc.linFunktionenScreen = Go("Calc_LinFunktionenScreen", screen);
        calc.quadrFunktionScreen = Go("Calc_QuadrFunktionScreen", screen);
        // GetFields() with no flags returns the public fields, both static and instance. Fields
        // already set above are skipped, and so are those whose type is not a Component, such as
        // the GameObject screens.
        foreach (FieldInfo f in typeof(CalculationManager).GetFields())
        {
            if (f.GetValue(calc) != null || !typeof(Component).IsAssignableFrom(f.FieldType))
                continue;
            // The screen is chosen by name. IF_anstieg goes to the linear screen by its exact
            // name. IF_y3QuadrF goes to the quadratic screen because it contains Quadr.
            // slider_digits matches neither test and falls through to the unit converter.
            GameObject parent = f.Name.Contains("LinF") || f.Name == "IF_anstieg" || f.Name == "IF_achsenabschnitt" || f.Name == "txt_monotonie" ? calc.linFunktionenScreen
                : f.Name.Contains("Quadr") ? calc.quadrFunktionScreen : calc.unitConverterScreen;
            f.SetValue(calc, Ui(f.FieldType, f.Name, parent.transform));
        }
        // This line and the lines after it depend on fields the loop created, such as
        // slider_digits and the unit-converter inputs, so they must stay after the loop.
        calc.eventSystem = UnityEngine.Object.FindObjectOfType<EventSystem>();
        calc.slider_digits.maxValue = 10;
        calc.slider_digits.wholeNumbers = true;

        // The bool tells the handler which side changed: true for the left field, false for the
        // right one.
        calc.IF_Einheiten_links.onValueChanged.AddListener(_ => calc.IF_OnValueChanged(true));
        calc.IF_Einheiten_rechts.onValueChanged.AddListener(_ => calc.IF_OnValueChanged(false));
        calc.drop_Einheiten_Kategorien.onValueChanged.AddListener(calc.switchUnitTypeCategory);
        calc.drop_Einheit_links.onValueChanged.AddListener(calc.setFrom_Number);
        calc.drop_Einheit_rechts.onValueChanged.AddListener(calc.setTo_Number);
        calc.slider_digits.onValueChanged.AddListener(calc.SliderDigits_OnValueChanged);
        // Each coordinate field ignores its new text and recomputes the whole function from all
        // four fields.
        foreach (TMP_InputField input in new[] { calc.IF_x1LinF, calc.IF_y1LinF, calc.IF_x2LinF, calc.IF_y2LinF })
            input.onValueChanged.AddListener(_ => calc.CalculateKoordinateLineareFunktion());
        foreach (TMP_InputField input in new[] { calc.IF_x1QuadrF, calc.IF_y1QuadrF, calc.IF_x2QuadrF, calc.IF_y2QuadrF, calc.IF_x3QuadrF, calc.IF_y3QuadrF })
            input.onValueChanged.AddListener(_ => calc.CalculateKoordinateQuadratischeFunktion());
    }

    static void BuildCalendar(MainManager main, CalendarManager cal, Transform screen)
    {
        // Not placed, so the scroll view takes no grid cell.
        cal.scrollRect = Ui<ScrollRect>("ScrollView", screen, false);
        cal.scrollRect.content = (RectTransform)Go("Content", cal.scrollRect.transform).transform;
        cal.scrollRect.content.gameObject.AddComponent<VerticalLayoutGroup>();
        // The refresh button is kept in no field and gets no listener here.
        Button("bt_Refresh", screen, "Aktualisieren");
        cal.image_Loading = Go("image_Loading", screen);
        cal.ConnectionErrorScreen = Go("ConnectionErrorScreen", screen);
        cal.connectionRequestScreen = Go("ConnectionRequestScreen", screen);
        // These three screens start inactive, so an Awake on them only runs once something shows
        // them.
        foreach (GameObject hidden in new[] { cal.image_Loading, cal.ConnectionErrorScreen, cal.connectionRequestScreen })
            hidden.SetActive(false);

        cal.InformationScreen = Go("EventInformationScreen", screen);
        // The information screen's own Image is kept as its background colour.
        cal.backGroundColor = cal.InformationScreen.AddComponent<Image>();
        Transform info = Go("Content", cal.InformationScreen.transform).transform;
        info.gameObject.AddComponent<VerticalLayoutGroup>();
        cal.titleColor = Ui<Image>("Title", info);
        cal.txt_Summary = Text("txt_Summary", info);
        cal.Group_Description = Go("Group_Description", info);
        cal.txt_Description = Text("txt_Description", cal.Group_Description.transform);
        cal.txt_Creator = Text("txt_Creator", info);
        cal.Group_Created = Go("Group_Created", info);
        cal.txt_Created = Text("txt_Created", cal.Group_Created.transform);
        cal.txt_DateTime = Text("txt_DateTime", info);
        cal.Group_DiscordLink = Button("Group_DiscordLink", info, "Discord").gameObject;
        cal.toggle_EventIsDone = Toggle("toggle_EventIsDone", info);
        cal.confirmationScreen = Go("ConfirmationScreen", cal.InformationScreen.transform);

        cal.eventModifificationScreen = Go("EventModificationScreen", screen);
        cal.eventModifificationScreenContent = Go("Content", cal.eventModifificationScreen.transform);
        main.calendar_EventSubjectScreen = Go("EventSubjectScreen", screen);
        cal.eventModifificationScreenSubjectContent = Go("Content", main.calendar_EventSubjectScreen.transform);
        main.calendar_EventTypeScreen = Go("EventTypeScreen", screen);
        cal.eventModifificationScreenTypeContent = Go("Content", main.calendar_EventTypeScreen.transform);
        // MainManager and CalendarManager share the same GameObjects here; hiding one of them
        // through either manager hides it for both.
        main.calendar_NewEventScreen = cal.eventModifificationScreen;
        main.calendar_EventInformationScreen = cal.InformationScreen;
        // Only the label of the save button is kept, so its caption, "Erstellen" at first, can be
        // changed.
        cal.txt_btSaveCreateEvent = Button("bt_SaveCreateEvent", cal.eventModifificationScreenContent.transform, "Erstellen").GetComponentInChildren<TextMeshProUGUI>();

        cal.verticalLayoutGroup = Prefab("CalendarList").AddComponent<VerticalLayoutGroup>();
        cal.horizontalLayout = Prefab("CalendarRow").AddComponent<HorizontalLayoutGroup>();
        GameObject element = Prefab("EventElement");
        element.AddComponent<Image>();
        cal.eventElement = element.AddComponent<Button>();
        Text("Summary", element.transform);
        Text("Description", element.transform);
        cal.txt_Date = Prefab("Date").AddComponent<TextMeshProUGUI>();

        // Fill creates the CalendarManager fields still null under the modification content,
        // toggle_UseCustomTitle among them. The listener below must therefore come after Fill.
        Fill(cal, cal.eventModifificationScreenContent.transform);
        cal.toggle_UseCustomTitle.onValueChanged.AddListener(cal.SetCustomSummary);
    }

    static void BuildSettings(MainManager main, SettingsManager set, Transform screen)
    {
        // The order of the names fixes the indexes 0 to 4 that the next line splits into named
        // transforms.
        set.subScreens = new[] { "SubScreen_Account", "SubScreen_Calendar", "SubScreen_Vertretungsplan", "SubScreen_Permissions", "SubScreen_System" }.Select(n => Go(n, screen)).ToArray();
        Transform account = set.subScreens[0].transform, cal = set.subScreens[1].transform, plan = set.subScreens[2].transform, perms = set.subScreens[3].transform, system = set.subScreens[4].transform;
        set.IF_Username = Ui<TMP_InputField>("IF_Username", account);
        set.IF_Username_Placeholder = Text("Placeholder", set.IF_Username.transform);
        set.txt_username_description = Text("txt_username_description", account);
        set.bt_light = Button("bt_light", account, "Hell");
        set.bt_dark = Button("bt_dark", account, "Dunkel");
        set.bt_deutsch = Button("bt_deutsch", account, "Deutsch");
        set.bt_english = Button("bt_english", account, "English");

        // These texts show the starting values of the sliders below, 14, 20 and 5.
        set.txt_maxDays = Text("txt_maxDays", cal, "14");
        set.txt_maxEvents = Text("txt_maxEvents", cal, "20");
        set.txt_refreshTimespan = Text("txt_refreshTimespan", cal, "5");
        main.toggle_showyesterday = Toggle("toggle_showyesterday", cal);
        main.toggle_showtoday = Toggle("toggle_showtoday", cal);
        main.toggle_compactMode = Toggle("toggle_compactMode", cal);
        // Set before any listener is added, so this start value calls no Save method. The slider
        // values below are set the same way.
        main.toggle_showtoday.isOn = true;
        main.slider_maxDays = Slider("slider_maxDays", cal, 1, 30, 14);
        main.slider_maxEvents = Slider("slider_maxEvents", cal, 1, 50, 20);
        main.slider_refreshTime = Slider("slider_refreshTime", cal, 1, 60, 5);
        main.toggle_fullVersion = Toggle("toggle_fullVersion", plan);
        main.toggle_fullScreen = Toggle("toggle_fullScreen", system);
        main.toggle_fullScreen.gameObject.AddComponent<Animator>();
        main.toggle_fullScreen.gameObject.AddComponent<Appearance_Toggle>();
        main.toggle_autostart = Toggle("toggle_autostart", system);
        main.toggle_autostart.gameObject.AddComponent<Animator>();

        set.IF_Klasse = Ui<TMP_InputField>("IF_Klasse", perms);
        set.IF_Klasse_Placeholder = Text("Placeholder", set.IF_Klasse.transform);
        set.Image_btSavePerms = Button("bt_SavePermissions", perms, "Speichern").image;
        set.ConfirmSubScreen = Go("ConfirmSubScreen", screen);
        // Fill places the remaining SettingsManager fields under the permissions sub-screen, and
        // txt_Success is one of them. Localize therefore has to come after Fill.
        Fill(set, perms);
        // Set after Fill, so this value replaces anything Fill gave the colour.
        set.colorSelected = new Color(0.2f, 0.55f, 1f);
        Localize(set.txt_Success.gameObject, "Gespeichert", "Saved");

        // The listeners come last, after every starting value is in place.
        main.toggle_showyesterday.onValueChanged.AddListener(set.SaveShowYesterday);
        main.toggle_showtoday.onValueChanged.AddListener(set.SaveShowToday);
        main.toggle_compactMode.onValueChanged.AddListener(set.SaveCompactMode);
        main.toggle_fullVersion.onValueChanged.AddListener(set.SaveFullVersion);
        main.toggle_fullScreen.onValueChanged.AddListener(set.SaveFullScreen);
        main.toggle_autostart.onValueChanged.AddListener(set.SaveAutostart);
        main.slider_maxDays.onValueChanged.AddListener(set.SaveMaxDays);
        main.slider_maxEvents.onValueChanged.AddListener(set.SaveMaxEvents);
        main.slider_refreshTime.onValueChanged.AddListener(set.SaveRefreshTime);
    }

    static T Manager<T>() where T : MonoBehaviour
    {
        // With Awake held during Build, adding the component here runs no Awake.
        return new GameObject(typeof(T).Name).AddComponent<T>();
    }

    static GameObject Go(string name, Transform parent)
    {
        var go = new GameObject(name);
        // A null parent makes the object a root.
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// Prefabs stand outside the canvas, as assets do, and take no room under the pointer.
    /// </summary>
    static GameObject Prefab(string name)
    {
        return Go(name, null);
    }

    /// <summary>
    /// A UI element with a place of its own on the canvas, so that the pointer can reach it.
    /// </summary>
    static Component Ui(Type type, string name, Transform parent, bool placed = true)
    {
        GameObject go = Go(name, parent);
        // Only elements that are placed, have a parent and have a Canvas above them use up a cell.
        // Cells are 120 by 40 with 110 by 30 elements, which leaves a 10-pixel gap. For slot 17:
        // column 17 % 16 = 1 and row 17 / 16 = 1, so the position is (180, 60).
        if (placed && parent != null && parent.gameObject.GetComponentInParent<Canvas>() != null)
        {
            var rect = (RectTransform)go.transform;
            rect.position = new Vector3(slot % 16 * 120 + 60, slot / 16 * 40 + 20, 0);
            rect.sizeDelta = new Vector2(110, 30);
            slot++;
        }
        // Buttons and toggles get an Image before the component itself is added.
        if (type == typeof(Button) || type == typeof(Toggle))
            go.AddComponent<Image>();
        return go.AddComponent(type);
    }

    static T Ui<T>(string name, Transform parent, bool placed = true) where T : Component
    {
        return (T)Ui(typeof(T), name, parent, placed);
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI txt = Ui<TextMeshProUGUI>(name, parent);
        txt.text = text;
        // Black so that the text shows on the light background.
        txt.color = Color.black;
        return txt;
    }

    static Button Button(string name, Transform parent, string label)
    {
        Button bt = Ui<Button>(name, parent);
        // The label is a child TextMeshProUGUI named Text; it is placed like any other element and
        // takes its own cell.
        Text("Text", bt.transform, label);
        return bt;
    }

    static Toggle Toggle(string name, Transform parent)
    {
        Toggle tg = Ui<Toggle>(name, parent);
        // The checkmark is not placed and takes no grid cell.
        Ui<Image>("Checkmark", tg.transform, false).color = Color.black;
        return tg;
    }

    static Slider Slider(string name, Transform parent, float min, float max, float value)
    {
        Slider slider = Ui<Slider>(name, parent);
        // The range is set before the value. With the default maximum of 1, setting 14 first would
        // clamp it to 1.
        slider.minValue = min;
        slider.maxValue = max;
        slider.wholeNumbers = true;
        slider.value = value;
        return slider;
    }

    static void Localize(GameObject go, string deutsch, string englisch)
    {
        // The object must already carry a TextMeshProUGUI, or GetComponent gives null. Only the
        // shown text gets real line breaks; the Language component keeps "/n".
        go.GetComponent<TextMeshProUGUI>().text = deutsch.Replace("/n", "\n");
        Language lang = go.AddComponent<Language>();
        lang.deutsch = deutsch;
        lang.englisch = englisch;
    }

    /// <summary>
    /// Fills the serialized fields that the scene did not place yet: elements under the given parent, sprites, colours.
    /// </summary>
    static void Fill(MonoBehaviour mb, Transform parent)
    {
        // Counts only the generated colours. The r and g values read the same n, because colors++
        // hands back its old value. n = 0 gives (0.3, 0.8, 0.5), n = 1 gives (0.4, 0.7, 0.5) and n
        // = 5 gives (0.8, 0.8, 0.5).
        int colors = 0;
        // Unlike the loop in BuildCalculation, static fields are not included here.
        foreach (FieldInfo f in mb.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = f.FieldType;
            // Only a Color still equal to default, all zeros, is replaced. A boxed Color is never
            // null, so the null test below then skips the field.
            if (t == typeof(Color) && (Color)f.GetValue(mb) == default)
                f.SetValue(mb, new Color(0.3f + 0.1f * (colors % 7), 0.8f - 0.1f * (colors++ % 5), 0.5f));
            // Fields set by hand, or by an earlier branch, are kept. Fields that are neither a
            // Sprite nor a Component, such as strings or arrays, stay null.
            if (f.GetValue(mb) != null)
                continue;
            if (t == typeof(Sprite))
                f.SetValue(mb, new Sprite { name = f.Name });
            else if (t == typeof(Button))
                f.SetValue(mb, Button(f.Name, parent, f.Name));
            else if (t == typeof(Toggle))
                f.SetValue(mb, Toggle(f.Name, parent));
            else if (t == typeof(TextMeshProUGUI))
                f.SetValue(mb, Text(f.Name, parent));
            else if (t == typeof(GameObject))
                f.SetValue(mb, Go(f.Name, parent));
            else if (typeof(Component).IsAssignableFrom(t))
                f.SetValue(mb, Ui(t, f.Name, parent));
        }
    }
}
