// Stand-in for Google's Sheets API client (Google.Apis.Sheets.v4), which can't be had here: a spreadsheet
// is a folder and each sheet a CSV file in it, <Folder>/<spreadsheetId>/<range>.csv (the folder a setting);
// Values.Get(id, range).Execute().Values gives the sheet's rows as Google does: string cells, trailing
// blank cells left out.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Google.Apis.Sheets.v4
{
    public class SheetsService
    {
        /// <summary>
        /// Unlike the Google client, which takes an initializer with credentials, this stub takes
        /// only a folder of CSV files and opens no connection.
        /// </summary>
        public SheetsService(string folder) { Folder = folder; Spreadsheets = new SpreadsheetsResource(this); }

        public string Folder { get; set; }
        public SpreadsheetsResource Spreadsheets { get; }
    }

    public class SpreadsheetsResource
    {
        internal SpreadsheetsResource(SheetsService service) { Values = new ValuesResource(service); }
        public ValuesResource Values { get; }

        public class ValuesResource
        {
            readonly SheetsService service;
            internal ValuesResource(SheetsService service) { this.service = service; }

            public GetRequest Get(string spreadsheetId, string range) { return new GetRequest(Path.Combine(service.Folder, spreadsheetId, range + ".csv")); }

            public class GetRequest
            {
                readonly string file;
                internal GetRequest(string file) { this.file = file; }

                /// <summary>
                /// A missing file throws a FileNotFoundException here, not a Google API error.
                /// </summary>
                public Data.ValueRange Execute() { return new Data.ValueRange { Values = ReadCsv(File.ReadAllText(file)) }; }
            }
        }

        // RFC 4180: commas and line breaks inside double quotes, "" for a quote.
        static IList<IList<object>> ReadCsv(string text)
        {
            var rows = new List<IList<object>>();
            var row = new List<object>();
            var cell = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') cell.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { cell.Append('"'); i++; }
                    else quoted = false;
                }
                else if (c == '"') quoted = true;
                else if (c == ',') { row.Add(cell.ToString()); cell.Clear(); }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    row.Add(cell.ToString()); cell.Clear();
                    rows.Add(Trim(row)); row = new List<object>();
                }
                else cell.Append(c);
            }
            if (cell.Length > 0 || row.Count > 0) { row.Add(cell.ToString()); rows.Add(Trim(row)); }
            return rows;
        }

        static IList<object> Trim(List<object> row)
        {
            while (row.Count > 0 && (string)row[row.Count - 1] == "") row.RemoveAt(row.Count - 1);
            return row;
        }
    }

    namespace Data
    {
        public class ValueRange
        {
            public IList<IList<object>> Values { get; set; }
        }
    }
}
