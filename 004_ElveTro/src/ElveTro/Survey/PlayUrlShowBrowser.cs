/*
 * Empty MonoBehaviour in the Survey namespace with no members.
 */
using UnityEngine;

namespace ElveTro.Survey
{
	using Analytics;
	using Common.Helpers;
	using Common.Generic;

	public class PlayUrlShowBrowser : MonoBehaviour
	{      
	}
}
