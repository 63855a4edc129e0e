/*
 * Builds the scale and glucose parts of a PDF export as Telerik RadDocument content. The scale
 * charts are user controls prepared for static output: filter and add parts are hidden, the size
 * is fixed and interaction is disabled. Each control is then embedded through an InlineUIContainer
 * in a paragraph of a Section. Scale table rows come from the measurement service for the patient
 * and date range held in GeneralDeclaration, flattened into display strings. The glucose table
 * takes every column header, width and alignment from a PDFExportMesurmentGlucose descriptor, and
 * a separate three-entry colour legend can follow it. AddScaleGraph adds its content to the
 * document itself, while AddScaleAnalysis and AddScaleOverview return a section the caller must
 * add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;
using Belrilin.HealthCoach.Core;
using Telerik.Windows.Documents.Model;
using System.Windows.Resources;
using System.Windows.Media.Effects;
using Belrilin.HealthCoach.Core.Enums;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.Layout;
using System.Windows.Controls;


namespace Belrilin.HealthCoach.Client.HelperClasses
{
    public static partial class PDFExportMethodes
    {
        /// <summary>
        /// Adds the scale pulse chart for sd to ed to the document. With data, a new section
        /// holding the date-range title and the chart is appended at the end. Without data, the
        /// title and a no-measurements message go into the last existing section, or into a new one
        /// when the document has none.
        /// </summary>
        private static void AddScaleGraph(RadDocument document, DateTime sd, DateTime ed, ScaleToolTip scaleType)
        {
            Section section;

            // The control is built before any document content because its chartDataCount decides
            // which branch runs.
            var viewScalePulse = new ucScalePulse(sd, ed);
            if (viewScalePulse.chartDataCount > 0)
            {
                section = new Section();
                Paragraph scaleGraph = new Paragraph();
                // The section is handed to SetDateRangeTitle before the chart paragraph is
                // appended to its blocks.
                SetDateRangeTitle(section, sd, ed, DeviceClassName.Scale);
               (section.Blocks).Add(scaleGraph);
                // Checks the radio button for the requested measurement; any other scaleType
                // leaves the control's own selection untouched.
                switch (scaleType)
                {
                    case ScaleToolTip.Bodyfat:
                        viewScalePulse.rbBF.IsChecked = true;
                        break;
                    case ScaleToolTip.WaterPct:
                        viewScalePulse.rbWaterPct.IsChecked = true;
                        break;
                    case ScaleToolTip.MuscleMass:
                        viewScalePulse.rbMuscle.IsChecked = true;
                        break;
                    default:
                        break;
                }

                // Hides the filter and add-image parts and fixes the size to 1050 by 630, matching
                // the container created below.
                viewScalePulse.searchFilter.Visibility = Visibility.Collapsed;
                viewScalePulse.grdAddImage.Visibility = Visibility.Collapsed;
                viewScalePulse.Height = 630;
                viewScalePulse.Width = 1050;
                viewScalePulse.HorizontalAlignment = HorizontalAlignment.Stretch;
                // With the chart grid disabled, the embedded control does not react to input
                // inside the document.
                viewScalePulse.grdChartGridMain.IsEnabled = false;
                // Both handlers are called directly with null sender and arguments, after the size
                // and radio selection are set, so any use of their parameters inside them would
                // throw here.
                viewScalePulse.ucScalePulse_Loaded(null, null);
                viewScalePulse.Layoutroot_SizeChanged(null, null);

                // The container repeats the control's 1050 by 630 size; keep the two pairs of
                // values in step when resizing the chart.
                InlineUIContainer scaleGraphInlineUIContainer = new InlineUIContainer();
                scaleGraphInlineUIContainer.UiElement = viewScalePulse;
                scaleGraphInlineUIContainer.Height = 630;
                scaleGraphInlineUIContainer.Width = 1050;

                (scaleGraph.Inlines).Add(scaleGraphInlineUIContainer);

                (document.Sections).Add(section);


            }
            else
            {
                // No data: reuse the last section instead of starting a new one, and create one
                // only when the document is still empty.
                section = document.Sections.LastOrDefault();
                if (section == null)
                {
                    section = new Section();
                    (document.Sections).Add(section);
                }
                SetDateRangeTitle(section, sd, ed, DeviceClassName.Scale);
                // A key missing from the application resources gives null from the lookup, and
                // ToString would then throw.
                SetNoMeasurementsFound(section, Application.Current.Resources["PatientDetail_LB_Msg"].ToString());

            }

        }

        /// <summary>
        /// Builds and returns a section with a bold title and the scale analysis chart; nothing is
        /// added to a document here. No date range is passed, so the chart shows whatever data the
        /// control loads on its own.
        /// </summary>
        private static Section AddScaleAnalysis()
        {
            Section scaleAnalysisSection = new Section();
            Paragraph scaleAnalysisTitle = new Paragraph();
            Paragraph scaleAnalysisDetails = new Paragraph();
            (scaleAnalysisSection.Blocks).Add(scaleAnalysisTitle);
            (scaleAnalysisSection.Blocks).Add(scaleAnalysisDetails);
            scaleAnalysisTitle.TextAlignment = RadTextAlignment.Left;

            Span scaleAnalysisTitleText = new Span();
            scaleAnalysisTitleText.Text = Application.Current.Resources["ScaleTabControl_TB_ScaleAnalysis"].ToString();
            scaleAnalysisTitleText.FontWeight = FontWeights.Bold;
            // This title formatting is repeated exactly in AddScaleOverview; change both if the
            // look of section titles changes.
            scaleAnalysisTitleText.ForeColor = Color.FromRgb(95, 95, 95);
            scaleAnalysisTitleText.FontFamily = new FontFamily("Verdana");
            scaleAnalysisTitleText.FontSize = 10;

            (scaleAnalysisTitle.Inlines).Add(scaleAnalysisTitleText);

            // To add Weight analysis chart in PDF
            ucScaleAnalysis viewScaleAnalysis = new ucScaleAnalysis(true);
            viewScaleAnalysis.searchFilter.Visibility = Visibility.Collapsed;
            viewScaleAnalysis.imgAdd.Visibility = Visibility.Collapsed;
            // DoPageLoad runs first; then the data the control prepares itself is handed back to
            // it through UpdateChartDataSource.
            viewScaleAnalysis.DoPageLoad();
            viewScaleAnalysis.UpdateChartDataSource(viewScaleAnalysis.PrepareDataForChart());
            // Same 1050 by 630 size as the scale pulse chart, repeated on the container below.
            viewScaleAnalysis.Height = 630;
            viewScaleAnalysis.Width = 1050;
            // Both the chart grid and Group2 are disabled so neither part responds to input in the
            // document.
            viewScaleAnalysis.grdChartGridMain.IsEnabled = false;
            viewScaleAnalysis.Group2.IsEnabled = false;
            viewScaleAnalysis.VerticalAlignment = VerticalAlignment.Center;

            InlineUIContainer scaleAnalysisInlineUIContainer = new InlineUIContainer();
            scaleAnalysisInlineUIContainer.UiElement = viewScaleAnalysis;
            scaleAnalysisInlineUIContainer.Height = 630;
            scaleAnalysisInlineUIContainer.Width = 1050;

            (scaleAnalysisDetails.Inlines).Add(scaleAnalysisInlineUIContainer);

            return scaleAnalysisSection;

        }

        /// <summary>
        /// Builds and returns a section with the scale overview control and a title ending in the
        /// date text the control shows. As with AddScaleAnalysis, the caller must add the section
        /// to a document.
        /// </summary>
        private static Section AddScaleOverview()
        {
            Section scaleOverviewSection = new Section();
            Paragraph scaleOverviewTitle = new Paragraph();
            Paragraph scaleOverviewDetails = new Paragraph();
            (scaleOverviewSection.Blocks).Add(scaleOverviewTitle);
            (scaleOverviewSection.Blocks).Add(scaleOverviewDetails);
            scaleOverviewTitle.TextAlignment = RadTextAlignment.Left;

            // The span is created here, but its text is set only after the control has loaded,
            // because the title reads txtblkDate.Text.
            Span scaleOverviewTitleText = new Span();
            ucOverviewOfScale viewScaleOverview = new ucOverviewOfScale(true);
            // The Loaded handler is called directly with nulls, then DoPageLoad; both run before
            // the sizing and hiding below.
            viewScaleOverview.ucOverviewOfScale_Loaded(null,null);
            viewScaleOverview.DoPageLoad();
            // Min, Max and the value itself are set to the same number, so layout can neither
            // stretch nor shrink the control from 900 by 550.
            viewScaleOverview.MaxWidth = viewScaleOverview.MinWidth = viewScaleOverview.Width = 900;
            viewScaleOverview.MaxHeight = viewScaleOverview.MinHeight = viewScaleOverview.Height = 550;
            // Hides the date stack and the four info icons; the title built below still shows the
            // date text.
            viewScaleOverview.stkDate.Visibility = Visibility.Collapsed;
            viewScaleOverview.imgBMI_info_black.Visibility = Visibility.Collapsed;
            viewScaleOverview.imgBodyFAT_info_black.Visibility = Visibility.Collapsed;
            viewScaleOverview.imgWaterLevel_info_black.Visibility = Visibility.Collapsed;
            viewScaleOverview.imgMuscle_info_black.Visibility = Visibility.Collapsed;
            viewScaleOverview.VerticalAlignment = VerticalAlignment.Center;
            viewScaleOverview.HorizontalAlignment = HorizontalAlignment.Center;


            InlineUIContainer scaleOverviewInlineUIContainer = new InlineUIContainer();
            scaleOverviewInlineUIContainer.UiElement = viewScaleOverview;
            // Same 900 by 550 as the control itself.
            scaleOverviewInlineUIContainer.Height = 550;
            scaleOverviewInlineUIContainer.Width = 900;

            (scaleOverviewDetails.Inlines).Add(scaleOverviewInlineUIContainer);

            // The title is the resource text, a spaced colon, then the loaded date text, e.g.
            // "<overview text> : <date text>"; moving this above the load calls would read the
            // text before it is filled in.
            scaleOverviewTitleText.Text = Application.Current.Resources["ScaleTabControl_TB_Overview"].ToString() + " : " + viewScaleOverview.txtblkDate.Text;
            scaleOverviewTitleText.FontWeight = FontWeights.Bold;
            scaleOverviewTitleText.ForeColor = Color.FromRgb(95, 95, 95);
            scaleOverviewTitleText.FontFamily = new FontFamily("Verdana");
            scaleOverviewTitleText.FontSize = 10;

            (scaleOverviewTitle.Inlines).Add(scaleOverviewTitleText);


            return scaleOverviewSection;

        }

        /// <summary>
        /// Loads scale measurements for GeneralDeclaration.currentSelectedPatientId between the two
        /// dates. Returns null, not an empty list, when the service gives null or no rows, so
        /// callers must check for null.
        /// </summary>
        public static List<ScaleMeasurement> GetFilteredScaleData(DateTime? fromDate, DateTime? toDate)
        {
            List<ScaleMeasurement> lstAllMeasurements = new List<ScaleMeasurement>();
            ScaleMeasurementService objService = new Belrilin.HealthCoach.Service.ScaleMeasurementService();
            // Each nullable date reaches Convert.ToDateTime boxed as object, and a null one
            // becomes DateTime.MinValue. A missing fromDate therefore passes the earliest possible
            // date, and a missing toDate passes an upper bound before any real date.
            lstAllMeasurements = objService.GetScaleMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, Convert.ToDateTime(fromDate), Convert.ToDateTime(toDate), false);
            if (lstAllMeasurements != null && lstAllMeasurements.Count > 0)
                return lstAllMeasurements;
            else
                return null;
        }

        /// <summary>
        /// Turns the measurements for GeneralDeclaration.FromDate to ToDate into
        /// PDFExportScaleMeasurementData rows, one per measurement in the order the service
        /// returned them. Unlike GetFilteredScaleData, it returns an empty list rather than null
        /// when nothing is found.
        /// </summary>
        public static List<PDFExportScaleMeasurementData> populateScaleGridData()
        {
            var lstAllMeasurements = PDFExportMethodes.GetFilteredScaleData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate);
            System.Collections.Generic.List<Belrilin.HealthCoach.Core.Entity.PDFExportScaleMeasurementData> ScaleDataCollection = new System.Collections.Generic.List<Belrilin.HealthCoach.Core.Entity.PDFExportScaleMeasurementData>();
            if (lstAllMeasurements != null && lstAllMeasurements.Count > 0)
            {
                // Most fields are copied unchanged. Two booleans become strings:
                // ImageForIsManually holds an image path when ShowImageForIsManualy is true and an
                // empty string otherwise, and IncludeInGraph holds "true" or an empty string.
                ScaleDataCollection = lstAllMeasurements.Select(i => new Belrilin.HealthCoach.Core.Entity.PDFExportScaleMeasurementData
                {
                    MeasurementDate = i.MeasurementDate,
                    Date = i.Date,
                    Time = i.Time,
                    WeightDisplayString = i.WeightDisplayString,
                    BodyFatPctString = i.BodyFatPctString,
                    BodyFatPctUpperString = i.BodyFatPctUpperString,
                    BodyFatPctLowerString = i.BodyFatPctLowerString,
                    WaterPctString = i.WaterPctString,
                    MusclePctString = i.MusclePctString,
                    MusclePctUpperString = i.MusclePctUpperString,
                    MusclePctLowerString = i.MusclePctLowerString,
                    BoneMassDisplayString = i.BoneMassDisplayString,
                    BMIString = i.BMIString,
                    BMRKCal = i.BMRKCal,
                    AMRKcalString = i.AMRKcalString,
                    ActivityGradeString = i.ActivityGradeString,
                    WaistCircumferenceDisplayString = i.WaistCircumferenceDisplayString,
                    HipCircumferenceDisplayString = i.HipCircumferenceDisplayString,
                    WHRString = i.WHRString,
                    TargetWeightDisplayString = i.TargetWeightDisplayString,
                    ImageForIsManually = i.ShowImageForIsManualy ? "/Images\\true_gray.png" : string.Empty,
                    IncludeInGraph = i.IncludeInGraph ? "true" : string.Empty,
                    Comment = i.CommentWithMedication
                }).ToList();
            }
            return ScaleDataCollection;
        }

        /// <summary>
        /// Appends a glucose table to the first section of the document, creating that section if
        /// there is none, so the table follows whatever the section already holds. Headers, widths
        /// and alignments come from measurment, with one data row per entry in
        /// measurment.glucoseMeasurement, which must not be null. An empty list gives only the
        /// header row, or an empty table when isShowColumnHeaders is false.
        /// </summary>
        public static void CreateGridDocumentGlucose(RadDocument document, PDFExportMesurmentGlucose measurment, bool isShowColumnHeaders = true)
        {

            // Uses the first section, whereas AddScaleGraph writes into the last one when it has
            // no data.
            Section section = document.Sections.FirstOrDefault();
            if (section == null)
            {
                section = new Section();
                (document.Sections).Add(section);
            }

            #region create table

            Table table = new Table();
            // The one Border given to TableBorders is used for all of the table's edges and inner
            // dividers.
            table.Borders = new TableBorders(new Telerik.Windows.Documents.Model.Border(1, BorderStyle.Single, Color.FromRgb(150, 150, 150)));
            (section.Blocks).Add(table);
            #endregion
            bool UserLevelAssistent = GeneralDeclaration.currentPatientDetails != null &&
                                      GeneralDeclaration.currentPatientDetails.UserLevel.
                                      Equals(UserLevel.Advanced.ToString(),
                                             StringComparison.InvariantCultureIgnoreCase);

            #region create table header row.
            // The header row has nine cells in a fixed order: date, time, day duration, sports
            // image, sugar level, target image, manual-entry image, include-in-graph and comment.
            // The data rows use the same order, widths and alignments, so adding or moving a
            // column means changing both places.
            if (isShowColumnHeaders)
            {
                TableRow tableHeaderRow = new TableRow();
                (table.Rows).Add(tableHeaderRow);
                
                    
                // Each header cell gets its alignment from measurment, top vertical alignment, a
                // grey background and a preferred width from the matching _Size value cast to
                // float.
                TableCell dateHeaderCell = new TableCell()
                {
                    TextAlignment = measurment.Date_Alignment,
                    Padding = new Padding(2, 5, 2, 0),
                    VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top
                };
                AddHeaderCellValue(dateHeaderCell, measurment.Date_Header);
                dateHeaderCell.PreferredWidth = new TableWidthUnit((float)(measurment.Date_Size));
                dateHeaderCell.Background = Color.FromRgb(215, 215, 215);
                (tableHeaderRow.Cells).Add(dateHeaderCell);

                TableCell timeHeaderCell = new TableCell()
                {
                    TextAlignment = measurment.Time_Alignment,
                    Padding = new Padding(2, 5, 2, 0),
                    VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top
                };
                AddHeaderCellValue(timeHeaderCell, measurment.Time_Header);
                timeHeaderCell.PreferredWidth = new TableWidthUnit((float)(measurment.Time_Size));
                timeHeaderCell.Background = Color.FromRgb(215, 215, 215);
                (tableHeaderRow.Cells).Add(timeHeaderCell);

                TableCell dayDurationHeaderCell = new TableCell()
                {
                    TextAlignment = measurment.DayDuration_Alignment,
                    Padding = new Padding(2, 5, 2, 0),
                    VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top
                };
                AddHeaderCellValue(dayDurationHeaderCell, measurment.DayDuration_Header);
               dayDurationHeaderCell.PreferredWidth = new TableWidthUnit((float)(measurment.DayDuration_Size));
               dayDurationHeaderCell.Background = Color.FromRgb(215, 215, 215);
               (tableHeaderRow.Cells).Add(dayDurationHeaderCell);
               

               TableCell imageForSportsHeaderCell = new TableCell()
               {
                   TextAlignment = measurment.ImageForSports_Alignment,
                   Padding = new Padding(2, 5, 2, 0),
                   VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top
               };
               AddHeaderCellValue(imageForSportsHeaderCell, measurment.ImageForSports_Header);
               imageForSportsHeaderCell.PreferredWidth = new TableWidthUnit((float)(measurment.ImageForSports_Size));
               imageForSportsHeaderCell.Background = Color.FromRgb(215, 215, 215);
               (tableHeaderRow.Cells).Add(imageForSportsHeaderCell);

               TableCell SugarLevalHeaderCell = new TableCell()
               {
                TextAlignment = measurment.SugarLeval_Alignment,
                Padding = new Padding(2, 5, 2, 0),
                VerticalAlignment =  Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top
               };
               AddHeaderCellValue(SugarLevalHeaderCell, measurment.SugarLeval_Header);
               SugarLevalHeaderCell.PreferredWidth = new TableWidthUnit((float)(measurment.SugarLeval_Size));
               SugarLevalHeaderCell.Background = Color.FromRgb(215, 215, 215);
               (tableHeaderRow.Cells).Add(SugarLevalHeaderCell);

               TableCell glucoseTargetImageHeaderCell = new TableCell()
               {
                   TextAlignment = measurment.GlucoseTargetImage_Alignment,
                   Padding = new Padding(2, 5, 2, 0),
                   VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top
               };
               AddHeaderCellValue(glucoseTargetImageHeaderCell, measurment.GlucoseTargetImage_Header);
               glucoseTargetImageHeaderCell.PreferredWidth = new TableWidthUnit((float)(measurment.GlucoseTargetImage_Size));
               glucoseTargetImageHeaderCell.Background = Color.FromRgb(215, 215, 215);
               (tableHeaderRow.Cells).Add(glucoseTargetImageHeaderCell);

               TableCell ImageForIsManuallyHeaderCell = new TableCell()
               {
                   TextAlignment = measurment.ImageForIsManually_Alignment,
                   Padding = new Padding(2, 5, 2, 0),
                   VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top
               };
               AddHeaderCellValue(ImageForIsManuallyHeaderCell, measurment.ImageForIsManually_Header);
               ImageForIsManuallyHeaderCell.PreferredWidth = new TableWidthUnit((float)(measurment.ImageForIsManually_Size));
               ImageForIsManuallyHeaderCell.Background = Color.FromRgb(215, 215, 215);
               (tableHeaderRow.Cells).Add(ImageForIsManuallyHeaderCell);

               TableCell IncludeInGraphHeaderCell = new TableCell()
               {
                   TextAlignment = measurment.IncludeInGraph_Alignment,
                   Padding = new Padding(2, 5, 2, 0),
                   VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top
               };
               AddHeaderCellValue(IncludeInGraphHeaderCell, measurment.IncludeInGraph_Header);
               IncludeInGraphHeaderCell.PreferredWidth = new TableWidthUnit((float)(measurment.IncludeInGraph_Size));
               IncludeInGraphHeaderCell.Background = Color.FromRgb(215, 215, 215);
               (tableHeaderRow.Cells).Add(IncludeInGraphHeaderCell);

               TableCell commentHeaderCell = new TableCell()
               {
                   TextAlignment = measurment.Comment_Alignment,
                   Padding = new Padding(2, 5, 2, 0),
                   VerticalAlignment = Telerik.Windows.Documents.Layout.RadVerticalAlignment.Top
               };
               AddHeaderCellValue(commentHeaderCell, measurment.Comment_Header);
               commentHeaderCell.PreferredWidth = new TableWidthUnit((float)(measurment.Comment_Size));
               commentHeaderCell.Background = Color.FromRgb(215, 215, 215);
               (tableHeaderRow.Cells).Add(commentHeaderCell);


            }
            #endregion
            #region create table data rows
            // Data cells repeat the header's alignment, width and column order but set no
            // background or vertical alignment.
            foreach (Belrilin.HealthCoach.Core.Entity.PDFExportGlucoseMeasurementData measurmentData in measurment.glucoseMeasurement)
            {
                TableRow tableDataRow = new TableRow();
                (table.Rows).Add(tableDataRow);

                TableCell dateCell = new TableCell()
                {
                    TextAlignment = measurment.Date_Alignment,
                    Padding = new Padding(2, 5, 2, 0)
                };
                // A null value becomes an empty string; text columns pass false as the last
                // argument to AddCellValue.
                AddCellValue(dateCell, measurmentData.Date != null ? measurmentData.Date.ToString() : string.Empty, false);
                dateCell.PreferredWidth = new TableWidthUnit((float)(measurment.Date_Size));               
                (tableDataRow.Cells).Add(dateCell);

                TableCell timeCell = new TableCell()
                {
                    TextAlignment = measurment.Time_Alignment,
                    Padding = new Padding(2, 5, 2, 0)
                };
                AddCellValue(timeCell, measurmentData.Time != null ? measurmentData.Time.ToString() : string.Empty, false);
                timeCell.PreferredWidth = new TableWidthUnit((float)(measurment.Time_Size));
                (tableDataRow.Cells).Add(timeCell);


                TableCell dayDurationCell = new TableCell()
                {
                    TextAlignment = measurment.DayDuration_Alignment,
                    Padding = new Padding(2, 5, 2, 0)
                };
                AddCellValue(dayDurationCell, measurmentData.DayDuration != null ? measurmentData.DayDuration.ToString() : string.Empty, false);
                dayDurationCell.PreferredWidth = new TableWidthUnit((float)(measurment.DayDuration_Size));
                (tableDataRow.Cells).Add(dayDurationCell);

               TableCell imageForSportsDataCell = new TableCell()
               {
                   TextAlignment = measurment.ImageForSports_Alignment,
                   Padding = new Padding(2, 5, 2, 0)
               };
               // The four columns ImageForSports, GlucoseTargetImage, ImageForIsManually and
               // IncludeInGraph pass their column name as a string, which calls the other
               // AddCellValue overload.
               AddCellValue(imageForSportsDataCell, measurmentData.ImageForSports != null ? measurmentData.ImageForSports.ToString() : string.Empty, "ImageForSports");
                imageForSportsDataCell.PreferredWidth = new TableWidthUnit((float)(measurment.ImageForSports_Size));
               (tableDataRow.Cells).Add(imageForSportsDataCell);

               TableCell SugarLevalDataCell = new TableCell()
               {
                TextAlignment = measurment.SugarLeval_Alignment,
                Padding = new Padding(2, 5, 2, 0)
               };
               AddCellValue(SugarLevalDataCell, measurmentData.SugarLeval != null ? measurmentData.SugarLeval.ToString() : string.Empty, false);
               SugarLevalDataCell.PreferredWidth = new TableWidthUnit((float)(measurment.SugarLeval_Size));
               (tableDataRow.Cells).Add(SugarLevalDataCell);


               // Target-image cells use a top padding of 0 instead of the 5 used by the other
               // cells.
               TableCell glucoseTargetImageDataCell = new TableCell()
               {
                   TextAlignment = measurment.GlucoseTargetImage_Alignment,
                   Padding = new Padding(2, 0, 2, 0)
               };
               AddCellValue(glucoseTargetImageDataCell, measurmentData.GlucoseTargetImage != null ? measurmentData.GlucoseTargetImage.ToString() : string.Empty, "GlucoseTargetImage");
               glucoseTargetImageDataCell.PreferredWidth = new TableWidthUnit((float)(measurment.GlucoseTargetImage_Size));
               (tableDataRow.Cells).Add(glucoseTargetImageDataCell);

               // From this column to the comment column, the right padding is 0 instead of 2.
               TableCell ImageForIsManuallyDataCell = new TableCell()
               {
                   TextAlignment = measurment.ImageForIsManually_Alignment,
                   Padding = new Padding(2, 5, 0, 0)
               };
               AddCellValue(ImageForIsManuallyDataCell, measurmentData.ImageForIsManually != null ? measurmentData.ImageForIsManually.ToString() : string.Empty, "ImageForIsManually");
               ImageForIsManuallyDataCell.PreferredWidth = new TableWidthUnit((float)(measurment.ImageForIsManually_Size));
               (tableDataRow.Cells).Add(ImageForIsManuallyDataCell);

               TableCell IncludeInGraphDataCell = new TableCell()
               {
                   TextAlignment = measurment.IncludeInGraph_Alignment,
                   Padding = new Padding(2, 5, 0, 0)
               };
               AddCellValue(IncludeInGraphDataCell, measurmentData.IncludeInGraph != null ? measurmentData.IncludeInGraph.ToString() : string.Empty, "IncludeInGraph");
               IncludeInGraphDataCell.PreferredWidth = new TableWidthUnit((float)(measurment.IncludeInGraph_Size));
               (tableDataRow.Cells).Add(IncludeInGraphDataCell);

               TableCell commentDataCell = new TableCell()
               {
                   TextAlignment = measurment.Comment_Alignment,
                   Padding = new Padding(2, 5, 0, 0)
               };
               AddCellValue(commentDataCell, measurmentData.Comment != null ? measurmentData.Comment.ToString() : string.Empty, false);
               commentDataCell.PreferredWidth = new TableWidthUnit((float)(measurment.Comment_Size));
               (tableDataRow.Cells).Add(commentDataCell);
            }
            #endregion
        }

        /// <summary>
        /// Appends a small spacer paragraph and a borderless one-row table to the given section.
        /// The table holds three colour-coded legend entries in the order of the three resource
        /// labels below.
        /// </summary>
        public static void CreateGlucoseLegend(Section section)
        {
            Paragraph newParagraph = new Paragraph();
            Span span = new Span();

            // A line break at font size 5 leaves a short vertical gap before the legend table.
            Span spanLineBreak = new Span(FormattingSymbolLayoutBox.LINE_BREAK);            
            spanLineBreak.FontSize = 5;

            (newParagraph.Inlines).Add(spanLineBreak);

            (section.Blocks).Add(newParagraph);
            #region create table

            Table table = new Table();
            // BorderStyle.None leaves the legend table without visible borders, despite the width
            // and colour given.
            table.Borders = new TableBorders(new Telerik.Windows.Documents.Model.Border(1, BorderStyle.None, Color.FromRgb(143, 143, 143)));
            (section.Blocks).Add(table);
            #endregion

            #region create table header row.
           
                // Each AddGlocoseLegendPart call appends two cells, a dot and its label, so this
                // row ends with six cells in call order.
                TableRow tableHeaderRow = new TableRow();
                (table.Rows).Add(tableHeaderRow);

                AddGlocoseLegendPart(tableHeaderRow, System.Windows.Media.Color.FromRgb(255, 165, 0), Application.Current.Resources["GlucosePulse_TB_TooLow"].ToString());

                AddGlocoseLegendPart(tableHeaderRow, System.Windows.Media.Color.FromRgb(85, 202, 138), Application.Current.Resources["GlucosePulse_TB_Within"].ToString());

                AddGlocoseLegendPart(tableHeaderRow, System.Windows.Media.Color.FromRgb(255, 85, 85), Application.Current.Resources["GlucosePulse_TB_TooHigh"].ToString());

           
            #endregion

            // This changes HeaderTopMargin on the section passed in, a setting of the whole
            // section, not only of the legend.
            section.HeaderTopMargin = 2000;
        }

        /// <summary>
        /// Adds one legend entry to the glucose legend row: a dot in the target colour and its
        /// label, laid out as AddWhoSpecification lays out the W.H.O. legend.
        /// </summary>
        private static void AddGlocoseLegendPart(Telerik.Windows.Documents.Model.TableRow tableRow, System.Windows.Media.Color color, string text)
        {
            // The dot cell has a preferred width of 10 and holds an 18-point bold bullet in the
            // entry's colour.
            Telerik.Windows.Documents.Model.TableCell cell = new Telerik.Windows.Documents.Model.TableCell();
            cell.PreferredWidth = new TableWidthUnit(10);
            Paragraph paragraph = new Paragraph();
            cell.Blocks.Add(paragraph);
            Span span = new Span();
            span.Text = "•";
            span.ForeColor = color;
            span.FontWeight = FontWeights.Bold;
            span.FontSize = 18;
            paragraph.Inlines.Add(span);
            tableRow.Cells.Add(cell);

            Telerik.Windows.Documents.Model.TableCell cell1 = new Telerik.Windows.Documents.Model.TableCell();
            // A right padding of 10 separates this label from the next entry's dot.
            // AddHeaderCellValue writes the label in the same way as the glucose table headers.
            cell1.Padding = new Padding(0, 1, 10, 0);
            AddHeaderCellValue(cell1, text);
            tableRow.Cells.Add(cell1);
        }
    }
}
