// Stand-in for KExcel, the outside spreadsheet reader 014's parts lists use (DynQuantityForm.genProcessFromList):
// only the members the code calls. The reading is done by the package ExcelDataReader 3.6.0: .xlsx through its
// OpenXml reader, .xls through its BIFF reader (on .NET Framework and Mono the code pages .xls needs are built in,
// so no encoding provider is registered).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ExcelDataReader;

namespace KExcel
{
    public interface ICell
    {
        string GetFormattedValue();
    }

    public interface IRow
    {
        /// <summary>The cell in a column, or null when it is empty or past the row's end.</summary>
        ICell GetCell(uint column);
    }

    public interface IRows
    {
        /// <summary>The row, or null when it is past the sheet's end.</summary>
        IRow GetRow(uint row);
    }

    public interface IWorksheet
    {
        uint FirstRow { get; }
        uint LastRow { get; }
        uint FirstCol { get; }
        uint LastCol { get; }
        IRows Rows { get; }
    }

    public interface IWorksheets
    {
        /// <summary>The sheet at a zero-based index; throws when the workbook has no such sheet.</summary>
        IWorksheet GetWorksheetByIndex(int index);
    }

    public interface IWorkbook
    {
        IWorksheets Worksheets { get; }
    }

    public static class WorkbookFactory
    {
        /// <summary>An .xlsx workbook.</summary>
        public static IWorkbook GetExcel2007Reader(string fileName)
        {
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateOpenXmlReader(stream))
                return new Workbook(reader);
        }

        /// <summary>An .xls (BIFF) workbook.</summary>
        public static IWorkbook GetExcelBIFFReader(string fileName)
        {
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateBinaryReader(stream))
                return new Workbook(reader);
        }
    }

    internal sealed class Workbook : IWorkbook, IWorksheets
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal Workbook(IExcelDataReader reader)
        {
            do
            {
                List<object[]> rows = new List<object[]>();
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    for (int i = 0; i < values.Length; i++)
                        values[i] = reader.GetValue(i);
                    rows.Add(values);
                }
                sheets.Add(new Worksheet(rows));
            }
            while (reader.NextResult());
        }

        public IWorksheets Worksheets => this;

        public IWorksheet GetWorksheetByIndex(int index)
        {
            if (index < 0 || index >= sheets.Count)
                throw new ArgumentOutOfRangeException(nameof(index));
            return sheets[index];
        }
    }

    internal sealed class Worksheet : IWorksheet, IRows
    {
        private readonly List<object[]> rows;
        private readonly uint columns;

        internal Worksheet(List<object[]> rows)
        {
            this.rows = rows;
            foreach (object[] row in rows)
                columns = Math.Max(columns, (uint)row.Length);
        }

        public uint FirstRow => 0;
        public uint LastRow => rows.Count == 0 ? 0 : (uint)rows.Count - 1;
        public uint FirstCol => 0;
        public uint LastCol => columns == 0 ? 0 : columns - 1;
        public IRows Rows => this;

        public IRow GetRow(uint row)
        {
            return row < rows.Count ? new Row(rows[(int)row]) : null;
        }
    }

    internal sealed class Row : IRow
    {
        private readonly object[] values;

        internal Row(object[] values)
        {
            this.values = values;
        }

        public ICell GetCell(uint column)
        {
            if (column >= values.Length || values[column] == null || values[column] is DBNull)
                return null;
            return new Cell(values[column]);
        }
    }

    internal sealed class Cell : ICell
    {
        private readonly object value;

        internal Cell(object value)
        {
            this.value = value;
        }

        /// <summary>The value as the sheet shows it: numbers in the current culture, without trailing zeros.</summary>
        public string GetFormattedValue()
        {
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}
