/*
 * Makes a clickable puzzle piece that records its pieceIndex in the saved PuzzleProfileSettings.
 * Start removes pieces already collected and, for hint-dependent pieces, sets visibility from the
 * hints setting and subscribes so OnVisibilityChanged re-applies it on each settings change. A
 * click saves the profile, raises PuzzleCollected, detaches and plays destroyEffect, destroys the
 * piece, then runs onCollected.
 */
using UnityEngine;
using SYROVIO.Container;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using ElveTro.Puzzle;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;
using ElveTro.Common.UserSettingsSystem;

public class PuzzleObject : MonoBehaviour {
    /// <summary>
    /// Key stored in collectPieces; a piece whose index is already there never survives Start.
    /// </summary>
    [SerializeField] [Range(0, 300)] private int pieceIndex;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameObject destroyEffect;
    [SerializeField] private UnityEvent onCollected;
    [SerializeField] private bool showOnlyIfHintsDisabled;
    [SerializeField] private bool isTrainingOnly;

    /// <summary>
    /// Sprite colour captured at Start so OnMouseExit can undo the grey hover tint.
    /// </summary>
    private Color startColor;

    private void Start () {
        var puzzleData = ProfileManager.GetProfileData<PuzzleProfileSettings>();
        var commonData = ProfileManager.GetProfileData<CommonSettings>();

        if (puzzleData.collectPieces.Contains (pieceIndex)) {
            Destroy (gameObject);
        } else if (showOnlyIfHintsDisabled) {
            gameObject.SetActive (!commonData.hints);
            EM.StartListening (UserSettingsEventTypes.Changed, OnVisibilityChanged);
        } else if (!showOnlyIfHintsDisabled && isTrainingOnly) {
            // Hiding the particle renderer keeps a training-only piece's effect invisible; any
            // exception, such as from a missing renderer, is swallowed.
            try {
                destroyEffect.GetComponent<ParticleSystemRenderer> ().enabled = false;
            } catch {

            }
        }

        // Runs even on the destroy path, since Destroy only takes effect at the end of the frame.
        startColor = spriteRenderer.color;
    }

    private void OnDestroy () {
        EM.StopListening (UserSettingsEventTypes.Changed, OnVisibilityChanged);
    }

    private void OnCollected () {
        onCollected.Invoke ();
    }

    /// <summary>
    /// Removes the effect and the piece with no delay, without playing the effect or recording the
    /// piece.
    /// </summary>
    public void Destroy () {
        Destroy (destroyEffect);
        Destroy (gameObject);
    }

    private void OnMouseEnter () {
        spriteRenderer.color = Color.gray;
    }

    private void OnMouseExit () {
        spriteRenderer.color = startColor;
    }

    private void OnVisibilityChanged () {
        var commonData = ProfileManager.GetProfileData<CommonSettings>();

        if (showOnlyIfHintsDisabled) {
            gameObject.SetActive (!commonData.hints);
        } else if (!showOnlyIfHintsDisabled && isTrainingOnly) {
            try {
                destroyEffect.GetComponent<ParticleSystemRenderer> ().enabled = false;
            } catch {

            }
        }
    }

    public void OnMouseDown () {
        var commonData = ProfileManager.GetProfileData<CommonSettings>();

        // With hints off a training-only piece ignores the click: nothing is recorded or
        // destroyed.
        if (isTrainingOnly && !commonData.hints) {
            try {
                destroyEffect.GetComponent<ParticleSystemRenderer> ().enabled = false;
            } catch {

            }
            return;
        }

        var profileData = ProfileManager.GetProfileData<PuzzleProfileSettings>();

        if (!profileData.collectPieces.Contains(pieceIndex)) {
            // Piece 0, or any piece while the tutorial is unfinished, marks the tutorial complete.
            if (!profileData.isTutorialComplete || pieceIndex == 0) {
                profileData.isTutorialComplete = true;
                PuzzleController.FirstPuzzleCollected = true;
            }
            
            profileData.collectPieces.Add(pieceIndex);
            
            ProfileManager.Save();
            
            EM.Trigger(EventTypes.PuzzleCollected);

            destroyEffect.SetActive(true);
            // Detaching keeps the effect alive for its one second after the piece itself is
            // destroyed.
            destroyEffect.transform.parent = null;
            Destroy (destroyEffect, 1f);
            Destroy (gameObject);
            // Still runs because both Destroy calls are deferred, so listeners see the object this
            // frame.
            OnCollected();
        } else {
            destroyEffect.SetActive(true);
            destroyEffect.transform.parent = null;
            Destroy (destroyEffect, 1f);
            Destroy (gameObject);
        }        
    }
}
