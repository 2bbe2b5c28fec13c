/*
 * Pulses the sprite's alpha up and back down in repeating cycles. Each cycle lasts a random time
 * from randomTimeInterval and is followed by a random pause from delayInterval before the next
 * one. Only alpha changes; the sprite's RGB stays as it is.
 */
using UnityEngine;
using ElveTro.Common.Times;

public class ChangeAlphaByInterval : MonoBehaviour
{
    [SerializeField]
    private Vector2 randomTimeInterval;
    
    [SerializeField]
    private Vector2 alphaInterval;

    [SerializeField]
    private Vector2 delayInterval;

    private TimeActionAlterable timeAction;
    
    private bool increment = true;

    private SpriteRenderer obj;

    void Start()
    {
        obj = gameObject.GetComponent<SpriteRenderer>();
        
        Invoke("OnNextInterval", 0f);
    }
    
    void OnNextInterval()
    {
        var timeInterval = Random.Range(randomTimeInterval.x, randomTimeInterval.y);
        // The pause is drawn now but used only when this cycle completes.
        float delay = Random.Range(delayInterval.x, delayInterval.y);
        
        timeAction = TimeManager.PutTimeActionAlterable(timeInterval, p =>
        {
            // Alpha rises with p, then mirrors back down, peaking halfway between the bounds; with
            // alphaInterval (0.2, 1), p = 0.25 and p = 0.75 both give 0.4, and p = 0.5 gives 0.6.
            if(p < 0.5f)
            {
                ChangeAlpha(p, alphaInterval.x + (alphaInterval.y - alphaInterval.x) * p);
            } else
            {
                ChangeAlpha(p, alphaInterval.x + (alphaInterval.y - alphaInterval.x) * (1 - p));        
            }
            
        }, () =>
        {
            Invoke("OnNextInterval", delay);
        });
    }
    
    public void OnDestroy()
    {
        Disable();
    }

    public void Disable()
    {
        // Between cycles only the Invoke is pending, with no time action, so it must be cancelled
        // too.
        CancelInvoke("OnNextInterval");

        if (timeAction != null)
        {
            timeAction.Cancel();
        }
    }
    
    public void Enable()
    {
        OnNextInterval();
    }

    void ChangeAlpha(float p, float alpha)
    {
        obj.color = new Color(obj.color.r, obj.color.g, obj.color.b, alpha);
    }
}
