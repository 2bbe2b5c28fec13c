/*
 * Turns a cutscene id into a slide show on the cutscene UI controller. The static Show and
 * ShowOnMap forward to the scene's single instance, so one CutsceneSystem must exist in the scene
 * before they are called. Slides are picked from the serialized list by matching the id against
 * each slide's description key, then passed on as three parallel arrays. When no CutsceneUIControl
 * is registered, nothing is shown and no error is raised.
 */
using System;
using System.Linq;
using UnityEngine;
using ElveTro.Common;
using ElveTro.Common.Generic;
using ElveTro.Common.UI;
using ElveTro.Cutscene;

namespace ElveTro.Cutscene
{
    public class CutsceneSystem : SingleObjectInScene<CutsceneSystem>
    {
        [SerializeField] private System.Collections.Generic.List<SlideData> slides = null;

        public static void Show(string id, bool fadeIn = true, bool fadeOut = true)
        {
            instance._Show(id, fadeIn, fadeOut);
        }
        public static void ShowOnMap(string id, bool fadeIn = true, bool fadeOut = true)
        {
            instance._ShowOnMap(id, fadeIn, fadeOut);
        }

        /// <summary>
        /// Shows the slides whose description key contains the id.
        /// </summary>
        void _Show(string id, bool fadeIn = true, bool fadeOut = true)
        {
            var c = UIManager.GetController<CutsceneUIControl>();
            if (c != null)
            {
                // Matching is by substring and keeps list order, so id "Level1_end" picks every
                // slide whose key contains it, such as "Level1_end_1" and "Level1_end_2", in the
                // order they appear in slides.
                var matchingSlides = slides.Where(x => x.description.Contains(id)).ToArray();
                // Images, localized texts and raw keys are built from the same filtered array, so
                // index i in each refers to the same slide.
                c.Init(matchingSlides.Select(x => x.image).ToArray(),
                    matchingSlides.Select(x => Localization.Get(x.description)).ToArray(),
                    fadeIn, fadeOut,
                    matchingSlides.Select(x => x.description).ToArray());
                c.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Runs the same selection and Init steps as _Show; ShowOnMap and Show therefore behave
        /// alike here.
        /// </summary>
        void _ShowOnMap(string id, bool fadeIn = true, bool fadeOut = true)
        {
            var c = UIManager.GetController<CutsceneUIControl>();
            if (c != null)
            {
                var matchingSlides = slides.Where(x => x.description.Contains(id)).ToArray();
                c.Init(matchingSlides.Select(x => x.image).ToArray(),
                    matchingSlides.Select(x => Localization.Get(x.description)).ToArray(),
                    fadeIn, fadeOut,
                    matchingSlides.Select(x => x.description).ToArray());
                c.gameObject.SetActive(true);
            }
        }
    }
}
