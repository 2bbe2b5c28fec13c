/*
 * Shows one randomly chosen emotion object and hides all of them after delay seconds. While an
 * emotion is showing, Show is ignored, so emotions never stack and the timer is not restarted.
 */
using UnityEngine;
using ElveTro.Common.Times;

public class EmotionControl : MonoBehaviour
{
    [SerializeField]
    private float delay = 3f;

    [SerializeField]
    private GameObject[] emotions;

    private bool isEnabled = false;

    public void Show()
    {
        if(!isEnabled)
        {
            // The int overload of Random.Range excludes the maximum, so the index runs from 0 to
            // Length - 1.
            var emotionIndex = Random.Range(0, emotions.Length);
            emotions[emotionIndex].SetActive(true);
            isEnabled = true;

            TimeManager.PutTimeAction(delay, ()=>
            {
                Hide();

            });
        }
    }

    public void Hide()
    {
        for (int i = 0; i < emotions.Length; i++)
        {
            if (emotions[i] != null)
            {
                emotions[i].SetActive(false);
            }
        }

        isEnabled = false;
    }
}
