// Stand-in for Unity's UI (UnityEngine.UI), UnityEvents (UnityEngine.Events) and EventSystems, as the project's scripts
// call them: values fire their onValueChanged when they change, Toggles of a ToggleGroup turn the others off,
// the EventSystem knows the selected object and what lies under the pointer. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList())
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color selectedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1, 1, 1),
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    selectedColor = new Color(0.96f, 0.96f, 0.96f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public ToggleGroup group;

        /// <summary>
        /// Fires onValueChanged on a change; turned on in its group, it turns the others of the group off first.
        /// </summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                // Turning a toggle off always succeeds here; in Unity, a group that does not allow
                // switching off keeps its last toggle on.
                on = value;
                if (value && group != null)
                    foreach (Toggle other in group.Toggles())
                        if (other != this)
                            other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : Behaviour
    {
        internal IEnumerable<Toggle> Toggles()
        {
            // Finds only toggles among this object's children that name it as their group; in
            // Unity, toggles register with their group wherever they sit in the hierarchy.
            return GetComponentsInChildren<Toggle>(true).Where(t => t.group == this);
        }

        public Toggle GetFirstActiveToggle()
        {
            return Toggles().FirstOrDefault(t => t.isOn);
        }
    }

    public class Slider : Selectable
    {
        float current;
        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>
        /// Kept within minValue and maxValue, and rounded for a slider of whole numbers.
        /// </summary>
        public float value
        {
            get { return current; }
            set
            {
                value = Math.Max(minValue, Math.Min(maxValue, value));
                if (wholeNumbers)
                    value = (float)Math.Round(value);
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content;
    }

    public class VerticalLayoutGroup : Behaviour
    {
    }

    public class HorizontalLayoutGroup : Behaviour
    {
    }

    public class GridLayoutGroup : Behaviour
    {
        public enum Constraint
        {
            FixedColumnCount
        }

        public Constraint constraint;
        public int constraintCount;
        public Vector2 spacing;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Nothing is laid out here.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IScrollHandler
    {
        void OnScroll(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 scrollDelta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        void Awake()
        {
            current = this;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Only stores the object; Unity also sends deselect and select events to the old and
            // new selection.
            currentSelectedGameObject = selected;
        }

        /// <summary>
        /// The active objects whose rect holds the pointer, the topmost (deepest, last drawn) first.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            // Every active object counts, with or without a Graphic; Unity's GraphicRaycaster only
            // hits graphics marked as raycast targets and sorts them by canvas and depth.
            raycastResults.AddRange(PlayerLoop.objects
                .Select((g, i) => new { g, i, depth = g.SelfAndAncestors().Count() })
                .Where(x => x.g.activeInHierarchy && ((RectTransform)x.g.transform).Contains(eventData.position))
                .OrderByDescending(x => x.depth).ThenByDescending(x => x.i)
                .Select(x => new RaycastResult { gameObject = x.g }));
        }
    }

    /// <summary>
    /// What Unity's input module does with the pointer: enter and exit as it moves, scroll to the object under it.
    /// </summary>
    public static class StandaloneInputModule
    {
        static List<GameObject> hovered = new List<GameObject>();

        internal static void Reset()
        {
            hovered.Clear();
        }

        public static void MovePointer(Vector2 position)
        {
            Input.mousePosition = position;
            var eventData = new PointerEventData(EventSystem.current) { position = position };
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, hits);
            List<GameObject> now = hits.Count == 0 ? new List<GameObject>() : hits[0].gameObject.SelfAndAncestors().ToList();
            foreach (GameObject left in hovered.Except(now).Where(g => g != null))
                foreach (IPointerExitHandler h in left.GetComponents<IPointerExitHandler>())
                    h.OnPointerExit(eventData);
            foreach (GameObject reached in now.Except(hovered))
                foreach (IPointerEnterHandler h in reached.GetComponents<IPointerEnterHandler>())
                    h.OnPointerEnter(eventData);
            hovered = now;
        }

        public static void Scroll(float delta)
        {
            var eventData = new PointerEventData(EventSystem.current) { position = Input.mousePosition, scrollDelta = new Vector2(0, delta) };
            var hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, hits);
            IScrollHandler handler = hits.Select(h => h.gameObject.SelfAndAncestors().Select(g => g.GetComponent<IScrollHandler>()).FirstOrDefault(s => s != null)).FirstOrDefault();
            handler?.OnScroll(eventData);
        }
    }
}
