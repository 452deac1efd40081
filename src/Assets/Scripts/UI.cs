/*
 * Scroll-wheel zoom for the object it sits on. Each scroll step adds scrollDelta.y times zoomSpeed
 * to every axis of the local scale, clamped per axis between the scale captured in Awake and
 * maxZoom times that scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UI : MonoBehaviour, IScrollHandler
{
    private Vector3 initialScale;
    private void Awake()
    {
        initialScale = transform.localScale;
    }

    [SerializeField] private float zoomSpeed = .1f;
    [SerializeField] private float maxZoom = 10f;

    public void OnScroll(PointerEventData eventData)
    {
        Vector3 deltaScale = Vector3.one * (eventData.scrollDelta.y * zoomSpeed);
        Vector3 desiredScale = transform.localScale + deltaScale;

        desiredScale = ClampDesiredScale(desiredScale);

        transform.localScale = desiredScale;
    }

    private Vector3 ClampDesiredScale(Vector3 desiredScale)
    {
        // With the defaults and a starting scale of 1, one step up gives 1.1, scrolling down never
        // goes below 1, and 10 is the cap.
        desiredScale = Vector3.Max(initialScale, desiredScale);
        desiredScale = Vector3.Min(initialScale * maxZoom, desiredScale);
        return desiredScale;
    }
}
