// Small helpers for the scene builders: objects, UI objects, buttons, placeholder sprites.
using I2.Loc;
using TMPro;
using UnityEngine;
using MicroUI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Build
    {
        public static GameObject NewObject(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        // A UI object: a RectTransform at (x, y) under the parent, w × h in size.
        public static GameObject NewUi(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            var go = new GameObject(name);
            RectTransform rect = go.AddComponent<RectTransform>();
            if (parent != null)
            {
                rect.SetParent(parent, false);
            }
            rect.anchoredPosition = new Vector2(x, y);
            rect.sizeDelta = new Vector2(w, h);
            return go;
        }

        // The active camera tagged MainCamera (screen and world points map one to one).
        public static Camera NewCamera()
        {
            GameObject go = NewObject("Main Camera");
            go.tag = "MainCamera";
            return go.AddComponent<Camera>();
        }

        // A screen-space canvas centred on the screen and as large as it.
        public static Transform NewCanvas(string name)
        {
            GameObject go = NewUi(name, null, 0, 0, Screen.width, Screen.height);
            go.transform.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            go.AddComponent<Canvas>();
            return go.transform;
        }

        // A blank sprite over a tiny texture, named where the scripts read names.
        public static Sprite NewSprite(string name, int size = 4)
        {
            var texture = new Texture2D(size, size);
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, size, size), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        public static Image NewImage(string name, Transform parent, string spriteName, float x = 0, float y = 0, float w = 100, float h = 100)
        {
            Image image = NewUi(name, parent, x, y, w, h).AddComponent<Image>();
            image.sprite = NewSprite(spriteName);
            return image;
        }

        public static TextMeshProUGUI NewText(string name, Transform parent, string text, float x = 0, float y = 0, float w = 200, float h = 50)
        {
            TextMeshProUGUI label = NewUi(name, parent, x, y, w, h).AddComponent<TextMeshProUGUI>();
            label.text = text;
            return label;
        }

        // A button with an image and, when given, a child label "Text".
        public static Button NewButton(string name, Transform parent, string spriteName, string label, UnityAction onClick, float x = 0, float y = 0, float w = 200, float h = 60)
        {
            Image image = NewImage(name, parent, spriteName, x, y, w, h);
            Button button = image.gameObject.AddComponent<Button>();
            if (label != null)
            {
                NewText("Text", image.transform, label, 0, 0, w, h);
            }
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        // A legacy UI Text (UnityEngine.UI.Text), for the scripts that read one.
        public static Text NewLegacyText(string name, Transform parent, float x = 0, float y = 0, float w = 300, float h = 50)
        {
            return NewUi(name, parent, x, y, w, h).AddComponent<Text>();
        }

        // A closed MicroUIWindow; a modal one makes its BlockPanel backdrop when it wakes.
        public static MicroUIWindow NewWindow(string name, Transform parent, bool modal, float w, float h)
        {
            MicroUIWindow window = NewUi(name, parent, 0, 0, w, h).AddComponent<MicroUIWindow>();
            window.ModalWindow = modal;
            window.ModalBackgroundColor = new Color(0, 0, 0, 0.6f);
            return window;
        }

        // An EventTrigger entry (pointer enter, exit…) calling a method, with or without the event data, as a scene file can.
        public static void On(EventTrigger trigger, EventTriggerType type, UnityAction call)
        {
            On(trigger, type, new Drop<BaseEventData>(call).Invoke);
        }

        public static void On(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> call)
        {
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(call);
            trigger.triggers.Add(entry);
        }

        // A persistent call with a fixed argument, as a scene file wires one on a button.
        public sealed class Call<T>
        {
            private readonly UnityAction<T> _target;
            private readonly T _value;

            public Call(UnityAction<T> target, T value)
            {
                _target = target;
                _value = value;
            }

            public void Invoke()
            {
                _target(_value);
            }
        }

        // A persistent call without the event's argument (a scrollbar or trigger calling a method that takes none).
        public sealed class Drop<T>
        {
            private readonly UnityAction _target;

            public Drop(UnityAction target)
            {
                _target = target;
            }

            public void Invoke(T value)
            {
                _target();
            }
        }

        // A term of I2Languages.csv in the current language, as a Localize component would show it.
        public static string Term(string key)
        {
            return LocalizationManager.GetTermTranslation(key) ?? key;
        }

        // A root that is a prefab from the start: its components never wake.
        public static GameObject NewPrefab(string name, bool ui = true)
        {
            var go = new GameObject(name);
            EngineHost.MakePrefab(go);
            if (ui)
            {
                go.AddComponent<RectTransform>();
            }
            return go;
        }
    }
}
