namespace ElveTro.Analytics {
	/// <summary>
	/// Value type: the manager holds one copy and each trigger passes a copy.
	/// </summary>
	public struct LevelAnalyticsData {
		/// <summary>
		/// Incremented only by the interaction handler, which also resets the idle baseline.
		/// </summary>
		public int clickCount;
		public int falseClickCount;
		
		/// <summary>
		/// Game-timer time at the latest sample, not wall-clock time.
		/// </summary>
		public float time;

		public int magicCount;

		//Наибольшее время бездействия (без паузы)
		public float maxDowntime;

		//Количество уперсаний во вр во вр бездействия при условии, что бездействие превышает X (константу)
		public float downtimeMoreConst;
	}
}
