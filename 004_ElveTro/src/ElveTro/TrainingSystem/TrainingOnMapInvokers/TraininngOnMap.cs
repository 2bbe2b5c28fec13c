/*
 * Runs the map-training steps in order after the map scene loads. The map dialogue runs first, and
 * half a second after it ends CallInvokers links each child invoker's closeAction to starting the
 * next one. It then starts the first, which disables the listed buttons. Only the last invoker's
 * callback re-enables them, so the buttons stay locked until every step has finished or been
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;


namespace ElveTro.TrainingSystem.TrainingOnMapInvokers
{
    using Common.Profile;
    using Common;
    using Common.Times;
    using Minimap;
    using Puzzle;
    using Dialogues;
    using Comics;
    using Common.Generic;
    using Level;

    public class TraininngOnMap : MonoBehaviour
    {
        public Button[] buttonsForSwitchInteractable;

        TrainingOnMapInvoker[] invokers;

        void Start()
        {
            // Includes inactive children; their hierarchy order sets the training order.
            invokers = GetComponentsInChildren<TrainingOnMapInvoker>(true);
            EM.StartListening(EventTypes.OnMapSceneLoaded, StartTraining);
        }

        void CallInvokers()
        {
            if (invokers.Length > 0)
            {
                for (int i = 0; i < invokers.Length; i++)
                {
                    if (i < invokers.Length - 1)
                    {
                        // nextId is copied for each iteration so every lambda keeps its own index,
                        // e.g. invoker 0's callback starts invoker 1.
                        var nextId = i + 1;
                        invokers[i].StartListening(() =>
                        {
                             StartTrainingById(nextId);
                        });
                    } else
                    {
                        invokers[i].StartListening(() =>
                        {
                            SwitcButtonshInteractable(true);
                        });
                    }
                }
              // Only index 0 disables the buttons; the rest follow through the callbacks.
              StartTrainingById(0);
            }            
        }

        //calling by EventTypes.OnMapSceneLoaded
        void StartTraining()
        {
            LevelBuffer.GetManager<DialogueManager>().StartMapDialog(() =>
            {
                Invoke("CallInvokers", 0.5f);
            });            
        }

        void StartTrainingById(int index)
        {
            if (index == 0) SwitcButtonshInteractable(false);
            invokers[index].StartTrainingIfNeed();
        }
        public void SwitcButtonshInteractable(bool value)
        {
            foreach (Button button in buttonsForSwitchInteractable)
            {
                if(button.interactable != value)
                    button.interactable = value;
            }
        }
    }
} 
