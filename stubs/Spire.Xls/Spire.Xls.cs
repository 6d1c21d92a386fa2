// Stand-in for the Spire.XLS library (not served): only the members this program calls, reading
// .xls/.xlsx through ExcelDataReader. Rows and columns are 1-based, as in Spire.XLS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ExcelDataReader;
using Spire.Xls.Core.Spreadsheet;

namespace Spire.Xls
{
    public class Workbook
    {
        /// <summary>
        /// A new workbook here has no sheets until LoadFromFile fills the list, whereas Spire.XLS
        /// creates a new workbook with default sheets.
        /// </summary>
        public List<Worksheet> Worksheets { get; } = new List<Worksheet>();

        public void LoadFromFile(string file)
        {
            // .xls files carry code-page text.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            using var stream = File.OpenRead(file);
            using var reader = ExcelReaderFactory.CreateReader(stream);
            do
            {
                var sheet = new Worksheet();
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    for (int i = 0; i < row.Length; i++) row[i] = reader.GetValue(i);
                    sheet.Rows.Add(row);
                }
                Worksheets.Add(sheet);
            } while (reader.NextResult());
        }

        public void Dispose() => Worksheets.Clear();
    }

    public class Worksheet
    {
        internal readonly List<object[]> Rows = new List<object[]>();
        public CellRange Range => new CellRange(this, 0, 0);
        public int LastRow => Rows.Count;
        public int LastColumn => Rows.Count == 0 ? 0 : Rows.Max(r => r.Length);

        internal object Cell(int row, int col) =>
            row >= 1 && row <= Rows.Count && col >= 1 && col <= Rows[row - 1].Length ? Rows[row - 1][col - 1] : null;
    }

    public class CellRange : XlsRange
    {
        internal CellRange(Worksheet sheet, int row, int col) : base(sheet, row, col) { }
        public CellRange this[int row, int column] => new CellRange(Sheet, row, column);
    }
}

namespace Spire.Xls.Core.Spreadsheet
{
    public class XlsRange
    {
        internal readonly Worksheet Sheet;
        readonly int row, col;
        internal XlsRange(Worksheet sheet, int row, int col) { Sheet = sheet; this.row = row; this.col = col; }

        // The cell as text in the current culture; an empty cell gives "".
        public string Value => Convert.ToString(Sheet.Cell(row, col));
        public double NumberValue => Convert.ToDouble(Sheet.Cell(row, col));
    }
}

