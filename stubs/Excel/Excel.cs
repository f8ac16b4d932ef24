// Stand-in for Microsoft Excel's automation object (ProgID Excel.Application), a host program that
// can't be had here. It holds only the members that BasisToBestandsaktionLeben calls and reads the
// workbook (.xlsx, .xls or .csv) through ExcelDataReader; Text is the cell as Excel shows it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ExcelDataReader;

namespace Excel
{
    [ProgId("Excel.Application")]
    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>
        /// Does nothing in this stub, whereas Excel's Quit ends the Excel application.
        /// </summary>
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Open(string path)
        {
            var workbook = new Workbook();
            using (var stream = File.OpenRead(path))
            using (var reader = path.EndsWith(".csv", StringComparison.OrdinalIgnoreCase)
                ? ExcelReaderFactory.CreateCsvReader(stream) : ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                    workbook.Worksheets.Add(new Worksheet { UsedRange = new Range(rows) });
                } while (reader.NextResult());
            }
            return workbook;
        }
    }

    public class Workbook
    {
        public Worksheets Worksheets { get; } = new Worksheets();

        /// <summary>
        /// Ignores saveChanges and does nothing here, while Excel's Close closes the workbook and
        /// saves only when saveChanges is true.
        /// </summary>
        public void Close(bool saveChanges) { }
    }

    public class Worksheets : List<Worksheet>
    {
        public Worksheet Item(int index) => this[index - 1];
    }

    public class Worksheet
    {
        public Range UsedRange { get; set; }
    }

    public class Range
    {
        readonly List<object[]> rows;

        public Range(List<object[]> rows)
        {
            this.rows = rows;
            Rows = new Dimension(rows.Count);
            Columns = new Dimension(rows.Count == 0 ? 0 : rows.Max(r => r.Length));
        }

        public Dimension Rows { get; }
        public Dimension Columns { get; }
        public Range Cells => this;

        public Cell this[object row, object column]
        {
            get
            {
                var cells = rows[Convert.ToInt32(row) - 1];
                var col = Convert.ToInt32(column) - 1;
                var value = col < cells.Length ? cells[col] : null;
                // Dates always show as dd.MM.yyyy here, whatever the cell's number format, while
                // Excel's Text follows that format.
                return new Cell { Text = value is DateTime date ? date.ToString("dd.MM.yyyy") : Convert.ToString(value, CultureInfo.CurrentCulture) };
            }
        }
    }

    public class Dimension
    {
        public Dimension(int count) { this.Count = count; }
        public int Count { get; }
    }

    public class Cell
    {
        public string Text { get; set; }
    }
}
