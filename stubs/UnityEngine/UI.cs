// Stand-in for the Unity engine (no renderer, no sound device): the uGUI components the game uses, as plain state.
// Clicks and edits come from the host, which calls the scene-wired handlers itself; Slider and Scrollbar call their
// host-wired onValueChanged when a set changes the clamped value.
using System;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        Sprite _override;

        public Sprite sprite { get; set; }

        // What is shown: the override when there is one, else the Image's own sprite (as in Unity).
        public Sprite overrideSprite
        {
            get => _override ? _override : sprite;
            set => _override = value;
        }
    }

    public class Text : MaskableGraphic
    {
        string _text = "";

        public string text { get => _text; set => _text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public Font font { get; set; } = Font.Default;
    }

    public class Selectable : UIBehaviour
    {
        // Host-facing: the last Selectable whose Select() was called (the EventSystem's selection).
        public static Selectable current { get; internal set; }

        public bool interactable { get; set; } = true;
        public Image image => GetComponent<Image>();
        public void Select() => current = this;
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
        // Host-wired and host-invoked (the scene's end-edit event).
        public Action<string> onEndEdit;
    }

    public class Slider : Selectable
    {
        float _value, _min, _max = 1f;
        public Action<float> onValueChanged;

        public float minValue { get => _min; set { _min = value; Set(_value); } }
        public float maxValue { get => _max; set { _max = value; Set(_value); } }
        public float value { get => _value; set => Set(value); }

        void Set(float v)
        {
            v = Math.Clamp(v, Math.Min(_min, _max), Math.Max(_min, _max));
            if (v == _value) return;
            _value = v;
            onValueChanged?.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        float _value, _size = 0.2f;
        public Action<float> onValueChanged;

        public float size { get => _size; set => _size = Math.Clamp(value, 0f, 1f); }

        public float value
        {
            get => _value;
            set
            {
                float v = Math.Clamp(value, 0f, 1f);
                if (v == _value) return;
                _value = v;
                onValueChanged?.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
