/*
 * Plays a custom splash slideshow from files in StreamingAssets. Start reads splashes.txt from the
 * logo folder, or from the splash folder when logo is absent, and loads each listed PNG as a
 * sprite. It adds up the slide times and hands the total to SplashScreenControl, so the scene
 * change follows the last slide. ChangeSprite then steps through the slides, each scheduled by its
 * own time.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using ElveTro.UI;
using ElveTro.Common.Json;
using System;

public class SplashScreenVariants : MonoBehaviour
{

    [SerializeField] GameObject objectEmpty;
    [SerializeField] GameObject objectBFG;
    [SerializeField] GameObject objectBFGDisable;
    [SerializeField] GameObject objectBFGInvoke;
    [SerializeField] GameObject objectGH;
    [SerializeField] GameObject objectIwin;
    [SerializeField] SpriteRenderer objectCustom;
    [SerializeField] SplashDialog messageDialog;
    [SerializeField] SplashScreenControl control;
    /// <summary>
    /// Index of the slide currently shown in objectCustom.
    /// </summary>
    private int number = 0;
    /// <summary>
    /// Sum of all slide times in seconds, used as the delay before the scene change.
    /// </summary>
    private float delay = 0;

    private List<SplashInfo> splashInfos;

    private List<Sprite> sprites = new List<Sprite>();

    void Start()
    {
        objectCustom.gameObject.SetActive(true);
        var customLogo = "logo";
        var customSplash = "splash";
        // Paths are joined with the platform's separator.
        string pathChar = Path.DirectorySeparatorChar.ToString();

        //get sprites
        //logo popup
        var pathLogoLvl = Path.Combine(Application.streamingAssetsPath + pathChar + customLogo);

        // The logo folder takes priority, and the splash folder is read only when logo does not
        // exist.
        if (Directory.Exists(pathLogoLvl))
        {
            splashInfos = new List<SplashInfo>();

            try
            {
                var info = File.ReadAllText(Path.Combine(pathLogoLvl + pathChar, "splashes.txt"));
                // A missing splashes.txt or a parse failure is only logged. The later code then
                // sees an empty sprite list, or null splashInfos.
                splashInfos = SerializeHelper.Deserialize<List<SplashInfo>>(info);

                foreach (var item in splashInfos)
                {
                    sprites.Add(LoadPNG(pathLogoLvl + pathChar + item.pic));
                    // Slide times add up, so times 2 and 3 give a total delay of 5.
                    delay += item.time;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
        else
        {
            var pathSplash = Path.Combine(Application.streamingAssetsPath + pathChar + customSplash);

            if (Directory.Exists(pathSplash))
            {
                splashInfos = new List<SplashInfo>();

                try
                {
                    var info = File.ReadAllText(Path.Combine(pathSplash + pathChar, "splashes.txt"));
                    splashInfos = SerializeHelper.Deserialize<List<SplashInfo>>(info);

                    foreach (var item in splashInfos)
                    {
                        sprites.Add(LoadPNG(pathSplash + pathChar + item.pic));
                        delay += item.time;
                    }
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                }
            }
        }


        // The scene switch is scheduled for the total of all slide times, so it comes only after
        // every slide has had its turn.
        control.DoStartCustom(delay);
        objectCustom.sprite = sprites[number];

        // The first slide's own time schedules the first advance.
        Invoke(nameof(ChangeSprite), splashInfos[number].time);
    }

    private void DoBFGAnimation()
    {
        objectBFGDisable.SetActive(false);
        objectBFGInvoke.SetActive(true);
    }

    /// <summary>
    /// Advances one slide per call and reschedules with the new slide's time. After the last slide
    /// nothing more is scheduled, so it stays until the scene changes. With times 2 and 3, slide 1
    /// appears at 2 s and the scene loads at 5 s.
    /// </summary>
    private void ChangeSprite()
    {
        if (number < sprites.Count - 1)
        {
            number++;
            objectCustom.sprite = sprites[number];
            Invoke(nameof(ChangeSprite), splashInfos[number].time);
        }

    }

    /// <summary>
    /// Returns null when the file is missing, and that null is still added to sprites. LoadImage
    /// resizes the 2x2 texture to the PNG's size, and the sprite covers the whole image with a
    /// bottom-left pivot and 100 pixels per unit.
    /// </summary>
    private static Sprite LoadPNG(string filePath)
    {
        Sprite sprite = null;

        if (File.Exists(filePath))
        {
            byte[] fileData = File.ReadAllBytes(filePath);
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(fileData);
            sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0, 0), 100.0f, 0,
                SpriteMeshType.Tight);
        }

        return sprite;
    }
}

/// <summary>
/// One slide: pic is a file name inside the logo or splash folder, and time is how long the slide
/// stays, in whole seconds.
/// </summary>
public class SplashInfo
{
    public string pic { get; set; }
    public int time { get; set; }

    public SplashInfo(string _pic, int _time)
    {
        pic = _pic;
        time = _time;
    }
}
