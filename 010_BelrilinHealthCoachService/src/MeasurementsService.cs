/*
 * Wraps a measurements repository for a patient's readings (systolic, diastolic, pulse) and turns
 * the fetched rows into chart data. Each method builds its own MeasurementsRepository, so calls
 * share no instance state; the only shared input is the static slot list in GeneralDeclaration,
 * which limits which time periods reach the graphs. The analysis methods fetch one date range,
 * split it by TimePeriod through list extension methods, and reduce each part with a per-period
 * averaging extension. PrepareDataForPieChart then works on ChartData that already carries a
 * grade, and GetChartTooltipData maps single readings into tooltip rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Data;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Enums;


namespace Belrilin.HealthCoach.Service
{
    public class MeasurementsService
    {
        public List<Measurements> SelectMeasurements()
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.SelectMeasurements();
        }
        public List<Measurements> SelectMeasurementsByPatientId(int patientId)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.SelectMeasurementsByPatientId(patientId);
        }
        public List<Measurements> SelectMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.SelectMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);
        }
        public List<DateTime> SelectMeasurementDatesByPatientId(int patientId, bool includeInGraph)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.SelectMeasurementDatesByPatientId(patientId, includeInGraph);
        }

        /// <summary>
        /// Returns four lists, one per period, or null when nothing in the range is marked for the
        /// graph or every configured period comes out empty.
        /// </summary>
        public List<List<ChartData>> SelectMeasurementsByPatientIdForDistributedAnalysis(int patientId, DateTime startDate, DateTime endDate)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            var list = oMeasurementsRepository.SelectMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);
            // The IncludeInGraph test only decides whether to go on; the period lists below are
            // taken from the whole fetched list, not just the graph-marked rows.
            if (list == null || !list.Any(m => m.IncludeInGraph)) return null;
            List<List<ChartData>> measurementss = new List<List<ChartData>>();
            // A period missing from bloodPresureSearchTimeSlots gets an empty list instead of
            // being filtered, so it still holds its place in the result.
            var morningList = GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Morning) ? list.SelectMeasurementsByFilterCriteria(TimePeriod.Morning) : new List<Measurements>();
            var dayTimeList = GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Daytime) ? list.SelectMeasurementsByFilterCriteria(TimePeriod.Daytime) : new List<Measurements>();
            var eveningList = GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Evening) ? list.SelectMeasurementsByFilterCriteria(TimePeriod.Evening) : new List<Measurements>();
            var nightList = GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(TimePeriod.Night) ? list.SelectMeasurementsByFilterCriteria(TimePeriod.Night) : new List<Measurements>();
            if (morningList.Count == 0 && dayTimeList.Count == 0 && eveningList.Count == 0 && nightList.Count == 0) return null;
            // Positions 0 to 3 always hold Morning, Daytime, Evening and Night in that order, even
            // when a period's list is empty.
            measurementss.Add(morningList.GetAverageMeasurementsByDayForDistributedAnalysis(TimePeriod.Morning));
            measurementss.Add(dayTimeList.GetAverageMeasurementsByDayForDistributedAnalysis(TimePeriod.Daytime));
            measurementss.Add(eveningList.GetAverageMeasurementsByDayForDistributedAnalysis(TimePeriod.Evening));
            measurementss.Add(nightList.GetAverageMeasurementsByDayForDistributedAnalysis(TimePeriod.Night));
            return measurementss;
        }
        /// <summary>
        /// Returns four lists in the order Morning, Daytime, Evening, Night, or null when the
        /// repository gives null or no rows; the parameters take isNight before isEvening, unlike
        /// the output order.
        /// </summary>
        public List<List<Measurements>> SelectMeasurementsByPatientIdAndFiltersForAverage(int patientId, DateTime startDate, DateTime endDate, bool isMorning, bool isDayTime, bool isNight, bool isEvening)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            List<Measurements> list = oMeasurementsRepository.SelectMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);
            if (list == null || list.Count == 0) return null;
            List<List<Measurements>> measurementss = new List<List<Measurements>>();
            List<DateTime> dates = new List<DateTime>();
            // Both ends are included and each step adds one day to startDate while keeping its
            // time of day, so a start and end three days apart give four dates; a start after the
            // end gives none.
            for (DateTime date = startDate; date <= endDate; date = date.AddDays(1))
            {
                dates.Add(date);
            }
            // Passing no period flags means all four periods, not none.
            if (!isMorning && !isDayTime && !isEvening && !isNight)
            {
                isMorning = isDayTime = isEvening = isNight = true;
            }
            var morningList = isMorning ? list.SelectMeasurementsByFilterCriteria(TimePeriod.Morning) : new List<Measurements>();
            var dayTimeList = isDayTime ? list.SelectMeasurementsByFilterCriteria(TimePeriod.Daytime) : new List<Measurements>();
            var eveningList = isEvening ? list.SelectMeasurementsByFilterCriteria(TimePeriod.Evening) : new List<Measurements>();
            var nightList = isNight ? list.SelectMeasurementsByFilterCriteria(TimePeriod.Night) : new List<Measurements>();
            measurementss.Add(morningList.GetAverageDataByTime(dates, TimePeriod.Morning));
            measurementss.Add(dayTimeList.GetAverageDataByTime(dates, TimePeriod.Daytime));
            measurementss.Add(eveningList.GetAverageDataByTime(dates, TimePeriod.Evening));
            measurementss.Add(nightList.GetAverageDataByTime(dates, TimePeriod.Night));
            return measurementss;
        }
        public List<Measurements> SelectMeasurementsByPatientIdAndFilters(int patientId, DateTime startDate, DateTime endDate, bool isMorning = false, bool isDayTime = false, bool isNight = false, bool isEvening = false)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();

            // The whole range is fetched and then sorted by MeasurementDate alone; OrderBy is a
            // stable sort, so rows with the same date keep the repository's order.
            List<Measurements> list = oMeasurementsRepository.SelectMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);

            // return list and order by measurement date
            return list.OrderBy(a => a.MeasurementDate).ToList();
        }

        public List<ChartData> SelectMeasurementsByPatientIdAndFiltersForChart(int patientId, DateTime startDate, DateTime endDate)
        {

            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            List<Measurements> list = oMeasurementsRepository.SelectMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);

            // Null here means no row in the range is marked IncludeInGraph; an empty list is never
            // returned at this step.
            if (list == null || list.Count(m => m.IncludeInGraph) == 0)
                return null;

            List<ChartData> chartData = new List<ChartData>();

            // Keeps rows that are both graph-marked and in a configured period, so this list can
            // be empty even after the check above and is still passed on to
            // GetAverageMeasurementsByDay.
            list = list.Where(m => m.IncludeInGraph && GeneralDeclaration.bloodPresureSearchTimeSlots.Contains(m.TimePeriod)).ToList();

            chartData = list.GetAverageMeasurementsByDay();

            return chartData;
        }
        public Measurements SelectLastMeasurementsByPatientId(int patientId)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.SelectLastMeasurementsByPatientId(patientId);
        }

        public List<Measurements> GenerateAverageData(int patientId)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.GenerateAverageData(patientId);
        }

        /// <summary>
        /// Forwards the whole list in one repository call and returns its integer result unchanged.
        /// </summary>
        public int InsertMeasurements(List<Measurements> measurements)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.InsertMeasurements(measurements);
        }
        /// <summary>
        /// Forwards to the repository's manual insert; insertMedicine defaults to false and is
        /// passed through as given.
        /// </summary>
        public string InsertMeasurementsSingle(Measurements measurements, bool insertMedicine = false)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.InsertMeasurementsManual(measurements, insertMedicine);
        }

        public int UpdateMeasurementById(Measurements measurements)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.UpdateMeasurementById(measurements);
        }

        public string UpdateMeasurements(Measurements measurements)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.UpdateMeasurements(measurements);
        }



        /// <summary>
        /// The three delete methods forward to the repository and return its integer result; this
        /// one takes only the patient id.
        /// </summary>
        public int DeleteAllMeasurements(int patientId)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.DeleteAllMeasurements(patientId);
        }

        public int DeleteMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.DeleteMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);
        }

        public int DeleteSelectedMeasurements(List<int> measurementsId)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            return oMeasurementsRepository.DeleteSelectedMeasurements(measurementsId);
        }
        /// <summary>
        /// Divides the chart area of the diagram according to the standard colours
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public List<ChartData> PrepareDataForPieChart(List<ChartData> source)
        {
            //First, assign correct series color depending upon systolic and diastolic
            foreach (ChartData data in source)
            {
                // Writes SeriesColor into the caller's own items, so the source list is changed in
                // place; Grade is not set here and must already be set on each item for the
                // grouping below.
                data.SeriesColor = HelperMethods.GetChartAreaColor((double)data.Systolic, (double)data.Diastolic);
            }
            //Allocate series dynamically
            List<ChartData> chartAreaData = new List<ChartData>();

            //First grade
            chartAreaData.Add(new ChartData() { Grade = WHOGrade.Grade3, SeriesColor = "#aaff0000" });//red color
            chartAreaData.Add(new ChartData() { Grade = WHOGrade.Grade2, SeriesColor = "#aaffc000" }); //orange
            chartAreaData.Add(new ChartData() { Grade = WHOGrade.Grade1, SeriesColor = "#aaffff00" }); //yellow
            // HighNormal, Normal and Optimum share one colour string, while the three numbered
            // grades each get their own.
            chartAreaData.Add(new ChartData() { Grade = WHOGrade.HighNormal, SeriesColor = "#aa00b050" });//green
            chartAreaData.Add(new ChartData() { Grade = WHOGrade.Normal, SeriesColor = "#aa00b050" });
            chartAreaData.Add(new ChartData() { Grade = WHOGrade.Optimum, SeriesColor = "#aa00b050" });
            foreach (ChartData item in chartAreaData)
            {
                // An item counts only when its grade matches and systolic, diastolic and pulse are
                // all above zero; items with any zero or negative reading, or a grade outside
                // these six, land in no bucket.
                item.AllData = source.Where(a => a.Grade == item.Grade && a.Systolic > 0 && a.Diastolic > 0 && a.Pulse > 0).ToList();
                item.SeriesCount = item.AllData.Count;
            }
            //order by ascending grade
            List<ChartData> orderedOutput = chartAreaData.OrderBy(f => f.Grade).ToList();
            // All six buckets are always returned, including those with SeriesCount 0; the order
            // follows the underlying values of WHOGrade.
            return orderedOutput;
        }
        /// <summary>
        /// To Get Pie Chart Tool Tip Info By Date and Time Period on Device
        /// </summary>
        /// <param name="patientId"></param>
        /// <param name="measurmentDate"></param>
        /// <param name="timePeriod"></param>
        /// <returns></returns>
        public List<ChartData> GetChartTooltipData(int patientId, DateTime measurmentDate, TimePeriod timePeriod)
        {
            MeasurementsRepository oMeasurementsRepository = new MeasurementsRepository();
            // The repository rows are filtered again by the same timePeriod through
            // SelectMeasurementsByFilterCriteria before mapping.
            List<Measurements> data = oMeasurementsRepository.GetChartTooltipData(patientId, measurmentDate, timePeriod).SelectMeasurementsByFilterCriteria(timePeriod);

            // Each row must have Systolic, Diastolic, Pulse and MeasurementTime set, since .Value
            // on a null nullable throws InvalidOperationException; the time is formatted with the
            // English culture so the text does not change with the thread's culture. IsManually is
            // true when the row was either added or updated by hand, and both flags below give
            // false unless the value is exactly true.
            return data.Select(m => new ChartData()
            {
                Diastolic = m.Diastolic.Value,
                Systolic = m.Systolic.Value,
                Pulse = m.Pulse.Value,
                // set Seriescolor, which is used for dividing chart area into segments
                SeriesColor = HelperMethods.GetChartAreaColor(m.Systolic.Value, m.Diastolic.Value),
                MeasurementTime = m.MeasurementTime.Value.ToString(GeneralMethods.TimeFormat(), GeneralDeclaration.englishCultureInfo),
                Comment = m.Comment,
                IsManually = (m.IsAddedManually || m.IsUpdatedManually),
                HeartRhythmDisturbance = m.HeartRhythmDisturbance == true ? true:false,
                RestIndicator = m.RestIndicator == true ? true : false,
                DeviceId = m.DeviceId
            }
            ).ToList();
        }//Ends
    }
}
