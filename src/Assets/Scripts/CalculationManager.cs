/*
 * Runs a Unity math helper with several screens: a right-triangle solver and a circle solver whose
 * fields are built at runtime, linear and quadratic function panels, a free-text calculator with
 * bracket and argument autocompletion, and a unit converter. UI events call the public methods
 * here. Each reads input fields through GetValue, which parses text with Calculator.Calculate and
 * resets the shared static errorInIF flag. The values go to solver types, and results come back
 * through SetText or direct text assignment. The static currentCalculationType decides what
 * Calculate and Clear act on, so BuildCalculationInputGroup or one of the Setup...Screen methods
 * must set it first. The converter keeps unrounded values in two fields and rounds only when
 * writing them out.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using System;
using Color = UnityEngine.Color;

public class CalculationManager : MonoBehaviour
{
    /// <summary>
    /// Sentinel written into a field whose value can't be computed. GetValue treats a field holding
    /// exactly this text like an empty one, so an error shown in one field never feeds the next
    /// calculation.
    /// </summary>
    private string errorText = "Error";
    /// <summary>
    /// BuildCalculationInputGroup receives a plain int and casts it to this enum, so member order
    /// decides which number opens which screen. None is the default value of the static
    /// currentCalculationType.
    /// </summary>
    public enum CalculationTypes
    {
        None,
        Dreieck,
        Kreis,
        LinFunktionen,
        QuadrFunktion,
    }

    [Header("Screens")]
    public GameObject unitConverterScreen;
    public GameObject calculatorScreen;
    public GameObject mainScreen;
    public GameObject calculationScreen;
    public GameObject linFunktionenScreen;
    public GameObject quadrFunktionScreen;

    [Header("Calculation")]
    public TMP_InputField calculationInputPrefab;
    public Transform calculationInputGroup;
    public TextMeshProUGUI calculationScreenTitle;

    //Dreieck
    [Header("Dreieck")]
    private TMP_InputField IF_Dreieck_Seite_a;
    private TMP_InputField IF_Dreieck_Seite_b;
    private TMP_InputField IF_Dreieck_Seite_c;
    private TMP_InputField IF_Dreieck_Alpha;
    private TMP_InputField IF_Dreieck_Beta;
    private TMP_InputField IF_Dreieck_Gamma;
    private TMP_InputField IF_Dreieck_Höhe;
    private TMP_InputField IF_Dreieck_Umfang;
    private TMP_InputField IF_Dreieck_Flaeche;
    private TMP_InputField IF_Dreieck_HypAbs_q;
    private TMP_InputField IF_Dreieck_HypAbs_p;
    private Toggle toggleDreieck_Hyp_a;
    private Toggle toggleDreieck_Hyp_b;
    private Toggle toggleDreieck_Hyp_c;
    private ToggleGroup toggleGroup_Dreieck_Hypothenuse;
    /// <summary>
    /// Prefab cloned for the hypotenuse choice. Its child toggles are told apart by the last letter
    /// of their GameObject names: a, b or c.
    /// </summary>
    public ToggleGroup toggleGroupPrefab_Dreieck_Hypothenuse;
    //Kreis
    [Header("Kreis")]
    private TMP_InputField IF_Kreis_Radius;
    private TMP_InputField IF_Kreis_Durchmesser;
    private TMP_InputField IF_Kreis_Umfang;
    private TMP_InputField IF_Kreis_Flaecheninhalt;
    private TMP_InputField IF_Kreis_Kreisbogen;
    private TMP_InputField IF_Kreis_Kreisausschnitt;
    private TMP_InputField IF_Kreis_Zentriwinkel;
    private TMP_InputField IF_Kreis_Bogenmaß;

    //Unit Converter
    [Header("Umrechner")]
    public TMP_Dropdown drop_Einheiten_Kategorien;
    public TMP_Dropdown drop_Einheit_links;
    public TMP_Dropdown drop_Einheit_rechts;
    public TMP_InputField IF_Einheiten_links;
    public TMP_InputField IF_Einheiten_rechts;
    public TextMeshProUGUI txt_digits;
    public Slider slider_digits;

    /// <summary>
    /// Decimal places that Math.Round uses when converter results are written; it is set from the
    /// slider.
    /// </summary>
    public int digits;
    /// <summary>
    /// Category that picks which converter ConvertUnits calls and which unit list setOptionsList
    /// loads.
    /// </summary>
    private UnitConverter.UnitCategories current_unit_type_category;
    private UnitConverter.Weg current_weg_unity;
    /// <summary>
    /// Dropdown indices of the left (from) and right (to) units. ConvertUnits casts them straight
    /// to the category's enum, so each unit list must follow the order of its enum.
    /// </summary>
    private int valueFrom;
    private int valueTo;

    /// <summary>
    /// Static flag shared by every parse. GetValue clears it, and callers read it right after their
    /// last GetValue to choose between a value and errorText.
    /// </summary>
    public static bool errorInIF;
    /// <summary>
    /// Unrounded values behind the left and right converter fields. Only the displayed text is
    /// rounded, so a change of digits or a swap starts from the full value.
    /// </summary>
    private double UnitConverterResult1;
    private double UnitConverterResult2;
    //Calculator
    [Header("Calculator")]
    public TMP_InputField IF_CalculatorInput;
    public TextMeshProUGUI txt_CalculatorResult;
    public TextMeshProUGUI txt_CalculatorMode;
    //Lineare Funktionen
    [Header("Lin Funktionen")]
    public TMP_InputField IF_anstieg;
    public TMP_InputField IF_achsenabschnitt;
    public TMP_InputField IF_nullstelleLinF;
    public TextMeshProUGUI txt_monotonie;
    public TMP_InputField IF_x1LinF;
    public TMP_InputField IF_y1LinF;
    public TMP_InputField IF_x2LinF;
    public TMP_InputField IF_y2LinF;
    //Quadratische Funktionen
    [Header("Quadratische Funktionen")]
    public TMP_InputField IF_StreckungQuadrAllg;
    public TMP_InputField IF_bQuadr;
    public TMP_InputField IF_cQuadr;
    public TMP_InputField IF_StreckungQuadrScheitelpunkt;
    public TMP_InputField IF_dQuadr;
    public TMP_InputField IF_eQuadr;
    public TMP_InputField IF_Nullstelle1Quadr;
    public TMP_InputField IF_Nullstelle2Quadr;
    public TextMeshProUGUI txt_montonieQuadr;
    public TMP_InputField IF_x1QuadrF;
    public TMP_InputField IF_y1QuadrF;
    public TMP_InputField IF_x2QuadrF;
    public TMP_InputField IF_y2QuadrF;
    public TMP_InputField IF_x3QuadrF;
    public TMP_InputField IF_y3QuadrF;

    //Other
    [Header("Graph")]
    public ScrollRect test_img;
    public EventSystem eventSystem;
    /// <summary>
    /// Screen type for which givenValues was last recorded. MarkGivenValues empties the list when
    /// the type changes.
    /// </summary>
    private CalculationTypes lastCalculation = CalculationTypes.None;
    /// <summary>
    /// Buffer reused by Raycast to collect the UI elements under the mouse.
    /// </summary>
    private List<RaycastResult> gameobjectsHit = new List<RaycastResult>();
    /// <summary>
    /// Triangle or circle fields the user filled before the first Calculate press. Later presses
    /// clear every other field and recompute it from these.
    /// </summary>
    private List<TMP_InputField> givenValues = new List<TMP_InputField>();

    public static CalculationTypes currentCalculationType;

    /// <summary>
    /// Calculator text as of the previous change. CalculatorInput_OnValueChanged compares it
    /// character by character with the new text to find what was typed or deleted.
    /// </summary>
    private string lastInput = string.Empty;
    private float lastValidCalculatorResult;
    /// <summary>
    /// autoCompletion turns on bracket pairing and argument templates. insertVariables puts
    /// placeholder names inside the inserted brackets.
    /// </summary>
    public bool autoCompletion = true;
    public bool insertVariables = false;

    /// <summary>
    /// Only the main screen starts visible. The converter's dropdowns and digit slider are filled
    /// now, so they are ready before that screen opens.
    /// </summary>
    void Start()
    {
        mainScreen.SetActive(true);
        unitConverterScreen.SetActive(false);
        calculatorScreen.SetActive(false);
        calculationScreen.SetActive(false);
        linFunktionenScreen.SetActive(false);
        quadrFunktionScreen.SetActive(false);
        SetupUnitConverterScreen();
    }

    /// <summary>
    /// Shortcuts work only while Left Control is held. GetKeyDown reports one frame per press, and
    /// the early returns let at most one action run per frame. The codes passed on are 0 for copy,
    /// 1 for paste and 2 for clear.
    /// </summary>
    void Update()
    {
        if (Input.GetKey(KeyCode.LeftControl))
        {
            if (Input.GetKeyDown(KeyCode.C))
            {
                Raycast(0);
                return;
            }
            if (Input.GetKeyDown(KeyCode.V))
            {
                Raycast(1);
                return;
            }
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                Raycast(2);
                return;
            }
        }
    }
    /// <summary>
    /// Applies the action to every input field among the UI elements under the mouse. Copy stores
    /// the field's text in Calculator.zwischenablage; when several fields are hit, the last one in
    /// the loop wins. Paste and clear change only editable fields.
    /// </summary>
    private void Raycast(int action)
    {
        // The hit list is built from the mouse position, not from the selected object, so each
        // action targets what the pointer is over.
        EventSystem.current.RaycastAll(new PointerEventData(eventSystem) { position = Input.mousePosition}, gameobjectsHit);
        if (gameobjectsHit.Count < 1)
        {
            return;
        }
        foreach (RaycastResult hit in gameobjectsHit)
        {
            TMP_InputField IF;
            if (hit.gameObject.TryGetComponent(out IF))
            {
                if (action == 0)
                {
                    // Copy takes the text even from a disabled or read-only field; only paste and
                    // clear check those flags.
                    Calculator.zwischenablage = new Result(IF.text, true);
                } 
                else if (action == 1 && isIFSelected(IF) && IF.interactable && !IF.readOnly)
                {
                    // Paste also requires the field under the mouse to be the selected one.
                    IF.text = Calculator.zwischenablage.s;
                }
                else if (action == 2 && IF.interactable && !IF.readOnly)
                {
                    IF.text = string.Empty;
                }
            }
        }
    }
    /// <summary>
    /// Turns a field's text into a Result. Empty text and errorText give Result(0, false); anything
    /// else goes through Calculator.Calculate. errorInIF is reset first, so afterwards it can only
    /// reflect this field's parse.
    /// </summary>
    private Result GetValue(TMP_InputField IF)
    {
        errorInIF = false;
        if (IF.text.Length == 0 || IF.text == errorText)
        {
            return new Result(0, false);
        }
        return Calculator.Calculate(IF.text);
    }

    /// <summary>
    /// Writes value.s, or errorText when errorInIF is set. A field in givenValues, or one
    /// MarkGivenValues disabled, is parsed again first, so the flag reflects that field's own text.
    /// Any other field uses the flag as the previous GetValue left it.
    /// </summary>
    private void SetText (TMP_InputField IF, Result value)
    {
        if (givenValues.Contains(IF) || !IF.interactable) GetValue(IF); // Dreieck und Kreis: der Fehler gehört zu dem Feld, in dem er steht
        IF.text = errorInIF ? errorText : value.s;
    }

    /// <summary>
    /// Empties and re-enables the fields and forgets givenValues. The next Calculate then starts a
    /// new first pass of MarkGivenValues.
    /// </summary>
    private void ClearIF(params TMP_InputField[] IField)
    {
        foreach (TMP_InputField IF in IField)
        {
            IF.text = string.Empty;
            IF.interactable = true;
            givenValues.Clear();
        }
    }

    /// <summary>
    /// Shows the calculation screen and, for the triangle or circle, builds its input grid through
    /// CalculationBuilder. Asking for the type that is already current only shows the screen,
    /// keeping the built fields and their text. LinFunktionen and QuadrFunktion build nothing here
    /// and leave currentCalculationType as it was. Their screens are prepared by
    /// SetupLinFunktionenScreen and SetupQuadrFunktionenScreen.
    /// </summary>
    public void BuildCalculationInputGroup(int type)
    {
        CalculationBuilder builder = new CalculationBuilder(calculationInputPrefab, calculationInputGroup, calculationScreenTitle, this);
        calculationScreen.SetActive(true);
        // The static type starts at None, so while it is still None, passing 0 also returns here.
        if (type == (int)currentCalculationType)
        {
            return;
        }
        switch ((CalculationTypes)type)
        {
            case CalculationTypes.Dreieck:

                currentCalculationType = CalculationTypes.Dreieck;
                builder.screenTitle = LanguageManager.SetText("Dreieck", "Triangle");
                builder.spacing = new Vector2(150, 75);
                builder.columns = 3;
                builder.SetUpScreen();

                // Each input gets a German label and an English label. Both use TextMeshPro
                // rich-text tags for size and vertical offset.
                IF_Dreieck_Seite_a = builder.InstantiateInput("<sm><size=30>Seite</size></sm> a", "<sm><size=30>Side</size></sm> a", 45, "");
                IF_Dreieck_Seite_b = builder.InstantiateInput("<sm><size=30>Seite</size></sm> b", "<sm><size=30>Side</size></sm> b", 45, "");
                IF_Dreieck_Seite_c = builder.InstantiateInput("<sm><size=30>Seite</size></sm> c", "<sm><size=30>Side</size></sm> c", 45, "");
                IF_Dreieck_Alpha = builder.InstantiateInput("<sm><size=30>Winkel</size></sm> α", "<sm><size=30>Angel</size></sm> α", 50, "");
                IF_Dreieck_Beta = builder.InstantiateInput("<sm><size=30>Winkel</size><voffset=.2em></sm> β", "<sm><size=30>Angel</size><voffset=.2em></sm> β", 60, "");
                IF_Dreieck_Gamma = builder.InstantiateInput("<sm><size=30>Winkel</size><voffset=.2em></sm> γ", "<sm><size=30>Angel</size><voffset=.2em></sm> γ", 60, "90");
                IF_Dreieck_Höhe = builder.InstantiateInput("<sm><size=30>Höhe</size></sm> h", "<sm><size=30>Altitude</size></sm> h", 45, "");
                IF_Dreieck_Flaeche = builder.InstantiateInput("<sm><size=30>Flächeninhalt</size></sm> A", "<sm><size=30>Area</size></sm> A", 45, "");
                IF_Dreieck_Umfang = builder.InstantiateInput("<sm><size=30>Umfang</size></sm> u", "<sm><size=30>Perimeter</size></sm> u", 45, "");
                IF_Dreieck_HypAbs_q = builder.InstantiateInput("<sm><line-height=35%><size=20>Linker\nHypothenusenAbschnitt</size><voffset=.1em></sm> q", "<sm><line-height=35%><size=20>Left\nHypotenuse segment</size><voffset=.1em></sm> q", 45, "");
                IF_Dreieck_HypAbs_p = builder.InstantiateInput("<sm><line-height=35%><size=20>Rechter\nHypothenusenAbschnitt</size><voffset=.1em></sm> p", "<sm><line-height=35%><size=20>Reight\nHypotenuse segment</size><voffset=.1em></sm> p", 45, "");
                // The toggle group is cloned from the prefab. The checks below assign toggles a, b
                // and c by the last letter of their names, so a toggle whose name ends otherwise
                // leaves no toggle field set.
                toggleGroup_Dreieck_Hypothenuse = builder.InstantiateGameobject(toggleGroupPrefab_Dreieck_Hypothenuse.gameObject).GetComponent<ToggleGroup>();
                foreach (Toggle toggle in toggleGroup_Dreieck_Hypothenuse.GetComponentsInChildren<Toggle>())
                {
                    // The bool is ignored because the handler reads the group's first active
                    // toggle. It therefore runs both for the toggle turning off and for the one
                    // turning on.
                    toggle.onValueChanged.AddListener((bool a) => DreieckToggleHypothenuse_OnValueChanged());
                    if (toggle.gameObject.name.EndsWith("a"))
                    {
                        toggleDreieck_Hyp_a = toggle;
                        continue;
                    }
                    if (toggle.gameObject.name.EndsWith("b"))
                    {
                        toggleDreieck_Hyp_b = toggle;
                        continue;
                    }
                    if (toggle.gameObject.name.EndsWith("c"))
                    {
                        toggleDreieck_Hyp_c = toggle;
                    }
                }
                // Typing exactly "90" into an angle turns on the toggle for the side opposite that
                // angle. The toggle handler then empties any other angle that shows 90.
                IF_Dreieck_Alpha.onValueChanged.AddListener((string a) => DreieckWinkelInput_OnValueChanged("a"));
                IF_Dreieck_Beta.onValueChanged.AddListener((string a) => DreieckWinkelInput_OnValueChanged("b"));
                IF_Dreieck_Gamma.onValueChanged.AddListener((string a) => DreieckWinkelInput_OnValueChanged("c"));
                // The fields are emptied after the listeners are attached, and ClearIF also resets
                // givenValues for the new screen.
                ClearIF(DreieckInputs());
                break;

            case CalculationTypes.Kreis:
                currentCalculationType = CalculationTypes.Kreis;
                builder.screenTitle = LanguageManager.SetText("Kreis", "Circle");
                builder.spacing = new Vector2(400, 75);
                builder.columns = 2;
                builder.SetUpScreen();

                IF_Kreis_Radius = builder.InstantiateInput("<sm><size=30>Radius</size></sm> r", "<sm><size=30>Radius</size></sm> r", 45, "");
                IF_Kreis_Durchmesser = builder.InstantiateInput("<sm><size=30>Durchmesser</size></sm> d", "<sm><size=30>Diameter</size></sm> d", 45, "");
                IF_Kreis_Umfang = builder.InstantiateInput("<sm><size=30>Umfang</size></sm> u", "<sm><size=30>Perimeter</size></sm> u", 45, "");
                IF_Kreis_Flaecheninhalt = builder.InstantiateInput("<sm><size=30>Flächeninhalt</size></sm> A", "<sm><size=30>Area</size></sm> A", 45, "");
                IF_Kreis_Zentriwinkel = builder.InstantiateInput("<sm><size=30>Zentriwinkel</size></sm> α", "<sm><size=30>Central angle</size></sm> α", 50, "");
                IF_Kreis_Kreisausschnitt = builder.InstantiateInput("<sm><size=30>Kreisausschnitt</size></sm> A<sub>α", "<sm><size=30>Sector</size></sm> A<sub>α", 50, "");
                IF_Kreis_Kreisbogen = builder.InstantiateInput("<sm><size=30>Kreisbogen</size></sm> b<sub>α", "<sm><size=30>Arc</size></sm> b<sub>α", 50, "");
                IF_Kreis_Bogenmaß = builder.InstantiateInput("<sm><size=30>Bogenmaß</size></sm> x", "<sm><size=30>Radian</size></sm> x", 45, "");
                ClearIF(KreisInputs());
                break;

            case CalculationTypes.LinFunktionen:
                break;
            case CalculationTypes.QuadrFunktion:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Dispatches on the static type; with None, nothing happens.
    /// </summary>
    public void Calculate()
    {
        if (currentCalculationType == CalculationTypes.Dreieck)
        {
            CalculateDreieck();
            return;
        }
        if (currentCalculationType == CalculationTypes.Kreis)
        {
            CalculateKreis();
            return;
        }
        if (currentCalculationType == CalculationTypes.LinFunktionen)
        {
            CalculateLineareFunktion();
            return;
        }
        if (currentCalculationType == CalculationTypes.QuadrFunktion)
        {
            CalculateQuadratischeFunktion();
        }
    }
    /// <summary>
    /// Empties only the fields listed for the current type.
    /// </summary>
    public void Clear()
    {
        if (currentCalculationType == CalculationTypes.Dreieck)
        {
            ClearIF(DreieckInputs());
            return;
        }
        if (currentCalculationType == CalculationTypes.Kreis)
        {
            ClearIF(KreisInputs());
            return;
        }
        if (currentCalculationType == CalculationTypes.LinFunktionen)
        {
            ClearIF(LinFunktionenInputs());
            return;
        }
        if (currentCalculationType == CalculationTypes.QuadrFunktion)
        {
            ClearIF(QuadrFunktionenInputs());
            return;
        }
    }
    /// <summary>
    /// Compares the field with the object EventSystem.current has selected, so it is true only for
    /// the field that holds UI focus.
    /// </summary>
    public bool isIFSelected(TMP_InputField IF)
    {
        return EventSystem.current.currentSelectedGameObject == IF.gameObject;
    }
    /// <summary>
    /// Lets Calculate work in two passes. On the first call for a type, non-empty fields are
    /// recorded as given and empty ones are made non-interactable, so they act as outputs. On a
    /// later call for the same type, every field not given is emptied before recomputing, so
    /// earlier results never feed back in. Example: with a = 3 and b = 4 typed, the first press
    /// stores a and b; the second press blanks c, the angles and the rest, then recomputes them
    /// from 3 and 4. If nothing was filled, the list stays empty and the next call is again a first
    /// pass.
    /// </summary>
    public void MarkGivenValues(CalculationTypes calculation, params TMP_InputField[] IFs)
    {
        if (calculation != lastCalculation)
        {
            givenValues.Clear();
        }
        lastCalculation = calculation;
        
        if (givenValues.Count > 0) //second iteration
        {
            foreach (TMP_InputField IF in IFs)
            {
                if (!givenValues.Contains(IF))
                {
                    IF.text = string.Empty;
                }
            }
            return;
        }
        //first iteration
        foreach (TMP_InputField IF in IFs)
        {
            if (IF.text.Length > 0)
            {
                givenValues.Add(IF);
                continue;
            }
            IF.interactable = false;
        }
    }

    /// <summary>
    /// Reads the sides, angles and hypotenuse segments as floats into a Dreieck; empty fields
    /// arrive as the value of Result(0, false). Area, height and perimeter are only written here,
    /// never read. The hypotenuse comes from the first toggle found on in the order a, b, c. With
    /// none on, Hypotenuse keeps its default.
    /// </summary>
    void CalculateDreieck()
    {
        MarkGivenValues(CalculationTypes.Dreieck, DreieckInputs());
        Dreieck dreieck = new Dreieck
        {
            a = GetValue(IF_Dreieck_Seite_a).f,
            b = GetValue(IF_Dreieck_Seite_b).f,
            c = GetValue(IF_Dreieck_Seite_c).f,
            alpha = GetValue(IF_Dreieck_Alpha).f,
            beta = GetValue(IF_Dreieck_Beta).f,
            gamma = GetValue(IF_Dreieck_Gamma).f,

            p = GetValue(IF_Dreieck_HypAbs_p).f,
            q = GetValue(IF_Dreieck_HypAbs_q).f
        };

        if (toggleDreieck_Hyp_a.isOn)
        {
            dreieck.Hypotenuse = Dreieck.HypotenusenSeite.a;
        }
        else if (toggleDreieck_Hyp_b.isOn)
        {
            dreieck.Hypotenuse = Dreieck.HypotenusenSeite.b;
        }
        else if (toggleDreieck_Hyp_c.isOn)
        {
            dreieck.Hypotenuse = Dreieck.HypotenusenSeite.c;
        }

        // The Dreieck that is returned supplies every displayed value, and each of the eleven
        // fields is then rewritten through SetText.
        Dreieck result = dreieck.CalculateRectangulareTriangle(dreieck);
        SetText(IF_Dreieck_Seite_a, new Result(result.a, true));
        SetText(IF_Dreieck_Seite_b, new Result(result.b, true));
        SetText(IF_Dreieck_Seite_c, new Result(result.c, true));
        SetText(IF_Dreieck_Alpha, new Result(result.alpha, true));
        SetText(IF_Dreieck_Beta, new Result(result.beta, true));
        SetText(IF_Dreieck_Gamma, new Result(result.gamma, true));
        SetText(IF_Dreieck_Flaeche, new Result(result.A, true));
        SetText(IF_Dreieck_Höhe, new Result(result.h, true));
        SetText(IF_Dreieck_Umfang, new Result(result.u, true));
        SetText(IF_Dreieck_HypAbs_p, new Result(result.p, true));
        SetText(IF_Dreieck_HypAbs_q, new Result(result.q, true));
    }
    /// <summary>
    /// Same flow as the triangle: all eight circle fields are read, passed to CalculateCircle, and
    /// all eight are written back from its result.
    /// </summary>
    void CalculateKreis()
    {
        MarkGivenValues(CalculationTypes.Kreis, KreisInputs());
        Kreis formel = new Kreis
        {
            r = GetValue(IF_Kreis_Radius).f,
            d = GetValue(IF_Kreis_Durchmesser).f,
            u = GetValue(IF_Kreis_Umfang).f,
            A = GetValue(IF_Kreis_Flaecheninhalt).f,
            balpha = GetValue(IF_Kreis_Kreisbogen).f,
            Aalpha = GetValue(IF_Kreis_Kreisausschnitt).f,
            alpha = GetValue(IF_Kreis_Zentriwinkel).f,
            x = GetValue(IF_Kreis_Bogenmaß).f
        };
        Kreis result = formel.CalculateCircle(formel);

        SetText(IF_Kreis_Radius, new Result(result.r, true));
        SetText(IF_Kreis_Durchmesser, new Result(result.d, true));
        SetText(IF_Kreis_Umfang, new Result(result.u, true));
        SetText(IF_Kreis_Kreisbogen, new Result(result.balpha, true));
        SetText(IF_Kreis_Flaecheninhalt, new Result(result.A, true));
        SetText(IF_Kreis_Kreisausschnitt, new Result(result.Aalpha, true));
        SetText(IF_Kreis_Zentriwinkel, new Result(result.alpha, true));
        SetText(IF_Kreis_Bogenmaß, new Result(result.x, true));
    }
    /// <summary>
    /// Keeps the right angle in line with the chosen hypotenuse. The angle opposite the selected
    /// side becomes 90, and any other angle still showing 90 is emptied. Example: switching from c
    /// to a sets α to 90 and empties γ if it held 90.
    /// </summary>
    public void DreieckToggleHypothenuse_OnValueChanged()
    {
        if (toggleGroup_Dreieck_Hypothenuse.GetFirstActiveToggle().gameObject.name.EndsWith("a"))
        {
            IF_Dreieck_Alpha.text = "90";
            if (IF_Dreieck_Beta.text == "90")
            {
                IF_Dreieck_Beta.text = string.Empty;
            }
            if (IF_Dreieck_Gamma.text == "90")
            {
                IF_Dreieck_Gamma.text = string.Empty;
            }
        }
        else if (toggleGroup_Dreieck_Hypothenuse.GetFirstActiveToggle().gameObject.name.EndsWith("b"))
        {
            IF_Dreieck_Beta.text = "90";
            if (IF_Dreieck_Alpha.text == "90")
            {
                IF_Dreieck_Alpha.text = string.Empty;
            }
            if (IF_Dreieck_Gamma.text == "90")
            {
                IF_Dreieck_Gamma.text = string.Empty;
            }
        }
        else if (toggleGroup_Dreieck_Hypothenuse.GetFirstActiveToggle().gameObject.name.EndsWith("c"))
        {
            IF_Dreieck_Gamma.text = "90";
            if (IF_Dreieck_Alpha.text == "90")
            {
                IF_Dreieck_Alpha.text = string.Empty;
            }
            if (IF_Dreieck_Beta.text == "90")
            {
                IF_Dreieck_Beta.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// An angle field reaching exactly the text "90" selects the matching hypotenuse toggle. Other
    /// text for the same number, such as "90.0", does not match the string comparison.
    /// </summary>
    public void DreieckWinkelInput_OnValueChanged(string winkel)
    {
        if (winkel == "a")
        {
            if (IF_Dreieck_Alpha.text == "90")
            {
                toggleDreieck_Hyp_a.isOn = true;
            }
        }
        if (winkel == "b")
        {
            if (IF_Dreieck_Beta.text == "90")
            {
                toggleDreieck_Hyp_b.isOn = true;
            }
        }
        if (winkel == "c")
        {
            if (IF_Dreieck_Gamma.text == "90")
            {
                toggleDreieck_Hyp_c.isOn = true;
            }
        }
    }

    /// <summary>
    /// Passes whole Results, value plus hasValue, so LineareFunktion can tell an empty field from
    /// zero. Afterwards only the zero, slope and intercept fields and the monotony text are
    /// rewritten; the two points are not. A missing value is shown as errorText.
    /// </summary>
    public void CalculateLineareFunktion()
    {
        LineareFunktion lineare_Funktion = new LineareFunktion
        {
            m = GetValue(IF_anstieg),
            n = GetValue(IF_achsenabschnitt),
            xo = GetValue(IF_nullstelleLinF),
            punkt1 = new Punkt(GetValue(IF_x1LinF), GetValue(IF_y1LinF)),
            punkt2 = new Punkt(GetValue(IF_x2LinF), GetValue(IF_y2LinF))
        };
        lineare_Funktion.CalculateLineareFunktion();

        IF_nullstelleLinF.text = (lineare_Funktion.xo.hasValue ? lineare_Funktion.xo.d.ToString() : errorText);

        // Anything other than a rising function with a known slope is shown as falling, including
        // the case where m has no value.
        if (lineare_Funktion.monotonie == LineareFunktion.Monotonie.steigend && lineare_Funktion.m.hasValue)
        {
            txt_monotonie.SetText("steigend");
        }
        else
        {
            txt_monotonie.SetText("fallend");
        }
        IF_anstieg.text = (lineare_Funktion.m.hasValue ? lineare_Funktion.m.d.ToString() : errorText);
        IF_achsenabschnitt.text = (lineare_Funktion.n.hasValue ? lineare_Funktion.n.d.ToString() : errorText);
    }
    /// <summary>
    /// Fills in the other coordinate of a point while the user edits it, once slope and intercept
    /// both parse. The bool passed to CalculateKoordinate sets the direction: true turns an x field
    /// into its y value, false turns a y field into its x value. Both points are computed, but only
    /// the one whose field is selected is written. Since only one object can be selected, at most
    /// one field changes per call.
    /// </summary>
    public void CalculateKoordinateLineareFunktion()
    {
        LineareFunktion lineare_Funktion = new LineareFunktion
        {
            m = GetValue(IF_anstieg),
            n = GetValue(IF_achsenabschnitt),
            xo = GetValue(IF_nullstelleLinF),
        };

        if (lineare_Funktion.m.hasValue && lineare_Funktion.n.hasValue)
        {
            if (isIFSelected(IF_x1LinF) || isIFSelected(IF_x2LinF)) //X values
            {
                Result calculateY1 = lineare_Funktion.CalculateKoordinate(GetValue(IF_x1LinF), true);
                Result calculateY2 = lineare_Funktion.CalculateKoordinate(GetValue(IF_x2LinF), true);
                if (isIFSelected(IF_x1LinF) && calculateY1.hasValue)
                {
                    SetText(IF_y1LinF, calculateY1);
                }
                else if (isIFSelected(IF_x2LinF) && calculateY2.hasValue)
                {
                    SetText(IF_y2LinF, calculateY2); 
                }
            }
        }
        if (lineare_Funktion.m.hasValue && lineare_Funktion.n.hasValue)
        {
            if (isIFSelected(IF_y1LinF) || isIFSelected(IF_y2LinF)) //Y values
            {
                Result y1 = lineare_Funktion.CalculateKoordinate(GetValue(IF_y1LinF), false);
                Result y2 = lineare_Funktion.CalculateKoordinate(GetValue(IF_y2LinF), false);
                if (isIFSelected(IF_y1LinF) && y1.hasValue)
                {
                    SetText(IF_x1LinF, y1);
                }
                else if (isIFSelected(IF_y2LinF) && y2.hasValue)
                {
                    SetText(IF_x2LinF, y2);
                } 
            }
        }
    }

    /// <summary>
    /// The stretch factor a belongs to both forms. The general-form field wins when it parses;
    /// otherwise the vertex-form field is used.
    /// </summary>
    public void CalculateQuadratischeFunktion()
    {
        QuadratischeFunktion quadratische_Funktion = new QuadratischeFunktion();

        if (GetValue(IF_StreckungQuadrAllg).hasValue) // allgemeine Normalform: f(x) = (a)x²+bx+c
        {
            // GetValue runs a second time here; the first call only tested hasValue.
            quadratische_Funktion.a = GetValue(IF_StreckungQuadrAllg);
        }
        else // Scheitelpunktform: f(x) = (a)(x-d)²+e
        { 
            quadratische_Funktion.a = GetValue(IF_StreckungQuadrScheitelpunkt); // a ist in beiden somit reslultiert es aus den bereits gefüllten Variablen
        }
        quadratische_Funktion.b = GetValue(IF_bQuadr);
        quadratische_Funktion.c = GetValue(IF_cQuadr);
        quadratische_Funktion.d = GetValue(IF_dQuadr);
        quadratische_Funktion.e = GetValue(IF_eQuadr);
        quadratische_Funktion.xo1 = GetValue(IF_Nullstelle1Quadr);
        quadratische_Funktion.xo2 = GetValue(IF_Nullstelle2Quadr);


        quadratische_Funktion.CalculateQuadratischeFunktion();

        // Both a fields get the same text, which keeps the two forms in step.
        IF_StreckungQuadrAllg.text = (quadratische_Funktion.a.hasValue ? quadratische_Funktion.a.s : errorText);
        IF_StreckungQuadrScheitelpunkt.text = (quadratische_Funktion.a.hasValue ? quadratische_Funktion.a.s : errorText);
        IF_dQuadr.text = (quadratische_Funktion.d.hasValue ? quadratische_Funktion.d.s : errorText);
        IF_eQuadr.text = (quadratische_Funktion.e.hasValue ? quadratische_Funktion.e.s : errorText);
        IF_bQuadr.text = (quadratische_Funktion.b.hasValue ? quadratische_Funktion.b.s : errorText);
        IF_cQuadr.text = (quadratische_Funktion.c.hasValue ? quadratische_Funktion.c.s : errorText);
        IF_Nullstelle1Quadr.text = (quadratische_Funktion.xo1.hasValue ? quadratische_Funktion.xo1.s : errorText);
        IF_Nullstelle2Quadr.text = (quadratische_Funktion.xo2.hasValue ? quadratische_Funktion.xo2.s : errorText);
        
        bool tiefpunktBool = quadratische_Funktion.Extrempunkt.ContainsKey(QuadratischeFunktion.Extrema.Tiefpunkt); // gibt es einen Tiefpunkt gibt es auch nur einen, somit muss ich keinen weiteren Bool anlegen
        // The monotony text is written only when Extrempunkt holds exactly one entry; otherwise
        // the previous text stays. Example: a Tiefpunkt with x = 2 gives "für x < 2 monoton
        // fallend; für x > 2 monoton steigend".
        if(tiefpunktBool && quadratische_Funktion.Extrempunkt.Count == 1)
        {
            quadratische_Funktion.Extrempunkt.TryGetValue(QuadratischeFunktion.Extrema.Tiefpunkt, out Punkt vertex);
            double scheitelpunkt = vertex.X.d;
            txt_montonieQuadr.text = string.Format("für x < {0} monoton fallend; \nfür x > {0} monoton steigend", scheitelpunkt);
        }
        if (!tiefpunktBool && quadratische_Funktion.Extrempunkt.Count == 1)
        {
            quadratische_Funktion.Extrempunkt.TryGetValue(QuadratischeFunktion.Extrema.Hochpunkt, out Punkt vertex); // ist es wie oben schon erklärt kein Tiefpunkt dann muss es ein Hochpunkt sein
            double scheitelpunkt = vertex.X.d;
            txt_montonieQuadr.text = string.Format("für x < {0} monoton steigend; \nfür x > {0} monoton fallend", scheitelpunkt);
        }
    }

    /// <summary>
    /// Reads only the general-form a, b and c, so the vertex-form fields play no part here. Going
    /// from x to y yields one Result, and the second tuple item is discarded. Going from y to x
    /// yields two Results, written as their texts joined by "; ". Only the first Result is checked
    /// for hasValue.
    /// </summary>
    public void CalculateKoordinateQuadratischeFunktion()
    {
        QuadratischeFunktion quadratische_Funktion = new QuadratischeFunktion();
        quadratische_Funktion.a = GetValue(IF_StreckungQuadrAllg);
        quadratische_Funktion.b = GetValue(IF_bQuadr);
        quadratische_Funktion.c = GetValue(IF_cQuadr);

        if (quadratische_Funktion.a.hasValue && quadratische_Funktion.b.hasValue && quadratische_Funktion.c.hasValue)
        {
            if (isIFSelected(IF_x1QuadrF) || isIFSelected(IF_x2QuadrF) || isIFSelected(IF_x3QuadrF))
            {
                (Result calculateY1, _) = quadratische_Funktion.CalculateKoordinate(GetValue(IF_x1QuadrF),true);
                (Result calculateY2, _) = quadratische_Funktion.CalculateKoordinate(GetValue(IF_x2QuadrF), true);
                (Result calculateY3, _) = quadratische_Funktion.CalculateKoordinate(GetValue(IF_x3QuadrF), true);
                if (isIFSelected(IF_x1QuadrF) && calculateY1.hasValue)
                {
                    SetText(IF_y1QuadrF, calculateY1);
                }
                else if (isIFSelected(IF_x2QuadrF) && calculateY2.hasValue)
                {
                    SetText(IF_y2QuadrF, calculateY2);
                }
                else if (isIFSelected(IF_x3QuadrF) && calculateY3.hasValue)
                {
                    SetText(IF_y3QuadrF, calculateY3);
                }
            }
        }
        if(quadratische_Funktion.a.hasValue && quadratische_Funktion.b.hasValue && quadratische_Funktion.c.hasValue)
        {
            if (isIFSelected(IF_y1QuadrF) || isIFSelected(IF_y2QuadrF) || isIFSelected(IF_y3QuadrF))
            {
                (Result y11, Result y12) = quadratische_Funktion.CalculateKoordinate(GetValue(IF_y1QuadrF), false);
                (Result y21, Result y22) = quadratische_Funktion.CalculateKoordinate(GetValue(IF_y2QuadrF), false);
                (Result y31, Result y32) = quadratische_Funktion.CalculateKoordinate(GetValue(IF_y3QuadrF), false);
                if (isIFSelected(IF_y1QuadrF) && y11.hasValue)
                {
                    SetText(IF_x1QuadrF, new Result(y11.s + "; " + y12.s, true));
                }
                else if (isIFSelected(IF_y2QuadrF) && y21.hasValue)
                {
                    SetText(IF_x2QuadrF, new Result(y21.s + "; " + y22.s, true));
                }
                else if (isIFSelected(IF_y3QuadrF) && y31.hasValue)
                {
                    SetText(IF_x3QuadrF, new Result(y31.s + "; " + y32.s, true));
                }
            }
        }
    }
    /// <summary>
    /// Each call builds a fresh array. These lists decide which fields MarkGivenValues and ClearIF
    /// act on, so a field left out is never marked or cleared.
    /// </summary>
    public TMP_InputField[] KreisInputs()
    {
        return new TMP_InputField[] { IF_Kreis_Radius, IF_Kreis_Durchmesser, IF_Kreis_Umfang, IF_Kreis_Kreisbogen, IF_Kreis_Flaecheninhalt, IF_Kreis_Kreisausschnitt, IF_Kreis_Zentriwinkel, IF_Kreis_Bogenmaß };
    }
    public TMP_InputField[] DreieckInputs()
    {
        return new TMP_InputField[] { IF_Dreieck_Seite_a, IF_Dreieck_Seite_b, IF_Dreieck_Seite_c, IF_Dreieck_Alpha, IF_Dreieck_Beta, IF_Dreieck_Gamma, IF_Dreieck_Flaeche, IF_Dreieck_Höhe, IF_Dreieck_Umfang, IF_Dreieck_HypAbs_q, IF_Dreieck_HypAbs_p };
    }
    public TMP_InputField[] LinFunktionenInputs()
    {
        return new TMP_InputField[] { IF_anstieg, IF_achsenabschnitt, IF_nullstelleLinF, IF_x1LinF, IF_x2LinF, IF_y1LinF, IF_y2LinF };
    }
    /// <summary>
    /// The x/y point fields of the quadratic screen are not listed, so Clear leaves their text in
    /// place.
    /// </summary>
    public TMP_InputField[] QuadrFunktionenInputs()
    {
        return new TMP_InputField[] { IF_StreckungQuadrAllg, IF_StreckungQuadrScheitelpunkt, IF_bQuadr, IF_dQuadr, IF_cQuadr, IF_eQuadr, IF_Nullstelle1Quadr, IF_Nullstelle2Quadr};
    }

    /// <summary>
    /// Handles each edit of the calculator input in two steps. First it autocompletes by comparing
    /// the new text with lastInput; then it evaluates the text and shows the result. Longer text
    /// means characters were inserted; anything else means a deletion or replacement.
    /// </summary>
    public void CalculatorInput_OnValueChanged(string str)
    {
        
         char[] inputChars = str.ToCharArray();
         char[] lastInputChar = lastInput.ToCharArray();
         bool pastelse = false;
         string expressionInsertion = string.Empty;
        if (autoCompletion)
        {
            // The text grew, so scan the old length for the changed position. A mismatch before
            // any matching position keeps the scan going; once a match has been seen, the next
            // mismatch ends it. If the changed character is '(' and caretPosition equals its
            // index, a ')' is inserted right after it. Example: "2+3" becoming "2+(3" with caret 2
            // turns into "2+()3".
            if (inputChars.Length > lastInputChar.Length)
            {
                for (int i = 0; i < lastInputChar.Length; i++)
                {
                    //identify the add character location
                    if (inputChars[i] != lastInputChar[i])
                    {
                        if (inputChars[i] == '(' && IF_CalculatorInput.caretPosition == i)
                        {
                            // lastInput takes the text with the added ')' before the field is
                            // written, so the next comparison already counts that bracket.
                            lastInput = IF_CalculatorInput.text.Insert(i+1, ")");
                            IF_CalculatorInput.text = IF_CalculatorInput.text.Insert(i+1, ")");
                            break;
                        }
                        if (!pastelse)
                        {
                            continue;
                        }
                        break;
                    }
                    pastelse = true;
                }

                // Templates are appended only when the whole text ends with a function name. With
                // insertVariables, "pow" becomes "pow(x;n)", length 8, and the caret goes to 8 − 3
                // = 5, just after x. Without it, "()" leaves the caret between the brackets.
                if (str.EndsWith("pow"))
                {
                    expressionInsertion = insertVariables? "(x;n)" : "()"; 
                    IF_CalculatorInput.text += expressionInsertion;
                    IF_CalculatorInput.caretPosition = IF_CalculatorInput.text.Length - (insertVariables ? 3 : 1);
                }
                else if (str.EndsWith("log"))
                {
                    expressionInsertion = insertVariables ? "(base;value)" : "()";
                    IF_CalculatorInput.text += expressionInsertion;
                    IF_CalculatorInput.caretPosition = IF_CalculatorInput.text.Length - (insertVariables ? 3 : 1);
                }
                else if (StringEndsWith(str, "rand", "random", "rnd", "rndm"))
                {
                    expressionInsertion = insertVariables ? "(min;max)" : "()";
                    IF_CalculatorInput.text += expressionInsertion;
                    IF_CalculatorInput.caretPosition = IF_CalculatorInput.text.Length - (insertVariables ? 3 : 1);
                }
                else if (StringEndsWith(str, "round", "≈"))
                {
                    expressionInsertion = insertVariables ? "(x;decimals)" : "()";
                    IF_CalculatorInput.text += expressionInsertion;
                    IF_CalculatorInput.caretPosition = IF_CalculatorInput.text.Length - (insertVariables ? 3 : 1);
                }

                else if (StringEndsWith(str, "sin", "cos", "tan", "sqrt", "rt", "wurzel", "squareroot", "root", "√", "sq", "square", "quad", "quadtrat", "^"))
                {
                    expressionInsertion = insertVariables ? "(x)" : "()";
                    IF_CalculatorInput.text += expressionInsertion;
                    IF_CalculatorInput.caretPosition = IF_CalculatorInput.text.Length;
                }
                else if (str.EndsWith("("))
                {
                    IF_CalculatorInput.text += ")";
                }
            }
            else
            {
                // The text kept its length or shrank, so the same scan runs over the new text.
                // Where the old text had '(' and the new one has ')', the '(' of an empty pair
                // "()" was deleted, so the leftover ')' goes as well. Example: "5*()" losing its
                // '(' is "5*)"; index 2 differs, and the result is "5*".
                for (int i = 0; i < inputChars.Length; i++)
                {
                    if (inputChars[i] != lastInputChar[i])
                    {
                        if (lastInputChar[i] == '(' && inputChars[i] == ')')
                        {
                            lastInput = IF_CalculatorInput.text.Remove(i,1);
                            IF_CalculatorInput.text = IF_CalculatorInput.text.Remove(i, 1);
                            break;
                        }
                        if (!pastelse)
                        {
                            continue;
                        }
                        break;
                    }
                    pastelse = true;
                }
            }
        }
        

        // Stored and evaluated only after autocompletion, since the blocks above may have changed
        // the field.
        lastInput = IF_CalculatorInput.text;
        lastValidCalculatorResult = GetValue(IF_CalculatorInput).f;

        //detect when the input was divided by PI (results will be displayed in rad)
        Result result = new Result(lastValidCalculatorResult / Mathf.PI, true);

        // When the Result built from value/π reports a nonzero i, the display shows a multiple of
        // π. In this branch a quotient of 2 shows "2π", exactly 1 shows "π" and −1 shows "-π". A
        // quotient of 0 writes nothing.
        if (result.i != 0)
        {
            float resultPI = (lastValidCalculatorResult / Mathf.PI);
            print(resultPI);
            if (resultPI > 0)
            {
                txt_CalculatorResult.text = resultPI == 1 ? "π" : resultPI + "π";
            }
            else if (resultPI < 0)
            {
                txt_CalculatorResult.text = resultPI == -1 ? "-π" : resultPI + "π";
            }
        }
        else if (!errorInIF)
        {
            // Reached only when the π check fails and the last parse set no error. After an error,
            // the display keeps its previous text.
            txt_CalculatorResult.text = lastValidCalculatorResult.ToString();
        }
        // An empty input always clears the display, overriding whatever the branches above wrote.
        if (IF_CalculatorInput.text.Length == 0)
        {
            txt_CalculatorResult.text = string.Empty;
        }
    }

    /// <summary>
    /// Returns true as soon as any suffix matches; with no suffixes given it returns false.
    /// </summary>
    private bool StringEndsWith(string compare, params string[] strings)
    {
        foreach(string str in strings)
        {
            if (compare.EndsWith(str))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Entry point for inserted expressions. "rand" is replaced by the text of a new
    /// Calculator.Random result, and "ans" by the stored answer. "backspace" deletes the character
    /// left of the caret; anything else is inserted at the caret, which then moves past it. Every
    /// path except the backspace-at-start return ends by activating the field and refreshing its
    /// label.
    /// </summary>
    public void InsertExpression(string exp)
    {
        if (exp.Contains("rand"))
        {
            exp = Calculator.Random(1, 0, false).s;
        }
        if(exp == "ans")
        {
            exp = Calculator.Ans.s;
        }
        if(exp == "backspace")
        {
            if (IF_CalculatorInput.caretPosition == 0)
            {
                return;
            }
            // The caret is saved before the removal and set back one step only if it still lies
            // within the shorter text. Example: "123" with caret 2 becomes "13" with caret 1; with
            // caret 3 it becomes "12" and the caret is not set.
            int caret = IF_CalculatorInput.caretPosition;
            IF_CalculatorInput.text = IF_CalculatorInput.text.Remove(IF_CalculatorInput.caretPosition -1, 1);
            if (caret <= IF_CalculatorInput.text.Length)
            {
                IF_CalculatorInput.caretPosition = caret - 1;
            }
        }
        else
        {
            IF_CalculatorInput.text = IF_CalculatorInput.text.Insert(IF_CalculatorInput.caretPosition, exp);
            IF_CalculatorInput.caretPosition = IF_CalculatorInput.caretPosition + exp.Length;
        }
        IF_CalculatorInput.ActivateInputField();
        IF_CalculatorInput.ForceLabelUpdate();
    }
    public void PlayCalculatorIFAnimation(Animator anim)
    {
        anim.SetTrigger("Play");
        IF_CalculatorInput.ActivateInputField();
    }
    /// <summary>
    /// Moves the displayed result text, for example "0.5π", into the input and builds Ans from that
    /// text. Ans therefore holds what was shown rather than lastValidCalculatorResult.
    /// </summary>
    public void Calculator_OnEquals()
    {
        IF_CalculatorInput.text = txt_CalculatorResult.text;
        txt_CalculatorResult.text = string.Empty;
        Calculator.Ans = new Result(IF_CalculatorInput.text, true); //re-calculate the value so you can use radian mode
    }
    /// <summary>
    /// Flips the static angle mode shared with Calculator and re-runs the input handler, so the
    /// shown result follows the new mode without another keystroke.
    /// </summary>
    public void SetCalculatorMode()
    {
        Calculator.modeRadian = !Calculator.modeRadian;
        txt_CalculatorMode.text = Calculator.modeRadian ? "RAD" : "DEG";
        CalculatorInput_OnValueChanged(IF_CalculatorInput.text);
    }
    /// <summary>
    /// Moves the caret one step while keeping it between 0 and the text length.
    /// </summary>
    public void CalculatorInputMove(bool left)
    {
        if (left)
        {
            if (IF_CalculatorInput.caretPosition > 0)
            {
                IF_CalculatorInput.caretPosition = IF_CalculatorInput.caretPosition -1;
            }
        }
        else
        {
            if (IF_CalculatorInput.caretPosition < IF_CalculatorInput.text.Length)
            {
                IF_CalculatorInput.caretPosition = IF_CalculatorInput.caretPosition + 1;
            }
        }
        IF_CalculatorInput.ActivateInputField();
        IF_CalculatorInput.ForceLabelUpdate();
    }


    // ------------------------------------------------------------------
    //Unit Calculations
    // ------------------------------------------------------------------
    public void SetupUnitConverterScreen()
    {
        // The category field is set first because setOptionsList switches on
        // current_unit_type_category.
        current_unit_type_category = UnitConverter.UnitCategories.Strecke;
        setOptionsList(UnitConverter.UnitCategories.Strecke);
        List<TMP_Dropdown.OptionData> options1 = new List<TMP_Dropdown.OptionData>();
        options1.Clear();

        // switchUnitTypeCategory casts its int argument straight to UnitCategories, so any index
        // fed to it from this list must follow the enum order.
        foreach (string val in UnitConverter.UnitCategories_string_array)
        {
            options1.Add(new TMP_Dropdown.OptionData { text = val });
        }
        drop_Einheiten_Kategorien.ClearOptions();
        drop_Einheiten_Kategorien.AddOptions(options1);
        // Two decimal places by default; txt_digits is also set directly.
        slider_digits.value = 2;
        txt_digits.text = "2";
        IF_Einheiten_links.text = string.Empty;
        IF_Einheiten_rechts.text = string.Empty;
    }

    /// <summary>
    /// changedIF says which side was edited: true for left, false for right. The left branch runs
    /// when the left field is selected and changedIF is true, or whenever forceConvert is set,
    /// because &amp;&amp; binds tighter than ||. It converts from valueFrom to valueTo. The right
    /// branch converts the other way, with the two units exchanged. Results go to
    /// UnitConverterResult1 and UnitConverterResult2, then into the fields that are not focused.
    /// </summary>
    public void ConvertUnits(bool changedIF, bool forceConvert = false)
    {

        double inValue = 0;

        if (isIFSelected(IF_Einheiten_links) && changedIF || forceConvert)
        {
            // While the user types in the left field, its own unrounded value is stored, so a
            // later swap or change of digits uses what was typed.
            if (IF_Einheiten_links.isFocused)
            {
                UnitConverterResult1 = GetValue(IF_Einheiten_links).d;
            }

            inValue = GetValue(IF_Einheiten_links).d;
            // Zero with no parse error short-circuits: the other side shows "0" and no converter
            // runs.
            if(inValue == 0 && !errorInIF)
            {
                UnitConverterResult2 = 0;
                IF_Einheiten_rechts.text = "0";
                return;
            }
            //Strecke
            if (current_unit_type_category == UnitConverter.UnitCategories.Strecke)
            {
                UnitConverterResult2 = UnitConverter.WegConverter(inValue, (UnitConverter.Weg)valueFrom, (UnitConverter.Weg)valueTo);
            }

            //Fläche
            else if (current_unit_type_category == UnitConverter.UnitCategories.Flaeche)
            {
                UnitConverterResult2 = UnitConverter.FlaechenConverter(inValue, (UnitConverter.Flaeche)valueFrom, (UnitConverter.Flaeche)valueTo);
            }

            //Volumen
            else if (current_unit_type_category == UnitConverter.UnitCategories.Volumen)
            {
                UnitConverterResult2 = UnitConverter.VolumenConverter(inValue, (UnitConverter.Volumen)valueFrom, (UnitConverter.Volumen)valueTo);
            }

            //Geschwindigkeit
            else if (current_unit_type_category == UnitConverter.UnitCategories.Geschwindigkeit)
            {
                UnitConverterResult2 = UnitConverter.GeschwindigkeitConverter(inValue, (UnitConverter.Geschwindigkeit)valueFrom, (UnitConverter.Geschwindigkeit)valueTo);
            }
            // On a parse error the other side shows errorText and InsertResultIntoIF is skipped,
            // so both stored results keep their earlier values.
            if (errorInIF)
            {
                IF_Einheiten_rechts.text = errorText;
            }
        }

        else if (isIFSelected(IF_Einheiten_rechts) && !changedIF)
        {
            if (IF_Einheiten_rechts.isFocused)
            {
                UnitConverterResult2 = GetValue(IF_Einheiten_rechts).d;
            }

            inValue = GetValue(IF_Einheiten_rechts).d;
            if (inValue == 0 && !errorInIF)
            {
                UnitConverterResult1 = 0;
                IF_Einheiten_links.text = "0";
                return;
            }
            //Strecke
            if (current_unit_type_category == UnitConverter.UnitCategories.Strecke)
            {
                // Same converters, but with valueTo as the source unit and valueFrom as the
                // target, turning the right value back into the left unit.
                UnitConverterResult1 = UnitConverter.WegConverter(inValue, (UnitConverter.Weg)valueTo, (UnitConverter.Weg)valueFrom);       
            }

            //Fläche
            else if (current_unit_type_category == UnitConverter.UnitCategories.Flaeche)
            {
                UnitConverterResult1 = UnitConverter.FlaechenConverter(inValue, (UnitConverter.Flaeche)valueTo, (UnitConverter.Flaeche)valueFrom);
            }

            //Volumen
            else if (current_unit_type_category == UnitConverter.UnitCategories.Volumen)
            {
                UnitConverterResult1 = UnitConverter.VolumenConverter(inValue, (UnitConverter.Volumen)valueTo, (UnitConverter.Volumen)valueFrom);
            }

            //Geschwindigkeit
            else if (current_unit_type_category == UnitConverter.UnitCategories.Geschwindigkeit)
            {
                UnitConverterResult1 = UnitConverter.GeschwindigkeitConverter(inValue, (UnitConverter.Geschwindigkeit)valueTo, (UnitConverter.Geschwindigkeit)valueFrom);
            }

            if (errorInIF)
            {
                IF_Einheiten_links.text = errorText;
            }
        }

        if (!errorInIF) InsertResultIntoIF();
    }


    // setzt die Liste für die Eingabe korrekt um zu den jeweiligen Kategorien zu passen
    private void setOptionsList(UnitConverter.UnitCategories current_unit_category) 
    {
        List<TMP_Dropdown.OptionData> options = new List<TMP_Dropdown.OptionData>();
        options.Clear();
        switch (current_unit_type_category)
        {
            case UnitConverter.UnitCategories.Strecke:
                foreach (string val in UnitConverter.weg_string_array)
                {
                    options.Add(new TMP_Dropdown.OptionData { text = val });
                }
                break;
            case UnitConverter.UnitCategories.Flaeche:
                foreach (string val in UnitConverter.flaeche_string_array)
                {
                    options.Add(new TMP_Dropdown.OptionData { text = val });
                }
                break;
            case UnitConverter.UnitCategories.Volumen:
                foreach (string val in UnitConverter.volumen_string_array)
                {
                    options.Add(new TMP_Dropdown.OptionData { text = val });
                }
                break;
            case UnitConverter.UnitCategories.Geschwindigkeit:
                foreach (string val in UnitConverter.geschwindigkeit_string_array)
                {
                    options.Add(new TMP_Dropdown.OptionData { text = val });
                }
                break;
        }
        drop_Einheit_links.ClearOptions();
        drop_Einheit_links.AddOptions(options);
        drop_Einheit_links.value = 0;
        drop_Einheit_rechts.ClearOptions();
        drop_Einheit_rechts.AddOptions(options);
        drop_Einheit_rechts.value = 1;
    }

    /// <summary>
    /// Forces a left-to-right conversion whichever field is selected.
    /// </summary>
    public void SwitchUnit()
    {
        ConvertUnits(true, true);
    }

    /// <summary>
    /// Exchanges both sides: the stored unrounded values and the two dropdown selections. Both
    /// fields then show the swapped values rounded to digits. Example: left 1 and right 100 become
    /// left 100 and right 1.
    /// </summary>
    public void SwapUnits()
    {
        double temp = UnitConverterResult1;
        UnitConverterResult1 = UnitConverterResult2;
        UnitConverterResult2 = temp;
        IF_Einheiten_links.text = Math.Round(UnitConverterResult1, digits).ToString();
        IF_Einheiten_rechts.text = Math.Round(UnitConverterResult2, digits).ToString();
        int unitLeft = drop_Einheit_links.value;
        drop_Einheit_links.value = drop_Einheit_rechts.value;
        drop_Einheit_rechts.value = unitLeft;
    }

    /// <summary>
    /// Sets the new category and runs a forced conversion with the current valueFrom and valueTo.
    /// Then it resets the dropdown selections and reloads their options for the new category.
    /// </summary>
    public void switchUnitTypeCategory(int drop_value) // einstellung welche Kategorie (z.B. flächeninhalt, Hohlmaß, etc.) wird der Texxt hinter Input sein
    {
        current_unit_type_category = (UnitConverter.UnitCategories)drop_value;
        ConvertUnits(true, true);
        drop_Einheit_links.value = 0;
        drop_Einheit_rechts.value = 1;
        setOptionsList(current_unit_type_category);
    }
    /// <summary>
    /// forceConvert stays false here, so only the side of the selected field converts.
    /// </summary>
    public void IF_OnValueChanged(bool changedIF) // gibt wieder ob in das linke oder rechte Input Field das neue Ergebnis reingeschrieben werden muss
    {
        ConvertUnits(changedIF);
    }


    /// <summary>
    /// Reads the slider rather than the argument, and the cast drops any fraction. Results are
    /// rounded again from the stored values: Math.Round(1.23456, 3) shows 1.235, and moving back to
    /// 5 shows 1.23456 again.
    /// </summary>
    public void SliderDigits_OnValueChanged(float value)
    {
        digits = (int)slider_digits.value;
        txt_digits.text = digits.ToString();
        
        //nachkomma Zahlen / Zahlengenauigkeit von über 13 Zahlen sind nicht machbar bzw. bei Sieben setzt die Umrechnung aus (Bsp: Meter zu milliMeter)

        InsertResultIntoIF();
    }
    /// <summary>
    /// Stores a unit index only; no conversion runs until ConvertUnits is called.
    /// </summary>
    public void setTo_Number(int to_number)
    {
        valueTo = to_number;
    }
    public void setFrom_Number(int from_number)
    {
        valueFrom = from_number;
    }
    /// <summary>
    /// A focused field is not overwritten, so rounding never replaces text the user is still
    /// typing.
    /// </summary>
    private void InsertResultIntoIF()
    {
        if (!IF_Einheiten_links.isFocused)
        {
            IF_Einheiten_links.text = Math.Round(UnitConverterResult1, digits).ToString();
        }

        if (!IF_Einheiten_rechts.isFocused)
        {
            IF_Einheiten_rechts.text = Math.Round(UnitConverterResult2, digits).ToString();
        }
    }

    /// <summary>
    /// The type is set before Clear, because Clear picks the fields to empty from it. These screens
    /// are not built by BuildCalculationInputGroup.
    /// </summary>
    public void SetupLinFunktionenScreen()
    {
        currentCalculationType = CalculationTypes.LinFunktionen;
        Clear();
    }
    public void SetupQuadrFunktionenScreen()
    {
        currentCalculationType = CalculationTypes.QuadrFunktion;
        Clear();
    }
}
