// Stand-ins for the three colour helpers the game took from a colour-picker package: HSBColor
// (hue/saturation/brightness and Color), HexColorField (RRGGBBAA text and Color) and ColorPicker
// (CurrentColor; setting it raises onValueChanged). Own code, written from the game's calls.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

public struct HSBColor
{
    public float h, s, b, a;

    public HSBColor(float h, float s, float b, float a)
    {
        this.h = h; this.s = s; this.b = b; this.a = a;
    }

    public Color ToColor()
    {
        float hue = (h % 1f + 1f) % 1f * 6f;
        int sector = (int)Math.Floor(hue) % 6;
        float f = hue - (float)Math.Floor(hue);
        float p = b * (1 - s), q = b * (1 - s * f), t = b * (1 - s * (1 - f));
        switch (sector)
        {
            case 0: return new Color(b, t, p, a);
            case 1: return new Color(q, b, p, a);
            case 2: return new Color(p, b, t, a);
            case 3: return new Color(p, q, b, a);
            case 4: return new Color(t, p, b, a);
            default: return new Color(b, p, q, a);
        }
    }

    public static HSBColor FromColor(Color c)
    {
        float max = Math.Max(c.r, Math.Max(c.g, c.b)), min = Math.Min(c.r, Math.Min(c.g, c.b));
        float d = max - min, hue = 0;
        if (d > 0)
        {
            if (max == c.r) hue = ((c.g - c.b) / d) % 6f;
            else if (max == c.g) hue = (c.b - c.r) / d + 2f;
            else hue = (c.r - c.g) / d + 4f;
            hue = (hue / 6f + 1f) % 1f;
        }
        return new HSBColor(hue, max > 0 ? d / max : 0, max, c.a);
    }
}

public class HexColorField : MonoBehaviour
{
    public static bool HexToColor(string hex, out Color color)
    {
        uint value;
        if (hex != null && (hex.Length == 6 || hex.Length == 8) && uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
        {
            if (hex.Length == 6) value = (value << 8) | 0xFF;
            color = new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
            return true;
        }
        color = new Color();
        return false;
    }

    public static string ColorToHexWithAlpha(Color32 color)
    {
        return color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2") + color.a.ToString("X2");
    }
}

public class ColorPicker : MonoBehaviour
{
    public class ColorChangedEvent : UnityEvent<Color> { }
    public ColorChangedEvent onValueChanged = new ColorChangedEvent();
    Color color;

    public Color CurrentColor
    {
        get { return color; }
        set
        {
            color = value;
            onValueChanged.Invoke(value);
        }
    }
}
