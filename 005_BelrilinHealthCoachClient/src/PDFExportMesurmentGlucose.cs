/*
 * Holds the column layout for a glucose measurement table in a PDF export: a heading, a width and
 * a text alignment for each of nine columns, plus the list of rows to print. The constructor fills
 * every heading from the application's resource dictionary, the current user's glucose settings
 * and the patient's level, then assigns fixed widths and alignments. Every value is exposed
 * through a plain get/set property, so a caller can override any default after construction. The
 * class renders nothing itself. It must be created only after the application resources and the
 * current user's details are loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Belrilin.HealthCoach.Core;
using Belrilin.HealthCoach.Core.Entity;
using Belrilin.HealthCoach.Core.Enums;
using Telerik.Windows.Documents.Layout;
using System.Windows.Controls;
namespace Belrilin.HealthCoach.Client
{
    /// <summary>
    /// Each column is described by three parallel members sharing one prefix (Header, Size,
    /// Alignment). Adding a column means adding all three and setting them in the constructor.
    /// </summary>
    public class PDFExportMesurmentGlucose
    {
        #region Fileds

        /// <summary>
        /// Heading text per column. It is resolved once in the constructor, so later changes to
        /// resources or user settings are not picked up by an existing instance.
        /// </summary>
        string _Date_Header;
        string _Time_Header;
        string _DayDuration_Header;
        string _ImageForSports_Header;
        string _SugarLeval_Header;
        string _GlucoseTargetImage_Header;
        string _ImageForIsManually_Header;
        string _IncludeInGraph_Header;
        string _Comment_Header;
        /// <summary>
        /// Column widths as plain integers. The unit is whatever the consumer of this layout
        /// applies.
        /// </summary>
        int _Date_Size;
        int _Time_Size;
        int _DayDuration_Size;
        int _ImageForSports_Size;
        int _SugarLeval_Size;
        int _GlucoseTargetImage_Size;
        int _ImageForIsManually_Size;
        int _IncludeInGraph_Size;
        int _Comment_Size;

        /// <summary>
        /// Per-column alignment, using the Telerik document layout enum.
        /// </summary>
        RadTextAlignment _Date_Alignment;
        RadTextAlignment _Time_Alignment;
        RadTextAlignment _DayDuration_Alignment;
        RadTextAlignment _ImageForSports_Alignment;
        RadTextAlignment _SugarLeval_Alignment;
        RadTextAlignment _GlucoseTargetImage_Alignment;
        RadTextAlignment _ImageForIsManually_Alignment;
        RadTextAlignment _IncludeInGraph_Alignment;
        RadTextAlignment _Comment_Alignment;
        
        /// <summary>
        /// Rows to print. The constructor starts it as an empty list rather than null.
        /// </summary>
        List<PDFExportGlucoseMeasurementData> _glucoseMeasurement;
        #endregion

        #region Constructor

        public PDFExportMesurmentGlucose()
        {
            // A key missing from the application's resource dictionary makes the indexer return
            // null, and the ToString call then throws, so every key used here must exist in the
            // loaded resources.
            Date_Header = Application.Current.Resources["Glucose_DG_Date"].ToString();
            Time_Header = Application.Current.Resources["Glucose_DG_Time"].ToString();
            DayDuration_Header = Application.Current.Resources["Glucose_DG_TimePeriod"].ToString();
            ImageForSports_Header = Application.Current.Resources["Glucose_PDF_ABR_Sports"].ToString();
            // The heading is the localized label, a space, then the user's display unit with each
            // underscore turned into a slash. For example, a unit stored as "mmol_L" gives "label
            // mmol/L". This needs a non-null glucose setting and DisplayUnit for the current user.
            SugarLeval_Header = Application.Current.Resources["Glucose_DG_SugarLevel"].ToString()
                                + " "
                                + GeneralDeclaration.GlucoseSettingForCurrentUser.DisplayUnit.Replace("_", "/");
            GlucoseTargetImage_Header = Application.Current.Resources["Glucose_DG_ABR_Targets"].ToString(); 
            ImageForIsManually_Header = Application.Current.Resources["Glucose_DG_ABR_Manual"].ToString();
            IncludeInGraph_Header = Application.Current.Resources["Glucose_PDF_ABR_IncludedinAnalysis"].ToString(); 
            // UserLevel is stored as text and compared with the enum member's name, ignoring case
            // under invariant culture. Advanced users get the comment and medication heading; any
            // other value, including an unknown level, takes the else branch. A null UserLevel
            // throws here.
            if (GeneralDeclaration.currentPatientDetails.UserLevel.Equals(UserLevel.Advanced.ToString(), StringComparison.InvariantCultureIgnoreCase))
            {
                // Both branches set only the comment heading. Its width and alignment below are
                // the same for either user level.
                Comment_Header = Application.Current.Resources["Scale_DG_Comment"].ToString();
            }
            else
            {
                Comment_Header = Application.Current.Resources["Scale_DG_CommentBasic"].ToString(); 
            }

            // The nine default widths add up to 970, and the comment column takes 300 of them.
            // Widening one column without narrowing another grows the total table width.
            Date_Size = 80;
            Time_Size = 70;
            DayDuration_Size = 120;
            ImageForSports_Size = 80;
            SugarLeval_Size = 100;
            GlucoseTargetImage_Size = 80;
            ImageForIsManually_Size = 70;
            IncludeInGraph_Size = 70;
            Comment_Size = 300;

            // Text columns are left-aligned and the sugar value is right-aligned. The four flag or
            // image columns are centred.
            Date_Alignment = RadTextAlignment.Left;
            Time_Alignment = RadTextAlignment.Left ;
            DayDuration_Alignment = RadTextAlignment.Left;
            ImageForSports_Alignment = RadTextAlignment.Center;
            SugarLeval_Alignment = RadTextAlignment.Right ;
            GlucoseTargetImage_Alignment = RadTextAlignment.Center;
            ImageForIsManually_Alignment = RadTextAlignment.Center;
            IncludeInGraph_Alignment = RadTextAlignment.Center;
            Comment_Alignment = RadTextAlignment.Left;
            // Assigned through the property, so the list exists before any caller adds rows. An
            // empty list yields a table with headings only, as far as this class is concerned.
            glucoseMeasurement = new List<PDFExportGlucoseMeasurementData>();
          
        }

        #endregion

        #region Properties

        /// <summary>
        /// Header properties return exactly what was stored, with no fallback. Setting one to null
        /// leaves that heading null.
        /// </summary>
        public string Date_Header
        {
            get { return _Date_Header; }
            set { _Date_Header = value; }
        }

        public string Time_Header
        {
            get { return _Time_Header; }
            set { _Time_Header = value; }
        }

        public string DayDuration_Header
        {
            get { return _DayDuration_Header; }
            set { _DayDuration_Header = value; }
        }

        public string ImageForSports_Header
        {
            get { return _ImageForSports_Header; }
            set { _ImageForSports_Header = value; }
        }

        /// <summary>
        /// Includes the unit suffix built in the constructor. A caller replacing this heading must
        /// add the unit itself if it is still wanted.
        /// </summary>
        public string SugarLeval_Header
        {
            get { return _SugarLeval_Header; }
            set { _SugarLeval_Header = value; }
        }

        public string GlucoseTargetImage_Header
        {
            get { return _GlucoseTargetImage_Header; }
            set { _GlucoseTargetImage_Header = value; }
        }

        public string ImageForIsManually_Header
        {
            get { return _ImageForIsManually_Header; }
            set { _ImageForIsManually_Header = value; }
        }

        public string IncludeInGraph_Header
        {
            get { return _IncludeInGraph_Header; }
            set { _IncludeInGraph_Header = value; }
        }

        public string Comment_Header
        {
            get { return _Comment_Header; }
            set { _Comment_Header = value; }
        }


        /// <summary>
        /// Size setters accept any int, including zero or negative values, without checking.
        /// </summary>
        public int Date_Size
        {
            get { return _Date_Size; }
            set { _Date_Size = value; }
        }

        public int Time_Size
        {
            get { return _Time_Size; }
            set { _Time_Size = value; }
        }

        public int DayDuration_Size
        {
            get { return _DayDuration_Size; }
            set { _DayDuration_Size = value; }
        }

        public int ImageForSports_Size
        {
            get { return _ImageForSports_Size; }
            set { _ImageForSports_Size = value; }
        }

        public int SugarLeval_Size
        {
            get { return _SugarLeval_Size; }
            set { _SugarLeval_Size = value; }
        }

        public int GlucoseTargetImage_Size
        {
            get { return _GlucoseTargetImage_Size; }
            set { _GlucoseTargetImage_Size = value; }
        }

        public int ImageForIsManually_Size
        {
            get { return _ImageForIsManually_Size; }
            set { _ImageForIsManually_Size = value; }
        }

        public int IncludeInGraph_Size
        {
            get { return _IncludeInGraph_Size; }
            set { _IncludeInGraph_Size = value; }
        }

        /// <summary>
        /// The largest default width, 300, since this column carries free text.
        /// </summary>
        public int Comment_Size
        {
            get { return _Comment_Size; }
            set { _Comment_Size = value; }
        }


        /// <summary>
        /// Alignment properties store the enum value unchanged.
        /// </summary>
        public RadTextAlignment Date_Alignment
        {
            get { return _Date_Alignment; }
            set { _Date_Alignment = value; }
        }

        public RadTextAlignment Time_Alignment
        {
            get { return _Time_Alignment; }
            set { _Time_Alignment = value; }
        }

        public RadTextAlignment DayDuration_Alignment
        {
            get { return _DayDuration_Alignment; }
            set { _DayDuration_Alignment = value; }
        }

        public RadTextAlignment ImageForSports_Alignment
        {
            get { return _ImageForSports_Alignment; }
            set { _ImageForSports_Alignment = value; }
        }

        public RadTextAlignment SugarLeval_Alignment
        {
            get { return _SugarLeval_Alignment; }
            set { _SugarLeval_Alignment = value; }
        }

        public RadTextAlignment GlucoseTargetImage_Alignment
        {
            get { return _GlucoseTargetImage_Alignment; }
            set { _GlucoseTargetImage_Alignment = value; }
        }

        public RadTextAlignment ImageForIsManually_Alignment
        {
            get { return _ImageForIsManually_Alignment; }
            set { _ImageForIsManually_Alignment = value; }
        }

        public RadTextAlignment IncludeInGraph_Alignment
        {
            get { return _IncludeInGraph_Alignment; }
            set { _IncludeInGraph_Alignment = value; }
        }

        public RadTextAlignment Comment_Alignment
        {
            get { return _Comment_Alignment; }
            set { _Comment_Alignment = value; }
        }

        /// <summary>
        /// This will store the Glucose measurements
        /// </summary>
        public List<PDFExportGlucoseMeasurementData> glucoseMeasurement
        {
            // The setter replaces the whole list and accepts null. Code reading rows after such a
            // set must handle a null list.
            get { return _glucoseMeasurement; }
            set { _glucoseMeasurement = value; }
        }
       

        #endregion

    }
}
