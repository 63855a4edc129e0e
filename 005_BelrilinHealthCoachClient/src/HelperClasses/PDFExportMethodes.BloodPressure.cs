/*
 * Builds the blood-pressure parts of a PDF export as Telerik RadDocument sections by placing
 * configured WPF chart and analysis controls inside InlineUIContainers, along with a WHO grade
 * legend table and a list of grid rows. AddGraph either embeds a pulse chart for a date range in a
 * new section or, when the chart has no data, appends a "no measurements" message to the last
 * section. AddBPDistibutedGrpah and AddBPAnanlysis each return a section made of a bold heading
 * paragraph and a paragraph that holds one control. CreateWHOSpecification builds the legend from
 * AddWhoSpecification cells, and AddSectionImage draws a coloured dot for each grade.
 * populateBPGridData reads measurements through GetFilteredBloodPressureData using the shared
 * GeneralDeclaration patient id and date range, and it also sets the shared IsRestIndicatorShow
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Devices = Belrilin.HealthCoach.Core.Enums.Devices;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    /// <summary>
    /// This Class Manage the all the Methodes required for the PDF Export.
    /// This Class Has the Function depends on Chart View,Analysis View,Distributed Analysis View.
    /// </summary>
    public static partial class PDFExportMethodes
    {
        /// <summary>
        /// Add the Graph TO PDf
        /// </summary>
        /// <param name="document"></param>
        /// <param name="sd"></param>
        /// <param name="ed"></param>
        /// <param name="showMAD"></param>
        private static void AddGraph(RadDocument document, DateTime sd, DateTime ed, Boolean showMAD = true)
        {
            // Declared outside the branch because both the chart path and the no-data path assign
            // it.
            Section section;
                ucBPPulse bpPulse = new ucBPPulse(sd, ed);
                // The chart is embedded only when the control loaded at least one data point for
                // sd..ed; otherwise no new section is created.
                if(bpPulse.chartDataCount>0)
                {
                section = new Section();
                Paragraph paragraph = new Paragraph();

                // Called before the chart paragraph is added, so anything it puts into the section
                // comes ahead of the chart.
                SetDateRangeTitle(section, sd, ed, DeviceClassName.BloodPressure);

                bpPulse.grdSearchFilter.Visibility = Visibility.Collapsed;
                bpPulse.grdAddImage.Visibility = Visibility.Collapsed;
                // Control size and inline size below are both 1050 x 640, so the chart fills its
                // container exactly.
                bpPulse.Height = 640;
                bpPulse.Width = 1050;
                bpPulse.grdChartGridMain.IsEnabled = false;
                // showMAD defaults to true; the MAD series and both of its legend elements are
                // shown or hidden together.
                if (showMAD)
                {
                    bpPulse.seriesMADSeries.Visibility = Telerik.Windows.Controls.Charting.SeriesVisibility.Visible;
                    bpPulse.txtMADCHartLegend.Visibility = Visibility.Visible;
                    bpPulse.stkMadChartLegend.Visibility = Visibility.Visible;
                }
                else
                {
                    bpPulse.seriesMADSeries.Visibility = Telerik.Windows.Controls.Charting.SeriesVisibility.Collapsed;
                    bpPulse.txtMADCHartLegend.Visibility = Visibility.Collapsed;
                    bpPulse.stkMadChartLegend.Visibility = Visibility.Collapsed;
                }

                // The layout handler is called directly with null sender and args, so whatever it
                // sets up on the control is applied before the control is placed in the document.
                bpPulse.Layoutroot_LayoutUpdated(null, null);
                section.Blocks.Add(paragraph);
                InlineUIContainer inline = new InlineUIContainer();
                inline.UiElement = bpPulse;
                inline.Height = 640;
                inline.Width = 1050;
                paragraph.Inlines.Add(inline);
                document.Sections.Add(section);
                }
                else
                {
                    // With no data, the title and message go into the last existing section, so
                    // they follow earlier export content instead of starting a section of their
                    // own.
                    section = document.Sections.LastOrDefault();
                    // An empty document has no last section, so one is created and added here.
                    if(section==null)
                    {
                        section = new Section();
                        document.Sections.Add(section);
                    }
                    SetDateRangeTitle(section, sd, ed, DeviceClassName.BloodPressure);
                    // The resource indexer returns null for an unknown key, so a missing
                    // "PatientDetail_LB_Msg" would make ToString throw.
                    SetNoMeasurementsFound(section, Application.Current.Resources["PatientDetail_LB_Msg"].ToString());                    
                }
            
        }
        /// <summary>
        /// Add the Distributed Graph To PDF.
        /// </summary>
        /// <returns>PDF Section</returns>
        private static Section AddBPDistibutedGrpah()
        {
                // The first paragraph holds the heading and the second holds the chart control,
                // and they are added to the section in that order.
                Section section = new Section();
                Paragraph paragraph = new Paragraph();
                Paragraph paragraph1 = new Paragraph();
                section.Blocks.Add(paragraph);
                section.Blocks.Add(paragraph1);
                paragraph.TextAlignment = RadTextAlignment.Left;

                Span hdr = new Span();
                hdr.Text = Application.Current.Resources["TabControl_TB_DistributedAnalysis"].ToString();
                hdr.FontWeight = FontWeights.Bold;
                // The heading style is grey (95,95,95), bold, 10pt Verdana, the same style
                // AddBPAnanlysis uses.
                hdr.ForeColor = Color.FromRgb(95, 95, 95);
                hdr.FontFamily = new FontFamily("Verdana");
                hdr.FontSize = 10f;
                paragraph.Inlines.Add(hdr);
            
            ucDistributedAnalysis ucDistributed = new ucDistributedAnalysis(true);
            ucDistributed.searchFilter.Visibility = Visibility.Collapsed;
            ucDistributed.imgAdd.Visibility = Visibility.Collapsed;
            ucDistributed.chartBorder.Visibility = Visibility.Visible;

            //Add the distributed Chart 
            ucDistributed.rdcPieChart.Visibility = Visibility.Visible;

            // The data prepared by the control is passed straight back into it, so the pie chart
            // is filled before the control is measured into the inline container.
            ucDistributed.UpdateChartDataSource(ucDistributed.PrepareDataForChart());
            ucDistributed.btnWHO.Visibility = Visibility.Collapsed;
            ucDistributed.rdcPieChart.IsEnabled = false;
            // Both the control and its inline container are 950 x 580.
            ucDistributed.Height = 580;
            ucDistributed.Width = 950;
            InlineUIContainer inline = new InlineUIContainer();
            inline.UiElement = ucDistributed;
            inline.Height = 580;
            inline.Width = 950;            
            paragraph1.Inlines.Add(inline);
            return section;
        }
        /// <summary>
        /// Generate the Analysis Section In PDF
        /// </summary>
        /// <returns>Analysis Section To Add In PDf</returns>
        public static Section AddBPAnanlysis()
        {
                // Same two-paragraph layout as the distributed graph: a heading paragraph first,
                // then the analysis control.
                Section section = new Section();
                Paragraph paragraph = new Paragraph();
                Paragraph paragraph1 = new Paragraph();
                section.Blocks.Add(paragraph);
                section.Blocks.Add(paragraph1);

                paragraph.TextAlignment = RadTextAlignment.Left;

                Span hdr = new Span();
                hdr.Text = Application.Current.Resources["TabControl_TB_DataAnalysis"].ToString();
                hdr.FontWeight = FontWeights.Bold;
                hdr.ForeColor = Color.FromRgb(95, 95, 95);
                hdr.FontFamily = new FontFamily("Verdana");
                hdr.FontSize = 10f;
                paragraph.Inlines.Add(hdr);
            
            ucBPAnalysis ucAnlaysis = new ucBPAnalysis(true);
            ucAnlaysis.searchFilter.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgAdd.Visibility = Visibility.Collapsed;
            ucAnlaysis.gridBPAnalysis.IsEnabled = false;
            // The control computes its own analysis values and then displays them, so this must
            // happen after construction and before it is embedded.
            ucAnlaysis.setAnalysis(ucAnlaysis.getAnalysisValues());

            //Collapsed All the BG Images
            ucAnlaysis.btnWHO.Visibility = Visibility.Collapsed;

            // The following lines collapse 30 indicator images: five periods (morning, daytime,
            // evening, night, all day), each with systolic, diastolic and pulse markers for both
            // max and min.
            ucAnlaysis.imgMorningSystolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgMorningDiastolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgMorningPulseMax.Visibility = Visibility.Collapsed;

            ucAnlaysis.imgMorningSystolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgMorningDiastolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgMorningPulseMin.Visibility = Visibility.Collapsed;

            ucAnlaysis.imgDayTimeSystolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgDayTimeDiastolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgDayTimePulseMax.Visibility = Visibility.Collapsed;

            ucAnlaysis.imgDayTimeSystolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgDayTimeDiastolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgDayTimePulseMin.Visibility = Visibility.Collapsed;

            ucAnlaysis.imgEveningSystolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgEveningDiastolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgEveningPulseMax.Visibility = Visibility.Collapsed;

            ucAnlaysis.imgEveningSystolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgEveningDiastolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgEveningPulseMin.Visibility = Visibility.Collapsed;

            ucAnlaysis.imgNightSystolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgNightDiastolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgNightPulseMax.Visibility = Visibility.Collapsed;

            ucAnlaysis.imgNightSystolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgNightDiastolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgNightPulseMin.Visibility = Visibility.Collapsed;

            ucAnlaysis.imgAllDaySystolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgAllDayDiastolicMin.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgAllDayPulseMin.Visibility = Visibility.Collapsed;

            ucAnlaysis.imgAllDaySystolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgAllDayDiastolicMax.Visibility = Visibility.Collapsed;
            ucAnlaysis.imgAllDayPulseMax.Visibility = Visibility.Collapsed;
            // The control is 850 wide, but its inline container below is 950 wide, so the
            // container is 100 units wider than the control.
            ucAnlaysis.Height = 580;
            ucAnlaysis.Width = 850;
            InlineUIContainer inline = new InlineUIContainer();
            inline.UiElement = ucAnlaysis;
            inline.Height = 580;
            inline.Width = 950;            
            paragraph1.Inlines.Add(inline);
            return section;
        }
        /// <summary>
        /// Create PDF Section for the WHO Specification
        /// </summary>
        /// <param name="section"></param>
        public static void CreateWHOSpecification(Section section)
        {
            // Adds a paragraph that contains only a 5pt line break, which puts a small vertical
            // gap before the legend title.
            Paragraph paragraph3 = new Paragraph();
            Span inlineOwn1 = new Span();
            Span inlineOwn2 = new Span(FormattingSymbolLayoutBox.LINE_BREAK);
            inlineOwn2.FontSize = 5;
            paragraph3.Inlines.Add(inlineOwn2);
            section.Blocks.Add(paragraph3);
            Telerik.Windows.Documents.Model.Table whoTable = new Telerik.Windows.Documents.Model.Table();
            // A one-cell table with white borders that holds only the WHO title.
            whoTable.Borders = new TableBorders(new Border(1, BorderStyle.Single, Color.FromRgb(255, 255, 255)));
            Telerik.Windows.Documents.Model.TableRow row = new Telerik.Windows.Documents.Model.TableRow();
            whoTable.Rows.Add(row);
            Telerik.Windows.Documents.Model.TableCell cell = new Telerik.Windows.Documents.Model.TableCell();
            row.Cells.Add(cell);
            cell.TextAlignment = RadTextAlignment.Left;
            cell.VerticalAlignment = RadVerticalAlignment.Top;
            AddHeaderCellValue(cell, Application.Current.Resources["Header_TT_WHO"].ToString());
            section.Blocks.Add(whoTable);

            #region WHO Gradation

            // The legend itself is a second table, this one with grey (143,143,143) borders.
            Telerik.Windows.Documents.Model.Table table = new Telerik.Windows.Documents.Model.Table();
            table.Borders = new TableBorders(new Border(1, BorderStyle.Single, Color.FromRgb(143, 143, 143)));
            section.Blocks.Add(table);

            // Builds a single row. Each grade adds two cells, marker then label, so six grades
            // give 12 cells ordered from Grade3 down to Optimum.
            row = new Telerik.Windows.Documents.Model.TableRow();
            table.Rows.Add(row);
            // The enum name becomes imageName, and AddSectionImage matches it case-insensitively
            // to choose the dot colour.
            AddWhoSpecification(row, Belrilin.HealthCoach.Core.Enums.WHOGrade.Grade3.ToString(), Application.Current.Resources["DistributedAnalysis_LegendName_Grade3"].ToString());
            AddWhoSpecification(row, Belrilin.HealthCoach.Core.Enums.WHOGrade.Grade2.ToString(), Application.Current.Resources["DistributedAnalysis_LegendName_Grade2"].ToString());
            AddWhoSpecification(row, Belrilin.HealthCoach.Core.Enums.WHOGrade.Grade1.ToString(), Application.Current.Resources["DistributedAnalysis_LegendName_Grade1"].ToString());
            // HighNormal gets a label cell width of 85 instead of the default 60.
            AddWhoSpecification(row, Belrilin.HealthCoach.Core.Enums.WHOGrade.HighNormal.ToString(), Application.Current.Resources["DistributedAnalysis_LegendName_HighNormal"].ToString(), 85);
            AddWhoSpecification(row, Belrilin.HealthCoach.Core.Enums.WHOGrade.Normal.ToString(), Application.Current.Resources["DistributedAnalysis_LegendName_Normal"].ToString());
            AddWhoSpecification(row, Belrilin.HealthCoach.Core.Enums.WHOGrade.Optimum.ToString(), Application.Current.Resources["DistributedAnalysis_LegendName_Optimal"].ToString());             
            // Sets the header top margin on the caller's section, not on one of the tables.
            section.HeaderTopMargin = 2000;
            #endregion
        }

        /// <summary>
        /// Add the WHO Specification mark Cell To the PDF Cell.
        /// </summary>
        /// <param name="tableRow"></param>
        /// <param name="imageName"></param>
        /// <param name="imageText"></param>
        /// <param name="cellWidth"></param>
        public static void AddWhoSpecification(Telerik.Windows.Documents.Model.TableRow tableRow, String imageName, String imageText, int cellWidth = 60)
        {
            // The marker cell has a preferred width of 10 and a right padding of 2.
            Telerik.Windows.Documents.Model.TableCell cell = new Telerik.Windows.Documents.Model.TableCell();
            cell.TextAlignment = RadTextAlignment.Left;
            cell.VerticalAlignment = RadVerticalAlignment.Top;
            cell.Padding = new Padding(0, 1, 2, 0);
            cell.PreferredWidth = new TableWidthUnit(10);
            // AddSectionImage resets this cell's vertical alignment to Undefined, which replaces
            // the Top value set just above.
            AddSectionImage(cell, imageName);
            tableRow.Cells.Add(cell);

            // The label cell uses cellWidth (default 60) and a right padding of 10, which
            // separates it from the next grade's marker.
            Telerik.Windows.Documents.Model.TableCell cell1 = new Telerik.Windows.Documents.Model.TableCell();
            cell1.TextAlignment = RadTextAlignment.Left;
            cell1.VerticalAlignment = RadVerticalAlignment.Top;
            cell1.Padding = new Padding(0, 1, 10, 0);
            cell1.PreferredWidth = new TableWidthUnit(cellWidth);
            AddHeaderCellValue(cell1, imageText);
            tableRow.Cells.Add(cell1);
        }

        /// <summary>
        /// Add the Section Image 
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="value"></param>
        public static void AddSectionImage(Telerik.Windows.Documents.Model.TableCell cell, String value)
        {
            var paragraph = new Telerik.Windows.Documents.Model.Paragraph();
            cell.Blocks.Add(paragraph);
            // This overrides any vertical alignment the caller set on the cell.
            cell.VerticalAlignment = RadVerticalAlignment.Undefined;

            // Null or whitespace is replaced with a single space, so the Equals calls below cannot
            // throw and the span still has text.
            if (string.IsNullOrWhiteSpace(value))
            {
                value = " ";
            }

            Span span = new Span();
            // Optimum, Normal and HighNormal share one green dot. Grade1 is yellow, Grade2 orange
            // and Grade3 red. Example: "grade2" matches Grade2 case-insensitively and becomes an
            // orange "•". Any other value, such as "abc", keeps its text and default colour.
            if (value.Equals(Belrilin.HealthCoach.Core.Enums.WHOGrade.Optimum.ToString(), StringComparison.InvariantCultureIgnoreCase)
                || value.Equals(Belrilin.HealthCoach.Core.Enums.WHOGrade.Normal.ToString(), StringComparison.InvariantCultureIgnoreCase) ||
                value.Equals(Belrilin.HealthCoach.Core.Enums.WHOGrade.HighNormal.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                value = "•";
                span.ForeColor = Color.FromRgb(101, 194, 148);
            }
            else if (value.Equals(Belrilin.HealthCoach.Core.Enums.WHOGrade.Grade2.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                value = "•";
                span.ForeColor = Color.FromRgb(249, 164, 80);
            }
            else if (value.Equals(Belrilin.HealthCoach.Core.Enums.WHOGrade.Grade3.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                value = "•";
                span.ForeColor = Color.FromRgb(240, 59, 67);
            }
            else if (value.Equals(Belrilin.HealthCoach.Core.Enums.WHOGrade.Grade1.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                value = "•";
                span.ForeColor = Color.FromRgb(255, 212, 87);
            }
            // Bold 18pt Verdana is applied in every case, to both the dots and any text that did
            // not match a grade.
            span.FontWeight = FontWeights.Bold;
            span.FontSize = 18;
            span.FontFamily = new FontFamily("Verdana");
            span.Text = value;

            paragraph.Inlines.Add(span);
        }

        /// <summary>
        /// Get the GridData   should be in ascending Order 
        /// </summary>
        /// <param name="temp"></param>
        /// <returns></returns>
        public static System.Collections.Generic.List<Belrilin.HealthCoach.Core.Entity.PDFExportMesurmentData> populateBPGridData(Boolean temp)
        {
            // The range comes from the shared GeneralDeclaration dates rather than from a
            // parameter. The call returns null when nothing is found.
            List<Measurements> objBloodPressures = GetFilteredBloodPressureData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);

            List<PDFExportMesurmentData> goalGridPDFValues = new List<PDFExportMesurmentData>();
            // The null check is needed because GetFilteredBloodPressureData returns null, not an
            // empty list, when there are no rows.
            if (objBloodPressures != null && objBloodPressures.Count > 0)
            {
                // The rest indicator column is shown if at least one measurement in the range came
                // from the BM70 device or was added by hand. With no measurements the flag
                // is set to true. This flag is global state, so whatever reads it afterwards sees
                // the value from the last call.
                GeneralDeclaration.IsRestIndicatorShow = (objBloodPressures.Where(deviceId => deviceId.DeviceId.Value == Convert.ToInt32(Devices.BM70)
                    || deviceId.IsAddedManually).ToList().Count > 0 ? true : false);
                // Each measurement becomes one row in the order the service returned them.
                // Systolic and Diastolic are read with .Value to compute the WHO grade, so both
                // must be non-null for every measurement.
                goalGridPDFValues = objBloodPressures.Select(i => new PDFExportMesurmentData
                {
                    MeasurementDate = i.MeasurementDate,
                    Date = i.Date,
                    Time = i.Time,
                    DayDuration = i.TimePeriodCultured,
                    Systolic = i.Systolic,
                    Diastolic = i.Diastolic,
                    Pulse = i.Pulse,
                    MAD = i.MAD,
                    StressLevel = i.StressLevel,
                    HeartDisorder = i.HeartRhythmDisturbance,
                    RestingIndicator = i.RestIndicator,
                    ImageForWHO = HelperMethods.GetWHOGrade(i.Systolic.Value, i.Diastolic.Value),
                    IncludeInGraph = i.IncludeInGraph ? "true" : String.Empty,
                    ImageForIsManually = i.IsAddedManually || i.IsUpdatedManually ? "true" : String.Empty,
                    Comment = i.CommentWithMedication
                }).ToList();
            }
            else
                GeneralDeclaration.IsRestIndicatorShow = true;
            // Always returns a list; it is empty when there were no measurements.
            return goalGridPDFValues;
        }
        /// <summary>
        /// Get the filtered blood pressure data based on the date range.
        /// </summary>
        /// <param name="fromDate">From date</param>
        /// <param name="toDate">To date</param>
        /// <returns>BloodPressure Data</returns>
        public static List<Measurements> GetFilteredBloodPressureData(DateTime? fromDate, DateTime? toDate)
        {
            // This empty list is replaced by the service result on the next line.
            List<Measurements> lstBloodPressures = new List<Measurements>();
            MeasurementsService measurementsService = new MeasurementsService();
            // Convert.ToDateTime turns a null DateTime? into DateTime.MinValue, so a missing bound
            // becomes the earliest possible date.
            lstBloodPressures = measurementsService.SelectMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId,
                                                                                                Convert.ToDateTime(fromDate),
                                                                                                Convert.ToDateTime(toDate));
            // An empty result is turned into null, so callers must check for null instead of
            // checking Count.
            if (lstBloodPressures != null && lstBloodPressures.Count > 0)
            {
                return lstBloodPressures;
            }
            else
                return null;
        }
    }
}
