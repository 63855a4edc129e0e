/*
 * Checks that the edit dialogs' change checks notice a difference in a single stored value. Two
 * weighings that differ only in bone mass, and two activity details that differ only in intensive
 * duration, must count as changed, while identical copies must not.
 */
using System;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Xunit;

namespace HealthCoach.Tests.Core
{
    // The edit dialogs' change checks: an edit of any one stored value counts as a change, so the
    // dialog asks before the edit is discarded.
    [Collection("GeneralDeclaration")]
    public class EditChangeCheckTests
    {
        static readonly DateTime June3 = new DateTime(2024, 6, 3);

        /// <summary>
        /// Every field is fixed except bone mass, so any change reported can come only from it.
        /// </summary>
        static ScaleMeasurement Weighing(decimal boneMassKg)
        {
            return new ScaleMeasurement
            {
                MeasurementDate = June3, MeasurementTime = June3.AddHours(7), WeightKg = 72.6m, BodyFatPct = 20, BodyFatPctUpper = 22, BodyFatPctLower = 18,
                WaterPct = 55, MusclePct = 40, MusclePctUpper = 42, MusclePctLower = 38, BoneMassKg = boneMassKg, ActivityGrade = 3, IncludeInGraph = true, Comment = ""
            };
        }

        /// <summary>
        /// Fixed likewise except for the two durations.
        /// </summary>
        static ASMeasurementDetails Activity(int normalDuration, int intensiveDuration)
        {
            return new ASMeasurementDetails
            {
                MeasurementDate = June3, MeasurementTime = June3.AddHours(9), NormalDuration = normalDuration, IntensiveDuration = intensiveDuration,
                StepWalked = 3000, StepRun = 0, IncludeInGraph = true, Comment = ""
            };
        }

        [Fact]
        public void EditingOnlyTheBoneMassOrOnlyOneActivityDurationIsAChange()
        {
            // Each call passes "Edit" as the mode; equal pairs are expected false, and pairs one
            // value apart true.
            Assert.False(HelperMethods.CheckIfScaleMeasurementChanged(Weighing(3.0m), Weighing(3.0m), "Edit"));
            Assert.True(HelperMethods.CheckIfScaleMeasurementChanged(Weighing(3.0m), Weighing(3.5m), "Edit"));
            Assert.False(HelperMethods.CheckIfASMeasurementChanged(Activity(30, 0), Activity(30, 0), "Edit"));
            Assert.True(HelperMethods.CheckIfASMeasurementChanged(Activity(30, 0), Activity(30, 15), "Edit"));
        }
    }
}
