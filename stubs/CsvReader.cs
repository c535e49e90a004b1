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
        private readonly TextReader reader;
        private readonly bool hasHeaders;
        private TextFieldParser parser;
        private int fieldCount;
        private string[] headers;
        private string[] record;
        private string[] pending;

        public CsvReader(TextReader reader, bool hasHeaders)
        {
            this.reader = reader;
            this.hasHeaders = hasHeaders;
        }

        /// <summary>
        /// Starts parsing on first use, so reading errors reach that call, and reads the first
        /// line: as the headers, or else as the first record.
        /// </summary>
        private void Start()
        {
            if (parser != null)
            {
                return;
            }
            parser = new TextFieldParser(reader);
            parser.SetDelimiters(",");
            parser.HasFieldsEnclosedInQuotes = true;
            string[] first = parser.ReadFields();
            fieldCount = first == null ? 0 : first.Length;
            headers = hasHeaders && first != null ? first : new string[0];
            pending = hasHeaders ? null : first;
        }

        /// <summary>
        /// Number of fields in the first line.
        /// </summary>
        public int FieldCount
        {
            get { Start(); return fieldCount; }
        }

        public string[] GetFieldHeaders()
        {
            Start();
            return headers;
        }

        /// <summary>
        /// Moves to the next record; false at the end of the data.
        /// </summary>
        public bool ReadNextRecord()
        {
            Start();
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
            parser?.Dispose();
        }
    }
}
