using System;
using System.Collections.Generic;
using UnityEngine;

namespace SYROVIO.GoogleSheets
{
	/// <summary>
	/// Fills a settings asset from its sheets.
	/// </summary>
	public interface IGoogleDataLoader
	{
		void Load(GoogleSheetsManager manager, ISheetSaver saver = null);
	}

	/// <summary>
	/// Stores an asset filled from a sheet.
	/// </summary>
	public interface ISheetSaver
	{
		void Save(ScriptableObject obj);
	}

	/// <summary>
	/// Turns a whole sheet (row 0 the headers) into items and back.
	/// </summary>
	public interface IRowDataConverter<T>
	{
		IList<T> Convert(IList<IList<object>> table);
		IList<IList<object>> Convert(IList<T> data);
	}

	/// <summary>
	/// Turns a cell into a value of Type; ValueConvertHelper finds every implementation.
	/// </summary>
	public interface IValueConverter
	{
		Type Type { get; }
		object Convert(string input, Type type);
	}
}
