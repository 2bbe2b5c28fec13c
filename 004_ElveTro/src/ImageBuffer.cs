/*
 * A lazily built lookup of sprites and textures by string id. It is filled once from the
 * ImageBufferData asset in the SGContainer, on first use of either getter.
 */
using UnityEngine;
using System.Collections.Generic;

public class ImageBuffer
{
    private static ImageBuffer _instance;
    private static ImageBuffer instance
    {
        get
        {
            // The first access creates the instance and runs OnInit; later changes to the asset's
            // lists are not picked up.
            if (_instance == null)
            {
                _instance = new ImageBuffer();
                _instance.OnInit();
            }
            return _instance;
        }
    }


    Dictionary<string, Sprite> buffer;
    Dictionary<string, Texture2D> buffer_tex;

    void OnInit()
    {
        var container = SGContainer.Get<ImageBufferData>();
        buffer = new Dictionary<string, Sprite>();
        foreach (var image in container.Images)
        {
            // When ids repeat, the first entry wins and later duplicates are skipped instead of
            // throwing.
            if (!buffer.ContainsKey(image.id))
            {
                buffer.Add(image.id, image.sprite);
            }
        }
        buffer_tex = new Dictionary<string, Texture2D>();
        foreach (var tex in container.Textures)
        {
            if (!buffer_tex.ContainsKey(tex.id))
            {
                buffer_tex.Add(tex.id, tex.texture);
            }
        }
    }

    public static Sprite GetSprite(string id)
    {
        // An unknown id returns null, while a null id makes the dictionary throw
        // ArgumentNullException.
        if (instance.buffer.TryGetValue(id, out Sprite sprite))
        {
            return sprite;
        }
        else
        {
            return null;
        }
    }

    public static Texture2D GetTexture(string id)
    {
        if (instance.buffer_tex.TryGetValue(id, out Texture2D tex))
        {
            return tex;
        }
        else
        {
            return null;
        }
    }

}
