/*
 * Answers OnMissingResources messages with a timed color blink on the SpriteRenderer, using the
 * blocked color pair when the message carries true. For duration seconds the color ping-pongs
 * between the pair. A second timed action then fades from the last color back to startColor over
 * 0.5 / intensity seconds. A new blink first cancels both timers and resets to startColor, so
 * blinks never overlap.
 */
using UnityEngine;
using ElveTro.Common.Times;

public class HighlightAsSourceEffect : MonoBehaviour
{
    [SerializeField]
    private float duration = 1f;
    [SerializeField]
    private float intensity = 3f;
    [SerializeField]
    private Color startColor = Color.white;
    [SerializeField]
    private Color blinkColor = Color.gray;
    [SerializeField]
    private Color blockedStartColor = Color.red;
    [SerializeField]
    private Color blockedBlinkColor = new Color(0.7075472f, 0.3571111f, 0.3571111f);

    private SpriteRenderer spriteRenderer;

    private TimeActionAlterable actionAlterable;
    private TimeActionAlterable actionBackAlterable;

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

    }

    private void OnMissingResources(object data)
    {
        if ((bool)data)
        {
            // A fully transparent sprite is left alone, since the blink colors would otherwise
            // make it visible.
            if (spriteRenderer.color.a != 0)
            {
                StartBlink(blockedStartColor, blockedBlinkColor);
            }
        }
        else
        {
            if (spriteRenderer.color.a != 0)
            {
                StartBlink(startColor, blinkColor);
            }
        }
    }

    private void StartBlink(Color startColor, Color blinkColor)
    {
        if (actionAlterable != null && !actionAlterable.IsCanceled)
        {
            // Uses the field this.startColor because the parameters shadow the fields. Resetting
            // to the base color keeps an interrupted blink from leaving a tinted sprite.
            spriteRenderer.color = this.startColor;
            actionAlterable.Cancel();
        }
        if (actionBackAlterable != null && !actionBackAlterable.IsCanceled)
        {
            spriteRenderer.color = this.startColor;
            actionBackAlterable.Cancel();
        }

        actionAlterable = TimeManager.PutTimeActionAlterable(duration, (p) =>
        {
            // The phase comes from Time.time, not from when the blink began, so each blink starts
            // at an arbitrary point. With intensity 3 one full swing takes 2/3 s, which gives
            // about 1.5 swings in the default 1 s.
            float time = Mathf.PingPong(Time.time * intensity, 1);
            spriteRenderer.color = Color.Lerp(startColor, blinkColor, time);
        }
        , () =>
        {
            // Captured once so the fade lerps from a fixed color, not from the color it is
            // changing.
            var currentColor = spriteRenderer.color;
            // With the default intensity 3, the fade lasts about 0.167 s, which is half of one
            // ping-pong leg.
            actionBackAlterable = TimeManager.PutTimeActionAlterable(0.5f / intensity, (p)=>
            {
                spriteRenderer.color = Color.Lerp(currentColor, this.startColor, p);
            },
            () =>
            {
                spriteRenderer.color = this.startColor;
            });
        }
        );

    }
}
