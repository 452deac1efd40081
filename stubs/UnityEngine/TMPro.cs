// Stand-in for TextMeshPro (TMPro) in Unity: texts, input fields and dropdowns as the project's scripts call them.
// Values fire onValueChanged when they change; an input field is focused while it is the selected object.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text { get; set; } = string.Empty;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        string current = string.Empty;
        int caret;
        public bool readOnly;
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        /// <summary>
        /// Fires onValueChanged on a change; the caret stays where it was, within the text.
        /// </summary>
        public string text
        {
            get { return current; }
            set
            {
                value = value ?? string.Empty;
                if (current == value)
                    return;
                current = value;
                caret = Math.Min(caret, value.Length);
                onValueChanged.Invoke(value);
            }
        }

        public int caretPosition
        {
            get { return caret; }
            set { caret = Math.Max(0, Math.Min(value, current.Length)); }
        }

        public bool isFocused
        {
            get { return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject; }
        }

        public void ActivateInputField()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public void ForceLabelUpdate()
        {
        }

        /// <summary>
        /// Host: the user selects the field and types this text, the caret after it.
        /// </summary>
        public void Type(string typed)
        {
            ActivateInputField();
            if (readOnly || !interactable)
                return;
            current = typed;
            caret = typed.Length;
            onValueChanged.Invoke(typed);
        }
    }

    public class TMP_Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        int current;
        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get { return current; }
            set
            {
                if (current == value)
                    return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
        }

        public void AddOptions(List<OptionData> optionList)
        {
            options.AddRange(optionList);
        }
    }
}
