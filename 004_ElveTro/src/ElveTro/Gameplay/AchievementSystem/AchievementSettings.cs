/*
 * Achievement definitions kept in a ScriptableObject. The list is indexed by the achievement enum
 * value.
 */
using SYROVIO.Container;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ElveTro.Gameplay.AchievementSystem
{
	public class AchievementSettings : ScriptableObject, IContainerObject
	{
		public List<AchievementData> Achievements => _achievements;
		[SerializeField]
		private List<AchievementData> _achievements = new List<AchievementData>();
	}

	[Serializable]
	public class AchievementData
    {
		[SerializeField]
		private string name;

		[SerializeField]
		private string description;

		/// <summary>
		/// Name and description are stored as localization keys and resolved on every read.
		/// </summary>
		public string Name => Localization.Get(name);

		public string Description => Localization.Get(description);

		/// <summary>
		/// The sprite path uses the raw name key. The disabled variant appends "-off" to the same
		/// path.
		/// </summary>
		public Sprite icon => ImageBuffer.GetSprite("achievements/" + name);

		public Sprite disabledIcon => ImageBuffer.GetSprite("achievements/" + name + "-off");
    }
}
