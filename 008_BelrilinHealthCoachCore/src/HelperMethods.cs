using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Belrilin.HealthCoach.Core.Entity;
using Microsoft.Win32;
using System.ComponentModel;

namespace Belrilin.HealthCoach.Core
{
    public static class HelperMethods
    {
        #region Convert and Validate objects

        /// <summary>
        /// ConvertToDBNull method converts Object value to DBNull Value if the passed value is.null
        /// Otherwise it returns passed value as it is.
        /// </summary>
        /// <param name="objValue">Value that needs to be cheked for Null or empty.</param>
        /// <returns>Returns DBNull.Value or actual value based on result of condition evaluation</returns>
        public static object ConvertToDBNull(object objValue)
        {
            if (objValue == null)
            {
                objValue = DBNull.Value;
                return DBNull.Value;
            }
            else
                return objValue;
        }

        /// <summary>
        /// ConvertToString method converts the objValue to String type.
        /// </summary>
        /// <param name="objValue">Value that needs to be cheked for Null or empty.</param>
        /// <returns>Returns String or Empty value based on result of condition evaluation</returns>
        public static string ConvertToString(this object objValue)
        {
            if (objValue == null)
                return string.Empty;
            else if (objValue == DBNull.Value)
                return string.Empty;
            else
                return objValue.ToString().Trim();
        }

        /// <summary>
        /// ConvertToInt method converts the objValue to int type.
        /// </summary>
        /// <param name="objValue">Value that needs to be cheked for Null or empty.</param>
        /// <returns>Returns int or 0 value based on result of condition evaluation</returns>
        public static int ConvertToInt(this object objValue)
        {
            // Blank strings and unparseable text such as "12.5" or "abc" both give 0, because a
            // failed TryParse leaves 0.
            if (objValue == null)
                return 0;
            else if (objValue == DBNull.Value)
                return 0;
            else if (objValue.ToString().Trim().Length == 0)
                return 0;
            else
            {
                int result;
                int.TryParse(objValue.ToString(), out result);
                return result;
            }
        }

        /// <summary>
        /// ConvertToDouble method converts the objValue to double type.
        /// </summary>
        /// <param name="objValue">Value that needs to be cheked for Null or empty.</param>
        /// <returns>Returns double or 0 value based on result of condition evaluation</returns>
        public static double ConvertToDouble(this object objValue)
        {
            if (objValue == null)
                return 0;
            else if (objValue == DBNull.Value)
                return 0;
            else if (objValue.ToString().Trim().Length == 0)
                return 0;
            else
            {
                double dblResult;
                // Parsing uses the current culture, so "1,5" reads as 1.5 under a comma-decimal
                // locale but not under English.
                double.TryParse(objValue.ToString(), out dblResult);
                return dblResult;
            }
        }

        /// <summary>
        /// ConvertToFloat method converts the objValue to float type.
        /// </summary>
        /// <param name="objValue">Value that needs to be cheked for Null or empty.</param>
        /// <returns>Returns float or 0 value based on result of condition evaluation</returns>
        public static float ConvertToFloat(object objValue)
        {
            if (objValue == null)
                return 0;
            else if (objValue == DBNull.Value)
                return 0;
            else if (objValue.ToString().Trim().Length == 0)
                return 0;
            else
            {
                float result;
                float.TryParse(objValue.ToString(), out result);
                return result;
            }
        }

        /// <summary>
        /// ConvertToBoolean method converts the objValue to boolean type.
        /// </summary>
        /// <param name="objValue">Value that needs to be cheked for Null or empty.</param>
        /// <returns>Returns boolean or false value based on result of condition evaluation</returns>
        public static bool ConvertToBoolean(object objValue)
        {
            if (objValue == null)
                return false;
            else if (objValue == DBNull.Value)
                return false;
            else if (objValue.ToString().Trim().Length == 0)
                return false;
            else
            {
                bool result;
                // Only "true" and "false", ignoring case, are parsed. "1", "yes" and anything else
                // give false.
                bool.TryParse(objValue.ToString(), out result);
                return result;
            }
        }

        /// <summary>
        /// ConvertToDecimal method converts the objValue to Decimal type.
        /// </summary>
        /// <param name="objValue">Value that needs to be cheked for Null or empty.</param>
        /// <returns>Returns Decimal or 0 value based on result of condition evaluation</returns>
        public static Decimal ConvertToDecimal(this object objValue)
        {
            if (objValue == null)
                return new Decimal(0);
            else if (objValue == DBNull.Value)
                return new Decimal(0);
            else if (objValue.ToString().Trim().Length == 0)
                return new Decimal(0);
            else
            {
                Decimal result;
                Decimal.TryParse(objValue.ToString(), out result);
                // Math.Round on a decimal rounds half to even, so 2.345 becomes 2.34 and 2.355
                // becomes 2.36.
                return Math.Round(result, 2);
            }
        }


        /// <summary>
        /// monthDifference method returns the absolute number of months between two dates.
        /// </summary>
        /// <param name="startDate">First date</param>
        /// <param name="endDate">Second date</param>
        /// <returns>Number of months between the dates</returns>
        private static int monthDifference(DateTime startDate, DateTime endDate)
        {
            // Only the year and month parts are used. The 31st of one month and the 1st of the
            // next are 1 month apart.
            int monthsApart = 12 * (startDate.Year - endDate.Year) + startDate.Month - endDate.Month;
            return Math.Abs(monthsApart);
        }


        /// <summary>
        /// IsNullOrEmpty method checks the passed object for Null or Empty and returns true or false based on that
        /// </summary>
        /// <param name="objValue">Object that checked for null or empty.</param>
        /// <returns>Returns bool (true if the object is null or empty otherwise returns false)</returns>
        public static bool IsNullOrEmpty(object objValue)
        {
            try
            {
                // Whitespace-only strings count as empty, because the text is trimmed.
                if (objValue == null)
                    return true;
                else if (objValue == DBNull.Value)
                    return true;
                else if (objValue.ToString().Trim().Length == 0)
                    return true;
                else return false;
            }
            catch (Exception ex)
            {
                ErrorLog(GeneralDeclaration.dataTransferErrorLogFileName, ex);
                return false;
            }
        }

        /// <summary>
        /// GetEmptyGUIDIfNull method returns GUID or Guid.Empty based on condition evaluation
        /// </summary>
        /// <param name="objValue">Object that checked for null or empty.</param>
        /// <returns>Returns a GUID or Guid.Empty (Guid.Empty is the value of the object is null or empty)</returns>
        public static Guid GetEmptyGUIDIfNull(this object objValue)
        {
            try
            {
                if (objValue == null)
                    return Guid.Empty;
                else if (objValue == DBNull.Value)
                    return Guid.Empty;
                else
                    return new Guid(objValue.ToString());
            }
            catch (Exception)
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// GetStringFromByte method converts the passed bytes to a string value
        /// </summary>
        /// <param name="data">Byte[] that should converetd to string values</param>
        /// <returns>Returns string value</returns>
        public static string GetStringFromByte(Byte[] data)
        {
            string result = string.Empty;

            if (data.Any())
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // Bytes are written in lowercase hex without zero padding, so {0x0A, 0x01}
                    // gives "a1", the same string as {0xA1}.
                    result += Convert.ToString(data[i], 16);
                }
            }

            return result;
        }

        /// <summary>
        /// ConvertBytesToString method converts the passed bytes to a string value
        /// </summary>
        /// <param name="data">Byte[] that should converetd to string values</param>
        /// <returns>Returns string value</returns>
        public static string ConvertBytesToString(Byte[] data)
        {
            return Encoding.GetEncoding("utf-8").GetString(data);
        }

        #endregion

        #region Error logging

        /// <summary>
        /// ErrorLog method used to write to the exception that was thrown from the application in a text file
        /// based on the filename passed as argument.
        /// </summary>
        /// <param name="fileName">Name of the log file (with extension)</param>
        /// <param name="ex">An argument of type Exception - complete error details are extracted from this object</param>
        public static void ErrorLog(string fileName, Exception ex)
        {
            // The folder is created first, because File.AppendAllText fails when the Logs folder
            // does not exist. LocalApplicationDataPath must end with a separator.
            CheckForLogDirectory();
            // Every append opens the file separately. The English culture keeps the timestamp
            // format the same whatever the user's language.
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff", GeneralDeclaration.englishCultureInfo) + " : " + ex.Message);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, Environment.NewLine);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff", GeneralDeclaration.englishCultureInfo) + " : " + ex.StackTrace);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, Environment.NewLine);
        }

        /// <summary>
        /// ErrorLog method used to write to the exception that was thrown from the application in a text file
        /// based on the filename passed as argument.
        /// </summary>
        /// <param name="fileName">Name of the log file (with extension)</param>
        /// <param name="ex">An argument of type Exception - complete error details are extracted from this object</param>
        public static void ApplicationErrorLog(string fileName, Exception ex)
        {
            CheckForLogDirectory();
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, "=======================================================================================" + Environment.NewLine);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff", GeneralDeclaration.englishCultureInfo) + " : " + ex.Message);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, Environment.NewLine);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff", GeneralDeclaration.englishCultureInfo) + " : " + ex.StackTrace);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, Environment.NewLine);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, "=======================================================================================" + Environment.NewLine);
        }

        /// <summary>
        /// ExcelErrorLog method used to write to the exception that was thrown from the application in a text file
        /// based on the filename passed as argument.
        /// </summary>
        /// <param name="fileName">Name of the log file (with extension)</param>
        /// <param name="ex">An argument of type Exception - complete error details are extracted from this object</param>
        /// <param name="excelVersion">Name of the excel version to which export is done (2003 or 2007)</param>
        public static void ExcelErrorLog(string fileName, Exception ex, string excelVersion = "")
        {
            CheckForLogDirectory();
            // Deleting first leaves only the most recent Excel error in the file. ex may be null,
            // and then only the version line is written.
            DeleteLogFile(fileName);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, "=======================================================================================" + Environment.NewLine);
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff", GeneralDeclaration.englishCultureInfo) + " : Excel Version :" + excelVersion + Environment.NewLine);
            if (ex != null)
            {
                File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff", GeneralDeclaration.englishCultureInfo) + " : " + ex.Message);
                File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, Environment.NewLine);
                File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss:fff", GeneralDeclaration.englishCultureInfo) + " : " + ex.StackTrace);
                File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, Environment.NewLine);
            }
            File.AppendAllText(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName, "=======================================================================================" + Environment.NewLine);

        }

        /// <summary>
        /// CheckForLogDirectory method checks for the existance of Logs folder in LocalApplicationData
        /// If not creates a new folder
        /// </summary>
        public static void CheckForLogDirectory()
        {
            if (!Directory.Exists(GeneralDeclaration.LocalApplicationDataPath + @"Logs\"))
                Directory.CreateDirectory(GeneralDeclaration.LocalApplicationDataPath + @"Logs\");
        }

        /// <summary>
        /// DeleteLogFile method deletes the existing log file, if any
        /// </summary>
        /// <param name="fileName">Name of the log file (with extension)</param>
        public static void DeleteLogFile(string fileName)
        {
            if (File.Exists(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName))
                File.Delete(GeneralDeclaration.LocalApplicationDataPath + @"Logs\" + fileName);
        }

        #endregion

        #region Generic Methods

        /// <summary>
        /// SelectMeasurementsByFilterCriteria method filters the measurements based on the filter (Active Time Filter - Morning, Daytime, Evening, Night)
        /// </summary>
        /// <param name="sourceData">Measurements that need to be filtered</param>
        /// <returns>List of Filtered Measurements</returns>
        public static List<Measurements> SelectMeasurementsByFilterCriteria(this List<Measurements> sourceData, Enums.TimePeriod timePeriod)
        {
            List<Measurements> SelectedMeasurements = sourceData;

            if (sourceData == null) return new List<Measurements>();

            // Selected Measurements based on the Active Time (Morning, Daytime, Evening, Night)
            SelectedMeasurements = sourceData.Where(r => r.IncludeInGraph == true && r.MeasurementTime.HasValue && r.TimePeriod == timePeriod).ToList();

            // Readings with IncludeInGraph false, or with no MeasurementTime, never reach the
            // chart.
            return SelectedMeasurements.OrderBy(r => r.MeasurementDate).ToList();
        }

        /// <summary>
        /// SelectMeasurementsByFilterCriteria method filters the measurements based on the filter (Active Time Filter - Morning, Daytime, Evening, Night)
        /// </summary>
        /// <param name="sourceData">Measurements that need to be filtered</param>
        /// <returns>List of Filtered Measurements</returns>
        public static List<Measurements> SelectMeasurementsByFilterCriteriaForExcel(List<Measurements> sourceData, Enums.TimePeriod timePeriod)
        {
            List<Measurements> ExportedMeasurements = sourceData;

            if (sourceData == null) return new List<Measurements>();

            // Selected Measurements based on the Active Time (Morning, Daytime, Evening, Night)
            // ---- To Get the Morning Readings
            if (timePeriod == Enums.TimePeriod.Morning)
            {
                // All four windows are inclusive at both ends and compare TimeOfDay only, so the
                // date part plays no role.
                TimeSpan fromTime = new System.TimeSpan(5, 0, 0);
                TimeSpan toTime = new System.TimeSpan(9, 0, 0);
                ExportedMeasurements = sourceData.Where(s => s.MeasurementTime.HasValue && s.MeasurementTime.Value.TimeOfDay >= fromTime && s.MeasurementTime.Value.TimeOfDay <= toTime).ToList();
            }
            // ---- To Get the Daytime Readings
            else if (timePeriod == Enums.TimePeriod.Daytime)
            {
                TimeSpan fromTime = new System.TimeSpan(9, 1, 0);
                TimeSpan toTime = new System.TimeSpan(17, 59, 59);
                ExportedMeasurements = sourceData.Where(s => s.MeasurementTime.HasValue && s.MeasurementTime.Value.TimeOfDay >= fromTime && s.MeasurementTime.Value.TimeOfDay <= toTime).ToList();
            }
            // ---- To Get the Evening Readings
            else if (timePeriod == Enums.TimePeriod.Evening)
            {
                TimeSpan fromTime = new System.TimeSpan(18, 0, 0);
                TimeSpan toTime = new System.TimeSpan(20, 0, 0);
                ExportedMeasurements = sourceData.Where(s => s.MeasurementTime.HasValue && s.MeasurementTime.Value.TimeOfDay >= fromTime && s.MeasurementTime.Value.TimeOfDay <= toTime).ToList();
            }
            // ---- To Get the Night Readings
            else if (timePeriod == Enums.TimePeriod.Night)
            {
                TimeSpan fromTime = new System.TimeSpan(20, 1, 0);
                TimeSpan toTime = new System.TimeSpan(23, 59, 59);
                ExportedMeasurements = sourceData.Where(s => s.MeasurementTime.HasValue && s.MeasurementTime.Value.TimeOfDay >= fromTime && s.MeasurementTime.Value.TimeOfDay <= toTime).ToList();

                // Night crosses midnight, so the 00:00–04:59:59 readings are appended to the
                // 20:01–23:59:59 ones. The ordering below then puts both parts back into date
                // order.
                fromTime = new System.TimeSpan(0, 0, 0);
                toTime = new System.TimeSpan(4, 59, 59);
                ExportedMeasurements.AddRange(sourceData.Where(s => s.MeasurementTime.HasValue && s.MeasurementTime.Value.TimeOfDay >= fromTime && s.MeasurementTime.Value.TimeOfDay <= toTime).ToList());
            }


            // Measurements is a reference type, so this overwrites TimePeriod on the caller's own
            // objects, not on copies.
            foreach (Measurements m in ExportedMeasurements)
            {
                m.TimePeriod = timePeriod;
            }
            return ExportedMeasurements.OrderBy(r => r.MeasurementDate).ToList();
        }

        /// <summary>
        /// GetAverageDataByTime method filters the measurements based on the user, date and time Filter (Active Time Filter - Morning, Daytime, Evening, Night)
        /// </summary>
        /// <param name="sourceData">Measurements that need to be filtered</param>
        /// <returns>List of Filtered Measurements</returns>
        public static List<Measurements> GetAverageDataByTime(this List<Measurements> sourceData, List<DateTime> allDates, Enums.TimePeriod timePeriod)
        {
            // Readings are grouped per patient and calendar day, so the time of day is dropped.
            // MeasurementDate, Systolic, Diastolic and Pulse must all have values, otherwise
            // .Value throws inside the query.
            var groupedReadings = (from m in sourceData
                                   group m by new { m.PatientId, Date = m.MeasurementDate.Value.Date }
                                       into grm
                                       select new Measurements()
                                       {
                                           PatientId = grm.Key.PatientId,
                                           AvgSystolic = grm.Average(t => t.Systolic.Value),
                                           AvgDiastolic = grm.Average(t => t.Diastolic.Value),
                                           AvgPulse = grm.Average(t => t.Pulse.Value),
                                           MeasurementDate = grm.Key.Date
                                       }).ToList();

            foreach (Measurements m in groupedReadings)
            {
                m.TimePeriod = timePeriod;
            }

            return groupedReadings;
        }

        /// <summary>
        /// GetAverageMeasurementsByDay method gets average values of measurements for each day
        /// </summary>
        /// <param name="sourceData">List of Measurements</param>
        /// <returns>List of Average Measurements</returns>
        public static List<ChartData> GetAverageMeasurementsByDay(this List<Measurements> sourceData)
        {
            var groupedReadings = new List<Measurements>();
            // Grouping also includes TimePeriod, so one day can produce up to one point per
            // period. MAD must have a value here as well.
            groupedReadings = (from m in sourceData
                               group m by new { m.PatientId, Date = m.MeasurementDate.Value.Date, m.TimePeriod }
                                   into grm
                                   select new Measurements()
                                   {
                                       PatientId = grm.Key.PatientId,
                                       AvgSystolic = grm.Average(t => t.Systolic.Value),
                                       AvgDiastolic = grm.Average(t => t.Diastolic.Value),
                                       AvgPulse = grm.Average(t => t.Pulse.Value),
                                       AvgMAD = grm.Average(t => t.MAD.Value),
                                       MeasurementDate = grm.Key.Date,
                                       TimePeriod = grm.Key.TimePeriod
                                   }).ToList();

            List<Measurements> listMeasurementsForToolTip;
            //Added for getting 'comments' for the tooltip in the chart.
            foreach (Measurements item in groupedReadings)
            {
                // Collects the comments of every reading from the same day and period, one per
                // line, so the tooltip shows them all.
                listMeasurementsForToolTip = sourceData.Where(m => m.MeasurementDate.Value.Date == item.MeasurementDate.Value.Date && m.TimePeriod == item.TimePeriod).ToList();
                foreach (Measurements iM in listMeasurementsForToolTip)
                {
                    //This loop gets all measurements readings from the same date and same time period.
                    if (!string.IsNullOrEmpty(iM.Comment))
                    {
                        item.Comment += iM.Comment + Environment.NewLine;
                    }

                    // Checks whether these measurements are added or updated manually
                    if (iM.IsAddedManually == true || iM.IsUpdatedManually == true)
                    {
                        // A single manually added or edited reading marks the whole averaged point
                        // as manual, and sets both flags.
                        item.IsUpdatedManually = item.IsAddedManually = true;
                    }

                }
            }

            List<ChartData> collection = (from m in groupedReadings
                                          orderby m.MeasurementDate
                                          select new ChartData()
                                          {
                                              // AwayFromZero makes 120.5 round to 121. The default
                                              // banker's rounding would give 120.
                                              Diastolic = (int)(Math.Round(m.AvgDiastolic, MidpointRounding.AwayFromZero)),
                                              Systolic = (int)(Math.Round(m.AvgSystolic, MidpointRounding.AwayFromZero)),
                                              Pulse = (int)(Math.Round(m.AvgPulse, MidpointRounding.AwayFromZero)),
                                              MAD = (int)(Math.Round(m.AvgMAD, MidpointRounding.AwayFromZero)),
                                              Comment = m.Comment,
                                              PointColor = m.IsAddedManually == true ? "#FFFFFF" : "#AAAAAA",
                                              PulsePointColor = m.IsAddedManually == true ? "#FFFFFF" : "#333333",
                                              SystolicPointColor = m.IsAddedManually == true ? "#FFFFFF" : "#15CAEA",
                                              MADPointColor = m.IsAddedManually == true ? "#FFFFFF" : "#005191",
                                              SeriesCount = m.IsAddedManually == true ? 10 : 6,
                                              SeriesColor = GetChartAreaColor(m.AvgSystolic, m.AvgDiastolic),
                                              TimePeriod = m.TimePeriod,
                                              dtMeasurementDate = m.MeasurementDate.Value,
                                              MeasurementDate = m.MeasurementDate.Value.ToShortDateString(),
                                              MeasurementDateView = m.MeasurementDate.Value.ToShortDateString().Substring(0, 6)
                                          }).ToList();


            // Sorting on the DateTime rather than on the date strings keeps chronological order
            // under every culture.
            var chartCollection = collection.OrderBy(r => r.dtMeasurementDate).ToList();
            return chartCollection;
        }

        /// <summary>
        /// GetAverageMeasurementsByDayForDistributedAnalysis method gets average values of measurements for each day along with WHO Grade
        /// </summary>
        /// <param name="sourceData">List of Measurements</param>
        /// <returns>List of Average Measurements</returns>
        public static List<ChartData> GetAverageMeasurementsByDayForDistributedAnalysis(this List<Measurements> sourceData, Enums.TimePeriod timePeriod)
        {
            var groupedReadings = new List<Measurements>();
            groupedReadings = (from m in sourceData
                               group m by new { m.PatientId, Date = m.MeasurementDate.Value.Date }
                                   into grm
                                   select new Measurements()
                                   {
                                       PatientId = grm.Key.PatientId,
                                       AvgSystolic = grm.Average(t => t.Systolic.Value),
                                       AvgDiastolic = grm.Average(t => t.Diastolic.Value),
                                       AvgPulse = grm.Average(t => t.Pulse.Value),
                                       MeasurementDate = grm.Key.Date
                                   }).ToList();

            List<ChartData> chartData = new List<ChartData>();
            ChartData data;
            foreach (Measurements m in groupedReadings)
            {
                data = new ChartData();
                data.Diastolic = (int)Math.Round(m.AvgDiastolic, MidpointRounding.AwayFromZero);
                data.Systolic = (int)Math.Round(m.AvgSystolic, MidpointRounding.AwayFromZero);
                data.Pulse = (int)Math.Round(m.AvgPulse, MidpointRounding.AwayFromZero);
                data.TimePeriod = timePeriod;
                // Grades use the rounded values, so an average of 139.6 becomes 140 and grades as
                // Grade1.
                data.Grade = HelperMethods.GetWHOGrade(data.Systolic, data.Diastolic);
                chartData.Add(data);
            }

            return chartData;
        }

        /// <summary>
        /// TimeFormat method returns the Time format based on the language
        /// </summary>
        /// <returns>Time Format string</returns>
        public static string TimeFormat()
        {
            string timeFormat = string.Empty;
            // English uses a 12-hour clock with AM/PM, and every other language uses 24 hours.
            if (GeneralDeclaration.settings.Language == GeneralDeclaration.englishCulture)
                timeFormat = "hh:mm tt";
            else
                timeFormat = "HH:mm";
            return timeFormat;
        }

        /// <summary>
        /// GetChartAreaColor method fetches the corresonding chart area color for the specific W.H.O grade
        /// </summary>
        /// <param name="Systolic">Systolic BP value</param>
        /// <param name="Diastolic">Diastolic BP value</param>
        /// <returns>Color string</returns>
        public static string GetChartAreaColor(double Systolic, double Diastolic)
        {
            // Bands are tested from highest to lowest, and either value alone is enough. For
            // example, 125/112 is red because the diastolic reaches 110. The three lowest grades
            // all share green.
            if (Systolic >= 180 || Diastolic >= 110)
                return "#f03b43"; //Red
            else if (Systolic >= 160 || Diastolic >= 100)
                return "#f9a450"; //Orange
            else if (Systolic >= 140 || Diastolic >= 90)
                return "#ffd457"; //Yellow
            else if (Systolic >= 130 || Diastolic >= 85)
                return "#65c294"; //Green
            else if (Systolic >= 120 || Diastolic >= 80)
                return "#65c294"; //Green
            else
                return "#65c294"; //Green
        }

        /// <summary>
        /// GetChartAreaColor method fetches the corresonding chart area color for the specific W.H.O grade
        /// </summary>
        /// <param name="Grade">W.H.O grade</param>
        /// <returns>Color string</returns>
        public static string GetChartAreaColor(Enums.WHOGrade Grade)
        {
            // HighNormal, Normal, Optimum and any unknown grade all share the same translucent
            // green.
            switch (Grade)
            {
                case Enums.WHOGrade.Grade3:
                    return "#aaff0000"; //Red
                case Enums.WHOGrade.Grade2:
                    return "#aaffc000"; //Orange
                case Enums.WHOGrade.Grade1:
                    return "#aaffff00"; //Yellow
                case Enums.WHOGrade.HighNormal:
                    return "#aa00b050"; //Green
                case Enums.WHOGrade.Normal:
                    return "#aa00b050"; //Green
                case Enums.WHOGrade.Optimum:
                    return "#aa00b050"; //Green
                default:
                    return "#aa00b050"; //Green
            }
        }

        /// <summary>
        /// GetWHOGrade method fetches the corresonding W.H.O grade based on the passed Systolic and Diastolic BP values
        /// </summary>
        /// <param name="systolic">Systolic BP value</param>
        /// <param name="diastolic">Diastolic BP value</param>
        /// <returns>W.H.O grade</returns>
        public static Enums.WHOGrade GetWHOGrade(double systolic, double diastolic)
        {
            // A zero or negative value in either field means no usable reading and returns None
            // before any threshold is tested. The order of the later tests matters, because each
            // one only rules out the bands above it.
            if (systolic <= 0 || diastolic <= 0) return Enums.WHOGrade.None;
            else if (systolic >= 180 || diastolic >= 110) return Enums.WHOGrade.Grade3;
            else if (systolic >= 160 || diastolic >= 100) return Enums.WHOGrade.Grade2;
            else if (systolic >= 140 || diastolic >= 90) return Enums.WHOGrade.Grade1;
            else if (systolic >= 130 || diastolic >= 85) return Enums.WHOGrade.HighNormal;
            else if (systolic >= 120 || diastolic >= 80) return Enums.WHOGrade.Normal;
            else return Enums.WHOGrade.Optimum;
        }

        /// <summary>
        /// GetChartAreaColor method fetches the corresonding chart area color for the specific W.H.O grade
        /// </summary>
        /// <param name="Systolic">Systolic BP value</param>
        /// <param name="Diastolic">Diastolic BP value</param>
        /// <returns>Color string</returns>
        public static string GetChartAreaColorForExcel(double Systolic, double Diastolic)
        {
            // The thresholds match GetChartAreaColor. Only the colour strings differ between the
            // chart and Excel variants.
            if (Systolic >= 180 || Diastolic >= 110)
                return "#f03b43"; //Red
            else if (Systolic >= 160 || Diastolic >= 100)
                return "#f9a450"; //Orange
            else if (Systolic >= 140 || Diastolic >= 90)
                return "#ffd457"; //Yellow
            else if (Systolic >= 130 || Diastolic >= 85)
                return "#65c294"; //Green
            else if (Systolic >= 120 || Diastolic >= 80)
                return "#65c294"; //Green
            else
                return "#65c294"; //Green
        }
        public static string GetChartAreaColorForExcel2003(double Systolic, double Diastolic)
        {
            if (Systolic >= 180 || Diastolic >= 110)
                return "#ff0000"; //Red
            else if (Systolic >= 160 || Diastolic >= 100)
                return "#ff9900"; //Orange
            else if (Systolic >= 140 || Diastolic >= 90)
                return "#ffff00"; //Yellow
            else if (Systolic >= 130 || Diastolic >= 85)
                return "#339966"; //Green
            else if (Systolic >= 120 || Diastolic >= 80)
                return "#339966"; //Green
            else
                return "#339966"; //Green
        }

        /// <summary>
        /// GetWHOSpecificationImage method gets the Red, Orange, Yellow, Green signal images used in 
        /// bp DataGrid, Measurements Grid in Device Export (Export to Excel file)
        /// </summary>
        /// <param name="Systolic">Systolic</param>
        /// <param name="Diastolic">Diastolic</param>
        /// <returns>Red, Orange, Yellow, Green signal images used based on WHO BP Ranges</returns>
        public static string GetWHOSpecificationImage(int? Systolic, int? Diastolic)
        {
            // Comparing a null int? with a number yields false, so a reading with both values null
            // falls through to green.
            if (Systolic >= 180 || Diastolic >= 110)
                return @"/Images\round_red.png";
            else if (Systolic >= 160 || Diastolic >= 100)
                return @"/Images\round_orange.png";
            else if (Systolic >= 140 || Diastolic >= 90)
                return @"/Images\round_yellow.png";
            else if (Systolic >= 130 || Diastolic >= 85)
                return @"/Images\round_green.png";
            else if (Systolic >= 120 || Diastolic >= 80)
                return @"/Images\round_green.png";
            else
                return @"/Images\round_green.png";
        }

        /// <summary>
        /// GetDayDurationBasedOnTime method gets the day duration for glucose by passing measurement time. 
        /// </summary>
        /// <param name="measurementTime">measurementTime</param>
        /// <returns>Breakfast or Pre-Breakfast, Lunch or Pre-Lunch/Post-Lunch, dinner or Pre-Dinner/Post-Dinner, Dinner, Bedtime</returns>
        public static string GetDayDurationBasedOnTime(DateTime? measurementTime, int deviceClassId, int patientId)
        {
            string glucoseDuration;
            int durationSettingID = GetDeviceClassDurationSettingId(measurementTime, deviceClassId, patientId);
            // An id of 0, or an id with no setting, gives a null duration.
            glucoseDuration = GeneralDeclaration.DurationSettingsForAllUsers.Where(durations => durations.DeviceClassDurationSettingID == durationSettingID).Select(durations => durations.Duration).FirstOrDefault();
            return glucoseDuration;
        }

        /// <summary>
        /// GetDeviceClassDurationSettingId method gets the id for duration setting table by passing measurement time. 
        /// </summary>
        /// <param name="measurementTime">measurementTime</param>
        /// <returns>Id of DeviceClassDurationSetting</returns>
        public static int GetDeviceClassDurationSettingId(DateTime? measurementTime, int deviceClassId, int patientId)
        {
            int durationSettingID = 0;

            var key = GeneralDeclaration.DurationSettingsForAllUsers.Where(durations => durations.DeviceClassId == deviceClassId && durations.PatientId == patientId).ToList();

            // Windows are tried in list order and the first match wins. If no window matches, 0 is
            // returned. measurementTime must have a value, otherwise .Value throws.
            foreach (var item in key)
            {
                // A window whose start is later than its end wraps past midnight. For example,
                // 22:00–06:00 matches both 23:30 and 01:15.
                if (item.StartTime.Value.TimeOfDay > item.EndTime.Value.TimeOfDay)
                {
                    if ((measurementTime.Value.TimeOfDay >= item.StartTime.Value.TimeOfDay && measurementTime.Value.TimeOfDay <= Convert.ToDateTime("23:59:59").TimeOfDay)
                        || (measurementTime.Value.TimeOfDay >= Convert.ToDateTime("00:00:00").TimeOfDay && measurementTime.Value.TimeOfDay <= item.EndTime.Value.TimeOfDay))
                    {
                        durationSettingID = item.DeviceClassDurationSettingID;
                        break;
                    }
                }

                // Same-day window, inclusive at both ends. A wrapped window can never pass this
                // test because its start is later than its end, so it only matches through the
                // branch above.
                if (measurementTime.Value.TimeOfDay >= item.StartTime.Value.TimeOfDay && measurementTime.Value.TimeOfDay <= item.EndTime.Value.TimeOfDay)
                {
                    durationSettingID = item.DeviceClassDurationSettingID;
                    break;
                }
            }
            return durationSettingID;
        }

        /// <summary>
        /// GetStressLevelImage method gets the images for the stress level slider
        /// </summary>
        /// <param name="stressLevel">stressLevel</param>
        /// <returns>Image path of stress level images</returns>
        public static string GetStressLevelImage(double? stressLevel)
        {
            // Convert.ToString of a double? uses the current culture. 3.0 gives "3", but 2.5 or
            // null give "2.5" or "" and fall through to the default image.
            string stress = Convert.ToString(stressLevel);
            string imagePath = string.Empty;

            switch (stress)
            {
                case "0":
                    imagePath = @"/Images\Img_slider0.png";
                    break;
                case "1":
                    imagePath = @"/Images\Img_slider1.png";
                    break;
                case "2":
                    imagePath = @"/Images\Img_slider2.png";
                    break;
                case "3":
                    imagePath = @"/Images\Img_slider3.png";
                    break;
                case "4":
                    imagePath = @"/Images\Img_slider4.png";
                    break;
                case "5":
                    imagePath = @"/Images\Img_slider5.png";
                    break;
                case "6":
                    imagePath = @"/Images\Img_slider6.png";
                    break;
                case "7":
                    imagePath = @"/Images\Img_slider7.png";
                    break;
                case "8":
                    imagePath = @"/Images\Img_slider8.png";
                    break;
                case "9":
                    imagePath = @"/Images\Img_slider9.png";
                    break;
                default:
                    imagePath = @"/Images\Img_slider0.png";
                    break;
            }
            return imagePath;
        }

        /// <summary>
        /// GetDateDiff method returns number of days between two days
        /// </summary>
        /// <param name="FromDate">FromDate</param>
        /// <param name="ToDate">ToDate</param>
        /// <returns>No of Days</returns>
        public static int GetDateDiff(DateTime FromDate, DateTime ToDate)
        {
            // Both ends are cut to midnight first. A time of 23:00 on one day and 01:00 on the
            // next therefore gives 1.
            return Convert.ToInt32(ToDate.Date.Subtract(FromDate.Date).TotalDays);
        }

        /// <summary>
        /// Returns the date in the current culture's short date pattern without its year part
        /// </summary>
        public static string GetShortDayMonth(DateTime date)
        {
            string pattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            string dayMonthPattern = System.Text.RegularExpressions.Regex.Replace(pattern, @"[^dM]*y+[^dM]*", string.Empty);
            return date.ToString(dayMonthPattern);
        }

        /// <summary>
        /// GetFromDate method to get fromDate by subtracting given number of days from current date
        /// </summary>
        /// <param name="days">Days to be subtracted from current date</param>
        /// <returns>DateTime</returns>
        public static DateTime GetFromDate(int days, DateTime ToDate)
        {
            // The range includes both ends. With days = 7 and ToDate on day 14, the result is day
            // 8, and days 8 through 14 make seven days.
            return (ToDate.Date.AddDays(-(days - 1)));
        }

        /// <summary>
        /// GetFullImagePath method returns full image path by taking imageName and imageType as parameter.
        /// </summary>
        /// <param name="imageName">Name of the image</param>
        /// <param name="imageType">Type of image i.e. png,jpg</param>
        /// <returns></returns>
        public static string GetFullImagePath(string imageName, Enums.ImageType imageType = Enums.ImageType.png)
        {
            // deviceImagePath is concatenated directly, so it must end with a path separator.
            return GeneralDeclaration.deviceImagePath + imageName + "." + imageType.ToString();
        }

        /// <summary>
        /// GetSpecificChar method to repeat a specific char for given number of times.
        /// </summary>
        /// <param name="value">String value</param>
        /// <param name="occurence">Number of occurance of string value</param>
        /// <returns>string</returns>
        public static string GetSpecificChar(string value, int occurence)
        {
            string result = string.Empty;
            // Zero or a negative count returns an empty string.
            for (int i = 0; i < occurence; i++)
                result += value;
            return result;
        }
        #endregion


        #region Glucose

        /// <summary>
        /// GetMealTimingsBasedOnTime method gets the day duration for glucose by passing measurement time.
        /// </summary>
        /// <param name="measurementTime">Measurement time based on which Meal timing is judged</param>
        /// <returns>One of the GlucoseTimeBlocks enum value</returns>
        public static Enums.GlucoseTimeBlocks GetMealTimingsBasedOnTime(DateTime? measurementTime)
        {
            // Seconds are dropped, so 07:59:45 is tested as 07:59 against the inclusive block
            // bounds.
            TimeSpan measuredTime = new TimeSpan(measurementTime.Value.Hour, measurementTime.Value.Minute, 0);

            // Blocks are tested in meal order and the first match wins. A time outside every
            // configured block counts as Bedtime.
            if (measuredTime >= GeneralDeclaration.PreBreakfastStartTime && measuredTime <= GeneralDeclaration.PreBreakfastEndTime)
                return Enums.GlucoseTimeBlocks.Pre_Breakfast;
            else if (measuredTime >= GeneralDeclaration.PostBreakfastStartTime && measuredTime <= GeneralDeclaration.PostBreakfastEndTime)
                return Enums.GlucoseTimeBlocks.Post_Breakfast;

            else if (measuredTime >= GeneralDeclaration.PreLunchStartTime && measuredTime <= GeneralDeclaration.PreLunchEndTime)
                return Enums.GlucoseTimeBlocks.Pre_Lunch;
            else if (measuredTime >= GeneralDeclaration.PostLunchStartTime && measuredTime <= GeneralDeclaration.PostLunchEndTime)
                return Enums.GlucoseTimeBlocks.Post_Lunch;

            else if (measuredTime >= GeneralDeclaration.PreDinnerStartTime && measuredTime <= GeneralDeclaration.PreDinnerEndTime)
                return Enums.GlucoseTimeBlocks.Pre_Dinner;
            else if (measuredTime >= GeneralDeclaration.PostDinnerStartTime && measuredTime <= GeneralDeclaration.PostDinnerEndTime)
                return Enums.GlucoseTimeBlocks.Post_Dinner;

            else return Enums.GlucoseTimeBlocks.Bedtime;
        }

        /// <summary>
        /// GetEmptyStringForZeroOrNull method returns the value with specified format (zero for a null value)
        /// </summary>
        /// <param name="obj">Nullable decimal value to be formatted and returned as string</param>
        /// <param name="format">String format to be applied to value</param>
        /// <returns>String formatted value</returns>
        public static string GetEmptyStringForZeroOrNull(decimal? obj, string format, bool addper = false)
        {
            string strValue = "";
            if (obj == null)
                strValue = "0";

            // Convert.ToDecimal turns a null into 0, so a null is formatted like zero with the
            // same format string.
            strValue = Convert.ToDecimal(obj).ToString(format);
            // The " %" suffix is added only when addper is true.
            if (addper && strValue != "")
                strValue += " %";

            return strValue;
        }
        #endregion

        #region SugarData
        /// <summary>
        /// GetColorForGlucoseData method returns color of glucose based on the readings for each patient
        /// </summary>
        /// <param name="SugarLevelForSettingsUnit">Sugar leverl passed for getting color</param>
        /// <param name="unit">mmol/L or mg/dL</param>
        /// <returns>String of color</returns>
        public static string GetColorForGlucoseData(decimal SugarLevelForSettingsUnit, string unit)
        {
            string color = string.Empty;
            // Above TargetEnd gives red, TargetStart through TargetEnd inclusive gives green, and
            // below TargetStart gives orange. A unit matching neither name returns an empty
            // string.
            if (unit.Equals(Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl))
                    color = "#ff5555";
                else if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl))
                    color = "#55ca8a";
                else if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl))
                    color = "#FFA500";
            }
            else if (unit.Equals(Enums.GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // The mmol targets are parsed with the user's machine culture so that a stored
                // "5,5" reads correctly under a comma-decimal locale. The mg/dL targets are parsed
                // with the current culture.
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    color = "#ff5555";
                else if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol, GeneralDeclaration.UserMachineCultureInfo) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    color = "#55ca8a";
                else if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    color = "#FFA500";
            }
            return color;
        }

        /// <summary>
        /// GetGlucoseTargetsGrade method returns W.H.O grade of glucose based on the readings for each patient
        /// </summary>
        /// <param name="SugarLevelForSettingsUnit">Sugar leverl passed for getting color</param>
        /// <param name="unit">mmol/L or mg/dL</param>
        /// <returns>GlucoseTargetsGrade WHO Grade</returns>
        public static Enums.GlucoseTargetsGrade GetGlucoseTargetsGrade(decimal SugarLevelForSettingsUnit, string unit)
        {
            // AboveTarget is returned when the unit matches neither mg/dL nor mmol/L.
            Enums.GlucoseTargetsGrade whoGrade = Enums.GlucoseTargetsGrade.AboveTarget;
            if (unit.Equals(Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl))
                    whoGrade = Enums.GlucoseTargetsGrade.AboveTarget;
                else if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl))
                    whoGrade = Enums.GlucoseTargetsGrade.WithinTarget;
                else if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl))
                    whoGrade = Enums.GlucoseTargetsGrade.BelowTarget;
            }
            else if (unit.Equals(Enums.GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                if (SugarLevelForSettingsUnit > Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    whoGrade = Enums.GlucoseTargetsGrade.AboveTarget;
                else if (SugarLevelForSettingsUnit >= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol, GeneralDeclaration.UserMachineCultureInfo) && SugarLevelForSettingsUnit <= Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    whoGrade = Enums.GlucoseTargetsGrade.WithinTarget;
                else if (SugarLevelForSettingsUnit < Convert.ToDecimal(GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol, GeneralDeclaration.UserMachineCultureInfo))
                    whoGrade = Enums.GlucoseTargetsGrade.BelowTarget;
            }
            return whoGrade;
        }

        #endregion


        #region Dashboard
        /// <summary>
        /// GetFromDateAccordingTimePeriod
        /// </summary>
        /// <param name="duration">Duration</param>
        /// <param name="durationCount">durationCount</param>
        /// <returns>From date</returns>
        public static DateTime GetFromDateAccordingTimePeriod(Enums.TimeDuration duration, int durationCount = 1)
        {
            DateTime toDate = DateTime.Now;
            switch (duration)
            {
                case Enums.TimeDuration.Month: return toDate.AddMonths(-1 * durationCount);
                case Enums.TimeDuration.Week: return toDate.AddDays(-(7 * durationCount));
                case Enums.TimeDuration.Year: return toDate.AddYears(-1 * durationCount);
                // Any other duration returns now, which gives an empty range ending at the current
                // moment.
                default: return DateTime.Now;
            }
        }

        /// <summary>
        /// SetDates method set Global date variables
        /// </summary>
        /// <param name="dateSearchCriteria"></param>
        /// <param name="toDate"></param>
        /// <param name="fromDate"></param>
        public static void SetDates(Enums.DateSearchCriteria dateSearchCriteria, DateTime toDate, DateTime? fromDate = null)
        {
            if (dateSearchCriteria.ToString().Equals(Enums.DateSearchCriteria.Week.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                GeneralDeclaration.dateSearchCriteria = Enums.DateSearchCriteria.Week.ToString();
                GeneralDeclaration.iDays = GetDateDiff(toDate.AddDays(-7), toDate);
            }
            else if (dateSearchCriteria.ToString().Equals(Enums.DateSearchCriteria.Month.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                GeneralDeclaration.dateSearchCriteria = Enums.DateSearchCriteria.Month.ToString();
                // The day count follows the calendar, so a month back covers 28 to 31 days and a
                // year back covers 365 or 366.
                GeneralDeclaration.iDays = GetDateDiff(toDate.AddMonths(-1), toDate);
            }
            else if (dateSearchCriteria.ToString().Equals(Enums.DateSearchCriteria.Year.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                GeneralDeclaration.dateSearchCriteria = Enums.DateSearchCriteria.Year.ToString();
                GeneralDeclaration.iDays = GetDateDiff(toDate.AddYears(-1), toDate);
            }
            else if (dateSearchCriteria.ToString().Equals(Enums.DateSearchCriteria.SelectDate.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                GeneralDeclaration.dateSearchCriteria = Enums.DateSearchCriteria.SelectDate.ToString();
                // One is added so that both the start and the end day are counted.
                // Convert.ToDateTime on a null fromDate yields DateTime.MinValue, which produces a
                // very large count.
                GeneralDeclaration.iDays = GetDateDiff(Convert.ToDateTime(fromDate), Convert.ToDateTime(toDate)) + 1;
            }
        }
        #endregion

        #region SettingWindows

        public static bool CheckStringEquality(this string str1, string str2)
        {
            // Null counts as empty and both sides are trimmed before a case-insensitive compare,
            // so null, "" and "  " are all equal, and "None" equals " none ".
            return string.Equals(HelperMethods.ConvertToString(str1).Trim(), HelperMethods.ConvertToString(str2).Trim(), StringComparison.InvariantCultureIgnoreCase);  
        }
        /// <summary>
        /// CheckIfUserDetailsChanged method checks user details changed in edit mode
        /// </summary>
        /// <param name="patient">patient</param>
        /// <param name="patientDetail">patientDetail</param>
        /// <param name="operationMode">Add or edit mode</param>
        /// <returns>bool</returns>
        public static bool CheckIfUserDetailsChanged(Patient patient, Patient patientDetail, Enums.OperationMode operationMode)
        {
            Boolean isChanged = false;
            // This replaces a null DOB on the caller's object with MinValue, so the DOB comparison
            // below has a value on both sides.
            if (patient.DOB == null)
                patient.DOB = DateTime.MinValue;
            try
            {
                if (operationMode == Enums.OperationMode.Add)
                {
                    // Add mode counts as unchanged only while every field still holds its
                    // blank-form value. Gender 2 and an OnlineStorage of "None" are those blank
                    // values.
                    if (string.IsNullOrEmpty(patientDetail.FirstName)
                        && string.IsNullOrEmpty(patientDetail.LastName)
                        && (patientDetail.Gender == 2 && patientDetail.Gender != null)
                        && string.IsNullOrEmpty(patientDetail.Street)
                        && string.IsNullOrEmpty(patientDetail.City)
                        && string.IsNullOrEmpty(patientDetail.Zipcode)
                        && string.IsNullOrEmpty(patientDetail.UserLevel)
                        && HelperMethods.CheckStringEquality(patientDetail.OnlineStorage, "None")
                        && (patientDetail.DOB == DateTime.MinValue)
                        && (patientDetail.HeightFeet == 0)
                        && (patientDetail.HeightInch == 0)
                        && (patientDetail.HeightCm == 0)
                        && (patientDetail.UserRoles.Count(r => r.IsSelected == true) == 0))
                    {
                        isChanged = false;
                    }
                    else
                    {
                        isChanged = true;
                    }

                }
                else
                {
                    if (patientDetail != null)
                    {
                        // Gender.Value throws when either gender is null. The catch below logs the
                        // exception and rethrows it.
                        if ((HelperMethods.CheckStringEquality(patient.FirstName, patientDetail.FirstName))
                        && (HelperMethods.CheckStringEquality(patient.LastName, patientDetail.LastName))
                        && (patient.Gender.Value == patientDetail.Gender.Value)
                        && (HelperMethods.CheckStringEquality(patient.Street, patientDetail.Street))
                        && (HelperMethods.CheckStringEquality(patient.City, patientDetail.City))
                        && (HelperMethods.CheckStringEquality(patient.Zipcode, patientDetail.Zipcode))
                        && (HelperMethods.CheckStringEquality(patient.UserLevel, patientDetail.UserLevel))
                        && (HelperMethods.CheckStringEquality(patient.OnlineStorage, patientDetail.OnlineStorage))
                        && (patient.HeightFeet != null && patientDetail.HeightFeet != null)
                        && (patient.HeightInch != null && patientDetail.HeightInch != null)
                        && (patient.HeightCm != null && patientDetail.HeightCm != null)
                        && (patient.UserRoles.Count(r => r.IsSelected == true) == patientDetail.UserRoles.Count(r => r.IsSelected == true)))
                        {
                            // && binds tighter than ||. A DOB difference always counts, while feet
                            // and inches count only in Imperial format and centimetres only in
                            // metric.
                            if (!((patient.DOB == patientDetail.DOB)) || patient.HeightFeet != patientDetail.HeightFeet && HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat,"Imperial")
                              || patient.HeightCm != patientDetail.HeightCm && !HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial")
                              || patient.HeightInch != patientDetail.HeightInch && HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                            {
                                isChanged = true;
                            }

                            // Roles are compared position by position. patientDetail.UserRoles
                            // must be at least as long as patient.UserRoles.
                            for (var i = 0; i < patient.UserRoles.Count; i++)
                            {
                                if (patient.UserRoles[i].RoleId != patientDetail.UserRoles[i].RoleId)
                                {
                                    isChanged = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw;
            }
        }

        /// <summary>
        /// CheckIfBPSettingChanged method checks bp setting changed in edit mode
        /// </summary>
        /// <param name="devicesList">devicesList</param>
        /// <param name="UDList">userDevicesList</param>
        /// <param name="DeviceLists">Device Lists of bp</param>
        /// <param name="deviceClassDurationSettings">DeviceDurationSettings</param>
        /// <param name="currentDeviceClassDurationSettings">deviceClassDurationSettings even if changes are not made</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfBPSettingChanged(List<UserDevices> devicesList, List<UserDevices> UDList, List<int> DeviceLists, List<DeviceClassDurationSettings> deviceClassDurationSettings, List<DeviceClassDurationSettings> currentDeviceClassDurationSettings)
        {
            bool isChanged = false;
            try
            {
                // Device rows are compared by index, so both lists must be in the same order. A
                // row with a missing DeviceId or UserOnDevice counts as changed, but the loop
                // keeps running.
                if (devicesList != null && devicesList.Count == UDList.Count)
                {
                    int i = 0;
                    for (i = 0; i < devicesList.Count; i++)
                    {
                        if (devicesList[i].DeviceId != null && UDList[i].DeviceId != null && devicesList[i].UserOnDevice != null && UDList[i].UserOnDevice != null)
                        {
                            if ((devicesList[i].DeviceId != UDList[i].DeviceId)
                                || (devicesList[i].IsSelected != UDList[i].IsSelected)
                                || (devicesList[i].IsDefault != UDList[i].IsDefault)
                                || (devicesList[i].UserOnDevice != UDList[i].UserOnDevice))
                            {
                                isChanged = true;
                                break;
                            }
                        }
                        else
                        {
                            isChanged = true;
                        }

                    }
                }
                else
                {
                    isChanged = true;
                }

                // A different number of devices than the available device list also counts as a
                // change.
                if (devicesList.Count != DeviceLists.Count)
                {
                    isChanged = true;
                }

                // Check for Duration Settings
                DeviceClassDurationSettings item;
                foreach (DeviceClassDurationSettings iItem in deviceClassDurationSettings)
                {
                    // Durations are matched by name, ignoring case. Every edited duration must
                    // exist in the current list, otherwise item is null.
                    item = currentDeviceClassDurationSettings.Where(i => i.Duration.Equals(iItem.Duration, StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();
                    if ((item.StartTime.Value.TimeOfDay != iItem.StartTime.Value.TimeOfDay) ||
                        (item.EndTime.Value.TimeOfDay != iItem.EndTime.Value.TimeOfDay))
                    {
                        isChanged = true;
                        break;
                    }
                }

                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw;
            }
        }

        /// <summary>
        /// CheckIfGlucoseSettingChanged method checks glucose setting changed in edit mode
        /// </summary>
        /// <param name="devicesList">devicesList</param>
        /// <param name="UDList">userDevicesList</param>
        /// <param name="DeviceLists">Device Lists of glucose</param>
        /// <param name="deviceClassDurationSettings">DeviceDurationSettings</param>
        /// <param name="currentDeviceClassDurationSettings">deviceClassDurationSettings even if changes are not made</param>
        /// <param name="glucoseSettings">glucoseSettings</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfGlucoseSettingChanged(List<UserDevices> devicesList
            , List<UserDevices> UDList
            , List<int> DeviceLists
            , List<DeviceClassDurationSettings> deviceClassDurationSettings
            , List<DeviceClassDurationSettings> currentDeviceClassDurationSettings
            , GlucoseSettings glucoseSettings)
        {
            bool isChanged = false;
            try
            {
                if (devicesList != null && devicesList.Count == UDList.Count)
                {
                    int i = 0;
                    for (i = 0; i < devicesList.Count; i++)
                    {
                        if (devicesList[i].DeviceId != null && UDList[i].DeviceId != null && devicesList[i].UserOnDevice != null && UDList[i].UserOnDevice != null)
                        {
                            if ((devicesList[i].DeviceId != UDList[i].DeviceId)
                                || (devicesList[i].IsSelected != UDList[i].IsSelected)
                                || (devicesList[i].IsDefault != UDList[i].IsDefault)
                                || (devicesList[i].UserOnDevice != UDList[i].UserOnDevice))
                            {
                                isChanged = true;
                                break;
                            }
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                else
                {
                    isChanged = true;
                }

                if (devicesList.Count != DeviceLists.Count)
                {
                    isChanged = true;
                }

                // Check for Duration Settings
                DeviceClassDurationSettings item;

                foreach (DeviceClassDurationSettings iItem in deviceClassDurationSettings)
                {
                    // Unlike the BP check, the duration names here must match exactly, including
                    // case.
                    item = currentDeviceClassDurationSettings.Where(i => i.Duration == iItem.Duration).FirstOrDefault();
                    if ((item.StartTime.Value.TimeOfDay != iItem.StartTime.Value.TimeOfDay) ||
                        (item.EndTime.Value.TimeOfDay != iItem.EndTime.Value.TimeOfDay))
                    {
                        isChanged = true;
                        break;
                    }
                }

                // A change of display unit counts as a change on its own. Targets are compared
                // only in the unit that stays active.
                if (glucoseSettings.DisplayUnit.Equals(GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (glucoseSettings.DisplayUnit.Equals(Enums.GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (glucoseSettings.TargetStartValue_mgdl != GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mgdl || glucoseSettings.TargetEndValue_mgdl != GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mgdl)
                            isChanged = true;
                    }
                    else if (glucoseSettings.DisplayUnit.Equals(Enums.GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        if (glucoseSettings.TargetStartValue_mmol != GeneralDeclaration.GlucoseSettingForCurrentUser.TargetStartValue_mmol || glucoseSettings.TargetEndValue_mmol != GeneralDeclaration.GlucoseSettingForCurrentUser.TargetEndValue_mmol)
                            isChanged = true;
                    }
                }
                else
                {
                    isChanged = true;
                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw;
            }
        }

        /// <summary>
        /// CheckIfScaleDeviceSelectionChanged method checks scale settings changed in edit mode
        /// </summary>
        /// <param name="devicesList">devicesList</param>
        /// <param name="UDList">userDevicesList</param>
        /// <param name="DeviceLists">Device Lists</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfScaleDeviceSelectionChanged(List<UserDevices> devicesList, List<UserDevices> UDList, List<int> DeviceLists)
        {
            bool isChanged = false;

            try
            {
                if (devicesList != null && devicesList.Count == UDList.Count)
                {
                    for (int i = 0; i < devicesList.Count; i++)
                    {
                        if (devicesList[i].DeviceId != null && UDList[i].DeviceId != null
                            && devicesList[i].UserOnDevice != null && UDList[i].UserOnDevice != null)
                        {
                            if ((devicesList[i].DeviceId != UDList[i].DeviceId)
                                || (devicesList[i].IsSelected != UDList[i].IsSelected)
                                || (devicesList[i].IsDefault != UDList[i].IsDefault)
                                || (devicesList[i].UserOnDevice != UDList[i].UserOnDevice))
                            {
                                isChanged = true;
                                break;
                            }
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                else
                {
                    isChanged = true;
                }

                if (devicesList.Count != DeviceLists.Count)
                    isChanged = true;

                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw;
            }
        }

        /// <summary>
        /// CheckIfASSettingsChanged method checks Activity sensor changed in edit mode
        /// </summary>
        /// <param name="devicesList">devicesList</param>
        /// <param name="UDList">userDevicesList</param>
        /// <param name="DeviceLists">Device Lists</param>
        /// <param name="activitySensorSetting">activitySensorSetting</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfASSettingsChanged(List<UserDevices> devicesList, List<UserDevices> UDList, List<int> DeviceLists, ASSettings activitySensorSetting)
        {
            bool isChanged = false;
            try
            {
                if (devicesList != null && devicesList.Count == UDList.Count)
                {
                    for (int i = 0; i < devicesList.Count; i++)
                    {
                        if (devicesList[i].DeviceId != null && UDList[i].DeviceId != null
                            && devicesList[i].UserOnDevice != null && UDList[i].UserOnDevice != null)
                        {
                            if ((devicesList[i].DeviceId != UDList[i].DeviceId)
                                || (devicesList[i].IsSelected != UDList[i].IsSelected)
                                || (devicesList[i].IsDefault != UDList[i].IsDefault)
                                || (devicesList[i].UserOnDevice != UDList[i].UserOnDevice))
                            {
                                isChanged = true;
                                break;
                            }
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                else
                {
                    isChanged = true;
                }

                if (devicesList.Count != DeviceLists.Count)
                    isChanged = true;

                // Weights are compared after truncation to whole kilograms, so 70.9 and 70.1 count
                // as the same.
                if (!((activitySensorSetting.GoalSteps == GeneralDeclaration.ASSettingForCurrentUser.GoalSteps)
                    && ((int)activitySensorSetting.WeightKg == (int)GeneralDeclaration.ASSettingForCurrentUser.WeightKg)
                    && (activitySensorSetting.StrideRunCM == GeneralDeclaration.ASSettingForCurrentUser.StrideRunCM)
                    && (activitySensorSetting.StrideWalkCM == GeneralDeclaration.ASSettingForCurrentUser.StrideWalkCM)))
                    isChanged = true;

                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw;
            }
        }

        /// <summary>
        /// CheckIfSettingsChanged method checks common settings (date, time, language, metricformat) changed in edit mode
        /// </summary>
        /// <param name="setting">setting</param>
        /// <param name="settingDetail">settingDetail</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfSettingsChanged(Settings setting, Settings settingDetail)
        {
            Boolean isChanged = false;
            try
            {
                // If either setting is null, the result is "unchanged".
                if (setting != null && settingDetail != null)
                {
                    if (!HelperMethods.CheckStringEquality(setting.Language, settingDetail.Language)
                        || !HelperMethods.CheckStringEquality(setting.DateFormat, settingDetail.DateFormat)
                        || !HelperMethods.CheckStringEquality(setting.TimeFormat, settingDetail.TimeFormat)
                        || !HelperMethods.CheckStringEquality(setting.MetricFormat, settingDetail.MetricFormat)
                        || !HelperMethods.CheckStringEquality(setting.IsAutomaticUpdateCheck.ToString(), settingDetail.IsAutomaticUpdateCheck.ToString()))
                    {
                        isChanged = true;
                    }
                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// CheckIfBPMeasurementChanged method checks bp setting changed in edit mode
        /// </summary>
        /// <param name="measure">measure</param>
        /// <param name="measurement">measurement</param>
        /// <param name="operationMode">Add or edit BP Measurements</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfBPMeasurementChanged(Measurements measure, Measurements measurement, string operationMode)
        {
            Boolean isChanged = false;
            try
            {
                if (measure != null && measurement != null)
                {
                    // Check for New Manual Entry
                    if (HelperMethods.CheckStringEquality(operationMode, "Add"))
                    {
                        // A new entry counts as unchanged only while everything still holds its
                        // blank-form value: zero readings, MinValue date and time, IncludeInGraph
                        // on, and no comment.
                        if ((measurement.Systolic != null && measurement.Systolic == 0)
                               && (measurement.Diastolic != null && measurement.Diastolic == 0)
                               && (measurement.Pulse != null && measurement.Pulse == 0)
                               && (measurement.HeartRhythmDisturbance == false)
                               && (measurement.RestIndicator == false)
                               && (measurement.MeasurementDate != null && measurement.MeasurementDate == DateTime.MinValue)
                               && (measurement.MeasurementTime != null && measurement.MeasurementTime == DateTime.MinValue)
                               && (measurement.IncludeInGraph == true)
                               && string.IsNullOrEmpty(measurement.Comment))
                        {
                            isChanged = false;
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                    else
                    {
                        // Check for Existing Reading Modification
                        if ((measure.MeasurementDate != null && measurement.MeasurementDate != null)
                        && ((measure.MeasurementTime != null && measurement.MeasurementTime != null && measure.StressLevel != null && measurement.StressLevel != null && measure.IncludeInGraph == measurement.IncludeInGraph) && (measure.HeartRhythmDisturbance != null && measurement.HeartRhythmDisturbance != null)
                        && (measure.RestIndicator != null && measurement.RestIndicator != null) && HelperMethods.CheckStringEquality(measure.Comment, measurement.Comment)))
                        {
                            // Systolic, Diastolic and Pulse are read with .Value, so they must not
                            // be null at this point.
                            if (!((measure.MeasurementDate != measurement.MeasurementDate) ||
                                (measure.MeasurementTime.Value.TimeOfDay != measurement.MeasurementTime.Value.TimeOfDay) ||
                                (measure.StressLevel.Value != measurement.StressLevel.Value) ||
                                (measure.Systolic.Value != measurement.Systolic.Value) ||
                                (measure.Diastolic.Value != measurement.Diastolic.Value) ||
                                (measure.Pulse.Value != measurement.Pulse.Value) ||
                                (measure.HeartRhythmDisturbance.Value != measurement.HeartRhythmDisturbance.Value) ||
                                (measurement.RestIndicator.Value != measure.RestIndicator.Value)))
                            {
                                isChanged = false;
                            }
                            else
                            {
                                isChanged = true;
                            }
                        }

                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// CheckIfScaleMeasurementChanged method checks scale setting changed in edit mode
        /// </summary>
        /// <param name="measure">measure</param>
        /// <param name="measurement">measurement</param>
        /// <param name="operationMode">Add or Edit Scale Measurements</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfScaleMeasurementChanged(ScaleMeasurement measure, ScaleMeasurement measurement, string operationMode)
        {
            Boolean isChanged = false;
            try
            {
                if (measure != null && measurement != null)
                {
                    // Check for New Manual Entry
                    if (HelperMethods.CheckStringEquality(operationMode, "Add"))
                    {
                        if ((measurement.WeightKg == 0)
                            && (measurement.BodyFatPct == 0)
                            && (measurement.BodyFatPctUpper == 0)
                            && (measurement.BodyFatPctLower == 0)
                            && (measurement.WaterPct == 0)
                            && (measurement.MusclePct == 0)
                            && (measurement.MusclePctUpper == 0)
                            && (measurement.MusclePctLower == 0)
                            && (measurement.BoneMassKg == 0)
                            && (measurement.BMI == 0)
                            && (measurement.BMRKCal == 0)
                            && (measurement.AMRKCal == 0)
                            && (measurement.ActivityGrade == 0)
                            && (measurement.MeasurementDate == DateTime.MinValue)
                            && (measurement.MeasurementTime.TimeOfDay == DateTime.MinValue.TimeOfDay)
                            && (measurement.IncludeInGraph == true)
                            && (string.IsNullOrEmpty(measurement.Comment)))
                        {
                            isChanged = false;
                        }
                        else
                            isChanged = true;
                    }
                    else
                    {
                        // Check for Existing Reading Modification
                        if ((measure.MeasurementDate == measurement.MeasurementDate)
                        && (measure.MeasurementTime.TimeOfDay == measurement.MeasurementTime.TimeOfDay && measure.IncludeInGraph == measurement.IncludeInGraph)
                        && (measure.WeightKg != null && measurement.WeightKg != null)
                        && (measure.BodyFatPct != null && measurement.BodyFatPct != null)
                        && (measure.BodyFatPctUpper != null && measurement.BodyFatPctUpper != null)
                        && (measure.BodyFatPctLower != null && measurement.BodyFatPctLower != null)
                        && (measure.WaterPct != null && measurement.WaterPct != null)
                        && (measure.MusclePct != null && measurement.MusclePct != null)
                        && (measure.MusclePctUpper != null && measurement.MusclePctUpper != null)
                        && (measure.MusclePctLower != null && measurement.MusclePctLower != null)
                        && (measure.BoneMassKg != null && measurement.BoneMassKg != null)
                        && (measure.ActivityGrade == measurement.ActivityGrade)
                        && HelperMethods.CheckStringEquality(measure.Comment, measurement.Comment))
                        {
                            // Values are compared after rounding to one decimal, so 70.04 and
                            // 70.01 both become 70.0 and count as unchanged.
                            decimal MeasureWeightKg = Math.Round(measure.WeightKg.Value, 1);
                            decimal MeasurementWeightKg = Math.Round(measurement.WeightKg.Value, 1);
                            decimal MeasureBodyFatPct = Math.Round(measure.BodyFatPct.Value, 1);
                            decimal MeasurementBodyFatPct = Math.Round(measurement.BodyFatPct.Value, 1);
                            decimal MeasureBodyFatPctUpper = Math.Round(measure.BodyFatPctUpper.Value, 1);
                            decimal MeasurementBodyFatPctUpper = Math.Round(measurement.BodyFatPctUpper.Value, 1);
                            decimal MeasureBodyFatPctLower = Math.Round(measure.BodyFatPctLower.Value, 1);
                            decimal MeasurementBodyFatPctLower = Math.Round(measurement.BodyFatPctLower.Value, 1);
                            decimal MeasureWaterPct = Math.Round(measure.WaterPct.Value, 1);
                            decimal MeasurementWaterPct = Math.Round(measurement.WaterPct.Value, 1);
                            decimal MeasureMusclePct = Math.Round(measure.MusclePct.Value, 1);
                            decimal MeasurementMusslePct = Math.Round(measurement.MusclePct.Value, 1);
                            decimal MeasureMusclePctUpper = Math.Round(measure.MusclePctUpper.Value, 1);
                            decimal MeasurementMusslePctUpper = Math.Round(measurement.MusclePctUpper.Value, 1);
                            decimal MeasureMusclePctLower = Math.Round(measure.MusclePctLower.Value, 1);
                            decimal MeasurementMusslePctLower = Math.Round(measurement.MusclePctLower.Value, 1);
                            if (!(
                            (MeasureWeightKg != MeasurementWeightKg)
                            || (MeasureBodyFatPct != MeasurementBodyFatPct)
                            || (MeasureBodyFatPctUpper != MeasurementBodyFatPctUpper)
                            || (MeasureBodyFatPctLower != MeasurementBodyFatPctLower)
                            || (MeasureWaterPct != MeasurementWaterPct)
                            || (MeasureMusclePct != MeasurementMusslePct)
                            || (MeasureMusclePctUpper != MeasurementMusslePctUpper)
                            || (MeasureMusclePctLower != MeasurementMusslePctLower)
                            || (Math.Round(measure.BoneMassKg.Value, 1) != Math.Round(measurement.BoneMassKg.Value, 1))
                            || (measure.ActivityGrade != measurement.ActivityGrade)
                            ))
                            {
                                isChanged = false;
                            }
                            else
                            {
                                isChanged = true;
                            }
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// CheckIfMedicationChanged method checks mediaction setting changed in edit mode per object wise
        /// And not with database values to avoid database calls.
        /// </summary>
        /// <param name="medication">medication</param>
        /// <param name="medicationData">medicationData</param>
        /// <param name="operationMode">Operation Mode Add or Edit</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfMedicationChanged(Medication medication, Medication medicationData, string operationMode)
        {
            Boolean isChanged = false;
            try
            {
                if (medication != null && medicationData != null)
                {
                    // Modes other than Add and Edit leave isChanged false.
                    if (operationMode == Enums.OperationMode.Add.ToString())
                    {
                        if (string.IsNullOrEmpty(medicationData.MedicationName)
                            && (medicationData.Strength == 0)
                            && string.IsNullOrEmpty(medicationData.StrengthUnit)
                            && (medicationData.Dose == 0)
                            && string.IsNullOrEmpty(medicationData.DoseUnit)
                            && string.IsNullOrEmpty(medicationData.HowTaken)
                            && string.IsNullOrEmpty(medicationData.HowOftenTaken)
                            && string.IsNullOrEmpty(medicationData.ReasonForTaking)
                            && string.IsNullOrEmpty(medicationData.Note))
                        {
                            isChanged = false;
                        }
                        else
                            isChanged = true;
                    }
                    else if (operationMode == Enums.OperationMode.Edit.ToString())
                    {
                        if (!(HelperMethods.CheckStringEquality(medication.MedicationName, medicationData.MedicationName)
                           && (medication.Dose == medicationData.Dose)
                           && (medication.Strength == medicationData.Strength)
                           && HelperMethods.CheckStringEquality(medication.DoseUnit, medicationData.DoseUnit)
                           && HelperMethods.CheckStringEquality(medication.StrengthUnit, medicationData.StrengthUnit)
                           && HelperMethods.CheckStringEquality(medication.HowTaken, medicationData.HowTaken)
                           && HelperMethods.CheckStringEquality(medication.HowOftenTaken, medicationData.HowOftenTaken)
                           && HelperMethods.CheckStringEquality(medication.ReasonForTaking, medicationData.ReasonForTaking)
                           && HelperMethods.CheckStringEquality(medication.Note, medicationData.Note)))
                        {
                            isChanged = true;
                        }
                        else
                            isChanged = false;
                    }

                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// CheckIfASMeasurementChanged method checks activity sensor setting changed in edit mode
        /// </summary>
        /// <param name="measure">measure</param>
        /// <param name="asDetails">asDetails</param>
        /// <param name="operationMode">operationMode Add mode or Edit mode</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfASMeasurementChanged(ASMeasurementDetails measure, ASMeasurementDetails asDetails, string operationMode)
        {
            Boolean isChanged = false;
            try
            {
                // Check for New Manual Entry
                if (HelperMethods.CheckStringEquality(operationMode, "Add"))
                {
                    if ((asDetails.MeasurementDate == DateTime.MinValue)
                        && (asDetails.MeasurementTime == DateTime.MinValue)
                        && (asDetails.NormalDuration == 0)
                        && (asDetails.IntensiveDuration == 0)
                        && (asDetails.StepRun == 0)
                        && (asDetails.StepWalked == 0)
                        && (asDetails.IncludeInGraph == true)
                        && string.IsNullOrEmpty(asDetails.Comment))
                    {
                        isChanged = false;
                    }
                    else
                        isChanged = true;
                }
                else
                {
                    // Check for Existing Reading Modification
                    if (measure != null && asDetails != null)
                    {
                        // Both the normal and the intensive duration must match. The
                        // durations are read with .Value, so neither may be null.
                        if (measure.MeasurementDate == asDetails.MeasurementDate
                        && (measure.MeasurementTime.Value.TimeOfDay == asDetails.MeasurementTime.Value.TimeOfDay
                        && ((measure.NormalDuration.Value == asDetails.NormalDuration.Value)
                        && (measure.IntensiveDuration.Value == asDetails.IntensiveDuration.Value)))
                        && (measure.IncludeInGraph == asDetails.IncludeInGraph)
                        && (measure.StepWalked == asDetails.StepWalked && measure.StepRun == asDetails.StepRun)
                        && HelperMethods.CheckStringEquality(measure.Comment, asDetails.Comment))
                        {
                            isChanged = false;
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// CheckIfGlucoseMeasurementChanged method checks glucose setting changed in edit mode
        /// </summary>
        /// <param name="measure">measure</param>
        /// <param name="measurement">measurement</param>
        /// <param name="operationMode">operationMode Add mode or Edit mode</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfGlucoseMeasurementChanged(GlucoseMeasurement measure, GlucoseMeasurement measurement, string operationMode)
        {
            Boolean isChanged = false;
            try
            {
                // Check for New Manual Entry
                if (HelperMethods.CheckStringEquality(operationMode, "Add"))
                {
                    // The unit must still equal the user's display unit for a new entry to count
                    // as blank.
                    if (measurement.MeasurementDate == DateTime.MinValue && measurement.MeasurementTime == DateTime.MinValue
                        && measurement.SugarLevelMgDL == 0 && measurement.SugarLevelMMOLL == 0 && measurement.Marking == 0
                        && measurement.Unit == GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit
                        && measurement.DeviceClassDurationSettingId == 0 && measurement.IncludeInGraph == true
                        && string.IsNullOrEmpty(measurement.Comment))
                        isChanged = false;
                    else
                        isChanged = true;
                }
                else
                {
                    // Check for Existing Reading Modification
                    if (measure != null && measurement != null)
                    {
                        // Sugar levels are compared as truncated integers, and a match in either
                        // unit is enough. For example, 5.4 and 5.9 mmol/L both become 5.
                        if ((measure.MeasurementDate == measurement.MeasurementDate)
                        && (measure.MeasurementTime.TimeOfDay == measurement.MeasurementTime.TimeOfDay)
                        && ((int)measure.SugarLevelMgDL == (int)measurement.SugarLevelMgDL || (int)measure.SugarLevelMMOLL == (int)measurement.SugarLevelMMOLL)
                        && (measure.IncludeInGraph == measurement.IncludeInGraph && measure.DeviceClassDurationSettingId == measurement.DeviceClassDurationSettingId && measure.Marking == measurement.Marking)
                        && HelperMethods.CheckStringEquality(measure.Comment, measurement.Comment))
                        {
                            isChanged = false;
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// CheckIfTargetWeightChanged method checks target weight changed in edit mode
        /// </summary>
        /// <param name="weight">weight</param>
        /// <param name="targetWeight">targetWeight</param>
        /// <param name="operationMode">operationMode Add mode or Edit mode</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfTargetWeightChanged(UserTargetWeight weight, UserTargetWeight targetWeight, string operationMode)
        {
            Boolean isChanged = false;
            try
            {
                // Check for New Manual Entry
                if (weight != null && targetWeight != null)
                {
                    if (HelperMethods.CheckStringEquality(operationMode, "Add"))
                    {
                        // A blank target starts today. A form left open past midnight therefore
                        // reads as changed.
                        if (targetWeight.TargetDate == DateTime.MinValue && (targetWeight.TargetStartDate.Date == System.DateTime.Now.Date && targetWeight.TargetWeightKg == 0 && targetWeight.CurrentWeightKg == 0)
                        && string.IsNullOrEmpty(targetWeight.Comment))
                            isChanged = false;
                        else
                            isChanged = true;
                    }
                    else
                    {
                        // Check for Existing Reading Modification
                        if (HelperMethods.CheckStringEquality(weight.Comment, targetWeight.Comment))
                        {
                            isChanged = false;
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// CheckIfWHRChanged method checks WHR changed or not in edit mode
        /// </summary>
        /// <param name="whr">Existing WHR Details</param>
        /// <param name="userWHR">Changed WHR Details</param>
        /// <param name="operationMode">Add or edit</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfWHRChanged(UserWHRManagement whr, UserWHRManagement userWHR, string operationMode)
        {
            Boolean isChanged = false;
            try
            {
                // Check for New Manual Entry
                if (whr != null && userWHR != null)
                {
                    if (HelperMethods.CheckStringEquality(operationMode, "Add"))
                    {
                        if (userWHR.MeasurementDate == DateTime.MinValue && userWHR.MeasurementTime == DateTime.MinValue
                        && userWHR.WaistCircumferenceCm == 0 && userWHR.HipCircumferenceCm == 0
                        && userWHR.WHR == 0 && string.IsNullOrEmpty(userWHR.Comment))
                        {
                            isChanged = false;
                        }
                        else
                            isChanged = true;
                    }
                    else
                    {
                        // Check for Existing Reading Modification
                        if (HelperMethods.CheckStringEquality(whr.Comment, userWHR.Comment))
                        {
                            isChanged = false;
                        }
                        else
                        {
                            isChanged = true;
                        }
                    }
                }
                return isChanged;
            }
            catch (Exception ex)
            {
                ApplicationErrorLog(GeneralDeclaration.applicationErrorLogFileName, ex);
                throw ex;
            }
        }

        /// <summary>
        /// CheckIfMedicationRefChanged method checks for changes in Medication History (For selecting all medication)
        /// </summary>
        /// <param name="originalMedication">Original medication list</param>
        /// <param name="changedMedication">Changed medication list</param>
        /// <returns>bool for setting changed or not</returns>
        public static bool CheckIfMedicationRefChanged(List<Medication> originalMedication, List<Medication> changedMedication)
        {
            bool isChanged = false;
            // The counts of checked items are compared first. After that, each original medication
            // must have an entry with the same MedicationId in changedMedication, otherwise med is
            // null.
            if (originalMedication.Where(t => t.IsChecked == true).ToList().Count != changedMedication.Where(t => t.IsChecked == true).ToList().Count)
                isChanged = true;
            else
            {
                Boolean isFound = false;
                foreach (Medication m in originalMedication)
                {
                    Medication med = changedMedication.Where(t => t.MedicationId == m.MedicationId).FirstOrDefault();
                    if (med.DoseDisplayValueOnly != m.DoseDisplayValueOnly
                        || med.HowOftenTaken != m.HowOftenTaken)
                    {
                        isFound = true;
                        break;
                    }
                }
                if (isFound == false)
                {
                    isChanged = false;
                }
                else
                {
                    isChanged = true;
                }
            }
            return isChanged;
        }
        #endregion



        #region Other Stuff

        /// <summary>
        /// WriteLog method is kept for device log statements; it currently writes nothing.
        /// </summary>
        /// <param name="message">An argument of type string</param>
        public static void WriteLog(string message)
        {
            try
            {
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// GetTimeSpanFromSliderValues method converts slider value to timespan.
        /// </summary>
        /// <param name="value">slider value</param>
        /// <returns>Returns timespan</returns>
        public static TimeSpan GetTimeSpanFromSliderValues(double value)
        {
            // The slider value counts minutes since midnight, so 615 gives 10:15. Convert.ToInt32
            // rounds to even, so 614.5 becomes 614.
            int hours = Convert.ToInt32(value) / 60;
            int minutes = Convert.ToInt32(value) % 60;
            TimeSpan t = new TimeSpan(hours, minutes, 0);
            return t;
        }

        /// <summary>
        /// GetSliderValuesFromTimeSpan method converts TimeSpan value to double.
        /// </summary>
        /// <param name="time">time</param>
        /// <returns>Returns double</returns>
        public static double GetSliderValuesFromTimeSpan(TimeSpan time)
        {
            // Days and seconds are dropped. Only the hours and minutes of the time-of-day are
            // kept.
            return time.Hours * 60 + time.Minutes;
        }

        /// <summary>
        /// GetDurationForGlucoseMeasurements method.
        /// </summary>
        /// <param name="deviceClassDurationId">deviceClassDurationId</param>
        /// <param name="marking">marking</param>
        /// <returns>Returns Day Duration based on measurement type like normal or post meal</returns>
        public static Enums.GlucoseTimeBlocks GetDurationForGlucoseMeasurements(int deviceClassDurationId, int marking)
        {
            string glucoseDuration;
            // An unknown id gives an empty duration and therefore Bedtime. Any marking other than
            // Post counts as pre-meal.
            glucoseDuration = GeneralDeclaration.DurationSettingsForCurrentUser.Where(data => data.DeviceClassDurationSettingID == deviceClassDurationId).Select(data => data.Duration).FirstOrDefault() ?? string.Empty;
            if (glucoseDuration.Equals(Enums.SettingsGlucoseTimeBlocks.Breakfast.ToString()) && marking !=Convert.ToInt32(Enums.GlucoseMealTiming.Post))
                return Enums.GlucoseTimeBlocks.Pre_Breakfast;
            else if (glucoseDuration.Equals(Enums.SettingsGlucoseTimeBlocks.Breakfast.ToString()) && Convert.ToInt32(marking ) == Convert.ToInt32(Enums.GlucoseMealTiming.Post))
                return Enums.GlucoseTimeBlocks.Post_Breakfast;
            else if (glucoseDuration.Equals(Enums.SettingsGlucoseTimeBlocks.Lunch.ToString()) && marking != Convert.ToInt32(Enums.GlucoseMealTiming.Post))
                return Enums.GlucoseTimeBlocks.Pre_Lunch;
            else if (glucoseDuration.Equals(Enums.SettingsGlucoseTimeBlocks.Lunch.ToString()) && Convert.ToInt32(marking) == Convert.ToInt32(Enums.GlucoseMealTiming.Post))
                return Enums.GlucoseTimeBlocks.Post_Lunch;
            else if (glucoseDuration.Equals(Enums.SettingsGlucoseTimeBlocks.Dinner.ToString()) && marking != Convert.ToInt32(Enums.GlucoseMealTiming.Post))
                return Enums.GlucoseTimeBlocks.Pre_Dinner;
            else if (glucoseDuration.Equals(Enums.SettingsGlucoseTimeBlocks.Dinner.ToString()) && Convert.ToInt32(marking) == Convert.ToInt32(Enums.GlucoseMealTiming.Post))
                return Enums.GlucoseTimeBlocks.Post_Dinner;
            else return Enums.GlucoseTimeBlocks.Bedtime;
        }

        /// <summary>
        /// GetIdealWeightFromHeight method used to get the ideal weight range based on the height using BMI scale.
        /// </summary>
        /// <param name="HeightInCM"></param>
        public static void GetIdealWeightFromHeight(int HeightInCM)
        {
            GeneralDeclaration.idealWeightDictionary = new Dictionary<Enums.WeightType, List<double>>();
            // This is the height in metres squared. 175 cm gives 1.75 × 1.75 = 3.0625, and an
            // upper BMI bound of 30 then gives 91.875 kg.
            decimal helpValue = (Convert.ToDecimal(HeightInCM) / 100) * (Convert.ToDecimal(HeightInCM) / 100);
            decimal obesityValue = Convert.ToDecimal(GeneralDeclaration.BMIRangeDictionary[Enums.BMI.Obesity][1]) * helpValue;
            // No band can fall below 5 kg. Once a bound reaches 5, it is clamped and no lower
            // bands are added.
            if (obesityValue <= 5)
            {
                obesityValue = 5;
                // Each band is stored as [upper, lower]. The band above supplies the upper bound,
                // and 200 kg caps obesity.
                GeneralDeclaration.idealWeightDictionary.Add(Enums.WeightType.Obesity, GetLowerAndUpperWeightValues(200, obesityValue));
            }
            else
            {
                GeneralDeclaration.idealWeightDictionary.Add(Enums.WeightType.Obesity, GetLowerAndUpperWeightValues(200, obesityValue));
                decimal overWeightValue = Convert.ToDecimal(GeneralDeclaration.BMIRangeDictionary[Enums.BMI.Overweight][1]) * helpValue;
                if (overWeightValue <= 5)
                {
                    overWeightValue = 5;
                    GeneralDeclaration.idealWeightDictionary.Add(Enums.WeightType.OverWeight, GetLowerAndUpperWeightValues(obesityValue, overWeightValue));
                }
                else
                {
                    GeneralDeclaration.idealWeightDictionary.Add(Enums.WeightType.OverWeight, GetLowerAndUpperWeightValues(obesityValue, overWeightValue));
                    decimal normalWeightValue = Convert.ToDecimal(GeneralDeclaration.BMIRangeDictionary[Enums.BMI.Normalweight][1]) * helpValue;
                    if (normalWeightValue <= 5)
                    {
                        normalWeightValue = 5;
                        GeneralDeclaration.idealWeightDictionary.Add(Enums.WeightType.NormalWeight, GetLowerAndUpperWeightValues(overWeightValue, normalWeightValue));
                    }
                    else
                    {
                        GeneralDeclaration.idealWeightDictionary.Add(Enums.WeightType.NormalWeight, GetLowerAndUpperWeightValues(overWeightValue, normalWeightValue));
                        GeneralDeclaration.idealWeightDictionary.Add(Enums.WeightType.UnderWeight, GetLowerAndUpperWeightValues(normalWeightValue, 5));
                    }
                }
            }
        }

        /// <summary>
        /// GetLowerAndUpperWeightValues method used to get the ideal weight range in Metric or Imperial based on the patient setting.
        /// </summary>
        /// <param name="upperValue"></param>
        /// <param name="lowerValue"></param>
        /// <returns></returns>
        public static List<double> GetLowerAndUpperWeightValues(decimal upperValue, decimal lowerValue)
        {
            List<double> values = new List<double>();
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                // The 200 kg cap and the 5 kg floor map to fixed 441 and 11 lb. All other bounds
                // are multiplied by 2.20462.
                upperValue = (upperValue == 200 ? 441 : upperValue*new decimal(2.20462));
                lowerValue = (lowerValue == 5 ? 11 : lowerValue * new decimal(2.20462));
            }
            values.Add(Convert.ToDouble(upperValue));
            values.Add(Convert.ToDouble(lowerValue));
            return values;
        }

        /// <summary>
        /// GetWeightColor method used to get the weight color for each patient from the ideal weight range
        /// </summary>
        /// <param name="weight"></param>
        /// <returns></returns>
        public static string GetWeightColor(double weight)
        {
            Enums.WeightType type = Enums.WeightType.NormalWeight;
            foreach (KeyValuePair<Enums.WeightType, List<double>> item in GeneralDeclaration.idealWeightDictionary)
            {
                // Bands are inclusive at both ends. A weight on a shared bound takes the first
                // band found. A weight outside every band stays NormalWeight.
                if (weight >= item.Value[1] && weight <= item.Value[0])
                {
                    type = item.Key;
                    break;
                }
            }
            switch (type)
            {
                case Enums.WeightType.Obesity:
                    return "#E40114";
                case Enums.WeightType.OverWeight:
                    return "#F6B42E";
                case Enums.WeightType.NormalWeight:
                    return "#39A937";
                case Enums.WeightType.UnderWeight:
                    return "#9EA5CF";
                default: return "#39A937";
            }
        }

        /// <summary>
        /// GetSpecificLengthString method used to get the string of specific length based on the sting length passed.
        /// </summary>
        /// <param name="inStr">inStr</param>
        /// <param name="len">len</param>
        /// <param name="strToAppend">strToAppend</param>
        /// <returns>string</returns>
        public static string GetSpecificLengthString(string inStr, int len = 16, string strToAppend = "...")
        {
            // The cut keeps len characters and then appends the suffix. With the defaults, a
            // 20-character string becomes 16 characters plus "...". A null inStr throws.
            if (inStr.Length > len)
            {
                string retStr = inStr.Substring(0, len);
                return (retStr + strToAppend);
            }
            else
                return (inStr);
        }

        /// <summary>
        /// CheckIfDeviceDriversInstalled method to check if device drivers has been installed or not.
        /// </summary>
        /// <param name="registryName">registryName</param>
        /// <returns>bool for setting installed or not</returns>
        public static bool CheckIfDeviceDriversInstalled(string registryName = "PL-2303 USB-to-Serial")
        {
            const string subkey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subkey))
            {
                // Each uninstall entry is scanned, and the first entry whose DisplayName matches
                // exactly, including case, returns true.
                foreach (string skName in key.GetSubKeyNames())
                {
                    using (RegistryKey sk = key.OpenSubKey(skName))
                    {
                        object objDisplayName = sk.GetValue("DisplayName");

                        if (objDisplayName != null)
                        {
                            if (objDisplayName.ToString() == registryName)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// CheckForInvalidSugerLevel method to check if the sugar value is valid or not.
        /// </summary>
        /// <param name="sugerLevel"></param>
        /// <param name="glucoseUnit"></param>
        /// <returns></returns>
        public static bool CheckForInvalidSugerLevel(decimal sugerLevel, Enums.GlucoseUnit glucoseUnit)
        {
            if (glucoseUnit == Enums.GlucoseUnit.mg_dL)
            {
                // The limits themselves count as invalid, because both comparisons are inclusive.
                if (sugerLevel >= (decimal)GeneralDeclaration.glucoseMgDlMaxValue || sugerLevel <= (decimal)GeneralDeclaration.glucoseMgDlMinValue)
                    return true;
            }
            else
            {
                if (sugerLevel >= GeneralDeclaration.glucoseMmolMaxValue || sugerLevel <= GeneralDeclaration.glucoseMmolMinValue)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// IsValidSearchCriteria method to check if valid Search Criteria is given in Multi-User Data Query or not
        /// </summary>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <returns></returns>
        public static bool IsValidSearchCriteria(DateTime fromDate, DateTime toDate)
        {
            // Valid while fromDate is no earlier than one year before toDate plus one day, which
            // keeps the inclusive span within a year.
            DateTime ToDate = toDate.AddYears(-1);
            ToDate = ToDate.AddDays(1);
            if (ToDate.Date <= fromDate.Date)
                return true;
            else return false;
        }

        /// <summary>
        /// CheckValidProlificDeviceDrivers method to check if device drivers has been installed or not with certain Driver Version
        /// </summary>
        /// <param name="registryName"></param>
        /// <param name="driverVersion"></param>
        /// <returns></returns>
        public static Enums.ProlificDriverVersionCheck CheckValidProlificDeviceDrivers(string registryName = "Prolific USB-to-Serial Comm Port", string driverVersion = "3.3.11.152")
        {
            Enums.ProlificDriverVersionCheck result = Enums.ProlificDriverVersionCheck.CorrectVersion;

            const string subkey = @"SYSTEM\CurrentControlSet\Control\Class\{4d36e978-e325-11ce-bfc1-08002be10318}";
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subkey))
            {
                foreach (string skName in key.GetSubKeyNames())
                {
                    // Only the subkeys other than "Properties" are examined for a driver entry.
                    if (skName != "Properties")
                    {
                        using (RegistryKey sk = key.OpenSubKey(skName))
                        {
                            object objDisplayName = sk.GetValue("DriverDesc");
                            object objDisplayVersion = sk.GetValue("DriverVersion");

                            if (objDisplayName != null)
                            {
                                if (objDisplayName.ToString() == registryName)
                                {
                                    // A matching device with no DriverVersion value counts as
                                    // correct. If no device matches at all, CorrectVersion is
                                    // returned.
                                    if (objDisplayVersion != null && objDisplayVersion.ToString() != driverVersion)
                                    {
                                        result = Enums.ProlificDriverVersionCheck.WrongVersion;
                                        return result;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion
    }
}
