using System.Collections.Generic;
using Google.Apis.Sheets.v4;

namespace SYROVIO.GoogleSheets
{
	/// <summary>
	/// Reads the sheets of the tables through the sheet service and converts their rows.
	/// </summary>
	public class GoogleSheetsManager
	{
		private readonly SheetsService service;

		/// <param name="sheetsFolder">Where the sheet service finds the tables.</param>
		public GoogleSheetsManager(string sheetsFolder)
		{
			service = new SheetsService(sheetsFolder);
		}

		public IEnumerable<T> LoadData<T>(string table, IRowDataConverter<T> converter, string sheet)
		{
			return converter.Convert(service.Spreadsheets.Values.Get(table, sheet).Execute().Values);
		}
	}
}
