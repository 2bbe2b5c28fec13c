/*
 * Raises a click-sound event each time the required Button is clicked: CloseClick when
 * useCloseClickSound is set, ButtonClick otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Audio;

[RequireComponent(typeof(Button))]
public class ButtonClickSound : MonoBehaviour
{ 
    [SerializeField]
    private bool useCloseClickSound;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void OnClick()
    {
        if(useCloseClickSound)
        {
            EM.Trigger(EventTypes.CloseClick);
            return;
        }

        EM.Trigger(EventTypes.ButtonClick);
    }
}
