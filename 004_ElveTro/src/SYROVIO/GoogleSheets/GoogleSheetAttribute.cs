using System;

namespace SYROVIO.GoogleSheets
{
	/// <summary>
	/// Marks a settings container filled from the sheet of a table.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class GoogleSheetAttribute : Attribute
	{
		public readonly string Table;
		public readonly string Sheet;

		public GoogleSheetAttribute(string table, string sheet)
		{
			Table = table;
			Sheet = sheet;
		}
	}

	/// <summary>
	/// Binds a field to the column of that header.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class GoogleSheetParamAttribute : Attribute
	{
		public readonly string Column;

		public GoogleSheetParamAttribute(string column)
		{
			Column = column;
		}
	}
}
