using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SYROVIO.GoogleSheets
{
	public static class ValueConvertHelper
	{
		private static List<IValueConverter> converters;

		/// <summary>
		/// A cell as the type: by the IValueConverter of that type, else a comma list, an enum or a
		/// primitive (invariant culture). Null when the cell does not convert.
		/// </summary>
		public static object Convert(string value, Type type)
		{
			if (converters == null)
				converters = typeof(IValueConverter).Assembly.GetTypes()
					.Where(t => typeof(IValueConverter).IsAssignableFrom(t) && !t.IsAbstract)
					.Select(t => (IValueConverter) Activator.CreateInstance(t, true)).ToList();

			var converter = converters.Find(x => x.Type == type);
			if (converter != null)
				return converter.Convert(value, type);
			try
			{
				if (type == typeof(List<string>))
					return value.Split(',').Select(x => x.Trim()).ToList();
				if (type.IsEnum)
					return Enum.Parse(type, value, true);
				return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
