/*
 * Keeps a registry of the CutsceneCase components under one scene object and shows or closes a
 * case by its id. Enabling the object registers every child case, including inactive ones, and
 * disabling it unregisters them. The static Register and Unregister calls do nothing when instance
 * is null and skip duplicates or absent entries, so repeated enable cycles leave one entry per
 * case. Show activates a matching case and Hide calls its Close, which raises that case's after
 * action.
 */
using System.Collections.Generic;
using UnityEngine;
using ElveTro.Common.Generic;

namespace ElveTro.Cutscene
{
    public class CutsceneCases : SingleObjectInScene<CutsceneCases>
    {
        [HideInInspector] public List<CutsceneCase> cases = new List<CutsceneCase>();

        private void OnEnable()
        {
            // Passing true includes inactive children, which is needed because cases usually start
            // hidden until Show activates them.
            var cs = GetComponentsInChildren<CutsceneCase>(true);
            foreach (var item in cs)
            {
                RegisterCase(item);
            }
        }

        private void OnDisable()
        {
            var cs = GetComponentsInChildren<CutsceneCase>(true);
            foreach (var item in cs)
            {
                UnregisterCase(item);
            }
        }

        public static void RegisterCase(CutsceneCase c)
        {
            if (instance == null)
                return;
            if (!instance.cases.Contains(c))
            {
                instance.cases.Add(c);
            }
        }
        public static void UnregisterCase(CutsceneCase c)
        {
            if (instance == null)
                return;
            if (instance.cases.Contains(c))
            {
                instance.cases.Remove(c);
            }
        }

        public void Show(string id)
        {
            if (instance == null)
                return;
            // Takes the first registered case whose CutsceneId equals id exactly.
            var value = instance.cases.Find(x => x.CutsceneId == id);
            value.gameObject.SetActive(true);
        }
        public void Hide(string id)
        {
            if (instance == null)
                return;
            var value = instance.cases.Find(x => x.CutsceneId == id);
            value.Close();
        }
    }
}
