/*
 * Builds a bordered table of measurement rows inside a Telerik RadDocument for PDF export and
 * appends it to the document's last section. CreateGridDocument reads the global patient details
 * and rest-indicator flag once to decide whether two optional columns appear. It then applies the
 * same two flags to the header row and to every data row, so cells stay under their headers. Each
 * data cell's text goes through an AddCellValue overload; the one taking a column name swaps
 * marker values for a coloured bullet or a check mark and sets font, size and sometimes padding.
 * Because that overload can replace padding, the order in which a caller sets padding and adds the
 * value matters.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using Telerik.Windows.Documents.Model;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Client;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    public static partial class PDFExportMethodes
    {
        /// <summary>
        /// Creates document for pdf generation.
        /// </summary>
        /// <param name="document">Provides document where the measurement table is created and added.</param>
        /// <param name="measurmen">Provides the measurements for which table has to be generated </param>
        /// <param name="isShowColumnHeaders">Provides where should the column headers be shown in the generated  measuremnts table.</param>
        public static void CreateGridDocument(Telerik.Windows.Documents.Model.RadDocument document, PDFExportMesurment measurmen, bool isShowColumnHeaders = true)
        {
            // Reuses the document's last section, so repeated calls on one document place their
            // tables one after another in that section. A new section is created and added only
            // when the document has no sections yet.
            Section section1 = document.Sections.LastOrDefault();
            if (section1 == null)
            {
                section1 = new Section();
                document.Sections.Add(section1);
            }
            // Each call creates exactly one table, added to the section before any rows are filled
            // in. The border passed here is a single gray line of width 1 that applies to the
            // whole table.
            Table table = new Table();
            table.Borders = new TableBorders(new Border(1, BorderStyle.Single, Color.FromRgb(150, 150, 150)));
            section1.Blocks.Add(table);
            // The optional columns depend on global state, not on the measurement object passed
            // in. A loaded patient whose UserLevel matches the name of UserLevel.Advanced,
            // ignoring case, turns on the heart column. A null patient gives false here, so both
            // optional columns are left out.
            bool HeartDisorder_Show = GeneralDeclaration.currentPatientDetails != null && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase);
            // The resting column can only appear together with the heart column. With
            // IsRestIndicatorShow true but a non-advanced or missing patient, the flag still comes
            // out false.
            bool RestingIndicator_Show = HeartDisorder_Show && GeneralDeclaration.IsRestIndicatorShow;
            // Turning headers off removes only this row. The data rows below pick their columns
            // with the same two flags either way, so the row width does not depend on this
            // parameter.
            if (isShowColumnHeaders)
            {
                // Each header cell takes its alignment and preferred width from the same measurmen
                // properties that the data cells use later, so a column's width and alignment are
                // defined in one place. The light gray background set on every header cell sets
                // the header row apart from the data rows.
                TableRow headerRow = new TableRow();
                table.Rows.Add(headerRow);
                TableCell headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.Date_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.Date_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.Date_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.Time_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.Time_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.Time_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.DayDuration_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.DayDuration_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.DayDuration_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.Systolic_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.Systolic_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.Systolic_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.Diastolic_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.Diastolic_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.Diastolic_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.Pulse_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.Pulse_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.Pulse_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.MAD_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.MAD_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.MAD_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.ImageForWHO_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.ImageForWHO_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.ImageForWHO_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                // Column order is fixed: date, time, day duration, systolic, diastolic, pulse,
                // MAD, WHO marker, then the optional heart and resting columns, then manual, graph
                // and comment. The data loop below must add cells in exactly this order and under
                // the same conditions, or values land under the wrong headers.
                if (HeartDisorder_Show)
                {
                    headerCell = new TableCell();
                    headerCell.TextAlignment = measurmen.HeartDisorder_Alignment;
                    headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(headerCell, measurmen.HeartDisorder_Header);
                    headerCell.PreferredWidth = new TableWidthUnit(measurmen.HeartDisorder_Size);
                    headerCell.Background = Color.FromRgb(215, 215, 215);
                    headerRow.Cells.Add(headerCell);
                }
                if (RestingIndicator_Show)
                {
                    headerCell = new TableCell();
                    headerCell.TextAlignment = measurmen.RestingIndicator_Alignment;
                    headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                    headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                    AddHeaderCellValue(headerCell, measurmen.RestingIndicator_Header);
                    headerCell.PreferredWidth = new TableWidthUnit(measurmen.RestingIndicator_Size);
                    headerCell.Background = Color.FromRgb(215, 215, 215);
                    headerRow.Cells.Add(headerCell);
                }
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.ImageForIsManually_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.ImageForIsManually_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.ImageForIsManually_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.IncludeInGraph_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.IncludeInGraph_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.IncludeInGraph_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
                // This writes into the caller's object, replacing any Comment_Header it had, and
                // only when headers are shown. The resource key differs for advanced and basic
                // users. If the key is missing, the resource lookup yields null and ToString
                // throws.
                if (HeartDisorder_Show)
                    measurmen.Comment_Header = Application.Current.Resources["Scale_PDF_Comment"].ToString();
                else
                    measurmen.Comment_Header = Application.Current.Resources["Scale_DG_CommentBasic"].ToString();
                headerCell = new TableCell();
                headerCell.TextAlignment = measurmen.Comment_Alignment;
                headerCell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, measurmen.Comment_Header);
                headerCell.PreferredWidth = new TableWidthUnit(measurmen.Comment_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);
            }
            // One table row is added per measurement. An empty Measurments collection leaves only
            // the header row, or a table with no rows when headers are off.
            foreach (PDFExportMesurmentData mDr in measurmen.Measurments)
            {
                TableRow row = new TableRow();
                table.Rows.Add(row);
                TableCell cell = new TableCell();
                cell.TextAlignment = measurmen.Date_Alignment;
                // Text columns use the AddCellValue overload that takes a bool, so no marker
                // conversion happens for them. A null Date is turned into an empty string before
                // the call.
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 0, 0);
                AddCellValue(cell, mDr.Date != null ? mDr.Date.ToString() : string.Empty, false);
                cell.PreferredWidth = new TableWidthUnit(measurmen.Date_Size);
                row.Cells.Add(cell);
                cell = new TableCell();
                cell.TextAlignment = measurmen.Time_Alignment;
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 0, 0);
                AddCellValue(cell, mDr.Time != null ? mDr.Time.ToString() : string.Empty, false);
                cell.PreferredWidth = new TableWidthUnit(measurmen.Time_Size);
                row.Cells.Add(cell);
                cell = new TableCell();
                cell.TextAlignment = measurmen.DayDuration_Alignment;
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 0, 0);
                AddCellValue(cell, mDr.DayDuration != null ? mDr.DayDuration.ToString() : string.Empty, false);
                cell.PreferredWidth = new TableWidthUnit(measurmen.DayDuration_Size);
                row.Cells.Add(cell);
                cell = new TableCell();
                cell.TextAlignment = measurmen.Systolic_Alignment;
                // The numeric columns swap the first and third padding values compared with the
                // text columns. Nullable readings are printed only when they have a value, so a
                // missing systolic value gives an empty cell rather than an error.
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(0, 5, 2, 0);
                AddCellValue(cell, mDr.Systolic.HasValue ? mDr.Systolic.ToString() : string.Empty, false);
                cell.PreferredWidth = new TableWidthUnit(measurmen.Systolic_Size);
                row.Cells.Add(cell);
                cell = new TableCell();
                cell.TextAlignment = measurmen.Diastolic_Alignment;
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(0, 5, 2, 0);
                AddCellValue(cell, mDr.Diastolic.HasValue ? mDr.Diastolic.ToString() : string.Empty, false);
                cell.PreferredWidth = new TableWidthUnit(measurmen.Diastolic_Size);
                row.Cells.Add(cell);
                cell = new TableCell();
                cell.TextAlignment = measurmen.Pulse_Alignment;
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(0, 5, 2, 0);
                AddCellValue(cell, mDr.Pulse.HasValue ? mDr.Pulse.ToString() : string.Empty, false);
                cell.PreferredWidth = new TableWidthUnit(measurmen.Pulse_Size);
                row.Cells.Add(cell);
                cell = new TableCell();
                cell.TextAlignment = measurmen.MAD_Alignment;
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(0, 5, 2, 0);
                AddCellValue(cell, mDr.MAD.HasValue ? mDr.MAD.ToString() : string.Empty, false);
                cell.PreferredWidth = new TableWidthUnit(measurmen.MAD_Size);
                row.Cells.Add(cell);
                cell = new TableCell();
                cell.TextAlignment = measurmen.ImageForWHO_Alignment;
                // The WHO value is passed as its ToString text. AddCellValue compares that text
                // with WHOGrade names to choose a coloured bullet.
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 0, 0, 0);
                AddCellValue(cell, mDr.ImageForWHO.ToString(), "ImageForWHO");
                cell.PreferredWidth = new TableWidthUnit(measurmen.ImageForWHO_Size);
                row.Cells.Add(cell);
                if (HeartDisorder_Show)
                {
                    cell = new TableCell();
                    cell.TextAlignment = measurmen.HeartDisorder_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 0, 0, 0);
                    // HeartDisorder is nullable. Null and false both end in a blank cell, because
                    // AddCellValue reacts only to the text "True".
                    AddCellValue(cell, mDr.HeartDisorder.HasValue ? mDr.HeartDisorder.ToString() : string.Empty,"HeartDisorder");
                    cell.PreferredWidth = new TableWidthUnit(measurmen.HeartDisorder_Size);
                    row.Cells.Add(cell);
                }
                if (RestingIndicator_Show)
                {
                    cell = new TableCell();
                    cell.TextAlignment = measurmen.RestingIndicator_Alignment;
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 0, 0, 0);
                    // Same conversion as the heart column. This cell is added only when
                    // RestingIndicator_Show is true, which already implies the heart cell was
                    // added just before it.
                    AddCellValue(cell, mDr.RestingIndicator.HasValue ? mDr.RestingIndicator.ToString() : string.Empty,"RestingIndicator");
                    cell.PreferredWidth = new TableWidthUnit(measurmen.RestingIndicator_Size);
                    row.Cells.Add(cell);
                }
                cell = new TableCell();
                cell.TextAlignment = measurmen.ImageForIsManually_Alignment;
                // This padding is set before AddCellValue is called. For this column that method
                // then sets its own padding, so the value written here does not survive.
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 0, 0);
                AddCellValue(cell, mDr.ImageForIsManually != null ? mDr.ImageForIsManually.ToString() : string.Empty,"ImageForIsManually");
                cell.PreferredWidth = new TableWidthUnit(measurmen.ImageForIsManually_Size);
                row.Cells.Add(cell);
                cell = new TableCell();
                cell.TextAlignment = measurmen.IncludeInGraph_Alignment;
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 0, 0);
                // Any non-null IncludeInGraph produces text. AddCellValue shows a check mark for
                // any non-blank text, whatever that text says.
                AddCellValue(cell, mDr.IncludeInGraph != null ? mDr.IncludeInGraph.ToString() : string.Empty,"IncludeInGraph");
                cell.PreferredWidth = new TableWidthUnit(measurmen.IncludeInGraph_Size);
                row.Cells.Add(cell);
                cell = new TableCell();
                cell.TextAlignment = measurmen.Comment_Alignment;
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(2, 5, 0, 0);
                // The comment column goes through the bool overload, so comment text is not
                // converted into a marker.
                AddCellValue(cell, mDr.Comment != null ? mDr.Comment.ToString() : string.Empty, false);
                cell.PreferredWidth = new TableWidthUnit(measurmen.Comment_Size);
                row.Cells.Add(cell);
            }
        }

        /// <summary>
        /// Adds the value to a table cell
        /// </summary>
        /// <param name="cell">Provides the cell the value should be added to</param>
        /// <param name="value">Provides what value(text) should be set to the cell</param>
        /// <param name="colUniqueName">Provides sorted column name that decides how the value is shown in the cell</param>
        public static void AddCellValue(TableCell cell, string value,string colUniqueName)
        {
            // Each call adds a new paragraph to the cell. Calling it twice on one cell stacks two
            // lines instead of replacing the text.
            Paragraph par = new Paragraph();
            cell.Blocks.Add(par);
            // Null, empty or whitespace-only input becomes a single space. Every span therefore
            // gets non-empty text, and the Equals calls below never run on null. Example: a null
            // heart value arrives as "", becomes " ", fails the "True" test and stays " ".
            if (string.IsNullOrWhiteSpace(value))
                value = " ";
            Span sp = new Span();
            // Size 18 is the default and is kept by the bullet branches; only the check-mark
            // branches lower it to 12. colUniqueName is compared ignoring case. A name that
            // matches no branch leaves the value unchanged, printed bold Verdana at 18 in the
            // default colour. A null colUniqueName throws on the first Equals.
            sp.FontSize = 18;
            //Adding images into the cell according to colNameValue
            if (colUniqueName.Equals("ImageForWHO", StringComparison.InvariantCultureIgnoreCase))
            {
                // Matching uses WHOGrade enum names, ignoring case. Three grades share one colour,
                // and each of the other three handled grades gets its own colour. For example,
                // "grade3" matches Grade3 and becomes a bullet coloured 240,59,67. Text that
                // matches no grade, such as the blank " ", passes through unchanged.
                if (value.Equals(WHOGrade.HighNormal.ToString(), StringComparison.InvariantCultureIgnoreCase) || value.Equals(WHOGrade.Normal.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                    value.Equals(WHOGrade.Optimum.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    value = "•";
                    sp.ForeColor = Color.FromRgb(101, 194, 148);
                }
                else if (value.Equals(WHOGrade.Grade2.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    value = "•";
                    sp.ForeColor = Color.FromRgb(249, 164, 80);
                }
                else if (value.Equals(WHOGrade.Grade3.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    value = "•";
                    sp.ForeColor = Color.FromRgb(240, 59, 67);
                }
                else if (value.Equals(WHOGrade.Grade1.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    value = "•";
                    sp.ForeColor = Color.FromRgb(255, 212, 87);
                }
            }
            else if (colUniqueName.Equals("IncludeInGraph", StringComparison.InvariantCultureIgnoreCase) || colUniqueName.Equals("ImageForIsManually", StringComparison.InvariantCultureIgnoreCase) ||
                     colUniqueName.Equals("ImageForSports", StringComparison.InvariantCultureIgnoreCase))
            {
                // Any non-blank text becomes a check mark, and a blank value keeps its single
                // space. The padding set in this branch overwrites whatever the caller set before
                // the call.
                if (value.Trim() != string.Empty)
                {
                    value = "√";
                }
                cell.Padding = new Telerik.Windows.Documents.Layout.Padding(0, 5, 2, 0);
                sp.ForeColor = Color.FromRgb(0, 81, 158);
                sp.FontSize = 12;
            }
            else if (colUniqueName.Equals("GlucoseTargetImage", StringComparison.InvariantCultureIgnoreCase))
            {
                // Bullet colours here come from application resources, not fixed RGB values. The
                // cast to Brush throws if the resource is some other type. A missing key or a
                // non-solid brush leaves bColor1 null, so reading Color throws. Glucose text that
                // matches no grade stays as plain text.
                if (value.Equals(GlucoseTargetsGrade.AboveTarget.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    value = "•";
                    Brush bColor = (Brush)Application.Current.Resources["WHORedColor"];
                    SolidColorBrush bColor1 = bColor as SolidColorBrush;
                    sp.ForeColor = bColor1.Color;
                }
                else if (value.Equals(GlucoseTargetsGrade.WithinTarget.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    value = "•";
                    Brush bColor = (Brush)Application.Current.Resources["WHOGreenColor"];
                    SolidColorBrush bColor1 = bColor as SolidColorBrush;
                    sp.ForeColor = bColor1.Color;
                }
                else if (value.Equals(GlucoseTargetsGrade.BelowTarget.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    value = "•";
                    Brush bColor = (Brush)Application.Current.Resources["WHOBlueColor"];
                    SolidColorBrush bColor1 = bColor as SolidColorBrush;
                    sp.ForeColor = bColor1.Color;
                }
            }

            else if (colUniqueName.Equals("HeartDisorder", StringComparison.InvariantCultureIgnoreCase))
            {
                // "True" is the text a nullable bool holding true produces. "False" and blank both
                // become a single space, so only true readings show a check mark, sized and padded
                // like the other check columns.
                if (value.Equals("True", StringComparison.InvariantCultureIgnoreCase))
                {
                    value = "√";
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(0, 5, 2, 0);
                    sp.ForeColor = Color.FromRgb(0, 81, 158);
                    sp.FontSize = 12;
                }
                else
                {
                    value = " ";
                }
            }
            else if (colUniqueName.Equals("RestingIndicator", StringComparison.InvariantCultureIgnoreCase))
            {
                // Same rule as the heart column: only "True" gives a check mark, and anything else
                // becomes a single space.
                if (value.Equals("True", StringComparison.InvariantCultureIgnoreCase))
                {
                    value = "√";
                    cell.Padding = new Telerik.Windows.Documents.Layout.Padding(0, 5, 2, 0);
                    sp.ForeColor = Color.FromRgb(0, 81, 158);
                    sp.FontSize = 12;
                }
                else
                {
                    value = " ";
                }
            }
            // Bold and Verdana apply on every path, including blank cells and unconverted text.
            sp.FontWeight = FontWeights.Bold;
            sp.FontFamily = new FontFamily("Verdana");
            sp.Text = value;
            // The span is the only inline in the new paragraph, so the cell shows exactly one line
            // of text per call.
            par.Inlines.Add(sp);
        }
    }
}
