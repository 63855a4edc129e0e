/*
 * Builds the layout for a PDF table of activity measurements: localized column and sub-column
 * captions, column widths, text alignments, and an empty list for the data rows. The constructor
 * does all of this from global state, so GeneralDeclaration.settings and
 * GeneralDeclaration.currentPatientDetails must be populated before an instance is created. It
 * also needs a running WPF Application, because every caption comes from
 * Application.Current.Resources. After construction the object holds no logic, so export code
 * reads the public properties and fills ActivityMeasurement.
 */
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using System.Collections.Generic;
using System.Windows;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Holds plain, settable properties that the constructor fills with defaults, so callers can
    /// override any caption, width or alignment after construction and before rendering.
    /// </summary>
    public class PDFExportMesurmentActivity
    {
        /// <summary>
        /// Every caption lookup calls ToString on the resource right away, so each key must resolve
        /// to a resource in the application's resource dictionaries or the constructor fails
        /// partway through.
        /// </summary>
        public PDFExportMesurmentActivity()
        {
            // Main column headers are resolved first and stay the same whatever the unit system,
            // except the distance and fat columns chosen just below.
            this.MeasurementDate_Header = Application.Current.Resources["ASActivity_PDF_MeasurementDate"].ToString();
            this.TotalStepsWalked_Header = Application.Current.Resources["ASActivity_PDF_TotalStepsWalked"].ToString();
            this.TotalStepsRun_Header = Application.Current.Resources["ASActivity_PDF_TotalStepsRun"].ToString();
            this.TotalNormalDuration_Header = Application.Current.Resources["ASActivity_PDF_TotalNormalDuration"].ToString();
            this.TotalIntensiveDuration_Header = Application.Current.Resources["ASActivity_PDF_TotalIntensiveDuration"].ToString();
            // Only the distance and fat-burnt labels depend on the unit setting. Any MetricFormat
            // that HelperMethods does not match to "Imperial", including an empty or unknown one,
            // takes the metric branch.
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                // In Imperial mode the properties ending in "Km" hold the miles captions, so their
                // names do not show which unit the column really uses.
                this.TotalNormalDistanceKm_Header = Application.Current.Resources["ASActivity_PDF_TotalDistanceWalkedMiles"].ToString();
                this.TotalIntensiveDistanceKm_Header = Application.Current.Resources["ASActivity_PDF_TotalDistanceRunMiles"].ToString();
                // FatBurnt_Header receives the ounces caption here and the grams caption in the
                // else branch. FatBurntGram_Header and FatBurntOunce_Header are not assigned by
                // the constructor.
                this.FatBurnt_Header = Application.Current.Resources["ASActivity_Master_DG_FatBurntOunces"].ToString();
            }
            else
            {
                // Metric captions for walked and run distance, paired with the gram caption for
                // fat burnt, mirror the three Imperial assignments above one for one.
                this.TotalNormalDistanceKm_Header = Application.Current.Resources["ASActivity_PDF_TotalDistanceWalked"].ToString();
                this.TotalIntensiveDistanceKm_Header = Application.Current.Resources["ASActivity_PDF_TotalDistanceRun"].ToString();
                this.FatBurnt_Header = Application.Current.Resources["ASActivity_Master_DG_FatBurntGram"].ToString();
            }
            // Calorie and reward-level headers do not depend on the unit system.
            this.DailyKKcal_Header = Application.Current.Resources["ASActivity_PDF_CalorieConsumption"].ToString();
            this.SmileLevel_Header = Application.Current.Resources["ASActivity_PDF_RewardLevel"].ToString();

            // Sub-headers label the detail columns under each day. Comment_SubHeader gets a value
            // here but is replaced by the user-level check that follows.
            this.IncludeInGraph_SubHeader = Application.Current.Resources["ASActivity_PDF_ABR_IncludedinAnalysis"].ToString();
            // CommentWithMedication_SubHeader always gets the basic comment caption, whatever the
            // user level.
            this.CommentWithMedication_SubHeader = Application.Current.Resources["ASActivity_PDF_CommentBasic"].ToString();
            this.Comment_SubHeader = Application.Current.Resources["ASActivity_PDF_Comment"].ToString();
            this.StepRun_SubHeader = Application.Current.Resources["ASActivity_PDF_Detail_StepsRun"].ToString();
            this.StepWalked_SubHeader = Application.Current.Resources["ASActivity_PDF_Detail_StepsWalked"].ToString();
            this.IntensiveDuration_SubHeader = Application.Current.Resources["ASActivity_PDF_Detail_IntensiveDuration"].ToString();
            this.NormalDuration_SubHeader = Application.Current.Resources["ASActivity_PDF_Detail_NormalDuration"].ToString();
            this.MeasurementTime_SubHeader = Application.Current.Resources["ASActivity_PDF_Detail_MeasurementTime"].ToString();
            this.MeasurementDate_SubHeader = Application.Current.Resources["ASActivity_PDF_Detail_MeasurementDate"].ToString();
            this.ImageForIsManually_SubHeader = Application.Current.Resources["ASActivity_PDF_ABR_Manual"].ToString();
            // This check decides the final comment heading and replaces the value set just above.
            // Advanced accounts get the "ASActivity_PDF_Comment" text and all other levels get
            // "ASActivity_PDF_CommentBasic". The match against the enum name ignores case, so
            // "advanced" and "ADVANCED" both count as Advanced. A null UserLevel throws here,
            // before any sizes or alignments are set.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
            {
                Comment_SubHeader = Application.Current.Resources["ASActivity_PDF_Comment"].ToString();
            }
            else
            {
                Comment_SubHeader = Application.Current.Resources["ASActivity_PDF_CommentBasic"].ToString();
            }


            // Width values for the main columns. The code shows no unit for them and no rule tying
            // them to a total, so widening one column does not shrink another.
            this.Date_Size = 100;
            this.TotalStepsWalked_Size = 100;
            this.TotalStepsRun_Size = 120;
            this.TotalNormalDuration_Size = 80;
            this.TotalIntensiveDuration_Size = 100;
            this.TotalNormalDistanceKm_Size = 80;
            this.TotalIntensiveDistanceKm_Size = 70;
            // FatBurntGram_Size and FatBurntOunce_Size are kept separately from FatBurnt_Size,
            // which goes with the single FatBurnt_Header chosen by unit above.
            this.FatBurntGram_Size = 80;
            this.FatBurntOunce_Size = 100;
            this.FatBurnt_Size = 90;
            this.DailyKKcal_Size = 100;
            // SmileLevel gets the widest column at 200, double the 100 used by the date,
            // walked-steps, intensive-duration and calorie columns.
            this.SmileLevel_Size = 200;
            this.IncludeInGraph_Size = 70;

            // Only the reward-level column is centered. The numeric columns below are
            // right-aligned so digits line up, and the date column is left-aligned.
            this.SmileLevel_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;

            this.DailyKKcal_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.FatBurnt_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.FatBurntOunce_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.FatBurntGram_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.TotalIntensiveDistanceKm_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.TotalNormalDistanceKm_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.TotalIntensiveDuration_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.TotalNormalDuration_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.TotalNormalDistanceKm_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.TotalIntensiveDuration_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.TotalStepsRun_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.TotalStepsWalked_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;

            // MeasurementDate_Alignment and ImageForIsManually_Alignment are the only header
            // alignments that are not right-aligned numeric columns, apart from SmileLevel above.
            this.MeasurementDate_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Left;
            this.ImageForIsManually_Alignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;

            // For SubHeads
            this.MeasurementDate_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Left;
            this.MeasurementTime_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Left;
            // Sub-column alignment follows the same idea as the headers: durations, step counts
            // and stride values are right-aligned, date, time and comment text are left-aligned,
            // and the included-in-analysis flag is centered.
            this.NormalDuration_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.IntensiveDuration_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.StepWalked_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.StepRun_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.Comment_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Left;
            this.CommentWithMedication_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Left;
            this.StrideRunCm_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.StrideWalkCm_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Right;
            this.IncludeInGraph_SubAlignment = Telerik.Windows.Documents.Layout.RadTextAlignment.Center;

            // Starts as an empty list rather than null, so export code can add rows without
            // checking for null first.
            this.ActivityMeasurement = new List<PDFExportActivityMasterMeasurementData>();
        }

        #region Header Properties
        /// <summary>
        /// Header captions. All except FatBurntGram_Header and FatBurntOunce_Header are filled by
        /// the constructor from application resources.
        /// </summary>
        public string MeasurementDate_Header { get; set; }
        public string TotalStepsWalked_Header { get; set; }
        public string TotalStepsRun_Header { get; set; }
        public string TotalNormalDuration_Header { get; set; }
        public string TotalIntensiveDuration_Header { get; set; }
        public string TotalNormalDistanceKm_Header { get; set; }
        public string TotalIntensiveDistanceKm_Header { get; set; }
        public string FatBurntGram_Header { get; set; }
        public string FatBurntOunce_Header { get; set; }
        public string FatBurnt_Header { get; set; }
        public string DailyKKcal_Header { get; set; }
        public string SmileLevel_Header { get; set; }
        #endregion

        #region Sub Header Properties
        public string MeasurementDate_SubHeader { get; set; }
        public string MeasurementTime_SubHeader { get; set; }
        public string NormalDuration_SubHeader { get; set; }
        public string IntensiveDuration_SubHeader { get; set; }
        public string StepWalked_SubHeader { get; set; }
        public string ImageForIsManually_SubHeader { get; set; }
        public string StepRun_SubHeader { get; set; }
        /// <summary>
        /// Holds the advanced or basic comment caption, depending on the user-level check in the
        /// constructor.
        /// </summary>
        public string Comment_SubHeader { get; set; }
        public string CommentWithMedication_SubHeader { get; set; }
        /// <summary>
        /// StrideWalkCm_SubHeader and StrideRunCm_SubHeader get no caption from the constructor,
        /// although their alignments are set there.
        /// </summary>
        public string StrideWalkCm_SubHeader { get; set; }
        public string StrideRunCm_SubHeader { get; set; }
        public string IncludeInGraph_SubHeader { get; set; }
        #endregion

        #region Column Size
        /// <summary>
        /// Column widths as plain integers. Of these, only ImageForIsManually_Size is not assigned
        /// by the constructor.
        /// </summary>
        public int Date_Size { get; set; }
        public int TotalStepsWalked_Size { get; set; }
        public int TotalStepsRun_Size { get; set; }
        public int TotalNormalDuration_Size { get; set; }
        public int TotalIntensiveDuration_Size { get; set; }
        public int TotalNormalDistanceKm_Size { get; set; }
        public int TotalIntensiveDistanceKm_Size { get; set; }
        public int FatBurntGram_Size { get; set; }
        public int FatBurntOunce_Size { get; set; }
        public int FatBurnt_Size { get; set; }
        public int DailyKKcal_Size { get; set; }
        public int SmileLevel_Size { get; set; }
        public int ImageForIsManually_Size { get; set; }
        public int IncludeInGraph_Size { get; set; }
        #endregion

        #region Header Alignment
        /// <summary>
        /// Header alignments use Telerik's RadTextAlignment directly, so whatever consumes this
        /// object must lay out with Telerik's document model.
        /// </summary>
        public Telerik.Windows.Documents.Layout.RadTextAlignment MeasurementDate_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment TotalStepsWalked_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment TotalStepsRun_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment TotalNormalDuration_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment TotalIntensiveDuration_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment TotalNormalDistanceKm_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment TotalIntensiveDistanceKm_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment FatBurntGram_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment FatBurntOunce_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment FatBurnt_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment DailyKKcal_Alignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment SmileLevel_Alignment { get; set; }
        #endregion

        #region SubHeader Alignment
        /// <summary>
        /// Alignments for the detail sub-columns, each set in the constructor.
        /// </summary>
        public Telerik.Windows.Documents.Layout.RadTextAlignment MeasurementDate_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment MeasurementTime_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment NormalDuration_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment IntensiveDuration_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment StepWalked_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment StepRun_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment Comment_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment CommentWithMedication_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment StrideRunCm_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment StrideWalkCm_SubAlignment { get; set; }
        public Telerik.Windows.Documents.Layout.RadTextAlignment IncludeInGraph_SubAlignment { get; set; }
        /// <summary>
        /// Despite sitting among the sub-header alignments, this one is set together with the
        /// header alignments in the constructor, to Center.
        /// </summary>
        public Telerik.Windows.Documents.Layout.RadTextAlignment ImageForIsManually_Alignment { get; set; }
        #endregion 

        /// <summary>
        /// One entry per exported measurement, filled by the caller after construction. This class
        /// never reads or changes the list itself.
        /// </summary>
        public List<PDFExportActivityMasterMeasurementData> ActivityMeasurement { get; set; }
    }
}
