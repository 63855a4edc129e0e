// Stand-in for XLSExportDemo (the .xls writer the client uses when Excel is not installed, see
// ExcelExportMethods.ExportUserDetail): ExcelDocument, its cells, Alignment and ExcelColor, with the
// members the client calls. The cells are collected and written as a real .xls (BIFF8) through NPOI's HSSF.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace XLSExportDemo
{
    public enum Alignment
    {
        Left,
        Right
    }

    public enum ExcelColor
    {
        BP1,
        BP2,
        BP3,
        BP4,
        Glucose1,
        Glucose2,
        Glucose3
    }

    public class ExcelCell
    {
        public object Value { get; set; }
        public XLSExportDemo.Alignment? Alignment { get; set; }
        public Font Font { get; set; }
        public string Format { get; set; }
    }

    public class ExcelDocument
    {
        readonly Dictionary<(int Row, int Column), ExcelCell> cells = new Dictionary<(int, int), ExcelCell>();
        readonly Dictionary<int, int> columnWidths = new Dictionary<int, int>();

        // NPOI writes text as Unicode, so the code page is kept but not needed for the text.
        public int CodePage { get; set; }

        public ExcelCell this[int row, int column] => Cell(row, column);

        public ExcelCell Cell(int row, int column)
        {
            if (!cells.TryGetValue((row, column), out ExcelCell cell))
                cells[(row, column)] = cell = new ExcelCell();
            return cell;
        }

        public void WriteCell(int row, int column, object value)
        {
            Cell(row, column).Value = value;
        }

        // The width is in pixels; a character of the default font is taken as 7 pixels.
        public void ColumnWidth(int column, int width)
        {
            columnWidths[column] = width;
        }

        public void Save(Stream stream)
        {
            var workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet("Sheet1");
            var styles = new Dictionary<string, ICellStyle>();
            foreach (var entry in cells)
            {
                IRow row = sheet.GetRow(entry.Key.Row) ?? sheet.CreateRow(entry.Key.Row);
                ICell target = row.CreateCell(entry.Key.Column);
                ExcelCell cell = entry.Value;
                string format = cell.Format;
                switch (cell.Value)
                {
                    case null:
                        break;
                    case string text:
                        target.SetCellValue(text);
                        break;
                    // Dates are written as whole days, rounded up: the callers pass the day they
                    // mean less a moment (Date.AddSeconds(-1), AddHours(-2)).
                    case DateTime date:
                        target.SetCellValue(Math.Ceiling(date.ToOADate()));
                        format = format ?? "m/d/yy";
                        break;
                    case IConvertible number when number.GetTypeCode() >= TypeCode.SByte && number.GetTypeCode() <= TypeCode.Decimal:
                        target.SetCellValue(Convert.ToDouble(number));
                        break;
                    default:
                        target.SetCellValue(cell.Value.ToString());
                        break;
                }
                string key = $"{cell.Font?.Name}|{cell.Font?.SizeInPoints}|{cell.Font?.Style}|{cell.Alignment}|{format}";
                if (!styles.TryGetValue(key, out ICellStyle style))
                {
                    styles[key] = style = workbook.CreateCellStyle();
                    if (cell.Font != null)
                    {
                        IFont font = workbook.CreateFont();
                        font.FontName = cell.Font.Name;
                        font.FontHeightInPoints = cell.Font.SizeInPoints;
                        font.IsBold = cell.Font.Bold;
                        font.IsItalic = cell.Font.Italic;
                        style.SetFont(font);
                    }
                    if (cell.Alignment != null)
                        style.Alignment = cell.Alignment == XLSExportDemo.Alignment.Left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
                    if (format != null)
                        style.DataFormat = workbook.CreateDataFormat().GetFormat(format);
                }
                target.CellStyle = style;
            }
            foreach (var width in columnWidths)
                sheet.SetColumnWidth(width.Key, Math.Min(255 * 256, width.Value * 256 / 7));
            workbook.Write(stream);
        }
    }
}
