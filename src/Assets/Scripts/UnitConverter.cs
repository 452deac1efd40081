/*
 * Converts lengths, areas, volumes and speeds between units. Each converter works in two steps.
 * The first switch turns the value into the category's base unit (metres, square metres, cubic
 * metres, metres per second) and stores it in a static field. The second switch scales that field
 * into the target unit. The string arrays hold display names in the same order as the matching
 * enums, so index i of each array labels enum value i. The expression-bodied arrays are rebuilt on
 * each read and pick up LanguageManager's current language.
 */
using UnityEngine;

internal class UnitConverter {
    
    public static string[] weg_string_array => new string[] {LanguageManager.SetText("Millimeter", "Millimeters"),LanguageManager.SetText("Zentimeter", "Centimeters"), LanguageManager.SetText("Dezimter", "Decimeter"), "Meter", "Kilometer", LanguageManager.SetText("Nautische Meilen", "Nautic Miles")};
    public static string[] flaeche_string_array => new string[] { LanguageManager.SetText("Quadratmillimeter", "Squar millimeters"), LanguageManager.SetText("Quadratzentimeter", "Square centimeters"), LanguageManager.SetText("Quadratdezimeter", "Square decimeters"), LanguageManager.SetText("Quadratmeter", "Square meters"), LanguageManager.SetText("Quadratkilometer", "Square kilometers") };
    public static string[] volumen_string_array => new string[] { LanguageManager.SetText("Kubikmillimeter", "Cubic millimeter"), LanguageManager.SetText("Kubikzentimeter", "Cubic centimeters"), LanguageManager.SetText("Kubikdezimeter", "Cubic decimeters"), LanguageManager.SetText("Kubikmeter", "Cubic meters"), LanguageManager.SetText("Kubikkilometer", "Cubic kilometers"), LanguageManager.SetText("Milliter", "Milliliters"), LanguageManager.SetText("Zentiliter", "Centiliters"), LanguageManager.SetText("Deziliter", "Deciliters"), LanguageManager.SetText("Liter", "Liters"), LanguageManager.SetText("Hektoliter", "Hectoliters") };
    /// <summary>
    /// Unlike the other arrays, this one is a field created once, since its labels are not
    /// translated.
    /// </summary>
    public static string[] geschwindigkeit_string_array = { "Km/h", "m/s" };
    public static string[] UnitCategories_string_array => new string[] { LanguageManager.SetText("Strecke", "Distance"), LanguageManager.SetText("Fläche", "Area"), LanguageManager.SetText("Volumen", "Volume"), LanguageManager.SetText("Geschwindigkeit", "Velocity") };

    /// <summary>
    /// Enum order must stay aligned with the label arrays above; reordering one without the other
    /// mislabels units.
    /// </summary>
    public enum Weg { mm, cm, dm, m, km, NM }
    public enum Flaeche { Smm, Scm, Sdm, Sm, Skm }
    public enum Volumen { Cmm, Ccm, Cdm, Cm, Ckm, ml, cl, dl, l, hl }
    public enum Geschwindigkeit { kmh, ms}

    public enum UnitCategories { Strecke, Flaeche, Volumen, Geschwindigkeit }

    /// <summary>
    /// These fields hold the intermediate values shared by the converters. For every defined enum
    /// value a converter overwrites its field before reading it, and each call leaves the base-unit
    /// value of its last input behind.
    /// </summary>
    private static double standard_m = 0;
    private static double standard_Square_m = 0;
    private static double standard_Cubic_m = 0;
    private static double standard_Velocity_ms = 0;
    /// <summary>
    /// Example: 5 km becomes 5000 m, then 5000/1852 ≈ 2.7 NM, since a nautical mile counts as 1852
    /// m.
    /// </summary>
    public static double WegConverter(double value, Weg weg_From, Weg weg_To) {
        switch (weg_From) {
            case Weg.m:
                standard_m = value;
                break;
            case Weg.dm:
                standard_m = 0.1 * value;
                break;
            case Weg.cm:
                standard_m = 0.01 * value;
                break;
            case Weg.mm:
                standard_m = 0.001 * value;
                break;
            case Weg.km:
                standard_m = 1000 * value;
                break;
            case Weg.NM:
                standard_m = 1852 * value;
                break;
        }
        switch (weg_To) {
            case Weg.m:
                return standard_m;
            case Weg.mm:
                return standard_m * 1000;
            case Weg.cm:
                return standard_m * 100;
            case Weg.dm:
                return standard_m * 10;
            case Weg.km:
                return standard_m * 0.001;
            case Weg.NM:
                return standard_m / 1852;
        }
        // Reached only when weg_To matches none of the listed cases.
        return 0;
    }
    /// <summary>
    /// Area factors are the squares of the length factors, with 1 m² = 10,000 cm². So 3 dm² becomes
    /// 0.03 m² and then 300 cm².
    /// </summary>
    public static double FlaechenConverter(double value, Flaeche flaeche_From, Flaeche flaeche_To) {
        switch (flaeche_From) {
            case Flaeche.Sm:
                standard_Square_m = value;
                break;
            case Flaeche.Smm:
                standard_Square_m = value / 1000000;
                break;
            case Flaeche.Scm:
                standard_Square_m = 0.0001 * value;
                break;
            case Flaeche.Sdm:
                standard_Square_m = value / 100;
                break;
            case Flaeche.Skm:
                standard_Square_m = 1000000 * value;
                break;
        }
        switch (flaeche_To) {
            case Flaeche.Sm:
                return standard_Square_m;
            case Flaeche.Smm:
                return standard_Square_m * 1000000;
            case Flaeche.Scm:
                return standard_Square_m * 10000;
            case Flaeche.Sdm:
                return standard_Square_m * 100;
            case Flaeche.Skm:
                return standard_Square_m / 1000000;
        }
        return 0;
    }
    /// <summary>
    /// Litre units map onto cubic ones: 1 l = 1 dm³ = 0.001 m³ and 1 hl = 0.1 m³. For 2 l the base
    /// value is 0.002 m³, and converting to ml multiplies by 1,000,000 to give 2000.
    /// </summary>
    public static double VolumenConverter(double value, Volumen volumen_from, Volumen volumen_to) {
        switch (volumen_from) {
            case Volumen.Cm:
                standard_Cubic_m = value;
                break;
            case Volumen.Cmm:
                standard_Cubic_m = value / 1000000000;
                break;
            case Volumen.Ccm:
                standard_Cubic_m = value / 1000000;
                break;
            case Volumen.Cdm:
                standard_Cubic_m = value / 1000;
                break;
            case Volumen.Ckm:
                standard_Cubic_m = 1000000000 * value;
                break;
            case Volumen.l:
                standard_Cubic_m = value / 1000;
                break;
            case Volumen.cl:
                standard_Cubic_m = value / 100000;
                break;
            case Volumen.ml:
                standard_Cubic_m = value / 1000000;
                break;
            case Volumen.dl:
                standard_Cubic_m = value / 10000;
                break;
            case Volumen.hl:
                standard_Cubic_m = value / 10;
                break;
        }
        switch (volumen_to) {
            case Volumen.Cm:
                return standard_Cubic_m;
            case Volumen.Cmm:
                return standard_Cubic_m * 1000000000;
            case Volumen.Ccm:
                return standard_Cubic_m * 1000000;
            case Volumen.Cdm:
                return standard_Cubic_m * 1000;
            case Volumen.Ckm:
                return standard_Cubic_m / 1000000000;
            case Volumen.l:
                return standard_Cubic_m * 1000;
            case Volumen.cl:
                return standard_Cubic_m * 100000;
            case Volumen.ml:
                return standard_Cubic_m * 1000000;
            case Volumen.dl:
                return standard_Cubic_m * 10000;
            case Volumen.hl:
                return standard_Cubic_m * 10;
        }
        return 0;
    }
    /// <summary>
    /// 1 m/s equals 3.6 km/h, so 36 km/h becomes 10 m/s and converts back the same way.
    /// </summary>
    public static double GeschwindigkeitConverter(double value, Geschwindigkeit geschwindigkeit_from, Geschwindigkeit geschwindigkeit_to) {
        switch (geschwindigkeit_from) {
            case Geschwindigkeit.kmh:
                standard_Velocity_ms = value / 3.6;
                break;
            case Geschwindigkeit.ms:
                standard_Velocity_ms = value;
                break;
        }
        switch (geschwindigkeit_to) {
            case Geschwindigkeit.kmh:
                return standard_Velocity_ms * 3.6;
            case Geschwindigkeit.ms:
                return standard_Velocity_ms;
        }
        return 0;
    }
}
