/*
 * Holds the inspector references for an upper-school course planner: toggles grouped by header for
 * the two advanced-course choices, droppable subjects, music or art, replacement subjects, profile
 * and second foreign language, plus three screens. The class declares no methods, so nothing in it
 * reads or changes these fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class OberstufenManager : MonoBehaviour
{
    [Header("LK1")]
    public Toggle tg_mathe;
    public Toggle tg_deutsch;

    [Header("LK2")]
    public Toggle tg_english;
    public Toggle tg_physik;
    public Toggle tg_bio;
    public Toggle tg_geschichte;

    [Header("Abwählbar")]
    public Toggle tg_fremdsprache;
    public Toggle tg_englisch_abwählbar;
    public Toggle tg_physik_abwählbar;
    public Toggle tg_chemie_abwählbar;
    public Toggle tg_bio_abwählbar;

    [Header("Musik/Kunst")]
    public Toggle tg_musik;
    public Toggle tg_kunst;

    [Header("Ersatz - Info")]
    public Toggle tg_geo_info;
    public Toggle tg_grw_info;

    [Header("Ersatz - Astro")]
    public Toggle tg_geo_astro;
    public Toggle tg_physik_astro;
    public Toggle tg_bio_astro;
    public Toggle tg_chemie_astro;
    public Toggle tg_grw_astro;

    [Header("Ersatz - Sprache")]
    public Toggle tg_geo_sprachen;
    public Toggle tg_grw_sprachen;

    [Header("Profil")]
    public Toggle tg_nawi;
    public Toggle tg_gewi;
    public Toggle tg_kuepro;

    [Header("2. Fremdsprache")]
    public Toggle tg_franzoesisch2;
    public Toggle tg_russisch2;
    public Toggle tg_latein2;

    /// <summary>
    /// These selection flags start true, while is_info and is_astro take the bool default false.
    /// </summary>
    private bool is_fremdsprache = true;
    private bool is_englisch_as_gk = true;
    private bool is_musik = true;
    private bool is_kunst = true;

    private bool is_grw = true, is_geo = true, is_bio_as_gk = true, is_physik_as_gk = true, is_chemie = true;
    private bool is_grw_info = true, is_geo_info = true;
    private bool is_info, is_astro;

    [Header("Screens")]
    public GameObject screen_ersatz_sprache;
    public GameObject screen_schaubild_ende;
    public GameObject screen_profil;
}
