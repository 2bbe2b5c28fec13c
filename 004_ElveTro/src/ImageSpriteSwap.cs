using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one of its sprites on the Image (for the level stars: 0 = empty, 1 = filled).
/// </summary>
public class ImageSpriteSwap : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private Sprite[] sprites;

    public void Swap(int index)
    {
        image.sprite = sprites[index];
    }
}
