/*
 * An inspector-edited asset that pairs string ids with sprites and with textures; ImageBuffer
 * reads both lists once to build its lookups.
 */
using SYROVIO.Container;
using System.Collections.Generic;
using UnityEngine;
using ElveTro;

[System.Serializable]
public class ImageData
{
    public string id;
    public Sprite sprite;
}

[System.Serializable]
public class TextureData
{
    public string id;
    public Texture2D texture;
}


[CreateAssetMenu(fileName = "ImageBufferData", menuName = "ZENRITRO Engine/Image Buffer Data")]
public class ImageBufferData : ScriptableObject, IContainerObject
{
    /// <summary>
    /// The getters return the serialized lists themselves, so callers can change their contents.
    /// </summary>
    public List<ImageData> Images { get { return images; } }
    public List<TextureData> Textures { get { return textures; } }

    [SerializeField] private List<ImageData> images = new List<ImageData>();
    [SerializeField] private List<TextureData> textures = new List<TextureData>();

}
