/*
 * Checks the blood pressure rules against hand-built readings: which readings a chart period
 * keeps, the per-day and per-time averages, the WHO grade and the mean arterial pressure. Each
 * fact builds a small list with Reading, calls one rule and asserts the exact values and order
 * that come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Xunit;

namespace HealthCoach.Tests.Core
{
    // The rules MeasurementsService builds the blood pressure charts on: the time-period filter,
    // the averages by day and by time, and the WHO grade of a reading.
    [Collection("GeneralDeclaration")]
    public class BloodPressureRulesTests
    {
        /// <summary>
        /// Builds a reading for patient 1 on the given day and hour, at minute 15, with one value
        /// for date and time, MAD from the rule the last theory checks, and by default charted,
        /// without comment and not manual.
        /// </summary>
        private static Measurements Reading(int day, int hour, int systolic, int diastolic, int pulse, TimePeriod period,
            bool inGraph = true, string comment = null, bool manual = false)
        {
            DateTime at = new DateTime(2024, 3, day, hour, 15, 0);
            return new Measurements
            {
                PatientId = 1, MeasurementDate = at, MeasurementTime = at, TimePeriod = period, IncludeInGraph = inGraph,
                Systolic = systolic, Diastolic = diastolic, Pulse = pulse, MAD = GeneralMethods.CalculateMADValue(systolic, diastolic),
                Comment = comment, IsAddedManually = manual
            };
        }

        [Fact]
        public void FilterKeepsChartedReadingsOfThePeriodInDateOrder()
        {
            var noTime = Reading(4, 7, 120, 80, 60, TimePeriod.Morning);
            // A charted morning reading without a time of day is still expected to be dropped.
            noTime.MeasurementTime = null;
            // Of the five readings, only the two charted morning ones with a time pass; the
            // evening one, the one kept out of the graph and the timeless one drop out.
            var list = new List<Measurements>
            {
                Reading(5, 7, 121, 81, 61, TimePeriod.Morning),
                Reading(3, 8, 122, 82, 62, TimePeriod.Morning),
                Reading(3, 19, 130, 85, 70, TimePeriod.Evening),
                Reading(4, 6, 140, 90, 70, TimePeriod.Morning, inGraph: false),
                noTime
            };

            List<Measurements> morning = list.SelectMeasurementsByFilterCriteria(TimePeriod.Morning);

            // The result is sorted by date, day 3 (122) before day 5 (121), though the list has
            // them the other way round; a null list gives an empty result.
            Assert.Equal(new[] { 122, 121 }, morning.Select(m => m.Systolic.Value));
            Assert.Empty(((List<Measurements>)null).SelectMeasurementsByFilterCriteria(TimePeriod.Morning));
        }

        [Fact]
        public void DailyAveragesAreRoundedPerDayAndPeriodAndCarryCommentsAndManualMarks()
        {
            // Day 1 holds two morning readings and one evening reading and day 2 one evening
            // reading, so three points are expected, one per day and period.
            var list = new List<Measurements>
            {
                Reading(2, 20, 150, 95, 70, TimePeriod.Evening),
                Reading(1, 7, 120, 80, 60, TimePeriod.Morning, comment: "after coffee"),
                Reading(1, 8, 121, 81, 61, TimePeriod.Morning, comment: "rested", manual: true),
                Reading(1, 19, 180, 100, 90, TimePeriod.Evening),
            };

            List<ChartData> points = list.GetAverageMeasurementsByDay();

            Assert.Equal(3, points.Count);
            ChartData morning = points.Single(p => p.TimePeriod == TimePeriod.Morning);
            // 120.5 / 80.5 / 60.5 round away from zero.
            Assert.Equal(new[] { 121, 81, 61 }, new[] { morning.Systolic, morning.Diastolic, morning.Pulse });
            // The comments of a group are joined in list order, each one followed by a newline,
            // the last included.
            Assert.Equal("after coffee" + Environment.NewLine + "rested" + Environment.NewLine, morning.Comment);
            // The morning point, which holds the one manual reading, is #FFFFFF; the day 1 evening
            // point, which holds none, is #AAAAAA.
            Assert.Equal("#FFFFFF", morning.PointColor);
            ChartData evening = points.Single(p => p.TimePeriod == TimePeriod.Evening && p.dtMeasurementDate.Day == 1);
            Assert.Equal("#AAAAAA", evening.PointColor);
            Assert.Equal("#f03b43", evening.SeriesColor);
            // Points come back ordered by day, though the list starts with the day 2 reading.
            Assert.Equal(new[] { 1, 1, 2 }, points.Select(p => p.dtMeasurementDate.Day));
        }

        [Fact]
        public void AveragesByTimeGroupOnePointPerDayUnderTheGivenPeriod()
        {
            var list = new List<Measurements>
            {
                Reading(1, 7, 120, 80, 60, TimePeriod.Morning),
                Reading(1, 8, 130, 90, 70, TimePeriod.Morning),
                Reading(2, 7, 110, 70, 50, TimePeriod.Morning),
            };

            // The readings are Morning, but every result carries the Night period passed in; the
            // date list passed is empty.
            List<Measurements> averages = list.GetAverageDataByTime(new List<DateTime>(), TimePeriod.Night);

            Assert.Equal(2, averages.Count);
            Measurements first = averages.Single(m => m.MeasurementDate == new DateTime(2024, 3, 1));
            // Day 1 averages (120 + 130) / 2 and likewise, with no rounding in play.
            Assert.Equal(new[] { 125d, 85d, 65d }, new[] { first.AvgSystolic, first.AvgDiastolic, first.AvgPulse });
            Assert.All(averages, m => Assert.Equal(TimePeriod.Night, m.TimePeriod));
        }

        [Fact]
        public void DistributedAnalysisGradesTheRoundedDailyAverage()
        {
            // 139.5 rounds to 140, which is Grade1; grading the raw average would give HighNormal.
            var list = new List<Measurements>
            {
                Reading(1, 7, 139, 80, 60, TimePeriod.Morning),
                Reading(1, 8, 140, 80, 60, TimePeriod.Morning),
            };

            ChartData point = list.GetAverageMeasurementsByDayForDistributedAnalysis(TimePeriod.Morning).Single();

            Assert.Equal(140, point.Systolic);
            Assert.Equal(WHOGrade.Grade1, point.Grade);
            Assert.Equal(TimePeriod.Morning, point.TimePeriod);
        }

        /// <summary>
        /// Each row marks a boundary: a zero on either side gives None; systolic 180 or diastolic
        /// 110 alone gives Grade3; 179/100 gives Grade2; systolic 140 alone gives Grade1; diastolic
        /// 89 or systolic 130 alone gives HighNormal; 120/79 is Normal and 119/79 Optimum.
        /// </summary>
        [Theory]
        [InlineData(0, 80, WHOGrade.None)]
        [InlineData(120, 0, WHOGrade.None)]
        [InlineData(180, 70, WHOGrade.Grade3)]
        [InlineData(125, 110, WHOGrade.Grade3)]
        [InlineData(179, 100, WHOGrade.Grade2)]
        [InlineData(140, 60, WHOGrade.Grade1)]
        [InlineData(110, 89, WHOGrade.HighNormal)]
        [InlineData(130, 70, WHOGrade.HighNormal)]
        [InlineData(120, 79, WHOGrade.Normal)]
        [InlineData(119, 79, WHOGrade.Optimum)]
        public void WhoGradeTakesTheWorseOfSystolicAndDiastolic(double systolic, double diastolic, WHOGrade grade)
        {
            Assert.Equal(grade, HelperMethods.GetWHOGrade(systolic, diastolic));
        }

        /// <summary>
        /// 80 + 40/3 = 93.3 gives 93 and 80 + 41/3 = 93.7 gives 94, so the result is rounded, not
        /// cut off; 110 + 70/3 = 133.3 gives 133.
        /// </summary>
        [Theory]
        [InlineData(120, 80, 93)]
        [InlineData(121, 80, 94)]
        [InlineData(180, 110, 133)]
        public void MeanArterialPressureIsDiastolicPlusAThirdOfPulsePressure(int systolic, int diastolic, int mad)
        {
            Assert.Equal(mad, GeneralMethods.CalculateMADValue(systolic, diastolic));
        }
    }
}
