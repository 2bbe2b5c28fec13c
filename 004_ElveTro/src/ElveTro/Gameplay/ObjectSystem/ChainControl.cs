/*
 * Moves an object through an ordered list of state objects and keeps only the current one active.
 * OnAwake sets the current index from startStateIndex, and OnStart then deactivates every other
 * state, so OnAwake must run first. NextState and SetState change which state is active.
 * GetNextState, GetPreviousState and IsLastObjectOnState answer by a state's position in the list.
 * When the last state is reached, NextState can switch off the object's NeighborObject and
 * PathApproaches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Gameplay.NeighborSystem;
using ElveTro.Gameplay.ObjectBehaviourSystem;

namespace ElveTro.Gameplay.ObjectSystem
{
    public class ChainControl : ObjectBehaviour
    {
        [SerializeField] private int startStateIndex;
        [SerializeField] private List<ObjectBehaviour> states;
        private int currentStateIndex;
        [SerializeField] private bool disableNeighborsOnLastState = false;

        public bool HasNextState
        {
            get { return currentStateIndex + 1 < states.Count; }
        }
        
        public int CurrentState
        {
	        get { return currentStateIndex; }
        }

        public int StateCount
        {
            get { return states.Count; }
        }

        protected override void OnAwake()
        {
            this.currentStateIndex = this.startStateIndex;
        }
        
        public override void OnStart()
        {
            // The start state is neither checked for null nor deactivated; any other null entry
            // throws.
            if (this.states.Count > 0)
            {
                for (int i = 0; i < this.states.Count; i++)
                {
                    if (i != this.startStateIndex)
                    {
                        if (this.states[i] == null)
                        {
                            throw new ApplicationException("Одно из состояний ChainControl имеет значение null. Объект: " + this.name);
                        }
                        this.states[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        
        public ObjectBehaviour GetNextState(ObjectBehaviour sourceObject)
        {
            // If sourceObject is not in the list, IndexOf gives -1, so this returns the first
            // state, or null for an empty list.
            int sourceStateIndex = this.states.IndexOf(sourceObject);
            ObjectBehaviour result = null;
            if (sourceStateIndex + 1 < this.states.Count)
                result = this.states[sourceStateIndex + 1];
            return result;
        }

        public ObjectBehaviour GetPreviousState(ObjectBehaviour sourceObject)
        {
            // An unknown sourceObject gives -1 here, so the result is null, the same as for the
            // first state.
            int sourceStateIndex = this.states.IndexOf(sourceObject);
            ObjectBehaviour result = null;
            if (sourceStateIndex - 1 >= 0)
                result = this.states[sourceStateIndex - 1];
            return result;
        }
        
        public void NextState()
        {
            if (currentStateIndex + 1 < states.Count)
            {
                this.states[this.currentStateIndex].gameObject.SetActive(false);
                this.currentStateIndex +=1;
                this.states[this.currentStateIndex].gameObject.SetActive(true);
            }

            // This check runs even when no step happened, so calling NextState while already on
            // the last state still disables the components. Example: with 3 states and current
            // index 1, one call moves to 2 and, if the flag is set, disables NeighborObject and
            // any PathApproaches.
            if (this.disableNeighborsOnLastState && this.currentStateIndex == this.states.Count - 1)
            {
                this.GetComponent<NeighborObject>().enabled = false;
                PathApproaches pathApproaches = this.GetComponent<PathApproaches>();
                if (pathApproaches != null)
                {
                    pathApproaches.enabled = false;
                }
            }
        }

        public void SetState(int stateIndex)
        {
            // Asking for the current index again does nothing, and unlike NextState this never
            // disables the neighbor components.
            if (stateIndex < this.states.Count && stateIndex != this.currentStateIndex)
            {
                this.states[this.currentStateIndex].gameObject.SetActive(false);
                this.currentStateIndex = stateIndex;
                if (!this.states[this.currentStateIndex].gameObject.activeSelf)
                {
                    // Некоторые компоненты (вроде TalkControl)
                    // отрабатывают при деактивации, поэтому
                    // мы делаем этот трюк с условием.
                    this.states[this.currentStateIndex].gameObject.SetActive(true);
                }
            }
        }

        public bool IsLastObjectOnState(ObjectBehaviour objectBehaviour)
        {
            int index = this.states.IndexOf(objectBehaviour);
            // True for an object that is not in the list or sits at the last index; with 3 states,
            // index 2 gives true and index 1 gives false.
            return index == -1 || !(index < this.states.Count - 1);
        }

        public ObjectBehaviour GetState(int index)
        {
            // An index at or past the end gives null.
            if (index < states.Count)
            {
                return states[index];
            }

            return null;
        }
    }
}
