/*
 * Builds the medication part of a PDF export on a Telerik RadDocument, plus a few shared helpers
 * for other export sections. CreateMedicationDocument gets the current user's medications from
 * populateMedicationGridData. If there are any, it writes a count line into the document's last
 * section, creating that section if none exists, and then calls CreateMedicationGridDocument. That
 * method appends a bordered seven-column table: an optional shaded header row, then one row per
 * medication, with each column's alignment, width and header text taken from the
 * PDFExportMedications object. If the list is empty, a bold title and a no-data message go into
 * the same section instead. The other helpers load activity measurements for a date range, write a
 * bold date-range title for a device type, and lay out one six-cell row of user information; they
 * share state through GeneralDeclaration (selected patient id, cached medications, and the
 * IsRestIndicatorShow flag).
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Media;

using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core.Enums;

using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.FormatProviders.Pdf;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    /// <summary>
    /// This class is used for generating different data information for PDF.
    /// </summary>
    public static partial class PDFExportMethodes
    {

        /// <summary>
        /// Method to filter the Activity Measurement details data from DB.
        /// </summary>
        /// <param name="fromDate">From Date.</param>
        /// <param name="toDate">To Date.</param>
        /// <returns>Returns the list of Filtered Activity Measurements Data.</returns>
        public static List<ASMeasurements> GetFilteredActivityData(DateTime? fromDate, DateTime? toDate)
        {
            // The empty list created here is replaced by the service result on the next
            // statements, so the service result alone decides what is returned.
            List<ASMeasurements> returnMeasurement = new List<ASMeasurements>();
            ASMeasurementService _objMasterChildService = new ASMeasurementService();
            // The query always uses the globally selected patient id, not a parameter;
            // Convert.ToDateTime on a null nullable date yields DateTime.MinValue, so a missing
            // bound becomes the smallest possible date.
            returnMeasurement = _objMasterChildService.GetAllMasterChildRecord(GeneralDeclaration.currentSelectedPatientId,
                                                                                Convert.ToDateTime(fromDate), Convert.ToDateTime(toDate));
            // Both a null and an empty service result come back as null, so callers must
            // null-check rather than test Count.
            if (returnMeasurement != null && returnMeasurement.Count > 0)
            {
                return returnMeasurement;
            }
            return null;
        }

        /// <summary>
        /// Method to generate PDF document information for list of Medication.
        /// </summary>
        /// <param name="document">PDF document.</param>
        /// <returns>Returns RadDocument object.</returns>
        public static RadDocument CreateMedicationDocument(RadDocument document)
        {
            PDFExportMedications _objMedicationMeasurements = null;
            _objMedicationMeasurements = new PDFExportMedications();
            // Loading the grid data first also sets GeneralDeclaration.IsRestIndicatorShow when
            // there are no cached medications, before any document content is written.
            _objMedicationMeasurements.MasterMedications = populateMedicationGridData();
            // Content is appended to the last existing section so it follows whatever earlier
            // export steps wrote; a fresh section is only created for a document that has none.
            Section currentSection = document.Sections.LastOrDefault<Section>();

            #region Create Section
            if (currentSection == null)
            {
                currentSection = new Section();
                document.Sections.Add(currentSection);
            }
            #endregion
            #region Set Table Values
            // Chooses between the count-plus-table layout and the no-data layout;
            // populateMedicationGridData returns an empty list rather than null when nothing is
            // cached, so Any() is the test that normally decides.
            if (_objMedicationMeasurements.MasterMedications != null && _objMedicationMeasurements.MasterMedications.Any())
            {

                Paragraph internalParagraph = new Paragraph();
                currentSection.Blocks.Add(internalParagraph);
                // The leading line-break span puts vertical space between the previous content and
                // this line of text.
                internalParagraph.Inlines.Add(new Span(FormattingSymbolLayoutBox.LINE_BREAK));
                internalParagraph.TextAlignment = RadTextAlignment.Left;

                Span count = new Span();
                // Text is the localized label, a space, the count and a trailing space; with three
                // medications it reads as the label followed by " 3 ".
                count.Text = Application.Current.Resources["Medication_TB_DataCount"].ToString() + " " + _objMedicationMeasurements.MasterMedications.Count.ToString() + " ";
                count.ForeColor = Color.FromRgb(95, 95, 95);
                count.FontFamily = new FontFamily("Verdana");
                count.FontSize = 10;
                internalParagraph.Inlines.Add(count);
                // The table lands in the document's last section, which is currentSection because
                // it was just ensured above; true requests the header row.
                CreateMedicationGridDocument(document, _objMedicationMeasurements, true);
            }
            else
            {
                // No-data branch: a bold localized title replaces the count line, and
                // SetNoMeasurementsFound then adds the localized message to the same section.
                Paragraph internalParagraph = new Paragraph();
                currentSection.Blocks.Add(internalParagraph);
                internalParagraph.Inlines.Add(new Span(FormattingSymbolLayoutBox.LINE_BREAK));
                internalParagraph.TextAlignment = RadTextAlignment.Left;

                Span count = new Span();
                count.Text = Application.Current.Resources["PrintPDF_Medication"].ToString();
                count.FontWeight = FontWeights.Bold;
                count.ForeColor = Color.FromRgb(95, 95, 95);
                count.FontFamily = new FontFamily("Verdana");
                count.FontSize = 10;
                internalParagraph.Inlines.Add(count);
                SetNoMeasurementsFound(currentSection, Application.Current.Resources["Medication_LB_Msg"].ToString());
            }
            #endregion
            // The same document instance passed in is returned, after being changed in place.
            return document;
        }

        /// <summary>
        /// Method to populate grid data from DB for medications.
        /// </summary>
        /// <returns>Returns the list of the PDFExportMedication Data.</returns>
        public static List<PDFExportMedicationData> populateMedicationGridData()
        {
            // Starting from an empty list means the method never returns null, only an empty list,
            // when the cache has nothing.
            List<PDFExportMedicationData> _objmeasurements = new List<PDFExportMedicationData>();
                // When the cached list is null or empty, the else branch sets
                // GeneralDeclaration.IsRestIndicatorShow to true; nothing in this method sets it
                // back to false.
                if (GeneralDeclaration.masterMedicationsForCurrentUser != null && GeneralDeclaration.masterMedicationsForCurrentUser.Count > 0)
                {
                    // Projects each cached medication into a flat export record in list order;
                    // HowTaken is filled from the display value (HowTakenDisplayValue) rather than
                    // a raw field.
                    _objmeasurements = GeneralDeclaration.masterMedicationsForCurrentUser.Select(i => new PDFExportMedicationData { MedicationName = i.MedicationName, StrengthDisplayValue = i.StrengthDisplayValue, 
                        DoseDisplayValue = i.DoseDisplayValue, HowTaken = i.HowTakenDisplayValue, HowOftenTaken = i.HowOftenTaken, ReasonForTaking = i.ReasonForTaking , Note = i.Note}).ToList<PDFExportMedicationData>();
                   
                }
                else
                    GeneralDeclaration.IsRestIndicatorShow = true;
            return _objmeasurements;
        }

        /// <summary>
        /// Method to generate Medication Grid document for PDF Export.
        /// </summary>
        /// <param name="document">RadDocument.</param>
        /// <param name="medicationMeasurements">Medication Model with details for PDF export.</param>
        /// <param name="isShowColumnHeaders">To check whether the column headers are to be displayed or not.</param>
        public static void CreateMedicationGridDocument(RadDocument document, PDFExportMedications medicationMeasurements, bool isShowColumnHeaders = true)
        {
            // Same section check as CreateMedicationDocument, so the table can be written into a
            // document with no sections and always goes to the last one.
            Section currentSection = document.Sections.LastOrDefault<Section>();
            #region Create Section
            if (currentSection == null)
            {
                currentSection = new Section();
                document.Sections.Add(currentSection);
            }
            #endregion

            #region Set Table Values
            Table table = new Table();
            // One border definition, 1 unit wide, single line, mid gray, is used for all table
            // borders.
            table.Borders = new TableBorders(new Border(1, BorderStyle.Single, Color.FromRgb(150, 150, 150)));
            // The table is added to the section before any rows exist; rows added afterwards still
            // appear because the table object itself is what the section holds.
            currentSection.Blocks.Add(table);

            // Each header cell gets the same alignment and preferred width as the data cells in
            // its column, so the columns line up; header cells add a light gray background and 5
            // units of top padding with none at the bottom.
            if (isShowColumnHeaders)
            {
                TableRow headerRow = new TableRow();
                table.Rows.Add(headerRow);

                TableCell headerCell = new TableCell();
                // The model's alignment value is cast directly to RadTextAlignment, so its numeric
                // values must match that enumeration's members.
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.MedicationName_Alignment;
                headerCell.Padding = new Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, medicationMeasurements.MedicationName_Header);
                // The model's column size is converted to float because TableWidthUnit takes a
                // float; the same conversion is repeated for every column in both header and data
                // rows.
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.MedicationName_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.StrengthDisplay_Alignment;
                headerCell.Padding = new Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, medicationMeasurements.StrengthDisplayValue_Header);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.StrengthDisplay_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.DoseDisplay_Alignment;
                headerCell.Padding = new Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, medicationMeasurements.DoseDisplayValue_Header);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.DoseDisplay_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.HowTaken_Alignment;
                headerCell.Padding = new Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, medicationMeasurements.HowTaken_Header);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.HowTaken_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.HowOftenTaken_Alignment;
                headerCell.Padding = new Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, medicationMeasurements.HowOftenTaken_Header);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.HowOftenTaken_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.ReasonForTaking_Alignment;
                headerCell.Padding = new Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, medicationMeasurements.ReasonForTaking_Header);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.ReasonForTaking_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.Note_Alignment;
                headerCell.Padding = new Padding(2, 5, 2, 0);
                headerCell.VerticalAlignment = RadVerticalAlignment.Top;
                AddHeaderCellValue(headerCell, medicationMeasurements.Note_Header);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.Note_Size);
                headerCell.Background = Color.FromRgb(215, 215, 215);
                headerRow.Cells.Add(headerCell);



            }

            // Adds one row per medication in list order; MasterMedications must not be null here.
            // The loop variables reuse the header names but build data cells.
            foreach (var medicationData in medicationMeasurements.MasterMedications)
            {
                TableRow headerRow = new TableRow();
                table.Rows.Add(headerRow);

                TableCell headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.MedicationName_Alignment;
                // Data cells use 3 units of padding at top and bottom, compared with 5 and 0 in
                // the header, which keeps data rows evenly spaced.
                headerCell.Padding = new Padding(2, 3, 2, 3);
                // A null field becomes an empty string so every row still gets all seven cells and
                // the columns stay aligned; false is passed for every data cell.
                AddCellValue(headerCell, medicationData.MedicationName != null ? medicationData.MedicationName.ToString() : string.Empty, false);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.MedicationName_Size);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.StrengthDisplay_Alignment;
                headerCell.Padding = new Padding(2, 3, 2, 3);
                AddCellValue(headerCell, medicationData.StrengthDisplayValue != null ? medicationData.StrengthDisplayValue : string.Empty, false);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.StrengthDisplay_Size);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.DoseDisplay_Alignment;
                headerCell.Padding = new Padding(2, 3, 2, 3);
                AddCellValue(headerCell, medicationData.DoseDisplayValue != null ? medicationData.DoseDisplayValue : string.Empty, false);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.DoseDisplay_Size);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.HowTaken_Alignment;
                headerCell.Padding = new Padding(2, 3, 2, 3);
                AddCellValue(headerCell, medicationData.HowTaken != null ? medicationData.HowTaken : string.Empty, false);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.HowTaken_Size);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.HowOftenTaken_Alignment;
                headerCell.Padding = new Padding(2, 3, 2, 3);
                AddCellValue(headerCell, medicationData.HowOftenTaken != null ? medicationData.HowOftenTaken : string.Empty, false);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.HowOftenTaken_Size);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.ReasonForTaking_Alignment;
                headerCell.Padding = new Padding(2, 3, 2, 3);
                AddCellValue(headerCell, medicationData.ReasonForTaking != null ? medicationData.ReasonForTaking : string.Empty, false);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.ReasonForTaking_Size);
                headerRow.Cells.Add(headerCell);

                headerCell = new TableCell();
                headerCell.TextAlignment = (RadTextAlignment)medicationMeasurements.Note_Alignment;
                headerCell.Padding = new Padding(2, 3, 2, 3);
                AddCellValue(headerCell, medicationData.Note != null ? medicationData.Note : string.Empty, false);
                headerCell.PreferredWidth = new TableWidthUnit((float)medicationMeasurements.Note_Size);
                headerRow.Cells.Add(headerCell);
            }
            #endregion
        }

        /// <summary>
        /// Method to set the date range title for PDF export.
        /// </summary>
        /// <param name="section">Section which contains block and inlines.</param>
        /// <param name="sd">Start Date.</param>
        /// <param name="ed">End Date.</param>
        /// <param name="deviceClassName">Indicates which device Measurement data is exporting.</param>
        public static void SetDateRangeTitle(Section section, DateTime sd, DateTime ed, DeviceClassName deviceClassName)
        {
            // Starts empty, so a device class not handled in the switch produces a title that
            // begins with ": ".
            string measurementName = string.Empty;
            // Only four device classes get a label, each from its own localized resource key.
            switch (deviceClassName)
            {
                case DeviceClassName.BloodPressure:
                    measurementName = Application.Current.Resources["TabControl_TB_PatientPulse"].ToString();
                    break;
                case DeviceClassName.Scale:
                    measurementName = Application.Current.Resources["ScaleTabControl_TB_ScalePulse"].ToString();
                    break;
                case DeviceClassName.Glucose:
                    measurementName = Application.Current.Resources["GlucoseTabControl_TB_GlucoseGraph"].ToString();
                    break;
                case DeviceClassName.ActivitySensor:
                    measurementName = Application.Current.Resources["ASTabControl_TB_Overview"].ToString();
                    break;
            }
            Paragraph titleParagraph = new Paragraph();
            // The title paragraph is appended at the end of the given section, after anything
            // already there.
            section.Blocks.Add(titleParagraph);
            Span titleSpan = new Span();
            titleSpan.FontSize = 10;
            titleSpan.ForeColor = Color.FromRgb(95, 95, 95);
            titleSpan.FontFamily = new FontFamily("Verdana");
            titleSpan.FontWeight = FontWeights.Bold;
            // Gives the label, a colon, the start date, the localized word between the dates, and
            // the end date; both dates use the current culture's short date pattern, and the label
            // is left empty for unhandled device classes.
            titleSpan.Text = measurementName + ": " + sd.ToShortDateString() + " "
                + Application.Current.Resources["Scale_TB_to"].ToString() + " " + ed.ToShortDateString();
            titleParagraph.Inlines.Add(titleSpan);
        }

        /// <summary>
        /// Method to prepare document with User information.
        /// </summary>
        /// <param name="table">Table row and cell information.</param>
        /// <param name="values">User information details.</param>
        public static void AddDataRows(Table table, PDFExportUserInformation values)
        {
            TableRow headerRow = new TableRow();
            // Reads exactly indices 0 to 5 of headerAndValues into one row, so that collection
            // needs at least six entries.
            for (int iterator = 0; iterator < 6; iterator++)
            {
                TableCell headerCell = new TableCell();
                object value = values.headerAndValues[iterator];
                // Every cell has the same preferred width of 110, so a full row asks for 660
                // units.
                headerCell.PreferredWidth = new TableWidthUnit(110f);
                // Even indices 0, 2 and 4 are passed false and odd indices 1, 3 and 5 are passed
                // true, giving three alternating pairs per row; a null entry becomes an empty
                // string.
                if (iterator % 2 == 1)
                {
                    AddCellValue(headerCell, value != null ? value.ToString() : string.Empty, true);
                }
                else
                {
                    AddCellValue(headerCell, value != null ? value.ToString() : string.Empty, false);
                }
                headerCell.TextAlignment = RadTextAlignment.Left;
                // Padding is 0 left, 1 top, 2 right and 0 bottom, tighter than the medication
                // table, so the information rows sit close together.
                headerCell.Padding = new Padding(0, 1, 2, 0);
                headerRow.Cells.Add(headerCell);
            }
            // The row is added only after all six cells are filled; each call adds exactly one
            // row, so callers call it again for each further row.
            table.Rows.Add(headerRow);
        }




    }
}
