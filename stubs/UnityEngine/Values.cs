// Stand-in for the Unity engine (no renderer, no sound device): value types, enums and attributes the game uses.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct Rect
    {
        public float x { get; set; }
        public float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        /// <summary>
        /// Prints only width and height; Unity's Resolution also appends the refresh rate after an
        /// @.
        /// </summary>
        public override string ToString() => $"{width} x {height}";
    }

    public struct CharacterInfo
    {
        public int advance { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal string _state;
        public bool IsName(string name) => !string.IsNullOrEmpty(_state) && (name == "Base Layer." + _state || name == _state);
    }

    /// <summary>
    /// Only Floor is given here, while Unity's Mathf has many more members; Floor itself gives the
    /// same result as Unity's.
    /// </summary>
    public struct Mathf
    {
        public static float Floor(float f) => (float)Math.Floor(f);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    // Unity's numeric values; the letters, digits, arrows and F keys are there so a host can parse key names.
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
    }

    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2 }

    public enum SystemLanguage { Chinese = 6, English = 10, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41 }

    public enum FontStyle { Normal = 0 }

    public enum TextureFormat { RGBA32 = 4 }

    public enum AudioType { OGGVORBIS = 14 }
}
