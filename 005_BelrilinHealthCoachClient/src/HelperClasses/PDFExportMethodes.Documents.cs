/*
 * Builds the printable scale, blood pressure, glucose and activity reports for the selected
 * patient as Telerik RadDocument objects. Each Create method starts an empty document and appends
 * optional parts in a fixed order: patient details, medication, a readings table or a no-data
 * message, then charts and analysis sections, with each flag deciding only whether its part is
 * added. All parts read the date range held in GeneralDeclaration.FromDate and ToDate. Several
 * parts write into the document's last section, so where a part lands depends on what was added
 * before it, and LastSection supplies a section when none exists yet.
 */
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Service;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DataMigration;
using Telerik.Windows.Documents.Layout;
using Telerik.Windows.Documents.Model;
using Path = System.IO.Path;
using Thickness = System.Windows.Thickness;
using Section = Telerik.Windows.Documents.Model.Section;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    public static partial class PDFExportMethodes
    {
        #region ScaleDocument
        /// <summary>
        /// Every flag defaults to true, and showDistributedAnalysis is accepted but not read, so
        /// the scale report has no distributed-analysis part.
        /// </summary>
        public static RadDocument CreateScaleDocument(bool showUserData = true, bool showMedicationData = true,
            bool showDataGrid = true, bool showChart = true, ScaleToolTip scaleType = ScaleToolTip.Bodyfat,
            bool showDistributedAnalysis = true, bool showAnalysis = true, bool showOverview = true)
        {
            RadDocument doc = new RadDocument();
            // Stays null unless the table or chart part creates it, which lets the chart reuse
            // readings already loaded for the table.
            PDFExportMesurmentScale mesurmentScale = null;

            if (showUserData)
                FillPatientDetailsForPrintPDF(doc, DeviceClassName.Scale);

            if (showMedicationData)
                CreateMedicationDocument(doc);

            if (showDataGrid)
            {
                mesurmentScale = new PDFExportMesurmentScale();
                mesurmentScale.scaleMeasurement = populateScaleGridData();

                // With patient details and medication both switched off the document has no
                // section yet, so one is added to hold the count or no-data heading.
                var objSection = doc.Sections.LastOrDefault();
                if (objSection == null)
                {
                    objSection = new Section();
                    doc.Sections.Add(objSection);
                }

                if (mesurmentScale.scaleMeasurement != null && mesurmentScale.scaleMeasurement.Any())
                {
                    Paragraph objPdfExpHeartRateHeaderPara = new Paragraph();
                    objSection.Blocks.Add(objPdfExpHeartRateHeaderPara);
                    // The line break opens the paragraph so the count line sits apart from
                    // whatever the section already holds.
                    objPdfExpHeartRateHeaderPara.Inlines.Add(new Span(FormattingSymbolLayoutBox.LINE_BREAK));
                    objPdfExpHeartRateHeaderPara.TextAlignment = RadTextAlignment.Left;

                    Span objScierDataCount = new Span();
                    // Produces the resource label, a space, the number of readings and a trailing
                    // space, for example label followed by " 12 ".
                    objScierDataCount.Text = Application.Current.Resources["Scale_Print_DataCount"].ToString() + " " + mesurmentScale.scaleMeasurement.Count + " ";
                    objScierDataCount.ForeColor = Color.FromRgb(95, 95, 95);
                    objScierDataCount.FontFamily = new FontFamily("Verdana");
                    objScierDataCount.FontSize = 10;
                    objPdfExpHeartRateHeaderPara.Inlines.Add(objScierDataCount);

                    // The whole document is passed, and the table is built from the same readings
                    // that were counted.
                    CreateGridDocumentScale(doc, mesurmentScale, true);
                }
                else
                {
                    // With no readings a bold scale-data heading is written first, then the shared
                    // no-measurements message below it.
                    Paragraph objPdfExpHeaderPara = new Paragraph();
                    objSection.Blocks.Add(objPdfExpHeaderPara);
                    objPdfExpHeaderPara.TextAlignment = RadTextAlignment.Left;

                    Span objSpan = new Span();
                    objSpan.Text = Application.Current.Resources["ScaleTabControl_TB_ScaleData"].ToString();
                    objSpan.FontWeight = FontWeights.Bold;
                    objSpan.ForeColor = Color.FromRgb(95, 95, 95);
                    objSpan.FontFamily = new FontFamily("Verdana");
                    objSpan.FontSize = 10;
                    objPdfExpHeaderPara.Inlines.Add(objSpan);
                    SetNoMeasurementsFound(objSection, Application.Current.Resources["PatientDetail_LB_Msg"].ToString());
                }
            }

            if (showChart)
            {
                // Loads the readings only when the table part was skipped, so they are fetched
                // once per report.
                if (mesurmentScale == null)
                {
                    mesurmentScale = new PDFExportMesurmentScale();
                    mesurmentScale.scaleMeasurement = populateScaleGridData();
                }

                DateTime currentDate = GeneralDeclaration.FromDate;

                // Emits one chart per calendar month from FromDate up to ToDate, and each pass
                // moves currentDate to the day after the chart it just drew.
                while (currentDate <= GeneralDeclaration.ToDate)
                {
                    DateTime endDate;
                    int dataCount = 0;
                    // Starts at 2 because the first month-end is computed from AddMonths(1) just
                    // below, and each empty month widens the search by one more month.
                    int months = 2;
                    DateTime startDate = currentDate;
                    DateTime passedDate = startDate.AddMonths(1);
                    // Subtracting the day number of the next month's date gives the last day of
                    // startDate's month: Jan 15 becomes Feb 15, minus 15 days, Jan 31, and Jan 31
                    // becomes Feb 28, minus 28 days, also Jan 31.
                    endDate = passedDate.AddDays(-passedDate.Day);
                    DateTime graphEndDate = endDate;

                    // When the month runs past ToDate this is the final chart; graphEndDate keeps
                    // the month-end and is clamped when the chart is added.
                    if (endDate.Date > GeneralDeclaration.ToDate.Date)
                        endDate = GeneralDeclaration.ToDate.Date;
                    else
                    {
                        // Looks for readings while widening the range a month at a time, so a run
                        // of empty months is joined into one chart.
                        while (dataCount == 0)
                        {
                            dataCount = mesurmentScale.scaleMeasurement.Where(x => x.MeasurementDate.Date >= startDate
                             && x.MeasurementDate.Date <= endDate.Date).Count();

                            if (dataCount > 0)
                                break;
                            if (endDate.Date >= GeneralDeclaration.ToDate.Date)
                            {
                                graphEndDate = GeneralDeclaration.ToDate.Date;
                                break;
                            }
                            else
                            {
                                // graphEndDate trails endDate by one month. With January and
                                // February empty and readings in March, the loop stops with
                                // graphEndDate at the end of February, so one chart covers the
                                // empty months and March starts the next chart.
                                graphEndDate = endDate;
                                // Same month-end trick measured from startDate: Jan 15 with months
                                // 2 gives Mar 15, minus 15 days, the last day of February.
                                endDate = startDate.AddMonths(months).AddDays(-startDate.AddMonths(months).Day);
                            }
                            months++;
                        }
                    }

                    // Clamps the end to ToDate so the final chart never extends past the selected
                    // range.
                    AddScaleGraph(doc, startDate, graphEndDate.Date > GeneralDeclaration.ToDate.Date ? GeneralDeclaration.ToDate.Date : graphEndDate, scaleType);
                    // Once graphEndDate reaches ToDate the next start lies past ToDate and the
                    // loop ends.
                    currentDate = graphEndDate.AddDays(1);
                }
            }

            // Overview and analysis each arrive as a whole new section appended after the charts.
            if (showOverview)
                doc.Sections.Add(AddScaleOverview());

            if (showAnalysis)
                doc.Sections.Add(AddScaleAnalysis());

            return doc;
        }
        #endregion

        #region BP, glucose and activity documents
        /// <summary>
        /// Builds the blood pressure report from its parts in the order of the scale report.
        /// </summary>
        public static RadDocument CreateBPDocument(bool showUserData, bool showMedicationData, bool showDataGrid,
            bool showChart, bool showMAD, bool showDistributedAnalysis, bool showAnalysis)
        {
            RadDocument doc = new RadDocument();
            if (showUserData)
                FillPatientDetailsForPrintPDF(doc, DeviceClassName.BloodPressure);
            if (showMedicationData)
                CreateMedicationDocument(doc);
            if (showDataGrid)
            {
                PDFExportMesurment mesurment = new PDFExportMesurment();
                // Table rows for the selected range; the WHO table is added only after a non-empty
                // grid, into the section the grid ends in.
                mesurment.Measurments = populateBPGridData(false);
                if (mesurment.Measurments.Any())
                {
                    CreateGridDocument(doc, mesurment, true);
                    CreateWHOSpecification(doc.Sections.Last());
                }
                else
                    SetNoMeasurementsFound(LastSection(doc), Application.Current.Resources["PatientDetail_LB_Msg"].ToString());
            }
            // Unlike the scale report, the whole range goes into one AddGraph call, and showMAD is
            // passed through to it.
            if (showChart)
                AddGraph(doc, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, showMAD);
            // Distributed analysis and analysis are each added as a separate section after the
            // chart.
            if (showDistributedAnalysis)
                doc.Sections.Add(AddBPDistibutedGrpah());
            if (showAnalysis)
                doc.Sections.Add(AddBPAnanlysis());
            return doc;
        }

        /// <summary>
        /// Builds the glucose report: patient details, medication, readings table with its legend.
        /// </summary>
        public static RadDocument CreateGlucoseDocument(bool showUserData, bool showMedicationData, bool showDataGrid)
        {
            RadDocument doc = new RadDocument();
            if (showUserData)
                FillPatientDetailsForPrintPDF(doc, DeviceClassName.Glucose);
            if (showMedicationData)
                CreateMedicationDocument(doc);
            if (showDataGrid)
            {
                PDFExportMesurmentGlucose mesurment = new PDFExportMesurmentGlucose();
                GlucoseMeasurementService service = new GlucoseMeasurementService();
                // A null service result becomes an empty list, so the Any check below takes the
                // no-data branch instead of failing.
                mesurment.glucoseMeasurement = (service.GetGlucoseMeasurementsByPatientIdWithDateRange(GeneralDeclaration.currentSelectedPatientId, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate) ?? new List<GlucoseMeasurement>())
                    .Select(i => new PDFExportGlucoseMeasurementData
                    {
                        MeasurementDate = i.MeasurementDate,
                        Date = i.MeasurementDate.ToShortDateString(),
                        Time = i.Time,
                        DayDuration = Application.Current.Resources[HelperMethods.GetDurationForGlucoseMeasurements(i.DeviceClassDurationSettingId, (int)i.Marking).ToString()].ToString(),
                        ImageForSports = i.Marking == Convert.ToInt16(GlucoseMealTiming.Post) ? "true" : string.Empty,
                        SugarLeval = GeneralMethods.GetSugarLevelDisplayValue(i.SugarLevelForSettingsUnit, ""),
                        GlucoseTargetImage = HelperMethods.GetGlucoseTargetsGrade(i.SugarLevelForSettingsUnit, GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit),
                        ImageForIsManually = i.IsAddedManually || i.IsUpdatedManually ? "true" : string.Empty,
                        IncludeInGraph = i.IncludeInGraph ? "true" : string.Empty,
                        Comment = i.CommentWithMedication
                    }).ToList();
                if (mesurment.glucoseMeasurement.Any())
                {
                    CreateGridDocumentGlucose(doc, mesurment, true);
                    // The legend goes into the last section, right after the table that
                    // CreateGridDocumentGlucose added.
                    CreateGlucoseLegend(doc.Sections.Last());
                }
                else
                    SetNoMeasurementsFound(LastSection(doc), Application.Current.Resources["PatientDetail_LB_Msg"].ToString());
            }
            return doc;
        }

        /// <summary>
        /// Builds the activity report: patient details, medication, days with their entries, chart.
        /// </summary>
        public static RadDocument CreateActivityDocument(bool showUserData, bool showMedicationData, bool showDataGrid,
            bool showChart, ASType asType)
        {
            RadDocument doc = new RadDocument();
            if (showUserData)
                FillPatientDetailsForPrintPDF(doc, DeviceClassName.ActivitySensor);
            if (showMedicationData)
                CreateMedicationDocument(doc);
            if (showDataGrid)
            {
                PDFExportMesurmentActivity mesurment = new PDFExportMesurmentActivity();
                // Each day's summary is copied together with its own list of detail entries, so
                // the table can list every day followed by the entries for that day.
                mesurment.ActivityMeasurement = (GetFilteredActivityData(GeneralDeclaration.FromDate, GeneralDeclaration.ToDate) ?? new List<ASMeasurements>())
                    .Select(i => new PDFExportActivityMasterMeasurementData
                    {
                        MeasurementDate = i.MeasurementDate,
                        TotalStepsWalked = i.TotalStepsWalked,
                        TotalStepsRun = i.TotalStepsRun,
                        TotalNormalDuration = i.TotalNormalDuration,
                        TotalIntensiveDuration = i.TotalIntensiveDuration,
                        TotalNormalDistanceKm = i.TotalNormalDistanceKm,
                        TotalIntensiveDistanceKm = i.TotalIntensiveDistanceKm,
                        TotalNormalDistanceMile = i.TotalNormalDistanceMile,
                        TotalIntensiveDistanceMile = i.TotalIntensiveDistanceMile,
                        FatBurnt = i.FatBurntToDisplay,
                        DailyKKcal = i.DailyKKcal,
                        SmileLevelImage = i.SmileLevelImage,
                        ASMeasurementDetails = i.ASMeasurementDetails.Select(d => new PDFExportActivityDetailMeasurementData
                        {
                            MeasurementDate = d.MeasurementDate,
                            MeasurementTime = d.MeasurementTime,
                            NormalDuration = d.NormalDuration,
                            IntensiveDuration = d.IntensiveDuration,
                            StepWalked = d.StepWalked,
                            StepRun = d.StepRun,
                            IncludeInGraph = d.IncludeInGraph,
                            CommentWithMedication = d.CommentWithMedication,
                            ImageForIsManually = d.ShowImageForIsManualy ? "true" : string.Empty
                        }).ToList()
                    }).ToList();
                if (mesurment.ActivityMeasurement.Any())
                    CreateActivityGridDocument(doc, mesurment, true);
                else
                    SetNoMeasurementsFound(LastSection(doc), Application.Current.Resources["ASChart_TB_NoDataMsg"].ToString());
            }
            if (showChart)
                AddActivityGraph(doc, GeneralDeclaration.FromDate, GeneralDeclaration.ToDate, asType);
            return doc;
        }

        /// <summary>
        /// The document's last section, added first when the document has none.
        /// </summary>
        static Section LastSection(RadDocument doc)
        {
            // Adds an empty section on a document with none, so callers always receive a section
            // that belongs to the document.
            if (!doc.Sections.Any())
                doc.Sections.Add(new Section());
            return doc.Sections.Last();
        }
        #endregion
    }
}
