// Stand-in for TextMesh Pro (TMPro): TMP_Text, TextMeshProUGUI, TMP_InputField (kept values; nothing drawn).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";
        public int pageToDisplay = 1;
        public Material fontSharedMaterial;
        public Color32 faceColor = new Color32(255, 255, 255, 255);

        public virtual string text
        {
            get => _text;
            set => _text = value;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    // Focused by ActivateInputField, selection or a click; Return or keypad Enter while focused ends the edit.
    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string _text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();

        public bool isFocused { get; private set; }

        public string text
        {
            get => _text;
            // Setting text raises no change event here, unlike TextMesh Pro's field, which fires
            // onValueChanged.
            set => _text = value ?? "";
        }

        public void ActivateInputField()
        {
            // Focus is taken at once here, whereas TextMesh Pro's field only activates on its next
            // update.
            isFocused = true;
            Select();
        }

        public void DeactivateInputField()
        {
            if (!isFocused)
            {
                return;
            }
            isFocused = false;
            onEndEdit.Invoke(_text);
        }

        // A left click focuses it again after an edit ended while it stayed selected.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            isFocused = true;
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected virtual void Update()
        {
            if (isFocused && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
            {
                DeactivateInputField();
            }
        }
    }
}
