// Stand-in for Microsoft Excel's interop assembly (Microsoft.Office.Interop.Excel): neither Excel nor a
// registry package of its interop types is to be had here. It holds only the members that BrameTia's
// exports use; SaveAs writes the cells it was given to the file, a row a line, a tab between cells.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum Constants { xlLeft = -4131, xlRight = -4152 }

    public enum XlLineStyle { xlContinuous = 1 }

    public enum XlBorderWeight { xlThin = 2, xlThick = 4 }

    public enum XlBordersIndex { xlEdgeLeft = 7, xlEdgeTop = 8, xlEdgeBottom = 9, xlEdgeRight = 10 }

    public enum XlFileFormat { xlExcel8 = 56 }

    public class Application
    {
        public bool Visible { get; set; }

        public Workbooks Workbooks { get; } = new Workbooks();

        public _Worksheet ActiveSheet => Workbooks.Count == 0 ? null : Workbooks.Sheets[Workbooks.Count - 1];

        /// <summary>
        /// Does nothing in this stub, whereas Excel's Quit closes the Excel instance.
        /// </summary>
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        internal readonly List<_Worksheet> Sheets = new List<_Worksheet>();

        public int Count => Sheets.Count;

        public void Add(object Template)
        {
            Sheets.Add(new _Worksheet());
        }
    }

    public class _Worksheet
    {
        internal readonly Dictionary<(int Row, int Column), object> Values = new Dictionary<(int Row, int Column), object>();

        public _Worksheet()
        {
            Cells = new Range(this);
            Columns = new Range(this);
            Range = new Range(this);
        }

        public string Name { get; set; }

        public Range Cells { get; }

        public Range Columns { get; }

        public Range Range { get; }

        public PageSetup PageSetup { get; } = new PageSetup();

        public void SaveAs(string Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            // FileFormat and the other arguments are ignored here, unlike Excel, which writes an
            // .xls workbook for xlExcel8.
            int rows = Values.Count == 0 ? 0 : Values.Keys.Max(k => k.Row);
            int columns = Values.Count == 0 ? 0 : Values.Keys.Max(k => k.Column);
            var text = new StringBuilder();
            for (int row = 1; row <= rows; row++)
            {
                var line = new string[columns];
                for (int column = 1; column <= columns; column++)
                    line[column - 1] = Values.TryGetValue((row, column), out var value) ? Convert.ToString(value).Replace(Environment.NewLine, " ") : "";
                text.AppendLine(string.Join("\t", line));
            }
            File.WriteAllText(Filename, text.ToString(), Encoding.UTF8);
        }
    }

    /// <summary>A cell, a column or a block of cells; indexing the sheet's Cells gives a cell, whose value is set by assignment.</summary>
    public class Range
    {
        private readonly _Worksheet Sheet;

        internal Range(_Worksheet Sheet)
        {
            this.Sheet = Sheet;
        }

        public dynamic this[object RowIndex]
        {
            get { return new Range(Sheet); }
        }

        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get { return new Range(Sheet); }
            // Only assignment through Cells[row, column] is kept; every Range the indexers return
            // is new and unlinked, so wrap, alignment, width and borders set on it are lost, where
            // Excel applies them to the sheet.
            set { Sheet.Values[(Convert.ToInt32(RowIndex), Convert.ToInt32(ColumnIndex))] = value; }
        }

        public object WrapText { get; set; }

        public object HorizontalAlignment { get; set; }

        public object ColumnWidth { get; set; }

        public Borders Borders { get; } = new Borders();
    }

    public class Borders
    {
        public Borders this[XlBordersIndex Index] => new Borders();

        public object LineStyle { get; set; }

        public object Weight { get; set; }
    }

    public class PageSetup
    {
        public object Zoom { get; set; }

        public object FitToPagesTall { get; set; }

        public object FitToPagesWide { get; set; }
    }
}
