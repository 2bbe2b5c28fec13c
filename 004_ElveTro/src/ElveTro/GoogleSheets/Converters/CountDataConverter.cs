/*
 * Parses text such as "wood:3,stone:2" into a list of CountData entries, each with a key and a
 * count.
 */
using SYROVIO.GoogleSheets;
using System;
using System.Collections.Generic;

namespace ElveTro.GoogleSheets.Converters
{
	class CountDataConverter : IValueConverter
	{
		public Type Type
		{
			get { return typeof(List<CountData>); }
		}

		public object Convert(string input, Type type)
		{
			var pairs = input.Split(',');

			if (pairs == null || pairs.Length == 0)
			{
				return null;
			}
			else
			{
				List<CountData> data = new List<CountData>();
				foreach (var pair in pairs)
				{
					var splittedPair = pair.Split(':');
					// Pairs without exactly one colon, or with a count that is not an integer, are
					// skipped silently; "a:2,b:x,c" yields only a:2.
					if (splittedPair.Length == 2)
					{
						try
						{
							data.Add(new CountData()
							{
								key = splittedPair[0],
								count = int.Parse(splittedPair[1])
							});
						}
						catch { }
					}
				}
				// Returns null rather than an empty list when nothing was parsed.
				if (data.Count > 0)
				{
					return data;
				}
				return null;
			}
		}
	}
}
