/*
 * A spawned collectible picture that destroys itself after the lifetime given to Init, unless it
 * is clicked first. Hovering tints it gray. A click adds one picture to the saved comics profile
 * and fires ComicsPieceCollected. It then detaches the destroy effect so the effect outlives the
 * piece for one second, and notifies the spawner callback and the onCollect UnityEvent.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using ElveTro.Common.Profile;
using ElveTro.Modules.Training.Scripts.UI;

namespace ElveTro.Comics {
    public class ComicsPiece : MonoBehaviour {

        // Сериализуемые поля
        [SerializeField]
        private SpriteRenderer spriteRenderer;

        [SerializeField]
        private GameObject destroyEffect;

        [SerializeField]
        private UnityEvent onCollect;

        [SerializeField]
        private bool isTrainingOnly;

        // Приватные поля
        private Action onCollected;

        // Инициализация
        public void Init(float time, Action onCollected) {
            this.onCollected = onCollected;
            Destroy(this.gameObject, time);
        }

        private void OnCollected()
        {
            onCollect.Invoke();
        }

        private void OnMouseEnter() {
            spriteRenderer.color = Color.gray;
        }

        private void OnMouseExit() {
            spriteRenderer.color = Color.white;
        }

        // Внутренние методы
        public void OnMouseDown() {

            var coomonSettings = ProfileManager.GetProfileData<ElveTro.Base.Profile.CommonSettings>();

            // While hints are off, training-only pieces only hide the effect's particles. The
            // catch ignores a missing effect or renderer.
            if (isTrainingOnly && !coomonSettings.hints) {
                try {
                    destroyEffect.GetComponent<ParticleSystemRenderer>().enabled = false;
                } catch { }

                return;
            }

            var data = ProfileManager.GetProfileData<ComicsProfileData>();
            if (data.isTutorialComplete == false) {
                data.isTutorialComplete = true;
                ComicsManager.FirstPaintCollected = true;
            }

            data.paintCount++;
            ProfileManager.Save();

            EM.Trigger(EventTypes.ComicsPieceCollected);

            destroyEffect.SetActive(true);
            // Unparented so that destroying the piece below does not take the effect with it.
            destroyEffect.transform.parent = null;
            // Pieces placed without Init have no callback.
            onCollected?.Invoke();

            Destroy(destroyEffect, 1.0f);
            Destroy(gameObject);

            // Still runs, since Unity defers Destroy to the end of the frame.
            OnCollected();
        }
    }
}
