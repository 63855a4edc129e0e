using System;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using Belrilin.Excel9;

namespace Belrilin.HealthCoach.Core
{
    /// <summary>
    /// Writes the export sheet through Excel automation. The application and worksheet objects
    /// are reached late-bound; ranges, fonts, workbooks and sheets go through Belrilin.Excel9.
    /// Cells are addressed from 1, as Excel counts them.
    /// </summary>
    public class clsExcelReport
    {
        public enum FontName
        {
            Calibri,
            Bookman_Old_Style
        }

        /// <summary>
        /// Values are Excel colour numbers (blue * 65536 + green * 256 + red).
        /// </summary>
        public enum ExcelColor
        {
            White = 0xFFFFFF
        }

        private object excelApplication;
        private Workbooks workbooks;
        private Workbook workbook;
        private object worksheet;
        private Range range;

        public string ExcelFileName { get; set; }

        public bool IsExcelApplicationOpen()
        {
            return excelApplication != null;
        }

        public void OpenExcelApplication()
        {
            excelApplication = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application", true));
            SetProperty(excelApplication, "DisplayAlerts", false);
        }

        /// <summary>
        /// Without a name, takes the workbooks of the application opened for writing. With a name,
        /// opens that file in a visible Excel for the user.
        /// </summary>
        public void OpenExcelFile(string fileName = null)
        {
            if (fileName != null && excelApplication == null)
                OpenExcelApplication();
            workbooks = (Workbooks)GetProperty(excelApplication, "Workbooks");
            if (fileName != null)
            {
                workbook = workbooks.Open(fileName);
                SetProperty(excelApplication, "Visible", true);
            }
        }

        public void OpenWorkBook()
        {
            workbook = workbooks.Add(XlWBATemplate.xlWBATWorksheet);
        }

        public void OpenWorkSheet(string sheetName)
        {
            worksheet = workbook.Worksheets[1];
            SetProperty(worksheet, "Name", sheetName);
        }

        public void SetRange(string fromCell, string toCell = null)
        {
            range = (Range)(toCell == null ? GetProperty(worksheet, "Range", fromCell) : GetProperty(worksheet, "Range", fromCell, toCell));
        }

        /// <summary>
        /// Font for the current range; the colour fills the range's background. A name such as
        /// Bookman_Old_Style stands for the font "Bookman Old Style".
        /// </summary>
        public void SetFont(string fontName, int size, bool isBold, ExcelColor backColor)
        {
            range.Font.Name = fontName.Replace('_', ' ');
            range.Font.Size = size;
            range.Font.Bold = isBold;
            range.Interior.Color = (int)backColor;
        }

        public void MergeCells(bool merge)
        {
            range.MergeCells = merge;
        }

        public void ReleaseRangeObject()
        {
            if (range != null)
                Marshal.ReleaseComObject(range);
            range = null;
        }

        /// <summary>
        /// Strings and times go in as text; other values are left for Excel to read as it reads
        /// typed input. Alignment is "Left" or "Right".
        /// </summary>
        public void InsertValue(int row, int column, object value, Type type, string culture, string decimalPlace, string alignment)
        {
            Range cell = Cell(row, column);
            if (type == typeof(string) || type == typeof(TimeSpan))
                cell.NumberFormat = "@";
            cell.Value2 = value;
            cell.HorizontalAlignment = alignment == "Right" ? XlHAlign.xlHAlignRight : XlHAlign.xlHAlignLeft;
            Marshal.ReleaseComObject(cell);
        }

        public void InsertValueForSet(int row, int column, object value, Type type, string culture)
        {
            Range cell = Cell(row, column);
            cell.Value2 = value;
            Marshal.ReleaseComObject(cell);
        }

        /// <summary>
        /// The date is shown in the short date pattern of the given culture.
        /// </summary>
        public void InsertDateTimeValue(int row, int column, DateTime value, Type type, string culture)
        {
            Range cell = Cell(row, column);
            cell.NumberFormat = new CultureInfo(culture).DateTimeFormat.ShortDatePattern.ToLowerInvariant();
            cell.Value2 = value.ToOADate();
            cell.HorizontalAlignment = XlHAlign.xlHAlignLeft;
            Marshal.ReleaseComObject(cell);
        }

        /// <summary>
        /// decimalPlace is a DecimalPlaceForExcelExport name (zero, single or two places). A null
        /// value is written as 0.
        /// </summary>
        public void InsertDecimalValue(int row, int column, decimal? value, Type type, string culture, string decimalPlace, bool isRightAligned)
        {
            Range cell = Cell(row, column);
            if (decimalPlace == Enums.DecimalPlaceForExcelExport.zero.ToString())
                cell.NumberFormat = "0";
            else if (decimalPlace == Enums.DecimalPlaceForExcelExport.single.ToString())
                cell.NumberFormat = "0.0";
            else if (decimalPlace == Enums.DecimalPlaceForExcelExport.two.ToString())
                cell.NumberFormat = "0.00";
            cell.Value2 = (double)value.GetValueOrDefault();
            cell.HorizontalAlignment = isRightAligned ? XlHAlign.xlHAlignRight : XlHAlign.xlHAlignLeft;
            Marshal.ReleaseComObject(cell);
        }

        /// <summary>
        /// Fills one cell with an HTML colour such as "#f03b43".
        /// </summary>
        public void SetColorofCell(int row, int column, string htmlColor)
        {
            Color color = ColorTranslator.FromHtml(htmlColor);
            Range cell = Cell(row, column);
            cell.Interior.Color = color.R + color.G * 256 + color.B * 65536;
            Marshal.ReleaseComObject(cell);
        }

        public void setautowidth()
        {
            Range columns = (Range)GetProperty(worksheet, "Columns");
            columns.AutoFit();
            Marshal.ReleaseComObject(columns);
        }

        public void SaveAsWorksheet()
        {
            workbook.SaveAs(ExcelFileName);
        }

        public void CloseWorksheet()
        {
            if (worksheet != null)
                Marshal.ReleaseComObject(worksheet);
            worksheet = null;
        }

        public void CloseWorkbook(bool saveChanges)
        {
            workbook.Close(saveChanges);
            Marshal.ReleaseComObject(workbook);
            workbook = null;
        }

        /// <summary>
        /// Quits Excel and lets go of every object still held, so a failed export leaves no
        /// Excel process behind.
        /// </summary>
        public void CloseExcelApplication()
        {
            ReleaseRangeObject();
            CloseWorksheet();
            if (workbook != null)
                Marshal.ReleaseComObject(workbook);
            workbook = null;
            if (workbooks != null)
                Marshal.ReleaseComObject(workbooks);
            workbooks = null;
            if (excelApplication != null)
            {
                excelApplication.GetType().InvokeMember("Quit", BindingFlags.InvokeMethod, null, excelApplication, null);
                Marshal.ReleaseComObject(excelApplication);
            }
            excelApplication = null;
        }

        private Range Cell(int row, int column)
        {
            Range cells = (Range)GetProperty(worksheet, "Cells");
            Range cell = (Range)cells[row, column];
            Marshal.ReleaseComObject(cells);
            return cell;
        }

        private static object GetProperty(object target, string name, params object[] args)
        {
            return target.GetType().InvokeMember(name, BindingFlags.GetProperty, null, target, args);
        }

        private static void SetProperty(object target, string name, object value)
        {
            target.GetType().InvokeMember(name, BindingFlags.SetProperty, null, target, new object[] { value });
        }
    }
}
