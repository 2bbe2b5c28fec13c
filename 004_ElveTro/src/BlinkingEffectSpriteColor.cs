/*
 * Makes this object's sprite blink between two inspector colors for a set number of cycles. Awake
 * caches the SpriteRenderer and builds a ColorLerp from the delay, so StartBlink must come after
 * Awake.
 */
using System.Collections;
using UnityEngine;
using ElveTro.Common;

public class BlinkingEffectSpriteColor : MonoBehaviour
{
    [SerializeField]
    private int cycles = 3;
    [SerializeField]
    private float delay = 1;
    [SerializeField]
    private Color startColor;
    [SerializeField]
    private Color endColor;

    private SpriteRenderer spriteRenderer;
    private ColorLerp colorLerp;

    private void Awake()
    {
        this.spriteRenderer = GetComponent<SpriteRenderer>();
        this.colorLerp = new ColorLerp(this.delay);
    }

    public void StartBlink()
    {
        StartCoroutine(this.BlinkProcess());
    }

    private IEnumerator BlinkProcess()
    {
        // Each cycle sets the end color and waits, then sets the start color and waits. With
        // cycles 3 and delay 1 a blink lasts 6 seconds, and cycles of 0 or less end at once.
        for (int i = 0; i < this.cycles; i++)
        {
            this.colorLerp.SetColor(this.spriteRenderer, this.endColor);
            yield return new WaitForSeconds(this.delay);
            this.colorLerp.SetColor(this.spriteRenderer, this.startColor);
            yield return new WaitForSeconds(this.delay);
        }
    }
}
