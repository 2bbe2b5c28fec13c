/*
 * Turns the BoxCollider2D on while a UI dialog is visible and off when it hides. Once
 * SetBlock(true) is called, dialog events are ignored until SetBlock(false).
 */
using UnityEngine;


    public class WorldUIRaycastBlocker : MonoBehaviour
    {
        private bool isBlockedFromApi;
        
        private void Awake()
        {
            EM.StartListening(UIEventTypes.UIDialogVisibileChanged, OnUIDialogVisibileChanged);
            GetComponent<BoxCollider2D>().enabled = false;
        }

        private void OnDestroy()
        {
            EM.StopListening(UIEventTypes.UIDialogVisibileChanged, OnUIDialogVisibileChanged);
        }

        private void OnUIDialogVisibileChanged(object data)
        {
            if (isBlockedFromApi)
            {
                return;
            }
            
            GetComponent<BoxCollider2D>().enabled = (bool)data;
        }

        public void SetBlock(bool blocked)
        {
            // Passing false hands control back to dialog events and also disables the collider at
            // once.
            isBlockedFromApi = blocked;
            GetComponent<BoxCollider2D>().enabled = blocked;
        }
    }
