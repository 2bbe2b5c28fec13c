/*
 * A single experience event code in the 0x21000 block.
 */
namespace ElveTro.Gameplay.ExperienceSystem {

	public static class ExperienceEventTypes {



		#region Опыт

		//Итоговые результаты уровня
		public const int ExperienceResult = 0x21001;

		#endregion

	}

}
