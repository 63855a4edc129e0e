/*
 * Appends one bordered table of scale measurements to the end of a RadDocument, using the last
 * section or a new one if the document has none. An optional grey header row comes first, then one
 * data row per entry in measurmen.scaleMeasurement. Every column takes its alignment, preferred
 * width and header text from matching properties on the PDFExportMesurmentScale object. Which
 * columns appear depends on whether the global current patient has the Advanced user level: 22
 * columns if so, otherwise 9. Building the header row also overwrites measurmen.Comment_Header, so
 * the caller's object is changed as a side effect.
 */
using System;
using System.Linq;
using Telerik.Windows.Documents.Model;
using System.Windows;
using System.Windows.Media;
using Belrilin.HealthCoach.Core;
using Belrilin.DeviceCommunicator.SupportLib;
using System.Runtime.CompilerServices;
using Belrilin.HealthCoach.Core.Entity;
using Telerik.Windows.Documents;
using System.Windows.Media.Effects;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Media;
using Telerik.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls;
using Point = System.Windows.Point;
using Border = Telerik.Windows.Documents.Model.Border;
using Belrilin.HealthCoach.Core.Enums;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    public static partial class PDFExportMethodes
    {
        /// <summary>
        /// Creates the grid document scale.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="measurmen">The measurmen.</param>
        /// <param name="isShowColumnHeaders">if set to <c>true</c> [is show column headers].</param>
        public static void CreateGridDocumentScale(RadDocument document, PDFExportMesurmentScale measurmen, bool isShowColumnHeaders = true)
        {
            // The table is appended after any content already in the document, so calling this
            // method repeatedly on one document stacks the tables one below another in the same
            // final section.
            Section section = document.Sections.LastOrDefault();

            // A document with no sections gets a fresh one. Without it, LastOrDefault returns null
            // and the Blocks access below would throw.
            if (section == null)
            {
                section = new Section();
                document.Sections.Add(section);
            }

            Table table = new Table();
            // Only the table gets an outer border. It is a single 1-unit line in mid grey
            // (150,150,150), which is darker than the header fill used further down.
            table.Borders = new TableBorders(new Border(1, BorderStyle.Single, Color.FromRgb(150, 150, 150)));
            // The table is attached to the section before any rows exist. Rows added to table.Rows
            // afterwards still land in the document because the same Table instance is filled in
            // place.
            section.Blocks.Add(table);

            // The user level is read once here and used by both the header block and the row loop.
            // This keeps the header cells and data cells in the same columns. A null
            // currentPatientDetails counts as non-advanced. The level string is compared to the
            // enum name "Advanced" ignoring case, so "advanced" or "ADVANCED" also choose the
            // 22-column layout.
            var isUserLevelProfe = (GeneralDeclaration.currentPatientDetails != null
                                    && GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(),
                                                                                                 StringComparison.InvariantCultureIgnoreCase));
          
            // With isShowColumnHeaders false the table holds only data rows, and Comment_Header is
            // not touched. If scaleMeasurement is also empty, an empty table is still added to the
            // section.
            if (isShowColumnHeaders)
            {
                //
                // Create headers
                // 
                var headerWriter = new TableRow();
                // The header row is added to the table before any data row, so it is always the
                // table's first row.
                table.Rows.Add(headerWriter);
                // Each header cell follows the same five steps: alignment, padding, top vertical
                // alignment, text via AddHeaderCellValue, and then preferred width and grey
                // (215,215,215) background. A new column must repeat all of these and also get a
                // matching data cell in the loop below at the same position.
                var tableCell = new TableCell();
                tableCell.TextAlignment = measurmen.Date_Alignment;
                tableCell.Padding = new Padding(2,5,2, 0);
                // Header cells are aligned to the top so that header texts that wrap to different
                // line counts still start on one line. Data cells below do not set a vertical
                // alignment.
                tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(tableCell, measurmen.Date_Header);
                // The width comes from the same Date_Size property that the data cells use. Header
                // and data cells in one column therefore request the same width.
                tableCell.PreferredWidth = new TableWidthUnit(measurmen.Date_Size);
                tableCell.Background = Color.FromRgb(215, 215, 215);
                headerWriter.Cells.Add(tableCell);

                tableCell = new TableCell();
                tableCell.TextAlignment = measurmen.Time_Alignment;
                tableCell.Padding = new Padding(2,5, 2, 0);
                tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(tableCell, measurmen.Time_Header);
                tableCell.PreferredWidth = new TableWidthUnit(measurmen.Time_Size);
                tableCell.Background = Color.FromRgb(215, 215, 215);
                headerWriter.Cells.Add(tableCell);

                tableCell = new TableCell();
                tableCell.TextAlignment = measurmen.WeightDisplayString_Alignment;
                tableCell.Padding = new Padding(2,5, 2, 0);
                tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(tableCell, measurmen.WeightDisplayString_Header);
                tableCell.PreferredWidth = new TableWidthUnit(measurmen.WeightDisplayString_Size);
                tableCell.Background = Color.FromRgb(215, 215, 215);
                headerWriter.Cells.Add(tableCell);

                tableCell = new TableCell();
                tableCell.TextAlignment = measurmen.BodyFatPctString_Alignment;
                tableCell.Padding = new Padding(2,5, 2, 0);
                tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(tableCell, measurmen.BodyFatPctString_Header);
                tableCell.PreferredWidth = new TableWidthUnit(measurmen.BodyFatPctString_Size);
                tableCell.Background = Color.FromRgb(215, 215, 215);
                headerWriter.Cells.Add(tableCell);
                // In the advanced layout, seven columns go between body fat and BMI: the upper and
                // lower body fat values, water, muscle, the upper and lower muscle values, and
                // bone mass. Their order here must match the same conditional block in the row
                // loop.
                if (isUserLevelProfe)
                {
                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.BodyFatPctUpperString_Alignment;
                    tableCell.Padding = new Padding(2, 5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.BodyFatPctUpperString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.BodyFatPctUpperString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);

                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.BodyFatPctLowerString_Alignment;
                    tableCell.Padding = new Padding(2, 5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.BodyFatPctLowerString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.BodyFatPctLowerString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);
                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.WaterPctString_Alignment;
                    tableCell.Padding = new Padding(2,5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.WaterPctString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.WaterPctString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);
                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.MusclePctString_Alignment;
                    tableCell.Padding = new Padding(2,5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.MusclePctString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.MusclePctString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);

                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.MusclePctUpperString_Alignment;
                    tableCell.Padding = new Padding(2, 5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.MusclePctUpperString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.MusclePctUpperString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);

                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.MusclePctLowerString_Alignment;
                    tableCell.Padding = new Padding(2, 5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.MusclePctLowerString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.MusclePctLowerString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);
                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.BoneMassDisplayString_Alignment;
                    tableCell.Padding = new Padding(2,5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.BoneMassDisplayString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.BoneMassDisplayString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);
                }
                // BMI is shown at both levels. It sits after the optional advanced block, so its
                // column index depends on the level: 5th in the basic layout and 12th in the
                // advanced one.
                tableCell = new TableCell();
                tableCell.TextAlignment = measurmen.BMIString_Alignment;
                tableCell.Padding = new Padding(2,5, 2, 0);
                tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(tableCell, measurmen.BMIString_Header);
                tableCell.PreferredWidth = new TableWidthUnit(measurmen.BMIString_Size);
                tableCell.Background = Color.FromRgb(215, 215, 215);
                headerWriter.Cells.Add(tableCell);

                // The second advanced group adds six columns between BMI and target weight: BMR,
                // AMR, activity grade, waist, hip and WHR. The else branch adds no cells and only
                // chooses the basic comment caption.
                if (isUserLevelProfe)
                {
                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.BMRKCal_Alignment;
                    tableCell.Padding = new Padding(2,5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.BMRKCal_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.BMRKCal_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);

                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.AMRKcalString_Alignment;
                    tableCell.Padding = new Padding(2,5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.AMRKcalString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.AMRKcalString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);

                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.ActivityGradeString_Alignment;
                    tableCell.Padding = new Padding(2,5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.ActivityGradeString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.ActivityGradeString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);
                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.WaistCircumferenceDisplayString_Alignment;
                    tableCell.Padding = new Padding(2,5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.WaistCircumferenceDisplayString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.WaistCircumferenceDisplayString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);

                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.HipCircumferenceDisplayString_Alignment;
                    tableCell.Padding = new Padding(2,5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.HipCircumferenceDisplayString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.HipCircumferenceDisplayString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);

                    tableCell = new TableCell();
                    tableCell.TextAlignment = measurmen.WHRString_Alignment;
                    tableCell.Padding = new Padding(2,5, 2, 0);
                    tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                    AddHeaderCellValue(tableCell, measurmen.WHRString_Header);
                    tableCell.PreferredWidth = new TableWidthUnit(measurmen.WHRString_Size);
                    tableCell.Background = Color.FromRgb(215, 215, 215);
                    headerWriter.Cells.Add(tableCell);
                    // Comment_Header is written here, before the Comment header cell is built at
                    // the end of this block, so that cell shows the caption for the current level.
                    // Moving this assignment after that cell would show whatever header text the
                    // object held before. The caption comes from the application resource
                    // dictionary, so it follows the loaded resources and not a string in code.
                    measurmen.Comment_Header = Application.Current.Resources["Scale_PDF_Comment"].ToString();
                }
                else
                {
                    // In the basic layout the comment caption comes from a different resource key.
                    // Because the value is stored back on measurmen, it stays on the object after
                    // this method returns.
                    measurmen.Comment_Header = Application.Current.Resources["Scale_DG_CommentBasic"].ToString();
                }

                // Target weight, the manual-entry marker, the include-in-graph flag and the
                // comment close every row at both levels. These are the last four of the 9 basic
                // columns and of the 22 advanced ones.
                tableCell = new TableCell();
                tableCell.TextAlignment = measurmen.TargetWeightDisplayString_Alignment;
                tableCell.Padding = new Padding(2, 5, 2, 0);
                tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(tableCell, measurmen.TargetWeightDisplayString_Header);
                tableCell.PreferredWidth = new TableWidthUnit(measurmen.TargetWeightDisplayString_Size);
                tableCell.Background = Color.FromRgb(215, 215, 215);
                headerWriter.Cells.Add(tableCell);

                tableCell = new TableCell();
                tableCell.TextAlignment = measurmen.ImageForIsManually_Alignment;
                tableCell.Padding = new Padding(2, 5, 2, 0);
                tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(tableCell, measurmen.ImageForIsManually_Header);
                tableCell.PreferredWidth = new TableWidthUnit(measurmen.ImageForIsManually_Size);
                tableCell.Background = Color.FromRgb(215, 215, 215);
                headerWriter.Cells.Add(tableCell);

                tableCell = new TableCell();
                tableCell.TextAlignment = measurmen.IncludeInGraph_Alignment;
                tableCell.Padding = new Padding(2, 5, 2, 0);
                tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(tableCell, measurmen.IncludeInGraph_Header);
                tableCell.PreferredWidth = new TableWidthUnit(measurmen.IncludeInGraph_Size);
                tableCell.Background = Color.FromRgb(215, 215, 215);
                headerWriter.Cells.Add(tableCell);

                // The comment column is always last. Its header text is the value set a few lines
                // above, not one supplied by the caller.
                tableCell = new TableCell();
                tableCell.TextAlignment = measurmen.Comment_Alignment;
                tableCell.Padding = new Padding(2, 5, 2, 0);
                tableCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(tableCell, measurmen.Comment_Header);
                tableCell.PreferredWidth = new TableWidthUnit(measurmen.Comment_Size);
                tableCell.Background = Color.FromRgb(215, 215, 215);
                headerWriter.Cells.Add(tableCell);
                
                
            }

            //
            // Create rows
            //
            foreach (var scaleMen in measurmen.scaleMeasurement)
            {
                // Each measurement gets exactly one row, in the order of scaleMeasurement. The
                // cells below must follow the header's column order and isUserLevelProfe
                // conditions one for one, or the values end up under the wrong captions.
                var tableRow = new TableRow();
                // The row is added to the table before its cells are filled. Cells added
                // afterwards still show because the same TableRow instance is changed in place.
                table.Rows.Add(tableRow);
                
                // Data cells reuse the column's alignment and width but have no background and no
                // vertical alignment, so they keep the document defaults and differ from the grey
                // header.
                var cell = new TableCell();
                cell.TextAlignment = measurmen.Date_Alignment;
                cell.Padding = new Padding(2, 5, 2, 0);
                // A null value becomes an empty cell, not the text "null" or an exception.
                // Non-null values are shown by their ToString result, so a date appears as
                // ToString formats it under the current culture.
                AddCellValue(cell, scaleMen.Date != null ? scaleMen.Date.ToString() : string.Empty);
                cell.PreferredWidth = new TableWidthUnit(measurmen.Date_Size);
                tableRow.Cells.Add(cell);

                cell = new TableCell();
                cell.TextAlignment = measurmen.Time_Alignment;
                cell.Padding = new Padding(2, 5, 2, 0);
                // The same null-to-empty pattern is used for every nullable column. An empty cell
                // keeps its width, so the columns stay aligned even when a measurement has no
                // value.
                AddCellValue(cell, scaleMen.Time != null ? scaleMen.Time.ToString() : string.Empty);
                cell.PreferredWidth = new TableWidthUnit(measurmen.Time_Size);
                tableRow.Cells.Add(cell);

                cell = new TableCell();
                cell.TextAlignment = measurmen.WeightDisplayString_Alignment;
                cell.Padding = new Padding(2, 5, 2, 0);
                AddCellValue(cell, scaleMen.WeightDisplayString != null ? scaleMen.WeightDisplayString.ToString() : string.Empty);
                cell.PreferredWidth = new TableWidthUnit(measurmen.WeightDisplayString_Size);
                tableRow.Cells.Add(cell);

                cell = new TableCell();
                cell.TextAlignment = measurmen.BodyFatPctString_Alignment;
                cell.Padding = new Padding(2, 5, 2, 0);
                AddCellValue(cell, scaleMen.BodyFatPctString != null ? scaleMen.BodyFatPctString.ToString() : string.Empty);
                cell.PreferredWidth = new TableWidthUnit(measurmen.BodyFatPctString_Size);
                tableRow.Cells.Add(cell);
                // This block is the data counterpart of the first advanced header block. It adds
                // the same seven columns in the same order under the same isUserLevelProfe value,
                // so a basic-level row has 4 cells before BMI and an advanced row has 11.
                if (isUserLevelProfe)
                {
                    cell = new TableCell();
                    cell.TextAlignment = measurmen.BodyFatPctUpperString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.BodyFatPctUpperString != null ? scaleMen.BodyFatPctUpperString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.BodyFatPctUpperString_Size);
                    tableRow.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.BodyFatPctLowerString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.BodyFatPctLowerString != null ? scaleMen.BodyFatPctLowerString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.BodyFatPctLowerString_Size);
                    tableRow.Cells.Add(cell);
                    cell = new TableCell();
                    cell.TextAlignment = measurmen.WaterPctString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.WaterPctString != null ? scaleMen.WaterPctString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.WaterPctString_Size);
                    tableRow.Cells.Add(cell);
                    cell = new TableCell();
                    cell.TextAlignment = measurmen.MusclePctString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.MusclePctString != null ? scaleMen.MusclePctString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.MusclePctString_Size);
                    tableRow.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.MusclePctUpperString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.MusclePctUpperString != null ? scaleMen.MusclePctUpperString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.MusclePctUpperString_Size);
                    tableRow.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.MusclePctLowerString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.MusclePctLowerString != null ? scaleMen.MusclePctLowerString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.MusclePctLowerString_Size);
                    tableRow.Cells.Add(cell);
                    cell = new TableCell();
                    cell.TextAlignment = measurmen.BoneMassDisplayString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.BoneMassDisplayString != null ? scaleMen.BoneMassDisplayString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.BoneMassDisplayString_Size);
                    tableRow.Cells.Add(cell);
                }
                // BMI follows the optional block at both levels, which keeps it under the BMI
                // header in either layout.
                cell = new TableCell();
                cell.TextAlignment = measurmen.BMIString_Alignment;
                cell.Padding = new Padding(2, 5, 2, 0);
                AddCellValue(cell, scaleMen.BMIString != null ? scaleMen.BMIString.ToString() : string.Empty);
                cell.PreferredWidth = new TableWidthUnit(measurmen.BMIString_Size);
                tableRow.Cells.Add(cell);

                // This is the data counterpart of the second advanced header block: six cells from
                // BMR through WHR.
                if (isUserLevelProfe)
                {
                    cell = new TableCell();
                    cell.TextAlignment = measurmen.BMRKCal_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    // BMRKCal is converted with ToString directly and has no null check, unlike
                    // its neighbours. Whatever its ToString returns is what the cell shows.
                    AddCellValue(cell, scaleMen.BMRKCal.ToString());
                    cell.PreferredWidth = new TableWidthUnit(measurmen.BMRKCal_Size);
                    tableRow.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.AMRKcalString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.AMRKcalString != null ? scaleMen.AMRKcalString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.AMRKcalString_Size);
                    tableRow.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.ActivityGradeString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.ActivityGradeString != null ? scaleMen.ActivityGradeString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.ActivityGradeString_Size);
                    tableRow.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.WaistCircumferenceDisplayString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.WaistCircumferenceDisplayString != null ? scaleMen.WaistCircumferenceDisplayString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.WaistCircumferenceDisplayString_Size);
                    tableRow.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.HipCircumferenceDisplayString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.HipCircumferenceDisplayString != null ? scaleMen.HipCircumferenceDisplayString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.HipCircumferenceDisplayString_Size);
                    tableRow.Cells.Add(cell);

                    cell = new TableCell();
                    cell.TextAlignment = measurmen.WHRString_Alignment;
                    cell.Padding = new Padding(2, 5, 2, 0);
                    AddCellValue(cell, scaleMen.WHRString != null ? scaleMen.WHRString.ToString() : string.Empty);
                    cell.PreferredWidth = new TableWidthUnit(measurmen.WHRString_Size);
                    tableRow.Cells.Add(cell);
                }


                // Target weight starts the four closing columns that every row has, matching the
                // header order: target weight, manual marker, include-in-graph, comment.
                cell = new TableCell();
                cell.TextAlignment = measurmen.TargetWeightDisplayString_Alignment;
                cell.Padding = new Padding(2, 5, 2, 0);
                AddCellValue(cell, scaleMen.TargetWeightDisplayString != null ? scaleMen.TargetWeightDisplayString.ToString() : string.Empty);
                cell.PreferredWidth = new TableWidthUnit(measurmen.TargetWeightDisplayString_Size);
                tableRow.Cells.Add(cell);

                cell = new TableCell();
                cell.TextAlignment = measurmen.ImageForIsManually_Alignment;
                // The last three data cells use 0 instead of 2 as the third padding value. The
                // header cells for these columns keep 2, so header and data padding differ
                // slightly in these three columns.
                cell.Padding = new Padding(2, 5, 0, 0);
                // Unlike the other cells, this one and the include-in-graph cell pass the column
                // name as a third argument to AddCellValue. That overload decides how the value
                // string is put into the cell.
                AddCellValue(cell, scaleMen.ImageForIsManually != null ? scaleMen.ImageForIsManually.ToString() : string.Empty, "ImageForIsManually");
                cell.PreferredWidth = new TableWidthUnit(measurmen.ImageForIsManually_Size);
                tableRow.Cells.Add(cell);

                cell = new TableCell();
                cell.TextAlignment = measurmen.IncludeInGraph_Alignment;
                cell.Padding = new Padding(2, 5, 0, 0);
                // The flag is sent through ToString, with empty text when null, before it reaches
                // AddCellValue. This matches the manual-entry column above.
                AddCellValue(cell, scaleMen.IncludeInGraph != null ? scaleMen.IncludeInGraph.ToString() : string.Empty, "IncludeInGraph");
                cell.PreferredWidth = new TableWidthUnit(measurmen.IncludeInGraph_Size);
                tableRow.Cells.Add(cell);

                // The comment cell is the row's final cell. It uses the Comment_Size width and the
                // same padding as the two columns before it.
                cell = new TableCell();
                cell.TextAlignment = measurmen.Comment_Alignment;
                cell.Padding = new Padding(2, 5, 0, 0);
                AddCellValue(cell, scaleMen.Comment != null ? scaleMen.Comment.ToString() : string.Empty);
                cell.PreferredWidth = new TableWidthUnit(measurmen.Comment_Size);
                tableRow.Cells.Add(cell);
                
            }
        }
    }
}
