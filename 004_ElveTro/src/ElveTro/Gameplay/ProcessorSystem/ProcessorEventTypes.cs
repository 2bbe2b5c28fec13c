namespace ElveTro.Gameplay.ProcessorSystem {

	/// <summary>
	/// Processor codes use the 0x29000 range.
	/// </summary>
	public static class ProcessorEventTypes {

		//Добавление слушателя
		public const int AddListener = 0x29001;

		//Удаление слушателя
		public const int RemoveListener = 0x29002;

		//Команда на добавления процессора к слушателю
		public const int AddProcessor = 0x29003;

		//Команда на удаление процессора к слушателю
		public const int RemoveProcessor = 0x29004;
	}

}
