// Stands in for Unity's UI module (UnityEngine.UI): only the members that the scripts and the start call.
using System;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Text : Component
    {
        public string text = string.Empty;
        public Color color;
    }

    public class Button : Component
    {
        public Action onClick;
    }
}
