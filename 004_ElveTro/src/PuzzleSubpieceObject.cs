/*
 * Sets up a clickable subpiece whose pieceIndex is stored in PuzzleProfileSubpieceSettings. Start
 * removes already collected subpieces, and hint-dependent ones follow the hints setting through
 * OnVisibilityChanged. Two click paths exist: OnMouseDown also updates the tutorial flag in
 * PuzzleProfileSettings and runs onCollected, while OnMouseDownWithoutInvoke only records, saves
 * and raises events.
 */
using UnityEngine;
using SYROVIO.Container;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;
using ElveTro.Puzzle;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;
using ElveTro.Common.UserSettingsSystem;

/// <summary>
/// This mirrors PuzzleObject but records into PuzzleProfileSubpieceSettings. A collection also
/// raises UpdatePuzzleBarFromPiece after the shared PuzzleCollected.
/// </summary>
public class PuzzleSubpieceObject : MonoBehaviour {
    /// <summary>
    /// Indexes PuzzleProfileSubpieceSettings.collectPieces, a list separate from the whole-piece
    /// one.
    /// </summary>
    [SerializeField] [Range(0, 300)] private int pieceIndex;
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private GameObject destroyEffect;
    [SerializeField] private UnityEvent onCollected;
    [SerializeField] private bool showOnlyIfHintsDisabled;
    [SerializeField] private bool isTrainingOnly;

    private Color startColor;

    private void Start () {
        var puzzleData = ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>();
        var commonData = ProfileManager.GetProfileData<CommonSettings>();

        if (puzzleData.collectPieces.Contains (pieceIndex)) {
            Destroy (gameObject);
        } else if (showOnlyIfHintsDisabled) {
            gameObject.SetActive (!commonData.hints);
            // Only hint-dependent subpieces subscribe; OnVisibilityChanged then re-reads the hints
            // setting on each settings change.
            EM.StartListening (UserSettingsEventTypes.Changed, OnVisibilityChanged);
        } else if (!showOnlyIfHintsDisabled && isTrainingOnly) {
            // Any exception from a missing renderer or effect is swallowed.
            try {
                destroyEffect.GetComponent<ParticleSystemRenderer> ().enabled = false;
            } catch {

            }
        }

        // Captured even on the destroy path, as Destroy is deferred to the end of the frame.
        startColor = spriteRenderer.color;
    }

    private void OnDestroy () {
        EM.StopListening (UserSettingsEventTypes.Changed, OnVisibilityChanged);
    }

    private void OnCollected () {
        onCollected.Invoke ();
    }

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

    /// <summary>
    /// Public click path that records the subpiece without touching the tutorial flag or invoking
    /// onCollected.
    /// </summary>
    public void OnMouseDownWithoutInvoke () {
        var commonData = ProfileManager.GetProfileData<CommonSettings>();

        // A training-only subpiece is inert while hints are off: the effect is hidden and nothing
        // is saved.
        if (isTrainingOnly && !commonData.hints) {
            try {
                destroyEffect.GetComponent<ParticleSystemRenderer> ().enabled = false;
            } catch {

            }
            return;
        }

        var profileData = ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>();

        if (!profileData.collectPieces.Contains(pieceIndex)) {
            profileData.collectPieces.Add(pieceIndex);
            
            ProfileManager.Save();
            
            EM.Trigger(EventTypes.PuzzleCollected);

            destroyEffect.SetActive(true);
            // Detached so the effect outlives the subpiece for its one-second lifetime.
            destroyEffect.transform.parent = null;
            Destroy (destroyEffect, 1f);
            Destroy (gameObject);
            
            EM.Trigger(EventTypes.UpdatePuzzleBarFromPiece);
        } else {
            // An already recorded subpiece still plays its effect and disappears, but nothing is
            // saved or raised.
            destroyEffect.SetActive(true);
            destroyEffect.transform.parent = null;
            Destroy (destroyEffect, 1f);
            Destroy (gameObject);
        }        
    }

    public void OnMouseDown () {
        var commonData = ProfileManager.GetProfileData<CommonSettings>();

        if (isTrainingOnly && !commonData.hints) {
            try {
                destroyEffect.GetComponent<ParticleSystemRenderer> ().enabled = false;
            } catch {

            }
            return;
        }

        // Both profiles are read: the tutorial flag lives in PuzzleProfileSettings, while the
        // collected index goes to PuzzleProfileSubpieceSettings.
        var subpieceData = ProfileManager.GetProfileData<PuzzleProfileSubpieceSettings>();
        var profileData = ProfileManager.GetProfileData<PuzzleProfileSettings>();

        if (!subpieceData.collectPieces.Contains(pieceIndex)) {
            // Count is checked before the Add, so a value of 1 means this click collects the
            // second subpiece; for example, with [4] stored, clicking 7 sets the flag.
            if (!profileData.isTutorialComplete || subpieceData.collectPieces.Count == 1) {
                profileData.isTutorialComplete = true;
                PuzzleController.FirstPuzzleCollected = true;
            }
            
            subpieceData.collectPieces.Add(pieceIndex);
            
            ProfileManager.Save();
            
            EM.Trigger(EventTypes.PuzzleCollected);

            destroyEffect.SetActive(true);
            destroyEffect.transform.parent = null;
            Destroy (destroyEffect, 1f);
            Destroy (gameObject);
            // onCollected listeners run before the UpdatePuzzleBarFromPiece event is raised.
            OnCollected();
            EM.Trigger(EventTypes.UpdatePuzzleBarFromPiece);
        } else {
            destroyEffect.SetActive(true);
            destroyEffect.transform.parent = null;
            Destroy (destroyEffect, 1f);
            Destroy (gameObject);
        }        
    }
}
