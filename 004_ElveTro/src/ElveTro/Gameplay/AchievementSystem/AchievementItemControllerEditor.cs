/*
 * An empty component marked to run in edit mode, with no members of its own.
 */
using UnityEngine;

namespace ElveTro.Gameplay.AchievementSystem
{
	[ExecuteInEditMode]
	public class AchievementItemControllerEditor : MonoBehaviour
	{
	} 
}
