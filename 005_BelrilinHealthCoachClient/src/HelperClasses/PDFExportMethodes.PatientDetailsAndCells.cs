/*
 * Builds parts of a Telerik RadDocument for printing and PDF export: a patient details block, an
 * activity chart section and styled table cells. FillPatientDetailsForPrintPDF looks up the
 * patient whose id is in Core.GeneralDeclaration. It lays the details out as five rows of six
 * strings, then adds a new section with a bold date-range heading and passes each row to
 * AddDataRows. AddActivityGraph puts a sized chart control into its own section, or appends a
 * no-data message to the last section. The cell helpers write grey 10pt Verdana text into a new
 * paragraph in the given cell, and AddHeaderCellValue can also place an image named after an
 * asterisk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using Telerik.Windows.Documents.FormatProviders.Pdf;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    /// <summary>
    /// Common methods for Print And PDF export
    /// </summary>
    public static partial class PDFExportMethodes
    {
        #region User/Patient Information

        /// <summary>
        /// Fills the patient details for print pdf.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="deviceClassName">Name of the device class.</param>
        public static void FillPatientDetailsForPrintPDF(RadDocument document, DeviceClassName deviceClassName = DeviceClassName.BloodPressure)
        {
            // An id of 0 means no patient is selected, and the method then leaves the document
            // unchanged: no heading and no table.
            if (Core.GeneralDeclaration.currentSelectedPatientId != 0)
            {
                #region Get Selected Assigned User Data

                PDFExportUserInformation m1 = new PDFExportUserInformation();
                // Each entry is one table row of six strings, read as three label/value pairs from
                // left to right; blank strings fill pairs that have nothing to show.
                List<PDFExportUserInformation> userdatainRow = new List<PDFExportUserInformation>();
                PatientService patientService = new PatientService();

                // If the lookup returns null, nothing is added to the document either.
                var patient = patientService.SelectPatientByID(Core.GeneralDeclaration.currentSelectedPatientId);

                if (patient != null)
                {
                    m1 = new PDFExportUserInformation();
                    m1.headerAndValues = new List<String>();
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_Gender"].ToString()));

                    // Only a Gender value of 1 shows the male label; every other value, including
                    // 0, shows the female label.
                    if (patient.Gender == 1)
                    {
                        m1.headerAndValues.Add((Application.Current.Resources["User_TB_Male"].ToString()));
                    }
                    else
                    {
                        m1.headerAndValues.Add((Application.Current.Resources["User_TB_Female"].ToString()));
                    }
                    // Two blank entries leave the middle pair empty, so the address label and
                    // value sit in the third pair in line with the rows below.
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_Street"].ToString()));
                    m1.headerAndValues.Add(patient.Street);
                    userdatainRow.Add(m1);

                    m1 = new PDFExportUserInformation();
                    m1.headerAndValues = new List<string>();
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_FirstName"].ToString()));
                    m1.headerAndValues.Add(patient.FirstName);
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_ZipCode"].ToString()));
                    m1.headerAndValues.Add(patient.Zipcode);
                    userdatainRow.Add(m1);

                    m1 = new PDFExportUserInformation();
                    m1.headerAndValues = new List<string>();
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_LastName"].ToString()));
                    m1.headerAndValues.Add(patient.LastName);
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_City"].ToString()));
                    m1.headerAndValues.Add(patient.City);
                    userdatainRow.Add(m1);

                    m1 = new PDFExportUserInformation();
                    m1.headerAndValues = new List<string>();
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_DOB"].ToString()));
                    // The date is formatted with the current culture's short date pattern. An
                    // empty string keeps the row at six entries when no date is stored.
                    m1.headerAndValues.Add(patient.DOB.HasValue ? patient.DOB.Value.ToShortDateString() : string.Empty);
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_AgeYears"].ToString()));
                    if (patient.DOB.HasValue)
                    {
                        // Age is the year difference, less one if this year's birthday is still to
                        // come. For example, a birth date of 15 Aug 1980 on 10 Mar 2024 gives 2024
                        // - 1980 = 44; March is before August, so the age shown is 43.
                        int age = DateTime.Now.Year - Convert.ToDateTime(patient.DOB).Year;
                        if (DateTime.Now.Month < Convert.ToDateTime(patient.DOB).Month || (DateTime.Now.Month == Convert.ToDateTime(patient.DOB).Month && DateTime.Now.Day < Convert.ToDateTime(patient.DOB).Day))
                            age--;
                        m1.headerAndValues.Add(age.ToString());
                    }
                    else
                    {
                        m1.headerAndValues.Add(string.Empty);
                    }
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_Height"].ToString()));
                    // With the Imperial setting, height is shown as feet and inches, e.g. 5'11".
                    // Any other setting shows the centimetre value as stored.
                    if (Core.GeneralDeclaration.settings.MetricFormat1 == Unit.Imperial)
                    {
                        m1.headerAndValues.Add(patient.HeightFeet + "'" + patient.HeightInch + "\"");
                    }
                    else
                    {
                        m1.headerAndValues.Add(patient.HeightCm.ToString());
                    }
                    userdatainRow.Add(m1);

                    m1 = new PDFExportUserInformation();
                    m1.headerAndValues = new List<string>();
                    // Four blanks empty the first two pairs, so the user level lands in the third
                    // pair under the height.
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add(string.Empty);
                    m1.headerAndValues.Add((Application.Current.Resources["User_TB_UserLevel"].ToString()));
                    // This compares case-insensitively against the enum name Advanced; any other
                    // string shows the basic label. UserLevel must not be null, because Equals is
                    // called on it.
                    if (patient.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        m1.headerAndValues.Add((Application.Current.Resources["User_RB_AdvanceLevel"].ToString()));
                    }
                    else
                    {
                        m1.headerAndValues.Add((Application.Current.Resources["User_RB_BasicLevel"].ToString()));
                    }
                    userdatainRow.Add(m1);

                    #endregion

                    #region create document

                    // The new section is appended after any sections already in the document, so
                    // this block follows earlier content.
                    Section section = new Section();
                    document.Sections.Add(section);
                    var paragraph = new Paragraph();
                    section.Blocks.Add(paragraph);
                    paragraph.TextAlignment = RadTextAlignment.Left;
                    var span = new Span();
                    // The heading uses the global FromDate/ToDate range, not the method's inputs.
                    // For a device class other than these four, the span's text is left unset.
                    if (DeviceClassName.BloodPressure == deviceClassName)
                    {
                        span.Text = Application.Current.Resources["Analysis_Print_BloodPressureHeader"] + " " + Core.GeneralDeclaration.FromDate.ToShortDateString() + " - " + Core.GeneralDeclaration.ToDate.ToShortDateString();
                    }
                    else if (DeviceClassName.Scale == deviceClassName)
                    {
                        span.Text = Application.Current.Resources["Analysis_Print_ScaleHeader"] + " " + Core.GeneralDeclaration.FromDate.ToShortDateString() + " - " + Core.GeneralDeclaration.ToDate.ToShortDateString();
                    }
                    else if (DeviceClassName.Glucose == deviceClassName)
                    {
                        span.Text = Application.Current.Resources["Analysis_Print_GlucoseHeader"] + " " + Core.GeneralDeclaration.FromDate.ToShortDateString() + " - " + Core.GeneralDeclaration.ToDate.ToShortDateString();
                    }
                    else if (DeviceClassName.ActivitySensor == deviceClassName)
                    {
                        span.Text = Application.Current.Resources["ASDataGrid_Print_ActivityHeader"] + " " + Core.GeneralDeclaration.FromDate.ToShortDateString() + " - " + Core.GeneralDeclaration.ToDate.ToShortDateString();
                    }
                    span.FontWeight = FontWeights.Bold;
                    span.ForeColor = System.Windows.Media.Color.FromRgb(95, 95, 95);
                    span.FontFamily = new System.Windows.Media.FontFamily("Verdana");
                    span.FontSize = 10;
                    paragraph.Inlines.Add(span);

                    #region _Table_1_
                    var table = new Table();
                    // All table borders are 1pt, single and white.
                    table.Borders = new TableBorders(new Border(1, BorderStyle.Single,System.Windows.Media.Color.FromRgb(255, 255, 255)));
                    section.Blocks.Add(table);
                    // Rows are added in the order built above: gender/street, first name/zip, last
                    // name/city, birth date/age/height, then user level. Indexes 0–4 always exist
                    // at this point because exactly five rows were added.
                    AddDataRows(table, userdatainRow[0]);
                    AddDataRows(table, userdatainRow[1]);
                    AddDataRows(table, userdatainRow[2]);
                    AddDataRows(table, userdatainRow[3]);
                    AddDataRows(table, userdatainRow[4]);
                    #endregion   

                    #endregion
                }
            }
        }

        #endregion

        #region Add ASGraph

        /// <summary>
        /// Adds the activity graph.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="sd">The start date.</param>
        /// <param name="ed">The end date.</param>
        /// <param name="asType">Type of the activity chart.</param>
        static void AddActivityGraph(RadDocument document, DateTime sd, DateTime ed, ASType asType)
        {
            Section section;
            // The chartDataCount of the new control decides the outcome: a chart section when
            // above zero, otherwise a no-data message.
            var source = new ucActivitySensorBarChart(sd, ed);
            if(source.chartDataCount > 0)
            {
                section = new Section();
                Paragraph paragraph = new Paragraph();
                // The title is added to the section before the chart paragraph, so it appears
                // above the chart.
                PDFExportMethodes.SetDateRangeTitle(section, sd, ed, DeviceClassName.ActivitySensor);
                // Selects which series the control shows; an unrecognised ASType falls back to the
                // step chart, the same as ASType.Step.
                switch (asType)
                {
                    case ASType.Step:
                        source.rbStepChart.IsChecked = true;
                        break;
                    case ASType.ActivityDistance:
                        source.rbDistanceChart.IsChecked = true;
                        break;
                    case ASType.ActivityDuration:
                        source.rbDuretionChart.IsChecked = true;
                        break;
                    default:
                        source.rbStepChart.IsChecked = true;
                        break;
                }
                // The filter and add-image grids are hidden and chart input is disabled, so only
                // the chart appears in the export.
                source.grdSearchfilter.Visibility = Visibility.Collapsed;
                source.grdAddImage.Visibility = Visibility.Collapsed;
                // The control size matches the container size set below (1050 by 640).
                source.Height = 640;
                source.Width = 1050;
                source.grdChartGridMain.IsEnabled = false;
                // The layout handler is called directly with null sender and arguments after
                // sizing, so that handler must accept nulls.
                source.Layoutroot_LayoutUpdated(null, null);
                section.Blocks.Add(paragraph);
                InlineUIContainer container = new InlineUIContainer();
                container.UiElement = source;
                container.Height = 640;
                container.Width = 1050;

                paragraph.Inlines.Add(container);
                // The section is added to the document only after its title and chart are in
                // place.
                document.Sections.Add(section);
            }
            else
            {
                // With no data, no new section is made. The title and message go into the
                // document's last section, or into a new one if the document has none.
                section = document.Sections.LastOrDefault();
                if(section == null)
                {
                    section = new Section();
                    document.Sections.Add(section);
                }
                PDFExportMethodes.SetDateRangeTitle(section, sd, ed, DeviceClassName.ActivitySensor);
                PDFExportMethodes.SetNoMeasurementsFound(section, Application.Current.Resources["ASChart_TB_NoDataMsg"].ToString());
            }
        }

        #endregion

        #region Cell value

        /// <summary>
        /// Adds the cell value.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="value">The value.</param>
        /// <param name="bold">if set to <c>true</c> [bold].</param>
        public static void AddCellValue(TableCell cell, string value, bool bold = false)
        {
            // The paragraph is attached to the cell first and filled afterwards; the span is added
            // last.
            var paragraph = new Paragraph();
            cell.Blocks.Add(paragraph);
            // Null, empty or whitespace-only values become a single space, so the cell always
            // holds a span with text.
            if (string.IsNullOrWhiteSpace(value))
                value = " ";
            
            var span = new Span();
            if (bold)
            {
                span.FontWeight = FontWeights.Bold;
            }
            // These values match the other helpers: grey RGB(95,95,95), 10pt Verdana. Only the
            // weight depends on the bold flag.
            span.FontSize = 10;
            span.ForeColor = System.Windows.Media.Color.FromRgb(95, 95, 95);
            span.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            span.Text = value;
            paragraph.Inlines.Add(span);

        }

        /// <summary>
        /// Adds the header cell value.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="value">The value.</param>
        public static void AddHeaderCellValue(TableCell cell, string value)
        {
            var paragraph = new Paragraph();
            string[] arr = value.Split('*');
            cell.Blocks.Add(paragraph);

            // An image is added only when there is exactly one asterisk and the part after it
            // contains ".png". With "a*b*c.png", no image is added.
            if (arr.Length == 2)
            {
                if (arr[1].Contains(".png"))
                {
                    ImageInline image = new ImageInline();
                    image.UriSource = new Uri(arr[1], UriKind.RelativeOrAbsolute);
                    paragraph.Inlines.Add(image);
                }
            }

            var span = new Span();
            span.FontSize = 10;
            span.FontWeight = FontWeights.Bold;
            span.ForeColor = System.Windows.Media.Color.FromRgb(95, 95, 95);
            span.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            if (string.IsNullOrWhiteSpace(value))
                value = " ";
            // Any value containing ".png" shows only the part before the first asterisk. With
            // "a*b*c.png" the text is "a"; a plain "logo.png" with no asterisk shows "logo.png"
            // itself.
            if (value.Contains(".png"))
                span.Text = arr[0].ToString();
            else
                span.Text = value;
            paragraph.Inlines.Add(span);
        }

        /// <summary>
        /// Adds the cell image.
        /// </summary>
        /// <param name="cell">The cell.</param>
        /// <param name="value">The value.</param>
        /// <param name="bold">if set to <c>true</c> [bold].</param>
        public static void AddCellImage(TableCell cell, string value, bool bold = false)
        {
            // Adds no text. The value is used directly as a relative or absolute image URI.
            var paragraph = new Paragraph();
            cell.Blocks.Add(paragraph);
            ImageInline image = new ImageInline();
            image.UriSource = new Uri(value, UriKind.RelativeOrAbsolute);
            paragraph.Inlines.Add(image);
        }

        #endregion

        #region Set Date & Message

        /// <summary>
        /// Sets the no measurements found.
        /// </summary>
        /// <param name="section">The section.</param>
        /// <param name="msg">The message.</param>
        private static void SetNoMeasurementsFound(Section section, string msg)
        {
            // Appends a left-aligned, non-bold message paragraph to the end of the given section,
            // using the same grey 10pt Verdana style as the table cells.
            var paragraph = new Paragraph();
            section.Blocks.Add(paragraph);
            paragraph.TextAlignment = RadTextAlignment.Left;
            var span = new Span();
            span.Text = msg;
            span.ForeColor = System.Windows.Media.Color.FromRgb(95, 95, 95);
            span.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            span.FontSize = 10;
            paragraph.Inlines.Add(span);
        }
        #endregion
    }
}
