/*
 * Moves an object under its animators and reacts as it passes a target sprite: first it switches
 * the animation state, then it reveals that sprite together with its collider and selection
 * indicator. Awake places the object relative to the skin. Update then compares the animator's x
 * with the skin's x every frame. ChangeState latches after its first call, and EnableSkin clears
 * the references that Update checks, so each reaction happens once. Past a fixed x the object
 * destroys itself.
 */
using UnityEngine;
using ElveTro.Common;
using ElveTro.Common.Generic;
using ElveTro.Gameplay.Indicators;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
    public class AnimatedSkinEnabler : MonoBehaviour
    {
        /// <summary>
        /// Set by the first ChangeState call; later calls leave the "State" parameter untouched.
        /// </summary>
        bool isStateChanged = false;
        [SerializeField] public Vector2 skinPosOffset;

        [SerializeField] public Animator horizontalAnimator;
        [SerializeField] public Animator animator;
        [SerializeField] public SpriteRenderer skinToEnable;
        [SerializeField] public Collider2D colliderToEnable;
        [SerializeField] public SelectionIndicator selectionToEnable;
        [SerializeField] public float changeStateXOffset;
        [SerializeField] public float enableSkinXOffset;

        /// <summary>
        /// Keeps z, shifts x from the object's own position, and takes y from the skin rather than
        /// from the object. For example, a skin at y 2 with offset (0.5, 1) puts the object at its
        /// own x + 0.5 and at y 3.
        /// </summary>
        public void Awake()
        {
            gameObject.transform.position = new Vector3(
                gameObject.transform.position.x + skinPosOffset.x,
                skinToEnable.transform.position.y + skinPosOffset.y,
                gameObject.transform.position.z);
        }

        /// <summary>
        /// Shows or hides the skin's object, collider and selection indicator together, then drops
        /// all three references.
        /// </summary>
        public void EnableSkin(bool enable)
        {
            skinToEnable.gameObject.SetActive(enable);
            colliderToEnable.enabled = enable;

            if (enable)
            {
                selectionToEnable.MakeVisible();
            } else
            {
                selectionToEnable.MakeInvisible();
            }

            //Зануление, т.к. после активации скина уже не должно стоять проверок
            skinToEnable = null;
            colliderToEnable = null;
            selectionToEnable = null;
        }

        public void ChangeState(int value)
        {
            if(!isStateChanged)
            {
                animator.SetInteger("State", value);
                isStateChanged = true;
            }
        }

        public void Update()
        {
            var myXPos = animator.transform.position.x;

            // Becomes false once EnableSkin has nulled skinToEnable, so the position checks stop
            // after the reveal.
            if (skinToEnable != null)
            {
                var targetXPos = skinToEnable.transform.position.x;

                //Анимация по X координате
                if (myXPos >= targetXPos + changeStateXOffset) { ChangeState(1); }

                if (myXPos >= targetXPos + enableSkinXOffset) { EnableSkin(true); }
            }

            // This check runs whether or not the skin was revealed. Both animators and this
            // component are switched off before the object is destroyed.
            if (myXPos > 27f)
            {
                animator.enabled = false;
                horizontalAnimator.enabled = false;
                this.enabled = false;

                Destroy(gameObject);
            }
        }
    }
}
