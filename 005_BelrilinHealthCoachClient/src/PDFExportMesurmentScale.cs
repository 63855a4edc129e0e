/*
 * Describes the layout of a PDF table of scale measurements: for each column it holds a header
 * text, an integer width and a text alignment, and it also holds a list for the row data. The
 * constructor fills every one of these values at once. It reads the unit setting in
 * GeneralDeclaration.settings.MetricFormat to choose between pound/inch-named and kilogram/plain
 * resource keys. It then takes all header labels from App.Current.Resources. Every property keeps
 * a public setter, so a caller may override any header, width or alignment after construction and
 * before the table is built.
 */
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Documents.Layout;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core;
using System.Windows;
using System.Windows.Controls;

namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// The unit choice is fixed when the instance is created, so changing settings.MetricFormat
    /// afterwards does not change headers already built; create a new instance to pick up the new
    /// unit.
    /// </summary>
    public class PDFExportMesurmentScale
    {
        /// <summary>
        /// Needs a running WPF application whose resources define every key used here. A missing
        /// key makes the ResourceDictionary indexer return null, and the following ToString() call
        /// then throws NullReferenceException. The exception is the two weight headers' direct
        /// concatenation of the indexer result, which only yields an empty label.
        /// </summary>
        public PDFExportMesurmentScale()
        {
            // Any MetricFormat value that CheckStringEquality does not treat as equal to
            // "Imperial" falls through to the kilogram branch, so the metric resource keys are the
            // default.
            if (HelperMethods.CheckStringEquality(GeneralDeclaration.settings.MetricFormat, "Imperial"))
            {
                WeightDisplayString_Header = "    " + App.Current.Resources["Scale_DG_Pound"] + "    */Images\\icon_scaleWeight_PDF.png";//Set as the particular image that is require for each parameter
                BoneMassDisplayString_Header = "    " + App.Current.Resources["Scale_DG_Pound"].ToString() + "    */Images\\icon_scaleBone_PDF.png";
                // Target weight, hip and waist headers carry no '*' and no image path, so they are
                // plain text in both branches.
                TargetWeightDisplayString_Header = App.Current.Resources["Scale_PDF_TergetWeightPound"].ToString();
                HipCircumferenceDisplayString_Header = App.Current.Resources["Scale_PDF_HipCircumferenceInch"].ToString();
                WaistCircumferenceDisplayString_Header = App.Current.Resources["Scale_PDF_WaistCircumferenceInch"].ToString();
            }
            else
            {
                // Mirrors the imperial branch with the same icon paths and the same five headers;
                // only the resource keys differ.
                WeightDisplayString_Header = "    " + App.Current.Resources["Scale_DG_Kg"] + "    */Images\\icon_scaleWeight_PDF.png";
                BoneMassDisplayString_Header = "    " + App.Current.Resources["Scale_DG_Kg"].ToString() + "    */Images\\icon_scaleBone_PDF.png";
                TargetWeightDisplayString_Header = App.Current.Resources["Scale_PDF_TergetWeightKg"].ToString();
                HipCircumferenceDisplayString_Header = App.Current.Resources["Scale_PDF_HipCircumference"].ToString();
                WaistCircumferenceDisplayString_Header = App.Current.Resources["Scale_PDF_WaistCircumference"].ToString();
            }

            // Percentage headers do not depend on the unit setting. Water, muscle and body fat
            // share one label key and differ only in the icon path after the '*'.
            WaterPctString_Header = "    " + App.Current.Resources["Scale_DG_Percentage"].ToString() + "    */Images\\icon_scaleWater_PDF.png";
            MusclePctString_Header = "    " + App.Current.Resources["Scale_DG_Percentage"].ToString() + "    */Images\\icon_scaleMuscle_PDF.png";
            // The upper/lower variants differ from the padded form: the threshold label, one space
            // and the percentage label sit directly before '*', with no four-space padding.
            MusclePctUpperString_Header = App.Current.Resources["ScaleAddEdit_DG_MuscleShareAbove"].ToString() + " " + App.Current.Resources["Scale_DG_Percentage"].ToString() + "*/Images\\icon_scaleMuscle_PDF.png";
            MusclePctLowerString_Header = App.Current.Resources["ScaleAddEdit_DG_MuscleShareBelow"].ToString() + " " + App.Current.Resources["Scale_DG_Percentage"].ToString() + "*/Images\\icon_scaleMuscle_PDF.png";
            BodyFatPctString_Header = "    " + App.Current.Resources["Scale_DG_Percentage"].ToString() + "    */Images\\icon_grayBF_PDF.png";
            BodyFatPctUpperString_Header = App.Current.Resources["ScaleAddEdit_DG_BodyFatAbove"].ToString() + " " + App.Current.Resources["Scale_DG_Percentage"].ToString() + "*/Images\\icon_grayBF_PDF.png";
            BodyFatPctLowerString_Header = App.Current.Resources["ScaleAddEdit_DG_BodyFatDown"].ToString() + " " + App.Current.Resources["Scale_DG_Percentage"].ToString() + "*/Images\\icon_grayBF_PDF.png";
            // All headers from here on are plain text taken from a single resource key each, with
            // no icon part.
            Date_Header = App.Current.Resources["Scale_DG_Date"].ToString();
            Time_Header = App.Current.Resources["Scale_DG_Time"].ToString();
            BMIString_Header = App.Current.Resources["Scale_DG_BMI"].ToString();
            BMRKCal_Header = App.Current.Resources["Scale_DG_BMR"].ToString();
            AMRKcalString_Header = App.Current.Resources["Scale_DG_AMR"].ToString();
            ActivityGradeString_Header = App.Current.Resources["Scale_PDF_ActivityLevel"].ToString();
            WHRString_Header = App.Current.Resources["Scale_DG_WHR"].ToString();
            ImageForIsManually_Header = App.Current.Resources["Scale_DG_ABR_Manual"].ToString();
            IncludeInGraph_Header = App.Current.Resources["Scale_PDF_ABR_IncludedinAnalysis"].ToString();
            Comment_Header = App.Current.Resources["Scale_PDF_Comment"].ToString();

            // Widths are plain integers. If every column is used, they add up to 1357: 110 + 85
            // for date and time, thirteen columns of 50 (650), plus 80, 60, 62, 65, 65, 70 and
            // 110. Widening one column raises that total by the same amount.
            Date_Size = 110;
            Time_Size = 85;
            WeightDisplayString_Size = 50;
            BodyFatPctString_Size = 50;
            BodyFatPctUpperString_Size = 50;
            BodyFatPctLowerString_Size = 50;
            WaterPctString_Size = 50;
            MusclePctString_Size = 50;
            MusclePctUpperString_Size = 50;
            MusclePctLowerString_Size = 50;
            BoneMassDisplayString_Size = 50;
            BMIString_Size = 50;
            BMRKCal_Size = 50;
            AMRKcalString_Size = 50;
            ActivityGradeString_Size = 80;
            WaistCircumferenceDisplayString_Size = 60;
            HipCircumferenceDisplayString_Size = 62;
            WHRString_Size = 50;
            TargetWeightDisplayString_Size = 65;
            ImageForIsManually_Size = 65;
            IncludeInGraph_Size = 70;
            Comment_Size = 110;

            // Date, time and comment are left-aligned. The weight, body-fat, water, muscle and
            // bone-mass columns and the manual/included flags are centred. BMI, BMR, AMR,
            // activity, waist, hip, WHR and target weight are right-aligned.
            Date_Alignment = RadTextAlignment.Left;
            Time_Alignment = RadTextAlignment.Left;
            WeightDisplayString_Alignment = RadTextAlignment.Center;
            BodyFatPctString_Alignment = RadTextAlignment.Center;
            BodyFatPctUpperString_Alignment = RadTextAlignment.Center;
            BodyFatPctLowerString_Alignment = RadTextAlignment.Center;
            WaterPctString_Alignment = RadTextAlignment.Center;
            MusclePctString_Alignment = RadTextAlignment.Center;
            MusclePctUpperString_Alignment = RadTextAlignment.Center;
            MusclePctLowerString_Alignment = RadTextAlignment.Center;
            BoneMassDisplayString_Alignment = RadTextAlignment.Center;
            BMIString_Alignment = RadTextAlignment.Right;
            BMRKCal_Alignment = RadTextAlignment.Right;
            AMRKcalString_Alignment = RadTextAlignment.Right;
            ActivityGradeString_Alignment = RadTextAlignment.Right;
            WaistCircumferenceDisplayString_Alignment = RadTextAlignment.Right;
            HipCircumferenceDisplayString_Alignment = RadTextAlignment.Right;
            WHRString_Alignment = RadTextAlignment.Right;
            TargetWeightDisplayString_Alignment = RadTextAlignment.Right;
            ImageForIsManually_Alignment = RadTextAlignment.Center;
            IncludeInGraph_Alignment = RadTextAlignment.Center;
            Comment_Alignment = RadTextAlignment.Left;

            // The row list starts empty rather than null, so rows can be added right after
            // construction. The public setter still allows replacing it with another list or null.
            scaleMeasurement = new List<PDFExportScaleMeasurementData>();
        }

        /// <summary>
        /// Each column is described by three properties sharing one prefix (_Header, _Size,
        /// _Alignment). A new column needs all three plus its assignments in the constructor;
        /// otherwise it keeps null text, width 0 and the enum's zero value.
        /// </summary>
        public string Date_Header { get; set; }
        public string Time_Header { get; set; }
        public string WeightDisplayString_Header { get; set; }
        public string BodyFatPctString_Header { get; set; }
        public string BodyFatPctUpperString_Header { get; set; }
        public string BodyFatPctLowerString_Header { get; set; }
        public string WaterPctString_Header { get; set; }
        public string MusclePctString_Header { get; set; }
        public string MusclePctUpperString_Header { get; set; }
        public string MusclePctLowerString_Header { get; set; }
        public string BoneMassDisplayString_Header { get; set; }
        public string BMIString_Header { get; set; }
        public string BMRKCal_Header { get; set; }
        public string AMRKcalString_Header { get; set; }
        public string ActivityGradeString_Header { get; set; }
        public string WaistCircumferenceDisplayString_Header { get; set; }
        public string HipCircumferenceDisplayString_Header { get; set; }
        public string WHRString_Header { get; set; }
        public string TargetWeightDisplayString_Header { get; set; }
        public string ImageForIsManually_Header { get; set; }
        public string IncludeInGraph_Header { get; set; }
        public string Comment_Header { get; set; }
        /// <summary>
        /// Column widths, one per header above, in the same order as the headers.
        /// </summary>
        public int Date_Size { get; set; }
        public int Time_Size { get; set; }
        public int WeightDisplayString_Size { get; set; }
        public int BodyFatPctString_Size { get; set; }
        public int BodyFatPctUpperString_Size { get; set; }
        public int BodyFatPctLowerString_Size { get; set; }
        public int WaterPctString_Size { get; set; }
        public int MusclePctString_Size { get; set; }
        public int MusclePctUpperString_Size { get; set; }
        public int MusclePctLowerString_Size { get; set; }
        public int BoneMassDisplayString_Size { get; set; }
        public int BMIString_Size { get; set; }
        public int BMRKCal_Size { get; set; }
        public int AMRKcalString_Size { get; set; }
        public int ActivityGradeString_Size { get; set; }
        public int WaistCircumferenceDisplayString_Size { get; set; }
        public int HipCircumferenceDisplayString_Size { get; set; }
        public int WHRString_Size { get; set; }
        public int TargetWeightDisplayString_Size { get; set; }
        public int ImageForIsManually_Size { get; set; }
        public int IncludeInGraph_Size { get; set; }
        public int Comment_Size { get; set; }

        /// <summary>
        /// Text alignment for each column, again one per header and in the same order.
        /// </summary>
        public RadTextAlignment Date_Alignment { get; set; }
        public RadTextAlignment Time_Alignment { get; set; }
        public RadTextAlignment WeightDisplayString_Alignment { get; set; }
        public RadTextAlignment BodyFatPctString_Alignment { get; set; }
        public RadTextAlignment BodyFatPctUpperString_Alignment { get; set; }
        public RadTextAlignment BodyFatPctLowerString_Alignment { get; set; }
        public RadTextAlignment WaterPctString_Alignment { get; set; }
        public RadTextAlignment MusclePctString_Alignment { get; set; }
        public RadTextAlignment MusclePctUpperString_Alignment { get; set; }
        public RadTextAlignment MusclePctLowerString_Alignment { get; set; }
        public RadTextAlignment BoneMassDisplayString_Alignment { get; set; }
        public RadTextAlignment BMIString_Alignment { get; set; }
        public RadTextAlignment BMRKCal_Alignment { get; set; }
        public RadTextAlignment AMRKcalString_Alignment { get; set; }
        public RadTextAlignment ActivityGradeString_Alignment { get; set; }
        public RadTextAlignment WaistCircumferenceDisplayString_Alignment { get; set; }
        public RadTextAlignment HipCircumferenceDisplayString_Alignment { get; set; }
        public RadTextAlignment WHRString_Alignment { get; set; }
        public RadTextAlignment TargetWeightDisplayString_Alignment { get; set; }
        public RadTextAlignment ImageForIsManually_Alignment { get; set; }
        public RadTextAlignment IncludeInGraph_Alignment { get; set; }
        public RadTextAlignment Comment_Alignment { get; set; }
        /// <summary>
        /// Holds the table rows, one PDFExportScaleMeasurementData per measurement, laid out using
        /// the column settings above.
        /// </summary>
        public List<PDFExportScaleMeasurementData> scaleMeasurement { get; set; }
    }
}
