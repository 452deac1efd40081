using UnityEngine;
using UnityEngine.UI;

public class AppearanceManager : MonoBehaviour
{
    /// <summary>
    /// The mode the scene shows. The scene is built light.
    /// </summary>
    public static AccountManager.AppearanceMode selectedAppearanceMode = AccountManager.AppearanceMode.light;

    /// <summary>
    /// Brings the scene to the appearance of the settings by inverting the colors of every Appearance element.
    /// </summary>
    public void SetAppearance()
    {
        AccountManager.AppearanceMode appearance = AccountManager.settings.userdata.appearance;
        if (appearance == selectedAppearanceMode)
            return;

        foreach (Appearance_Button bt in Resources.FindObjectsOfTypeAll<Appearance_Button>()) bt.ChangeColor();
        foreach (Appearance_Image im in Resources.FindObjectsOfTypeAll<Appearance_Image>()) im.ChangeColor();
        foreach (Appearance_Text txt in Resources.FindObjectsOfTypeAll<Appearance_Text>()) txt.ChangeColor();
        foreach (Appearance_Toggle tg in Resources.FindObjectsOfTypeAll<Appearance_Toggle>()) tg.ChangeColor();
        selectedAppearanceMode = appearance;
    }

    /// <summary>
    /// Inverts r, g and b around difference. Doesn't touch alpha.
    /// </summary>
    public static Color InvertColor(Color color, float difference = 1)
    {
        return new Color(difference - color.r, difference - color.g, difference - color.b, color.a);
    }

    public static ColorBlock InverseColorBlock(ColorBlock colors)
    {
        colors.normalColor = InvertColor(colors.normalColor);
        colors.highlightedColor = InvertColor(colors.highlightedColor);
        colors.pressedColor = InvertColor(colors.pressedColor);
        colors.selectedColor = InvertColor(colors.selectedColor);
        colors.disabledColor = InvertColor(colors.disabledColor);
        return colors;
    }

    public static Sprite SetSprite(Sprite light, Sprite dark)
    {
        return AccountManager.settings.userdata.appearance == AccountManager.AppearanceMode.dark ? dark : light;
    }

    public static Color SetColor(Color light, Color dark)
    {
        return AccountManager.settings.userdata.appearance == AccountManager.AppearanceMode.dark ? dark : light;
    }
}
