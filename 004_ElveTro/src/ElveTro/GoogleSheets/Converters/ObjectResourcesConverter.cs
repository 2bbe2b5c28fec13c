/*
 * Parses comma-separated "key:amount" pairs into an ObjectResources collection.
 */
using SYROVIO.GoogleSheets;
using System;

namespace ElveTro.GoogleSheets.Converters
{
	class ObjectResourcesConverter : IValueConverter
	{
		public Type Type
		{
			get { return typeof(ObjectResources); }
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
				ObjectResources data = new ObjectResources();
				foreach (var pair in pairs)
				{
					var splittedPair = pair.Split(':');
					if (splittedPair.Length == 2)
					{
						// Any exception from the parse or from Add drops only that pair and keeps
						// the rest.
						try
						{
							data.Add(splittedPair[0], int.Parse(splittedPair[1]));
						}
						catch { }
					}
				}
				// An input with no usable pair gives null.
				if (data.Count > 0)
				{
					return data;
				}
				return null;
			}
		}
	}
}
