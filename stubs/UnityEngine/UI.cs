// Stand-in for Unity's UI (UnityEngine.UI, CanvasGroup): components that only hold their values.
using System.Globalization;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        internal override string Describe() { return "alpha: " + UI.Graphic.F(alpha); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        internal static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        internal override string Describe() { return "text: \"" + text + "\""; }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float _fillAmount = 1;
        public float fillAmount { get { return _fillAmount; } set { _fillAmount = Mathf.Clamp01(value); } }

        internal override string Describe()
        {
            string s = enabled ? null : "(disabled)";
            if (_fillAmount < 1) s = (s == null ? "" : s + " ") + "fill: " + F(_fillAmount);
            if (sprite != null) s = (s == null ? "" : s + " ") + "sprite: " + sprite.name;
            if (color != Color.white) s = (s == null ? "" : s + " ") + "color: " + string.Join(",", F(color.r), F(color.g), F(color.b), F(color.a));
            return s;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        internal override string Describe() { return texture == null ? null : "texture: " + texture.name; }
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        internal override string Describe() { return interactable ? null : "(not interactable)"; }
    }

    public class Scrollbar : Selectable
    {
        float _size = 0.2f, _value;
        public float size { get { return _size; } set { _size = Mathf.Clamp01(value); } }
        public float value { get { return _value; } set { _value = Mathf.Clamp01(value); } }
        internal override string Describe() { return "size: " + Graphic.F(_size) + " value: " + Graphic.F(_value); }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Stores any string as given; Unity's InputField also applies its character limit and
        /// content validation on set.
        /// </summary>
        public string text { get; set; } = "";
        internal override string Describe() { return "input: \"" + text + "\""; }
    }
}
