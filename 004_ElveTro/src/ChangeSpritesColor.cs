/*
 * Gives every SpriteRenderer found on this object and its children the same color, looking the
 * renderers up again on each call.
 */
using UnityEngine;

public class ChangeSpritesColor : MonoBehaviour
{
    public void SetColor(Color color)
    {
        SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
        foreach(SpriteRenderer sprite in sprites)
        {
            sprite.color = color;
        }
    }
}
