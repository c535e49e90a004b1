// Stand-in for the LumenWorks CSV reader, which the NuGet registry here does not serve. It holds
// only the members that ReadWriteCsv calls and hands the parsing on to the framework's
// Microsoft.VisualBasic.FileIO.TextFieldParser.
using System;
using System.IO;
using Microsoft.VisualBasic.FileIO;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// Reads comma-separated records with quoted fields from a TextReader, one record at a time.
    /// Malformed CSV, such as an unclosed quote, throws while records are read.
    /// </summary>
    public class CsvReader : IDisposable
    {
        private readonly TextFieldParser parser;
        private readonly string[] headers;
        private string[] record;
        private string[] pending;

        /// <summary>
        /// Reads the first line at once: as the headers, or else as the first record.
        /// </summary>
        public CsvReader(TextReader reader, bool hasHeaders)
        {
            parser = new TextFieldParser(reader);
            parser.SetDelimiters(",");
            parser.HasFieldsEnclosedInQuotes = true;
            string[] first = parser.ReadFields();
            FieldCount = first == null ? 0 : first.Length;
            headers = hasHeaders && first != null ? first : new string[0];
            pending = hasHeaders ? null : first;
        }

        /// <summary>
        /// Number of fields in the first line.
        /// </summary>
        public int FieldCount { get; }

        public string[] GetFieldHeaders()
        {
            return headers;
        }

        /// <summary>
        /// Moves to the next record; false at the end of the data.
        /// </summary>
        public bool ReadNextRecord()
        {
            record = pending ?? parser.ReadFields();
            pending = null;
            return record != null;
        }

        /// <summary>
        /// The field at the given index in the current record.
        /// </summary>
        public string this[int field]
        {
            get { return record[field]; }
        }

        public void Dispose()
        {
            parser.Dispose();
        }
    }
}
