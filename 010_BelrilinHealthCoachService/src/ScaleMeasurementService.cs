/*
 * Stores, reads, updates and deletes scale readings, target weights and waist-hip ratio records
 * through one repository, and turns readings into chart series. Most methods hand their arguments
 * to the repository and return its result unchanged. The chart and grouping methods keep only
 * readings marked IncludeInGraph and group them by patient, day or month. They average each metric
 * within a group. The chart methods read the patient's level, height and unit setting from static
 * state in GeneralDeclaration, so that state must be set first. One of them also writes the shared
 * IsUpperLowerShow flag back there.
 */
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Data;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Belrilin.HealthCoach.Service
{
    public class ScaleMeasurementService
    {
        /// <summary>
        /// The only state the service holds. It is created once per service instance and used by
        /// every method.
        /// </summary>
        private ScaleMeasurementRepository scaleMeasurementRepository;

        /// <summary>
        /// Each service builds its own repository here, so two service instances never share one.
        /// </summary>
        public ScaleMeasurementService()
        {
            scaleMeasurementRepository = new ScaleMeasurementRepository();
        }

        /// <summary>
        /// Device user details are saved only when the measurement insert returns a value greater
        /// than zero, so a zero or negative result leaves them unsaved. The caller always gets the
        /// measurement insert's result, never anything from the details insert.
        /// </summary>
        public int InsertScaleMeasurement(List<ScaleMeasurement> scaleMeasurement, UserDetailsFromDevice userDetailsFromDevice)
        {
            int returnVal = 0;

            returnVal = scaleMeasurementRepository.InsertScaleMeasurement(scaleMeasurement);
            if (returnVal > 0)
                scaleMeasurementRepository.InsertUserDetailsFromDevice(userDetailsFromDevice);
            return returnVal;
        }

        /// <summary>
        /// Manual inserts and updates return the repository's string as is, while the device-side
        /// update and delete methods return its int.
        /// </summary>
        public string InsertManualScaleMeasurement(ScaleMeasurement scaleMeasurement)
        {
            return scaleMeasurementRepository.InsertManualScaleMeasurement(scaleMeasurement);
        }

        public int UpdateScaleMeasurement(ScaleMeasurement scaleMeasurement)
        {
            return scaleMeasurementRepository.UpdateScaleMeasurement(scaleMeasurement);
        }

        public string UpdateManualScaleMeasurement(ScaleMeasurement scaleMeasurement)
        {
            return scaleMeasurementRepository.UpdateManualScaleMeasurement(scaleMeasurement);
        }

        public int DeleteScaleMeasurement(int scaleMeasurementID)
        {
            return scaleMeasurementRepository.DeleteScaleMeasurement(scaleMeasurementID);
        }


        /// <summary>
        /// The whole id list goes to the repository in one call, and its int result is returned as
        /// is.
        /// </summary>
        public int DeleteScaleMeasurementList(List<int> lstScaleMeasurementID)
        {
            return scaleMeasurementRepository.DeleteScaleMeasurementList(lstScaleMeasurementID); ;
        }


        public List<ScaleMeasurement> GetAllScaleMeasurement()
        {
            return scaleMeasurementRepository.GetAllScaleMeasurement();
        }

        public List<ScaleMeasurement> GetAllScaleMeasurementByPatientId(int patientId)
        {
            return scaleMeasurementRepository.GetAllScaleMeasurementByPatientId(patientId);
        }

        /// <summary>
        /// includeInGraph is passed through to the repository unchanged, so any filtering on it
        /// happens there and not in this method.
        /// </summary>
        public List<DateTime> GetAllScaleMeasurementDatesByPatientId(int patientId, bool includeInGraph)
        {
            return scaleMeasurementRepository.GetAllScaleMeasurementDatesByPatientId(patientId, includeInGraph);
        }

        /// <summary>
        /// With applyGroupby false the repository rows come back untouched, including those not
        /// marked IncludeInGraph.
        /// </summary>
        public List<ScaleMeasurement> GetScaleMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate, bool applyGroupby = false)
        {
            var lstScaleMeasurement = scaleMeasurementRepository.GetScaleMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);

            if (applyGroupby)
            {
                // Rows are grouped by PatientId, so a result holding one patient's rows collapses
                // to a single averaged record. Each metric is averaged only over rows where it has
                // a value above zero. For example, weights of 80, 0, null and 82 kg average to 81.
                // Only the listed fields are filled in, so the date, comment and flags keep their
                // defaults.
                lstScaleMeasurement = lstScaleMeasurement.Where(s => s.IncludeInGraph).GroupBy(s => new { s.PatientId }).Select(sg =>
                    new ScaleMeasurement
                    {
                        PatientId = sg.Key.PatientId,
                        WeightKg = HelperMethods.ConvertToDecimal(sg.Where(s => s.WeightKg > 0 && s.WeightKg.HasValue).Average(s => s.WeightKg)),
                        WeightPound = HelperMethods.ConvertToDecimal(sg.Where(s => s.WeightPound > 0 && s.WeightPound.HasValue).Average(s => s.WeightPound)),
                        BodyFatPct = HelperMethods.ConvertToDecimal(sg.Where(s => s.BodyFatPct > 0 && s.BodyFatPct.HasValue).Average(s => s.BodyFatPct)),
                        WaterPct = HelperMethods.ConvertToDecimal(sg.Where(s => s.WaterPct > 0 && s.WaterPct.HasValue).Average(s => s.WaterPct)),
                        MusclePct = HelperMethods.ConvertToDecimal(sg.Where(s => s.MusclePct > 0 && s.MusclePct.HasValue).Average(s => s.MusclePct)),
                        BoneMassKg = HelperMethods.ConvertToDecimal(sg.Where(s => s.BoneMassKg > 0 && s.BoneMassKg.HasValue).Average(s => s.BoneMassKg)),
                        BoneMassPound = HelperMethods.ConvertToDecimal(sg.Where(s => s.BoneMassPound > 0 && s.BoneMassPound.HasValue).Average(s => s.BoneMassPound)),
                    }).ToList();
            }

            return lstScaleMeasurement;
        }

        /// <summary>
        /// Any averaging here is done by the repository. It does not use the grouping in
        /// GetScaleMeasurementsByPatientIdWithDateRange.
        /// </summary>
        public ScaleMeasurement GetAvgScaleMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            return scaleMeasurementRepository.GetAverageScaleMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);
        }

        public ScaleMeasurement SelectLastScaleMeasurementByPatientId(int patientId)
        {
            return scaleMeasurementRepository.GetLastScaleMeasurementByPatientId(patientId);
        }

        /// <summary>
        /// Calls a different repository method from SelectLastScaleMeasurementByPatientId, so "last
        /// added" and "last" may pick different rows.
        /// </summary>
        public ScaleMeasurement GetLastAddedScaleMeasurementByPatientId(int patientId)
        {
            return scaleMeasurementRepository.GetLastAddedScaleMeasurementByPatientId(patientId);
        }

        /// <summary>
        /// Returns null when the repository returns null, and otherwise a list sorted by date. With
        /// isMonth it gives one point per calendar month between the two dates, padding empty
        /// months with blank points. Without it, it gives one point per day that has readings and
        /// no padding. It also updates GeneralDeclaration.IsUpperLowerShow on every non-null call.
        /// </summary>
        public List<ScaleChartData> SelectScaleMeasurementsByPatientIdAndFiltersForChart(int patientId, DateTime startDate, DateTime endDate, bool isMonth = false)
        {
            var returnList = new List<ScaleChartData>();
            var scaleMeasurements = scaleMeasurementRepository.GetScaleMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate);
            if (scaleMeasurements != null)
            {
                // Later steps, including the upper and lower check, see only rows marked for
                // graphs.
                scaleMeasurements = scaleMeasurements.Where(s => s.IncludeInGraph).ToList();

                #region Upper lower calculation
                // This sets a shared flag as a side effect of building the chart, so other screens
                // reading IsUpperLowerShow see the result of the most recent call. The flag is
                // true only for an Advanced-level patient who has at least one manual reading, or one
                // whose DeviceId is 5, within the range. It is false for every other level.
                if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(Core.Enums.UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    // The count runs on the filtered list, so a manual reading excluded from
                    // graphs does not turn the flag on.
                    var checkDataExist = scaleMeasurements.Where(m => (m.IsAddedManually == true) || m.DeviceId == 5).Count();
                    if (checkDataExist > 0)
                        GeneralDeclaration.IsUpperLowerShow = true;
                    else
                        GeneralDeclaration.IsUpperLowerShow = false;
                }
                else
                {
                    GeneralDeclaration.IsUpperLowerShow = false;
                }
                #endregion

                bool isUnitInPound = false;
                // The match is exact and case-sensitive. Any other value, including null, gives
                // kilograms.
                if (String.Equals(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                    isUnitInPound = true;
                else
                    isUnitInPound = false;

                if (isMonth)
                {
                    // Weight is the group's average in the chosen unit, rounded to one decimal
                    // with midpoints going away from zero. For example, 70.2 and 70.3 average
                    // 70.25, which becomes 70.3. Each month's point is dated on its first day at
                    // midnight, which the padding loop below relies on to find it.
                    returnList = scaleMeasurements.GroupBy(m => new
                    {
                        m.PatientId,
                        Year = m.MeasurementDate.Date.Year,
                        Month = m.MeasurementDate.Date.Month
                    })
                      .OrderBy(grm => grm.Key.Year)
                      .ThenBy(grm => grm.Key.Month)
                      .Select(grm => new ScaleChartData
                      {
                          PatientId = patientId,
                          Weight = HelperMethods.ConvertToDecimal(
                              isUnitInPound ? Math.Round(grm.Average(t => t.WeightPound.Value), 1, MidpointRounding.AwayFromZero) : Math.Round(grm.Average(t => t.WeightKg.Value), 1, MidpointRounding.AwayFromZero)
                          ),
                          MeasurementDate = new DateTime(grm.Key.Year, grm.Key.Month, 1, 0, 0, 0),
                          SeriesColor = "#FFFFFF",
                          TargetWeightPointSize = 6,
                          SeriesCount = 6,
                          PointColor = "#AAAAAA",
                          PulsePointColor = "#333333"
                      }).ToList();

                    // A second pass over each month's rows fills the body composition fields.
                    // Values that are null, zero or negative are skipped. If none remain, the
                    // nullable Average gives null and the field stays empty.
                    foreach (var item in returnList)
                    {
                        var scaleMeasurementsForDate = scaleMeasurements.Where(s => s.MeasurementDate.Date.Year == item.MeasurementDate.Date.Year
                            && s.MeasurementDate.Date.Month == item.MeasurementDate.Date.Month).ToList();

                        item.BodyFatPct = scaleMeasurementsForDate.Where(m => m.BodyFatPct.HasValue && m.BodyFatPct.Value > 0).Average(m => m.BodyFatPct);
                        item.BodyFatPctLower = scaleMeasurementsForDate.Where(m => m.BodyFatPctLower.HasValue && m.BodyFatPctLower.Value > 0).Average(m => m.BodyFatPctLower);
                        item.BodyFatPctUpper = scaleMeasurementsForDate.Where(m => m.BodyFatPctUpper.HasValue && m.BodyFatPctUpper.Value > 0).Average(m => m.BodyFatPctUpper);
                        item.MusclePct = scaleMeasurementsForDate.Where(m => m.MusclePct.HasValue && m.MusclePct.Value > 0).Average(m => m.MusclePct);
                        item.MusclePctLower = scaleMeasurementsForDate.Where(m => m.MusclePctLower.HasValue && m.MusclePctLower.Value > 0).Average(m => m.MusclePctLower);
                        item.MusclePctUpper = scaleMeasurementsForDate.Where(m => m.MusclePctUpper.HasValue && m.MusclePctUpper.Value > 0).Average(m => m.MusclePctUpper);
                        item.WaterPct = scaleMeasurementsForDate.Where(m => m.WaterPct.HasValue && m.WaterPct.Value > 0).Average(m => m.WaterPct);

                    }

                    // Adds a blank point, with no weight and no body values, for each month in the
                    // range that has no readings. For a range from November of one year to
                    // February of the next, it checks November and December, then January and
                    // February. Any year in between is checked in full.
                    for (int year = startDate.Year; year <= endDate.Year; year++)
                    {
                        int startMonth = 1;
                        if (year == startDate.Year)
                            startMonth = startDate.Month;

                        for (int month = startMonth; month <= 12; month++)
                        {
                            DateTime measureDate = new DateTime(year, month, 1);
                            bool isFound = false;
                            // Monthly points all sit on day one, so comparing dates finds a month
                            // already present. The scan goes on after a match, which only costs
                            // time.
                            foreach (ScaleChartData rchc in returnList)
                            {
                                if (rchc.MeasurementDate.Date == measureDate.Date)
                                    isFound = true;
                            }

                            if (!isFound)
                            {
                                returnList.Add(new ScaleChartData
                                {
                                    PatientId = patientId,
                                    MeasurementDate = measureDate,
                                    SeriesColor = "#FFFFFF",
                                    TargetWeightPointSize = 6,
                                    SeriesCount = 6,
                                    PointColor = "#AAAAAA",
                                    PulsePointColor = "#333333",
                                });
                            }

                            // Stops the inner loop once the end month is reached. Without it, the
                            // final year would be padded through December.
                            if (year == endDate.Year && month == endDate.Month)
                                break;
                        }
                    }
                }
                else
                {
                    // Daily points are grouped by calendar day and dated at noon of that day.
                    // Weight rounding is the same as in the monthly branch.
                    returnList = scaleMeasurements.GroupBy(m => new { m.PatientId, Date = m.MeasurementDate.Date })
                        .OrderBy(grm => grm.Key.Date)
                        .Select(grm => new ScaleChartData
                        {
                            PatientId = patientId,
                            Weight = HelperMethods.ConvertToDecimal(
                                isUnitInPound ? Math.Round(grm.Average(t => t.WeightPound.Value), 1, MidpointRounding.AwayFromZero) : Math.Round(grm.Average(t => t.WeightKg.Value), 1, MidpointRounding.AwayFromZero)
                            ),
                            MeasurementDate = new DateTime(grm.Key.Date.Year, grm.Key.Date.Month, grm.Key.Date.Day, 12, 0, 0),
                            SeriesColor = "#FFFFFF",
                            TargetWeightPointSize = 6,
                            SeriesCount = 6,
                            PointColor = "#AAAAAA",
                            PulsePointColor = "#333333"
                        }).ToList();

                    foreach (var item in returnList)
                    {
                        // Rows are matched by the date part only, so the noon time on the point
                        // does not stop it matching its own readings.
                        var scaleMeasurementsForDate = scaleMeasurements.Where(s => s.MeasurementDate.Date == item.MeasurementDate.Date).ToList();

                        item.BodyFatPct = scaleMeasurementsForDate.Where(m => m.BodyFatPct.HasValue && m.BodyFatPct.Value > 0).Average(m => m.BodyFatPct);
                        item.BodyFatPctLower = scaleMeasurementsForDate.Where(m => m.BodyFatPctLower.HasValue && m.BodyFatPctLower.Value > 0).Average(m => m.BodyFatPctLower);
                        item.BodyFatPctUpper = scaleMeasurementsForDate.Where(m => m.BodyFatPctUpper.HasValue && m.BodyFatPctUpper.Value > 0).Average(m => m.BodyFatPctUpper);
                        item.MusclePct = scaleMeasurementsForDate.Where(m => m.MusclePct.HasValue && m.MusclePct.Value > 0).Average(m => m.MusclePct);
                        item.MusclePctLower = scaleMeasurementsForDate.Where(m => m.MusclePctLower.HasValue && m.MusclePctLower.Value > 0).Average(m => m.MusclePctLower);
                        item.MusclePctUpper = scaleMeasurementsForDate.Where(m => m.MusclePctUpper.HasValue && m.MusclePctUpper.Value > 0).Average(m => m.MusclePctUpper);
                        item.WaterPct = scaleMeasurementsForDate.Where(m => m.WaterPct.HasValue && m.WaterPct.Value > 0).Average(m => m.WaterPct);

                        // Each non-empty reading comment is appended followed by a newline.
                        // Concatenating onto a null Comment yields just the new text, so the first
                        // append works without any setup.
                        foreach (var measurement in scaleMeasurementsForDate)
                        {
                            if (!string.IsNullOrEmpty(measurement.Comment))
                                item.Comment += measurement.Comment + Environment.NewLine;
                            // If any reading that day was added or updated by hand, the point
                            // takes these colors and a SeriesCount of 10 instead of the defaults
                            // set above.
                            if (measurement.IsAddedManually || measurement.IsUpdatedManually)
                            {
                                item.PointColor = "#FFFFFF";
                                item.PulsePointColor = "#FFFFFF";
                                item.SeriesCount = 10;
                            }
                        }
                    }
                }

                // This sort is needed because padded months were appended after the grouped
                // points. Without it, the monthly list would be out of date order.
                returnList = returnList.OrderBy(r => r.MeasurementDate).ToList();
            }
            else
                returnList = null;

            return returnList;
        }

        /// <summary>
        /// Builds a weight histogram. Each day's average weight is rounded to a whole number, and
        /// the result holds one entry per distinct value, giving how many days had it and a color
        /// for that weight. Unlike the chart method, it does not check the repository result for
        /// null.
        /// </summary>
        public List<ScaleChartData> SelectScaleMeasurementsByPatientIdForDistributedAnalysis(int patientId, DateTime startDate, DateTime endDate)
        {
            var returnList = new List<ScaleChartData>();
            var scaleMeasurements = scaleMeasurementRepository.GetScaleMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate).Where(s => s.IncludeInGraph).ToList();

            bool isUnitInPound = false;
            if (String.Equals(GeneralDeclaration.settings.MetricFormat, "Imperial"))
                isUnitInPound = true;
            else
                isUnitInPound = false;

            // Rounds to zero decimals with midpoints going away from zero, so a day averaging 80.5
            // counts as 81.
            returnList = scaleMeasurements.GroupBy(m => new { m.PatientId, Date = m.MeasurementDate.Date })
                .OrderBy(grm => grm.Key.Date)
                .Select(grm => new ScaleChartData
                {
                    PatientId = patientId,
                    Weight = HelperMethods.ConvertToDecimal(
                        isUnitInPound ? Math.Round(grm.Average(t => t.WeightPound.Value), 0, MidpointRounding.AwayFromZero) : Math.Round(grm.Average(t => t.WeightKg.Value), 0, MidpointRounding.AwayFromZero)
                    ),
                    MeasurementDate = grm.Key.Date,
                }).ToList();

            HelperMethods.GetIdealWeightFromHeight(GeneralDeclaration.currentPatientDetails.HeightCm.Value);// to get ideal weight as per height

            // Days are bucketed by rounded weight. For example, days at 80.4, 79.6 and 81 give a
            // bucket at 80 with a SeriesCount of 2 and a bucket at 81 with 1. Buckets are sorted
            // by weight, and each carries no date.
            returnList = returnList.GroupBy(s => new { s.PatientId, s.Weight })
                .OrderBy(grm => grm.Key.Weight)
                .Select(grm => new ScaleChartData
                {
                    PatientId = patientId,
                    Weight = grm.Key.Weight,
                    SeriesCount = grm.Count(),
                    SeriesColor = HelperMethods.GetWeightColor(Convert.ToDouble(grm.Key.Weight.Value)),
                }).ToList();
            return returnList;
        }

        /// <summary>
        /// Saves device user details on their own, with none of the measurement-count check applied
        /// in InsertScaleMeasurement.
        /// </summary>
        public void InsertUserDetailsFromDevice(UserDetailsFromDevice userDetails)
        {
            scaleMeasurementRepository.InsertUserDetailsFromDevice(userDetails);
        }

        #region Targe weight
        /// <summary>
        /// The repository's list is returned without any filtering or ordering here.
        /// </summary>
        public List<UserTargetWeight> GetUsertargetWeightByPatientIdAndDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            var usertargetWeightList = scaleMeasurementRepository.GetUsertargetWeightByPatientIdAndDateRange(patientId, startDate, endDate);
            return usertargetWeightList;
        }

        /// <summary>
        /// Returns whatever entity the repository gives back from the insert, not the object passed
        /// in.
        /// </summary>
        public UserTargetWeight InsertUserTargetWeight(UserTargetWeight userTargetWeight)
        {
            return scaleMeasurementRepository.InsertUserTargetWeight(userTargetWeight);
        }

        public int UpdateUserTargetWeight(UserTargetWeight userTargetWeight)
        {
            return scaleMeasurementRepository.UpdateUserTargetWeight(userTargetWeight);
        }
        /// <summary>
        /// Uses a separate repository method from UpdateUserTargetWeight, so the two updates are
        /// not interchangeable.
        /// </summary>
        public int UpdateUserTargetWeightComment(UserTargetWeight userTargetWeight)
        {
            return scaleMeasurementRepository.UpdateUserTargetWeightComment(userTargetWeight);
        }

        public int DeleteUsertargetWeight(int targetWeightId)
        {
            return scaleMeasurementRepository.DeleteUsertargetWeight(targetWeightId);
        }

        /// <summary>
        /// Sends the whole id list to the repository in one call.
        /// </summary>
        public int DeleteUsertargetWeightList(List<int> lstTargetWeightId)
        {
            return scaleMeasurementRepository.DeleteUsertargetWeightList(lstTargetWeightId); ;
        }

        public List<UserTargetWeight> GetUsertargetWeightByPatientId(int patientId)
        {
            return scaleMeasurementRepository.GetUsertargetWeightByPatientId(patientId);
        }

        public UserTargetWeight GetUsertargetWeightByTargetWeightId(int targetWeightId)
        {
            return scaleMeasurementRepository.GetUsertargetWeightByTargetWeightId(targetWeightId);
        }
        #endregion

        #region Waist Hip Ration
        public int InsertUserWHR(UserWHRManagement userWHR)
        {
            return scaleMeasurementRepository.InsertUserWHR(userWHR);
        }

        public int UpdateUserWHR(UserWHRManagement userWHR)
        {
            return scaleMeasurementRepository.UpdateUserWHR(userWHR);
        }

        public int DeleteUserWHR(int UserWHRId)
        {
            return scaleMeasurementRepository.DeleteUserWHR(UserWHRId);
        }

        /// <summary>
        /// Sends the whole list of WHR ids to the repository in one call, as with the other list
        /// deletes.
        /// </summary>
        public int DeleteUserWHRList(List<int> lstUserWHRId)
        {
            return scaleMeasurementRepository.DeleteUserWHRList(lstUserWHRId);
        }

        public List<UserWHRManagement> GetUserWHRByPatientId(int patientId)
        {
            return scaleMeasurementRepository.GetUserWHRByPatientId(patientId);
        }

        /// <summary>
        /// Despite its name, this method looks up a single record by its WHR id through
        /// GetUserWHRByWHRId.
        /// </summary>
        public UserWHRManagement GetUserWHRByTargetWeightId(int UserWHRId)
        {
            return scaleMeasurementRepository.GetUserWHRByWHRId(UserWHRId);
        }

        /// <summary>
        /// Matching on measurementDate, exactly or by day, is left to the repository.
        /// </summary>
        public UserWHRManagement GetUserWHRByDateandPatientId(int patientId, DateTime measurementDate)
        {
            return scaleMeasurementRepository.GetUserWHRByDateandPatientId(patientId, measurementDate);
        }

        /// <summary>
        /// Any limits on the date range are left to the repository, as with the other range
        /// queries.
        /// </summary>
        public List<UserWHRManagement> GetUserWHRByPatientIdAndDateRange(int patientId, DateTime startDate, DateTime endDate)
        {
            return scaleMeasurementRepository.GetUserWHRByPatientIdAndDateRange(patientId, startDate, endDate);
        }
        #endregion
    }
}
