/*
 * Serves glucose readings to callers, passing inserts, updates, deletes and plain reads straight
 * to a repository created in the constructor, and adding display values to per-patient reads.
 * GetAllGlucoseMeasurementByPatientId picks a unit from the patient's default glucose device and
 * stores it in the static GeneralDeclaration.GlucoseMeasurementUnit. The date-range read instead
 * relies on GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit, which must be set before
 * it runs. Both chart methods build on the date-range read: they give each reading a time block,
 * average readings per day and block into one point, and move that point to a fixed hour of its
 * day. The distributed chart then splits those points into below, within and above target buckets.
 */
using System;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Belrilin.HealthCoach.Data;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;

namespace Belrilin.HealthCoach.Service
{
    /// <summary>
    /// Its own fields are only the repository and a patient service; the GeneralDeclaration values
    /// it reads and writes are static, so whatever one call sets is what the next call sees.
    /// </summary>
    public class GlucoseMeasurementService
    {
        GlucoseMeasurementRepository glucoseMeasurementRepository;
        /// <summary>
        /// Stays null until GetAllGlucoseMeasurementByPatientId runs, and that method replaces it
        /// with a new PatientService on every call.
        /// </summary>
        PatientService patientService;

        public GlucoseMeasurementService()
        {
            // Only the repository is created here, so every data method works on a new instance
            // without further setup.
            this.glucoseMeasurementRepository = new GlucoseMeasurementRepository();
        }

        /// <summary>
        /// Returns the repository's count unchanged; the list is passed on without any checks here.
        /// </summary>
        public int InsertGlucoseMeasurement(List<GlucoseMeasurement> glucoseMeasurement)
        {
            return this.glucoseMeasurementRepository.InsertGlucoseMeasurement(glucoseMeasurement);
        }

        public string InsertManualGlucoseMeasurement(GlucoseMeasurement glucoseMeasurement)
        {
            return this.glucoseMeasurementRepository.InsertManualGlucoseMeasurement(glucoseMeasurement);
        }

        public string UpdateManualGlucoseMeasurement(GlucoseMeasurement glucoseMeasurement)
        {
            return this.glucoseMeasurementRepository.UpdateManualGlucoseMeasurement(glucoseMeasurement);
        }

        public int DeleteGlucoseMeasurement(int glucoseMeasurementID)
        {
            return this.glucoseMeasurementRepository.DeleteGlucoseMeasurement(glucoseMeasurementID);
        }

        public int DeleteGlucoseMeasurementList(List<int> lstGlucoseMeasurementID)
        {
            return this.glucoseMeasurementRepository.DeleteGlucoseMeasurementList(lstGlucoseMeasurementID);
        }

        public List<GlucoseMeasurement> GetAllGlucoseMeasurement()
        {
            return this.glucoseMeasurementRepository.GetAllGlucoseMeasurement();
        }

        /// <summary>
        /// Loads the patient's readings, settles the display unit once for all of them, then fills
        /// each reading's value in that unit, its unit text and its target image.
        /// </summary>
        public List<GlucoseMeasurement> GetAllGlucoseMeasurementByPatientId(int patientId)
        {
            List<GlucoseMeasurement> glucoseMeasurements = new List<GlucoseMeasurement>();
            glucoseMeasurements = this.glucoseMeasurementRepository.GetAllGlucoseMeasurementByPatientId(patientId);

            // Check for unit at user device and set in general declaration
            patientService = new PatientService();
            UserDevices primaryUserDevice = new UserDevices();
            // Looks up the patient's default device of the glucose class, passing the
            // DeviceClassName.Glucose enum value as its integer.
            primaryUserDevice = patientService.GetDefaultUserDeviceByPatientIDForDeviceClasses(patientId, Convert.ToInt32(DeviceClassName.Glucose));
            if (primaryUserDevice != null)
            {
                // A device that exists but has a blank name is treated like no device, so both
                // paths fall back to the GlucoseMeasurementUnit app setting.
                if (!string.IsNullOrWhiteSpace(primaryUserDevice.DeviceName))
                    GeneralDeclaration.GlucoseMeasurementUnit = primaryUserDevice.Unit;
                else
                    GeneralDeclaration.GlucoseMeasurementUnit = ConfigurationManager.AppSettings["GlucoseMeasurementUnit"].ToString();
            }
            else
                GeneralDeclaration.GlucoseMeasurementUnit = ConfigurationManager.AppSettings["GlucoseMeasurementUnit"].ToString();

            foreach (GlucoseMeasurement gm in glucoseMeasurements)
            {
                // The comparison ignores case. When the stored unit matches the settings unit, the
                // value in that unit is copied as is. When it differs, the value is converted from the
                // stored unit.
                if (!gm.Unit.Equals(GeneralDeclaration.GlucoseMeasurementUnit, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Example: stored unit mg_dL with settings unit mmol_L gives
                    // ConvertMGDLtoMMOL(SugarLevelMgDL). A stored unit that is neither mg_dL nor
                    // mmol_L and differs from the settings unit leaves SugarLevelForSettingsUnit
                    // as it was loaded.
                    if (gm.Unit.Equals(GlucoseUnit.mg_dL.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        gm.SugarLevelForSettingsUnit = GeneralMethods.ConvertMGDLtoMMOL(gm.SugarLevelMgDL);
                    else if (gm.Unit.Equals(GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        gm.SugarLevelForSettingsUnit = GeneralMethods.ConvertMMOLtoMGDL(gm.SugarLevelMMOLL);
                }
                else
                    gm.SugarLevelForSettingsUnit = gm.Unit.Equals(GlucoseUnit.mmol_L.ToString(), StringComparison.InvariantCultureIgnoreCase) ? gm.SugarLevelMMOLL : gm.SugarLevelMgDL;

                // Readings whose stored unit is blank keep whatever UnitDisplayText they were
                // loaded with; all others show the settings unit, not their own stored unit.
                if (!gm.Unit.Trim().Equals(string.Empty))
                {
                    gm.UnitDisplayText = GeneralDeclaration.GlucoseMeasurementUnit;
                }
                
                // The target image is chosen using the patient's settings unit.
                gm.GlucoseTargetImage = GeneralMethods.GetGlucoseTargetImage(gm.SugarLevelForSettingsUnit, GeneralDeclaration.GlucoseMeasurementUnit);
            }

            return glucoseMeasurements;
        }

        /// <summary>
        /// Fetches readings in the range, with the unit argument passed to the repository as the
        /// filter. Each reading then takes its value, target image, target color and medication
        /// comment from the current user's display unit. A null or empty result is returned as is.
        /// </summary>
        public List<GlucoseMeasurement> GetGlucoseMeasurementsByPatientIdWithDateRange(int patientId, DateTime startDate, DateTime endDate,bool applyGroupby = false,string unit = "")
        {
            List<GlucoseMeasurement> glucoseMeasurements = new List<GlucoseMeasurement>();
            glucoseMeasurements = this.glucoseMeasurementRepository.GetGlucoseMeasurementsByPatientIdWithDateRange(patientId, startDate, endDate, unit);

            if (glucoseMeasurements != null && glucoseMeasurements.Count > 0)
            {
                foreach (GlucoseMeasurement gm in glucoseMeasurements)
                {
                    // GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit = Unit e.g mg_dL/mmol_L
                    gm.UnitDisplayText = GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit;
                    // These comparisons are case-sensitive, unlike those in
                    // GetAllGlucoseMeasurementByPatientId. A display unit that matches neither
                    // name leaves SugarLevelForSettingsUnit as loaded, yet the image and color are
                    // still computed from it.
                    if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mg_dL.ToString()))
                        gm.SugarLevelForSettingsUnit = gm.SugarLevelMgDL;

                    if (GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Equals(GlucoseUnit.mmol_L.ToString()))
                        gm.SugarLevelForSettingsUnit = gm.SugarLevelMMOLL;

                    gm.GlucoseTargetImage = GeneralMethods.GetGlucoseTargetImage(gm.SugarLevelForSettingsUnit, GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit);
                    gm.GlucoseTargetColor = GeneralMethods.GetGlucoseTargetColor(gm.SugarLevelForSettingsUnit, GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit);
                    // Builds the text later joined into chart point comments, from the reading's
                    // ID and its own comment.
                    gm.CommentWithMedication = GeneralMethods.GetCommentWithMedication(gm.GlucoseMeasurementID, gm.Comment);
                }
            }
            return glucoseMeasurements;
        }

        public List<GlucoseMeasurement> GetLastGlucoseMeasurementByPatientId(int patientId)
        {
            return this.glucoseMeasurementRepository.GetLastGlucoseMeasurement(patientId);
        }

        /// <summary>
        /// Produces one chart point per patient, calendar day and time block, ordered by plotted
        /// time. An empty range returns an empty list.
        /// </summary>
        public List<GlucoseChartData> SelectGlucoseMeasurementsByPatientIdAndFiltersForChart(int patientId, DateTime fromDate,DateTime toDate)
        {
            List<GlucoseChartData> glucoseChartData = new List<GlucoseChartData>();
            List<GlucoseMeasurement> measurements = new List<GlucoseMeasurement>();
            measurements = GetGlucoseMeasurementsByPatientIdWithDateRange(patientId, fromDate, toDate);

            if (measurements == null || measurements.Count == 0)
            {
                return new List<GlucoseChartData>();
            }
            else
            {
                foreach (GlucoseMeasurement item in measurements)
                {
                    // The time block comes from the device duration setting and the reading's
                    // Marking, and is stored as the enum member's name so later steps can parse it
                    // back.
                    item.DayDuration = HelperMethods.GetDurationForGlucoseMeasurements(item.DeviceClassDurationSettingId, (int)item.Marking).ToString();
                }

                // Keeps only readings whose block is among the static search slots. Enum.Parse
                // throws an ArgumentException if DayDuration is not the name of a
                // GlucoseTimeBlocks member.
                measurements = measurements.Where(data => GeneralDeclaration.glucoseSearchTimeSlots.Contains((GlucoseTimeBlocks)Enum.Parse(typeof(GlucoseTimeBlocks), data.DayDuration))).ToList();

                foreach (GlucoseMeasurement item in measurements)
                {
                    item.DayDuration = HelperMethods.GetDurationForGlucoseMeasurements(item.DeviceClassDurationSettingId, (int)item.Marking).ToString();
                }

                // Only readings marked for the graph and not invalid are averaged. Example:
                // Pre_Lunch readings of 100 and 140 on the same day form one point with SugarLevel
                // 120, a white series color, a grey point and SeriesCount 6.
                glucoseChartData = measurements.Where(g => g.IncludeInGraph == true && g.IsInvalidData == false)
                                                .ToList()
                                                .GroupBy(m => new { m.PatientId
                                                                   ,MeasurementDate = m.MeasurementDate.Date
                                                                   ,GlucoseTimeBlock = m.DayDuration
                })
                                                .Select(grm => new GlucoseChartData()
                                                {
                                                    PatientId = grm.Key.PatientId
                                                   ,SugarLevel = grm.Average(t => t.SugarLevelForSettingsUnit)
                                                   ,MeasurementDate = grm.Key.MeasurementDate
                                                   ,GlucoseTimeBlock = (GlucoseTimeBlocks)Enum.Parse(typeof(GlucoseTimeBlocks), grm.Key.GlucoseTimeBlock)
                                                   ,SeriesColor = "#FFFFFF"
                                                   ,SeriesCount = 6
                                                   ,PointColor = "#AAAAAA"
                }).ToList();

                // After grouping, get infomartion about data to show 
                foreach (GlucoseChartData item in glucoseChartData)
                {
                    // Matches on day and block against all slot-filtered readings, including those
                    // left out of the average, so their comments and manual flags still reach the
                    // point.
                    var glucoseMeasurementList = measurements.Where(s => s.MeasurementDate.Date == item.MeasurementDate.Date && (GlucoseTimeBlocks)Enum.Parse(typeof(GlucoseTimeBlocks), s.DayDuration) == item.GlucoseTimeBlock).ToList();
                    foreach (GlucoseMeasurement glucoseMeasurement in glucoseMeasurementList)
                    {
                        // Comment starts null, and C# concatenation treats null as empty, so the
                        // result is each reading's text followed by a newline.
                        item.Comment = item.Comment + glucoseMeasurement.CommentWithMedication + Environment.NewLine;

                        // One manually added or edited reading in the slot is enough to mark the
                        // whole point, giving it a white point color and SeriesCount 10.
                        if (glucoseMeasurement.IsAddedManually || glucoseMeasurement.IsUpdatedManually)
                        {
                            item.IsManually = true;
                            item.PointColor = "#FFFFFF";
                            item.SeriesCount = 10;
                        }
                    }

                    var date = item.MeasurementDate;
                    // Moves the point from midnight to the end hour of its block. For example,
                    // Pre_Lunch on a given day is plotted at 09:00 that day.
                    switch (item.GlucoseTimeBlock)
                    {
                        case GlucoseTimeBlocks.Pre_Breakfast:
                            item.MeasurementDate = (new DateTime(date.Year, date.Month, date.Day, 03, 00, 00));
                            break;
                        case GlucoseTimeBlocks.Post_Breakfast:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 06, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Pre_Lunch:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 09, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Post_Lunch:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 12, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Pre_Dinner:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 15, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Post_Dinner:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 18, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Bedtime:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 21, 00, 00);
                            break;
                        default:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 00, 00, 00);
                            break;
                    }
                }

                // Sorting by the adjusted timestamps puts points in day order and, within a day,
                // in block order.
                return glucoseChartData.OrderBy(r => r.MeasurementDate).ToList();
            }
        }

        /// <summary>
        /// Builds the same per-day, per-block averages as the chart method, then returns three
        /// buckets (below, within and above target), each holding its points and their count.
        /// </summary>
        public List<GlucoseChartData> SelectGlucoseMeasurementsByPatientIdAndFiltersForDistributedChart(int patientId, DateTime fromDate, DateTime toDate)
        {
            List<GlucoseChartData> glucoseChartData = new List<GlucoseChartData>();
            List<GlucoseMeasurement> measurements = new List<GlucoseMeasurement>();
            measurements = GetGlucoseMeasurementsByPatientIdWithDateRange(patientId, fromDate, toDate);

            foreach (GlucoseMeasurement item in measurements)
            {
                item.DayDuration = HelperMethods.GetDurationForGlucoseMeasurements(item.DeviceClassDurationSettingId, (int)item.Marking).ToString();
            }

            // Unlike the chart method, grouping also uses the stored unit, so readings of one slot
            // saved in different units give separate points. Slot filtering happens after
            // grouping, on each group's block.
            glucoseChartData = measurements.Where(g => g.IncludeInGraph == true && g.IsInvalidData == false)
                                            .ToList()
                                            .GroupBy(m => new
                                            {
                                                PatientId = m.PatientId
                                               ,MeasurementDate = m.MeasurementDate.Date
                                               ,GlucoseTimeBlock = m.DayDuration
                                               ,Unit = m.Unit
            })
                                            .Where(grm => GeneralDeclaration.glucoseSearchTimeSlots.Contains((GlucoseTimeBlocks)Enum.Parse(typeof(GlucoseTimeBlocks), grm.Key.GlucoseTimeBlock)))
                                            .Select(grm => new GlucoseChartData()
                                            {
                                                PatientId = grm.Key.PatientId
                                                ,SugarLevel = grm.Average(t => t.SugarLevelForSettingsUnit)
                                                ,MeasurementDate = grm.Key.MeasurementDate
                                                ,GlucoseTimeBlock = (GlucoseTimeBlocks)Enum.Parse(typeof(GlucoseTimeBlocks), grm.Key.GlucoseTimeBlock)
                                                ,SeriesCount = 6
                                                ,PointColor = "#AAAAAA"
                                                ,Unit = grm.Key.Unit
            }).ToList();

            // When no point is left, the result is an empty list, not three empty buckets.
            if (glucoseChartData == null || glucoseChartData.Count == 0)
            {
                return new List<GlucoseChartData>();
            }
            else
            {
                foreach (GlucoseChartData item in glucoseChartData)
                {
                    // Color and grade are taken from the averaged value read against the current
                    // user's display unit, converted to decimal first.
                    item.SeriesColor = HelperMethods.GetColorForGlucoseData(Convert.ToDecimal(item.SugarLevel), GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit);
                    item.GlucoseTargetsGrade = HelperMethods.GetGlucoseTargetsGrade(Convert.ToDecimal(item.SugarLevel), GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit);

                    var date = item.MeasurementDate;
                    // Uses the same block-to-hour mapping as the chart method, so Post_Dinner
                    // points land at 18:00 and blocks outside the switch land at midnight.
                    switch (item.GlucoseTimeBlock)
                    {
                        case GlucoseTimeBlocks.Pre_Breakfast:
                            item.MeasurementDate = (new DateTime(date.Year, date.Month, date.Day, 03, 00, 00));
                            break;
                        case GlucoseTimeBlocks.Post_Breakfast:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 06, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Pre_Lunch:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 09, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Post_Lunch:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 12, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Pre_Dinner:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 15, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Post_Dinner:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 18, 00, 00);
                            break;
                        case GlucoseTimeBlocks.Bedtime:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 21, 00, 00);
                            break;
                        default:
                            item.MeasurementDate = new DateTime(date.Year, date.Month, date.Day, 00, 00, 00);
                            break;
                    }
                }


                // The three buckets are always created in this order, each with a fixed series
                // color, and are filled from the graded points below.
                List<GlucoseChartData> normalAbnormalGlucoseData = new List<GlucoseChartData>();
                normalAbnormalGlucoseData.Add(new GlucoseChartData
                {
                    GlucoseTargetsGrade = GlucoseTargetsGrade.BelowTarget
                    ,SeriesColor = "Orange"
                });
                normalAbnormalGlucoseData.Add(new GlucoseChartData
                {
                    GlucoseTargetsGrade = GlucoseTargetsGrade.WithinTarget
                    ,SeriesColor = "#55ca8a"
                });
                normalAbnormalGlucoseData.Add(new GlucoseChartData
                {
                    GlucoseTargetsGrade = GlucoseTargetsGrade.AboveTarget
                    ,SeriesColor = "#ff5555"
                });

                foreach (GlucoseChartData item in normalAbnormalGlucoseData)
                {
                    // A point whose grade is none of the three, or whose average is zero or less,
                    // appears in no bucket, and SeriesCount becomes the bucket's point count.
                    item.AllData = glucoseChartData.Where(a => a.GlucoseTargetsGrade == item.GlucoseTargetsGrade && a.SugarLevel > 0).ToList();
                    item.SeriesCount = item.AllData.Count;
                }
                return normalAbnormalGlucoseData;
            }
        }

        /// <summary>
        /// Passes the patient ID and includeInGraph flag straight to the repository and returns its
        /// dates unchanged.
        /// </summary>
        public List<DateTime> GetAllGlucoseMeasurementDateByPatientId(int patientId, bool includeInGraph)
        {
            return this.glucoseMeasurementRepository.GetAllGlucoseMeasurementDateByPatientId(patientId, includeInGraph);
        }
    }
}
