/*
 * Holds serialized references for a secret's id, maximum count, count text and blocked object;
 * enabling it runs no logic.
 */
using UnityEngine;
using ElveTro.Common;
using UnityEngine.UI;

namespace ElveTro.UI
{
	public class UISecretItem : MonoBehaviour
	{
		[SerializeField] string secretId;
		[SerializeField] int maxCount;

		[SerializeField] Text countText;
		[SerializeField] GameObject blockedObj;

		private void OnEnable()
		{
		}
	}
}
