/*
 * Shows one puzzle piece in a menu: it is lit when owned and dimmed otherwise, and pieces not
 * owned show a fixed tooltip on hover. A new piece plays its animator's IsNew state until
 * AnimationDone clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ElveTro.UI
{
	public class PazzleItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		[SerializeField] UnityEngine.UI.Image main;


		[SerializeField] string levelKey;

		float timer;

		float color = 0;
		bool back = false;

		bool isNew = false;

		bool isHas = false;

		Animator animator;

		private void Awake()
		{
			animator = GetComponent<Animator>();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			// Owned pieces get no tooltip, and OnPointerExit likewise hides it only for pieces not
			// owned.
			if (!isHas)
			{
				TooltipText.ShowByScreen(new TooltipText.Data
				{
					tooltip = "Для открытия нужно \nпройти уровень",
					transformData = new TooltipTransformData
					{
						centerPosition = transform.position,
						offsetPosition = transform.position
					}
				});
			}
		}

		public  void OnPointerExit(PointerEventData eventData)
		{
			if (!isHas)
			{
				TooltipText.ForceDeactivate();
			}
		}

		private void OnEnable()
		{

			if (isHas)
			{
				main.color = new Color(1, 1, 1);
			}
			else
			{
				main.color = new Color(0.3f, 0.3f, 0.3f);
			}

			if (isNew)
			{
				animator.SetBool("IsNew", true);
			}
			else
			{
				// Pieces that are not new get no animation at all.
				animator.enabled = false;
			}
		}

		void AnimationDone()
		{
			if (isNew)
			{
				// New state is cleared once, so a later OnEnable switches the animator off instead
				// of replaying the animation.
				isNew = false;
				animator.SetBool("IsNew", false);
				animator.enabled = false;
			}
		}

	}
}
