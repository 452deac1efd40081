/*
 * Builds a calculator screen from a single input-field prefab. The constructor stores the prefab,
 * its label, the target screen, a title and a MonoBehaviour that runs coroutines. Callers set
 * columns, spacing and screenTitle before calling SetUpScreen, which clears the screen and
 * configures its grid. After that, InstantiateInput or InstantiateGameobject add children under
 * the screen.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

internal class CalculationBuilder {
    public TMP_InputField input;
    public TextMeshProUGUI label;
    public Transform screen;
    public TextMeshProUGUI title;
    public MonoBehaviour behaviour;
    public int columns;
    public Vector2 spacing;
    public string screenTitle;

    /// <summary>
    /// The label is the first TextMeshProUGUI found under the prefab, so the prefab's label must
    /// come before any other text component in its hierarchy.
    /// </summary>
    public CalculationBuilder(TMP_InputField inputPrefab, Transform calculatorScreen, TextMeshProUGUI screenTitle, MonoBehaviour monoBehaviour) {
        input = inputPrefab;
        label = inputPrefab.GetComponentInChildren<TextMeshProUGUI>();
        screen = calculatorScreen;
        title = screenTitle;
        behaviour = monoBehaviour;
    }

    public void SetUpScreen() {
        // GetComponentsInChildren also returns the screen's own RectTransform, so only objects
        // named Group_Inputs are kept, the screen included. Object.Destroy takes effect at the end
        // of the frame.
        foreach (RectTransform child in screen.GetComponentsInChildren<RectTransform>()) {
            if (child.gameObject.name != "Group_Inputs")
                Object.Destroy(child.gameObject);
        }

        title.text = screenTitle;
        title.color = AppearanceManager.SetColor(Color.black, Color.white);

        GridLayoutGroup gridLayoutGroup = screen.GetComponent<GridLayoutGroup>();
        // A fixed column count makes the grid wrap children into rows of that size: with columns
        // set to 2, four inputs fill two rows.
        gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        gridLayoutGroup.constraintCount = columns;
        gridLayoutGroup.spacing = spacing;


        // The coroutine is started on behaviour because this class is not a MonoBehaviour and
        // cannot run coroutines itself.
        behaviour.StartCoroutine(RefreshLayouts());
    }
    /// <summary>
    /// Writes the text, height and colors into the prefab itself and only then clones it under
    /// screen. Every setting must therefore be made before Instantiate, and it stays on the prefab
    /// for the next call unless overwritten. The placeholder argument becomes the field's starting
    /// text.
    /// </summary>
    public TMP_InputField InstantiateInput(string deutsch, string englisch, float height = 45, string placeholder = "") {
        label.text = LanguageManager.SetText(deutsch, englisch).Replace("<sm>", "<smallcaps>").Replace("</sm>", "</smallcaps>");
        label.GetComponent<RectTransform>().sizeDelta = new Vector2(0, height);
        label.color = AppearanceManager.SetColor(Color.black, Color.white);
        input.text = placeholder;

        foreach (TextMeshProUGUI text in input.GetComponentsInChildren<TextMeshProUGUI>()) {
            text.color = AppearanceManager.SetColor(Color.black, Color.white);
        }

        // Each state keeps its current alpha and only its RGB is replaced through
        // AppearanceManager.SetColor, so transparency set on the prefab survives.
        input.colors = new ColorBlock() {
            normalColor = AppearanceManager.SetColor(new Color(0, 0, 0, input.colors.normalColor.a), new Color(1, 1, 1, input.colors.normalColor.a)),
            highlightedColor = AppearanceManager.SetColor(new Color(0, 0, 0, input.colors.highlightedColor.a), new Color(1, 1, 1, input.colors.highlightedColor.a)),
            pressedColor = AppearanceManager.SetColor(new Color(0, 0, 0, input.colors.pressedColor.a), new Color(1, 1, 1, input.colors.pressedColor.a)),
            selectedColor = AppearanceManager.SetColor(new Color(0, 0, 0, input.colors.selectedColor.a), new Color(1, 1, 1, input.colors.selectedColor.a)),
            disabledColor = AppearanceManager.SetColor(new Color(0, 0, 0, input.colors.disabledColor.a), new Color(1, 1, 1, input.colors.disabledColor.a)),
            fadeDuration = input.colors.fadeDuration,
            colorMultiplier = input.colors.colorMultiplier
        };

        return Object.Instantiate(input, screen);
    }

    public GameObject InstantiateGameobject(GameObject obj) {
        return Object.Instantiate(obj, screen);
    }

    public IEnumerator RefreshLayouts() {
        // The title is turned off and turned back on after WaitForEndOfFrame, so it goes through
        // its disable and enable once more after the screen has been rebuilt.
        title.gameObject.SetActive(false);
        yield return new WaitForEndOfFrame();
        title.gameObject.SetActive(true);
    }
}
