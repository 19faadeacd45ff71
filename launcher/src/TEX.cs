/*
 * Init builds named 1 by 1 textures of fixed colours and keeps five of them in static fields.
 * GetTextureByName looks the textures up by those names, so Init has to run first.
 */
using System.Collections.Generic;
using UnityEngine;

// The launcher's solid colour textures.
public static class TEX
{
    public static Texture2D tGray0;
    public static Texture2D tGray_;
    public static Texture2D tGray1;
    public static Texture2D tBlue2;
    public static Texture2D tBlack;
    /// <summary>
    /// Keyed by the names passed to Add. A repeated name replaces the earlier texture.
    /// </summary>
    static Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

    public static void Init()
    {
        Add("blue", new Color(0.16f, 0.5f, 0.85f, 1f));
        Add("orange", new Color(0.95f, 0.55f, 0.1f, 1f));
        Add("green", new Color(0.25f, 0.7f, 0.3f, 1f));
        Add("gray", new Color(0.3f, 0.3f, 0.3f, 1f));
        Add("whitehover", new Color(1f, 1f, 1f, 0.15f));
        tGray0 = Add("gray0", new Color(0.15f, 0.15f, 0.15f, 1f));
        tGray_ = Add("gray_", new Color(0.2f, 0.2f, 0.2f, 1f));
        tGray1 = Add("gray1", new Color(0.35f, 0.35f, 0.35f, 1f));
        tBlue2 = Add("blue2", new Color(0.3f, 0.65f, 1f, 1f));
        tBlack = Add("black", new Color(0f, 0f, 0f, 1f));
    }

    /// <summary>
    /// Builds one texture, registers it under name and returns it so Init can also keep it in a
    /// field.
    /// </summary>
    static Texture2D Add(string name, Color color)
    {
        Texture2D texture = new Texture2D(1, 1);
        texture.name = name;
        texture.SetPixel(0, 0, color);
        texture.Apply();
        textures[name] = texture;
        return texture;
    }

    public static Texture2D GetTextureByName(string name)
    {
        // An unknown name, or any call before Init, throws KeyNotFoundException.
        return textures[name];
    }
}
