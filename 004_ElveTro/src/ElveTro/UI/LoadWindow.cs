/*
 * Shows a loading screen whose progress bar eases toward a target set by callers, optionally
 * brightening the bar and revealing a stack of image layers as progress grows. InitProgress must
 * run first: it plays the next loading sound, resets the layers and progress, and shows the
 * window. SetProgress only moves the target. Update then eases currentProgress toward it each
 * frame, redraws through UpdateProgress, and fires onProgressFinished once a target of 1 is
 * reached. Hide stops the sounds and restores the idle layer state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ElveTro.Common;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;

namespace ElveTro.UI
{
    public class LoadWindow : MonoBehaviour, IUIController
    {
        /// <summary>
        /// True only when UIManager has a LoadWindow registered and that instance is between
        /// InitProgress and Hide.
        /// </summary>
        public static bool IsDisplayed
        {
            get
            {
                LoadWindow window = UIManager.GetController<LoadWindow>();
                return window != null && window.isDisplayed;
            }
        }
        [SerializeField] AudioSource[] loadingSoundClips;
        /// <summary>
        /// Index of the next clip to play; InitProgress advances it and wraps it back to 0 after
        /// index 2.
        /// </summary>
        int currentClip;

        [SerializeField] GameObject window;
        [SerializeField] Image progressBar;
        [SerializeField] Text tipText;
        [SerializeField] List<Image> opacityLayers;
        [SerializeField] bool enableFirstLayer;
        [SerializeField] bool disablePreviousLayer;
        [SerializeField] bool changeBarBrightness;
        /// <summary>
        /// Easing rate for Update: each frame covers deltaTime × delay of the remaining gap, and
        /// Mathf.Lerp caps this at the whole gap.
        /// </summary>
        [SerializeField] private float delay = 5f;
        [SerializeField] private bool changeAlpha = true;
        

        bool isDisplayed;
        /// <summary>
        /// Share of progress per layer, equal to 1 / layer count. It stays 0 when there are no
        /// layers, which turns the layer logic off.
        /// </summary>
        float deltaOpacityLayer;
        int currentOpacityLayer;

        public UnityAction onProgressFinished;

        /// <summary>
        /// Target set by SetProgress; currentProgress is the eased value that is actually drawn.
        /// </summary>
        private float toProgress;
        private float currentProgress;
        
        private void Awake()
        {
            // Starts the bar empty and dark (HSV value 0.25) and makes every layer transparent.
            progressBar.fillAmount = 0;

            if (changeBarBrightness)
            {
                progressBar.color = Color.HSVToRGB(0, 0, 0.25f);
            }

            if (opacityLayers.Count > 0)
            {
                // For example, 4 layers give 0.25, so each quarter of progress fades in one layer.
                deltaOpacityLayer = 1 / (float)opacityLayers.Count;
                foreach (Image layerImage in opacityLayers)
                    layerImage.color = new Color(1, 1, 1, 0);
            }
        }
        public void InitProgress()
        {
            // Clips play in turn at indices 0, 1 and 2, then 0 again, so loadingSoundClips needs
            // at least three entries.
            if (currentClip > 2)
            {
                currentClip = 0;
            }

            // Falls back to volume 0.3 when no profile exists yet to read the sound setting from.
            float volume = 0.3f;
            if (ProfileManager.HasProfile)
            {
                volume = ProfileManager.GetProfileData<AudioProfileData>().soundsVolume;
            }
            loadingSoundClips[currentClip].volume = volume;
            loadingSoundClips[currentClip].Play();
            currentClip++;

            // Only the first layer may start visible, and only when enableFirstLayer is set; every
            // other layer starts disabled and transparent.
            int layerCount = 0;
            foreach (Image layerImage in opacityLayers)
            {
                if (enableFirstLayer && layerCount == 0)
                {
                    layerImage.color = new Color(1, 1, 1, 1);
                    layerImage.enabled = true;
                }
                else
                {
                    layerImage.color = new Color(1, 1, 1, 0);
                    layerImage.enabled = false;
                }
                layerCount++;
            }

            window.SetActive(true);
            EM.Trigger(EventTypes.StopMenuAmbience);
            isDisplayed = true;
            // Both values restart at 0, so Update does nothing until SetProgress moves the target.
            toProgress = 0f;
            currentProgress = 0f;
        }
        public void SetProgress(float progress)
        {
            // Adds 0.1 to the target. A report of 0.9 therefore already aims at 1.0 and lets
            // Update fire onProgressFinished, while a report of 1 aims at 1.1.
            toProgress = progress + 0.1f;
        }
        void UpdateProgress(float progress)
        {
            progressBar.fillAmount = progress;

            if (changeBarBrightness)
            {
                // Brightness runs from HSV value 0.25 at zero progress to 1.0 at full progress.
                progressBar.color = Color.HSVToRGB(0, 0, 0.25f + progress * 0.75f);
            }

            if (deltaOpacityLayer != 0)
            {
                int layerCount = 0;
                foreach (Image layerImage in opacityLayers)
                {
                    // Layer index for this progress; with 0.25 per layer, a progress of 0.6 gives
                    // layer 2. The value is the same on every pass of the loop.
                    currentOpacityLayer = (int)(progress / deltaOpacityLayer);
                    // Layers below the current one become enabled and opaque. With
                    // disablePreviousLayer, each layer turns off its predecessor, so only the
                    // highest reached layer ends up enabled.
                    if (currentOpacityLayer > layerCount)
                    {
                        opacityLayers[layerCount].enabled = true;
                        if (disablePreviousLayer && layerCount > 0)
                        {
                            opacityLayers[layerCount - 1].enabled = false;
                        }
                        opacityLayers[layerCount].color = new Color(1, 1, 1, 1);
                    }
                    // Progress at or past 1 makes the index equal the layer count, so the partial
                    // fade is skipped.
                    if (currentOpacityLayer < opacityLayers.Count)
                    {
                        opacityLayers[currentOpacityLayer].enabled = true;
                        if (disablePreviousLayer && currentOpacityLayer > 0)
                        {
                            opacityLayers[currentOpacityLayer - 1].enabled = false;
                        }

                        // Partial alpha is how far progress has gone into this layer's share; in
                        // the example above, (0.6 - 2 × 0.25) / 0.25 = 0.4. Without changeAlpha,
                        // each visited layer's colour is set opaque, and only enabled layers show.
                        if (changeAlpha)
                            opacityLayers[currentOpacityLayer].color = new Color(1, 1, 1, (progress - (currentOpacityLayer * deltaOpacityLayer)) / deltaOpacityLayer);
                        else
                            opacityLayers[layerCount].color = new Color(1, 1, 1, 1);
                    }
                    layerCount++;
                }
            }
        }
        public void Hide()
        {
            // Returns the bar and layers to the same idle state that InitProgress sets up. It
            // leaves currentProgress, toProgress and any pending onProgressFinished untouched.
            isDisplayed = false;

            foreach (AudioSource audio in loadingSoundClips)
                audio.Stop();

            window.SetActive(false);
            progressBar.fillAmount = 0;

            int layerCount = 0;
            foreach (Image layerImage in opacityLayers)
            {
                if (enableFirstLayer && layerCount == 0)
                {
                    layerImage.color = new Color(1, 1, 1, 1);
                    layerImage.enabled = true;
                }
                else
                {
                    layerImage.color = new Color(1, 1, 1, 0);
                    layerImage.enabled = false;
                }
                layerCount++;
            }
        }

        private void Update()
        {
            // Nothing runs once the eased value has landed exactly on the target.
            if (this.currentProgress != this.toProgress)
            {
                // A gap under 0.05 snaps to the target without one more redraw; this includes a
                // target below the current value. A target of 1 or more then fires
                // onProgressFinished once and clears it, so callers must assign it again for the
                // next load.
                if (this.toProgress - this.currentProgress < 0.05f)
                {  
                    if (this.toProgress >= 1f && this.onProgressFinished != null)
                    {
                        this.onProgressFinished.Invoke();
                        this.onProgressFinished = null;
                    }

                    this.currentProgress = this.toProgress;
                    return;
                }
                    
                // For example, delay 5 and a 0.02 s frame move 10% of the gap, so going from 0
                // toward 1.0 the bar reads 0.1.
                this.currentProgress = Mathf.Lerp(this.currentProgress, this.toProgress, Time.deltaTime * delay);
                UpdateProgress(this.currentProgress);
            }
        }
    }
}
