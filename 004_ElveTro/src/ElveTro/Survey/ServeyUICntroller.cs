/*
 * Survey screen controller. After a thumbnail is selected it waits one second, then the next left
 * click hides every maximized view and shows the button again. It also offers delayed quit and
 * main-menu loading.
 */
using UnityEngine;

namespace ElveTro.Survey
{
    using Common.UI;
    public class ServeyUICntroller : MonoBehaviour, IUIController
    {  
        [SerializeField] GameObject[] maximizeObjects;
        [SerializeField] GameObject button;
        bool isShowing = false;

        public void OnSelectMiniature()
        {
            // Update ignores clicks until EnableShowing runs one second later.
            Invoke("EnableShowing", 1);
        }

        void EnableShowing()
        {
            isShowing = true;
        }

        private void Update()
        {
            if(isShowing && Input.GetMouseButtonDown(0))
            {
                foreach (var maximizeObject in maximizeObjects)
                {
                    maximizeObject.SetActive(false);
                    isShowing = false;
                }
                    
                button.gameObject.SetActive(true);
            }            
        }

        public void ApplicationExit()
        {
            // The quit is delayed by 0.1 s through a name-based Invoke.
            Invoke("DoExit", 0.1f);
        }

        void DoExit() {
            Application.Quit();
        }

        public void OnLoadMainMenu()
        {
                LoadManager.Load("MainMenu");
        }
    }
}
