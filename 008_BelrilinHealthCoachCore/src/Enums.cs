/*
 * Declares the enumerations shared across the core library, in the nested namespace
 * Belrilin.HealthCoach.Core.Enums, covering measurement grades, settings, glucose timing, device
 * transfer and screen states. There are no methods and no shared state: each type is only a set of
 * named integer constants. Where a member has no explicit value, C# numbers it from 0 upward in
 * the listed order. Several names recur with different numbers, such as Week, BloodPressure and
 * UserRole, which also names the Entity class, so a plain cast between two of these enums does not
 * carry meaning across.
 */
using System;

namespace Belrilin.HealthCoach.Core
{
    namespace Enums
    {
        #region Public Enums

        #region Measurement Enums
        /// <summary>
        /// Enums to States of an measurement
        /// </summary>
        public enum MeasurementType
        {
            /// <summary>
            /// Numbering starts at 1, so default(MeasurementType), which is 0, is not a named
            /// member.
            /// </summary>
            Systolic = 1,
            Diastolic = 2,
            Pulse = 3         
        }

        #endregion

        /// <summary>
        /// Casting to int gives 7, 30 or 365, which match day counts for week, month and year.
        /// SelectDate is 0 and is also the default value.
        /// </summary>
        public enum DateSearchCriteria
        {
            Week = 7,
            Month = 30,
            Year = 365,
            SelectDate = 0
        }

        public enum BodyFatValues
        {
            None = 0,
            Low = 1,
            Normal = 2,
            High = 3,
            VeryHigh = 4
        }

        public enum WHR
        {
            Normal = 0,
            High = 1
        }

        public enum WeightType
        {
            Obesity = 0,
            OverWeight = 1,
            NormalWeight = 2,
            UnderWeight = 3
        }

        public enum MuscleRange
        {
            None=0,
            Little=1,
            Normal=2,
            Good=3

        }

        public enum WaterRange
        {
            Bad=0,
            Good=1,
            VeryGood=2

        }

        /// <summary>
        /// BMI holds the same four categories as WeightType in reverse order, so casting
        /// WeightType.Obesity (0) to BMI gives Underweight.
        /// </summary>
        public enum BMI
        {
            Underweight = 0,
            Normalweight = 1,
            Overweight = 2,
            Obesity = 3
        }

        public enum ImageType
        {
            png = 0

        }


        /// <summary>
        /// Numbers rise as the grade gets milder, from Grade3 at 1 to Optimum at 6, so a larger
        /// value means closer to Optimum. None is 0 and is the default.
        /// </summary>
        public enum WHOGrade
        {
            None = 0,
            Grade3 = 1,
            Grade2 = 2,
            Grade1 = 3,
            HighNormal = 4,
            Normal = 5,
            Optimum = 6
        }

        /// <summary>
        /// Enum to states the units
        /// </summary>
        public enum Unit
        {
            /// <summary>
            /// Starts at 1, so an unset Unit field holds 0, which matches neither member.
            /// </summary>
            Imperial = 1,
            Metric = 2
        }

        /// <summary>
        /// Enum to states the Gender
        /// </summary>
        public enum Gender
        {
            Male = 1,
            Female = 2
        }

        /// <summary>
        /// Enum to states the TimeDuration selected.
        /// </summary>
        public enum TimeDuration
        {
            /// <summary>
            /// Week is 0 here but 7 in DateSearchCriteria, so cast by name, not by number, when
            /// mapping between the two.
            /// </summary>
            Week = 0,
            Month = 1,
            Year = 2
        }

        /// <summary>
        /// Enums to States Transfer Owner
        /// </summary>
        public enum TransferWindowOwner
        {
            DataTransfer = 0,
            ExcelExport = 1
        }

        public enum ASType
        {
            Step = 0, 
            ActivityDistance = 1,
            ActivityDuration = 2
        }

        public enum TimePeriod
        {
            Morning = 1,
            Daytime = 2,
            Evening = 3,
            Night = 4,
            Day=5
        }

        /// <summary>
        /// Values 1 to 5 line up one to one with TimePeriod, so casting TimePeriod.Morning (1)
        /// gives morgens.
        /// </summary>
        public enum TimePeriodGerman
        {
            morgens = 1,
            mittags = 2,
            abends = 3,
            nachts = 4,
            kompletterTag=5
        }


        public enum ActivityType
        {
            Walking=0,
            Running=1
        }

        public enum ImageSize
        {
            /// <summary>
            /// The numbers follow neither size nor list sense (Large is 1, Medium is 2), so do not
            /// compare members numerically to rank sizes.
            /// </summary>
            _Small = 0,
            _Large = 1,
            _Medium = 2,
            _Thumbnail = 3
        }

        /// <summary>
        /// Numbered differently from DeviceClassName, where BloodPressure is 1 and Scale is 3. Only
        /// Glucose (2) has the same number in both.
        /// </summary>
        public enum ExcelExportPageName
        {
            BloodPressure = 0,
            Scale =1,
            Glucose = 2,
            ActivitySensor = 3
        }

        public enum OperationMode
        {
            None = 0,
            Add = 1,
            Edit = 2,
            MemoryEdit = 3
        }

        // User Based Settings Start //
        #region UserLevel

        public enum UserLevel
        {
            Basic=0,
            Advanced=1
        }

        #endregion

        // User Based Settings End //

        #region SettingsRelatedEnums

        public enum SettingsGlucoseTimeBlocks
        {
            /// <summary>
            /// None is last at 4, so an unset value of 0 reads as Breakfast, not None.
            /// </summary>
            Breakfast=0,
            Lunch=1,
            Dinner=2,
            Bedtime=3,
            None=4

        }

        #endregion

        #endregion

        #region Glucose Related Enums

        #region GlucoseUnit

        public enum GlucoseUnit
        {
            mg_dL=0,
            mmol_L=1
        }

        #endregion

        #region GlucoseMealTiming

        public enum GlucoseMealTiming
        {
            None =0,
            Pre = 1,
            Post = 2,
            GeneralMark = 3,
        }
       
        #endregion

        #region GlucoseTimeBlocks
        /// <summary>
        /// For the three meals, even values are Pre and odd values are Post, so Pre_Lunch is 2 and
        /// Post_Lunch is 3. Bedtime is 6.
        /// </summary>
        public enum GlucoseTimeBlocks
        {

            Pre_Breakfast = 0,
            Post_Breakfast = 1,
            Pre_Lunch = 2,
            Post_Lunch = 3,
            Pre_Dinner = 4,
            Post_Dinner = 5,
            Bedtime = 6
        };
        #endregion
        
        #region GlucoseTargetGrade
        public enum GlucoseTargetsGrade
        {
            /// <summary>
            /// The default of 0 is AboveTarget, so an unset grade is read as above target.
            /// </summary>
            AboveTarget = 0,
            WithinTarget = 1,
            BelowTarget = 2,
        }

        #endregion

        #endregion

        #region Smile Reward Related

        public enum SmileReward
        {
            /// <summary>
            /// None is -1, so default(SmileReward) is Level0, not None.
            /// </summary>
            None = -1,
            Level0 =0,
            Level1 = 1,
            Level2 = 2,
            Level3 = 3
        }
        #endregion

        #region HealthVault Related
        public enum OnlineStorage
        {
            None = 0,
            HealthVault = 1,
        }

        #endregion

        #region Migration Tool
        public enum MigrationMode
        {
            DataMigrationMode = 0,
            RestoreApplication = 1,
            SingleUserApplication = 2
        }

        #endregion

        #region New Shake Device Process

        /// <summary>
        /// Connection Status
        /// </summary>
        public enum ConnectionStatus
        {
            /// <summary>
            /// Success
            /// </summary>
            Success=1,
            /// <summary>
            /// Failure
            /// </summary>
            Failure=2

        }

        /// <summary>
        /// Connection Error Code
        /// </summary>
        public enum ConnectionErrorCode
        {
            //common
            /// <summary>
            /// No Device Driver Detected
            /// </summary>
            NoDeviceDriverDetected = 1,
            /// <summary>
            /// No Device Detected
            /// </summary>
            NoDeviceDetected = 2,
            /// <summary>
            /// No Data Found
            /// </summary>
            NoDataFound = 3,
            /// <summary>
            /// Device needs to be detected again
            /// </summary>
            DeviceNeedsToBeDetectedAgain = 4,
            /// <summary>
            /// Data Transfer failure
            /// </summary>
            DataTransferFailure = 5,
            /// <summary>
            /// Formate Data error
            /// </summary>
            FormateDataError = 6,
            /// <summary>
            /// Device needs to reset
            /// </summary>
            DeviceNeedsToReset = 7,
            /// <summary>
            /// Transfer Canceled
            /// </summary>
            DataTransferCanceled = 8
        }

        #endregion

        #region ActivityTab Enums
        /// <summary>
        /// No values are given, so Bodyfat is 0 through WHR at 8. Inserting a member shifts every
        /// later value.
        /// </summary>
        public enum ScaleToolTip
        {
            Bodyfat,WaterPct,MuscleMass,AMR,BMR,BMI,IdealWeight,ActivityLevel,WHR
        }

        #endregion

        #region UserRole

        /// <summary>
        /// Admin is 0 here but 1 in UserInRole, and Normal is 1 here but 2 there, so casting
        /// between the two changes the role.
        /// </summary>
        public enum UserRole
        {
            Admin = 0,
            Normal=1,
            Both=2
        }
        #endregion

        #region Admin Related

        public enum UserInRole
        {
            None=0,
            Admin=1,
            Normal=2
        }

        #endregion

        #region Online Features 

        public enum ApplicationNames
        {
            /// <summary>
            /// ToString returns the member name. This text is separate and is read through
            /// reflection as a DescriptionAttribute on the enum field.
            /// </summary>
            [System.ComponentModel.Description("HealthManagerPC 2.2")]
            HealthManagerPC=0,

            [System.ComponentModel.Description("Belrilin Health Coach 1.1")]
            Belrilin = 1

        }

        #endregion

        public enum ProlificDriverVersionCheck
        {
            /// <summary>
            /// NotFound is 0, so an unset check result reads as not found.
            /// </summary>
            NotFound=0,
            WrongVersion=1,
            CorrectVersion=2

        }

        #region Health Coach 1.3

        public enum Lookup
        {
            StrengthUnit=0,
            DoseUnit=1,
            HowTaken=2,
            DateFormat=3,
            TimeFormat=4,
            MetricFormat=5,
            Language=6
        }

        public enum MedicationDataType
        {
            All,
            Medication,
            MedicationRef
        }

        //For Home Page
        public enum TabControlCatagory
        {
            DeviceClassTab = 0,
            UserProfileTab = 1,
            HomePage = 2,
            Cockpit = 3,
            Medication = 4
        }

        //For Data Transfer
        public enum GridOwner
        {
            DataTab = 0,
            DataTransfer = 1,
            HealthVault = 2
        }

        #endregion

        #region Health Coach 1.3 Enhancements

        public enum DecimalPlaceForExcelExport
        {
            /// <summary>
            /// Implicit numbering gives single 0, two 1 and zero 2, so the numeric value is not the
            /// count of decimal places.
            /// </summary>
            single,two,zero
        }

        public enum ResetSettings
        {
            BPDurationSettings,GlucoseSettings,AllSettings
        }

        #endregion

        public enum Devices
        {
            /// <summary>
            /// None is 0 and the rest follow in listed order, for example GL40 is 7 and GL40_mgdL
            /// is 11. Adding a member anywhere but the end renumbers the later ones, which changes
            /// any stored numeric value.
            /// </summary>
            None,
            SBM45,
            SBF48,
            SBM44,
            BM65,
            BF100,
            BG64,
            GL40,
            GL32,
            GL50,
            GL44,
            GL40_mgdL,
            GL32_mgdL,
            GL50_mgdL,
            GL44_mgdL,
            BC58,
            AS50,
            BM47Connect,
            BM70,
            PBM77_Plus_BP

        }

        /// <summary>
        /// No member is 0, so default(DeviceClassName) is unnamed.
        /// </summary>
        public enum DeviceClassName
        {
            /// <summary>
            /// Listed out of numeric order: Glucose is 2 and Scale is
            /// 3.
            /// </summary>
            BloodPressure=1,
            Scale = 3,
            Glucose = 2,
            ActivitySensor = 4,
            ThermometerEar = 5,
            ThermometerForeHead = 6
        }

        public enum DataTransferDeviceClass
        {
            BloodPresure,
            DiagnosticScale
        }

        public enum UserOnDevice
        {

            /// <summary>
            /// Starts at 1, so an unset value of 0 names no device slot.
            /// </summary>
            Device1 = 1,
            Device2 = 2
        }




        public enum SecurityMode
        {
            /// <summary>
            /// Add is 0, so an unset mode reads as Add.
            /// </summary>
            Add,
            Update
        }

        public enum PageType
        {
            None,
            UserControl,
            ChildWindow
        }

        /// <summary>
        /// Tab indexes of the activity sensor tab control, in the order of its tabs.
        /// </summary>
        public enum TabIndexType
        {
            ASTrends = 0,
            ASData = 1
        }

        public enum SelectedButton
        {
            /// <summary>
            /// None is 0 and is the default before any button is chosen.
            /// </summary>
            None,
            Save,
            DontSave,
            Cancel
        }

        public enum SettingsComboItems
        {
            /// <summary>
            /// Implicit numbering from MyProfile at 0 to ASSetting at 5 follows the listed order.
            /// </summary>
            MyProfile,
            MyDevices,
            BPSetting,
            ScaleSetting,
            GlucoseSetting,
            ASSetting
        }
    }
}
