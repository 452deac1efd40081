/*
 * Shows a hover label: entering creates one copy of MainManager's descriptionScreen at the
 * pointer, under the first Canvas found, with text for the current language; exiting destroys it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameobjectDescription : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public string txtDeutsch;
    public string txtEnglisch;
    private GameObject label;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(label != null) { return; }

        label = Instantiate(FindObjectOfType<MainManager>().descriptionScreen, eventData.position, Quaternion.identity, FindObjectOfType<Canvas>().transform);
        label.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = LanguageManager.SetText(txtDeutsch, txtEnglisch);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // The label is kept when the exit is reported exactly at the label's own position.
        if(label == null || eventData.position == new Vector2(label.transform.position.x, label.transform.position.y)) { return; }
        Destroy(label);
    }
}
