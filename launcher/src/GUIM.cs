/*
 * Draws the launcher's text and textures through one shared GUIStyle that Init creates, so Init
 * must run before DrawText or CalcSize. DrawText takes its colour from a table indexed by a
 * BaseColor value and sets the content colour back to white afterwards. HideButton reports a click
 * inside a rect without drawing anything.
 */
using UnityEngine;

// The launcher's drawing helpers: text in its colours, tiled pictures and invisible buttons.
public static class GUIM
{
    static GUIStyle style;
    static Color[] colors;

    public static void Init()
    {
        style = new GUIStyle();
        // in the order of BaseColor
        colors = new Color[]
        {
            new Color(0f, 0f, 0f, 1f), new Color(1f, 1f, 1f, 1f), new Color(0.9f, 0.2f, 0.2f, 1f),
            new Color(0.25f, 0.7f, 0.3f, 1f), new Color(0.16f, 0.5f, 0.85f, 1f), new Color(1f, 0.85f, 0.2f, 1f),
            new Color(0.5f, 0.5f, 0.5f, 1f), new Color(0.95f, 0.55f, 0.1f, 1f), new Color(0.1f, 0.1f, 0.1f, 1f),
            new Color(0.75f, 0.75f, 0.75f, 1f), new Color(0.85f, 0.85f, 0.85f, 1f), new Color(0.3f, 0.65f, 1f, 1f),
            new Color(1f, 1f, 1f, 0.6f)
        };
    }

    public static void DrawTiled(Rect r, Texture2D texture)
    {
        // The texture coordinates measure r in texture sizes. For example, a 200 by 100 rect over
        // a 50 by 50 texture gives coordinates 4 by 2.
        GUI.DrawTextureWithTexCoords(r, texture, new Rect(0, 0, r.width / texture.width, r.height / texture.height));
    }

    public static void DrawText(Rect r, string text, TextAnchor anchor, BaseColor color, int font, int size, bool shadow)
    {
        style.alignment = anchor;
        style.fontSize = size;
        // The cast indexes the 13-entry colour table, so a BaseColor value past its end throws.
        GUI.contentColor = colors[(int)color];
        GUI.Label(r, text, style);
        GUI.contentColor = Color.white;
    }

    public static Vector2 CalcSize(string text, int font, int size)
    {
        style.fontSize = size;
        return style.CalcSize(new GUIContent(text));
    }

    public static bool Contains(Rect r)
    {
        return r.Contains(Event.current.mousePosition);
    }

    public static bool HideButton(Rect r)
    {
        // This is only true during the MouseDown event, so it gives false in every repaint pass.
        return Event.current.type == EventType.MouseDown && Contains(r);
    }
}
