/*
 * Writes one patient's details and one kind of measurement (scale, blood pressure, glucose or
 * activity sensor) for a date range into a spreadsheet, by one of two routes. SaveDataToExcel
 * drives Excel through the shared objExcelReport field. It reads the registered Excel version,
 * writes the patient block, passes the next free row to the matching section method, then saves
 * and closes. Those section methods rely on SaveDataToExcel having set objExcelReport and
 * excelVersion first. ExportUserDetail builds the same layout in an XLSExportDemo.ExcelDocument
 * with zero-based cells and saves it to a file stream, and static helpers pick colours and build
 * file names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Win32;
using System.Windows;
using System.Linq;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Service;

namespace Belrilin.HealthCoach.Client.HelperClasses
{
    /// <summary>
    /// State lives only in the fields below. objExcelReport and excelVersion are assigned inside
    /// SaveDataToExcel and then read by the four Excel section methods and the two legend writers.
    /// Those methods use objExcelReport without a null check, so on a fresh instance they depend on
    /// SaveDataToExcel running first. The ...ForNoExcel methods take their document as a parameter
    /// and touch objExcelReport only in their catch blocks.
    /// </summary>
    public class ExcelExportMethods
    {
        /// <summary>
        /// Excel wrapper replaced by a new instance on every SaveDataToExcel call and shared with
        /// the section and legend methods through this field. Every block in those methods follows
        /// the same pattern: SetRange, optionally SetFont or MergeCells, the InsertValue calls,
        /// then ReleaseRangeObject. New rows or columns should keep that pairing so each block
        /// still opens and releases its own range.
        /// </summary>
        clsExcelReport objExcelReport;
        /// <summary>
        /// Assigned a new ScaleMeasurementService on each call of either scale export method; only
        /// the latest instance is kept here.
        /// </summary>
        ScaleMeasurementService scaleMeasurementService;
        /// <summary>
        /// Assigned a new GlucoseMeasurementService on each call of either glucose export method;
        /// only the latest instance is kept.
        /// </summary>
        GlucoseMeasurementService glucoseMeasurementService;
        /// <summary>
        /// Assigned a new ASMeasurementService on each call of either activity export method; only
        /// the latest instance is kept.
        /// </summary>
        ASMeasurementService asMeasurementService;
        /// <summary>
        /// Read from GeneralDeclaration.UserMachineCultureInfo once, when the instance is
        /// constructed, so an existing instance does not see later changes to that setting. Its
        /// name string is the culture argument for most insert calls. The time columns and the
        /// walked-steps total use settings.Language instead.
        /// </summary>
        private CultureInfo currentCulture = GeneralDeclaration.UserMachineCultureInfo;
        /// <summary>
        /// Assigned a new MeasurementsService on each call of either blood pressure export method;
        /// only the latest instance is kept.
        /// </summary>
        MeasurementsService measurementsService;
        /// <summary>
        /// Number parsed from the last two characters of the registry CurVer value, or 0 when those
        /// characters are not an integer. It keeps its default of 0 until SaveDataToExcel runs. It
        /// is compared with GeneralDeclaration.ExcelVersion to decide whether the blood pressure
        /// WHO column, the glucose target column, their cell colours and their legends are written.
        /// </summary>
        int excelVersion;

        #region Public Function 
        /// <summary>
        /// To save data to excel
        /// </summary>
        /// <param name="oPatient">current patient</param>
        /// <param name="pageName">page name</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="strFileName">file name</param>
        /// <returns>return String</returns>
        public String SaveDataToExcel(Patient oPatient, string pageName, DateTime fromDate, DateTime toDate, string strFileName)
        {
            // Declared outside the try so that the outer catch can still pass it to the error log,
            // empty if the registry read failed before it was set.
            String strVersion = String.Empty;
            try
            {
                // Opens HKEY_CLASSES_ROOT\Excel.Application\CurVer read-only and reads its default
                // value. If either key is absent, OpenSubKey returns null and the chained call
                // throws. That exception lands in the outer catch, which logs it and makes the
                // method return an empty string.
                RegistryKey rk = Registry.ClassesRoot.OpenSubKey("Excel.Application", false).OpenSubKey("CurVer", false);
                strVersion = rk.GetValue("").ToString();
                // Keeps only the last two characters. A value ending in two digits such as 12
                // gives "12". A value ending in a dot and one digit gives text like ".9", which
                // the parse below rejects. A value shorter than two characters makes Substring
                // throw into the outer catch.
                strVersion = strVersion.Substring(strVersion.Length - 2);
                try
                {
                    // Convert.ToInt32 on the two-character string throws FormatException for
                    // anything that is not an integer, such as ".9", and the inner catch turns
                    // that into 0.
                    excelVersion = Convert.ToInt32(strVersion);
                }
                catch
                {
                    // Zero means the section methods take the layout without colour columns and
                    // legends whenever GeneralDeclaration.ExcelVersion is zero or more.
                    excelVersion = 0;
                }    
                // A new wrapper for this export. It must be created before any section method
                // runs, because they all write through the field.
                objExcelReport = new clsExcelReport();
                // Age in whole years. It stays 0 when DOB is null, and 0 is later written as an
                // empty cell.
                int i = 0;
                if (oPatient.DOB != null)
                {
                    // Age is the difference of the years, reduced by one below when this year's
                    // birthday has not come yet.
                    i = DateTime.Now.Year - Convert.ToDateTime(oPatient.DOB).Year;
                    // The birthday has not come yet when the current month is before the birth
                    // month, or the month is the same and the day is earlier. Example: a year gap
                    // of 40, birth month 10 day 20, today month 10 day 5, gives 39.
                    if (DateTime.Now.Month < Convert.ToDateTime(oPatient.DOB).Month || (DateTime.Now.Month == Convert.ToDateTime(oPatient.DOB).Month && DateTime.Now.Day < Convert.ToDateTime(oPatient.DOB).Day))
                        i--;
                }
                else
                {
                    oPatient.DOB = null;
                }
                // The target path is handed to the wrapper before anything is opened; the save
                // step further down uses this name.
                objExcelReport.ExcelFileName = strFileName;
                // An Excel application that the wrapper reports as already open is closed first,
                // so the export starts from a new application instance.
                if (objExcelReport.IsExcelApplicationOpen())
                {
                    objExcelReport.CloseExcelApplication();
                }

                // A failure to start Excel is logged with the version text and shown as the
                // localized ExcelExportError message. Execution then still goes on to the file,
                // workbook and worksheet calls. An exception from those reaches the outer catch,
                // which logs again and returns an empty string.
                try
                {
                    objExcelReport.OpenExcelApplication();
                }
                catch (Exception ex)
                {
                    HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex,strVersion);
                    App.ShowErrorMsg(Application.Current.Resources["ExcelExportError"].ToString(), "");
                }
                
                objExcelReport.OpenExcelFile();
                objExcelReport.OpenWorkBook();
                // All content, whichever page is exported, goes to the worksheet named "Report".
                objExcelReport.OpenWorkSheet("Report");
                // Rows here are 1-based Excel rows. Row 1 is left for the title and date range,
                // which the section method writes last, and row 2 stays blank.
                int rowNumber = 1;
                int patienDetailRow = 1;
                // Last row of the patient value column. Ten values starting at row 3 end at row
                // 12, so 13 covers one row more.
                int lastPatientDetailRow = 13; 
                // The label column starts at row 3.
                rowNumber = rowNumber + 2;
                // The label range spans A3:A15 (lastPatientDetailRow + 2 = 15) and gets the
                // Bookman Old Style size 11 setting before the ten labels go into rows 3 to 12.
                objExcelReport.SetRange("A" + rowNumber, "A" + Convert.ToInt32(lastPatientDetailRow + 2));
                objExcelReport.SetFont(clsExcelReport.FontName.Bookman_Old_Style.ToString(), 11, true, clsExcelReport.ExcelColor.White);
                // The ten labels are, in order: gender, first name, last name, date of birth, age,
                // street, zip code, city, height and user level. The value column from row 3 must
                // keep exactly this order so each value sits beside its label.
                objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_Gender"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_FirstName"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_LastName"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_DOB"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_AgeYears"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_Street"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_ZipCode"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_City"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                // The height label depends on the MetricFormat1 enum. Metric gets the centimetre
                // label; Imperial and any other value get the plain height label.
                if (GeneralDeclaration.settings.MetricFormat1 == HealthCoach.Core.Enums.Unit.Imperial)
                {
                    objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_Height"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                }
                else  if (GeneralDeclaration.settings.MetricFormat1 == HealthCoach.Core.Enums.Unit.Metric)
                {
                    objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_Height_Centimeter"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                }
                else
                {
                    objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_Height"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                }
                objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Analysis_Excel_UserLevel"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                // Closes the label range before the value column gets its own range.
                objExcelReport.ReleaseRangeObject();

                // The value column starts on row 3 like the labels. After ten values
                // patienDetailRow ends at 13, the first row below the block, and that number is
                // handed to the section method.
                patienDetailRow = patienDetailRow + 2;
                // Value range B3:B13 gets no font call, so values keep whatever formatting the
                // wrapper applies by default.
                objExcelReport.SetRange("B" + patienDetailRow, "B" + lastPatientDetailRow);
                // Gender is stored as a short code and compared with the Male and Female enum
                // values converted to Int16; the cell shows the localized word.
                if (oPatient.Gender == Convert.ToInt16(Core.Enums.Gender.Male))
                {
                    objExcelReport.InsertValue(patienDetailRow++, 2, Application.Current.Resources["Analysis_Excel_Male"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                }
                else if (oPatient.Gender == Convert.ToInt16(Core.Enums.Gender.Female))
                {
                    objExcelReport.InsertValue(patienDetailRow++, 2, Application.Current.Resources["Analysis_Excel_Female"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                }
                objExcelReport.InsertValue(patienDetailRow++, 2, oPatient.FirstName, typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(patienDetailRow++, 2, oPatient.LastName, typeof(string), currentCulture.ToString(), "two", "Left");
                // A null DOB leaves the cell empty but still advances the row, so age, street and
                // the rest stay beside their labels.
                if (oPatient.DOB == null)
                {
                    patienDetailRow++;//DOB
                }
                else
                {
                    // InsertDateTimeValue writes the date of birth with the time part removed.
                    objExcelReport.InsertDateTimeValue(patienDetailRow++, 2, Convert.ToDateTime(oPatient.DOB).Date, typeof(DateTime), currentCulture.ToString());
                }
                // Zero becomes an empty string, so a null DOB and a child under one year both show
                // a blank age cell.
                objExcelReport.InsertValue(patienDetailRow++, 2, i == 0 ? string.Empty : Convert.ToString(i), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(patienDetailRow++, 2, oPatient.Street, typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(patienDetailRow++, 2, oPatient.Zipcode, typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.InsertValue(patienDetailRow++, 2, oPatient.City, typeof(string), currentCulture.ToString(), "two", "Left");
                if (GeneralDeclaration.settings.MetricFormat1 == HealthCoach.Core.Enums.Unit.Imperial)
                {
                    // Imperial height is feet, an apostrophe and a space, then inches and two
                    // apostrophes. For example, HeightFeet 5 and HeightInch 9 give 5' 9''.
                    objExcelReport.InsertValue(patienDetailRow++, 2, Convert.ToString(oPatient.HeightFeet) + "' " + Convert.ToString(oPatient.HeightInch) + "''", typeof(string), currentCulture.ToString(), "two", "Left");
                }
                else if (GeneralDeclaration.settings.MetricFormat1 == HealthCoach.Core.Enums.Unit.Metric)
                {                    
                    objExcelReport.InsertValue(patienDetailRow++, 2, Convert.ToString(oPatient.HeightCm), typeof(string), currentCulture.ToString(), "two", "Left");
                }
                else 
                {
                    // For a unit that is neither Imperial nor Metric an empty string is written,
                    // which still uses up the height row.
                    objExcelReport.InsertValue(patienDetailRow++, 2, "", typeof(string), currentCulture.ToString(), "two", "Left");
                }              
                // The user level is compared with Advanced ignoring case. Any other non-null text
                // shows the basic-level label, and null writes nothing but still advances the row.
                if (oPatient.UserLevel != null)
                {
                    if (oPatient.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        objExcelReport.InsertValue(patienDetailRow++, 2, Application.Current.Resources["Analysis_Excel_AdvanceLevel"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    else
                        objExcelReport.InsertValue(patienDetailRow++, 2, Application.Current.Resources["Analysis_Excel_BasicLevel"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                }
                else
                {
                    patienDetailRow++;
                }
                
                // Ends the value range. patienDetailRow now points at the first row below the
                // patient block.
                objExcelReport.ReleaseRangeObject();

                // Chooses the section by comparing pageName, ignoring case, with the four
                // ExcelExportPageName names. A name matching none of them produces only the
                // patient block. Scale and blood pressure get the patient's UserLevel as a
                // parameter; glucose and activity read the level from
                // GeneralDeclaration.currentPatientDetails for their comment header.
                if (pageName.Equals(Core.Enums.ExcelExportPageName.Scale.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    ExportScaleMeasurementData(oPatient.PatientID, patienDetailRow, fromDate, toDate, strVersion, oPatient.UserLevel);
                else if (pageName.Equals(Core.Enums.ExcelExportPageName.BloodPressure.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    ExportMeasurementData(oPatient.PatientID, patienDetailRow, fromDate, toDate, strVersion, oPatient.UserLevel);
                else if (pageName.Equals(Core.Enums.ExcelExportPageName.Glucose.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    ExportGlucoseMeasurementData(oPatient.PatientID, patienDetailRow, fromDate, toDate, strVersion);
                else if (pageName.Equals(Core.Enums.ExcelExportPageName.ActivitySensor.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    ExportActivitySensorMeasurementData(oPatient.PatientID, patienDetailRow, fromDate, toDate, strVersion);

                // The closing order is column widths, save, then worksheet, workbook and
                // application. Each section method catches its own exceptions and calls
                // CloseExcelApplication there, so these steps still run after such an error. An
                // exception they throw then goes to the outer catch.
                objExcelReport.setautowidth();
                objExcelReport.SaveAsWorksheet();
                objExcelReport.CloseWorksheet();
                objExcelReport.CloseWorkbook(true);
                objExcelReport.CloseExcelApplication();

                // On success the path passed in is returned unchanged; the empty string at the end
                // signals failure to the caller.
                return strFileName;

            }
            catch (Exception ex)
            {
                // Logs with whatever version text was read so far. Excel is closed only if the
                // wrapper was created before the failure.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex,strVersion);
                if (objExcelReport != null)
                    objExcelReport.CloseExcelApplication();
            }
            finally
            {
            }  
            // Reached only through the outer catch; an empty string tells the caller that no file
            // was produced.
            return "";
        }
        #endregion

        #region Scale

        /// <summary>
        /// Function for export scale data
        /// </summary>
        /// <param name="patientId">Patient id</param>
        /// <param name="patienDetailRow">From which row need to write</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="strVersion">excel versrion</param>
        /// <param name="userLevel">user user level(Basic/advance)</param>
        public void ExportScaleMeasurementData(int patientId, int patienDetailRow, DateTime fromDate, DateTime toDate, String strVersion, String userLevel)
        {
            try
            {
                // The service result replaces the empty list just created. A null or empty result
                // takes the no-data branch further down.
                List<ScaleMeasurement> lstScaleMeasurement = new List<ScaleMeasurement>();
                scaleMeasurementService = new ScaleMeasurementService();
                lstScaleMeasurement = scaleMeasurementService.GetScaleMeasurementsByPatientIdWithDateRange(patientId, fromDate, toDate, false);
                String strComment = String.Empty;
                // The comment header text follows GeneralDeclaration.currentPatientDetails, while
                // the optional columns follow the userLevel parameter. A caller passing a level
                // that differs from the current patient's gets the columns of one level and the
                // comment header of the other.
                if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    strComment = Application.Current.Resources["Scale_DG_Comment"].ToString();
                }
                else
                {
                    strComment = Application.Current.Resources["Scale_DG_CommentBasic"].ToString();
                }
                if (lstScaleMeasurement != null && lstScaleMeasurement.Count > 0)
                {
                    // The header sits two rows below the patient block: from 13 it lands on row
                    // 15. A15:V15 spans 22 columns, the advanced maximum: date, time, weight, body
                    // fat, seven body-composition columns, BMI, six metabolic and circumference
                    // columns, target weight, manual, included and comment. A basic user gets 9.
                    patienDetailRow = patienDetailRow + 2;
                    objExcelReport.SetRange("A" + Convert.ToInt32(patienDetailRow), "V" + Convert.ToInt32(patienDetailRow));
                    // i is a 1-based column index incremented after every header cell, so each
                    // optional column shifts every column after it. The data loop tests the same
                    // conditions in the same order to stay aligned with these headers.
                    int i = 1;
                    objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_Date"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_Time"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    // Unit choice in this section uses the MetricFormat string, compared with
                    // "Imperial" through CheckStringEquality, not the MetricFormat1 enum used for
                    // the patient block.
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat,"Imperial"))
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WeightPound"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    else
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WeightKG"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BodyFat"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    // The seven advanced columns go between body fat and BMI; the data loop fills
                    // them under the same userLevel test.
                    if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BodyFatAbove"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BodyFatDown"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_Water"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_MusclePercentage"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_MuscleShareAbove"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_MuscleShareBelow"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BoneMassPound"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        else
                            objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BoneMassKG"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    }
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BMI"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    // The second advanced group (BMR, AMR, activity level, waist, hip, WHR)
                    // follows BMI, matching the second advanced block in the data loop.
                    if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BMR"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_AMR"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_ActivityLevel"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial")) 
                        {
                            objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WaistCircumferenceInch"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_HipCircumferenceInch"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        }
                        else
                        {
                            objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WaistCircumference"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_HipCircumference"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        }
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WHR"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    }
                    // The target weight header follows the same Imperial test as the weight
                    // column, so pounds and kilograms are never mixed in one sheet.
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_Excel_TergetWeightPound"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    else
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_Excel_TergetWeightKg"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_DG_ABR_Manual"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");

                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Scale_Excel_ABR_IncludedinAnalysis"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    // The last header is the comment text chosen above from the current patient's
                    // level.
                    objExcelReport.InsertValue(patienDetailRow, i++, strComment, typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.ReleaseRangeObject();
                    // A single-cell range at B16, the first data row when the section starts from
                    // row 13.
                    objExcelReport.SetRange("B16");
                    // Data starts on the row after the header. Record j of the list goes to row
                    // patienDetailRow + j, so with the header on 15 the third record (j = 2) lands
                    // on row 18.
                    patienDetailRow = patienDetailRow + 1;
                    for (int j = 0; j < lstScaleMeasurement.Count; j++)
                    {
                        // The column counter restarts at 1 for every record.
                        i = 1;
                        // The measurement date is written as a date value with its time part
                        // removed.
                        objExcelReport.InsertDateTimeValue(patienDetailRow + j, i++, Convert.ToDateTime(lstScaleMeasurement[j].MeasurementDate).Date, typeof(DateTime), currentCulture.ToString());
                        // The Time value is passed as it is stored, with a TimeSpan type hint and
                        // settings.Language as the culture rather than currentCulture.
                        objExcelReport.InsertValue(patienDetailRow + j, i++, lstScaleMeasurement[j].Time, typeof(TimeSpan), GeneralDeclaration.settings.Language, "two", "Left");
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].WeightPound == null ? 0 : lstScaleMeasurement[j].WeightPound, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                        else
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].WeightKg == null ? 0 : lstScaleMeasurement[j].WeightKg, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                        // Body fat percentage follows the same rule: null becomes 0, with the
                        // single-decimal setting.
                        objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].BodyFatPct == null ? 0 : lstScaleMeasurement[j].BodyFatPct, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                        if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Advanced-only values, in the same order as their headers. Each null
                            // becomes 0.
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].BodyFatPctUpper == null ? 0 : lstScaleMeasurement[j].BodyFatPctUpper, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].BodyFatPctLower == null ? 0 : lstScaleMeasurement[j].BodyFatPctLower, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].WaterPct == null ? 0 : lstScaleMeasurement[j].WaterPct, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].MusclePct == null ? 0 : lstScaleMeasurement[j].MusclePct, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].MusclePctUpper == null ? 0 : lstScaleMeasurement[j].MusclePctUpper, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].MusclePctLower == null ? 0 : lstScaleMeasurement[j].MusclePctLower, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);

                            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            {
                                // Bone mass follows the same Imperial test as the weight column.
                                objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].BoneMassPound == null ? 0 : lstScaleMeasurement[j].BoneMassPound, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                            }
                            else
                            {
                                objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].BoneMassKg == null ? 0 : lstScaleMeasurement[j].BoneMassKg, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                            }
                        }
                        // BMI is written for every level; it separates the two advanced groups.
                        objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].BMI == null ? 0 : lstScaleMeasurement[j].BMI, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);

                        if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // For BMR, AMR and activity grade a value of 0 becomes an empty cell,
                            // unlike the nullable values above, which show 0. The non-zero number
                            // is written as text with an int type hint.
                            objExcelReport.InsertValue(patienDetailRow + j, i++, lstScaleMeasurement[j].BMRKCal == 0 ? "" : lstScaleMeasurement[j].BMRKCal.ToString(), typeof(int), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow + j, i++, lstScaleMeasurement[j].AMRKCal == 0 ? "" : lstScaleMeasurement[j].AMRKCal.ToString(), typeof(int), currentCulture.ToString(), "two", "Left");

                            objExcelReport.InsertValue(patienDetailRow + j, i++, lstScaleMeasurement[j].ActivityGrade == 0 ? "" : lstScaleMeasurement[j].ActivityGrade.ToString(), typeof(int), currentCulture.ToString(), "two", "Left");
                            
                            // Waist and hip use the two-decimal setting and switch between inch
                            // and centimetre fields on the same Imperial test as their headers.
                            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            {
                                objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].WaistCircumferenceCm == null ? 0 : lstScaleMeasurement[j].WaistCircumferenceInches, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.two.ToString(), false);
                                objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].HipCircumferenceCm == null ? 0 : lstScaleMeasurement[j].HipCircumferenceInches, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.two.ToString(), false);
                            }
                            else
                            {
                                objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].WaistCircumferenceCm == null ? 0 : lstScaleMeasurement[j].WaistCircumferenceCm, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.two.ToString(), false);
                                objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].HipCircumferenceCm == null ? 0 : lstScaleMeasurement[j].HipCircumferenceCm, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.two.ToString(), false);
                            }

                            // WHR returns to the single-decimal setting.
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstScaleMeasurement[j].WHR == null ? 0 : lstScaleMeasurement[j].WHR, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                        }
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        {
                            // Target weight goes through Convert.ToDecimal with the machine
                            // culture. A null value converts to 0, so an empty target still shows
                            // 0.
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, (Convert.ToDecimal(lstScaleMeasurement[j].TargetWeightPound, GeneralDeclaration.UserMachineCultureInfo)), typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                        }
                        else
                        {
                            objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, (Convert.ToDecimal(lstScaleMeasurement[j].TargetWeightKg, GeneralDeclaration.UserMachineCultureInfo)), typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), false);
                        }
                        // The Manual column shows Yes when the record was either added or edited
                        // by hand, and No otherwise.
                        if (lstScaleMeasurement[j].IsAddedManually || lstScaleMeasurement[j].IsUpdatedManually)
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        else
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        // The Included column shows Yes when the record has IncludeInGraph set.
                        if (lstScaleMeasurement[j].IncludeInGraph)
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        else
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        // Convert.ToString turns a null comment into an empty string, so the cell
                        // is written either way.
                        objExcelReport.InsertValue(patienDetailRow + j, i++, Convert.ToString(lstScaleMeasurement[j].CommentWithMedication), typeof(string), currentCulture.ToString(), "two", "Left");
                    }
                    objExcelReport.ReleaseRangeObject();
                }
                else
                {
                    // No data: A17:J17 is merged and the localized message goes into row 17,
                    // column 1. This is a fixed position that does not depend on patienDetailRow.
                    objExcelReport.SetRange("A17", "J17");
                    objExcelReport.MergeCells(true);
                    objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                    objExcelReport.InsertValue(17, 1, Application.Current.Resources["NoMesurmentData"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.ReleaseRangeObject();
                }
                // The title row is written after the data: the header text in merged A1:D1, the
                // from-date in E1, the localized "to" word in F1 through InsertValueForSet, and
                // the to-date in G1.
                objExcelReport.SetRange("A1", "D1");
                objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                objExcelReport.MergeCells(true);
                objExcelReport.InsertValue(1, 1, Application.Current.Resources["Scale_Print_Header"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.SetRange("E1", "G1");
                objExcelReport.InsertDateTimeValue(1, 5, Convert.ToDateTime(fromDate).Date, typeof(DateTime), currentCulture.ToString());
                objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                objExcelReport.InsertValueForSet(1, 6, Application.Current.Resources["Scale_TB_to"].ToString(), typeof(string), currentCulture.ToString());
                objExcelReport.InsertDateTimeValue(1, 7, Convert.ToDateTime(toDate).Date, typeof(DateTime), currentCulture.ToString());
                // Released three times after the title block, the same sequence every Excel
                // section method ends with.
                objExcelReport.ReleaseRangeObject();
                objExcelReport.ReleaseRangeObject();
                objExcelReport.ReleaseRangeObject();
            }
            catch (Exception ex)
            {
                // Errors are logged with the version text and Excel is closed here.
                // SaveDataToExcel does not see the exception and goes on to its save steps.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex,strVersion);
                objExcelReport.CloseExcelApplication();
            }
        }


        #endregion

        #region Blood Pressure

        /// <summary>
        /// Function for export blood pressure data
        /// </summary>
        /// <param name="patientId">Patient id</param>
        /// <param name="patienDetailRow">From which row need to write</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="strVersion">excel versrion</param>
        /// <param name="userLevel">user user level(Basic/advance)</param>
        public void ExportMeasurementData(int patientId, int patienDetailRow, DateTime fromDate, DateTime toDate, string strVersion, string userLevel)
        {
            try
            {
                // Fetches the patient's blood pressure measurements in the date range; the four
                // false flags are passed to the service unchanged.
                List<Measurements> lstPressure = new List<Measurements>();
                measurementsService = new MeasurementsService();
                lstPressure = measurementsService.SelectMeasurementsByPatientIdAndFilters(patientId, fromDate, toDate, false, false, false, false);
                String strComment = String.Empty;
                // ShowRestIndicator receives the whole list before anything is written. The header
                // and the rows below then read GeneralDeclaration.IsRestIndicatorShow to decide
                // whether the rest column appears.
                HelperClass helperClass = new HelperClass();
                helperClass.ShowRestIndicator(lstPressure);
                if (lstPressure != null && lstPressure.Count > 0)
                {
                    // The header goes on row 15 when the patient block ended at 13. A:M spans 13
                    // columns, the maximum: seven base columns, WHO, heart rhythm, rest indicator,
                    // then manual, included and comment.
                    patienDetailRow = patienDetailRow + 2;
                    objExcelReport.SetRange("A" + patienDetailRow, "M" + patienDetailRow);
                    int i = 1;
                    objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_Date"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_Time"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_DayDuration"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_ABR_Systolic"].ToString(), typeof(int), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_ABR_Diastolic"].ToString(), typeof(int), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_Pulse"].ToString(), typeof(int), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["PatientDetail_TT_MAD"].ToString(), typeof(int), currentCulture.ToString(), "two", "Left");
                    // The WHO column exists only when excelVersion is above
                    // GeneralDeclaration.ExcelVersion. In the data rows it holds a cell colour,
                    // not text.
                    if (excelVersion > GeneralDeclaration.ExcelVersion)
                    {
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_WHOSpecification"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    }

                    // Advanced users get the heart rhythm column, plus the rest indicator when
                    // IsRestIndicatorShow is set, and the advanced comment header. Basic users get
                    // only the basic comment header.
                    if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        strComment = Application.Current.Resources["Analysis_DG_Comment"].ToString();
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_HeartRhythmDisorder"].ToString(), typeof(int), currentCulture.ToString(), "two", "Left");
                        if (GeneralDeclaration.IsRestIndicatorShow)
                        {
                            objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_Excel_RestingIndicator"].ToString(), typeof(int), currentCulture.ToString(), "two", "Left");
                        }
                    }
                    else
                    {
                        strComment = Application.Current.Resources["Analysis_DG_CommentBasic"].ToString();
                    }
                    // Manual, included and comment always end the row, in that order.
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_ABR_Manual"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_ABR_IncludedinAnalysis"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, strComment, typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.ReleaseRangeObject();
                    // A single-cell range at B16, the first data row in the usual layout.
                    objExcelReport.SetRange("B16");
                    // Data starts on the row after the header, and record j goes to row
                    // patienDetailRow + j.
                    patienDetailRow = patienDetailRow + 1;
                    for (int j = 0; j < lstPressure.Count; j++)
                    {
                        // The day-period text comes from the resource key "PatientDetail_CHK_"
                        // plus the TimePeriod value, so every TimePeriod value needs such a key.
                        // For a key not in the resources the indexer gives null, ToString throws,
                        // and the method's catch handles it.
                        string strPatientName = Application.Current.Resources["PatientDetail_CHK_" + (lstPressure[j].TimePeriod).ToString()].ToString();
                        // k is the 1-based column counter for this record.
                        int k = 1;
                        // A null date leaves column A empty but still moves k, keeping every later
                        // column under its header.
                        if (lstPressure[j].MeasurementDate == null)
                        {
                            k++;
                        }
                        else
                        {
                            objExcelReport.InsertDateTimeValue(patienDetailRow + j, k++, Convert.ToDateTime(lstPressure[j].MeasurementDate).Date, typeof(DateTime), currentCulture.ToString());
                        }
                        // The time is converted to a DateTime and formatted with ToShortTimeString
                        // in the thread's culture, then passed with a TimeSpan hint and
                        // settings.Language.
                        objExcelReport.InsertValue(patienDetailRow + j, k++, Convert.ToDateTime(lstPressure[j].MeasurementTime).ToShortTimeString(), typeof(TimeSpan), GeneralDeclaration.settings.Language, "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow + j, k++, Convert.ToString(strPatientName), typeof(string), currentCulture.ToString(), "two", "Left");
                        // Systolic, diastolic, pulse and MAD are converted to strings and passed
                        // with an int type hint.
                        objExcelReport.InsertValue(patienDetailRow + j, k++, Convert.ToString(lstPressure[j].Systolic), typeof(int), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow + j, k++, Convert.ToString(lstPressure[j].Diastolic), typeof(int), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow + j, k++, Convert.ToString(lstPressure[j].Pulse), typeof(int), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow + j, k++, Convert.ToString(lstPressure[j].MAD), typeof(int), currentCulture.ToString(), "two", "Left");
                        if (excelVersion > GeneralDeclaration.ExcelVersion)
                        {
                            // The WHO cell is coloured from GetChartAreaColorForExcel, using
                            // systolic and diastolic converted to integers; nothing is written in
                            // it.
                            objExcelReport.SetColorofCell(patienDetailRow + j, k++, HelperMethods.GetChartAreaColorForExcel(Convert.ToInt32(lstPressure[j].Systolic),Convert.ToInt32(lstPressure[j].Diastolic)));
                        }
                        if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Convert.ToBoolean turns a null flag into false, so an unset heart
                            // rhythm flag shows No.
                            if (Convert.ToBoolean(lstPressure[j].HeartRhythmDisturbance))
                                objExcelReport.InsertValue(patienDetailRow + j, k++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            else
                                objExcelReport.InsertValue(patienDetailRow + j, k++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            // The rest indicator cell is written only under the same
                            // IsRestIndicatorShow test as its header.
                            if (GeneralDeclaration.IsRestIndicatorShow)
                            {
                                if (Convert.ToBoolean(lstPressure[j].RestIndicator))
                                    objExcelReport.InsertValue(patienDetailRow + j, k++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                                else
                                    objExcelReport.InsertValue(patienDetailRow + j, k++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            }
                        }
                        // Manual is Yes for records added or edited by hand.
                        if (lstPressure[j].IsAddedManually || lstPressure[j].IsUpdatedManually)
                            objExcelReport.InsertValue(patienDetailRow + j, k++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        else
                            objExcelReport.InsertValue(patienDetailRow + j, k++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        // Included is Yes when IncludeInGraph is set.
                        if (lstPressure[j].IncludeInGraph)
                            objExcelReport.InsertValue(patienDetailRow + j, k++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        else
                            objExcelReport.InsertValue(patienDetailRow + j, k++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow + j, k++, Convert.ToString(lstPressure[j].CommentWithMedication), typeof(string), currentCulture.ToString(), "two", "Left");
                    }
                    objExcelReport.ReleaseRangeObject();
                }
                else
                {
                    // No data: the merged A17:J17 message, at the same fixed row as the other
                    // sections.
                    objExcelReport.SetRange("A17", "J17");
                    objExcelReport.MergeCells(true);
                    objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                    objExcelReport.InsertValue(17, 1, Application.Current.Resources["NoMesurmentData"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.ReleaseRangeObject();
                }

                // The legend goes below the data. patienDetailRow here is the first data row, so
                // with data starting at 16 and five readings it is passed 21, and InsertBPLegend
                // adds two more. The Count > 0 test matches the branch that moved patienDetailRow.
                if (excelVersion > GeneralDeclaration.ExcelVersion && lstPressure.Count>0)
                {
                    InsertBPLegend(patienDetailRow + lstPressure.Count);
                }
                // The title row is written last, in the same cells as the other sections, with the
                // blood-pressure header text.
                objExcelReport.SetRange("A1", "D1");
                objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                objExcelReport.MergeCells(true);
                objExcelReport.InsertValue(1, 1, Application.Current.Resources["Analysis_Print_BloodPressureHeader"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.SetRange("E1", "G1");
                objExcelReport.InsertDateTimeValue(1, 5, Convert.ToDateTime(fromDate).Date, typeof(DateTime), currentCulture.ToString());
                objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                objExcelReport.InsertValueForSet(1, 6, Application.Current.Resources["Analysis_TB_to"].ToString(), typeof(string), currentCulture.ToString());
                objExcelReport.InsertDateTimeValue(1, 7, Convert.ToDateTime(toDate).Date, typeof(DateTime), currentCulture.ToString());
                objExcelReport.ReleaseRangeObject();
                objExcelReport.ReleaseRangeObject();
                objExcelReport.ReleaseRangeObject();
            }
            catch (Exception ex)
            {
                // Logged and closed here; SaveDataToExcel carries on to its save steps.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex,strVersion);
                objExcelReport.CloseExcelApplication();
            }
        }

        #endregion

        #region Glucose

        /// <summary>
        /// Function for export glucose data
        /// </summary>
        /// <param name="patientId">Patient id</param>
        /// <param name="patienDetailRow">From which row need to write</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="strVersion">excel versrion</param>
        public void ExportGlucoseMeasurementData(int patientId, int patienDetailRow, DateTime fromDate, DateTime toDate, string strVersion)
        {
            try
            {
                List<GlucoseMeasurement> lstGlucoseMeasurement = new List<GlucoseMeasurement>();
                glucoseMeasurementService = new GlucoseMeasurementService();
                // Fetches glucose measurements in the date range; the false flag and the empty
                // string are passed to the service unchanged.
                lstGlucoseMeasurement = glucoseMeasurementService.GetGlucoseMeasurementsByPatientIdWithDateRange(patientId, fromDate, toDate, false, "");
                String strComment = String.Empty;
                // The comment header follows the current patient's level in GeneralDeclaration;
                // this method takes no userLevel parameter.
                if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    strComment = Application.Current.Resources["Glucose_DG_Comment"].ToString();
                }
                else
                {
                    strComment = Application.Current.Resources["Glucose_DG_CommentBasic"].ToString();
                }
                if (lstGlucoseMeasurement != null && lstGlucoseMeasurement.Count > 0)
                {
                    // The header goes on row 15 in the usual layout. There are eight columns, or
                    // nine when the Targets column is added.
                    patienDetailRow = patienDetailRow + 2;
                    objExcelReport.SetRange("A" + patienDetailRow, "K" + patienDetailRow);
                    int i = 1;
                    objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_Date"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_Time"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_TimePeriod"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Glucose_Excel_ABR_Sports"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    // The sugar-level header appends the display unit with each underscore turned
                    // into a slash, so mg_dL becomes mg/dL and mmol_L becomes mmol/L.
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_SugarLevel"].ToString() + " " + GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.ToString().Replace('_', '/'), typeof(string), currentCulture.ToString(), "two", "Left");

                    // The Targets column exists only when the Excel version is above the
                    // threshold. The data rows colour that cell instead of writing text.
                    if (excelVersion > GeneralDeclaration.ExcelVersion)
                    {
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_ABR_Targets"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    }
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_ABR_Manual"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["Glucose_Excel_ABR_IncludedinAnalysis"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, strComment, typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.ReleaseRangeObject();
                    // A single-cell range at B16, as in the other sections.
                    objExcelReport.SetRange("B16");
                    patienDetailRow = patienDetailRow + 1;
                    for (int j = 0; j < lstGlucoseMeasurement.Count; j++)
                    {
                        // Columns restart at 1 for each record, and rows go to patienDetailRow +
                        // j.
                        i = 1;
                        // The period text is built in steps. GetDurationForGlucoseMeasurements
                        // takes the duration setting id and the meal marking, and its result's
                        // ToString is used as a resource key. The localized text is stored in the
                        // entity's DayDuration before being written.
                        lstGlucoseMeasurement[j].DayDuration = Application.Current.Resources[HelperMethods.GetDurationForGlucoseMeasurements(lstGlucoseMeasurement[j].DeviceClassDurationSettingId, (int)lstGlucoseMeasurement[j].Marking).ToString()].ToString();
                        // The measurement date is written as a date value with its time part
                        // removed.
                        objExcelReport.InsertDateTimeValue(patienDetailRow + j, i++, Convert.ToDateTime(lstGlucoseMeasurement[j].MeasurementDate).Date, typeof(DateTime), currentCulture.ToString());
                        // The time is formatted with ToShortTimeString in the thread's culture and
                        // then passed with settings.Language, the same way as the blood pressure
                        // rows.
                        objExcelReport.InsertValue(patienDetailRow + j, i++, Convert.ToDateTime(lstGlucoseMeasurement[j].MeasurementTime).ToShortTimeString(), typeof(TimeSpan), GeneralDeclaration.settings.Language, "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow + j, i++, lstGlucoseMeasurement[j].DayDuration, typeof(string), currentCulture.ToString(), "two", "Left");
                        // The Sports column shows Yes only when Marking equals
                        // GlucoseMealTiming.Post.
                        if (lstGlucoseMeasurement[j].Marking == Convert.ToInt16(Core.Enums.GlucoseMealTiming.Post))
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        else
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        decimal mgDlMaxValue = 0;
                        decimal mgDlMinValue = 0;
                        // The reading is tested against the limits for the display unit using
                        // SugarLevelForSettingsUnit. At or above the maximum it shows the High
                        // text, at or below the minimum the Low text, both right-aligned. Example:
                        // a reading exactly equal to the maximum shows as High, not as a number.
                        if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(Core.Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            mgDlMaxValue = (decimal)GeneralDeclaration.glucoseMgDlMaxValue;
                            mgDlMinValue = (decimal)GeneralDeclaration.glucoseMgDlMinValue;
                            if ((Convert.ToDecimal(lstGlucoseMeasurement[j].SugarLevelForSettingsUnit) >= mgDlMaxValue))
                            {
                                objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["Glucose_SugarLevel_High"].ToString(), typeof(string), currentCulture.ToString(), "", "Right");
                            }
                            else if ((Convert.ToDecimal(lstGlucoseMeasurement[j].SugarLevelForSettingsUnit) <= mgDlMinValue))
                            {
                                objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["Glucose_SugarLevel_Low"].ToString(), typeof(string), currentCulture.ToString(), "", "Right");
                            }
                            else
                            {
                                // In range, the mg/dL field is written as a number with the
                                // two-decimal setting. The final true argument is passed only for
                                // the glucose values.
                                objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstGlucoseMeasurement[j].SugarLevelMgDL, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.two.ToString(), true);
                            }
                        }
                        else if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(Core.Enums.GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // In the mmol/L branch these two variables hold the mmol limits taken
                            // from GeneralDeclaration.
                            mgDlMaxValue = (decimal)GeneralDeclaration.glucoseMmolMaxValue;
                            mgDlMinValue = (decimal)GeneralDeclaration.glucoseMmolMinValue;
                            if ((Convert.ToDecimal(lstGlucoseMeasurement[j].SugarLevelForSettingsUnit) >= mgDlMaxValue))
                            {
                                objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["Glucose_SugarLevel_High"].ToString(), typeof(string), currentCulture.ToString(), "", "Right");
                            }
                            else if ((Convert.ToDecimal(lstGlucoseMeasurement[j].SugarLevelForSettingsUnit) <= mgDlMinValue))
                            {
                                objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["Glucose_SugarLevel_Low"].ToString(), typeof(string), currentCulture.ToString(), "", "Right");
                            }
                            else
                            {
                                // An in-range mmol/L reading is written with the single-decimal
                                // setting.
                                objExcelReport.InsertDecimalValue(patienDetailRow + j, i++, lstGlucoseMeasurement[j].SugarLevelMMOLL, typeof(decimal), currentCulture.ToString(), Core.Enums.DecimalPlaceForExcelExport.single.ToString(), true);
                            }
                        }
                        else
                            i++;
                        if (excelVersion > GeneralDeclaration.ExcelVersion)
                        {
                            // The Targets cell is coloured by GetGlucoseTargetColor, which
                            // receives the reading and the display unit.
                            objExcelReport.SetColorofCell(patienDetailRow + j, i++, GeneralMethods.GetGlucoseTargetColor(lstGlucoseMeasurement[j].SugarLevelForSettingsUnit, GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit));
                        }
                        // Manual is Yes for records added or edited by hand.
                        if (lstGlucoseMeasurement[j].IsAddedManually || lstGlucoseMeasurement[j].IsUpdatedManually)
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        else
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        if (lstGlucoseMeasurement[j].IncludeInGraph)
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        else
                            objExcelReport.InsertValue(patienDetailRow + j, i++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        // The comment is rebuilt from the measurement id and the raw Comment
                        // through GetCommentWithMedication and stored on the entity before
                        // writing. The other sections write CommentWithMedication as it was
                        // loaded.
                        lstGlucoseMeasurement[j].CommentWithMedication = GeneralMethods.GetCommentWithMedication(lstGlucoseMeasurement[j].GlucoseMeasurementID, lstGlucoseMeasurement[j].Comment);
                        objExcelReport.InsertValue(patienDetailRow + j, i++, lstGlucoseMeasurement[j].CommentWithMedication, typeof(string), currentCulture.ToString(), "two", "Left");
                    }
                    objExcelReport.ReleaseRangeObject();
                }
                else
                {
                    // No data: the merged A17:J17 message.
                    objExcelReport.SetRange("A17", "J17");
                    objExcelReport.MergeCells(true);
                    objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                    objExcelReport.InsertValue(17, 1, Application.Current.Resources["NoMesurmentData"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.ReleaseRangeObject();
                }

                // The legend needs a non-empty list and a version above the threshold. It is
                // passed the first data row plus the record count, the row just below the data.
                if (excelVersion > GeneralDeclaration.ExcelVersion && lstGlucoseMeasurement.Count>0)
                {
                    InsertGlucoseLegend(patienDetailRow + lstGlucoseMeasurement.Count);
                }

                // The title row is written last with the glucose header text.
                objExcelReport.SetRange("A1", "D1");
                objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                objExcelReport.MergeCells(true);

                objExcelReport.InsertValue(1, 1, Application.Current.Resources["Glucose_Print_Header"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.SetRange("E1", "G1");
                objExcelReport.InsertDateTimeValue(1, 5, Convert.ToDateTime(fromDate).Date, typeof(DateTime), currentCulture.ToString());
                objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                objExcelReport.InsertValueForSet(1, 6, Application.Current.Resources["Glucose_TB_to"].ToString(), typeof(string), currentCulture.ToString());
                objExcelReport.InsertDateTimeValue(1, 7, Convert.ToDateTime(toDate).Date, typeof(DateTime), currentCulture.ToString());
                objExcelReport.ReleaseRangeObject();
                objExcelReport.ReleaseRangeObject();
                objExcelReport.ReleaseRangeObject();
            }
            catch (Exception ex)
            {
                // Logged and closed here; SaveDataToExcel carries on afterwards.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex,strVersion);
                objExcelReport.CloseExcelApplication();
            }
        }
        #endregion

        #region Activity Sensor

        /// <summary>
        /// Function for export activity sensor data
        /// </summary>
        /// <param name="patientId">Patient id</param>
        /// <param name="patienDetailRow">From which row need to write</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="strVersion">excel versrion</param>
        public void ExportActivitySensorMeasurementData(int patientId, int patienDetailRow, DateTime fromDate, DateTime toDate, string strVersion)
        {
            try
            {
                List<ASMeasurements> lstASMeasurements = new List<ASMeasurements>();
                asMeasurementService = new ASMeasurementService();
                // Each master record carries its own ASMeasurementDetails list. Masters whose list
                // is empty are skipped completely below, including their summary row.
                lstASMeasurements = asMeasurementService.GetAllMasterChildRecord(patientId, fromDate, toDate);
                String strComment = String.Empty;
                if (lstASMeasurements != null && lstASMeasurements.Count > 0)
                {
                    // The summary header goes on row 15 in the usual layout, with nine columns
                    // from A to I.
                    patienDetailRow = patienDetailRow + 2;
                    objExcelReport.SetRange("A" + patienDetailRow, "K" + patienDetailRow);
                    int i = 1;
                    // j is the column counter for the detail headers, which start in column 2 (B)
                    // so that the details sit indented under each summary.
                    int j = 2;
                    objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                    // Total
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_MeasurementDate"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_TotalStepsWalked"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_TotalStepsRun"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_TotalNormalDuration"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_TotalIntensiveDuration"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    // The distance headers switch between miles and the metric labels on the
                    // MetricFormat string. The distance values themselves come from the ...Display
                    // properties.
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                    {
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_TotalDistanceWalkedMiles"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_TotalDistanceRunMiles"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");                        
                    }
                    else
                    {
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_TotalDistanceWalked"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                        objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_TotalDistanceRun"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    }
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_FatBurnt"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.InsertValue(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_CalorieConsumption"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.ReleaseRangeObject();
                    objExcelReport.SetRange("B16");
                    // The comment header text follows the current patient's level and is reused
                    // for every detail header in the loop.
                    if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        strComment = Application.Current.Resources["ASActivity_Excel_Comment"].ToString();
                    else
                        strComment = Application.Current.Resources["ASActivity_Excel_CommentBasic"].ToString();
                    // Rows advance as they are written, not by list index. From header row 15, the
                    // first master's summary is row 16, its detail header 17, two details rows 18
                    // and 19, then one blank row, so the next master's summary is row 21.
                    for (int ii = 0; ii < lstASMeasurements.Count; ii++)
                    {
                        if (lstASMeasurements[ii].ASMeasurementDetails.Count > 0)
                        {
                            patienDetailRow = patienDetailRow + 1;
                            int k = 1;
                            // The summary date is written as a date value with its time part
                            // removed.
                            objExcelReport.InsertDateTimeValue(patienDetailRow, k++, Convert.ToDateTime(lstASMeasurements[ii].MeasurementDate).Date, typeof(DateTime), currentCulture.ToString());
                            // The walked-steps total alone passes settings.Language as the
                            // culture; the other totals pass currentCulture.
                            objExcelReport.InsertValue(patienDetailRow, k++, Convert.ToString(lstASMeasurements[ii].TotalStepsWalked), typeof(int), GeneralDeclaration.settings.Language, "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, k++, Convert.ToString(lstASMeasurements[ii].TotalStepsRun), typeof(int), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, k++, Convert.ToString(lstASMeasurements[ii].TotalNormalDuration), typeof(int), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, k++, Convert.ToString(lstASMeasurements[ii].TotalIntensiveDuration), typeof(int), currentCulture.ToString(), "two", "Left");
                            // Distances are passed straight from the Display properties with a
                            // decimal type hint, unlike the totals around them, which go through
                            // Convert.ToString.
                            objExcelReport.InsertValue(patienDetailRow, k++, lstASMeasurements[ii].TotalNormalDistanceDisplay, typeof(decimal), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, k++, lstASMeasurements[ii].TotalIntensiveDistanceDisplay, typeof(decimal), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, k++, Convert.ToString(lstASMeasurements[ii].FatBurntToDisplay), typeof(int), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, k++, Convert.ToString(lstASMeasurements[ii].DailyKKcalToDisplay), typeof(decimal), currentCulture.ToString(), "two", "Left");
                            // The detail header goes on the row after the summary.
                            patienDetailRow = patienDetailRow + 1;
                            int m = 0;
                            j = 2;
                            // The styling range covers A:K of the detail header row, while its
                            // nine cells fill columns B to J.
                            objExcelReport.SetRange("A" + patienDetailRow, "K" + patienDetailRow);
                            objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                            //Measurement detail
                            objExcelReport.InsertValue(patienDetailRow, j++, Application.Current.Resources["ASActivity_Excel_Detail_MeasurementDate"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, j++, Application.Current.Resources["ASActivity_Excel_Detail_MeasurementTime"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, j++, Application.Current.Resources["ASActivity_Excel_Detail_NormalDuration"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, j++, Application.Current.Resources["ASActivity_Excel_Detail_IntensiveDuration"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, j++, Application.Current.Resources["ASActivity_Excel_Detail_StepsWalked"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, j++, Application.Current.Resources["ASActivity_Excel_Detail_StepsRun"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, j++, Application.Current.Resources["ASActivity_Excel_ABR_Manual"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, j++, Application.Current.Resources["ASActivity_Excel_ABR_IncludedinAnalysis"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.InsertValue(patienDetailRow, j++, strComment, typeof(string), currentCulture.ToString(), "two", "Left");
                            objExcelReport.ReleaseRangeObject();
                            // Each detail takes the next row and fills columns B to J. Its date
                            // goes in as short date text and its time as short time text, both
                            // through InsertValue rather than InsertDateTimeValue.
                            foreach (ASMeasurementDetails asMeasurement in lstASMeasurements[ii].ASMeasurementDetails)
                            {
                                patienDetailRow = patienDetailRow + 1;
                                m = 2;
                                objExcelReport.InsertValue(patienDetailRow, m++, Convert.ToDateTime(asMeasurement.MeasurementDate).ToShortDateString(), typeof(DateTime), currentCulture.ToString(), "two", "Left");
                                objExcelReport.InsertValue(patienDetailRow, m++, Convert.ToDateTime(asMeasurement.MeasurementTime).ToShortTimeString(), typeof(TimeSpan), currentCulture.ToString(), "two", "Left");
                                objExcelReport.InsertValue(patienDetailRow, m++, Convert.ToString(asMeasurement.NormalDuration), typeof(int), currentCulture.ToString(), "two", "Left");
                                objExcelReport.InsertValue(patienDetailRow, m++, Convert.ToString(asMeasurement.IntensiveDuration), typeof(int), currentCulture.ToString(), "two", "Left");
                                objExcelReport.InsertValue(patienDetailRow, m++, Convert.ToString(asMeasurement.StepWalked), typeof(int), currentCulture.ToString(), "two", "Left");
                                objExcelReport.InsertValue(patienDetailRow, m++, Convert.ToString(asMeasurement.StepRun), typeof(int), currentCulture.ToString(), "two", "Left");
                                // Manual is Yes when the detail was added or edited by hand.
                                if (asMeasurement.IsAddedManually || asMeasurement.IsUpdatedManually)
                                {
                                    objExcelReport.InsertValue(patienDetailRow, m++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                                }
                                else
                                {
                                    objExcelReport.InsertValue(patienDetailRow, m++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                                }
                                // Included is Yes when the detail has IncludeInGraph set.
                                if (asMeasurement.IncludeInGraph)
                                {
                                    objExcelReport.InsertValue(patienDetailRow, m++, Application.Current.Resources["MessageYes"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                                }
                                else
                                {
                                    objExcelReport.InsertValue(patienDetailRow, m++, Application.Current.Resources["MessageNo"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                                }
                                objExcelReport.InsertValue(patienDetailRow, m++, Convert.ToString(asMeasurement.CommentWithMedication), typeof(string), currentCulture.ToString(), "two", "Left");
                            }
                            // Leaves one blank row after a master's details before the next
                            // summary.
                            patienDetailRow = patienDetailRow + 1;
                        }
                    }
                    // One release after the whole loop. The detail header ranges were released
                    // inside the loop; this covers the B16 range set before it.
                    objExcelReport.ReleaseRangeObject();
                }
                else
                {
                    // No data: the merged A17:J17 message.
                    objExcelReport.SetRange("A17", "J17");
                    objExcelReport.MergeCells(true);
                    objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                    objExcelReport.InsertValue(17, 1, Application.Current.Resources["NoMesurmentData"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                    objExcelReport.ReleaseRangeObject();
                }
                // The title row is written last with the activity header text.
                objExcelReport.SetRange("A1", "D1");
                objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                objExcelReport.MergeCells(true);
                objExcelReport.InsertValue(1, 1, Application.Current.Resources["ASActivity_Excel_Print_Header"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
                objExcelReport.SetRange("E1", "G1");
                objExcelReport.InsertDateTimeValue(1, 5, Convert.ToDateTime(fromDate).Date, typeof(DateTime), currentCulture.ToString());
                objExcelReport.SetFont(clsExcelReport.FontName.Calibri.ToString(), 10, true, clsExcelReport.ExcelColor.White);
                objExcelReport.InsertValueForSet(1, 6, Application.Current.Resources["ASActivity_Excel_TB_to"].ToString(), typeof(string), currentCulture.ToString());
                objExcelReport.InsertDateTimeValue(1, 7, Convert.ToDateTime(toDate).Date, typeof(DateTime), currentCulture.ToString());
                objExcelReport.ReleaseRangeObject();
                objExcelReport.ReleaseRangeObject();
                objExcelReport.ReleaseRangeObject();
            }
            catch (Exception ex)
            {
                // Logged and closed here; SaveDataToExcel carries on afterwards.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex,strVersion);
                objExcelReport.CloseExcelApplication();
            }
        }
        #endregion

        #region No Excel Export

        /// <summary>
        /// To export User detail in file
        /// </summary>
        /// <param name="oPatient">current patient</param>
        /// <param name="pageName">page name</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="strFileName">file name</param>
        public void ExportUserDetail(Patient oPatient, string pageName, DateTime fromDate, DateTime toDate, string strFileName)
        {
            // This route needs no Excel installation. The document is built in memory and written
            // to the stream at the end.
            XLSExportDemo.ExcelDocument xlDoc = new XLSExportDemo.ExcelDocument();
            // The document's code page is set from the ANSI code page of the current thread
            // culture before any cell is written.
            xlDoc.CodePage = CultureInfo.CurrentCulture.TextInfo.ANSICodePage;

            //finding age
            int i = 0;
            // Age uses the same rule as SaveDataToExcel: the year difference, minus one when this
            // year's birthday has not come yet.
            if (oPatient.DOB != null)
            {
                i = DateTime.Now.Year - Convert.ToDateTime(oPatient.DOB).Year;
                if (DateTime.Now.Month < Convert.ToDateTime(oPatient.DOB).Month || (DateTime.Now.Month == Convert.ToDateTime(oPatient.DOB).Month && DateTime.Now.Day < Convert.ToDateTime(oPatient.DOB).Day))
                    i--;
            }
            else
            {
                oPatient.DOB = null;
            }

            // FileMode.Create creates the file at strFileName, or truncates an existing one,
            // before the document is built. It is written only by Save and closed at the end of
            // the method.
            System.IO.FileStream x = new System.IO.FileStream(strFileName, System.IO.FileMode.Create);

            // Rows and columns here are zero-based. Labels fill rows 2 to 11 of column 0, which
            // appear as rows 3 to 12 in the sheet, matching the Excel route.
            int rowNumber = 0;
            int patienDetailRow = 0;

            //Header
            rowNumber = rowNumber + 2;
            xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_Gender"].ToString());
            xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_FirstName"].ToString());
            xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_LastName"].ToString());
            xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_DOB"].ToString());
            xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_AgeYears"].ToString());
            xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_Street"].ToString());
            // In this route City comes before ZipCode, the reverse of the Excel route. The value
            // column below uses the same order, so labels and values still line up.
            xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_City"].ToString());
            xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_ZipCode"].ToString());
            // Height label: centimetre wording only for Metric, the plain label for Imperial and
            // anything else.
            if (GeneralDeclaration.settings.MetricFormat1 == HealthCoach.Core.Enums.Unit.Imperial)
            {
                xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_Height"].ToString());
            }
            else if (GeneralDeclaration.settings.MetricFormat1 == HealthCoach.Core.Enums.Unit.Metric)
            {
                xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_Height_Centimeter"].ToString());
            }
            else
            {
                xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_Height"].ToString());
            }
            xlDoc.WriteCell(rowNumber++, 0, Application.Current.Resources["Analysis_Excel_UserLevel"].ToString());
            // Column 0 (labels) gets width 200 and column 1 (values) width 100.
            xlDoc.ColumnWidth(0, 200);
            xlDoc.ColumnWidth(1, 100);

            // Labels are set to bold Calibri 11 for rows 2 up to rowNumber, which is 12 after the
            // ten labels.
            for (int count = 2; count <=rowNumber; count++)
            {
                xlDoc[count, 0].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
            }

            // Values start in row 2 of column 1, beside their labels. After ten rows
            // patienDetailRow ends at 12, and that number goes to the section method.
            patienDetailRow = patienDetailRow + 2;
            //patient details
            if (oPatient.Gender == Convert.ToInt16(Core.Enums.Gender.Male))
                xlDoc.WriteCell(patienDetailRow++, 1, Application.Current.Resources["Analysis_Excel_Male"].ToString());
            else if (oPatient.Gender == Convert.ToInt16(Core.Enums.Gender.Female))
                xlDoc.WriteCell(patienDetailRow++, 1, Application.Current.Resources["Analysis_Excel_Female"].ToString());
            xlDoc.WriteCell(patienDetailRow++, 1, oPatient.FirstName);
            xlDoc.WriteCell(patienDetailRow++, 1, oPatient.LastName);
            // A null DOB leaves the cell empty but still advances the row.
            if (oPatient.DOB == null)
            {
                patienDetailRow++;//DOB
            }
            else
            {
                // The date of birth is rebuilt from its year, month and day, so any time part is
                // dropped. It is written as a DateTime value in a left-aligned cell.
                xlDoc.Cell(patienDetailRow, 1).Alignment = XLSExportDemo.Alignment.Left;
                DateTime two = new DateTime(Convert.ToDateTime(oPatient.DOB).Year, Convert.ToDateTime(oPatient.DOB).Month, Convert.ToDateTime(oPatient.DOB).Day);
                xlDoc.Cell(patienDetailRow++, 1).Value = two.AddHours(-2);
            }
            // Age 0 writes an empty string, as in the Excel route.
            xlDoc.WriteCell(patienDetailRow++, 1, i == 0 ? string.Empty : Convert.ToString(i));
            xlDoc.WriteCell(patienDetailRow++, 1, oPatient.Street);
            xlDoc.WriteCell(patienDetailRow++, 1, oPatient.City);
            xlDoc.WriteCell(patienDetailRow++, 1, oPatient.Zipcode);
            // Imperial height uses the same feet and inch text as the Excel route, for example 5'
            // 9''. Metric writes HeightCm, and any other unit writes an empty string.
            if (GeneralDeclaration.settings.MetricFormat1 == HealthCoach.Core.Enums.Unit.Imperial)
                xlDoc.WriteCell(patienDetailRow++, 1, Convert.ToString(oPatient.HeightFeet) + "' " + Convert.ToString(oPatient.HeightInch) + "''");
            else if (GeneralDeclaration.settings.MetricFormat1 == HealthCoach.Core.Enums.Unit.Metric)
                xlDoc.WriteCell(patienDetailRow++, 1, Convert.ToString(oPatient.HeightCm));
            else
                xlDoc.WriteCell(patienDetailRow++, 1, "");
            // The user level follows the same three-way rule as the Excel route: Advanced ignoring
            // case, any other text as basic, and null as an empty row.
            if (oPatient.UserLevel != null)
            {
                if (oPatient.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    xlDoc.WriteCell(patienDetailRow++, 1, Application.Current.Resources["Analysis_Excel_AdvanceLevel"].ToString());
                else
                    xlDoc.WriteCell(patienDetailRow++, 1, Application.Current.Resources["Analysis_Excel_BasicLevel"].ToString());
            }
            else
            {
                patienDetailRow++;
            }          

            // Dispatch on pageName ignoring case. Each section method gets the patient's user
            // level and the shared document. From row 12 a section puts its header on row 14,
            // which is sheet row 15, as in the Excel route.
            if (pageName.Equals(Core.Enums.ExcelExportPageName.BloodPressure.ToString(), StringComparison.InvariantCultureIgnoreCase))
                ExportMeasurementDataForNoExcel(oPatient.PatientID, patienDetailRow, fromDate, toDate, oPatient.UserLevel, xlDoc);
            else if (pageName.Equals(Core.Enums.ExcelExportPageName.Scale.ToString(), StringComparison.InvariantCultureIgnoreCase))
                ExportScaleMeasurementDataForNoExcel(oPatient.PatientID, patienDetailRow, fromDate, toDate, oPatient.UserLevel, xlDoc);
            else if (pageName.Equals(Core.Enums.ExcelExportPageName.Glucose.ToString(), StringComparison.InvariantCultureIgnoreCase))
                ExportGlucoseMeasurementDataForNoExcel(oPatient.PatientID, patienDetailRow, fromDate, toDate, oPatient.UserLevel, xlDoc);
            else if (pageName.Equals(Core.Enums.ExcelExportPageName.ActivitySensor.ToString(), StringComparison.InvariantCultureIgnoreCase))
                ExportActivityMeasurementDataForNoExcel(oPatient.PatientID, patienDetailRow, fromDate, toDate, oPatient.UserLevel, xlDoc);

            // The document is written into the stream opened at the start, and the stream is then
            // closed.
            xlDoc.Save(x);
            x.Close();
        }


        /// <summary>
        /// Function for export blood pressure data
        /// </summary>
        /// <param name="patientId">Patient id</param>
        /// <param name="patienDetailRow">From which row need to write</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="userLevel">user user level(Basic/advance)</param>
        public XLSExportDemo.ExcelDocument ExportMeasurementDataForNoExcel(int patientId, int patienDetailRow, DateTime fromDate, DateTime toDate, string userLevel, XLSExportDemo.ExcelDocument document)
        {
            try
            {
                List<Measurements> lstPressure = new List<Measurements>();
                measurementsService = new MeasurementsService();
                // Fetches the same blood pressure data as the Excel route, with the same four
                // false flags.
                lstPressure = measurementsService.SelectMeasurementsByPatientIdAndFilters(patientId, fromDate, toDate, false, false, false, false);
                String strComment = String.Empty;

                // DRE validations
                bool hasDreRecords = lstPressure.Where(delegate (Measurements deviceId) { return (deviceId.DeviceId.Value == Convert.ToInt32(Core.Enums.Devices.BM70)); }).ToList().Count > 0 ? true : false;
                if (lstPressure != null && lstPressure.Count > 0)
                {
                    // The header goes on row 14 in the usual layout. i is a zero-based column
                    // counter.
                    patienDetailRow = patienDetailRow + 2;
                    int i = 0;
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_Date"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_Time"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_DayDuration"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_ABR_Systolic"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_ABR_Diastolic"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_Pulse"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["PatientDetail_TT_MAD"].ToString());
                    // Advanced adds the heart rhythm column with width 150, and the rest indicator
                    // with width 130 when IsRestIndicatorShow is set. This route has no WHO
                    // column.
                    if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        strComment = Application.Current.Resources["Analysis_DG_Comment"].ToString();
                        document.WriteCell(patienDetailRow, i, Application.Current.Resources["Analysis_DG_HeartRhythmDisorder"].ToString());
                        document.ColumnWidth(i++, 150);
                        if (GeneralDeclaration.IsRestIndicatorShow)
                        {
                            document.WriteCell(patienDetailRow, i, Application.Current.Resources["Analysis_Excel_RestingIndicator"].ToString());
                            document.ColumnWidth(i++, 130);
                        }
                    }
                    else
                    {
                        strComment = Application.Current.Resources["Analysis_DG_CommentBasic"].ToString();
                    }
                    // After the Manual header, ColumnWidth is called with i already advanced, so
                    // each width applies to the column about to be written: 140 for Included and
                    // 300 for the comment column.
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_ABR_Manual"].ToString());
                    document.ColumnWidth(i, 140);
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Analysis_DG_ABR_IncludedinAnalysis"].ToString());
                    document.ColumnWidth(i, 300);
                    document.WriteCell(patienDetailRow, i++, strComment);

                    // The header row is set to bold Calibri 11 from column 0 through i inclusive.
                    for (int k = 0; k <= i; k++)
                    {
                        document[patienDetailRow, k].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                    }

                    // Data starts on the next row. Record j goes to row patienDetailRow + j, and
                    // the counter itself is not advanced.
                    patienDetailRow = patienDetailRow + 1;
                    for (int j = 0; j < lstPressure.Count; j++)
                    {
                        // The period text uses the same "PatientDetail_CHK_" resource key rule as
                        // the Excel route.
                        string strPatientName = Application.Current.Resources["PatientDetail_CHK_" + (lstPressure[j].TimePeriod).ToString()].ToString();
                        int k = 0;
                        // A null date skips column 0 so later columns stay under their headers.
                        if (lstPressure[j].MeasurementDate == null)
                        {
                            k++;
                        }
                        else
                        {
                            // A non-null date is written as a DateTime value derived from the
                            // measurement date, and its cell is left-aligned.
                            document.WriteCell(patienDetailRow + j, k, Convert.ToDateTime(lstPressure[j].MeasurementDate).Date.AddSeconds(-1));
                            document.Cell(patienDetailRow + j, k++).Alignment = XLSExportDemo.Alignment.Left;
                        }
                        // The time is written as ToShortTimeString text in the thread's culture.
                        document.WriteCell(patienDetailRow + j, k++, Convert.ToDateTime(lstPressure[j].MeasurementTime).ToShortTimeString());
                        document.WriteCell(patienDetailRow + j, k++, Convert.ToString(strPatientName));
                        document.ColumnWidth(k, 100);
                        // Systolic, diastolic, pulse and MAD are written as their own values
                        // rather than as strings. A width of 100 is set again on every record for
                        // the columns just ahead.
                        document.WriteCell(patienDetailRow + j, k++, lstPressure[j].Systolic);
                        document.ColumnWidth(k, 100);
                        document.WriteCell(patienDetailRow + j, k++, lstPressure[j].Diastolic);
                        document.ColumnWidth(k, 100);
                        document.WriteCell(patienDetailRow + j, k++, lstPressure[j].Pulse);
                        document.WriteCell(patienDetailRow + j, k++, lstPressure[j].MAD);
                        // Advanced values follow in the same order as their headers.
                        // Convert.ToBoolean turns null flags into false, which shows as No.
                        if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            if (Convert.ToBoolean(lstPressure[j].HeartRhythmDisturbance))
                                document.WriteCell(patienDetailRow + j, k++, Application.Current.Resources["MessageYes"].ToString());
                            else
                                document.WriteCell(patienDetailRow + j, k++, Application.Current.Resources["MessageNo"].ToString());
                            if (GeneralDeclaration.IsRestIndicatorShow)
                            {
                                if (Convert.ToBoolean(lstPressure[j].RestIndicator))
                                    document.WriteCell(patienDetailRow + j, k++, Application.Current.Resources["MessageYes"].ToString());
                                else
                                    document.WriteCell(patienDetailRow + j, k++, Application.Current.Resources["MessageNo"].ToString());
                            }
                        }
                        if (lstPressure[j].IsAddedManually || lstPressure[j].IsUpdatedManually)
                            document.WriteCell(patienDetailRow + j, k++, Application.Current.Resources["MessageYes"].ToString());
                        else
                            document.WriteCell(patienDetailRow + j, k++, Application.Current.Resources["MessageNo"].ToString());
                        if (lstPressure[j].IncludeInGraph)
                            document.WriteCell(patienDetailRow + j, k++, Application.Current.Resources["MessageYes"].ToString());
                        else
                            document.WriteCell(patienDetailRow + j, k++, Application.Current.Resources["MessageNo"].ToString());
                        // The comment column gets width 300 on every record, matching its header
                        // width.
                        document.ColumnWidth(k, 300);
                        document.WriteCell(patienDetailRow + j, k++, Convert.ToString(lstPressure[j].CommentWithMedication));
                    }
                }
                else
                {
                    // With no data, the message goes into zero-based row 17, column 1, which is
                    // sheet row 18, column B.
                    document.WriteCell(17, 1, Application.Current.Resources["NoMesurmentData"].ToString());
                }
                // Row 0 takes the header in column 0, the from-date in column 4, the "to" word
                // right-aligned in column 5 and the to-date in column 6. These are sheet columns
                // E, F and G, the same cells the Excel route uses.
                document.WriteCell(0, 0, Application.Current.Resources["Analysis_Print_BloodPressureHeader"].ToString());
                document[0, 0].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document.WriteCell(0, 4, Convert.ToDateTime(fromDate).Date.AddSeconds(-1));
                document.ColumnWidth(4, 100);
                document[0, 4].Alignment = XLSExportDemo.Alignment.Left;
                document[0, 4].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document.WriteCell(0, 5, Application.Current.Resources["Analysis_TB_to"].ToString());
                document[0, 5].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document[0, 5].Alignment = XLSExportDemo.Alignment.Right;
                document.WriteCell(0, 6, Convert.ToDateTime(toDate).Date.AddSeconds(-1));
                document.ColumnWidth(6, 100);
                document[0, 6].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document[0, 6].Alignment = XLSExportDemo.Alignment.Left;
            }
            catch (Exception ex)
            {
                // Logged with an empty version string. objExcelReport is closed only if an earlier
                // SaveDataToExcel on this instance created it. The document is returned either
                // way, holding whatever cells were written before the error.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
                if (objExcelReport != null)
                    objExcelReport.CloseExcelApplication();
            }
            return document;
        }

        /// <summary>
        /// Function for export scale data
        /// </summary>
        /// <param name="patientId">Patient id</param>
        /// <param name="patienDetailRow">From which row need to write</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="userLevel">user user level(Basic/advance)</param>
        public XLSExportDemo.ExcelDocument ExportScaleMeasurementDataForNoExcel(int patientId, int patienDetailRow, DateTime fromDate, DateTime toDate, string userLevel, XLSExportDemo.ExcelDocument document)
        {
            try
            {
                List<ScaleMeasurement> lstScaleMeasurement = new List<ScaleMeasurement>();
                scaleMeasurementService = new ScaleMeasurementService();
                // Fetches the same scale data as the Excel route.
                lstScaleMeasurement = scaleMeasurementService.GetScaleMeasurementsByPatientIdWithDateRange(patientId, fromDate, toDate, false);
                String strComment = String.Empty;
                // As in the Excel route, the comment header follows the current patient while the
                // optional columns follow userLevel.
                if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    strComment = Application.Current.Resources["Scale_DG_Comment"].ToString();
                else
                    strComment = Application.Current.Resources["Scale_DG_CommentBasic"].ToString();
                if (lstScaleMeasurement != null && lstScaleMeasurement.Count > 0)
                {
                    // The header goes on row 14. Each ColumnWidth call after an increment sizes
                    // the column about to be written.
                    patienDetailRow = patienDetailRow + 2;
                    int i = 0;
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_Date"].ToString());
                    document.ColumnWidth(i, 100);
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_Time"].ToString());
                    document.ColumnWidth(i, 100);
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WeightPound"].ToString());
                    else
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WeightKG"].ToString());
                    document.ColumnWidth(i, 100);
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BodyFat"].ToString());
                    // The seven advanced body-composition headers follow body fat, each given its
                    // own width before it is written.
                    if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        document.ColumnWidth(i, 130);
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BodyFatAbove"].ToString());
                        document.ColumnWidth(i, 150);
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BodyFatDown"].ToString());
                        document.ColumnWidth(i, 100);
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_Water"].ToString());
                        document.ColumnWidth(i, 200);
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_MusclePercentage"].ToString());
                        document.ColumnWidth(i, 200);
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_MuscleShareAbove"].ToString());
                        document.ColumnWidth(i, 200);
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_MuscleShareBelow"].ToString());
                        document.ColumnWidth(i, 150);
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        {
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BoneMassPound"].ToString());
                        }
                        else
                        {
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BoneMassKG"].ToString());
                        }
                    }
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BMI"].ToString());
                    // The advanced metabolic and circumference headers follow BMI. Waist and hip
                    // each get width 190 in either unit.
                    if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        document.ColumnWidth(i, 100);
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_BMR"].ToString());
                        document.ColumnWidth(i, 100);
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_AMR"].ToString());
                        document.ColumnWidth(i, 100);
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_ActivityLevel"].ToString());
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        {
                            document.ColumnWidth(i, 190);
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WaistCircumferenceInch"].ToString());
                        }
                        else
                        {
                            document.ColumnWidth(i, 190);
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WaistCircumference"].ToString());
                        }
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        {
                            document.ColumnWidth(i, 190);
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_HipCircumferenceInch"].ToString());
                        }
                        else
                        {
                            document.ColumnWidth(i, 190);
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_HipCircumference"].ToString());
                        }
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_WHR"].ToString());
                    }
                    // Width 150 is set for the target weight column, which follows the same
                    // Imperial test as the weight column.
                    document.ColumnWidth(i, 150);
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                    {
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_Excel_TergetWeightPound"].ToString());
                    }
                    else
                    {
                        document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_Excel_TergetWeightKg"].ToString());
                    }
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_DG_ABR_Manual"].ToString());
                    document.ColumnWidth(i, 150);
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Scale_Excel_ABR_IncludedinAnalysis"].ToString());
                    document.ColumnWidth(i, 200);
                    document.WriteCell(patienDetailRow, i++, strComment);
                    // The header row is made bold from column 0 through i inclusive.
                    for (int k = 0; k <= i; k++)
                    {
                        document[patienDetailRow, k].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                    }
                    // Unlike the blood pressure method, this loop moves patienDetailRow itself
                    // down by one after each record, so every record uses the current row.
                    patienDetailRow = patienDetailRow + 1;
                    for (int j = 0; j < lstScaleMeasurement.Count; j++)
                    {
                        i = 0;
                        // The date cell holds a DateTime value derived from the measurement date
                        // and is left-aligned. Time follows, also left-aligned.
                        document.WriteCell(patienDetailRow, i, Convert.ToDateTime(lstScaleMeasurement[j].MeasurementDate).Date.AddSeconds(-1));
                        document[patienDetailRow, i++].Alignment = XLSExportDemo.Alignment.Left;
                        document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].Time);
                        document[patienDetailRow, i++].Alignment = XLSExportDemo.Alignment.Left;
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        {
                            // A null weight becomes 0. The format "#,##0.0" shows one decimal with
                            // a thousands separator, so 1234.56 shows as 1,234.6.
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].WeightPound == null ? 0 : lstScaleMeasurement[j].WeightPound);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                        }
                        else
                        {
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].WeightKg == null ? 0 : lstScaleMeasurement[j].WeightKg);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                        }
                        // Body fat and the advanced body values below use the same null-to-0 rule
                        // and one-decimal format.
                        document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].BodyFatPct == null ? 0 : lstScaleMeasurement[j].BodyFatPct);
                        document[patienDetailRow, i++].Format = "#,##0.0";
                        if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].BodyFatPctUpper == null ? 0 : lstScaleMeasurement[j].BodyFatPctUpper);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].BodyFatPctLower == null ? 0 : lstScaleMeasurement[j].BodyFatPctLower);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].WaterPct == null ? 0 : lstScaleMeasurement[j].WaterPct);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].MusclePct == null ? 0 : lstScaleMeasurement[j].MusclePct);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].MusclePctUpper == null ? 0 : lstScaleMeasurement[j].MusclePctUpper);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].MusclePctLower == null ? 0 : lstScaleMeasurement[j].MusclePctLower);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            {
                                document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].BoneMassPound == null ? 0 : lstScaleMeasurement[j].BoneMassPound);
                                document[patienDetailRow, i++].Format = "#,##0.0";
                            }
                            else
                            {
                                document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].BoneMassKg == null ? 0 : lstScaleMeasurement[j].BoneMassKg);
                                document[patienDetailRow, i++].Format = "#,##0.0";
                            }
                        }
                        // BMI is written for every level, with one decimal.
                        document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].BMI == null ? 0 : lstScaleMeasurement[j].BMI);
                        document[patienDetailRow, i++].Format = "#,##0.0";
                        if (userLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            // BMR, AMR and activity grade of 0 become empty text, as in the Excel
                            // route.
                            document.WriteCell(patienDetailRow, i++, lstScaleMeasurement[j].BMRKCal == 0 ? "" : lstScaleMeasurement[j].BMRKCal.ToString());
                            document.WriteCell(patienDetailRow, i++, lstScaleMeasurement[j].AMRKCal == 0 ? "" : lstScaleMeasurement[j].AMRKCal.ToString());
                            document.WriteCell(patienDetailRow, i++, lstScaleMeasurement[j].ActivityGrade == 0 ? "" : lstScaleMeasurement[j].ActivityGrade.ToString());
                            // Waist and hip are written without a number format, choosing inch or
                            // centimetre fields on the Imperial test.
                            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            {
                                document.WriteCell(patienDetailRow, i++, lstScaleMeasurement[j].WaistCircumferenceCm == null ? 0 : lstScaleMeasurement[j].WaistCircumferenceInches);
                                document.WriteCell(patienDetailRow, i++, lstScaleMeasurement[j].HipCircumferenceCm == null ? 0 : lstScaleMeasurement[j].HipCircumferenceInches);
                            }
                            else
                            {
                                document.WriteCell(patienDetailRow, i++, lstScaleMeasurement[j].WaistCircumferenceCm == null ? 0 : lstScaleMeasurement[j].WaistCircumferenceCm);
                                document.WriteCell(patienDetailRow, i++, lstScaleMeasurement[j].HipCircumferenceCm == null ? 0 : lstScaleMeasurement[j].HipCircumferenceCm);
                            }
                            // WHR uses "#,##0.00", two decimals, so 0.876 shows as 0.88.
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].WHR == null ? 0 : lstScaleMeasurement[j].WHR);
                            document[patienDetailRow, i++].Format = "#,##0.00";
                        }
                        // Target weight uses an explicit null check giving 0 and the one-decimal
                        // format.
                        if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                        {
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].TargetWeightPound == null ? 0 : lstScaleMeasurement[j].TargetWeightPound);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                        }
                        else
                        {
                            document.WriteCell(patienDetailRow, i, lstScaleMeasurement[j].TargetWeightKg == null ? 0 : lstScaleMeasurement[j].TargetWeightKg);
                            document[patienDetailRow, i++].Format = "#,##0.0";
                        }
                        // Manual is Yes for records added or edited by hand, and Included is Yes
                        // when IncludeInGraph is set.
                        if (lstScaleMeasurement[j].IsAddedManually || lstScaleMeasurement[j].IsUpdatedManually)
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageYes"].ToString());
                        else
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageNo"].ToString());
                        if (lstScaleMeasurement[j].IncludeInGraph)
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageYes"].ToString());
                        else
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageNo"].ToString());
                        document.WriteCell(patienDetailRow, i++, Convert.ToString(lstScaleMeasurement[j].CommentWithMedication));
                        patienDetailRow = patienDetailRow + 1;
                    }
                }
                // The title row is written even when no records were found. This method writes no
                // no-data message, so an empty range gives only the patient block and the title.
                document.WriteCell(0, 0, Application.Current.Resources["Scale_Print_Header"].ToString());
                document[0, 0].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document.WriteCell(0, 4, Convert.ToDateTime(fromDate).Date.AddSeconds(-1));
                document[0, 4].Alignment = XLSExportDemo.Alignment.Left;
                document.ColumnWidth(4, 150);
                document[0, 4].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document.WriteCell(0, 5, Application.Current.Resources["Analysis_TB_to"].ToString());
                document[0, 5].Alignment = XLSExportDemo.Alignment.Right;
                document[0, 5].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document.WriteCell(0, 6, Convert.ToDateTime(toDate).Date.AddSeconds(-1));
                document.ColumnWidth(6, 150);
                document[0, 6].Alignment = XLSExportDemo.Alignment.Left;
                document[0, 6].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
            }
            catch (Exception ex)
            {
                // Same handling as the other document methods: log, close Excel only if it exists,
                // then return the document.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
                if (objExcelReport != null)
                    objExcelReport.CloseExcelApplication();
            }
            return document;
        }

        /// <summary>
        /// Function for export glucose data
        /// </summary>
        /// <param name="patientId">Patient id</param>
        /// <param name="patienDetailRow">From which row need to write</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="userLevel">user user level(Basic/advance)</param>
        public XLSExportDemo.ExcelDocument ExportGlucoseMeasurementDataForNoExcel(int patientId, int patienDetailRow, DateTime fromDate, DateTime toDate, string userLevel, XLSExportDemo.ExcelDocument document)
        {
            try
            {
                List<GlucoseMeasurement> lstGlucoseMeasurement = new List<GlucoseMeasurement>();
                glucoseMeasurementService = new GlucoseMeasurementService();
                // Fetches the same glucose data as the Excel route.
                lstGlucoseMeasurement = glucoseMeasurementService.GetGlucoseMeasurementsByPatientIdWithDateRange(patientId, fromDate, toDate, false, "");
                String strComment = String.Empty;
                if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    strComment = Application.Current.Resources["Glucose_DG_Comment"].ToString();
                }
                else
                {
                    strComment = Application.Current.Resources["Glucose_DG_CommentBasic"].ToString();
                }
                if (lstGlucoseMeasurement != null && lstGlucoseMeasurement.Count > 0)
                {
                    // The header goes on row 14 with eight columns. This route has no Targets
                    // column.
                    patienDetailRow = patienDetailRow + 2;
                    int i = 0;
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_Date"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_Time"].ToString());
                    // i is 2 here, so width 150 goes to the time-period column.
                    document.ColumnWidth(i, 150);
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_TimePeriod"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Glucose_Excel_ABR_Sports"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_SugarLevel"].ToString() + " " + GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.ToString().Replace('_', '/'));
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Glucose_DG_ABR_Manual"].ToString());
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["Glucose_Excel_ABR_IncludedinAnalysis"].ToString());
                    document.WriteCell(patienDetailRow, i++, strComment);

                    // The header row is made bold from column 0 through i inclusive.
                    for (int k = 0; k <= i; k++)
                    {
                        document[patienDetailRow, k].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                    }

                    // As in the scale method, the row counter advances after each record.
                    patienDetailRow = patienDetailRow + 1;
                    for (int j = 0; j < lstGlucoseMeasurement.Count; j++)
                    {
                        i = 0;
                        // Period text uses the same resource lookup through
                        // GetDurationForGlucoseMeasurements as the Excel route, stored back into
                        // DayDuration.
                        lstGlucoseMeasurement[j].DayDuration = Application.Current.Resources[HelperMethods.GetDurationForGlucoseMeasurements(lstGlucoseMeasurement[j].DeviceClassDurationSettingId, (int)lstGlucoseMeasurement[j].Marking).ToString()].ToString();
                        // The date cell holds a DateTime value derived from the measurement date
                        // and is left-aligned. Time follows as ToShortTimeString text.
                        document.WriteCell(patienDetailRow, i, Convert.ToDateTime(lstGlucoseMeasurement[j].MeasurementDate).Date.AddSeconds(-1));
                        document[patienDetailRow, i++].Alignment = XLSExportDemo.Alignment.Left;
                        document.WriteCell(patienDetailRow, i++, Convert.ToDateTime(lstGlucoseMeasurement[j].MeasurementTime).ToShortTimeString());
                        document.WriteCell(patienDetailRow, i++, lstGlucoseMeasurement[j].DayDuration);
                        // Sports is Yes only for the Post meal marking.
                        if (lstGlucoseMeasurement[j].Marking == Convert.ToInt16(Core.Enums.GlucoseMealTiming.Post))
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageYes"].ToString());
                        else
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageNo"].ToString());
                        decimal mgDlMaxValue = 0;
                        decimal mgDlMinValue = 0;
                        // The display unit goes through ToString before the case-insensitive
                        // comparison with the enum name.
                        if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.ToString().Equals(Core.Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            mgDlMaxValue = (decimal)GeneralDeclaration.glucoseMgDlMaxValue;
                            mgDlMinValue = (decimal)GeneralDeclaration.glucoseMgDlMinValue;
                            // The High and Low limits work as in the Excel route: at or above the
                            // maximum shows the High text, at or below the minimum the Low text,
                            // both right-aligned.
                            if ((Convert.ToDecimal(lstGlucoseMeasurement[j].SugarLevelForSettingsUnit) >= mgDlMaxValue))
                            {
                                document.WriteCell(patienDetailRow, i, Application.Current.Resources["Glucose_SugarLevel_High"].ToString());
                                document[patienDetailRow, i++].Alignment = XLSExportDemo.Alignment.Right;
                            }
                            else if ((Convert.ToDecimal(lstGlucoseMeasurement[j].SugarLevelForSettingsUnit) <= mgDlMinValue))
                            {
                                document.WriteCell(patienDetailRow, i, Application.Current.Resources["Glucose_SugarLevel_Low"].ToString());
                                document[patienDetailRow, i++].Alignment = XLSExportDemo.Alignment.Right;
                            }
                            else
                            {
                                // In range, the mg/dL value is converted to int and shown with
                                // "#,##0". Convert.ToInt32 on a decimal rounds to the nearest
                                // integer and sends halves to the even one, so 120.5 gives 120 and
                                // 121.5 gives 122.
                                document.WriteCell(patienDetailRow, i, Convert.ToInt32(lstGlucoseMeasurement[j].SugarLevelMgDL));
                                document[patienDetailRow, i++].Format = "#,##0";
                            }
                        }
                        else if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.ToString().Equals(Core.Enums.GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            mgDlMaxValue = (decimal)GeneralDeclaration.glucoseMmolMaxValue;
                            mgDlMinValue = (decimal)GeneralDeclaration.glucoseMmolMinValue;
                            if ((Convert.ToDecimal(lstGlucoseMeasurement[j].SugarLevelForSettingsUnit) >= mgDlMaxValue))
                            {
                                document.WriteCell(patienDetailRow, i, Application.Current.Resources["Glucose_SugarLevel_High"].ToString());
                                document[patienDetailRow, i++].Alignment = XLSExportDemo.Alignment.Right;
                            }
                            else if ((Convert.ToDecimal(lstGlucoseMeasurement[j].SugarLevelForSettingsUnit) <= mgDlMinValue))
                            {
                                document.WriteCell(patienDetailRow, i, Application.Current.Resources["Glucose_SugarLevel_Low"].ToString());
                                document[patienDetailRow, i++].Alignment = XLSExportDemo.Alignment.Right;
                            }
                            else
                            {
                                // An in-range mmol/L value is written as stored, shown with one
                                // decimal by "#,##0.0".
                                document.WriteCell(patienDetailRow, i, lstGlucoseMeasurement[j].SugarLevelMMOLL);
                                document[patienDetailRow, i++].Format = "#,##0.0";
                            }
                        }
                        else
                            i++;
                        if (lstGlucoseMeasurement[j].IsAddedManually || lstGlucoseMeasurement[j].IsUpdatedManually)
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageYes"].ToString());
                        else
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageNo"].ToString());
                        if (lstGlucoseMeasurement[j].IncludeInGraph)
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageYes"].ToString());
                        else
                            document.WriteCell(patienDetailRow, i++, Application.Current.Resources["MessageNo"].ToString());
                        // The comment column gets width 200 on every record. The comment is
                        // rebuilt through GetCommentWithMedication before writing, as in the Excel
                        // route.
                        document.ColumnWidth(i, 200);
                        lstGlucoseMeasurement[j].CommentWithMedication = GeneralMethods.GetCommentWithMedication(lstGlucoseMeasurement[j].GlucoseMeasurementID, lstGlucoseMeasurement[j].Comment);
                        document.WriteCell(patienDetailRow, i++, lstGlucoseMeasurement[j].CommentWithMedication);
                        patienDetailRow = patienDetailRow + 1;
                    }
                }
                // The title row is written even with no records; this method also writes no
                // no-data message.
                document.WriteCell(0, 0, Application.Current.Resources["Glucose_Print_Header"].ToString());
                document[0, 0].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document.WriteCell(0, 4, Convert.ToDateTime(fromDate).Date.AddSeconds(-1));
                document[0, 4].Alignment = XLSExportDemo.Alignment.Left;
                document.ColumnWidth(4, 130);
                document[0, 4].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document.WriteCell(0, 5, Application.Current.Resources["Analysis_TB_to"].ToString());
                document[0, 5].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document[0, 5].Alignment = XLSExportDemo.Alignment.Right;
                document.WriteCell(0, 6, Convert.ToDateTime(toDate).Date.AddSeconds(-1));
                document.ColumnWidth(6, 130);
                document[0, 6].Alignment = XLSExportDemo.Alignment.Left;
                document[0, 6].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
            }
            catch (Exception ex)
            {
                // Same handling as the other document methods: log, close Excel only if it exists,
                // then return the document.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
                if (objExcelReport != null)
                    objExcelReport.CloseExcelApplication();
            }
            return document;
        }

        /// <summary>
        /// Function for export activity sensor data
        /// </summary>
        /// <param name="patientId">Patient id</param>
        /// <param name="patienDetailRow">From which row need to write</param>
        /// <param name="fromDate">from date</param>
        /// <param name="toDate">to date</param>
        /// <param name="userLevel">user user level(Basic/advance)</param>
        public XLSExportDemo.ExcelDocument ExportActivityMeasurementDataForNoExcel(int patientId, int patienDetailRow, DateTime fromDate, DateTime toDate, string userLevel, XLSExportDemo.ExcelDocument document)
        {
            try
            {
                List<ASMeasurements> lstASMeasurements = new List<ASMeasurements>();
                asMeasurementService = new ASMeasurementService();
                // Fetches the same master records with their detail lists as the Excel route.
                lstASMeasurements = asMeasurementService.GetAllMasterChildRecord(patientId, fromDate, toDate);
                String strComment = String.Empty;
                if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    strComment = Application.Current.Resources["ASActivity_Excel_Comment"].ToString();
                else
                    strComment = Application.Current.Resources["ASActivity_Excel_CommentBasic"].ToString();
                if (lstASMeasurements != null && lstASMeasurements.Count > 0)
                {
                    // The summary header goes on row 14. i counts summary columns from 0, and j
                    // counts detail columns, which start at 1.
                    patienDetailRow = patienDetailRow + 2;
                    int i = 0;
                    int j = 1;
                    // Total
                    document.WriteCell(patienDetailRow, i++, Application.Current.Resources["ASActivity_Excel_MeasurementDate"].ToString());
                    // Here each width is set on the column just written, and then i moves on.
                    document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_TotalStepsWalked"].ToString());
                    document.ColumnWidth(i++, 130);
                    document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_TotalStepsRun"].ToString());
                    document.ColumnWidth(i++, 140);
                    document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_TotalNormalDuration"].ToString());
                    document.ColumnWidth(i++, 180);
                    document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_TotalIntensiveDuration"].ToString());
                    document.ColumnWidth(i++, 200);
                    if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                    {
                        document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_TotalDistanceWalkedMiles"].ToString());
                        document.ColumnWidth(i++, 180);
                        document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_TotalDistanceRunMiles"].ToString());
                        document.ColumnWidth(i++, 180);
                    }
                    else
                    {
                        document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_TotalDistanceWalked"].ToString());
                        document.ColumnWidth(i++, 180);
                        document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_TotalDistanceRun"].ToString());
                        document.ColumnWidth(i++, 180);
                    }
                    document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_FatBurnt"].ToString());
                    document.ColumnWidth(i++, 80);
                    document.WriteCell(patienDetailRow, i, Application.Current.Resources["ASActivity_Excel_CalorieConsumption"].ToString());
                    document.ColumnWidth(i++, 150);
                    // The summary header row is made bold from column 0 through i inclusive.
                    for (int k = 0; k <= i; k++)
                    {
                        document[patienDetailRow, k].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                    }
                    // Masters without details are skipped. Example of the row flow: header 14,
                    // summary 15, blank 16, detail header 17, details 18 and 19, blank 20, next
                    // summary 21.
                    for (int ii = 0; ii < lstASMeasurements.Count; ii++)
                    {
                        if (lstASMeasurements[ii].ASMeasurementDetails.Count > 0)
                        {
                            patienDetailRow = patienDetailRow + 1;
                            int l = 0;
                            // Summary cells hold the date first, left-aligned, then eight
                            // right-aligned values written as text, except the two distances,
                            // which are passed as given.
                            document.WriteCell(patienDetailRow, l, Convert.ToDateTime(lstASMeasurements[ii].MeasurementDate.AddSeconds(-1)));
                            document.Cell(patienDetailRow, l++).Alignment = XLSExportDemo.Alignment.Left;
                            document.WriteCell(patienDetailRow, l, Convert.ToString(lstASMeasurements[ii].TotalStepsWalked));
                            document.Cell(patienDetailRow, l++).Alignment = XLSExportDemo.Alignment.Right;
                            document.WriteCell(patienDetailRow, l, Convert.ToString(lstASMeasurements[ii].TotalStepsRun));
                            document.Cell(patienDetailRow, l++).Alignment = XLSExportDemo.Alignment.Right;
                            document.WriteCell(patienDetailRow, l, Convert.ToString(lstASMeasurements[ii].TotalNormalDuration));
                            document.Cell(patienDetailRow, l++).Alignment = XLSExportDemo.Alignment.Right;
                            document.WriteCell(patienDetailRow, l, Convert.ToString(lstASMeasurements[ii].TotalIntensiveDuration));
                            document.Cell(patienDetailRow, l++).Alignment = XLSExportDemo.Alignment.Right;
                            document.WriteCell(patienDetailRow, l, lstASMeasurements[ii].TotalNormalDistanceDisplay);
                            document.Cell(patienDetailRow, l++).Alignment = XLSExportDemo.Alignment.Right;
                            document.WriteCell(patienDetailRow, l, lstASMeasurements[ii].TotalIntensiveDistanceDisplay);
                            document.Cell(patienDetailRow, l++).Alignment = XLSExportDemo.Alignment.Right;
                            document.WriteCell(patienDetailRow, l, Convert.ToString(lstASMeasurements[ii].FatBurntToDisplay));
                            document.Cell(patienDetailRow, l++).Alignment = XLSExportDemo.Alignment.Right;
                            document.WriteCell(patienDetailRow, l, Convert.ToString(lstASMeasurements[ii].DailyKKcalToDisplay));
                            document.Cell(patienDetailRow, l++).Alignment = XLSExportDemo.Alignment.Right;
                            // Adding two leaves one empty row between the summary and its detail
                            // header, one more than the Excel route leaves.
                            patienDetailRow = patienDetailRow + 2;
                            int m = 0;
                            int n = 0;
                            j = 1;
                            // The detail header starts at column 1, so the details sit indented
                            // one column under the summary. Each header gets its width after being
                            // written.
                            document.WriteCell(patienDetailRow, j, Application.Current.Resources["ASActivity_Excel_Detail_MeasurementDate"].ToString());
                            document.ColumnWidth(j++, 130);
                            document.WriteCell(patienDetailRow, j, Application.Current.Resources["ASActivity_Excel_Detail_MeasurementTime"].ToString());
                            document.ColumnWidth(j++, 140);
                            document.WriteCell(patienDetailRow, j, Application.Current.Resources["ASActivity_Excel_Detail_NormalDuration"].ToString());
                            document.ColumnWidth(j++, 180);
                            document.WriteCell(patienDetailRow, j, Application.Current.Resources["ASActivity_Excel_Detail_IntensiveDuration"].ToString());
                            document.ColumnWidth(j++, 200);
                            document.WriteCell(patienDetailRow, j, Application.Current.Resources["ASActivity_Excel_Detail_StepsWalked"].ToString());
                            document.ColumnWidth(j++, 180);
                            document.WriteCell(patienDetailRow, j, Application.Current.Resources["ASActivity_Excel_Detail_StepsRun"].ToString());
                            document.ColumnWidth(j++, 180);
                            document.WriteCell(patienDetailRow, j, Application.Current.Resources["ASActivity_Excel_ABR_Manual"].ToString());
                            document.ColumnWidth(j++, 80);
                            document.WriteCell(patienDetailRow, j, Application.Current.Resources["ASActivity_Excel_ABR_IncludedinAnalysis"].ToString());
                            document.ColumnWidth(j++, 150);
                            document.WriteCell(patienDetailRow, j, strComment);
                            document.ColumnWidth(j++, 150);
                            // The detail header row is made bold from column 0 through j
                            // inclusive.
                            for (n = 0; n <= j; n++)
                            {
                                document[patienDetailRow, n].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                            }
                            // Each detail takes the next row from column 1. Its date is
                            // left-aligned, its time is written as short time text, the counts are
                            // right-aligned text, and Yes or No appears for manual and included.
                            foreach (ASMeasurementDetails asMeasurement in lstASMeasurements[ii].ASMeasurementDetails)
                            {
                                patienDetailRow = patienDetailRow + 1;
                                m = 1;
                                document.WriteCell(patienDetailRow, m, Convert.ToDateTime(asMeasurement.MeasurementDate).AddSeconds(-1));
                                document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Left;
                                document.WriteCell(patienDetailRow, m, Convert.ToDateTime(asMeasurement.MeasurementTime).ToShortTimeString());
                                document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Left;
                                document.WriteCell(patienDetailRow, m, Convert.ToString(asMeasurement.NormalDuration));
                                document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Right;
                                document.WriteCell(patienDetailRow, m, Convert.ToString(asMeasurement.IntensiveDuration));
                                document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Right;
                                document.WriteCell(patienDetailRow, m, Convert.ToString(asMeasurement.StepWalked));
                                document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Right;
                                document.WriteCell(patienDetailRow, m, Convert.ToString(asMeasurement.StepRun));
                                document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Right;
                                if (asMeasurement.IsAddedManually || asMeasurement.IsUpdatedManually)
                                {
                                    document.WriteCell(patienDetailRow, m, Application.Current.Resources["MessageYes"].ToString());
                                    document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Left;
                                }
                                else
                                {
                                    document.WriteCell(patienDetailRow, m, Application.Current.Resources["MessageNo"].ToString());
                                    document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Left;
                                }
                                if (asMeasurement.IncludeInGraph)
                                {
                                    document.WriteCell(patienDetailRow, m, Application.Current.Resources["MessageYes"].ToString());
                                    document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Left;
                                }
                                else
                                {
                                    document.WriteCell(patienDetailRow, m, Application.Current.Resources["MessageNo"].ToString());
                                    document.Cell(patienDetailRow, m++).Alignment = XLSExportDemo.Alignment.Left;
                                }
                                document.WriteCell(patienDetailRow, m++, Convert.ToString(asMeasurement.CommentWithMedication));
                            }
                            // Together with the increment at the top of the loop, this leaves one
                            // blank row between a master's last detail and the next summary.
                            patienDetailRow = patienDetailRow + 1;
                        }
                    }
                }
                // The title row is written even with no records, using the activity header and its
                // own "to" text key.
                document.WriteCell(0, 0, Application.Current.Resources["ASActivity_Excel_Print_Header"].ToString());
                document[0, 0].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document.WriteCell(0, 4, Convert.ToDateTime(fromDate).Date.AddSeconds(-1));
                document[0, 4].Alignment = XLSExportDemo.Alignment.Left;
                document.ColumnWidth(4, 170);                
                document[0, 4].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document.WriteCell(0, 5, Application.Current.Resources["ASActivity_Excel_TB_to"].ToString());
                document[0, 5].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
                document[0, 5].Alignment = XLSExportDemo.Alignment.Right;
                document.WriteCell(0, 6, Convert.ToDateTime(toDate).Date.AddSeconds(-1));
                document.ColumnWidth(6, 170);
                document[0, 6].Alignment = XLSExportDemo.Alignment.Left;
                document[0, 6].Font = new System.Drawing.Font("Calibri", 11, System.Drawing.FontStyle.Bold);
            }
            catch (Exception ex)
            {
                // Same handling as the other document methods: log, close Excel only if it exists,
                // then return the document.
                HelperMethods.ExcelErrorLog(GeneralDeclaration.excelErrorLogFileName.ToString(), ex, "");
                if (objExcelReport != null)
                    objExcelReport.CloseExcelApplication();
            }
            return document;
        }

        #endregion

        #region Custom Colors for no excel

        /// <summary>
        /// To get colors for no excel
        /// </summary>
        /// <param name="Systolic">Blood pressure systolic</param>
        /// <param name="Diastolic">Blood pressure diastolic</param>
        /// <returns>return color code</returns>
        public static XLSExportDemo.ExcelColor GetBPColorForNoExcel(double Systolic, double Diastolic)
        {
            // Bands are tested from the highest down, and either value reaching a threshold is
            // enough. For example, 150/95 fails the 180/110 and 160/100 tests and returns BP3 at
            // 140/90, while 125/105 returns BP2 because 105 reaches 100. Every reading below 140
            // systolic and 90 diastolic returns BP4.
            if (Systolic >= 180 || Diastolic >= 110)
                return XLSExportDemo.ExcelColor.BP1;
            else if (Systolic >= 160 || Diastolic >= 100)
                return XLSExportDemo.ExcelColor.BP2;
            else if (Systolic >= 140 || Diastolic >= 90)
                return XLSExportDemo.ExcelColor.BP3;
            else if (Systolic >= 130 || Diastolic >= 85)
                return XLSExportDemo.ExcelColor.BP4;
            else if (Systolic >= 120 || Diastolic >= 80)
                return XLSExportDemo.ExcelColor.BP4;
            else
                return XLSExportDemo.ExcelColor.BP4;
        }

        /// <summary>
        /// To get colors for no excel
        /// </summary>
        /// <param name="SugarLevelForSettingsUnit">Sugar level</param>
        /// <param name="unit">unit</param>
        /// <returns>return color code</returns>
        public static XLSExportDemo.ExcelColor GetGlucoseForNoExcel(decimal SugarLevelForSettingsUnit, string unit)
        {
            // Unit names are compared ignoring case with the GlucoseUnit enum names. mg/dL
            // thresholds are converted without a format provider.
            if (unit.Equals(Core.Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Above the upper limit (strictly greater) returns Glucose1.
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.mgdlAboveTarget))
                    return XLSExportDemo.ExcelColor.Glucose1;
                // Inside the target range, both ends included, returns Glucose2.
                if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.mgdlWithinTargetStart) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.mgdlWithinTargetEnd))
                    return XLSExportDemo.ExcelColor.Glucose2;
                // Below the lower limit (strictly less) returns Glucose3.
                if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.mgdlBelowTarget))
                    return XLSExportDemo.ExcelColor.Glucose3;
            }
            else if (unit.Equals(Core.Enums.GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // The mmol/L thresholds are converted with the machine culture, so their decimal
                // separator follows that culture.
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.mmolAboveTarget, GeneralDeclaration.UserMachineCultureInfo))
                    return XLSExportDemo.ExcelColor.Glucose1;
                if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.mmolWithinTargetStart, GeneralDeclaration.UserMachineCultureInfo) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.mmolWithinTargetEnd, GeneralDeclaration.UserMachineCultureInfo))
                    return XLSExportDemo.ExcelColor.Glucose2;
                if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.mmolBelowTarget, GeneralDeclaration.UserMachineCultureInfo))
                    return XLSExportDemo.ExcelColor.Glucose3;
            }
            // A value that falls into none of the tested ranges, or any unit other than the two
            // shown, falls through to Glucose1.
            return XLSExportDemo.ExcelColor.Glucose1;
        }

        #endregion

        #region Option to return File Name
        /// <summary>
        /// Builds the file name as first name, a space, last name, then the page name in
        /// parentheses and an extension. The excelVersion parameter defaults to 0 and is used only
        /// to choose the extension.
        /// </summary>
        public static String GetFileName(String FirstName, String LastName, String PageName,int excelVersion = 0)
        {
            // The page name is matched case-sensitively with ==, unlike the case-insensitive tests
            // elsewhere. A matching name is replaced by its localized resource text, and any other
            // name is used as given.
            if (PageName == Core.Enums.ExcelExportPageName.BloodPressure.ToString())
                PageName = Application.Current.Resources[Core.Enums.ExcelExportPageName.BloodPressure.ToString()].ToString();
            else if (PageName == Core.Enums.ExcelExportPageName.Scale.ToString())
                PageName = Application.Current.Resources[Core.Enums.ExcelExportPageName.Scale.ToString()].ToString();
            else if (PageName == Core.Enums.ExcelExportPageName.Glucose.ToString())
                PageName = Application.Current.Resources[Core.Enums.ExcelExportPageName.Glucose.ToString()].ToString();
            else if (PageName == Core.Enums.ExcelExportPageName.ActivitySensor.ToString())
                PageName = Application.Current.Resources[Core.Enums.ExcelExportPageName.ActivitySensor.ToString()].ToString();
            // For example, first name "A", last name "B" and a Scale page whose resource text is
            // "Scale" give "A B(Scale)" before the extension.
            String fullName = FirstName + " " + LastName + "(" + PageName + ")";

            // Versions above GeneralDeclaration.ExcelVersion get .xlsx, and everything else,
            // including the default 0, gets .xls.
            if (excelVersion > GeneralDeclaration.ExcelVersion)
                fullName = fullName + ".xlsx";
            else
                fullName += ".xls";

            return fullName;
        }
        #endregion


        /// <summary>
        /// This method will show legend icons for at the bottom for BP
        /// </summary>
        /// <param name="rowNumber"></param>
        private void InsertBPLegend(int rowNumber)
        {
            // Starts two rows below the row it is given. From 21 the title goes on row 23 and the
            // six grades on rows 24 to 29, with the label in column A and a colour fill in column
            // B.
            rowNumber += 2;
            objExcelReport.SetRange("A" + rowNumber, "A" + rowNumber);
            objExcelReport.SetFont(clsExcelReport.FontName.Bookman_Old_Style.ToString(), 11, true, clsExcelReport.ExcelColor.White);
            // The legend title uses the Header_TT_WHO resource text in column A with the Bookman
            // Old Style setting.
            objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Header_TT_WHO"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.ReleaseRangeObject();

            // Grades run from grade 3 down to optimal, each coloured through SetColorofCell with a
            // hex colour. High normal, normal and optimal share the same green.
            objExcelReport.InsertValue(rowNumber, 1, Application.Current.Resources["DistributedAnalysis_LegendName_Grade3"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.SetColorofCell(rowNumber++, 2, "#f03b43");
            objExcelReport.InsertValue(rowNumber, 1, Application.Current.Resources["DistributedAnalysis_LegendName_Grade2"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.SetColorofCell(rowNumber++, 2, "#f9a450");
            objExcelReport.InsertValue(rowNumber, 1, Application.Current.Resources["DistributedAnalysis_LegendName_Grade1"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.SetColorofCell(rowNumber++, 2, "#ffd457");
            objExcelReport.InsertValue(rowNumber, 1, Application.Current.Resources["DistributedAnalysis_LegendName_HighNormal"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.SetColorofCell(rowNumber++, 2, "#65c294");
            objExcelReport.InsertValue(rowNumber, 1, Application.Current.Resources["DistributedAnalysis_LegendName_Normal"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.SetColorofCell(rowNumber++, 2, "#65c294");
            objExcelReport.InsertValue(rowNumber, 1, Application.Current.Resources["DistributedAnalysis_LegendName_Optimal"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.SetColorofCell(rowNumber++, 2, "#65c294");
        }

        /// <summary>
        /// This method will show legend icons for at the bottom for Glucose
        /// </summary>
        /// <param name="rowNumber"></param>
        private void InsertGlucoseLegend(int rowNumber)
        {
            // Uses the same layout as the blood pressure legend: two rows below the given row, a
            // title with the Header_TT_WHO text, then three labelled colour rows for too low,
            // within and too high.
            rowNumber += 2;
            objExcelReport.SetRange("A" + rowNumber, "A" + rowNumber);
            objExcelReport.SetFont(clsExcelReport.FontName.Bookman_Old_Style.ToString(), 11, true, clsExcelReport.ExcelColor.White);
            objExcelReport.InsertValue(rowNumber++, 1, Application.Current.Resources["Header_TT_WHO"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.ReleaseRangeObject();

            // Too low, within target and too high each get their own fill colour in column B
            // beside the label in column A.
            objExcelReport.InsertValue(rowNumber, 1, Application.Current.Resources["GlucoseDistributedAnalysis_TB_TooLow"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.SetColorofCell(rowNumber++, 2, "#ffa500");
            objExcelReport.InsertValue(rowNumber, 1, Application.Current.Resources["GlucoseDistributedAnalysis_TB_Within"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.SetColorofCell(rowNumber++, 2, "#55ca8a");
            objExcelReport.InsertValue(rowNumber, 1, Application.Current.Resources["GlucoseDistributedAnalysis_TB_TooHigh"].ToString(), typeof(string), currentCulture.ToString(), "two", "Left");
            objExcelReport.SetColorofCell(rowNumber++, 2, "#ff5555");
        }
    }   
}
